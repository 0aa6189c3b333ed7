/*
 * First wizard page, bound to the shared WizardViewModel. It lets the user add or remove property
 * sets, move on to WizardPage2 or cancel. Returns from the next page are forwarded unchanged
 * through this page's own return, so a result reaches the page function that navigated here.
 */
using System;
using System.Diagnostics;
using System.Windows.Navigation;
using RaldaDor.bsDDEditorApplication.ViewModels;
using RaldaDor.bsDDEditorUI.Properties;

namespace RaldaDor.bsDDEditorUI.Wizard
{
    /// <summary>
    /// Logica di interazione per WizardPage1.xaml
    /// </summary>
    public partial class WizardPage1 : WizardResultPageFunction
    {
        public WizardPage1(WizardViewModel wizardViewModel)
        {
            InitializeComponent();

            DataContext =wizardViewModel;
        }

        private void nextButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The second page gets the same view model instance, so property sets chosen here are
            // visible there.
            var page2= new WizardPage2((WizardViewModel)DataContext);
            page2.Return += new ReturnEventHandler<WizardResult>(wizardPage_Return);
            NavigationService?.Navigate(page2);
        }

        /// <summary>
        /// SelectedItem is cast with as, so the view model receives null when nothing is selected
        /// or the item is not a PropertySetItem.
        /// </summary>
        private void AddButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ((WizardViewModel)DataContext).AddPropertySet(PropertySetsListBox.SelectedItem as PropertySetItem);
        }

        private void RemoveButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ((WizardViewModel)DataContext).RemovePropertySet(PropertySetsAddedListBox.SelectedItem as PropertySetItem);
        }

        private void cancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Cancelling returns straight to the launcher, which reports Canceled and so gives a
            // false dialog result.
            OnReturn(new ReturnEventArgs<WizardResult>(WizardResult.Canceled));
        }


        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }
        /// <summary>
        /// Calling OnReturn with the same arguments passes the next page's result back up the chain
        /// to the launcher.
        /// </summary>
        public void wizardPage_Return(Object sender, ReturnEventArgs<WizardResult> e)
        {
            OnReturn(e);
        }
    }
}
