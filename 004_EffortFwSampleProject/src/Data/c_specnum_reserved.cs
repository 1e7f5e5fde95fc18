/*
 * Row type for reserved spec numbers, mapped through the context's metadata-based model.
 */
namespace EffortFwSampleProject.Data
{
    public class c_specnum_reserved
    {
        public string wheel_id { get; set; }
        public int wheel_year { get; set; }
        public int specnum { get; set; }
        public string session_id { get; set; }
        public string multi_lock_flag { get; set; }
        /// <summary>
        /// The only nullable numeric column.
        /// </summary>
        public double? next_available_number { get; set; }
    }
}
