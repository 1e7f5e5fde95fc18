/*
 * Entity Framework context that exposes stored HL7 message rows as one set; its connection string
 * is found by the name HL7Context in the application configuration, and it adds no model
 * configuration.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;

namespace Dal
{
    public class HL7Context : DbContext
    {
        public HL7Context()
            : base("name=HL7Context")
        {
        }

        public virtual DbSet<tbl_Hl7> tbl_Hl7 { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
        }
    }
}
namespace Dal.Mappings
{
    class tbl_Hl7_Mapping
    {
        public tbl_Hl7_Mapping()
        {
            
        }
    }
}
