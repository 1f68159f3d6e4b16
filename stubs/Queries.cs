// Stand-in for the data-access core's queries and SQL data source over PostgreSQL (through
// Npgsql): table, custom SQL and stored procedure queries, their owner collection, relations
// and result schema parts. Values go to the server as parameters.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using System.Linq;
using Npgsql;
using DevExpress.DataAccess.Native;
using DevExpress.DataAccess.Sql.Native;

namespace DevExpress.DataAccess.Sql {
    public class ValidationException : Exception {
        public ValidationException(string message) : base(message) { }
    }

    public interface IQueryOwner {
        SqlDataConnection Connection { get; }
        void SetResultSchemaPart(string name, object schema);
    }

    public class QueryParameter : IParameter {
        public string Name { get; set; }
        public Type Type { get; set; }
        public object Value { get; set; }
    }

    public abstract partial class SqlQuery {
        public string Name { get; set; }
        public List<QueryParameter> Parameters { get; private set; } = new List<QueryParameter>();
        [Browsable(false)]
        public IQueryOwner Owner { get; internal set; }

        internal abstract string GetSql();

        public virtual void Validate(DBSchema schema) { }

        public virtual SqlQuery Clone() {
            var clone = (SqlQuery)MemberwiseClone();
            clone.Parameters = Parameters.Select(p => new QueryParameter { Name = p.Name, Type = p.Type, Value = p.Value }).ToList();
            return clone;
        }

        public override string ToString() {
            return Name;
        }

        /// <summary>
        /// Runs the query schema-only; a parameter of the same name in the given ones overrides
        /// the query's own value.
        /// </summary>
        internal DataTable GetResultSchema(SqlDataConnection connection, IEnumerable<IParameter> parameters) {
            using(var db = connection.CreateConnection())
            using(var command = new NpgsqlCommand(GetSql(), db)) {
                foreach(var parameter in ParametersEvaluator.EvaluateParameters(parameters, Parameters))
                    command.Parameters.AddWithValue(parameter.Name, parameter.Value ?? DBNull.Value);
                var table = new DataTable(Name);
                using(var reader = command.ExecuteReader(CommandBehavior.SchemaOnly))
                    for(int i = 0; i < reader.FieldCount; i++)
                        table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                return table;
            }
        }

        internal static string Quote(string name) {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        public static readonly IEqualityComparer<SqlQuery> EqualityComparer = new QueryComparer();

        class QueryComparer : IEqualityComparer<SqlQuery> {
            public bool Equals(SqlQuery x, SqlQuery y) {
                if(x == null || y == null)
                    return x == y;
                return x.GetType() == y.GetType() && x.Name == y.Name && x.GetSql() == y.GetSql()
                    && x.Parameters.Select(p => Tuple.Create(p.Name, p.Type, p.Value)).SequenceEqual(y.Parameters.Select(p => Tuple.Create(p.Name, p.Type, p.Value)));
            }
            public int GetHashCode(SqlQuery query) {
                return (query.Name ?? string.Empty).GetHashCode();
            }
        }
    }

    public class TableQuery : SqlQuery {
        public TableQuery() { }
        public TableQuery(string tableName, IEnumerable<string> columns) {
            TableName = tableName;
            Columns.AddRange(columns);
        }
        public string TableName { get; set; }
        public List<string> Columns { get; private set; } = new List<string>();

        /// <summary>
        /// Selects only the listed columns of one table, with no joins, filter or sorting, all of
        /// which the toolkit's table query supports. With no columns listed it selects every
        /// column.
        /// </summary>
        internal override string GetSql() {
            return string.Format("SELECT {0} FROM {1}", Columns.Count == 0 ? "*" : string.Join(", ", Columns.Select(Quote)), Quote(TableName ?? string.Empty));
        }

        public override void Validate(DBSchema schema) {
            var table = schema.Tables.FirstOrDefault(t => t.Name == TableName);
            if(table == null)
                throw new ValidationException(string.Format("The table \"{0}\" is not in the database.", TableName));
            foreach(string column in Columns)
                if(!table.Columns.Any(c => c.Name == column))
                    throw new ValidationException(string.Format("The column \"{0}\" is not in the table \"{1}\".", column, TableName));
        }

