/*
 * Sets how the back button is drawn. The view info clears the caption, image and focus rectangle,
 * then hands drawing to a painter that uses the skin's back-button element.
 */
using System.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors;
using DevExpress.Skins;
using DevExpress.Utils;

namespace DevExpress.DataAccess.UI.Wizard {
    public class BackButtonViewInfo: BaseButtonViewInfo {
        public BackButtonViewInfo(BackButton owner) : base(owner) {
        }
        protected override void UpdateButton(EditorButtonObjectInfoArgs buttonInfo) {
            base.UpdateButton(buttonInfo);
            // The base update may have set a caption and an image. Both are cleared so the skin
            // element is the only thing drawn.
            buttonInfo.Button.Caption = string.Empty;
            buttonInfo.Button.Image = null;
            // Turning the focus rectangle off keeps a dotted focus outline from appearing over the
            // skin image.
            buttonInfo.DrawFocusRectangle = false;
        }
        protected override EditorButtonPainter GetButtonPainter() {
            // A new painter is made on each call, using the view info's current LookAndFeel as its
            // skin provider.
            return new SkinBackButtonPainter(LookAndFeel);
        }
    }

    public class SkinBackButtonPainter: SkinEditorButtonPainter {
        public SkinBackButtonPainter(ISkinProvider provider): base(provider) { }

        protected override SkinElement GetSkinElement(EditorButtonObjectInfoArgs e, DevExpress.XtraEditors.Controls.ButtonPredefines kind) {
            // Neither the arguments nor the button kind are used here. Every state is drawn with
            // the SkinBackButton element from the provider's common skin.
            return CommonSkins.GetSkin(this.Provider)[CommonSkins.SkinBackButton];
        }
    }
}
