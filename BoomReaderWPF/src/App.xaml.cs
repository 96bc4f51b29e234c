using System.Windows;

namespace BoomReaderWPF
{
    /// <summary>
    /// Interaction logic for App.xaml: the program starts at the login window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            new LoginWindow().Show();
        }
    }
}
