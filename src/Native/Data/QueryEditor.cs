/*
 * Edits one SqlQuery from the property grid through the data access wizard. EditValue collects the
 * look-and-feel, dialog owner, parameter, validator and wizard-option services from the context
 * and passes them to the EditQuery extension. EditQuery opens the connection and checks an
 * existing query against the database behind a cancellable wait form. It then runs a wizard built
 * from the query and parameter pages. The wizard's query and data schema return to EditValue,
 * which keeps the previous name, stores the schema on the owner under that name and raises a
 * component change.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DevExpress.DataAccess.Native;
using DevExpress.DataAccess.UI.Localization;
using DevExpress.DataAccess.UI.Wizard;
using DevExpress.DataAccess.UI.Wizard.Views;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.Sql.Native;
using DevExpress.DataAccess.Wizard;
using DevExpress.DataAccess.Wizard.Model;
using DevExpress.DataAccess.Wizard.Native;
using DevExpress.DataAccess.Wizard.Presenters;
using DevExpress.DataAccess.Wizard.Services;
using DevExpress.DataAccess.Wizard.Views;
using DevExpress.LookAndFeel;
using DevExpress.LookAndFeel.DesignService;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraWaitForm;

namespace DevExpress.DataAccess.UI.Native.Data {
    public class QueryEditor : UITypeEditor {
        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
            return UITypeEditorEditStyle.Modal;
        }
        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
            // Only instances that own queries are handled here; for anything else the base editor
            // returns the value unchanged.
            IQueryOwner queryOwner = context.Instance as IQueryOwner;
            if(queryOwner == null)
                return base.EditValue(context, provider, value);

            SqlQuery query;
            string name;
            if(value != null) {
                query = (SqlQuery)value;
                name = query.Name;
            } else {
                // A null value means a brand-new query, so the wizard starts with no query and no
                // name is kept.
                query = null;
                name = null;
            }

            var lookAndFeelService = (ILookAndFeelService)context.GetService(typeof(ILookAndFeelService));
            var lookAndFeel = lookAndFeelService.LookAndFeel;
            var designUIService = (IUIService)context.GetService(typeof(IUIService));
            // Without a UI service, the wizard and the message boxes get no owner window.
            IWin32Window owner = designUIService != null ? designUIService.GetDialogOwnerWindow() : null;
            var parameterService = (IParameterService)context.GetService(typeof(IParameterService));
            
            // This design-time wait form covers opening the connection; EditQuery creates its own
            // cancellable wait form for validation.
            var activator = new WaitFormActivatorDesignTime(owner, typeof(DemoWaitForm));
            var customQueryValidator = (ICustomQueryValidator)context.GetService(typeof(ICustomQueryValidator));
            var wizardOptionsProvider = (ISqlWizardOptionsProvider)context.GetService(typeof(ISqlWizardOptionsProvider));
            SqlWizardOptions options = wizardOptionsProvider != null ? wizardOptionsProvider.SqlWizardOptions : SqlWizardOptions.Default;
            object schema;
            query = query.EditQuery(lookAndFeel, owner, parameterService, activator, queryOwner.Connection, customQueryValidator, options, out schema);
            // Null means the connection failed, the user cancelled, or the user declined to
            // rebuild an invalid query; returning the old value leaves the property unchanged.
            if(query == null)
                return value;

            var changeService = (IComponentChangeService)context.GetService(typeof(IComponentChangeService));
            // The result keeps the name of the query being edited, so editing "Orders" yields
            // "Orders" whatever the wizard named it; a new query keeps the wizard's name.
            if(!string.IsNullOrEmpty(name))
                query.Name = name;
            // Runs after the name is restored, so the schema part is filed under the final name.
            queryOwner.SetResultSchemaPart(query.Name, schema);
            // A null member and null values report a change of the whole owner component.
            changeService.OnComponentChanged(query.Owner, null, null, null);

            return query;
        }
    }

    public static class QueryHelper {
        /// <summary>
        /// Returns the edited or newly built query, or null on failure or cancellation; a null
        /// query starts the wizard with no query.
        /// </summary>
        public static SqlQuery EditQuery(this SqlQuery query, UserLookAndFeel lookAndFeel, IWin32Window owner, IParameterService parameterService,
                                        IWaitFormActivator waitFormActivator, SqlDataConnection connection, ICustomQueryValidator customQueryValidator, SqlWizardOptions options, out object dataSchema) {
            Guard.ArgumentNotNull(lookAndFeel, "lookAndFeel");

            // Assigned first so that every early return leaves the schema null.
            dataSchema = null;

            // Connection errors are shown through ConnectionExceptionHandler, and the edit ends
            // with null.
            if(!ConnectionHelper.OpenConnection(connection, new ConnectionExceptionHandler(owner, lookAndFeel), waitFormActivator))
                return null;

            // Only an existing query is validated; a new one goes straight to the wizard.
            if(query != null) {
                var activator = new WaitFormActivator(owner as Form, typeof(WaitFormWithCancel), true);
                activator.ShowWaitForm(true, false, true);
                try {
                    // Table queries are checked against the loaded database schema. The cancel
                    // button is enabled only while the schema loads and is turned off before
                    // validation starts.
                    if(query is TableQuery) {
                        var loader = new DBSchemaLoader(new DBSchemaProvider(), connection);
                        activator.SetWaitFormObject(loader);

                        activator.EnableCancelButton(true);
                        activator.SetWaitFormCaption(DataAccessUILocalizer.GetString(DataAccessUIStringId.QueryEditorWaitFormLoadingSchema));
                        loader.LoadSchema();

                        activator.EnableCancelButton(false);
                        activator.SetWaitFormCaption(DataAccessUILocalizer.GetString(DataAccessUIStringId.QueryEditorWaitFormValidating));
                        var dbSchema = loader.GetDBSchema();
                        query.Validate(dbSchema);
                    } else {
                        activator.EnableCancelButton(false);
                        activator.SetWaitFormCaption(DataAccessUILocalizer.GetString(DataAccessUIStringId.QueryEditorWaitFormValidating));
                        // Other query kinds go through the custom validator, using the connection
                        // parameters.
                        QueryValidatorHelper.Validate(query, customQueryValidator, connection.ConnectionParameters, null);
                    }
                    activator.CloseWaitForm();
                } catch(Exception ex) {
                    // The wait form is closed on every failure path before a message box can
                    // appear.
                    activator.CloseWaitForm();
                    // For an invalid query, OK discards it and opens the wizard with no query,
                    // while Cancel ends with null. A thread abort, direct or wrapped in an SQL
                    // execution error, ends with null and no message. Any other exception is
                    // rethrown.
                    if(ex is ValidationException) {
                        if(XtraMessageBox.Show(lookAndFeel, string.Format(DataAccessUILocalizer.GetString(DataAccessUIStringId.QueryEditorMessageInvalidQuery), ex.Message), DataAccessUILocalizer.GetString(DataAccessUIStringId.QueryEditorTitle), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                            query = null; //new query
                       else
                            return null; //don't edit invalid query
                    } else if(ex is ThreadAbortException || ex is DevExpress.Xpo.DB.Exceptions.SqlExecutionErrorException && ex.InnerException is ThreadAbortException)
                        return null;
                    else
                        throw;
                }
            }

            WizardRunner<SqlDataSourceModel> runner = new WizardRunner<SqlDataSourceModel>(lookAndFeel, owner);
            // The model is seeded with the validated query, or with null after an invalid one was
            // discarded.
            var wizardModel = new SqlDataSourceModel() { Query = query, DataConnection = connection };
            var wizardClient = new SqlDataSourceWizardClient(null, parameterService) { CustomQueryValidator = customQueryValidator, Options = options };
            // On OK, the data schema is read from the wizard model and the model's query is
            // returned; any other result returns null with the schema left null.
            if(runner.Run(wizardClient, wizardModel) == DialogResult.OK) {
                dataSchema = ((DataComponentModelBase)runner.WizardModel).DataSchema;
                return runner.WizardModel.Query;
            }
            return null;
        }

        /// <summary>
        /// Wizard runner that opens on the query configuration page under the query editor title.
        /// </summary>
        class WizardRunner<TModel> : DataSourceWizardRunnerBase<TModel, ISqlDataSourceWizardClient> where TModel : ISqlDataSourceModel, new() {
            public WizardRunner(UserLookAndFeel lookAndFeel, IWin32Window owner) : base(lookAndFeel, owner) { }

            protected override Type StartPage { get { return typeof(ConfigureQueryPage<TModel, ISqlDataSourceWizardClient>); } }
            protected override string WizardTitle { get { return DataAccessUILocalizer.GetString(DataAccessUIStringId.QueryEditorTitle); } }

            protected override WizardPageFactoryBase<TModel, ISqlDataSourceWizardClient> CreatePageFactory(ISqlDataSourceWizardClient client) {
                return new WizardPageFactory<TModel>(client);
            }
        }

        /// <summary>
        /// Registers the query and parameter pages and the views they use.
        /// </summary>
        class WizardPageFactory<TModel> : WizardPageFactoryBase<TModel, ISqlDataSourceWizardClient> where TModel : ISqlDataSourceModel, new() {
            public WizardPageFactory(ISqlDataSourceWizardClient client) : base(client) { }

            protected override void RegisterDependencies() {
                Container.RegisterType<ConfigureQueryPage<TModel, ISqlDataSourceWizardClient>>();
                Container.RegisterType<ConfigureSqlParametersPage<TModel, ISqlDataSourceWizardClient>>();
                Container.RegisterType<IConfigureQueryPageView, ConfigureQueryPageView>();
                Container.RegisterType<IConfigureParametersPageView, ConfigureParametersPageView>();
            }
        }
    }

    /// <summary>
    /// Adapts the UI connection exception handler to IExceptionHandler by holding the dialog owner
    /// and look-and-feel that it needs.
    /// </summary>
    public class ConnectionExceptionHandler : IExceptionHandler {
        private readonly IWin32Window owner;
        private readonly UserLookAndFeel lookAndFeel;

        public ConnectionExceptionHandler(IWin32Window owner, UserLookAndFeel lookAndFeel) {
            this.owner = owner;
            this.lookAndFeel = lookAndFeel;
        }

        public void HandleException(Exception exception) {
            UIConnectionExceptionHandler.HandleException(exception, owner, lookAndFeel);
        }
    }
}
