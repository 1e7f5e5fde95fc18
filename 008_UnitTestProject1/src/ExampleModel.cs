/*
 * Entity Framework context over a supplied connection, which it disposes with itself, exposing one
 * entity set.
 */
using System.Data.Common;
using System.Data.Entity;

namespace UnitTestProject1
{
    public class ExampleModel : DbContext
    {
        public ExampleModel(DbConnection dbConnection) : base(dbConnection, true)
        {

        }

        public virtual DbSet<MyEntity> MyEntities { get; set; }
    }
}
