/*
 * Modal error prompt shown when the firmware update check cannot be completed, offering a support
 * link and Ok and Cancel buttons. Popup shows it centred over the main window and turns the
 * outcome into a MessageBoxResult: Yes for Ok, and No for Cancel or any other close.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Onboarder
{
	/// <summary>
    /// Interaction logic for UpdateFirmwareCheckErrorDialog.xaml
	/// </summary>
    public partial class UpdateFirmwareCheckErrorDialog : Window, INotifyPropertyChanged
	{
		#region Constructors
        public UpdateFirmwareCheckErrorDialog()
		{
			InitializeComponent();

            this.MouseLeftButtonDown += new MouseButtonEventHandler(MessageBoxOkCancel_MouseLeftButtonDown);
            // Owning the dialog by the main window lets CenterOwner position it over that window.
            Owner = Application.Current.MainWindow;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.DataContext = this;
		}
		#endregion

		#region Events
		public MessageBoxResult Popup()
        {
			// Blocks until the window closes, after which the nullable result holds a value.
			bool dialogResult = this.ShowDialog().Value;

            if (Owner != null)
            {
                // Returns focus to the main window after the modal dialog closes.
                Owner.Focus();
            }

            if (dialogResult == false)
            {
                return MessageBoxResult.No;
            }
            return MessageBoxResult.Yes;
			
		}

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
		}
		#endregion

		#region Fields for data-bound values

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        #endregion


        #region Control Events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
         }

        private void MessageBoxOkCancel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void WDSupport_Clicked(object sender, RoutedEventArgs e)
        {
            // Jump to the customer support page for the customer's country

            App.LaunchProcess(App.SharedData.DeviceModel.WDSupportURL);
            // Stops the click from bubbling further once the support page has been launched.
            e.Handled = true;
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
        #endregion

    }
}
