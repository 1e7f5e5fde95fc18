/*
 * Plain data class holding a cat's Guid identifier, name and lives count.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Data.Entity;

namespace EffortTest
{
    public class Cat
    {
        public Guid CatId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Nullable, so lives may be left unset.
        /// </summary>
        public int? Lives { get; set; }
    }
}
