using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Native;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.UI.Native;
using DevExpress.DataAccess.UI.Wizard.Views;
using DevExpress.DataAccess.Wizard.Services;
using DevExpress.DataAccess.Wizard.Views;
using DevExpress.LookAndFeel;
using DevExpress.LookAndFeel.DesignService;

/// <summary>
/// Does a designer host's part: asks for the connection on the library's connection page, then
/// shows an SQL data source, sited in a design surface, in a property grid.
/// </summary>
public static class Program {
    class Services : ILookAndFeelService, ISqlWizardOptionsProvider {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public SqlWizardOptions SqlWizardOptions => SqlWizardOptions.EnableCustomSql;
    }

    /// <summary>
    /// An SQL data source sited in a design surface that offers the services the editors ask for.
    /// </summary>
    public static SqlDataSource HostedDataSource(SqlDataConnection connection) {
        var surface = new DesignSurface();
        surface.BeginLoad(typeof(UserControl));
        var services = new Services();
        var container = (IServiceContainer)surface.GetService(typeof(IServiceContainer));
        container.AddService(typeof(ILookAndFeelService), services);
        container.AddService(typeof(ISqlWizardOptionsProvider), services);
        var host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
        var dataSource = (SqlDataSource)host.CreateComponent(typeof(SqlDataSource));
        dataSource.Connection = connection;
        return dataSource;
    }

    static string Env(string name, string fallback) => Environment.GetEnvironmentVariable(name) ?? fallback;

    /// <summary>
    /// The server settings from the PG* variables, by default this machine's test database.
    /// </summary>
    public static PostgreSqlConnectionParameters ConnectionParameters() =>
        new PostgreSqlConnectionParameters(Env("PGHOST", "localhost"), Env("PGDATABASE", "dataui"), Env("PGUSER", "dataui"), Env("PGPASSWORD", "dataui"));

    [STAThread]
    static void Main() {
        var page = new ConnectionPropertiesPageView { Dock = DockStyle.Fill };
        IConnectionPropertiesPageView view = page;
        view.InitControls();
        view.SetConnections(new INamedItem[0]);
        view.DataConnectionParameters = ConnectionParameters();
        SqlDataConnection connection;
        using(var dialog = new Form { Text = page.HeaderDescription, ClientSize = new Size(560, 400) }) {
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            dialog.Controls.AddRange(new Control[] { page, ok });
            dialog.AcceptButton = ok;
            if(dialog.ShowDialog() != DialogResult.OK)
                return;
            connection = new SqlDataConnection(view.ConnectionName, view.DataConnectionParameters);
        }

        var dataSource = HostedDataSource(connection);
        var form = new Form { Text = "SQL data source", ClientSize = new Size(480, 520) };
        form.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = dataSource });
        Application.Run(form);
    }
}
