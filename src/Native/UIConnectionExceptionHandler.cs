/*
 * Reports a failed connection attempt by putting the exception's message into the cannot-connect
 * text and showing it as an error box over the given owner, in the given look and feel.
 */
using System;
using System.Windows.Forms;
using DevExpress.DataAccess.UI.Localization;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;

namespace DevExpress.DataAccess.UI.Native {
    /// <summary>
    /// Shows a connection error in a message box over the owner.
    /// </summary>
    public static class UIConnectionExceptionHandler {
        public static void HandleException(Exception exception, IWin32Window owner, UserLookAndFeel lookAndFeel) {
            XtraMessageBox.Show(lookAndFeel, owner, string.Format(DataAccessUILocalizer.GetString(DataAccessUIStringId.WizardCannotConnectMessage), exception.Message), DataAccessUILocalizer.GetString(DataAccessUIStringId.MessageBoxErrorTitle), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
