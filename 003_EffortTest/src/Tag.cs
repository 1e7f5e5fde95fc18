/*
 * A tag identified only by its integer Id.
 */
namespace Effort.Test
{
    public class Tag
    {
        public int Id { get; set; }
    }
}
