/*
 * Runs the same tag lookup of ModelRepository against an Effort in-memory database and against the
 * database named in configuration. Initialize seeds one model tagged with tag 1 through the
 * in-memory context only, each test expects Find for tag 1 to return one model, and Cleanup
 * disposes both contexts.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Effort.Test
{
    [TestClass]
    public class Test
    {
        private EffortSampleEntities _context;
        private EffortSampleEntities _entityContext;
        private ModelRepository _effortRepository;
        private ModelRepository _entityRepository;

        [TestInitialize]
        public void Initialize()
        {
            // A new GUID as the key gives each test its own in-memory database, so seed rows don't
            // carry over between tests.
            DbConnection connection = DbConnectionFactory.CreatePersistent(Guid.NewGuid().ToString());

            _context = new EffortSampleEntities(connection);
            _effortRepository = new ModelRepository(_context);
            // This context is not seeded here, so Find_WithEntityTest depends on rows already in
            // the configured database.
            _entityRepository = new ModelRepository(_entityContext = new EffortSampleEntities());

            var tag = new Tag
            {
                Id = 1
            };
            var model = new Model
            {
                Id = 1,
                Name = "Model"
            };

            model.ModelTags.Add(new ModelTag
            {
                Tag = tag
            });

            // Adding the model adds its ModelTag and Tag too, so one SaveChanges stores all three.
            _context.Models.Add(model);
            _context.SaveChanges();
        }

        [TestMethod]
        public void Find_WithEffortTest()
        {
            var tags = new List<int> { 1 };
            var results = _effortRepository.Find(tags);

            Assert.AreEqual(1, results.Count);
        }

        [TestMethod]
        public void Find_WithEntityTest()
        {
            var tags = new List<int> { 1 };
            var results = _entityRepository.Find(tags);

            Assert.AreEqual(1, results.Count);
        }

        [TestCleanup]
        public void Cleanup()
        {
            _context.Dispose();
            _entityContext.Dispose();
        }
    }
}
