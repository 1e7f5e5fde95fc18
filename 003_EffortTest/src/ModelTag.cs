/*
 * Link row joining a model to one tag, by id and by reference.
 */
namespace Effort.Test
{
    public class ModelTag
    {
        public int Id { get; set; }
        public int TagId { get; set; }
        public Tag Tag { get; set; }
    }
}
