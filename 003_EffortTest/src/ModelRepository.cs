using System.Collections.Generic;
using System.Linq;

namespace Effort.Test
{
    public class ModelRepository
    {
        private readonly EffortSampleEntities _context;

        public ModelRepository(EffortSampleEntities context)
        {
            _context = context;
        }

        /// <summary>
        /// The models that carry any of the given tag ids.
        /// </summary>
        public List<Model> Find(List<int> tags)
        {
            return _context.Models.Where(m => m.ModelTags.Any(t => tags.Contains(t.TagId))).ToList();
        }
    }
}
