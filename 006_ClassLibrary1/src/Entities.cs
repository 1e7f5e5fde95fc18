/*
 * EF context exposing order details, connected through the configured string named Entities.
 */
using System.Data.Entity;

namespace ClassLibrary1
{
    public class Entities : DbContext
    {
        public Entities()
            : base("name=Entities")
        {
        }

        public DbSet<OrderDetail> OrderDetails { get; set; }
    }
}
