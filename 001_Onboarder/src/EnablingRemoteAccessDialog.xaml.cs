/*
 * Shows a modal, draggable confirmation window centred on the application's main window. Its first
 * message comes from the selected device model and its second is a shared localized string. Popup
 * creates the window, blocks until it closes, refocuses the owner and maps the outcome to Yes or
 * No.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Onboarder
{
    /// <summary>
    /// Interaction logic for EnablingRemoteAccessDialog.xaml
    /// </summary>
    public partial class EnablingRemoteAccessDialog : Window
    {
        #region Pubic Properties

        public string Message1_Text
        {
            get
            {
                return App.SharedData.DeviceModel.EnablingRemoteAccess;
            }
        }

        public string Message2_Text
        {
            get
            {
                return LormeVia.LocaleMgr.Instance.LookupString("ENABLING_REMOTE_ACCESS_DESCRIPTION2");
            }
        }
        #endregion

        public EnablingRemoteAccessDialog()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            // Using the window as its own DataContext lets bindings resolve Message1_Text and
            // Message2_Text against these properties.
            DataContext = this;

            MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(MessageBoxOkCancel_MouseLeftButtonDown);
        }

        public static MessageBoxResult Popup()
        {
            EnablingRemoteAccessDialog dialog = new EnablingRemoteAccessDialog();

            // WPF's ShowDialog returns false when the window is closed without a result, so
            // closing it any other way counts as No, the same as Cancel.
            var result = dialog.ShowDialog().Value;

            if (dialog.Owner != null)
                dialog.Owner.Focus();         

            if (result == false)
                return MessageBoxResult.No;
            else
                return MessageBoxResult.Yes;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

		}

        private void MessageBoxOkCancel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be held, which this handler guarantees; it lets
            // the user move the window by pressing anywhere on it.
            this.DragMove();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
