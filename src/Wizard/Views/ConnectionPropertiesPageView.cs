/*
 * Hosts a ProviderChooser inside a layout control and presents it to the wizard as the
 * connection-properties page. The chooser is set up in steps: SetConnections gives it the existing
 * connection names, InitControls gives it a provider configurator, and connection parameters are
 * then read from or written to it. The name set through ConnectionName is held locally and reaches
 * the chooser only when DataConnectionParameters is assigned. It must therefore be set first.
 */
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Native;
using DevExpress.DataAccess.UI.Localization;
using DevExpress.DataAccess.UI.Native;
using DevExpress.DataAccess.UI.Native.Data;
using DevExpress.DataAccess.Wizard.Services;
using DevExpress.DataAccess.Wizard.Views;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraWaitForm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.DataAccess.UI.Wizard.Views
{
    [ToolboxItem(false)]
    public class ConnectionPropertiesPageView : XtraUserControl, IConnectionPropertiesPageView, IExceptionHandler, IWizardPageView
    {
        private string connectionName;
        private IContainer components;
        private ProviderChooser providerChooser;
        private LayoutControl layoutControl1;
        private LayoutControlGroup layoutControlGroup1;
        private LayoutControlItem layoutControlItem1;
        private readonly ConnectionNameService connectionNameService = new ConnectionNameService();

        public ConnectionPropertiesPageView()
        {
            InitializeComponent();
            // Makes the layout control follow this page's look and feel.
            layoutControl1.LookAndFeel.ParentLookAndFeel = LookAndFeel;
        }

        public string HeaderDescription
        {
            get { return DataAccessUILocalizer.GetString(DataAccessUIStringId.WizardPageConnectionProperties); }
        }
        public string ConnectionName
        {
            // The getter reads the chooser's name, not the locally stored value.
            get { return providerChooser.DataConnectionName; }
            set { connectionName = value; }
        }
        public DataConnectionParametersBase DataConnectionParameters
        {
            get { return providerChooser.GetParameters(); }
            // Passes the locally stored name together with the parameters.
            set { providerChooser.SetParameters(connectionName, value); }
        }
        public void SetConnections(IEnumerable<INamedItem> connections)
        {
            // Connections are stored on the service before the chooser is initialized with it.
            connectionNameService.Connections = connections;
            providerChooser.Initialize(connectionNameService);
        }

        public void InitControls()
        {
            providerChooser.DataProviderConfigurator = new SqlDataViewProviderConfigurator(null);
        }

        public void SelectProvider(string provider)
        {
            providerChooser.SelectProvider(provider);
        }

        public void HandleException(Exception ex)
        {
            // Delegates to the shared connection exception handler, using this page as owner.
            UIConnectionExceptionHandler.HandleException(ex, this, LookAndFeel);
        }

        public IWaitFormActivator WaitFormActivator
        {
            // Each access creates a new activator bound to the hosting form, using DemoWaitForm.
            get { return new WaitFormActivator(FindForm(), typeof(DemoWaitForm), true); }
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ConnectionPropertiesPageView));
            layoutControl1 = new LayoutControl();
            layoutControlGroup1 = new LayoutControlGroup();
            providerChooser = new ProviderChooser();
            layoutControlItem1 = new LayoutControlItem();
            ((ISupportInitialize)layoutControl1).BeginInit();
            layoutControl1.SuspendLayout();
            ((ISupportInitialize)layoutControlGroup1).BeginInit();
            ((ISupportInitialize)layoutControlItem1).BeginInit();
            SuspendLayout();
            // layoutControl1
            layoutControl1.Controls.Add(providerChooser);
            resources.ApplyResources(layoutControl1, "layoutControl1");
            layoutControl1.Name = "layoutControl1";
            layoutControl1.Root = layoutControlGroup1;
            // layoutControlGroup1
            resources.ApplyResources(layoutControlGroup1, "layoutControlGroup1");
            layoutControlGroup1.EnableIndentsWithoutBorders = DefaultBoolean.True;
            layoutControlGroup1.GroupBordersVisible = false;
            layoutControlGroup1.Items.AddRange(new BaseLayoutItem[] { layoutControlItem1 });
            layoutControlGroup1.Location = new Point(0, 0);
            layoutControlGroup1.Name = "layoutControlGroup1";
            layoutControlGroup1.Size = new Size(533, 356);
            layoutControlGroup1.TextVisible = false;
            // providerChooser
            providerChooser.ConnectionNameVisible = true;
            providerChooser.DataProviderConfigurator = null;
            resources.ApplyResources(providerChooser, "providerChooser");
            providerChooser.Name = "providerChooser";
            // layoutControlItem1
            layoutControlItem1.Control = providerChooser;
            resources.ApplyResources(layoutControlItem1, "layoutControlItem1");
            layoutControlItem1.Location = new Point(0, 0);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(41, 41, 32, 2);
            layoutControlItem1.Size = new Size(513, 336);
            layoutControlItem1.TextSize = new Size(0, 0);
            layoutControlItem1.TextToControlDistance = 0;
            layoutControlItem1.TextVisible = false;
            // ConnectionPropertiesPageView
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(layoutControl1);
            Name = "ConnectionPropertiesPageView";
            ((ISupportInitialize)layoutControl1).EndInit();
            layoutControl1.ResumeLayout(false);
            ((ISupportInitialize)layoutControlGroup1).EndInit();
            ((ISupportInitialize)layoutControlItem1).EndInit();
            ResumeLayout(false);
        }
    }
}
