/*
 * A modal dialog for editing one PairedDevice, whose fields are bound to the window's own
 * PairedDevice property. OK pushes each control's current value into that object and closes with
 * DialogResult true, and Cancel closes with false. After ShowDialog returns, the caller reads
 * PairedDevice, or sets it first to edit an existing device.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telranor.SipClient
{
    public partial class PairedDeviceEditorWindow : Window
    {
        #region Properties

        public PairedDevice PairedDevice
        {
            get { return _pairedDevice; }
            set { _pairedDevice = value; }
        }
        /// <summary>
        /// Starts as a new PairedDevice so the bindings have a target even when the caller never
        /// assigns one.
        /// </summary>
        private PairedDevice _pairedDevice = new PairedDevice();

        #endregion

        #region Constructors

        public PairedDeviceEditorWindow()
        {
            InitializeComponent();
            // Makes the XAML bindings resolve against this window, so paths such as
            // PairedDevice.Username reach the edited object.
            this.DataContext = this;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.NoResize;
        }

        #endregion


        #region Controls

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Puts the cursor in the username box so typing can start at once.
            _usernameTextBox.Focus();
        }

        private void _okButton_Click(object sender, RoutedEventArgs e)
        {
            OnOk();
        }

        private void _cancelButton_Click(object sender, RoutedEventArgs e)
        {
            OnCancel();
        }

        private void OnCancel()
        {
            // Setting DialogResult is only valid for a window opened with ShowDialog; WPF throws
            // otherwise.
            DialogResult = false;
            this.Close();
        }

        private void OnOk()
        {
            // Values must reach PairedDevice before the dialog closes, because the caller inspects
            // the object right after ShowDialog returns.
            UpdateBindingSources();

            DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Forces each control's binding to write its value to the source; the null-conditional
        /// skips any control that has no binding on that property.
        /// </summary>
        private void UpdateBindingSources()
        {
            _usernameTextBox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            _displayNameTextBox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            _tokenTextBox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            _appleAlertsEnabledCheckBox.GetBindingExpression(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty)?.UpdateSource();
            _sipAlertsEnabledCheckBox.GetBindingExpression(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty)?.UpdateSource();
            _ipAddressTextBox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            _idleTimeoutTextbox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            _idleRepeatTimeoutTextbox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        }



        #endregion
    }
}
