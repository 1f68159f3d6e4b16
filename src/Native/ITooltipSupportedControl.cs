/*
 * Lets other code ask a control to show a tooltip with a given message at a given point.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Extensions;
using DevExpress.Data.Design;
using DevExpress.DataAccess.Utils;
using DevExpress.DataAccess.Native;
using DevExpress.DataAccess.Native.DB;

namespace DevExpress.DataAccess.UI.Native {
    public interface ITooltipSupportedControl {
        /// <summary>
        /// The location is a System.Drawing.Point, and the message is a plain string that the
        /// implementing control displays.
        /// </summary>
        void ShowTooltip(Point toolTipLocation, string message);
    }
}
