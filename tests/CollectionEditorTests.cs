/*
 * Drives the SQL query collection editor end to end against the test database. A handler
 * registered for the editor form renames one query, changes another's SQL and removes a third. It
 * cancels one add and finishes another through the wizard, then confirms with OK. The test then
 * checks the data source's queries, its relation, its rebuilt result schema and the change
 * notification.
 */
using System.ComponentModel.Design;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.UI.Native.Data;
using DevExpress.DataAccess.UI.Wizard.Views;
using DevExpress.Utils.UI;
using Xunit;

public class CollectionEditorTests {
    /// <summary>
    /// Column names of the result schema part stored under the given query name, in the table's
    /// column order.
    /// </summary>
    static string[] Columns(SqlDataSource dataSource, string query) =>
        ((DataTable)dataSource.ResultSchemaParts[query]).Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();

    [Fact]
    public void EditSessionAppliesRenamesRemovalsChangesAndAdditions() {
        var dataSource = Program.HostedDataSource(TestDb.Connection());
        dataSource.Queries.AddRange(new SqlQuery[] {
            new TableQuery("categories", new[] { "id", "name" }) { Name = "Categories" },
            new CustomSqlQuery("SELECT id FROM products") { Name = "Products" },
            new CustomSqlQuery("SELECT name FROM categories") { Name = "Old" }
        });
        dataSource.Relations.Add(new MasterDetailInfo("Categories", "Products"));
        // Builds schema parts for the three starting queries, so the final key assertion shows
        // that the part for Old is gone and one for the added query exists.
        dataSource.RebuildResultSchema(null, null, dataSource.Queries);

        // Each TestDb.WhenShown inside this handler is registered before the click that opens its
        // window.
        TestDb.WhenShown(f => f is CollectionEditorFormBase, form => {
            var list = TestDb.Find<ListBox>(form, "itemList");
            var items = list.Items.Cast<SqlQuery>().ToList();
            // Edits go to the listed query objects themselves: a rename of the table query and new
            // SQL for Products that adds a price column.
            items[0].Name = "Groups";
            ((CustomSqlQuery)items[1]).Sql = "SELECT id, price FROM products";
            list.SelectedItem = items[2];
            TestDb.Click(form, "removeButton");
            // The first add is cancelled in its wizard and adds nothing; the second finishes with
            // SQL that reads product names.
            TestDb.WhenShown(f => TestDb.Find<ConfigureQueryPageView>(f) != null, wizard => TestDb.Click(wizard, "cancelButton"));
            TestDb.Click(form, "addButton");
            TestDb.WhenShown(f => TestDb.Find<ConfigureQueryPageView>(f) != null, wizard => {
                TestDb.Find<TextBox>(wizard, "memoSql").Text = "SELECT name FROM products";
                TestDb.Click(wizard, "finishButton");
            });
            TestDb.Click(form, "addButton");
            // Answers Yes to the box captioned Confirm that the OK click brings up, so the queries
            // run and the result schema is rebuilt.
            TestDb.WhenShown(f => f.Text == "Confirm", f => f.DialogResult = DialogResult.Yes);
            TestDb.Click(form, "okButton");
        });
        object changed = null;
        ((IComponentChangeService)dataSource.Site.GetService(typeof(IComponentChangeService))).ComponentChanged += (sender, e) => changed = e.Component;
        var context = new TestDb.Context(dataSource, dataSource.Site);
        // EditValue hands back the same collection instance, so the edits land in
        // dataSource.Queries in place.
        Assert.Same(dataSource.Queries, new SqlQueryCollectionEditor().EditValue(context, context, dataSource.Queries));

        // Old is gone, Categories is now Groups, and the wizard-added query carries the name
        // CustomSqlQuery.
        Assert.Equal(new[] { "Groups", "Products", "CustomSqlQuery" }, dataSource.Queries.Select(q => q.Name));
        Assert.Same(dataSource, changed);
        // The master-detail relation follows the rename of its master query.
        Assert.Equal("Groups", dataSource.Relations[0].MasterQueryName);
        Assert.Equal(new[] { "CustomSqlQuery", "Groups", "Products" }, dataSource.ResultSchemaParts.Keys.OrderBy(k => k));
        Assert.Equal(new[] { "id", "name" }, Columns(dataSource, "Groups"));
        Assert.Equal(new[] { "id", "price" }, Columns(dataSource, "Products"));
        Assert.Equal(new[] { "name" }, Columns(dataSource, "CustomSqlQuery"));
    }
}
