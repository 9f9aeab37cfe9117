/*
 * Shows a modal, draggable explanation window centred on the main window and turns its outcome
 * into a message-box result. Popup returns Yes when ShowDialog yields true and No when it yields
 * false, then gives focus back to the owner.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace Onboarder
{
    /// <summary>
    /// Interaction logic for WhyShouldIRegisterDialog.xaml
    /// </summary>
    public partial class WhyShouldIRegisterDialog : Window
    {
        public WhyShouldIRegisterDialog()
        {
            InitializeComponent();
            // Pressing the left mouse button anywhere on the window starts a drag through
            // DragMove.
            MouseLeftButtonDown += MessageBoxOkCancel_MouseLeftButtonDown;
        }

        /////////////////////////////////////////////////////////////////////////
        /// public/protected/private methods 
        /////////////////////////////////////////////////////////////////////////
        public static MessageBoxResult Popup()
        {
            WhyShouldIRegisterDialog popup = new WhyShouldIRegisterDialog();
            popup.Owner = Application.Current.MainWindow;
            popup.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // The cast expects ShowDialog to return a non-null value once the window has closed.
            bool dialogResult = (bool)popup.ShowDialog();
            if (popup.Owner != null)
            {
                popup.Owner.Focus();
            }

            // In this class, Cancel is the handler that sets DialogResult, and it sets it to
            // false, which leads to No.
            if (!dialogResult)
            {
                return MessageBoxResult.No;
            }
            else
            {
                return MessageBoxResult.Yes;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// MouseDown event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MessageBoxOkCancel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Cancel clicked event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a modal window ends ShowDialog with false.
            DialogResult = false;
            Close();
        }
    }
}
