/*
 * Supplies the SQL-specific pieces of the shared data provider configuration. The constructor
 * registers a database schema provider and an edit-button visibility service. The overrides create
 * SqlDataProviderBase providers, QueryParameter parameters and SqlDataConnection connections.
 */
using System;
using System.ComponentModel.Design;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Native;
using DevExpress.DataAccess.Native.DB;
using DevExpress.DataAccess.Native.Sql;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.Sql.DataApi;
using DevExpress.DataAccess.Sql.Native;
using DevExpress.DataAccess.UI.Design;
using DevExpress.DataAccess.Wizard.Native;
using DevExpress.DataAccess.Wizard.Services;
using DevExpress.LookAndFeel;
using DevExpress.LookAndFeel.DesignService;
using DevExpress.XtraEditors;
using DevExpress.XtraWaitForm;

namespace DevExpress.DataAccess.UI.Native.Data {
    public class SqlDataViewProviderConfigurator : DataProviderConfiguratorBase {
        public SqlDataViewProviderConfigurator(IServiceProvider serviceProvider)
            : base(serviceProvider) {
            ((IServiceContainer)this).AddService(typeof(IDBSchemaProvider), new DBSchemaProvider());
            ((IServiceContainer)this).AddService(typeof(IEditButtonVisibilityIndicator), new object());
        }

        /// <summary>
        /// The connection must be a SqlDataConnection; any other type throws InvalidCastException
        /// at the cast.
        /// </summary>
        protected override IDataProvider CreateDataProviderInstance(DataConnectionBase connection) {
            return new SqlDataProviderBase((SqlDataConnection)connection);
        }

        public override IParameter CreateParameter(string name, Type type) {
            return new QueryParameter() { Name = name, Type = type };
        }

        public override DataConnectionBase CreateDataConnectionInstance(string name, DataConnectionParametersBase connectionParameters) {
            return new SqlDataConnection(name, connectionParameters);
        }
    }
}
