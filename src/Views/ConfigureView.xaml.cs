/*
 * Dialog for the dictionary service URL: it opens with the current URL and, on OK, exposes the
 * edited text as DictionaryUri and closes with a true result.
 */
using System.Windows;

namespace RaldaDor.bsDDEditorUI.Views
{
    /// <summary>
    /// Logica di interazione per ConfigureView.xaml
    /// </summary>
    public partial class ConfigureView : Window
    {
        public string DictionaryUri { get; private set; }

        public ConfigureView(Window owner, string dictionaryUri)
        {
            InitializeComponent();

            Owner = owner;
            DictionaryUriTextBox.Text = dictionaryUri;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DictionaryUri = DictionaryUriTextBox.Text;
            DialogResult = true;
        }
    }
}
