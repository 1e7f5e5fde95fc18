/*
 * Entity row holding one HL7 message in both raw and XML form, a processed flag, and audit fields
 * recording who created it and who last changed it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dal
{
    public class tbl_Hl7
    {

        /// <summary>
        /// The identity option lets the database assign Id when the row is inserted.
        /// </summary>
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Identity)]
        public Int64 Id { get; set; }
        public string Hl7RawMessage { get; set; }
        public string XmlMessage { get; set; }
        public bool Processed { get; set; }

        [Required]
        [StringLength(50)]
        public string CreatedBy { get; set; }

        public DateTime CreadtedDate { get; set; }

        [StringLength(50)]
        public string ModifiedBy { get; set; }

        public DateTime? ModifiedDate { get; set; }
    }
}
