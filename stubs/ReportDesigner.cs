// Stand-in for the report designer's SQL data source designer and its report's calculated
// fields owner. The designer asks the user before queries run against the database.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using DevExpress.DataAccess.Native;

namespace DevExpress.XtraReports.Native {
    public interface ICalculatedFieldsOwner {
        IEnumerable<IParameter> Parameters { get; }
    }

    public class XRSqlDataSourceDesigner : IDesigner {
        public IComponent Component { get; private set; }
        public DesignerVerbCollection Verbs { get; } = new DesignerVerbCollection();

        public Func<bool> ConfirmExecuteDelegate {
            get { return () => MessageBox.Show("Run the queries against the database to rebuild the result schema?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes; }
        }

        public void Initialize(IComponent component) {
            Component = component;
        }

        public void DoDefaultAction() { }

        public void Dispose() { }
    }
}
