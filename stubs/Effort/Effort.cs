// Stand-in for the Effort in-memory database (Effort.EF6, not served here), written from this
// solution's callers; also for the SQL Server databases of the App.config connection strings. Rows
// live in memory; it evaluates the command trees of this solution's queries and saves, no others.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Mapping;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.SqlServer;
using System.Data.SqlClient;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Effort.Provider;
using Row = System.Collections.Generic.Dictionary<string, object>;

namespace Effort
{
    public static class DbConnectionFactory
    {
        internal static readonly ConcurrentDictionary<string, InMemoryDatabase> Persistent = new ConcurrentDictionary<string, InMemoryDatabase>();

        static DbConnectionFactory()
        {
            // For callers without App.config; too late once EF has loaded its configuration.
            try { DbConfiguration.Loaded += (s, e) => e.AddDependencyResolver(EffortProviderServices.Instance, false); }
            catch (InvalidOperationException) { }
        }

        public static DbConnection CreateTransient()
        {
            return new EffortConnection(new InMemoryDatabase());
        }

        public static DbConnection CreatePersistent(string name)
        {
            return new EffortConnection { ConnectionString = "Data Source=" + name };
        }
    }

    public static class EntityConnectionFactory
    {
        /// <summary>The model of a "name=X" entity connection string, its store model moved onto this provider.</summary>
        public static EntityConnection CreateTransient(string entityConnectionString)
        {
            var name = entityConnectionString.Substring(entityConnectionString.IndexOf('=') + 1);
            var paths = new EntityConnectionStringBuilder(ConfigurationManager.ConnectionStrings[name].ConnectionString).Metadata.Split('|');
            Func<string, XmlReader> load = ext => XmlReader.Create(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .Select(a => a.GetManifestResourceStream(paths.Single(p => p.EndsWith(ext)).Split('/').Last())).First(s => s != null));
            var ssdl = XElement.Load(load(".ssdl"));
            ssdl.SetAttributeValue("Provider", EffortProviderServices.Name);
            var edm = new EdmItemCollection(new[] { load(".csdl") });
            var store = new StoreItemCollection(new[] { ssdl.CreateReader() });
            var mapping = new StorageMappingItemCollection(edm, store, new[] { load(".msl") });
            return new EntityConnection(new MetadataWorkspace(() => edm, () => store, () => mapping), DbConnectionFactory.CreateTransient(), true);
        }
    }

    class InMemoryDatabase : Dictionary<string, List<Row>>
    {
        public List<Row> Table(EntitySetBase set)
        {
            List<Row> rows;
            return TryGetValue(set.Name, out rows) ? rows : this[set.Name] = new List<Row>();
        }
    }
}

namespace Effort.Provider
{
    public class EffortConnection : DbConnection
    {
        string connectionString = "Data Source=";
        ConnectionState state;
        internal InMemoryDatabase Store;

        public EffortConnection() { }

        internal EffortConnection(InMemoryDatabase database)
        {
            Store = database;
        }

