/*
 * Runs one test against an in-memory Effort database, with a new context built before each test
 * and disposed after it. The test saves one entity, checks that the count is one, then filters on
 * the stored weekday matching SQL DatePart of a fixed Monday.
 */
using System;
using System.Data.Entity.SqlServer;
using System.Linq;
using Effort;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace UnitTestProject1
{
    [TestClass]
    public class UnitTest1
    {
        private ExampleModel context;
        [TestMethod]
        public void TestMethod1()
        {
            var monday = new DateTime(2018, 4, 2);
            var myEntity = new MyEntity(){Id = 1, WeekDay = 2, Name = "Example"};
            context.MyEntities.Add(myEntity);
            context.SaveChanges();
            var count = context.MyEntities.Count();
            Assert.IsTrue(count == 1);

            // Under the default numbering (Sunday 1), DatePart's weekday for this Monday is 2, the
            // value stored above.
            var result = context.MyEntities.Where(x => x.WeekDay == SqlFunctions.DatePart("weekday", monday)).FirstOrDefault();
            Assert.IsNotNull(result);
        }

        [TestInitialize]
        public void Initialize()
        {
            // A transient connection starts empty for each test, so the earlier count of one
            // holds.
            context = new ExampleModel(DbConnectionFactory.CreateTransient());
        }

        [TestCleanup]
        public void Cleanup()
        {
            context.Dispose();
        }
    }
}
