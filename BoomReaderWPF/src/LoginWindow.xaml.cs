using BoomReaderWPF.Handlers.Dao;
using System.Windows;

namespace BoomReaderWPF
{
    /// <summary>
    /// Interaction logic for LoginWindow.xaml: the user found by name and password opens Window1.
    /// </summary>
    public partial class LoginWindow : Window
    {
        public LoginWindow()
        {
            InitializeComponent();
        }

        private void Login_Click(object sender, RoutedEventArgs e)
        {
            User user = new UserDao().getByLogin(UserNameBox.Text, PasswordBox.Password);
            if (user == null)
            {
                MessageBox.Show("Špatné uživatelské jméno nebo heslo.");
                return;
            }
            new Window1(user).Show();
            Close();
        }
    }
}
