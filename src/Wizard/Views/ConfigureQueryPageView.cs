/*
 * Lets a wizard page choose between a SQL query and a stored procedure using two radio-style check
 * edits, showing either a QueryControl or a StoredProcControl in the same table cell (column 1,
 * row 2). Both child controls are created on first access and receive the page's Changed
 * subscribers. Initialize sets up both children and picks the starting mode from the type of the
 * incoming query. Switching modes saves and restores the stored procedure name and the data schema
 * through backup fields. Query builds its result from the selected mode and carries over the
 * parameters of the original query.
 */
using DevExpress.Utils.Localization;
using DevExpress.DataAccess.DesignTime;
using DevExpress.DataAccess.Native;
using DevExpress.DataAccess.Native.Objects;
using DevExpress.DataAccess.Native.Sql;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.Sql.DataApi;
using DevExpress.DataAccess.Sql.Native;
using DevExpress.DataAccess.UI.Localization;
using DevExpress.DataAccess.UI.Native;
using DevExpress.DataAccess.UI.Native.Data;
using DevExpress.DataAccess.Wizard.Services;
using DevExpress.DataAccess.Wizard.Views;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.DataAccess.UI.Wizard.Views
{
    [ToolboxItem(false)]
    public class ConfigureQueryPageView : XtraUserControl, IConfigureQueryPageView, IExceptionHandler, IWizardPageView
    {
        private StoredProcControl storedProcControl;
        private QueryControl queryControl;
        /// <summary>
        /// Stored procedure name kept while query mode is shown, so reselecting stored procedure
        /// mode puts it back into the procedure control.
        /// </summary>
        private string storedProcName;
        /// <summary>
        /// Schema restored into the query control when returning to query mode; seeded by
        /// Initialize and refreshed each time stored procedure mode is chosen.
        /// </summary>
        private object dataSchemaBackup;
        private SqlQuery queryControlBackup;
        private SqlQuery query;
        /// <summary>
        /// Parameters of the query passed to Initialize, copied into each StoredProcQuery or
        /// CustomSqlQuery that GetQuery builds; null when Initialize received no query.
        /// </summary>
        private List<QueryParameter> originalParameters;
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private CheckEdit ceStoredProcedure;
        private CheckEdit ceQuery;

        public string HeaderDescription
        {
            get { return DataAccessUILocalizer.GetString(DataAccessUIStringId.WizardPageConfigureQuery); }
        }

        public void Initialize(IDBSchemaProvider dbSchemaProvider, IParameterService parameterService, object dataSchema, SqlQuery query, SqlDataConnection dataConnection, string sqlQuery, bool allowCustomSql, ICustomQueryValidator customQueryValidator)
        {
            queryControl.DataSchema = dataSchema;
            dataSchemaBackup = dataSchema;
            originalParameters = query == null ? null : query.Parameters;
            QueryControl.Initialize(dbSchemaProvider, parameterService, dataConnection, allowCustomSql, customQueryValidator);
            // Stored procedure mode can be chosen only when the connection supports it; otherwise
            // a StoredProcQuery input falls through to query mode.
            bool isStoredProcSupported = dataConnection.IsStoredProceduresSupported();
            ceStoredProcedure.Enabled = isStoredProcSupported;
            if(isStoredProcSupported)
            {
                var storedProcQuery = query as StoredProcQuery;
                if(storedProcQuery != null)
                {
                    StoredProcControl.Initialize(dbSchemaProvider, dataConnection, storedProcQuery.StoredProcName);
                    ceQuery.Checked = false;
                    ceStoredProcedure.Checked = true;
                    return;
                }
            }
            // In query mode the procedure control is still initialized, with no procedure name.
            StoredProcControl.Initialize(dbSchemaProvider, dataConnection, null);
            ceQuery.Checked = true;
            ceStoredProcedure.Checked = false;
            // Query, SQL text and the custom-SQL restriction reach the query control only on this
            // path; the stored procedure path returns before setting them.
            queryControl.Query = query;
            queryControl.SqlQuery = sqlQuery;
            queryControl.NoCustomSql = !allowCustomSql;
        }

        public SqlQuery Query
        {
            get { return GetQuery(); }
        }

        public object DataSchema
        {
            // Only query mode exposes a schema; stored procedure mode reports null.
            get { return ceQuery.Checked ? queryControl.DataSchema : null; }
        }

        public ConfigureQueryPageView()
        {
            InitializeComponent();
            // Query mode's control fills the content cell at first; the check handlers later swap
            // it with the stored procedure control in the same cell.
            tableLayoutPanel1.Controls.Add(QueryControl, 1, 2);
            QueryControl.Focus();
        }

        private StoredProcControl StoredProcControl
        {
            // Created on first access, parented to the page and docked to fill.
            get { return storedProcControl ?? (storedProcControl = new StoredProcControl { Parent = this, Dock = DockStyle.Fill }); }
        }

        private QueryControl QueryControl
        {
            get { return queryControl ?? (queryControl = new QueryControl { Parent = this, Dock = DockStyle.Fill }); }
        }
        /// <summary>
        /// Subscribing attaches the handler to both child controls, creating them if needed, so
        /// edits in either mode reach the subscriber.
        /// </summary>
        public event EventHandler Changed
        {
            add
            {
                QueryControl.Changed += value;
                StoredProcControl.Changed += value;
            }
            remove
            {
                QueryControl.Changed -= value;
                StoredProcControl.Changed -= value;
            }
        }

        /// <summary>
        /// Stored procedure mode yields a new StoredProcQuery named after the procedure, or null
        /// when none is picked. Query mode returns the query control's query unchanged unless the
        /// SQL text was edited by hand. In that case it wraps the text in a CustomSqlQuery named
        /// "CustomSqlQuery", or returns null if the text is empty. Both built queries receive the
        /// original parameters.
        /// </summary>
        private SqlQuery GetQuery()
        {
            if(ceStoredProcedure.Checked)
            {
                if(string.IsNullOrEmpty(StoredProcControl.StoredProcedureName))
                    return null;
                var storedProcQuery = new StoredProcQuery(StoredProcControl.StoredProcedureName) {Name = StoredProcControl.StoredProcedureName};
                if (originalParameters != null)
                    storedProcQuery.Parameters.AddRange(originalParameters.ToArray());
                return storedProcQuery;
            }
            if (ceQuery.Checked && !queryControl.IsCustomSql)
                return queryControl.Query;
            if (string.IsNullOrEmpty(queryControl.SqlQuery))
                return null;
            var customSqlQuery = new CustomSqlQuery(queryControl.SqlQuery) { Name = "CustomSqlQuery"};
            if (originalParameters != null)
                customSqlQuery.Parameters.AddRange(originalParameters.ToArray());
            return customSqlQuery;
        }


        /// <summary>
        /// Keeps one of the two boxes checked. Choosing query mode stashes and clears the procedure
        /// name, restores the saved schema, swaps in the query control and unchecks the other box.
        /// Unchecking query mode while the other box is also unchecked re-checks it. In every case
        /// the query control then raises Changed.
        /// </summary>
        private void ceQuery_CheckedChanged(object sender, EventArgs e)
        {
            if(ceQuery.Checked)
            {
                storedProcName = StoredProcControl.StoredProcedureName;
                StoredProcControl.StoredProcedureName = null;
                queryControl.DataSchema = dataSchemaBackup;
                query = queryControlBackup;
                tableLayoutPanel1.Controls.Remove(StoredProcControl);
                tableLayoutPanel1.Controls.Add(QueryControl, 1, 2);
                ceStoredProcedure.Checked = false;
            }
            else if(!ceStoredProcedure.Checked)
            {
                ceQuery.Checked = true;
            }
            queryControl.RaiseChanged();
        }

        /// <summary>
        /// Mirrors the query-mode handler: it saves the query control's schema, restores the
        /// stashed procedure name and re-initializes the procedure control before swapping it into
        /// the content cell.
        /// </summary>
        private void ceStoredProcedure_CheckedChanged(object sender, EventArgs e)
        {
            if(ceStoredProcedure.Checked)
            {
                queryControlBackup = query;
                dataSchemaBackup = queryControl.DataSchema;
                storedProcControl.StoredProcedureName = storedProcName;
                StoredProcControl.Init();
                tableLayoutPanel1.Controls.Remove(QueryControl);
                tableLayoutPanel1.Controls.Add(StoredProcControl, 1, 2);
                ceQuery.Checked = false;
            }
            else if(!ceQuery.Checked)
            {
                ceStoredProcedure.Checked = true;
            }
            storedProcControl.RaiseChanged();
        }

        public void HandleException(Exception exception)
        {
            // Shows the exception message in a warning box captioned "Validation", using the
            // page's look and feel.
            XtraMessageBox.Show(LookAndFeel, FindForm(), exception.Message, "Validation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the two radio-style check edits in a panel at column 1, row 1 and wires their
        /// handlers; the content control at row 2 is added by the constructor and the check
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ConfigureQueryPageView));
            tableLayoutPanel1 = new TableLayoutPanel();
            panel1 = new Panel();
            ceStoredProcedure = new CheckEdit();
            ceQuery = new CheckEdit();
            tableLayoutPanel1.SuspendLayout();
            panel1.SuspendLayout();
            ((ISupportInitialize)ceStoredProcedure.Properties).BeginInit();
            ((ISupportInitialize)ceQuery.Properties).BeginInit();
            SuspendLayout();
            // tableLayoutPanel1
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(panel1, 1, 1);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // panel1
            panel1.Controls.Add(ceStoredProcedure);
            panel1.Controls.Add(ceQuery);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // ceStoredProcedure
            resources.ApplyResources(ceStoredProcedure, "ceStoredProcedure");
            ceStoredProcedure.Name = "ceStoredProcedure";
            ceStoredProcedure.Properties.AutoWidth = true;
            ceStoredProcedure.Properties.Caption = resources.GetString("ceStoredProcedure.Properties.Caption");
            ceStoredProcedure.Properties.CheckStyle = CheckStyles.Radio;
            ceStoredProcedure.CheckedChanged += new EventHandler(ceStoredProcedure_CheckedChanged);
            // ceQuery
            resources.ApplyResources(ceQuery, "ceQuery");
            ceQuery.Name = "ceQuery";
            ceQuery.Properties.AutoWidth = true;
            ceQuery.Properties.Caption = resources.GetString("ceQuery.Properties.Caption");
            ceQuery.Properties.CheckStyle = CheckStyles.Radio;
            ceQuery.CheckedChanged += new EventHandler(ceQuery_CheckedChanged);
            // ConfigureQueryPageView
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "ConfigureQueryPageView";
            tableLayoutPanel1.ResumeLayout(false);
            panel1.ResumeLayout(false);
            ((ISupportInitialize)ceStoredProcedure.Properties).EndInit();
            ((ISupportInitialize)ceQuery.Properties).EndInit();
            ResumeLayout(false);
        }
    }
}
