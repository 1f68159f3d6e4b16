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
    [Fact]
    public void QueryOnMissingTableTakesTheInvalidQueryPath() {
        string caption = null;
        TestDb.WhenShown(f => f.Text == "Query Editor", f => { caption = f.Text; f.DialogResult = DialogResult.Cancel; });
        object schema;
        var result = new TableQuery("missing", new[] { "id" }).EditQuery(new UserLookAndFeel(), null, null, null, TestDb.Connection(), null, SqlWizardOptions.Default, out schema);
        Assert.Equal("Query Editor", caption);
        Assert.Null(result);
        Assert.Null(schema);
    }

    [Fact]
    public void WizardFromQueryRowReturnsQueryWithParametersAndStoresSchema() {
        var dataSource = TestDb.HostedDataSource();
        dataSource.Queries.Add(new CustomSqlQuery("SELECT id FROM products WHERE category_id = @category") {
            Name = "Products", Parameters = { new QueryParameter { Name = "category", Type = typeof(int), Value = 1 } }
        });
        TestDb.WhenShown(f => TestDb.Find<ConfigureQueryPageView>(f) != null, wizard => {
            TestDb.Find<TextBox>(wizard, "memoSql").Text = "SELECT id, name FROM products WHERE category_id = @category";
            TestDb.WhenShown(f => TestDb.Find<ConfigureParametersPageView>(f) != null, f => TestDb.Click(f, "finishButton"));
            TestDb.Click(wizard, "nextButton");
        });
        var editor = new QueryEditor();
        var context = new TestDb.Context(dataSource.Queries, dataSource.Site);
        var query = Assert.IsType<CustomSqlQuery>(editor.EditValue(context, context, dataSource.Queries[0]));
        Assert.Equal("Products", query.Name);
        Assert.Equal("SELECT id, name FROM products WHERE category_id = @category", query.Sql);
        Assert.Equal(1, query.Parameters.Single().Value);
        var schema = (DataTable)dataSource.ResultSchemaParts["Products"];
        Assert.Equal(new[] { "id", "name" }, schema.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
    }
}
