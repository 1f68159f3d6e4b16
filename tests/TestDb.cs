/*
 * Shared helpers for the tests: connection parameters and a connection for the PostgreSQL test
 * database, a minimal type descriptor context, a recursive control search by type and name, and
 * timer-driven handling of modal forms. Test parallelization is switched off because the form
 * handlers scan the process-wide list of open forms.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Sql;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The test database from the PG* variables, a query row's context, and
/// the driving of modal dialogs from the tests' own code.
/// </summary>
static class TestDb {
    public static PostgreSqlConnectionParameters Parameters(string password = null) {
        var parameters = Program.ConnectionParameters();
        // A null password keeps the one from Program's parameters.
        parameters.Password = password ?? parameters.Password;
        return parameters;
    }

    public static SqlDataConnection Connection() => new SqlDataConnection("test", Parameters());

    /// <summary>
    /// Only Instance and service lookups carry data; Container and PropertyDescriptor are null, and
    /// change notifications are accepted with no effect.
    /// </summary>
    public class Context : ITypeDescriptorContext {
        readonly IServiceProvider services;
        public Context(object instance, IServiceProvider services) { Instance = instance; this.services = services; }
        public object Instance { get; }
        public IContainer Container => null;
        public PropertyDescriptor PropertyDescriptor => null;
        public object GetService(Type serviceType) => services.GetService(serviceType);
        public bool OnComponentChanging() => true;
        public void OnComponentChanged() { }
    }

    /// <summary>
    /// Depth-first search that checks the root first, then returns the first match among child
    /// controls in their order, or null.
    /// </summary>
    public static T Find<T>(Control root, string name = null) where T : Control =>
        root is T found && (name == null || root.Name == name) ? found : root.Controls.Cast<Control>().Select(c => Find<T>(c, name)).FirstOrDefault(c => c != null);

    /// <summary>
    /// Once a visible form that matches is open, acts on it once.
    /// </summary>
    public static void WhenShown(Func<Form, bool> match, Action<Form> act) {
        // A Windows Forms timer ticks on the UI thread, also inside a modal dialog's message loop,
        // so it can reach a form whose ShowDialog call is still blocking the test.
        var timer = new Timer { Interval = 100 };
        timer.Tick += (sender, e) => {
            // The most recently opened visible match is chosen.
            var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && match(f));
            if(form == null)
                return;
            // Disposed before acting, so a nested message loop started by act cannot make it tick
            // again.
            timer.Dispose();
            act(form);
        };
        timer.Start();
    }

    /// <summary>
    /// A missing button makes Find return null, so this throws NullReferenceException.
    /// </summary>
    public static void Click(Form form, string buttonName) => Find<Button>(form, buttonName).PerformClick();
}
