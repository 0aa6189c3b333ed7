using System.Collections.Generic;
using System.Windows;

namespace RaldaDor.bsDDEditorUI.Views
{
    /// <summary>
    /// Logica di interazione per ClassNameChoiceView.xaml
    /// </summary>
    public partial class ClassNameChoiceView : Window
    {
        public string ClassNameSelected { get; private set; }

        public ClassNameChoiceView(Window owner, List<string> classNames)
        {
            InitializeComponent();

            Owner = owner;
            ClassNamesListBox.ItemsSource = classNames;
        }

        /// <summary>
        /// With no class chosen the view stays open.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (ClassNamesListBox.SelectedItem is string className)
            {
                ClassNameSelected = className;
                DialogResult = true;
            }
        }
    }
}
