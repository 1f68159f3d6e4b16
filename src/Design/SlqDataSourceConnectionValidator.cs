using System.Windows.Forms;
using DevExpress.DataAccess.Native;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.UI.Localization;
using DevExpress.DataAccess.UI.Native;
using DevExpress.DataAccess.UI.Native.Data;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraWaitForm;

namespace DevExpress.DataAccess.UI.Design {
    /// <summary>
    /// Checks that a data source has a connection that opens; a missing connection is reported
    /// with a warning and open errors through the connection exception handler.
    /// </summary>
    public static class SlqDataSourceConnectionValidator {
        public static bool ValidateConnection(SqlDataSource dataSource, UserLookAndFeel lookAndFeel, IWin32Window owner) {
            if(dataSource.Connection == null) {
                XtraMessageBox.Show(lookAndFeel, owner, DataAccessUILocalizer.GetString(DataAccessUIStringId.MessageMissingConnection), DataAccessUILocalizer.GetString(DataAccessUIStringId.MessageBoxWarningTitle), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return ConnectionHelper.OpenConnection(dataSource.Connection, new ConnectionExceptionHandler(owner, lookAndFeel), new WaitFormActivatorDesignTime(owner, typeof(DemoWaitForm)));
        }
    }
}
