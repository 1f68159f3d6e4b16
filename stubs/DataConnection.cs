// Stand-in for the data-access core's connections over PostgreSQL (through Npgsql): connection
// parameters, the SQL connection and the opening helper, with the small contracts around them.
using System;
using Npgsql;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Native;

namespace DevExpress.DataAccess.ConnectionParameters {
    public abstract class DataConnectionParametersBase { }

    public class PostgreSqlConnectionParameters : DataConnectionParametersBase {
        public PostgreSqlConnectionParameters() { }
        public PostgreSqlConnectionParameters(string serverName, string databaseName, string userName, string password) {
            ServerName = serverName;
            DatabaseName = databaseName;
            UserName = userName;
            Password = password;
        }
        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}

namespace DevExpress.DataAccess.Native {
    public interface INamedItem {
        string Name { get; }
    }

    public interface IParameter {
        string Name { get; set; }
        Type Type { get; set; }
        object Value { get; set; }
    }

    public interface IExceptionHandler {
        void HandleException(Exception exception);
    }

    public interface IWaitFormActivator {
        void ShowWaitForm(bool enableDescription, bool enableCancelButton, bool showCancelButton);
        void CloseWaitForm();
        void SetWaitFormCaption(string caption);
        void SetWaitFormObject(object waitFormObject);
        void EnableCancelButton(bool enable);
    }

    public interface IDataConnectionParametersProvider { }

    public class DataReferences { }

    public abstract class DataConnectionBase : INamedItem {
        public string Name { get; set; }
    }

    public static class ConnectionHelper {
        /// <summary>
        /// Opens and closes the connection once; an error goes to the handler and gives false.
        /// </summary>
        public static bool OpenConnection(DevExpress.DataAccess.Sql.SqlDataConnection connection, IExceptionHandler handler, IWaitFormActivator waitFormActivator) {
            Exception error = null;
            waitFormActivator?.ShowWaitForm(false, false, false);
            try {
                connection.CreateConnection().Dispose();
            } catch(Exception ex) {
                error = ex;
            }
            waitFormActivator?.CloseWaitForm();
            if(error == null)
                return true;
            handler.HandleException(error);
            return false;
        }
    }
}

namespace DevExpress.DataAccess.Sql {
    public class SqlDataConnection : DataConnectionBase {
        public SqlDataConnection(string name, DataConnectionParametersBase connectionParameters) {
            Name = name;
            ConnectionParameters = connectionParameters;
        }
        public DataConnectionParametersBase ConnectionParameters { get; set; }

        public bool IsStoredProceduresSupported() {
            return true;
        }

        internal NpgsqlConnection CreateConnection() {
            // Only PostgreSQL parameters work here: any other parameters object fails this cast
            // with an InvalidCastException, while the toolkit's SQL connection serves many
            // database providers. An empty database name falls back to the server's postgres
            // database.
            var parameters = (PostgreSqlConnectionParameters)ConnectionParameters;
            var builder = new NpgsqlConnectionStringBuilder {
                Host = parameters.ServerName,
                Database = string.IsNullOrEmpty(parameters.DatabaseName) ? "postgres" : parameters.DatabaseName,
                Username = parameters.UserName,
                Password = parameters.Password
            };
            var connection = new NpgsqlConnection(builder.ConnectionString);
            connection.Open();
            return connection;
        }
    }
}
