using System.Windows;

namespace RaldaDor.bsDDEditorUI
{
    /// <summary>
    /// Logica di interazione per App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The first command-line argument, if any, is the culture (en-US or it-IT).
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            var mainWindow = new MainWindow(e.Args.Length > 0 ? e.Args[0] : null);
            mainWindow.Show();
        }
    }
}
