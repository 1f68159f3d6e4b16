// Stand-in for the data-access wizard framework: options, client, model, a page factory with a
// small container that builds pages and views from their constructors, and the query and
// parameter page presenters.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.Sql.Native;
using DevExpress.DataAccess.Wizard.Model;
using DevExpress.DataAccess.Wizard.Services;
using DevExpress.DataAccess.Wizard.Views;

namespace DevExpress.Utils {
    public static class Guard {
        public static void ArgumentNotNull(object argument, string name) {
            if(argument == null)
                throw new ArgumentNullException(name);
        }
    }
}

namespace DevExpress.DataAccess.Wizard.Services {
    [Flags]
    public enum SqlWizardOptions { None = 0, EnableCustomSql = 1, Default = None }

    public interface ISqlDataSourceWizardClient {
        IDBSchemaProvider DBSchemaProvider { get; }
        IParameterService ParameterService { get; }
        ICustomQueryValidator CustomQueryValidator { get; }
        SqlWizardOptions Options { get; }
    }

    public class SqlDataSourceWizardClient : ISqlDataSourceWizardClient {
        public SqlDataSourceWizardClient(IDBSchemaProvider dbSchemaProvider, IParameterService parameterService) {
            DBSchemaProvider = dbSchemaProvider ?? new DBSchemaProvider();
            ParameterService = parameterService;
        }
        public IDBSchemaProvider DBSchemaProvider { get; }
        public IParameterService ParameterService { get; }
        public ICustomQueryValidator CustomQueryValidator { get; set; }
        public SqlWizardOptions Options { get; set; }
    }
}

namespace DevExpress.DataAccess.Wizard.Model {
    public interface ISqlDataSourceModel {
        SqlQuery Query { get; set; }
        SqlDataConnection DataConnection { get; set; }
        object DataSchema { get; set; }
    }

    public class DataComponentModelBase {
        public object DataSchema { get; set; }
    }

    public class SqlDataSourceModel : DataComponentModelBase, ISqlDataSourceModel {
        public SqlQuery Query { get; set; }
        public SqlDataConnection DataConnection { get; set; }
    }
}

namespace DevExpress.DataAccess.Wizard.Views {
    public interface IConfigureParametersPageView {
        void Initialize(IEnumerable<QueryParameter> parameters);
        QueryParameter[] GetParameters();
        void HandleException(Exception exception);
    }
}

namespace DevExpress.DataAccess.Wizard.Native {
    using DevExpress.DataAccess.Wizard.Presenters;

    public class Container {
        readonly Dictionary<Type, Type> types = new Dictionary<Type, Type>();
        readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public void RegisterType<T>() {
            types[typeof(T)] = typeof(T);
        }

        public void RegisterType<TInterface, T>() where T : TInterface {
            types[typeof(TInterface)] = typeof(T);
        }

        public void RegisterInstance<T>(T instance) {
            instances[typeof(T)] = instance;
        }

        /// <summary>
        /// A registered instance, or a new object of the registered type whose constructor
        /// arguments are resolved in turn.
        /// </summary>
        public object Resolve(Type type) {
            object instance;
            if(instances.TryGetValue(type, out instance))
                return instance;
            var constructor = types[type].GetConstructors()[0];
            return constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
        }
    }

    public abstract class WizardPageFactoryBase<TModel, TClient> {
        protected WizardPageFactoryBase(TClient client) {
            Container.RegisterInstance(client);
            RegisterDependencies();
        }
        protected Container Container { get; } = new Container();
        protected abstract void RegisterDependencies();

        public IWizardPage<TModel> GetPage(Type pageType) {
            return (IWizardPage<TModel>)Container.Resolve(pageType);
        }
    }
}

namespace DevExpress.DataAccess.Wizard.Presenters {
    public interface IWizardPage<TModel> {
        TModel Model { get; set; }
        object PageContent { get; }
        bool MoveNextEnabled { get; }
        bool FinishEnabled { get; }
        event EventHandler Changed;
        void Begin();
        /// <summary>
        /// Stores the page's result in the model; false keeps the page open.
        /// </summary>
        bool Commit();
        Type GetNextPageType();
    }

    public class ConfigureQueryPage<TModel, TClient> : IWizardPage<TModel> where TModel : ISqlDataSourceModel where TClient : ISqlDataSourceWizardClient {
        readonly IConfigureQueryPageView view;
        readonly TClient client;

        public ConfigureQueryPage(IConfigureQueryPageView view, TClient client) {
            this.view = view;
            this.client = client;
            view.Changed += (sender, e) => Changed?.Invoke(this, e);
        }
        public TModel Model { get; set; }
        public object PageContent { get { return view; } }
        public bool MoveNextEnabled { get { return view.Query != null; } }
        public bool FinishEnabled { get { return view.Query != null; } }
        public event EventHandler Changed;

        public void Begin() {
            var customSqlQuery = Model.Query as CustomSqlQuery;
            view.Initialize(client.DBSchemaProvider, client.ParameterService, Model.DataSchema, Model.Query, Model.DataConnection,
                customSqlQuery?.Sql, client.Options.HasFlag(SqlWizardOptions.EnableCustomSql), client.CustomQueryValidator);
        }

        public bool Commit() {
            var query = view.Query;
            AddArguments(query);
            object schema;
            try {
                schema = QueryValidatorHelper.Validate(query, client.CustomQueryValidator, Model.DataConnection.ConnectionParameters, client.ParameterService?.Parameters);
            } catch(ValidationException ex) {
                view.HandleException(ex);
                return false;
            }
            Model.Query = query;
            Model.DataSchema = view.DataSchema ?? schema;
            return true;
        }

        /// <summary>
        /// A stored procedure query without parameters gets one for each argument of its function.
        /// </summary>
        void AddArguments(SqlQuery query) {
            var storedProcQuery = query as StoredProcQuery;
            if(storedProcQuery == null || storedProcQuery.Parameters.Count > 0)
                return;
            var procedure = client.DBSchemaProvider.GetProcedures(Model.DataConnection).FirstOrDefault(p => p.Name == storedProcQuery.StoredProcName);
            if(procedure != null)
                storedProcQuery.Parameters.AddRange(procedure.Arguments.Select(a => new QueryParameter { Name = a.Name, Type = a.Type, Value = a.Type.IsValueType ? Activator.CreateInstance(a.Type) : null }));
        }

        public Type GetNextPageType() {
            return Model.Query.Parameters.Count > 0 ? typeof(ConfigureSqlParametersPage<TModel, TClient>) : null;
        }
    }

    public class ConfigureSqlParametersPage<TModel, TClient> : IWizardPage<TModel> where TModel : ISqlDataSourceModel where TClient : ISqlDataSourceWizardClient {
        readonly IConfigureParametersPageView view;
        readonly TClient client;

        public ConfigureSqlParametersPage(IConfigureParametersPageView view, TClient client) {
            this.view = view;
            this.client = client;
        }
        public TModel Model { get; set; }
        public object PageContent { get { return view; } }
        public bool MoveNextEnabled { get { return false; } }
        public bool FinishEnabled { get { return true; } }
        public event EventHandler Changed;

        public void Begin() {
            view.Initialize(Model.Query.Parameters);
        }

        public bool Commit() {
            Model.Query.Parameters.Clear();
            Model.Query.Parameters.AddRange(view.GetParameters());
            try {
                Model.DataSchema = Model.Query.GetResultSchema(Model.DataConnection, client.ParameterService?.Parameters);
                return true;
            } catch(DbException ex) {
                view.HandleException(ex);
                return false;
            }
        }

        public Type GetNextPageType() {
            return null;
        }
    }
}
