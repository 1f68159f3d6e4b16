/*
 * Collection editor for a data source's SqlQuery list that works on clones, so the data source's
 * query list changes only when the edits are applied. GetEditValue clones every query and maps
 * each clone to its original. While the form is open, CreateInstance, DisposeInstance and the
 * nested control's ShowEditor record new queries with their schemas in added and dropped ones in
 * removed. ApplyNewEditValue replays these records against the data source in a fixed order:
 * removals, renames, pending schemas, replacing the queries, a schema rebuild for changed
 * definitions, and one change notice. The tracking fields are created for each session and set to
 * null after applying.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DevExpress.DataAccess.Native;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.UI.Design;
using DevExpress.DataAccess.UI.Native.Data;
using DevExpress.DataAccess.Wizard;
using DevExpress.DataAccess.Wizard.Services;
using DevExpress.LookAndFeel.DesignService;
using DevExpress.Utils.UI;
using DevExpress.XtraReports.Native;
using DevExpress.XtraWaitForm;

namespace DevExpress.DataAccess.UI.Native.Data {
    public class SqlQueryCollectionEditor : CollectionEditor {
        SqlDataSource dataSource;
        /// <summary>
        /// Maps each clone shown in the form (key) to the data source query it was cloned from
        /// (value).
        /// </summary>
        Dictionary<SqlQuery, SqlQuery> originals;
        /// <summary>
        /// Queries created or rebuilt in this session, paired with the data schema their wizard
        /// returned.
        /// </summary>
        Dictionary<SqlQuery, object> added;
        /// <summary>
        /// Queries deleted in the form, plus queries that ShowEditor replaced with a rebuilt
        /// instance.
        /// </summary>
        List<SqlQuery> removed;

        public SqlQueryCollectionEditor() : this(typeof(SqlQueryCollection)) {
        }

        public SqlQueryCollectionEditor(Type type) : base(type) {
        }

        #region CollectionEditor

        /// <summary>
        /// Starts an editing session. It resets the tracking fields and gives the form a collection
        /// of clones, so the data source keeps its own query objects until ApplyNewEditValue.
        /// </summary>
        protected override IList GetEditValue(object value) {
            SqlQueryCollection collection = value as SqlQueryCollection;
            if(collection == null)
                return base.GetEditValue(value);
            dataSource = collection.DataSource;
            originals = new Dictionary<SqlQuery, SqlQuery>();
            added = new Dictionary<SqlQuery, object>();
            removed = new List<SqlQuery>();
            SqlQueryCollection clone = new SqlQueryCollection(dataSource, collection.Count);
            foreach(SqlQuery query in collection) {
                //do clone to compare it with original after editing
                SqlQuery clonedQuery = query.Clone();
                originals.Add(clonedQuery, query);
                clone.Add(clonedQuery);
            }
            return clone;
        }

        protected override object ApplyNewEditValue(object oldValue, object formEditValue) {
            List<SqlQuery> modified = new List<SqlQuery>();
            // Any creation or deletion counts as a change, even if nothing else differs.
            bool changed = added.Any() || removed.Any();
            // Removals run before the pending schemas are written, so a query that ShowEditor
            // replaced first loses its old schema part and then receives the new one.
            foreach(var query in removed) {
                // A query that was both added and removed in this session is dropped from added,
                // so its schema is never stored.
                if(added.ContainsKey(query))
                    while(added.Remove(query));
                else {
                    SqlQuery original;
                    // Only queries taken from the data source have a schema part to remove. The
                    // clone also leaves originals, so the rename check below skips it.
                    if(originals.TryGetValue(query, out original)) {
                        dataSource.RemoveResultSchemaPart(original.Name);
                        originals.Remove(query);
                    }
                }
            }
            removed.Clear();
            removed = null; //more memory safety
            foreach(var pair in originals) {
                SqlQuery edited = pair.Key;
                SqlQuery original = pair.Value;
                // Names are compared ordinally. A rename is pushed into both sides of every
                // relation and into the result schema part.
                if(!string.Equals(edited.Name, original.Name)) {
                    //renamed
                    string oldName = original.Name;
                    string newName = edited.Name;
                    foreach(var relation in dataSource.Relations) {
                        if(relation.MasterQueryName == oldName)
                            relation.MasterQueryName = newName;
                        if(relation.DetailQueryName == oldName)
                            relation.DetailQueryName = newName;
                    }
                    dataSource.RenameResultSchemaPart(oldName, newName);
                    changed = true;
                    // The original takes the new name before the equality check that follows.
                    original.Name = newName;
                }
                //if changed (different command), add it to the list of query to rebuild result table
                if(!SqlQuery.EqualityComparer.Equals(edited, original)) {
                    changed = true;
                    modified.Add(edited);
                }
            }
            originals.Clear();
            originals = null; //more memory safety
            // Stores the schema that each created or rebuilt query brought from its wizard, keyed
            // by its final name.
            foreach(var pair in added) {
                SqlQuery query = pair.Key;
                object schema = pair.Value;
                dataSource.SetResultSchemaPart(query.Name, schema);
            }
            added.Clear();
            added = null; //more memory safety

            // The edited clones and new queries replace the data source's queries, so the original
            // objects are no longer in its collection.
            dataSource.Queries.Clear();
            dataSource.Queries.AddRange((SqlQueryCollection)formEditValue);

            if(modified.Any()) {
                // Only needed when a definition changed. The designer supplies the confirmation
                // callback, and the root component supplies the parameters if it owns calculated
                // fields.
                var designer = (XRSqlDataSourceDesigner)((IDesignerHost)dataSource.Site.GetService(typeof(IDesignerHost))).GetDesigner(dataSource);
                var calculatedFieldsOwner = ((IDesignerHost)dataSource.Site.GetService(typeof(IDesignerHost))).RootComponent as ICalculatedFieldsOwner;
                var parameters = calculatedFieldsOwner == null ? null : calculatedFieldsOwner.Parameters;
                // The rebuild covers only the modified clones, which are already in the data
                // source's query collection.
                dataSource.RebuildResultSchema(designer.ConfirmExecuteDelegate, parameters, modified);
                modified.Clear();
            }

            // One notice for the Queries property covers every kind of change in the session.
            if(changed)
                RaiseComponentChanged(dataSource, "Queries");

            return base.ApplyNewEditValue(oldValue, formEditValue);
        }

        /// <summary>
        /// Does nothing when no change service is available; a null member reports a change of the
        /// whole component.
        /// </summary>
        void RaiseComponentChanged(object source, string member) {
            IComponentChangeService changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            if(changeService != null)
                changeService.OnComponentChanged(source, member == null ? null : TypeDescriptor.GetProperties(source).Find(member, false), null, null);
        }

        /// <summary>
        /// Creating a query runs the wizard with no starting query. If the connection check fails
        /// or the wizard returns null, the base implementation supplies the instance instead.
        /// </summary>
        protected override object CreateInstance(Type itemType) {
            if(itemType != typeof(SqlQuery))
                return base.CreateInstance(itemType);
            var host = dataSource.Container as IDesignerHost;
            var lookAndFeelService = (ILookAndFeelService)host.GetService(typeof(ILookAndFeelService));
            var lookAndFeel = lookAndFeelService.LookAndFeel;
            var designUIService = (IUIService)host.GetService(typeof(IUIService));
            IWin32Window owner = designUIService != null ? designUIService.GetDialogOwnerWindow() : null;
            if(!SlqDataSourceConnectionValidator.ValidateConnection(dataSource, lookAndFeel, owner))
                return base.CreateInstance(itemType);

            object schema;
            var parameterService = (IParameterService)host.GetService(typeof(IParameterService));
            var activator = new WaitFormActivatorDesignTime(owner, typeof(DemoWaitForm));
            var customQueryValidator = (ICustomQueryValidator)host.GetService(typeof(ICustomQueryValidator));
            var wizardOptionsProvider = (ISqlWizardOptionsProvider)host.GetService(typeof(ISqlWizardOptionsProvider));
            SqlWizardOptions options = wizardOptionsProvider != null ? wizardOptionsProvider.SqlWizardOptions : SqlWizardOptions.Default;
            var query = QueryHelper.EditQuery(null, lookAndFeel, owner, parameterService, activator, dataSource.Connection, customQueryValidator, options, out schema);
            if(query == null)
                return base.CreateInstance(itemType);
            // The name is made unique among the data source's current queries, and the wizard's
            // schema waits in added until the edit is applied.
            query.Name = dataSource.Queries.GenerateUniqueName(query);
            added.Add(query, schema);

            return query;
        }

        /// <summary>
        /// Deleted queries are only recorded here; their schema parts are removed in
        /// ApplyNewEditValue.
        /// </summary>
        protected override void DisposeInstance(object instance) {
            var query = instance as SqlQuery;
            if(query != null)
                removed.Add(query);
            base.DisposeInstance(instance);
        }

        protected override CollectionEditorFormBase CreateCollectionForm(IServiceProvider serviceProvider) {
            CollectionEditorFormBase collectionForm = new CollectionEditorFormEx(serviceProvider, this);
            // Descriptions are shown only under an English current culture.
            collectionForm.ShowDescription = CultureHelper.IsEnglishCulture(CultureInfo.CurrentCulture);
            return collectionForm;
        }

        class CollectionEditorFormEx : CollectionEditorFormBase {
            public CollectionEditorFormEx(IServiceProvider provider, CollectionEditor collectionEditor) : base(provider, collectionEditor) { }

            protected override CollectionEditorContentControl CreateCollectionEditorContentControl(IServiceProvider provider, CollectionEditor collectionEditor) {
                return new SqlQueryCollectionEditorContentControl(provider, collectionEditor);
            }

            class SqlQueryCollectionEditorContentControl : CollectionEditorContentControlWithEdit {
                IServiceProvider provider;
                SqlQueryCollectionEditor editor;

                public SqlQueryCollectionEditorContentControl(IServiceProvider provider, CollectionEditor collectionEditor)
                    : base(provider, collectionEditor) {
                    this.provider = provider;
                    this.editor = (SqlQueryCollectionEditor)collectionEditor;
                }

                /// <summary>
                /// Runs the wizard on the selected query with its owner's connection; a null result
                /// from the wizard is returned as null.
                /// </summary>
                protected override object ShowEditor(object value) {
                    var query = value as SqlQuery;
                    if(query == null)
                        return value;
                    object schema;
                    var lookAndFeelService = (ILookAndFeelService)provider.GetService(typeof(ILookAndFeelService));
                    var lookAndFeel = lookAndFeelService.LookAndFeel;
                    var designUIService = (IUIService)provider.GetService(typeof(IUIService));
                    IWin32Window owner = designUIService != null ? designUIService.GetDialogOwnerWindow() : null;
                    var parameterService = (IParameterService)provider.GetService(typeof(IParameterService));
                    var activator = new WaitFormActivator(FindForm(), typeof(WaitFormWithCancel), true);
                    var customQueryValidator = (ICustomQueryValidator)provider.GetService(typeof(ICustomQueryValidator));
                    var wizardOptionsProvider = (ISqlWizardOptionsProvider)provider.GetService(typeof(ISqlWizardOptionsProvider));
                    SqlWizardOptions options = wizardOptionsProvider != null ? wizardOptionsProvider.SqlWizardOptions : SqlWizardOptions.Default;
                    var editedQuery = QueryHelper.EditQuery(query, lookAndFeel, owner, parameterService, activator, query.Owner.Connection, customQueryValidator, options, out schema);
                    if(editedQuery == null)
                        return null;

                    // The rebuilt query keeps the selected query's name.
                    editedQuery.Name = query.Name;
                    // A different instance is tracked as the old query removed and the new one
                    // added with its schema, and ApplyNewEditValue applies them in that order.
                    if(!Equals(editedQuery, query)) {
                        editor.removed.Add(query);
                        editor.added.Add(editedQuery, schema);
                    }

                    return editedQuery;
                }
            }
        }

        #endregion CollectionEditor
    }
}
