/*
 * Last wizard page: it binds to the same WizardViewModel as page one, so its check boxes set
 * IsSelected on the properties in place, and it ends the page function with Finished or Canceled
 * for the caller to act on.
 */
using System.Windows.Navigation;
using RaldaDor.bsDDEditorApplication.ViewModels;

namespace RaldaDor.bsDDEditorUI.Wizard
{
    /// <summary>
    /// Second page: the properties of the added property sets, one check box each.
    /// </summary>
    public partial class WizardPage2 : WizardResultPageFunction
    {
        public WizardPage2(WizardViewModel wizardViewModel)
        {
            InitializeComponent();

            DataContext = wizardViewModel;
        }

        private void backButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The null check covers a page that is not hosted in a navigation host; going back
            // keeps the same view model.
            NavigationService?.GoBack();
        }

        private void cancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            OnReturn(new ReturnEventArgs<WizardResult>(WizardResult.Canceled));
        }

        private void finishButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            OnReturn(new ReturnEventArgs<WizardResult>(WizardResult.Finished));
        }
    }
}
