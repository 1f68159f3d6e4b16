/*
 * Checks the connection properties page through its view interface: it proposes a connection name,
 * keeps a name the user set and the given PostgreSQL parameters across a provider selection, and
 * fills its database list when the list drops down. A second pass with a wrong password expects
 * listing databases to fail into an "Error" dialog, which a timer closes, and leaves the list
 * empty.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Native;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.UI.Wizard.Views;
using DevExpress.DataAccess.Wizard.Views;
using Xunit;

public class ConnectionPageTests {
    /// <summary>
    /// Calls ComboBox's protected OnDropDown through reflection, raising the DropDown event as
    /// opening the list would.
    /// </summary>
    static void DropDown(ComboBox comboBox) =>
        typeof(ComboBox).GetMethod("OnDropDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(comboBox, new object[] { EventArgs.Empty });

    [Fact]
    public void PageKeepsParametersProposesUniqueNameAndListsDatabases() {
        var page = new ConnectionPropertiesPageView();
        IConnectionPropertiesPageView view = page;
        view.InitControls();
        view.SetConnections(new INamedItem[] { new SqlDataConnection("Connection1", null), new SqlDataConnection("Connection3", null) });
        // Existing names Connection1 and Connection3 leave 2 as the lowest free number, so
        // Connection2 is proposed.
        Assert.Equal("Connection2", view.ConnectionName);
        view.ConnectionName = "Local";
        view.DataConnectionParameters = TestDb.Parameters();
        view.SelectProvider("PostgreSQL");
        Assert.Equal("Local", view.ConnectionName);
        var parameters = Assert.IsType<PostgreSqlConnectionParameters>(view.DataConnectionParameters);
        var expected = TestDb.Parameters();
        Assert.Equal(new[] { expected.ServerName, expected.DatabaseName, expected.UserName, expected.Password },
            new[] { parameters.ServerName, parameters.DatabaseName, parameters.UserName, parameters.Password });

        var database = TestDb.Find<ComboBox>(page, "cbDatabase");
        DropDown(database);
        Assert.Contains(expected.DatabaseName, database.Items.Cast<string>());
        Assert.Equal(expected.DatabaseName, database.Text);

        // Clearing first means the empty check below proves the failed listing added nothing,
        // rather than that old names went away.
        database.Items.Clear();
        view.DataConnectionParameters = TestDb.Parameters("wrong password");
        string caption = null;
        // Registered before the drop-down because the error dialog is modal and blocks that call
        // until the handler closes it.
        TestDb.WhenShown(f => f.Text == "Error", f => { caption = f.Text; f.DialogResult = DialogResult.OK; });
        DropDown(database);
        Assert.Equal("Error", caption);
        Assert.Empty(database.Items);
    }
}