        /// <summary>"Data Source=NAME": a persistent database that lives as long as the process.</summary>
        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value;
                Store = DbConnectionFactory.Persistent.GetOrAdd(value.Substring(value.IndexOf('=') + 1), n => new InMemoryDatabase());
            }
        }

        public override string Database => "";
        public override string DataSource => connectionString;
        public override string ServerVersion => "1";
        public override ConnectionState State => state;
        protected override DbProviderFactory DbProviderFactory => EffortProviderFactory.Instance;
        public override void ChangeDatabase(string databaseName) { }
        public override void Open() { SetState(ConnectionState.Open); }
        public override void Close() { SetState(ConnectionState.Closed); }

        void SetState(ConnectionState value)
        {
            var old = state;
            state = value;
            OnStateChange(new StateChangeEventArgs(old, value));
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return new EffortTransaction(this); }
        protected override DbCommand CreateDbCommand() { return new EffortCommand(null) { Connection = this }; }
    }

    /// <summary>Commands apply at once: nothing is left to commit, and nothing is rolled back.</summary>
    class EffortTransaction : DbTransaction
    {
        readonly DbConnection connection;
        public EffortTransaction(DbConnection connection) { this.connection = connection; }
        protected override DbConnection DbConnection => connection;
        public override IsolationLevel IsolationLevel => IsolationLevel.Serializable;
        public override void Commit() { }
        /// <summary>
        /// Unlike Effort, whose transactions undo their writes on rollback, this stub keeps every
        /// write.
        /// </summary>
        public override void Rollback() { }
    }

    class EffortProviderFactory : DbProviderFactory, IProviderInvariantName
    {
        public static readonly EffortProviderFactory Instance = new EffortProviderFactory();
        public string Name => EffortProviderServices.Name;
        public override DbConnection CreateConnection() { return new EffortConnection(); }
    }

    public class EffortProviderServices : DbProviderServices
    {
        public const string Name = "Effort.Provider";
        public static readonly EffortProviderServices Instance = new EffortProviderServices();

        protected override string GetDbProviderManifestToken(DbConnection connection) { return "2008"; }
        /// <summary>
        /// Store types come from SQL Server's 2008 manifest here, whereas Effort supplies its own
        /// provider manifest.
        /// </summary>
        protected override DbProviderManifest GetDbProviderManifest(string manifestToken) { return SqlProviderServices.Instance.GetProviderManifest("2008"); }
        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection) { return true; }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return new EffortCommandDefinition(commandTree);
        }

        public override object GetService(Type type, object key)
        {
            if (type == typeof(IProviderInvariantName) && key is EffortProviderFactory) return key;
            if (Name.Equals(key) && type == typeof(DbProviderFactory)) return EffortProviderFactory.Instance;
            if (Name.Equals(key) && type == typeof(DbProviderServices)) return this;
            return base.GetService(type, key);
        }
    }

    class EffortCommandDefinition : DbCommandDefinition
    {
        readonly DbCommandTree tree;
        public EffortCommandDefinition(DbCommandTree tree) { this.tree = tree; }
        public override DbCommand CreateCommand() { return new EffortCommand(tree); }
    }

    /// <summary>Runs a command tree on the connection's database; text commands do nothing.</summary>
    class EffortCommand : DbCommand
    {
        readonly DbCommandTree tree;
        readonly SqlParameterCollection parameters = new SqlCommand().Parameters;
        readonly Dictionary<string, object> variables = new Dictionary<string, object>();
        InMemoryDatabase database;

        public EffortCommand(DbCommandTree tree)
        {
            this.tree = tree;
            foreach (var name in tree?.Parameters.Select(p => p.Key) ?? Enumerable.Empty<string>())
                parameters.Add(new SqlParameter { ParameterName = name });
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbTransaction DbTransaction { get; set; }
        protected override DbParameterCollection DbParameterCollection => parameters;
        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new SqlParameter(); }
        public override int ExecuteNonQuery() { return Execute() as int? ?? -1; }
        public override object ExecuteScalar() { return null; }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return Execute() as DbDataReader ?? new DataTable().CreateDataReader();
        }

        /// <summary>Answers a reader for queries and returned values, else the affected row count.</summary>
        object Execute()
        {
            database = ((EffortConnection)DbConnection).Store;
            lock (database)
            {
                if (tree is DbQueryCommandTree query)
                    return Reader(((CollectionType)query.Query.ResultType.EdmType).TypeUsage.EdmType, List(query.Query));
                var modification = tree as DbModificationCommandTree;
                if (modification == null) return 0;
                var set = ((DbScanExpression)modification.Target.Expression).Target;
                var table = database.Table(set);
                var insert = tree as DbInsertCommandTree;
                if (insert != null)
                {
                    var row = new Row();
                    Set(row, insert.SetClauses);
                    foreach (var property in set.ElementType.Members.OfType<EdmProperty>().Where(p => !row.ContainsKey(p.Name)))
                        row[property.Name] = Generate(table, property);
                    // The row is stored without any primary-key or foreign-key check, so duplicate
                    // keys and dangling references are accepted, whereas Effort's in-memory tables
                    // reject them.
                    table.Add(row);
                    if (insert.Returning == null) return 1;
                    return Reader(insert.Returning.ResultType.EdmType, new List<object> { Bind(insert.Target, row, insert.Returning) });
                }
                if (tree is DbDeleteCommandTree delete)
                    return table.RemoveAll(r => true.Equals(Bind(delete.Target, r, delete.Predicate)));
                var update = (DbUpdateCommandTree)tree;
                var matches = table.Where(r => true.Equals(Bind(update.Target, r, update.Predicate))).ToList();
                matches.ForEach(r => Set(r, update.SetClauses));
                return matches.Count;
            }
        }

        void Set(Row row, IEnumerable<DbModificationClause> clauses)
        {
            foreach (DbSetClause clause in clauses)
                row[((DbPropertyExpression)clause.Property).Property.Name] = Eval(clause.Value);
        }

        /// <summary>A store-generated value: a new Guid, or the next integer of the column.</summary>
        static object Generate(List<Row> table, EdmProperty property)
        {
            var type = ((PrimitiveType)property.TypeUsage.EdmType).ClrEquivalentType;
            if (type == typeof(Guid)) return Guid.NewGuid();
            return Convert.ChangeType(table.Select(r => Convert.ToInt64(r[property.Name])).DefaultIfEmpty().Max() + 1, type);
        }

        static DbDataReader Reader(EdmType rowType, IEnumerable<object> rows)
        {
            var properties = ((RowType)rowType).Properties;
            var result = new DataTable();
            foreach (var property in properties)
                result.Columns.Add(property.Name, ((PrimitiveType)property.TypeUsage.EdmType).ClrEquivalentType);
            foreach (Row row in rows)
                result.Rows.Add(properties.Select(p => row[p.Name] ?? DBNull.Value).ToArray());
            return result.CreateDataReader();
        }

        object Bind(DbExpressionBinding binding, object element, DbExpression expression)
        {
            variables[binding.VariableName] = element;
            return Eval(expression);
        }

        List<object> List(DbExpression expression) { return (List<object>)Eval(expression); }

        List<object> Each(DbExpressionBinding binding) { return List(binding.Expression); }

        object Eval(DbExpression expression)
        {
            switch (expression)
            {
                case DbScanExpression scan:
                    return database.Table(scan.Target).Cast<object>().ToList();
                case DbFilterExpression filter:
                    return Each(filter.Input).Where(e => true.Equals(Bind(filter.Input, e, filter.Predicate))).ToList();
                case DbProjectExpression project:
                    return Each(project.Input).Select(e => Bind(project.Input, e, project.Projection)).ToList();
                case DbLimitExpression limit:
                    return List(limit.Argument).Take(Convert.ToInt32(Eval(limit.Limit))).ToList();
                case DbSortExpression sort:
                    var sorted = Each(sort.Input).OrderBy(e => 0);
                    foreach (var clause in sort.SortOrder)
                        sorted = clause.Ascending ? sorted.ThenBy(e => Bind(sort.Input, e, clause.Expression)) : sorted.ThenByDescending(e => Bind(sort.Input, e, clause.Expression));
                    return sorted.ToList();
                case DbGroupByExpression groupBy when groupBy.Keys.Count == 0 && groupBy.Aggregates.All(a => ((DbFunctionAggregate)a).Function.Name == "Count"):
                    // One row of counts, even for an empty input.
                    var group = List(groupBy.Input.Expression);
                    var counts = new Row();
                    var names = ((RowType)((CollectionType)groupBy.ResultType.EdmType).TypeUsage.EdmType).Properties;
                    for (var i = 0; i < groupBy.Aggregates.Count; i++)
                    {
                        var argument = groupBy.Aggregates[i].Arguments[0];
                        counts[names[i].Name] = group.Count(e => { variables[groupBy.Input.GroupVariableName] = e; return Eval(argument) != null; });
                    }
                    return new List<object> { counts };
                case DbNotExpression not:
                    var operand = Eval(not.Argument);
                    return operand == null ? null : (object)!(bool)operand;
                case DbIsEmptyExpression isEmpty:
                    return List(isEmpty.Argument).Count == 0;
                case DbInExpression @in:
                    var item = Eval(@in.Item);
                    return item == null ? null : (object)@in.List.Any(e => item.Equals(Eval(e)));
                case DbComparisonExpression equals when equals.ExpressionKind == DbExpressionKind.Equals:
                    var left = Eval(equals.Left);
                    var right = Eval(equals.Right);
                    return left == null || right == null ? null : (object)left.Equals(right);
                case DbAndExpression and:
                    return true.Equals(Eval(and.Left)) && true.Equals(Eval(and.Right));
                case DbIsNullExpression isNull:
                    return Eval(isNull.Argument) == null;
                case DbPropertyExpression property:
                    return ((Row)Eval(property.Instance))[property.Property.Name];
                case DbVariableReferenceExpression variable:
                    return variables[variable.VariableName];
                case DbConstantExpression constant:
                    return constant.Value;
                case DbNullExpression _:
                    return null;
                case DbParameterReferenceExpression parameter:
                    var value = parameters[parameter.ParameterName].Value;
                    return value == DBNull.Value ? null : value;
                case DbNewInstanceExpression newInstance:
                    var members = ((StructuralType)newInstance.ResultType.EdmType).Members;
                    var row = new Row();
                    for (var i = 0; i < members.Count; i++) row[members[i].Name] = Eval(newInstance.Arguments[i]);
                    return row;
                case DbElementExpression element:
                    var first = List(element.Argument).FirstOrDefault();
                    return first is Row single && single.Count == 1 ? single.Values.First() : first;
                case DbFunctionExpression function when function.Function.FullName == "SqlServer.DATEPART" && "weekday".Equals(Eval(function.Arguments[0])):
                    // SQL Server's default weekday (DATEFIRST 7): Sunday 1 ... Saturday 7.
                    var date = (DateTime?)Eval(function.Arguments[1]);
                    return date == null ? null : (object)((int)date.Value.DayOfWeek + 1);
                default:
                    // Any other expression fails here, for example a grouping with keys, a Sum
                    // aggregate or a non-equality comparison, whereas Effort evaluates these
                    // command trees.
                    throw new NotSupportedException(expression.ExpressionKind + " is not supported by the in-memory database.");
            }
        }
    }
}
