// Stand-in for the control toolkit's skinned button painting: a button paints through its view
// info, which fills the button arguments and hands them to a painter; a skin painter draws a skin
// element. Elements here have no art and draw a blank placeholder frame.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.Skins {
    public class SkinElement {
        public SkinElement(string name) { Name = name; }
        public string Name { get; }
        public void Draw(Graphics graphics, Rectangle bounds) {
            graphics.FillRectangle(SystemBrushes.Control, bounds);
            graphics.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
        }
    }

    public class Skin {
        readonly Dictionary<string, SkinElement> elements = new Dictionary<string, SkinElement>();
        public SkinElement this[string name] {
            get {
                SkinElement element;
                if(!elements.TryGetValue(name, out element))
                    elements[name] = element = new SkinElement(name);
                return element;
            }
        }
    }

    public static class CommonSkins {
        public const string SkinButton = "Button";
        public const string SkinBackButton = "BackButton";
        static readonly Skin skin = new Skin();
        /// <summary>
        /// Ignores the provider and returns one shared skin whose elements are made on first
        /// lookup. The toolkit returns the skin that the provider's look and feel has active, with
        /// its painted art.
        /// </summary>
        public static Skin GetSkin(ISkinProvider provider) {
            return skin;
        }
    }
}

namespace DevExpress.XtraEditors.Controls {
    public enum ButtonPredefines { Glyph, Ellipsis }

    public class EditorButton {
        public ButtonPredefines Kind { get; set; }
        public string Caption { get; set; }
        public Image Image { get; set; }
    }
}

namespace DevExpress.XtraEditors.Drawing {
    public class EditorButtonObjectInfoArgs {
        public EditorButtonObjectInfoArgs(EditorButton button, Graphics graphics, Rectangle bounds) {
            Button = button;
            Graphics = graphics;
            Bounds = bounds;
        }
        public EditorButton Button { get; }
        public Graphics Graphics { get; }
        public Rectangle Bounds { get; }
        public bool DrawFocusRectangle { get; set; }
    }

    public class EditorButtonPainter {
        public virtual void DrawObject(EditorButtonObjectInfoArgs e) {
            // Always draws the Normal state, so hot and pressed buttons look alike here. The
            // toolkit's painter draws the state of the button it is given.
            ButtonRenderer.DrawButton(e.Graphics, e.Bounds, System.Windows.Forms.VisualStyles.PushButtonState.Normal);
            DrawContent(e);
        }
        protected void DrawContent(EditorButtonObjectInfoArgs e) {
            if(e.Button.Image != null)
                e.Graphics.DrawImage(e.Button.Image, e.Bounds.X + 4, e.Bounds.Y + (e.Bounds.Height - e.Button.Image.Height) / 2);
            if(!string.IsNullOrEmpty(e.Button.Caption))
                TextRenderer.DrawText(e.Graphics, e.Button.Caption, Control.DefaultFont, e.Bounds, SystemColors.ControlText);
            if(e.DrawFocusRectangle)
                ControlPaint.DrawFocusRectangle(e.Graphics, Rectangle.Inflate(e.Bounds, -3, -3));
        }
    }

    public class SkinEditorButtonPainter : EditorButtonPainter {
        public SkinEditorButtonPainter(ISkinProvider provider) { Provider = provider; }
        public ISkinProvider Provider { get; }
        protected virtual SkinElement GetSkinElement(EditorButtonObjectInfoArgs e, ButtonPredefines kind) {
            return CommonSkins.GetSkin(Provider)[CommonSkins.SkinButton];
        }
        public override void DrawObject(EditorButtonObjectInfoArgs e) {
            GetSkinElement(e, e.Button.Kind).Draw(e.Graphics, e.Bounds);
            DrawContent(e);
        }
    }
}

namespace DevExpress.XtraEditors.ViewInfo {
    public abstract class BaseStyleControlViewInfo {
        protected BaseStyleControlViewInfo(BaseButton owner) { Owner = owner; }
        public BaseButton Owner { get; }
        public UserLookAndFeel LookAndFeel { get { return Owner.LookAndFeel; } }
        public abstract void Draw(Graphics graphics, Rectangle bounds);
    }

    public class BaseButtonViewInfo : BaseStyleControlViewInfo {
        public BaseButtonViewInfo(BaseButton owner) : base(owner) { }
        protected virtual void UpdateButton(EditorButtonObjectInfoArgs buttonInfo) {
            buttonInfo.Button.Caption = Owner.Text;
            buttonInfo.Button.Image = Owner.Image;
            buttonInfo.DrawFocusRectangle = Owner.Focused;
        }
        protected virtual EditorButtonPainter GetButtonPainter() {
            return new SkinEditorButtonPainter(LookAndFeel);
        }
        public override void Draw(Graphics graphics, Rectangle bounds) {
            var args = new EditorButtonObjectInfoArgs(new EditorButton(), graphics, bounds);
            UpdateButton(args);
            GetButtonPainter().DrawObject(args);
        }
    }
}

namespace DevExpress.XtraEditors {
    public class BaseButton : Button {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        protected virtual BaseStyleControlViewInfo CreateViewInfo() {
            return new BaseButtonViewInfo(this);
        }
        protected override void OnPaint(PaintEventArgs e) {
            CreateViewInfo().Draw(e.Graphics, ClientRectangle);
        }
    }
}
