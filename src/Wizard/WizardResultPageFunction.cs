using System.Windows.Navigation;

namespace RaldaDor.bsDDEditorUI.Wizard
{
    /// <summary>
    /// Non-generic base of the wizard's pages, so that their XAML can name it.
    /// </summary>
    public class WizardResultPageFunction : PageFunction<WizardResult>
    {
    }
}
