/*
 * Drives the query editing entry points against the test database while timers answer the modal
 * dialogs they open. A helper checks the paths where EditQuery gives back nothing. The wizard
 * tests step a query from an existing collection row, and a new one from a null value, through the
 * query page, a validation message and the parameters page. They then read the returned query and
 * the schema stored on the data source.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.UI.Native.Data;
using DevExpress.DataAccess.UI.Wizard.Views;
using DevExpress.DataAccess.Wizard.Services;
using DevExpress.LookAndFeel;
using Xunit;

public class QueryEditorTests {
    /// <summary>
    /// Returns the caption of the dialog that appeared, which tells whether editing stopped on the
    /// connection error or reached the editor; in both cases no query and no schema come back.
    /// </summary>
    static string EditAnsweringDialog(SqlQuery query, SqlDataConnection connection, DialogResult answer) {
        string caption = null;
        // Set before EditQuery, since that call blocks while its dialog is shown; the chosen
        // answer closes it.
        TestDb.WhenShown(f => f.Text == "Query Editor" || f.Text == "Error", f => { caption = f.Text; f.DialogResult = answer; });
        object schema;
        Assert.Null(query.EditQuery(new UserLookAndFeel(), null, null, null, connection, null, SqlWizardOptions.Default, out schema));
        Assert.Null(schema);
        return caption;
    }

    [Fact]
    public void EditStopsOnConnectionErrorAndKeepsInvalidQueryOnCancel() {
        Assert.Equal("Error", EditAnsweringDialog(new CustomSqlQuery("SELECT 1"), new SqlDataConnection("test", TestDb.Parameters("wrong password")), DialogResult.OK));
        // An unknown table still opens the editor; cancelling there gives back no query.
        Assert.Equal("Query Editor", EditAnsweringDialog(new TableQuery("missing", new[] { "id" }), TestDb.Connection(), DialogResult.Cancel));
    }

    [Fact]
    public void WizardFromQueryRowReturnsQueryWithParametersAndStoresSchema() {
        var dataSource = Program.HostedDataSource(TestDb.Connection());
        dataSource.Queries.Add(new CustomSqlQuery("SELECT id FROM products WHERE category_id = @category") {
            Name = "Products", Parameters = { new QueryParameter { Name = "category", Type = typeof(int), Value = 1 } }
        });
        bool invalidSqlKeptPage = false, backReturned = false;
        // Handlers nest so that each one is registered just before the click that opens the next
        // modal form.
        TestDb.WhenShown(f => TestDb.Find<ConfigureQueryPageView>(f) != null, wizard => {
            var memo = TestDb.Find<TextBox>(wizard, "memoSql");
            memo.Text = "SELECT missing FROM products";
            // Next validates the SQL; the unknown column raises a Validation message, and after it
            // is closed the wizard must still be on the query page.
            TestDb.WhenShown(f => f.Text == "Validation", f => f.DialogResult = DialogResult.OK);
            TestDb.Click(wizard, "nextButton");
            invalidSqlKeptPage = TestDb.Find<ConfigureQueryPageView>(wizard) != null;
            memo.Text = "SELECT id, name FROM products WHERE category_id = @category";
            // Runs after Next moves the same wizard form to the parameters page; Back and then
            // Next check the round trip between pages before Finish.
            TestDb.WhenShown(f => TestDb.Find<ConfigureParametersPageView>(f) != null, f => {
                TestDb.Click(f, "backButton");
                backReturned = TestDb.Find<ConfigureQueryPageView>(f) != null;
                TestDb.Click(f, "nextButton");
                TestDb.Click(f, "finishButton");
            });
            TestDb.Click(wizard, "nextButton");
        });
        var editor = new QueryEditor();
        // Context serves as both the type descriptor context and the service provider, passing
        // service lookups on to the data source's site.
        var context = new TestDb.Context(dataSource.Queries, dataSource.Site);
        var query = Assert.IsType<CustomSqlQuery>(editor.EditValue(context, context, dataSource.Queries[0]));
        Assert.True(invalidSqlKeptPage);
        Assert.True(backReturned);
        Assert.Equal("Products", query.Name);
        Assert.Equal("SELECT id, name FROM products WHERE category_id = @category", query.Sql);
        // The parameter value 1 set on the original query must survive the edit.
        Assert.Equal(1, query.Parameters.Single().Value);
        var schema = (DataTable)dataSource.ResultSchemaParts["Products"];
        Assert.Equal(new[] { "id", "name" }, schema.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
    }

    [Fact]
    public void NewQueryStartsAnEmptyWizard() {
        var dataSource = Program.HostedDataSource(TestDb.Connection());
        TestDb.WhenShown(f => f.Text == "Query Editor", f => {
            // Only a form open on the query page is filled in and finished; any other Query Editor
            // form is cancelled.
            if(TestDb.Find<ConfigureQueryPageView>(f) == null) {
                f.DialogResult = DialogResult.Cancel;
                return;
            }
            TestDb.Find<TextBox>(f, "memoSql").Text = "SELECT id FROM categories";
            TestDb.Click(f, "finishButton");
        });
        var context = new TestDb.Context(dataSource.Queries, dataSource.Site);
        var query = Assert.IsType<CustomSqlQuery>(new QueryEditor().EditValue(context, context, null));
        Assert.Equal("SELECT id FROM categories", query.Sql);
        Assert.True(dataSource.ResultSchemaParts.ContainsKey(query.Name));
    }
}
