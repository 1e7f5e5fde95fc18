/*
 * Entity holding a cat's color and name soundex, linked to its Cat.
 */
using System;

namespace EffortTest
{
    public class CatDetail
    {
        public Guid CatDetailId { get; set; }

        public string Color { get; set; }

		public string CatNameSoundex { get; set; }

		public Guid CatGuid { get; set; }

        public virtual Cat Cat { get; set; }
    }
}
