/*
 * Turns an exception raised while loading data into one error message box, picking the text by the
 * kind of exception and filling it with the exception's message.
 */
using System;
using System.Data.Common;
using System.Threading;
using System.Windows.Forms;
using DevExpress.DataAccess.UI.Localization;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;

namespace DevExpress.DataAccess.UI.Native {
    /// <summary>
    /// Shows a data-loading error over the owner given to Initialize.
    /// </summary>
    public class ErrorHandler : IErrorHandlerForm {
        /// <summary>
        /// Both fields are set only by Initialize, so Initialize must be called before HandleError.
        /// </summary>
        IWin32Window owner;
        UserLookAndFeel lookAndFeel;

        public void Initialize(IWin32Window owner, UserLookAndFeel lookAndFeel) {
            this.owner = owner;
            this.lookAndFeel = lookAndFeel;
        }

        public void HandleError(Exception exception) {
            // The tests run in this order, so an OutOfMemoryException takes precedence. A thread
            // abort is found only as the inner exception, and a DbException wrapped in another
            // exception gets the custom-error text.
            DataAccessUIStringId id = exception is OutOfMemoryException ? DataAccessUIStringId.LoadingDatasourceOutOfMemoryError
                : exception.InnerException is ThreadAbortException ? DataAccessUIStringId.LoadingDataSourceAborted
                : exception is DbException ? DataAccessUIStringId.LoadingDataSqlError
                : DataAccessUIStringId.LoadingDataCustomError;
            // The out-of-memory and aborted texts have no placeholder, so the message passed to
            // string.Format is dropped for them.
            XtraMessageBox.Show(lookAndFeel, owner, string.Format(DataAccessUILocalizer.GetString(id), exception.Message), DataAccessUILocalizer.GetString(DataAccessUIStringId.MessageBoxErrorTitle), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
