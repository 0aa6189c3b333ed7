/*
 * Page function that starts the wizard. On Start it navigates to WizardPage1 with the given view
 * model, and when that page returns it raises WizardReturn with the result and the same view
 * model, then ends itself.
 */
using System;
using System.Windows.Navigation;
using RaldaDor.bsDDEditorApplication.ViewModels;


namespace RaldaDor.bsDDEditorUI.Wizard
{
    public class WizardLauncher : PageFunction<WizardResult>
    {
        #region event
        public event WizardReturnEventHandler WizardReturn;
        #endregion event

        #region fields
        private readonly WizardViewModel _wizardViewModel;
        #endregion fields

        public WizardLauncher(WizardViewModel wizardViewModel)
        {
            _wizardViewModel = wizardViewModel;
        }

        protected override void Start()
        {
            base.Start();

            // This keeps the launcher alive after navigating away, so it can still receive the
            // first page's return.
            KeepAlive = true;

            var firstPage = new WizardPage1(_wizardViewModel);
            firstPage.Return += new ReturnEventHandler<WizardResult>(wizardPage_Return);
            NavigationService?.Navigate(firstPage);
        }

        public void wizardPage_Return(Object sender, ReturnEventArgs<WizardResult> e)
        {
            WizardReturn?.Invoke(this, new WizardReturnEventArgs(e.Result, _wizardViewModel));

            OnReturn(null);
        }
    }
}
