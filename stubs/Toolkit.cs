// Stand-in for the control toolkit's editors, look-and-feel and message box: thin subclasses of
// the Windows Forms controls, with the members this library calls.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.Utils {
    public enum DefaultBoolean { True, False, Default }
}

namespace DevExpress.Skins {
    public interface ISkinProvider { }
}

namespace DevExpress.LookAndFeel {
    public class UserLookAndFeel : ISkinProvider {
        public UserLookAndFeel ParentLookAndFeel { get; set; }
    }
}

namespace DevExpress.LookAndFeel.DesignService {
    public interface ILookAndFeelService {
        UserLookAndFeel LookAndFeel { get; }
    }
}

namespace DevExpress.XtraEditors.Controls {
    public enum CheckStyles { Standard, Radio }
}

namespace DevExpress.XtraEditors {
    public class EditorProperties : ISupportInitialize {
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class CheckEditProperties : EditorProperties {
        readonly CheckBox owner;
        public CheckEditProperties(CheckBox owner) { this.owner = owner; }
        public bool AutoWidth { get { return owner.AutoSize; } set { owner.AutoSize = value; } }
        public string Caption { get { return owner.Text; } set { owner.Text = value; } }
        public CheckStyles CheckStyle { get; set; }
    }

    public class XtraUserControl : UserControl {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }

    public class CheckEdit : CheckBox {
        public CheckEdit() { Properties = new CheckEditProperties(this); }
        public CheckEditProperties Properties { get; }
    }

    public class MemoEdit : TextBox {
        public MemoEdit() {
            Multiline = true;
            ScrollBars = ScrollBars.Both;
        }
        public EditorProperties Properties { get; } = new EditorProperties();
        public object EditValue { get { return Text; } set { Text = (string)value; } }
        public event EventHandler EditValueChanged;
        protected override void OnTextChanged(EventArgs e) {
            base.OnTextChanged(e);
            EditValueChanged?.Invoke(this, e);
        }
    }

    public class SimpleButton : Button { }

    public class LabelControl : Label { }

    public static class XtraMessageBox {
        /// <summary>
        /// The lookAndFeel argument is ignored here and a plain Windows message box appears, unlike
        /// the toolkit's XtraMessageBox, which draws the box with the given look-and-feel's skin.
        /// </summary>
        public static DialogResult Show(UserLookAndFeel lookAndFeel, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) {
            return MessageBox.Show(text, caption, buttons, icon);
        }
        public static DialogResult Show(UserLookAndFeel lookAndFeel, IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) {
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }
    }
}
