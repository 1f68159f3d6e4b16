/*
 * Lays out a two-column table of captions and fields for one PostgreSQL connection, and converts
 * between the fields and connection parameters in both directions. Opening the database drop-down
 * asks the server for its databases through DataProviderConfigurator, which must be assigned from
 * outside before that happens; a failure is shown in a message box and leaves the list unchanged.
 * Initialize proposes a free default name from a ConnectionNameService, and SetParameters fills
 * the fields from existing parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Native;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.Sql.Native;
using DevExpress.DataAccess.UI.Design;
using DevExpress.DataAccess.UI.Localization;
using DevExpress.XtraEditors;

namespace DevExpress.DataAccess.UI.Native {
    /// <summary>
    /// Picks the data provider and takes its connection parameters and the connection name.
    /// </summary>
    public class ProviderChooser : XtraUserControl {
        /// <summary>
        /// This is the only entry in the provider list, and the constructor selects it.
        /// </summary>
        const string PostgreSqlProvider = "PostgreSQL";
        readonly ComboBox cbProvider = new ComboBox { Name = "cbProvider", DropDownStyle = ComboBoxStyle.DropDownList };
        readonly TextBox tbServer = new TextBox { Name = "tbServer" };
        readonly ComboBox cbDatabase = new ComboBox { Name = "cbDatabase" };
        readonly TextBox tbUser = new TextBox { Name = "tbUser" };
        readonly TextBox tbPassword = new TextBox { Name = "tbPassword", UseSystemPasswordChar = true };
        readonly TextBox tbConnectionName = new TextBox { Name = "tbConnectionName" };
        readonly TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
        readonly GetDatabaseListDelegate getDatabaseList;
        bool connectionNameVisible = true;

        public ProviderChooser() {
            cbProvider.Items.Add(PostgreSqlProvider);
            cbProvider.SelectedIndex = 0;
            AddRow("Provider:", cbProvider);
            AddRow("Server:", tbServer);
            AddRow("User name:", tbUser);
            AddRow("Password:", tbPassword);
            AddRow("Database:", cbDatabase);
            AddRow("Connection name:", tbConnectionName);
            Controls.Add(table);
            getDatabaseList = () => {
                // Passes null as the database so the connection targets the server itself, and
                // reads the fields at call time, so edits made after construction are used. If
                // DataProviderConfigurator is unset, the call throws and FillDatabases reports the
                // error.
                var connection = (SqlDataConnection)DataProviderConfigurator.CreateDataConnectionInstance(DataConnectionName, new PostgreSqlConnectionParameters(tbServer.Text, null, tbUser.Text, tbPassword.Text));
                // The schema provider is looked up as a service of the configurator, from its own
                // table or its outer provider; if that service is missing, the cast result is
                // null, the call throws, and the error ends in FillDatabases' catch.
                return ((IDBSchemaProvider)DataProviderConfigurator.GetService(typeof(IDBSchemaProvider))).GetDatabases(connection);
            };
            // The list is refreshed on every drop-down, so each opening queries the server again.
            cbDatabase.DropDown += (sender, e) => FillDatabases();
        }

        public DataProviderConfiguratorBase DataProviderConfigurator { get; set; }
        public string DataConnectionName { get { return tbConnectionName.Text; } }

        public bool ConnectionNameVisible {
            get { return connectionNameVisible; }
            set {
                connectionNameVisible = value;
                tbConnectionName.Visible = value;
                // Also hides the caption label in the same row; column 0 of that row holds the
                // label that AddRow put beside the text box.
                table.GetControlFromPosition(0, table.GetRow(tbConnectionName)).Visible = value;
            }
        }

        void AddRow(string caption, Control field) {
            field.Dock = DockStyle.Fill;
            // RowCount is read here before the increment below, so the label and the field share
            // one row. For example, on the first call both go to row 0 and RowCount becomes 1.
            table.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left }, 0, table.RowCount);
            table.Controls.Add(field, 1, table.RowCount++);
        }

        void FillDatabases() {
            string[] names;
            try {
                names = getDatabaseList();
            } catch(Exception ex) {
                XtraMessageBox.Show(LookAndFeel, FindForm(), string.Format(DataAccessUILocalizer.GetString(DataAccessUIStringId.WizardCannotRetrieveDatabasesMessage), ex.Message), DataAccessUILocalizer.GetString(DataAccessUIStringId.MessageBoxErrorTitle), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The typed text is saved and put back, so refreshing the items does not lose a
            // database name that was typed in or set by SetParameters.
            string text = cbDatabase.Text;
            cbDatabase.Items.Clear();
            cbDatabase.Items.AddRange(names);
            cbDatabase.Text = text;
        }

        /// <summary>
        /// Proposes the default connection name with the first number no connection has.
        /// </summary>
        public void Initialize(ConnectionNameService connectionNameService) {
            // Example: with connections named Connection1 and Connection2 the loop stops at 3 and
            // proposes Connection3, while only Connection2 gives Connection1. Connections must be
            // set, since Any throws on a null sequence, and names are compared exactly, case
            // included.
            string baseName = DataAccessUILocalizer.GetString(DataAccessUIStringId.DefaultNameConnection);
            int number = 1;
            while(connectionNameService.Connections.Any(c => c.Name == baseName + number))
                number++;
            tbConnectionName.Text = baseName + number;
        }

        public void SetParameters(string name, DataConnectionParametersBase parameters) {
            // A null name keeps the current connection name, such as the one Initialize proposed.
            if(name != null)
                tbConnectionName.Text = name;
            var postgreSqlParameters = parameters as PostgreSqlConnectionParameters;
            // Parameters of any other type leave every field except the name unchanged.
            if(postgreSqlParameters == null)
                return;
            SelectProvider(PostgreSqlProvider);
            tbServer.Text = postgreSqlParameters.ServerName;
            cbDatabase.Text = postgreSqlParameters.DatabaseName;
            tbUser.Text = postgreSqlParameters.UserName;
            tbPassword.Text = postgreSqlParameters.Password;
        }

        public DataConnectionParametersBase GetParameters() {
            // Always builds PostgreSQL parameters from the field texts; the database is whatever
            // text is typed, whether or not it appears in the list.
            return new PostgreSqlConnectionParameters(tbServer.Text, cbDatabase.Text, tbUser.Text, tbPassword.Text);
        }

        public void SelectProvider(string name) {
            cbProvider.SelectedItem = name;
        }
    }

    public class ConnectionNameService {
        public IEnumerable<INamedItem> Connections { get; set; }
    }
}
