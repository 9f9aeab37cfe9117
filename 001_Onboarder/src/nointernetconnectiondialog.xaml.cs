/*
 * Shows a modal no-internet dialog centered on the application's main window and reports how it
 * closed as a MessageBoxResult. Popup builds and shows it, then returns focus to the owner;
 * Cancel_Click closes it with a false result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;

namespace Onboarder
{
    public partial class NoInternetConnectionDialog : Window
    {
        public NoInternetConnectionDialog()
        {
            InitializeComponent();
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(MessageBoxOkCancel_MouseLeftButtonDown);
        }

        public static System.Windows.MessageBoxResult Popup()
        {
            var popup = new NoInternetConnectionDialog();
            popup.Owner = Application.Current.MainWindow;
            popup.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            bool result = (bool)popup.ShowDialog();

            if (popup.Owner != null)
                popup.Owner.Focus();

            // A false result, as set by Cancel_Click, becomes No; only true becomes Yes.
            return (result == false) ? System.Windows.MessageBoxResult.No : System.Windows.MessageBoxResult.Yes;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void MessageBoxOkCancel_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Runs on every left-button press, so the window can be dragged from any point on it.
            this.DragMove();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
