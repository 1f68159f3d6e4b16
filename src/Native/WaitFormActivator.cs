/*
 * Keeps at most one wait form at a time: ShowWaitForm disposes any earlier form, creates a new
 * instance of the given type, sets it up through ProcessCommand and shows it owned by the window.
 * The caption, object and cancel-button calls reach only the current form and do nothing when none
 * is shown, so they may come before ShowWaitForm or after CloseWaitForm. The design-time subclass
 * always asks the form to centre itself over the owner.
 */
using System;
using System.Windows.Forms;
using DevExpress.DataAccess.Native;
using DevExpress.XtraWaitForm;

namespace DevExpress.DataAccess.UI.Native {
    /// <summary>
    /// Shows a modeless wait form of the given type over the owner and sends it WaitFormCommand
    /// values.
    /// </summary>
    public class WaitFormActivator : IWaitFormActivator {
        readonly IWin32Window owner;
        readonly Type waitFormType;
        readonly bool setPosition;
        DemoWaitForm waitForm;

        public WaitFormActivator(IWin32Window owner, Type waitFormType, bool setPosition) {
            this.owner = owner;
            this.waitFormType = waitFormType;
            this.setPosition = setPosition;
        }

        public void ShowWaitForm(bool enableDescription, bool enableCancelButton, bool showCancelButton) {
            CloseWaitForm();
            // The type must derive from DemoWaitForm and have a public parameterless constructor;
            // otherwise CreateInstance or the cast throws.
            waitForm = (DemoWaitForm)Activator.CreateInstance(waitFormType);
            waitForm.ProcessCommand(WaitFormCommand.EnableDescription, enableDescription);
            waitForm.ProcessCommand(WaitFormCommand.ShowCancelButton, showCancelButton);
            waitForm.ProcessCommand(WaitFormCommand.EnableCancelButton, enableCancelButton);
            // The owner is passed as the argument; WaitFormWithCancel places itself only when that
            // owner is a Control.
            if(setPosition)
                waitForm.ProcessCommand(WaitFormCommand.SetPosition, owner);
            waitForm.Show(owner);
            waitForm.Refresh();
        }

        public void CloseWaitForm() {
            if(waitForm != null)
                waitForm.Dispose();
            // Clearing the field makes a later CloseWaitForm, including the one inside
            // ShowWaitForm, do nothing.
            waitForm = null;
        }

        public void SetWaitFormCaption(string caption) {
            if(waitForm != null)
                waitForm.SetCaption(caption);
        }

        public void SetWaitFormObject(object waitFormObject) {
            if(waitForm != null)
                waitForm.ProcessCommand(WaitFormCommand.SetWaitFormObject, waitFormObject);
        }

        public void EnableCancelButton(bool enable) {
            if(waitForm != null)
                waitForm.ProcessCommand(WaitFormCommand.EnableCancelButton, enable);
        }
    }

    /// <summary>
    /// The activator for a design-time owner window.
    /// </summary>
    public class WaitFormActivatorDesignTime : WaitFormActivator {
        public WaitFormActivatorDesignTime(IWin32Window owner, Type waitFormType) : base(owner, waitFormType, true) {
        }
    }
}
