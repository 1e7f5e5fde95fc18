/*
 * Entity Framework context exposing one set of reserved spec-number rows, connected either through
 * the named connection string or through a caller-supplied connection.
 */
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace EffortFwSampleProject.Data
{
    public class SampleCpDatabase : DbContext
    {
        public SampleCpDatabase()
            : base("name=SampleCpDatabase")
        {
        }

        public SampleCpDatabase(DbConnection conn)
            : base(conn, true)
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing here stops code-first model building, so the model must come from the
            // metadata named in the connection string.
            throw new UnintentionalCodeFirstException();
        }

        public DbSet<c_specnum_reserved> c_specnum_reserved { get; set; }
    }
}
