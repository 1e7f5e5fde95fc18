using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Effort.Test
{
    [TestClass]
    public class ConfiguredDatabase
    {
        /// <summary>
        /// Puts the one model tagged 1 that Find_WithEntityTest expects into the configured database.
        /// </summary>
        [AssemblyInitialize]
        public static void Seed(TestContext testContext)
        {
            using (var context = new EffortSampleEntities())
            {
                var model = new Model { Name = "Model" };
                model.ModelTags.Add(new ModelTag { Tag = new Tag { Id = 1 } });
                context.Models.Add(model);
                context.SaveChanges();
            }
        }
    }
}
