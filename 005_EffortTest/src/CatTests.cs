/*
 * MSTest tests against an in-memory Effort database: each test instance's constructor builds a
 * fresh connection and context and seeds Felix, tests add and query rows, and cleanup disposes the
 * context.
 */
using System;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Effort;

namespace EffortTest
{
    [TestClass]
    public class CatTests
    {
        private static TestContext _testContext;
        private Effort.Provider.EffortConnection _connection;

        public CatTests()
        {
            // A transient Effort connection starts with an empty database, so each test sees only
            // its own seeded rows.
            _connection = (Effort.Provider.EffortConnection)DbConnectionFactory.CreateTransient();
            _testContext = new TestContext(_connection);

            // Add test data inline
            _testContext.Cats.Add(new Cat
            {
                CatId = Guid.NewGuid(),
                Name = "Felix",
                Lives = 9
            });

            _testContext.SaveChanges();
        }

        [TestMethod]
        public void CatFailsToFetchOneWith8Lives()
        {
            // Add test data inline
            var felix = new Cat
            {
                CatId = Guid.NewGuid(),
                Name = "Felix2",
                Lives = 8
            };

            _testContext.Cats.Add(felix);
            _testContext.SaveChanges();

            // First throws when nothing matches; seeded Felix has 9 lives, so only Felix2 can
            // match.
            Cat c1 = _testContext.Cats.First(c => c.Lives == 8);

            // Assert
            Assert.AreEqual("Felix2", c1.Name);
        }

        [TestCleanup]
        public void Cleanup()
        {
            // The context was built owning the connection, so this disposes the connection too.
            _testContext.Dispose();
        }
    }
}
