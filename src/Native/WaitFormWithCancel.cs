/*
 * A wait form with a Cancel button docked at the bottom, whose settings all arrive through
 * ProcessCommand from the activator. Cancel acts on the object stored by SetWaitFormObject; if
 * that object is not a DBSchemaLoader, or none was set, the button does nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.DataAccess.Sql.Native;
using DevExpress.XtraEditors;
using DevExpress.XtraWaitForm;

namespace DevExpress.DataAccess.UI.Native {
    /// <summary>
    /// Wait form whose Cancel button stops the schema loader given by SetWaitFormObject.
    /// </summary>
    public class WaitFormWithCancel : DemoWaitForm {
        readonly SimpleButton cancelButton = new SimpleButton { Name = "cancelButton", Text = "Cancel", Dock = DockStyle.Bottom };
        object waitFormObject;

        public WaitFormWithCancel() {
            ClientSize = new Size(260, 110);
            Controls.Add(cancelButton);
            cancelButton.Click += (sender, e) => (waitFormObject as DBSchemaLoader)?.Cancel();
        }

        public override void ProcessCommand(Enum cmd, object arg) {
            switch((WaitFormCommand)cmd) {
                case WaitFormCommand.SetWaitFormObject:
                    waitFormObject = arg;
                    break;
                case WaitFormCommand.EnableDescription:
                    // The boolean commands expect a bool argument; any other argument type throws
                    // on the unboxing cast.
                    descriptionLabel.Visible = (bool)arg;
                    break;
                case WaitFormCommand.ShowCancelButton:
                    cancelButton.Visible = (bool)arg;
                    break;
                case WaitFormCommand.EnableCancelButton:
                    cancelButton.Enabled = (bool)arg;
                    break;
                case WaitFormCommand.SetPosition:
                    // Only a Control owner is used for placement; any other IWin32Window, or null,
                    // keeps the default start position.
                    var owner = arg as Control;
                    if(owner != null) {
                        StartPosition = FormStartPosition.Manual;
                        // Example: an owner 500 by 300 and a form 270 by 140 give the client point
                        // (115, 80), which is then turned into screen coordinates. Width and
                        // Height include the borders, unlike the ClientSize set above.
                        Location = owner.PointToScreen(new Point((owner.Width - Width) / 2, (owner.Height - Height) / 2));
                    }
                    break;
            }
        }
    }
}
