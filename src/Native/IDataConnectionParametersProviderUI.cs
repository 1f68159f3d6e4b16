/*
 * Extends IDataConnectionParametersProvider with two settable properties: an IWin32Window owner
 * and an IWaitFormActivator for the implementation to use.
 */
using System.Windows.Forms;
using DevExpress.DataAccess.Native;
using DevExpress.DataAccess.Native.DB;

namespace DevExpress.DataAccess.UI.Native {
    public interface IDataConnectionParametersProviderUI : IDataConnectionParametersProvider {
        IWin32Window OwnerForm { get; set; }
        IWaitFormActivator WaitFormActivator { get; set; }
    }
}
