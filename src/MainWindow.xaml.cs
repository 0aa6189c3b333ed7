/*
 * Main window of the editor. It can switch the thread culture, binds itself to a MainViewModel,
 * and turns each button click into a dialog followed by a view model call. Creating a project goes
 * through NewPrjView, and opening one goes through a file dialog. Creating an entity chains a
 * class-name choice, an async load, the wizard dialog and an optional overwrite prompt. Opening,
 * deleting and configuring each use one dialog before the view model is told the outcome. The view
 * model is created once and kept for the window's lifetime, and handlers show caught exceptions in
 * a message box instead of letting them escape.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using RaldaDor.bsDDEditorUI.Views;
using System.Windows.Forms;
using RaldaDor.bsDDEditorApplication.ViewModels;
using RaldaDor.bsDDEditorUI.Presenters;
using RaldaDor.bsDDEditorUI.Wizard;
using RaldaDor.bsDDEditorUI.Properties;

namespace RaldaDor.bsDDEditorUI
{
    /// <summary>
    /// Logica di interazione per MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private const string k_culture_en_us = "en-US";
        private const string k_culture_it_it = "it-IT";

        private MainViewModel _viewModel;

        /// <summary>
        /// The view model is created and the culture is applied before InitializeComponent, so
        /// anything culture-dependent done while the XAML loads already sees the new culture. A
        /// null or empty code keeps the current culture.
        /// </summary>
        public MainWindow(string culture)
        {
            _viewModel = new MainViewModel();

            if (!string.IsNullOrEmpty(culture))
            {
                SetCurrentCulture(culture);
            }
            
            InitializeComponent();

            DataContext = _viewModel;
        }

        /// <summary>
        /// Impostazione della cultura corrente
        /// </summary>
        /// <param name="culture">Codice di cultura</param>
        private void SetCurrentCulture(string culture)
        {
            // An unsupported code, for example "fr-FR", is ignored and the thread keeps its
            // culture. Formatting (CurrentCulture) and resource lookup (CurrentUICulture) are
            // switched together.
            if (IsCultureSupported(culture))
            {
                CultureInfo ci = new CultureInfo(culture);
                Thread.CurrentThread.CurrentCulture = ci;
                Thread.CurrentThread.CurrentUICulture = ci;
            }
        }

        private bool IsCultureSupported(string culture)
        {
            // This is an exact, case-sensitive match against the two constants, so "en-us" or "en"
            // is rejected.
            return (culture == k_culture_en_us||
                culture == k_culture_it_it)
                ? true
                : false;
        }


        private void Window_Initialized(object sender, EventArgs e)
        {
            try
            {
                // A failure here is only reported, and the window still opens with whatever state
                // the view model reached.
                _viewModel.Initialize();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // UseShellExecute lets the operating system open the URI with its default handler, and
            // Handled stops the event from going further.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }

        private void NewPrjButton_Click(object sender, RoutedEventArgs e)
        {
            var view = new NewPrjView(this, _viewModel.PsetFolder, _viewModel.QsetFolder, _viewModel.PrjFileExtension, _viewModel.PrjFileContent);
            var ret = view.ShowDialog();

            // ShowDialog returns a nullable bool. Null and false both count as a declined dialog,
            // so the project is created only on true.
            if (ret != null && ret==true)
            {
                _viewModel.OnNewProject(view.Location, view.PrjName);
            }
        }

        /// <summary>
        /// As async void this handler has no caller to catch its exceptions, so the whole sequence
        /// sits inside the try. Nothing happens when ClassNames is null.
        /// </summary>
        private async void NewEntityButton_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                if (_viewModel.ClassNames != null)
                {
                    var view = new ClassNameChoiceView(this, _viewModel.ClassNames);
                    var ret = view.ShowDialog();
                    if (ret != null && ret == true)
                    {
                        // The entity is prepared for the chosen class before the wizard view model
                        // is taken from GetNewWizardViewModel, so the view model is built after
                        // the await completes.
                        await _viewModel.NewEntityAsync(view.ClassNameSelected);

                        var wizard = new WizardDialogBox(this, WizardDialogBox.Mode.New, _viewModel.GetNewWizardViewModel(WizardViewModel.Filter.Undefined));
                        var ret1 = wizard.ShowDialog();
                        if (ret1 != null && (bool)ret1)
                        {
                            bool ok = true;
                            // The overwrite prompt appears only when AskConfirm returns true, and
                            // declining it skips OnFinish.
                            if ( _viewModel.AskConfirm(wizard.WizardViewModel))
                            {
                                ok = ConfirmEntityOverwrite();
                            }

                            if(ok)
                            {
                                // wizard.WizardViewModel is the instance stored by the dialog when
                                // the wizard returned.
                                _viewModel.OnFinish(wizard.WizardViewModel);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(Properties.Resources.ErrorCaption + " " + ex.Message);
            }
        }

        private bool ConfirmEntityOverwrite()
        {
            var confirmView = new ConfirmView(this, Properties.Resources.ConfirmOverwritingMsg);
            var ret = confirmView.ShowDialog();

            return (ret != null && (bool)ret) ? true : false;
        }

        private void OpenPrjButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (var dialog = new OpenFileDialog())
                {
                    // The filter shows and matches only project files. With extension "abc" it
                    // reads "Files (*.abc)|*.abc".
                    dialog.Filter = "Files (*." + _viewModel.PrjFileExtension + ")|*." + _viewModel.PrjFileExtension;

                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        _viewModel.OnOpenProject(dialog.FileName);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(Properties.Resources.ErrorCaption + " " + ex.Message);
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private async void OpenEntityButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The entity is loaded before GetOpenWizardViewModel is called, so the wizard view
                // model is built after the load finishes.
                await _viewModel.OpenEntityAsync();

                var wizard = new WizardDialogBox(this, WizardDialogBox.Mode.Open, _viewModel.GetOpenWizardViewModel());
                var ret = wizard.ShowDialog();
                if (ret.HasValue && ret.Value)
                {
                    _viewModel.OnFinish(wizard.WizardViewModel);
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(Properties.Resources.ErrorCaption + " " + ex.Message);
            }
        }

        private void DeleteEntityButton_Click(object sender, RoutedEventArgs e)
        {
            // The confirmation runs outside the try, so only errors from the deletion itself are
            // reported.
            var confirmView = new ConfirmView(this, Properties.Resources.ConfirmDeletingMsg);
            var ret = confirmView.ShowDialog();

            if (ret != null && (bool)ret)
            {
                try
                {
                    _viewModel.OnDeleteEntity();
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.ErrorCaption + " " + ex.Message);
                }
            }
        }

        private void ConfigureButton_Click(object sender, RoutedEventArgs e)
        {
            var view = new ConfigureView(this, _viewModel.DictionaryURI);
            var ret = view.ShowDialog();
            if (ret != null && (bool)ret)
            {

                try
                {
                    // The URI chosen in the dialog is passed with saveInTheConfigFile set to
                    // false.
                    _viewModel.SetConfiguration(view.DictionaryUri, saveInTheConfigFile:false);
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.ErrorCaption + " " + ex.Message);
                }

            }
        }
    }
}
