/*
 * Fills a list box from the schema provider the first time Init runs, copies the selection into
 * StoredProcedureName and raises Changed whenever the selection changes. Initialize must come
 * before Init, because Init reads the provider and connection it stores. A name set before loading
 * is kept and selected once the list is filled.
 */
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.Sql.Native;
using DevExpress.XtraEditors;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.DataAccess.UI.Wizard.Views
{
    /// <summary>
    /// Lists the connection's stored procedures and keeps the chosen one's name.
    /// </summary>
    [ToolboxItem(false)]
    public class StoredProcControl : XtraUserControl
    {
        private readonly ListBox lbStoredProcedures = new ListBox { Name = "lbStoredProcedures", Dock = DockStyle.Fill, IntegralHeight = false };
        private IDBSchemaProvider dbSchemaProvider;
        private SqlDataConnection dataConnection;
        private string initialName;
        private string storedProcedureName;
        private bool loaded;

        public StoredProcControl()
        {
            Controls.Add(lbStoredProcedures);
            lbStoredProcedures.SelectedIndexChanged += (sender, e) =>
            {
                storedProcedureName = (string)lbStoredProcedures.SelectedItem;
                RaiseChanged();
            };
        }

        public event EventHandler Changed;

        public string StoredProcedureName
        {
            get { return storedProcedureName; }
            set
            {
                storedProcedureName = value;
                // Before loading, only the field is set; Init applies it to the list later.
                if(loaded)
                    lbStoredProcedures.SelectedItem = value;
            }
        }

        public void Initialize(IDBSchemaProvider dbSchemaProvider, SqlDataConnection dataConnection, string storedProcedureName)
        {
            this.dbSchemaProvider = dbSchemaProvider;
            this.dataConnection = dataConnection;
            initialName = storedProcedureName;
        }

        /// <summary>
        /// Fills the list once; with no name set, the name given to Initialize is selected.
        /// </summary>
        public void Init()
        {
            if(!loaded)
            {
                // Distinct keeps one entry per name even when the provider returns several
                // procedures with the same name.
                lbStoredProcedures.Items.AddRange(dbSchemaProvider.GetProcedures(dataConnection).Select(p => p.Name).Distinct().ToArray());
                loaded = true;
            }
            // Example: with nothing chosen yet and Initialize given "GetOrders", that name is
            // selected. When this changes the selection, SelectedIndexChanged writes the name back
            // from the list and raises Changed.
            StoredProcedureName = storedProcedureName ?? initialName;
        }

        internal void RaiseChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
