/*
 * Shows the query's parameters in a three-column grid of name, type name and value text, and turns
 * the rows back into QueryParameter objects. Types are limited to those in the static array. The
 * grid stores each type by its short name and each value as invariant-culture text, and the round
 * trip from Initialize to GetParameters relies on both.
 */
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.UI.Localization;
using DevExpress.DataAccess.Wizard.Views;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.DataAccess.UI.Wizard.Views
{
    /// <summary>
    /// Wizard page where the query's parameters are edited in a grid: name, type and value. A row
    /// is added in the grid's new row and removed with the Delete key.
    /// </summary>
    [ToolboxItem(false)]
    public class ConfigureParametersPageView : XtraUserControl, IConfigureParametersPageView, IWizardPageView
    {
        /// <summary>
        /// This order sets the order of the Type drop-down; a type name not found here maps back to
        /// string in GetParameters.
        /// </summary>
        private static readonly Type[] types = { typeof(string), typeof(int), typeof(long), typeof(decimal), typeof(double), typeof(bool), typeof(DateTime) };
        private readonly DataGridView gridParameters = new DataGridView { Name = "gridParameters", Dock = DockStyle.Fill, AllowUserToAddRows = true, AllowUserToDeleteRows = true };

        public ConfigureParametersPageView()
        {
            var typeColumn = new DataGridViewComboBoxColumn { HeaderText = "Type" };
            typeColumn.Items.AddRange(types.Select(t => t.Name).ToArray());
            gridParameters.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Name" });
            gridParameters.Columns.Add(typeColumn);
            gridParameters.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Value" });
            Controls.Add(gridParameters);
        }

        public string HeaderDescription
        {
            get { return DataAccessUILocalizer.GetString(DataAccessUIStringId.WizardPageConfigureParameters); }
        }

        public void Initialize(IEnumerable<QueryParameter> parameters)
        {
            gridParameters.Rows.Clear();
            // A null type shows as String, and values are written in the invariant culture, so 1.5
            // stays "1.5" under any UI culture; a parameter type outside the list gives a name the
            // combo column does not hold.
            foreach(var parameter in parameters)
                gridParameters.Rows.Add(parameter.Name, (parameter.Type ?? typeof(string)).Name, Convert.ToString(parameter.Value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Each filled row's value text is converted to its type; empty text gives null.
        /// </summary>
        public QueryParameter[] GetParameters()
        {
            // Skips the grid's empty new row and any row without a name, so an unnamed row is
            // dropped silently.
            return gridParameters.Rows.Cast<DataGridViewRow>().Where(row => !row.IsNewRow && !string.IsNullOrEmpty((string)row.Cells[0].Value)).Select(row =>
            {
                Type type = types.FirstOrDefault(t => t.Name == (string)row.Cells[1].Value) ?? typeof(string);
                string value = (string)row.Cells[2].Value;
                // Example: type Int32 with text "42" gives the int 42, while text "abc" with Int32
                // makes Convert.ChangeType throw, and that exception is not caught here.
                return new QueryParameter { Name = (string)row.Cells[0].Value, Type = type, Value = string.IsNullOrEmpty(value) ? null : Convert.ChangeType(value, type, CultureInfo.InvariantCulture) };
            }).ToArray();
        }

        public void HandleException(Exception exception)
        {
            // Shows only the exception's message, with no prefix text, over the form that holds
            // the page.
            XtraMessageBox.Show(LookAndFeel, FindForm(), exception.Message, DataAccessUILocalizer.GetString(DataAccessUIStringId.MessageBoxErrorTitle), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
