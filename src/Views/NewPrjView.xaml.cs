/*
 * Dialog that asks for a parent folder and a project name, and creates the project through
 * NewPrjPresenter when OK is pressed. The folder names, the project file extension and the file
 * content all come from the caller and go straight to the presenter. Location and PrjName are set
 * only after a successful creation, so a caller that sees a true DialogResult gets a folder that
 * now exists.
 */
using System.Windows;
using RaldaDor.bsDDEditorUI.Presenters;

namespace RaldaDor.bsDDEditorUI.Views
{
    /// <summary>
    /// Logica di interazione per NewPrjView.xaml
    /// </summary>
    public partial class NewPrjView : Window
    {
        private readonly NewPrjPresenter _presenter;

        public string Location { get; private set; }

        public string PrjName { get; private set; }

        public NewPrjView(Window owner, string psetFolder, string qsetFolder, string prjFileExtension, string prjFileContent)
        {
            InitializeComponent();

            Owner = owner;
            _presenter = new NewPrjPresenter(psetFolder, qsetFolder, prjFileExtension, prjFileContent);
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            // The using block disposes the WinForms dialog; cancelling leaves the text box as it
            // was.
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog { Description = Properties.Resources.BrowseFolderText })
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    LocationTextBox.Text = dialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// The project is created here; on a refusal the message is shown and the view stays open.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            var message = _presenter.CreateProject(LocationTextBox.Text, PrjNameTextBox.Text);
            if (message != null)
            {
                MessageBox.Show(message, Properties.Resources.ErrorCaption);
                return;
            }

            // Read back from the text boxes only after the presenter has accepted them.
            Location = LocationTextBox.Text;
            PrjName = PrjNameTextBox.Text;
            DialogResult = true;
        }
    }
}
