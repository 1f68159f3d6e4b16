/*
 * Defines a button that differs from BaseButton only in the view info it creates. That view info
 * controls how the button looks.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.Utils;
using DevExpress.Skins;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils.Extensions;

namespace DevExpress.DataAccess.UI.Wizard {
    /// <summary>
    /// Represents the back button used in wizard controls. 
    /// </summary>
    public class BackButton: BaseButton {
        /// <summary>
        /// Returns the custom view info in place of the base one. The caption, image and painter
        /// changes in BackButtonViewInfo take effect through this override.
        /// </summary>
        protected override BaseStyleControlViewInfo CreateViewInfo() {
            return new BackButtonViewInfo(this);
        }
    }
}
