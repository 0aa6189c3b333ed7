/*
 * Modal message dialog; OK sets DialogResult to true, which ShowDialog returns to the owner as the
 * user's confirmation.
 */
using System.Windows;

namespace RaldaDor.bsDDEditorUI.Views
{
    /// <summary>
    /// Logica di interazione per ConfirmView.xaml
    /// </summary>
    public partial class ConfirmView : Window
    {
        public ConfirmView(Window owner, string message)
        {
            InitializeComponent();

            Owner = owner;
            MessageTextBlock.Text = message;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
