// Stand-in for the control toolkit's wait form: a small modeless window with a caption and a
// description line.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraWaitForm {
    /// <summary>
    /// A plain form with two labels here; the toolkit's wait form also shows an animated progress
    /// indicator.
    /// </summary>
    public class DemoWaitForm : Form {
        protected readonly Label captionLabel = new Label { Dock = DockStyle.Top, Height = 24, Font = new Font(DefaultFont, FontStyle.Bold) };
        protected readonly Label descriptionLabel = new Label { Dock = DockStyle.Top, Height = 24, Text = "Loading..." };

        public DemoWaitForm() {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ClientSize = new Size(260, 80);
            Controls.Add(descriptionLabel);
            Controls.Add(captionLabel);
        }

        public virtual void SetCaption(string caption) {
            captionLabel.Text = caption;
        }

        public virtual void SetDescription(string description) {
            descriptionLabel.Text = description;
        }

        public virtual void ProcessCommand(Enum cmd, object arg) { }
    }
}
