// Stand-in for the data-access core's data provider and data loading: the provider holds the
// query being designed with its SQL text, parameters and result schema; the loader reads a
// database schema behind a wait form and hands errors on.
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.Sql.Native;

namespace DevExpress.DataAccess.Localization {
    public enum DataAccessStringId { ReconfigureSql }

    public static class DataAccessLocalizer {
        /// <summary>
        /// Gives the same text whatever id is passed. The toolkit's localizer looks each id up and
        /// can give text in the current culture.
        /// </summary>
        public static string GetString(DataAccessStringId id) {
            return "The query was written in SQL, which can't be edited here. Build a new query instead?";
        }
    }
}

namespace DevExpress.DataAccess.Native {
    public interface IDataProvider { }

    public interface IEditButtonVisibilityIndicator { }

    public interface IErrorHandler {
        void HandleError(Exception exception);
    }

    public class DefaultDataSourceLoader {
        public void Load(DBSchemaLoader schemaLoader) {
            schemaLoader.LoadSchema();
        }
    }

    public class DataLoader {
        readonly DefaultDataSourceLoader sourceLoader;
        readonly IWaitFormActivator waitFormActivator;
        readonly IErrorHandler errorHandler;

        public DataLoader(object dataSource, DefaultDataSourceLoader sourceLoader, IWaitFormActivator waitFormActivator, IErrorHandler errorHandler) {
            this.sourceLoader = sourceLoader;
            this.waitFormActivator = waitFormActivator;
            this.errorHandler = errorHandler;
        }

        public void LoadDataSchema(DBSchemaLoader schemaLoader) {
            waitFormActivator.ShowWaitForm(true, true, true);
            waitFormActivator.SetWaitFormObject(schemaLoader);
            try {
                sourceLoader.Load(schemaLoader);
                waitFormActivator.CloseWaitForm();
            } catch(Exception ex) {
                waitFormActivator.CloseWaitForm();
                errorHandler.HandleError(ex);
            }
        }
    }
}

namespace DevExpress.DataAccess.Sql {
    public partial class SqlQuery {
        public void InitializeDataProvider(SqlDataProviderBase dataProvider, DBSchema schema) {
            dataProvider.DBSchema = schema;
            dataProvider.SetQuery(this);
        }
    }
}

namespace DevExpress.DataAccess.Sql.Native {
    using DevExpress.DataAccess.Native;

    public class SqlDataProviderBase : ServiceContainer, IDataProvider {
        readonly SqlDataConnection connection;
        SqlQuery query;

        public SqlDataProviderBase(SqlDataConnection connection) {
            this.connection = connection;
        }
        public DBSchema DBSchema { get; set; }
        public string SqlQuery { get; private set; }
        public IEnumerable<IParameter> Parameters { get; private set; }
        public object DataSchema { get { return query == null ? null : query.GetResultSchema(connection, Parameters); } }

        /// <summary>
        /// A null service, such as a missing query validator, is not added.
        /// </summary>
        public override void AddService(Type serviceType, object serviceInstance, bool promote) {
            if(serviceInstance != null)
                base.AddService(serviceType, serviceInstance, promote);
        }

        public SqlQuery GetQuery() {
            return query;
        }

        public void SetParameters(IEnumerable<IParameter> parameters) {
            Parameters = parameters;
        }

        internal void SetQuery(SqlQuery query) {
            this.query = query;
            SqlQuery = query.GetSql();
            Parameters = query.Parameters;
        }
    }

    public static class ParametersEvaluator {
        /// <summary>
        /// The query's parameters, each taking the value of the same-named given parameter when
        /// there is one.
        /// </summary>
        public static IEnumerable<IParameter> EvaluateParameters(IEnumerable<IParameter> parameters, IEnumerable<QueryParameter> queryParameters) {
            return queryParameters.Select(p => new QueryParameter { Name = p.Name, Type = p.Type, Value = (parameters?.FirstOrDefault(given => given.Name == p.Name) ?? p).Value }).ToList();
        }
    }
}
