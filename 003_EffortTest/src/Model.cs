/*
 * A named model whose tag links start as an empty list, ready for Add.
 */
using System.Collections.Generic;

namespace Effort.Test
{
    public class Model
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public ICollection<ModelTag> ModelTags { get; set; } = new List<ModelTag>();
    }
}
