/*
 * Edits a SQL query either as free text in a memo box or through the query builder dialog, and
 * keeps the resulting query, SQL text and data schema for its host. Typing in the memo flags the
 * SQL as custom and drops the schema. A confirmed query builder run replaces all three values and
 * clears that flag. Text set from code goes through SetSQLSafe, which reformats it and mutes the
 * memo's change handler so it is not taken for a user edit. Initialize must supply the schema
 * provider, connection and services before the query builder button is used.
 */
using DevExpress.CodeParser;
using DevExpress.DataAccess.Localization;
using DevExpress.DataAccess.Native;
using DevExpress.DataAccess.Native.Objects;
using DevExpress.DataAccess.Native.SqlParser;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.Sql.DataApi;
using DevExpress.DataAccess.Sql.Native;
using DevExpress.DataAccess.UI.Localization;
using DevExpress.DataAccess.UI.Native;
using DevExpress.DataAccess.UI.Native.Data;
using DevExpress.DataAccess.UI.Native.Sql.QueryBuilder;
using DevExpress.DataAccess.Wizard.Services;
using DevExpress.DataAccess.Wizard.Views;
using DevExpress.XtraEditors;
using System.Text;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.DataAccess.UI.Wizard.Views
{
    [ToolboxItem(false)]
    public class QueryControl : XtraUserControl
    {
        private IDBSchemaProvider dbSchemaProvider;
        private SqlDataConnection dataConnection;
        private IParameterService parameterService;
        private ICustomQueryValidator customQueryValidator;
        private SqlQuery query;
        private string sqlQuery;
        /// <summary>
        /// Set to true when the memo text is edited; reset only when the query builder returns OK.
        /// </summary>
        private bool isCustomSql;
        /// <summary>
        /// Cleared on manual edits, and also set to null when the builder produces a
        /// CustomSqlQuery.
        /// </summary>
        private object dataSchema;
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private SimpleButton btnRunQueryBuilder;
        private MemoEdit memoSql;
        private LabelControl lblCaption;

        public object DataSchema
        {
            get { return dataSchema; }
            set { dataSchema = value; }
        }

        public SqlQuery Query
        {
            get { return query; }
            set { query = value; }
        }

        public string SqlQuery
        {
            get { return sqlQuery; }
            set
            {
                // Identical text skips reformatting the memo.
                if(value == sqlQuery)
                    return;
                sqlQuery = value;
                SetSQLSafe();
            }
        }
        
        public bool IsCustomSql { get { return isCustomSql; } }
        /// <summary>
        /// When set, the builder dialog is told that custom SQL is not allowed, and an existing
        /// CustomSqlQuery has to be discarded before editing.
        /// </summary>
        public bool NoCustomSql {get;set;}

        public QueryControl()
        {
            InitializeComponent();
            BorderStyle = BorderStyle.None;
            Dock = DockStyle.Fill;
        }
        /// <summary>
        /// Lets the parent page raise Changed on this control, for example after switching modes.
        /// </summary>
        internal void RaiseChanged()
        {
            if(changed != null)
                changed(this, EventArgs.Empty);
        }

        private void btnRunQueryBuilder_Click(object sender, EventArgs e)
        {
            // Hand-edited text is wrapped in a fresh CustomSqlQuery; otherwise the stored query is
            // edited.
            SqlQuery queryToEdit = IsCustomSql ? new CustomSqlQuery() {Sql = sqlQuery} : query;
            var form = FindForm();
            // With custom SQL disallowed, a stored CustomSqlQuery is not opened in the builder.
            // After the user confirms, the builder starts with queryToEdit set to null. Cancelling
            // leaves all state untouched.
            if(query is CustomSqlQuery && NoCustomSql)
            {
                if(XtraMessageBox.Show(LookAndFeel, form, DataAccessLocalizer.GetString(DataAccessStringId.ReconfigureSql), form.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK)
                    return;
                queryToEdit = null;
            }

            var schemaLoader = new DBSchemaLoader(dbSchemaProvider, dataConnection);
            var errorHandler = new ErrorHandler();
            errorHandler.Initialize(FindForm(), LookAndFeel);
            // Schema loading runs behind a cancellable wait form, with errors routed to the error
            // handler; a null schema afterwards ends the click without changes.
            var loader = new DataLoader(null, new DefaultDataSourceLoader(), new WaitFormActivator(FindForm(), typeof(WaitFormWithCancel), true), errorHandler);
            loader.LoadDataSchema(schemaLoader);
            DBSchema schema = schemaLoader.GetDBSchema();

            if(schema == null)
                return;


            using(var dataProvider = new SqlDataProviderBase(dataConnection) { DBSchema = schema })
            {

                dataProvider.AddService(typeof(ICustomQueryValidator), customQueryValidator);
                // Hand-edited SQL takes priority. In the other branch queryToEdit is the stored
                // query, so its own parameters are evaluated against the service's parameters.
                if(isCustomSql)
                {
                    var customQuery = new CustomSqlQuery(sqlQuery);
                    customQuery.InitializeDataProvider(dataProvider, schema);
                }
                else if(queryToEdit != null)
                {
                    queryToEdit.InitializeDataProvider(dataProvider, schema);
                    dataProvider.SetParameters(ParametersEvaluator.EvaluateParameters(parameterService == null ? null : parameterService.Parameters, query.Parameters));
                }

                if(DataSourceDesignForm.ConfigureDataProvider(schema, FindForm(), LookAndFeel, dataProvider, new QueryParameterCreator(), dataProvider.Parameters, NoCustomSql, customQueryValidator) == DialogResult.OK)
                {
                    // Only an OK result updates state: the memo shows the builder's SQL without
                    // firing the edit handler, the schema is kept only for non-custom queries, and
                    // subscribers are notified.
                    sqlQuery = dataProvider.SqlQuery;
                    SetSQLSafe();
                    query = dataProvider.GetQuery();
                    dataSchema = query is CustomSqlQuery ? null : dataProvider.DataSchema;
                    isCustomSql = false;
                    if(changed != null)
                        changed(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Detaching the handler around the assignment keeps text set from code from setting
        /// isCustomSql or raising Changed.
        /// </summary>
        void SetSQLSafe()
        {
            memoSql.EditValueChanged -= new EventHandler(memoSql_EditValueChanged);
            memoSql.EditValue = FormatSql(sqlQuery);
            memoSql.EditValueChanged += new EventHandler(memoSql_EditValueChanged);
        }

        /// <summary>
        /// Collapses spacing between SQL tokens. The scanner's tokens are collected until one of
        /// type 0 appears. They are then rejoined with a single space wherever characters were
        /// skipped between two tokens, or where the previous token is of type 23.
        /// </summary>
        string FormatSql(string sql)
        {
            // Null passes through, leaving the memo empty.
            if(sql == null)
                return null;
            var tokenCollection = new TokenCollection();
            using(var reader = new SourceStringReader(sql))
            {
                var scanner = new CommonSqlScanner(reader);
                Token token = scanner.Scan();
                while(token.Type != 0)
                {
                    tokenCollection.Add(token);
                    token = scanner.Scan();
                }
            }
            var builder = new StringBuilder(sql.Length);
            Token prevToken = null;
            foreach(Token token in tokenCollection) {
                // Gap test: in "SELECT   *", SELECT starts at 0 with length 6 and * starts at 9,
                // so 9 - 0 > 6 and a space is written. In "a.b" the dot starts at 1, and 1 - 0 is
                // not greater than 1, so no space is added.
                if(prevToken != null && (token.StartPosition - prevToken.StartPosition > prevToken.Length || prevToken.Type == 23))
                    builder.Append(' ');
                builder.Append(sql.Substring(token.StartPosition, token.Length));
                prevToken = token;
            }
            return builder.ToString();
        }
        
        public void Initialize(IDBSchemaProvider dbSchemaProvider, IParameterService parameterService, SqlDataConnection dataConnection, bool allowCustomSql, ICustomQueryValidator customQueryValidator)
        {
            // Shows whatever SQL text is already held; ConfigureQueryPageView sets SqlQuery
            // afterwards, which refreshes the memo again.
            SetSQLSafe();
            // Without custom SQL allowed the memo is read-only, so the text changes only through
            // the builder or from code.
            memoSql.ReadOnly = !allowCustomSql;
            this.parameterService = parameterService; 
            this.dbSchemaProvider = dbSchemaProvider;
            this.dataConnection = dataConnection;
            this.customQueryValidator = customQueryValidator;
        }

        private void memoSql_EditValueChanged(object sender, EventArgs e)
        {
            // A user edit makes the memo text the source of the query, and the old schema no
            // longer matches it, so the schema is dropped.
            isCustomSql = true;
            sqlQuery = (string)memoSql.EditValue;
            dataSchema = null;
            if(changed != null)
                changed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Private backing delegate so the control can invoke it directly; Changed only forwards
        /// add and remove.
        /// </summary>
        event EventHandler changed;
        public event EventHandler Changed
        {
            add { changed += value; }
            remove { changed -= value; }
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(QueryControl));
            tableLayoutPanel1 = new TableLayoutPanel();
            memoSql = new MemoEdit();
            btnRunQueryBuilder = new SimpleButton();
            lblCaption = new LabelControl();
            tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)memoSql.Properties).BeginInit();
            SuspendLayout();
            // tableLayoutPanel1
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(memoSql, 0, 1);
            tableLayoutPanel1.Controls.Add(btnRunQueryBuilder, 0, 2);
            tableLayoutPanel1.Controls.Add(lblCaption, 0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // memoSql
            resources.ApplyResources(memoSql, "memoSql");
            memoSql.Name = "memoSql";
            memoSql.EditValueChanged += new EventHandler(memoSql_EditValueChanged);
            // btnRunQueryBuilder
            resources.ApplyResources(btnRunQueryBuilder, "btnRunQueryBuilder");
            btnRunQueryBuilder.Name = "btnRunQueryBuilder";
            btnRunQueryBuilder.Click += new EventHandler(btnRunQueryBuilder_Click);
            // lblCaption
            resources.ApplyResources(lblCaption, "lblCaption");
            lblCaption.Name = "lblCaption";
            // QueryControl
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "QueryControl";
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((ISupportInitialize)memoSql.Properties).EndInit();
            ResumeLayout(false);
        }
    }
}
