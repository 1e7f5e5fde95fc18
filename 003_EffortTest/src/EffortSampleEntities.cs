using System.Data.Common;
using System.Data.Entity;

namespace Effort.Test
{
    /// <summary>
    /// EffortSampleEntities.
    /// </summary>
    public class EffortSampleEntities : DbContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EffortSampleEntities"/> class.
        /// </summary>
        public EffortSampleEntities()
            : base("name=EffortSampleEntities")
        {
        }

        /// <summary>
        /// Takes an existing connection, such as an Effort in-memory one, and disposes it together
        /// with the context, so callers must not reuse or dispose the connection themselves.
        /// </summary>
        public EffortSampleEntities(DbConnection connection)
            : base(connection, contextOwnsConnection: true)
        {
        }

        /// <summary>
        /// Gets or sets the Models.
        /// </summary>
        /// <value>
        /// The Models.
        /// </value>
        public DbSet<Model> Models { get; set; }

        /// <summary>
        /// Gets or sets the ModelTags.
        /// </summary>
        /// <value>
        /// The ModelTags.
        /// </value>
        public DbSet<ModelTag> ModelTags { get; set; }

        /// <summary>
        /// Gets or sets the Tags.
        /// </summary>
        /// <value>
        /// The Tags.
        /// </value>
        public DbSet<Tag> Tags { get; set; }
    }
}
