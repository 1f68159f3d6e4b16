/*
 * Exposes a read-only SqlWizardOptions value to whatever code holds the provider.
 */
using DevExpress.DataAccess.Wizard;
using DevExpress.DataAccess.Wizard.Services;
namespace DevExpress.DataAccess.UI.Native {
    public interface ISqlWizardOptionsProvider {
        SqlWizardOptions SqlWizardOptions { get; }
    }
}
