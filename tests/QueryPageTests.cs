/*
 * Checks the query page and its SQL control directly, without a wizard. The page is initialized
 * with a schema, an original query and a connection. Its Query property is read after each change
 * to the SQL text, the query and stored procedure check boxes and the procedure list. The control
 * test shows how given SQL is formatted and how typed SQL drops the schema.
 */
using System.Linq;
using System.Windows.Forms;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.Sql.Native;
using DevExpress.DataAccess.UI.Wizard.Views;
using Xunit;

public class QueryPageTests {
    /// <summary>
    /// The tests rely on the test database listing a procedure with this name.
    /// </summary>
    const string Procedure = "products_by_category";

    static QueryParameter Category() => new QueryParameter { Name = "category", Type = typeof(int), Value = 1 };

    [Fact]
    public void PageBuildsCustomSqlAndStoredProcQueriesWithTheOriginalParameters() {
        var view = new ConfigureQueryPageView();
        var original = new CustomSqlQuery("SELECT 1") { Parameters = { Category() } };
        var schema = new object();
        // The original query's parameters are expected on whatever query the page builds, whether
        // custom SQL or stored procedure.
        view.Initialize(new DBSchemaProvider(), null, schema, original, TestDb.Connection(), original.Sql, true, null);
        Assert.Same(schema, view.DataSchema);
        TestDb.Find<TextBox>(view, "memoSql").Text = "SELECT * FROM products WHERE category_id = @category";
        var custom = Assert.IsType<CustomSqlQuery>(view.Query);
        Assert.Equal("SELECT * FROM products WHERE category_id = @category", custom.Sql);
        Assert.Equal("category", custom.Parameters.Single().Name);

        TestDb.Find<CheckBox>(view, "ceStoredProcedure").Checked = true;
        // Switching to stored procedure mode gives no query until a procedure is selected.
        Assert.Null(view.Query);
        TestDb.Find<ListBox>(view, "lbStoredProcedures").SelectedItem = Procedure;
        var storedProc = Assert.IsType<StoredProcQuery>(view.Query);
        Assert.Equal(Procedure, storedProc.StoredProcName);
        Assert.Equal("category", storedProc.Parameters.Single().Name);

        TestDb.Find<CheckBox>(view, "ceQuery").Checked = true;
        Assert.IsType<CustomSqlQuery>(view.Query);
        // The earlier procedure selection is kept across the switch away and back.
        TestDb.Find<CheckBox>(view, "ceStoredProcedure").Checked = true;
        Assert.Equal(Procedure, Assert.IsType<StoredProcQuery>(view.Query).StoredProcName);
    }

    [Fact]
    public void PageOpenedOnStoredProcQueryShowsItsFunction() {
        var view = new ConfigureQueryPageView();
        view.Initialize(new DBSchemaProvider(), null, null, new StoredProcQuery(Procedure), TestDb.Connection(), null, false, null);
        Assert.Equal(Procedure, TestDb.Find<ListBox>(view, "lbStoredProcedures").SelectedItem);
        Assert.Equal(Procedure, Assert.IsType<StoredProcQuery>(view.Query).StoredProcName);
    }

    [Fact]
    public void QueryControlMarksTypedSqlCustomAndFormatsGivenSql() {
        var control = new QueryControl { DataSchema = new object(), SqlQuery = "SELECT  id,name\n  FROM categories -- all\nWHERE name <> 'a  b'" };
        var memo = TestDb.Find<TextBox>(control, "memoSql");
        // Formatting collapses runs of spaces and line breaks to one space, drops the "--"
        // comment, adds a space after the comma and leaves the quoted 'a  b' untouched.
        Assert.Equal("SELECT id, name FROM categories WHERE name <> 'a  b'", memo.Text);
        Assert.False(control.IsCustomSql);
        Assert.NotNull(control.DataSchema);

        // Typing into the memo, unlike setting SqlQuery, marks the SQL as custom and clears
        // DataSchema.
        memo.Text = "SELECT 1";
        Assert.True(control.IsCustomSql);
        Assert.Null(control.DataSchema);
        Assert.Equal("SELECT 1", control.SqlQuery);
    }
}
