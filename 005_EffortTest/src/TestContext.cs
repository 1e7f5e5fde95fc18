/*
 * Entity Framework context for cats and cat details that maps every string property to a varchar
 * column.
 */
using System.Data.Common;
using System.Data.Entity;

namespace EffortTest
{
    public class TestContext : DbContext
    {
        public TestContext()
        {

        }

        /// <summary>
        /// Passing true makes the context dispose the given connection when it is disposed.
        /// </summary>
        public TestContext(DbConnection connection)
            : base(connection, true)
        {

        }

        public IDbSet<Cat> Cats { get; set; }

        public IDbSet<CatDetail> CatDetails { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Properties<string>()
                .Configure(c => c.HasColumnType("varchar"));

            base.OnModelCreating(modelBuilder);
        }
    }
}
