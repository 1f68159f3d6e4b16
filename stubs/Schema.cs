// Stand-in for the data-access core's database schema over PostgreSQL (through Npgsql): tables
// with columns, functions with their arguments and database names read from the catalog, the
// schema loader and query validation.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Npgsql;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Native;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.Wizard.Services;

namespace DevExpress.Xpo.DB.Exceptions {
    public class SqlExecutionErrorException : Exception {
        public SqlExecutionErrorException(string message, Exception innerException) : base(message, innerException) { }
    }
}

namespace DevExpress.DataAccess.Wizard.Services {
    public interface IParameterService {
        IEnumerable<IParameter> Parameters { get; }
    }

    public interface ICustomQueryValidator {
        bool Validate(DataConnectionParametersBase connectionParameters, string sql, ref string message);
    }
}

namespace DevExpress.DataAccess.Sql.Native {
    public class DBColumn {
        public string Name { get; set; }
        public Type Type { get; set; }
    }

    public class DBTable {
        public string Name { get; set; }
        public List<DBColumn> Columns { get; } = new List<DBColumn>();
    }

    public class DBStoredProcedure {
        public string Name { get; set; }
        public List<DBColumn> Arguments { get; } = new List<DBColumn>();
    }

    public class DBSchema {
        public DBTable[] Tables { get; set; }
        public DBStoredProcedure[] StoredProcedures { get; set; }
    }

    public interface IDBSchemaProvider {
        DBTable[] GetTables(SqlDataConnection connection);
        DBStoredProcedure[] GetProcedures(SqlDataConnection connection);
        string[] GetDatabases(SqlDataConnection connection);
    }

    /// <summary>
    /// Here every read goes through Npgsql against PostgreSQL's catalog, whatever provider the
    /// connection names, unlike the library's schema provider, which serves each data provider it
    /// supports.
    /// </summary>
    public class DBSchemaProvider : IDBSchemaProvider {
        const string PublicSchema = "public";

        public DBTable[] GetTables(SqlDataConnection connection) {
            var tables = new List<DBTable>();
            Read(connection, "SELECT table_name, column_name, data_type FROM information_schema.columns WHERE table_schema = @schema ORDER BY table_name, ordinal_position", reader => {
                if(tables.Count == 0 || tables[tables.Count - 1].Name != reader.GetString(0))
                    tables.Add(new DBTable { Name = reader.GetString(0) });
                tables[tables.Count - 1].Columns.Add(new DBColumn { Name = reader.GetString(1), Type = ToType(reader.GetString(2)) });
            });
            return tables.ToArray();
        }

        public DBStoredProcedure[] GetProcedures(SqlDataConnection connection) {
            var procedures = new List<DBStoredProcedure>();
            Read(connection, "SELECT r.specific_name, r.routine_name, p.parameter_name, p.data_type FROM information_schema.routines r"
                + " LEFT JOIN information_schema.parameters p ON p.specific_schema = r.specific_schema AND p.specific_name = r.specific_name AND p.parameter_mode = 'IN'"
                + " WHERE r.routine_schema = @schema AND r.routine_type = 'FUNCTION' ORDER BY r.routine_name, r.specific_name, p.ordinal_position", reader => {
                    if(procedures.Count == 0 || procedures[procedures.Count - 1].Name != reader.GetString(1))
                        procedures.Add(new DBStoredProcedure { Name = reader.GetString(1) });
                    if(!reader.IsDBNull(2))
                        procedures[procedures.Count - 1].Arguments.Add(new DBColumn { Name = reader.GetString(2), Type = ToType(reader.GetString(3)) });
                });
            return procedures.ToArray();
        }

        public string[] GetDatabases(SqlDataConnection connection) {
            var names = new List<string>();
            Read(connection, "SELECT datname FROM pg_database WHERE NOT datistemplate AND datallowconn ORDER BY datname", reader => names.Add(reader.GetString(0)));
            return names.ToArray();
        }

        static void Read(SqlDataConnection connection, string sql, Action<DbDataReader> readRow) {
            using(var db = connection.CreateConnection())
            using(var command = new NpgsqlCommand(sql, db)) {
                command.Parameters.AddWithValue("schema", PublicSchema);
                using(var reader = command.ExecuteReader())
                    while(reader.Read())
                        readRow(reader);
            }
        }

        static Type ToType(string dataType) {
            switch(dataType) {
                case "integer": case "smallint": return typeof(int);
                case "bigint": return typeof(long);
                case "numeric": return typeof(decimal);
                case "real": case "double precision": return typeof(double);
                case "boolean": return typeof(bool);
                case "date": case "timestamp without time zone": case "timestamp with time zone": return typeof(DateTime);
                default: return typeof(string);
            }
        }
    }

    /// <summary>
    /// Reads the schema on a worker thread while the calling thread keeps its windows responsive;
    /// Cancel aborts the worker and LoadSchema then throws with the abort as inner exception.
    /// </summary>
    public class DBSchemaLoader {
        readonly IDBSchemaProvider provider;
        readonly SqlDataConnection connection;
        Thread worker;
        DBSchema schema;

        public DBSchemaLoader(IDBSchemaProvider provider, SqlDataConnection connection) {
            this.provider = provider;
            this.connection = connection;
        }

        public void LoadSchema() {
            Exception error = null;
            DBSchema loaded = null;
            worker = new Thread(() => {
                try {
                    loaded = new DBSchema { Tables = provider.GetTables(connection), StoredProcedures = provider.GetProcedures(connection) };
                } catch(ThreadAbortException ex) {
                    error = ex;
                    Thread.ResetAbort();
                } catch(Exception ex) {
                    error = ex;
                }
            }) { IsBackground = true };
            worker.Start();
            while(!worker.Join(20))
                Application.DoEvents();
            if(error is ThreadAbortException)
                throw new DevExpress.Xpo.DB.Exceptions.SqlExecutionErrorException("Loading the schema was aborted.", error);
            if(error != null)
                throw error;
            schema = loaded;
        }

        public void Cancel() {
            worker?.Abort();
        }

        public DBSchema GetDBSchema() {
            return schema;
        }
    }

    public static class QueryValidatorHelper {
        /// <summary>
        /// Custom SQL goes through the given validator first; then the query runs schema-only, and
        /// a database error becomes a ValidationException. Returns the query's result schema.
        /// </summary>
        public static object Validate(SqlQuery query, ICustomQueryValidator customQueryValidator, DataConnectionParametersBase connectionParameters, IEnumerable<IParameter> parameters) {
            var customQuery = query as CustomSqlQuery;
            string message = null;
            if(customQuery != null && customQueryValidator != null && !customQueryValidator.Validate(connectionParameters, customQuery.Sql, ref message))
                throw new ValidationException(message);
            try {
                return query.GetResultSchema(new SqlDataConnection(null, connectionParameters), parameters);
            } catch(DbException ex) {
                throw new ValidationException(ex.Message);
            }
        }
    }
}
