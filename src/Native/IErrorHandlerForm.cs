/*
 * Extends IErrorHandler with Initialize. Initialize supplies the owner window and the
 * look-and-feel as a separate call, not through a constructor.
 */
using System.Windows.Forms;
using DevExpress.DataAccess.Localization;
using DevExpress.DataAccess.Native;
using DevExpress.DataAccess.Native.Sql;
using DevExpress.DataAccess.UI.Localization;
using DevExpress.Utils;
using DevExpress.Utils.Extensions;
using DevExpress.XtraEditors;
using DevExpress.LookAndFeel;
using DevExpress.Skins;

namespace DevExpress.DataAccess.UI.Native {
    public interface IErrorHandlerForm: IErrorHandler {
        void Initialize(IWin32Window owner, UserLookAndFeel lookAndFeel);
    }
}
