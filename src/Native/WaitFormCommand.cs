/*
 * Lists five wait-form commands. Because no values are given, they are numbered 0 to 4 in
 * declaration order.
 */
using DevExpress.Utils;

namespace DevExpress.DataAccess.UI.Native {
    #region WaitFormCommand
    public enum WaitFormCommand {
        SetWaitFormObject,
        EnableDescription,
        ShowCancelButton,
        SetPosition,
        EnableCancelButton
    }
    #endregion //WaitFormCommand
}
