// Stand-in for the visual query builder: a plain dialog that lists the schema's tables and the
// chosen table's columns; OK leaves a table query for the checked columns in the data provider.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.DataAccess.Native;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.Sql.Native;
using DevExpress.DataAccess.Wizard.Services;
using DevExpress.LookAndFeel;

namespace DevExpress.DataAccess.UI.Native.Sql.QueryBuilder {
    public class QueryParameterCreator { }

    public static class DataSourceDesignForm {
        /// <summary>
        /// Here lookAndFeel, parameterCreator, parameters, noCustomSql and customQueryValidator go
        /// unused, and the dialog builds only a single-table query with no joins or filters, unlike
        /// the library's query builder, which edits joins, filters and query parameters.
        /// </summary>
        public static DialogResult ConfigureDataProvider(DBSchema schema, IWin32Window owner, UserLookAndFeel lookAndFeel, SqlDataProviderBase dataProvider, QueryParameterCreator parameterCreator,
                                                         IEnumerable<IParameter> parameters, bool noCustomSql, ICustomQueryValidator customQueryValidator) {
            using(var form = new Form { Text = "Query Builder", Width = 400, Height = 400 }) {
                var tables = new ComboBox { Name = "tables", Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name" };
                var columns = new CheckedListBox { Name = "columns", Dock = DockStyle.Fill, CheckOnClick = true, DisplayMember = "Name" };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.AddRange(new Control[] { columns, tables, ok });
                form.AcceptButton = ok;
                tables.SelectedIndexChanged += (s, e) => {
                    columns.Items.Clear();
                    foreach(var column in ((DBTable)tables.SelectedItem).Columns)
                        columns.Items.Add(column, true);
                };
                tables.Items.AddRange(schema.Tables);
                var current = dataProvider.GetQuery() as TableQuery;
                tables.SelectedItem = schema.Tables.FirstOrDefault(t => current != null && t.Name == current.TableName) ?? schema.Tables.FirstOrDefault();
                if(current != null && tables.SelectedItem != null && current.Columns.Count > 0)
                    for(int i = 0; i < columns.Items.Count; i++)
                        columns.SetItemChecked(i, current.Columns.Contains(((DBColumn)columns.Items[i]).Name));
                if(form.ShowDialog(owner) != DialogResult.OK || tables.SelectedItem == null)
                    return DialogResult.Cancel;
                var table = (DBTable)tables.SelectedItem;
                dataProvider.SetQuery(new TableQuery(table.Name, columns.CheckedItems.Cast<DBColumn>().Select(c => c.Name)) { Name = table.Name });
                return DialogResult.OK;
            }
        }
    }
}
