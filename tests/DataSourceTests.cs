/*
 * Builds a data source with a table query, a custom SQL query, two relations and a built result
 * schema, then edits it the way a property grid would. The Queries property's type converter shows
 * the collection as "(Collection)" with one row per query, named by index. Setting a query's Name
 * through its row must carry the new name into both ends of each relation and re-key the schema
 * part.
 */
using System.ComponentModel;
using System.Data;
using System.Linq;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.UI.Native.Data;
using Xunit;

public class DataSourceTests {
    [Fact]
    public void ConverterShowsQueriesAndRenameMovesRelationsAndSchema() {
        var dataSource = new SqlDataSource { Connection = TestDb.Connection() };
        dataSource.Queries.Add(new TableQuery("categories", new[] { "id", "name" }) { Name = "Categories" });
        dataSource.Queries.Add(new CustomSqlQuery("SELECT * FROM products") { Name = "Products" });
        dataSource.Relations.Add(new MasterDetailInfo("Categories", "Products"));
        // The reverse relation makes the rename reach a detail name as well as a master name.
        dataSource.Relations.Add(new MasterDetailInfo("Products", "Categories"));
        // Builds the schema parts keyed by query name that the rename is expected to move.
        dataSource.RebuildResultSchema(null, null, dataSource.Queries);

        var converter = TypeDescriptor.GetProperties(dataSource)["Queries"].Converter;
        Assert.IsType<SqlQueryCollectionTypeConverter>(converter);
        Assert.Equal("(Collection)", converter.ConvertToString(dataSource.Queries));
        var rows = converter.GetProperties(dataSource.Queries);
        Assert.Equal(new[] { "[0]", "[1]" }, rows.Cast<PropertyDescriptor>().Select(p => p.Name));
        Assert.Same(dataSource.Queries[1], rows["[1]"].GetValue(dataSource.Queries));

        // Row [0]'s own converter exposes the query's properties, so this is the Name descriptor a
        // grid edit would use.
        var nameRow = rows["[0]"].Converter.GetProperties(dataSource.Queries[0])["Name"];
        nameRow.SetValue(dataSource.Queries[0], "Groups");
        Assert.Equal("Groups", dataSource.Queries[0].Name);
        Assert.Equal(new[] { "Groups", "Products" }, dataSource.Relations.Select(r => r.MasterQueryName));
        Assert.Equal(new[] { "Products", "Groups" }, dataSource.Relations.Select(r => r.DetailQueryName));
        Assert.False(dataSource.ResultSchemaParts.ContainsKey("Categories"));
        var schema = (DataTable)dataSource.ResultSchemaParts["Groups"];
        Assert.Equal(new[] { "id", "name" }, schema.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
    }
}