        public override SqlQuery Clone() {
            var clone = (TableQuery)base.Clone();
            clone.Columns = new List<string>(Columns);
            return clone;
        }
    }

    public class CustomSqlQuery : SqlQuery {
        public CustomSqlQuery() { }
        public CustomSqlQuery(string sql) { Sql = sql; }
        public string Sql { get; set; }

        internal override string GetSql() {
            return Sql;
        }
    }

    public class StoredProcQuery : SqlQuery {
        public StoredProcQuery() { }
        public StoredProcQuery(string storedProcName) { StoredProcName = storedProcName; }
        public string StoredProcName { get; set; }

        internal override string GetSql() {
            return string.Format("SELECT * FROM {0}({1})", Quote(StoredProcName ?? string.Empty), string.Join(", ", Parameters.Select(p => "@" + p.Name)));
        }
    }

    public class SqlQueryCollection : Collection<SqlQuery>, IQueryOwner {
        public SqlQueryCollection(SqlDataSource dataSource, int capacity) : base(new List<SqlQuery>(capacity)) {
            DataSource = dataSource;
        }
        public SqlDataSource DataSource { get; }
        public SqlDataConnection Connection { get { return DataSource.Connection; } }

        public void SetResultSchemaPart(string name, object schema) {
            DataSource.SetResultSchemaPart(name, schema);
        }

        protected override void InsertItem(int index, SqlQuery item) {
            item.Owner = this;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, SqlQuery item) {
            item.Owner = this;
            base.SetItem(index, item);
        }

        public void AddRange(IEnumerable<SqlQuery> queries) {
            foreach(var query in queries.ToList())
                Add(query);
        }

        /// <summary>
        /// The query's name, or its kind without "Query", numbered until no other item has it.
        /// </summary>
        public string GenerateUniqueName(SqlQuery query) {
            string baseName = string.IsNullOrEmpty(query.Name) ? query.GetType().Name.Replace("Query", string.Empty) : query.Name;
            string name = baseName;
            for(int i = 1; this.Any(q => q != query && q.Name == name); i++)
                name = baseName + i;
            return name;
        }
    }

    public class MasterDetailInfo {
        public MasterDetailInfo(string masterQueryName, string detailQueryName) {
            MasterQueryName = masterQueryName;
            DetailQueryName = detailQueryName;
        }
        public string MasterQueryName { get; set; }
        public string DetailQueryName { get; set; }
    }

    [Designer(typeof(DevExpress.XtraReports.Native.XRSqlDataSourceDesigner))]
    public class SqlDataSource : Component {
        public SqlDataSource() {
            Queries = new SqlQueryCollection(this, 0);
        }
        public SqlDataConnection Connection { get; set; }
        [Editor("DevExpress.DataAccess.UI.Native.Data.SqlQueryCollectionEditor, DataAccessUI", typeof(UITypeEditor))]
        [TypeConverter("DevExpress.DataAccess.UI.Native.Data.SqlQueryCollectionTypeConverter, DataAccessUI")]
        public SqlQueryCollection Queries { get; }
        public List<MasterDetailInfo> Relations { get; } = new List<MasterDetailInfo>();
        [Browsable(false)]
        public Dictionary<string, object> ResultSchemaParts { get; } = new Dictionary<string, object>();

        public void SetResultSchemaPart(string name, object schema) {
            ResultSchemaParts[name] = schema;
        }

        public void RemoveResultSchemaPart(string name) {
            ResultSchemaParts.Remove(name);
        }

        public void RenameResultSchemaPart(string oldName, string newName) {
            object schema;
            if(ResultSchemaParts.TryGetValue(oldName, out schema)) {
                ResultSchemaParts.Remove(oldName);
                ResultSchemaParts[newName] = schema;
            }
        }

        /// <summary>
        /// Once confirmed, runs each query schema-only and stores its result schema.
        /// </summary>
        public void RebuildResultSchema(Func<bool> confirmExecution, IEnumerable<IParameter> parameters, IEnumerable<SqlQuery> queries) {
            if(confirmExecution != null && !confirmExecution())
                return;
            foreach(var query in queries)
                SetResultSchemaPart(query.Name, query.GetResultSchema(Connection, parameters));
        }
    }
}
