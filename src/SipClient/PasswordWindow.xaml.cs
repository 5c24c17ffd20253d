/*
 * A password prompt owned by MainWindow. A correct entry asks the main window to hide this prompt
 * and show itself, and a wrong entry shows an error box. The password box is emptied after every
 * attempt. Escape and Enter act as Cancel and OK, and closing the window only hides it, so the
 * same instance can be shown again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

namespace Telranor.SipClient
{
    /// <summary>
    /// Interaction logic for PasswordWindow.xaml
    /// </summary>
    public partial class PasswordWindow : Window
    {
        #region Constants

        /// <summary>
        /// Compared with the entered text by exact, case-sensitive string equality.
        /// </summary>
        private const string PASSWORD = "<PASSWORD>";

        #endregion

        #region Member Variables

        MainWindow _mainWindow;

        #endregion

        #region Constructors

        public PasswordWindow(MainWindow mainWindow)
        {
            InitializeComponent();

            _mainWindow = mainWindow;

            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            SizeToContent = SizeToContent.WidthAndHeight;
        }

        #endregion


        #region Controls

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _passwordBox.Focus();
        }

        private void _okButton_Click(object sender, RoutedEventArgs e)
        {
            OnOk();
        }

        private void _cancelButton_Click(object sender, RoutedEventArgs e)
        {
            OnCancel();
        }

        private void OnOk()
        {
            bool success = false;

            if (_passwordBox.Password == PASSWORD)
            {
                success = true;
            }

            if (success)
            {
                _mainWindow.HidePasswordWindow();
                _mainWindow.ShowWindow();
            }
            else
            {
                MessageBox.Show("Incorrect password!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Cleared whether or not the attempt succeeded, so the next showing starts empty.
            _passwordBox.Password = "";
        }

        private void OnCancel()
        {
            _mainWindow.HidePasswordWindow();
        }

        /// <summary>
        /// Escape cancels and Return submits, matching the two buttons; other keys are ignored.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                OnCancel();
                return;
            }
            else if (e.Key == Key.Return)
            {
                OnOk();
                return;
            }
        }

        /// <summary>
        /// Cancelling the close and hiding instead keeps this window object alive for reuse by the
        /// main window.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Hide();
            e.Cancel = true;
        }


        #endregion
    }
}
