/*
 * Modal navigation window that hosts a WizardLauncher and turns the wizard's outcome into the
 * dialog result. Both constructors subscribe to WizardReturn before navigating, set the title from
 * the mode and bind the window to itself. One applies a supported culture first, and the other
 * sets the owner instead. On return, the handler stores the view model and, the first time only,
 * sets DialogResult from the result.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Threading;
using RaldaDor.bsDDEditorApplication.ViewModels;
using RaldaDor.bsDDEditorUI.Properties;

namespace RaldaDor.bsDDEditorUI.Wizard
{
    /// <summary>
    /// Logica di interazione per WizardDialogBox.xaml
    /// </summary>
    public partial class WizardDialogBox : NavigationWindow
    {
        #region const and enum
        public enum Mode { New, Open};
        private const string k_culture_en_us = "en-US";
        private const string k_culture_it_it = "it-IT";
        #endregion

        #region property
        public string WizardTitle { get; private set; }

        public WizardViewModel WizardViewModel { get; private set; }
        #endregion

        /// <summary>
        /// The culture is set before InitializeComponent, and an unsupported or empty code leaves
        /// the thread culture unchanged.
        /// </summary>
        public WizardDialogBox(Mode mode, WizardViewModel wizardViewModel, string culture)
        {
            if (!string.IsNullOrEmpty(culture))
            {
                SetCurrentCulture(culture);
            }

            InitializeComponent();
            var wizard = new WizardLauncher(wizardViewModel);

            //Avviene quando l'utente clicca "Close" o "Finish" nelle Pagine del Wizard
            wizard.WizardReturn += wizardLauncher_WizardReturn;

            Customize(mode);

            // Binding to itself lets the XAML read WizardTitle, which Customize has already
            // filled.
            DataContext = this;

            Navigate(wizard);
        }

        public WizardDialogBox(Window owner, Mode mode, WizardViewModel wizardViewModel)
        {
            InitializeComponent();
            var wizard = new WizardLauncher(wizardViewModel);

            //Avviene quando l'utente clicca "Close" o "Finish" nelle Pagine del Wizard
            wizard.WizardReturn += wizardLauncher_WizardReturn;

            Customize(mode);

            Owner = owner;

            DataContext = this;

            Navigate(wizard);
        }


        /// <summary>
        /// Impostazione della cultura corrente
        /// </summary>
        /// <param name="culture">Codice di cultura</param>
        private void SetCurrentCulture(string culture)
        {
            if (IsCultureSupported(culture))
            {
                CultureInfo ci = new CultureInfo(culture);
                Thread.CurrentThread.CurrentCulture = ci;
                Thread.CurrentThread.CurrentUICulture = ci;
            }
        }

        private bool IsCultureSupported(string culture)
        {
            return (culture == k_culture_en_us ||
                culture == k_culture_it_it)
                ? true
                : false;
        }

        private void Customize(Mode mode)
        {
            if(mode==Mode.New)
            {
                WizardTitle = Properties.Resources.NewEntityCaption;
            }
            else if(mode==Mode.Open)
            {
                WizardTitle = Properties.Resources.OpenEntityCaption;
            }
        }

        void wizardLauncher_WizardReturn(object sender, WizardReturnEventArgs e)
        {
            // e.Data carries the launcher's view model, and if it is not a WizardViewModel the
            // property becomes null.
            WizardViewModel= e.Data as WizardViewModel;

            // Assigning DialogResult closes a window shown with ShowDialog, so it is assigned only
            // once: true for Finished, false otherwise.
            if (!DialogResult.HasValue)
            {
                DialogResult = e.Result == WizardResult.Finished;
            }
        }

        public bool Show()
        {
            var ret = ShowDialog();

            // Null and false both give false.
            return (ret!=null && (bool)ret) ? true : false;
        }
    }
}
