using System.Windows;

namespace Telranor.SipClient
{
    /// <summary>
    /// A tray program: MainWindow is created hidden and the application runs until it is shut
    /// down explicitly.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            MainWindow = new MainWindow();
        }
    }
}
