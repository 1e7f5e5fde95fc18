/*
 * An order detail entity that carries only its integer key.
 */
namespace ClassLibrary1
{
    public class OrderDetail
    {
        public int Id { get; set; }
    }
}
