// Stand-in for the data-access wizard framework's page view contracts.
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Native;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.Sql.Native;
using DevExpress.DataAccess.Wizard.Services;

namespace DevExpress.DataAccess.Wizard.Views {
    public interface IWizardPageView {
        string HeaderDescription { get; }
    }

    public interface IConfigureQueryPageView {
        void Initialize(IDBSchemaProvider dbSchemaProvider, IParameterService parameterService, object dataSchema, SqlQuery query, SqlDataConnection dataConnection, string sqlQuery, bool allowCustomSql, ICustomQueryValidator customQueryValidator);
        SqlQuery Query { get; }
        object DataSchema { get; }
        event EventHandler Changed;
        void HandleException(Exception exception);
    }

    public interface IConnectionPropertiesPageView {
        string ConnectionName { get; set; }
        DataConnectionParametersBase DataConnectionParameters { get; set; }
        IWaitFormActivator WaitFormActivator { get; }
        void SetConnections(IEnumerable<INamedItem> connections);
        void InitControls();
        void SelectProvider(string provider);
    }
}
