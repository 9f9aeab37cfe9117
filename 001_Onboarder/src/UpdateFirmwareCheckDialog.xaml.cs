/*
 * Modal firmware update prompt that shows the current firmware version, the minimum required
 * version and warning text from the shared device model, and reports the user's choice. Callers go
 * through Popup, which stores the values into fields before showing the dialog; the bound
 * properties read those fields and no change notification is raised for them, so they must be set
 * first. Ok maps to Yes, while Cancel or any other close maps to No. The release notes link opens
 * the URL that was passed to Popup.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Onboarder
{
	/// <summary>
    /// Interaction logic for UpdateFirmwareCheckDialog.xaml
	/// </summary>
	public partial class UpdateFirmwareCheckDialog : Window, INotifyPropertyChanged
	{
		#region Constructors
        public UpdateFirmwareCheckDialog()
		{
			InitializeComponent();

            this.MouseLeftButtonDown += new MouseButtonEventHandler(MessageBoxOkCancel_MouseLeftButtonDown);
            // Making the main window the owner is what lets CenterOwner place the dialog over it.
            Owner = Application.Current.MainWindow;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;            
			this.DataContext = this;
		}
		#endregion

		#region Events
		public MessageBoxResult Popup(string firmwareVersion, string minimumFirmwareVersionRequired, string urlToReleaseNotes)
        {
            _CurrentFirmwareVersion = firmwareVersion;
            // A missing minimum version is shown as the localized not-available text instead of a
            // blank.
            _MinimumRequiredFirmwareVersion = string.IsNullOrEmpty(minimumFirmwareVersionRequired) ? LormeVia.LocaleMgr.Instance.LookupString("NOT_AVAILABLE") : minimumFirmwareVersionRequired;
            // Null becomes an empty string, so LaunchProcess is never handed null.
            _UrlToReleaseNotes = string.IsNullOrEmpty(urlToReleaseNotes) ? "" : urlToReleaseNotes;

            // ShowDialog blocks until the window closes and only then holds a value, so reading
            // Value here follows a close.
            bool dialogResult = this.ShowDialog().Value;

            // Hands focus back to the main window once the modal dialog is gone.
            if (Owner != null)
            {
                Owner.Focus();
            }
            
            // Cancel and closing the window without Ok both leave the result false, which gives
            // No.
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

        public string UpdateFirmwareWarning1 { get { return App.SharedData.DeviceModel.UpdateFirmwareWarning1; } }
        public string UpdateFirmwareWarning2 { get { return App.SharedData.DeviceModel.UpdateFirmwareWarning2; } }

        public string CurrentVersion { get { return _CurrentFirmwareVersion; } }
        public string RequiredVersion { get { return _MinimumRequiredFirmwareVersion; } }

        string _CurrentFirmwareVersion = "";
        string _MinimumRequiredFirmwareVersion = "";
        string _UrlToReleaseNotes = "";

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

        private void ReleaseNotes_Clicked(object sender, RoutedEventArgs e)
        {
            App.LaunchProcess(_UrlToReleaseNotes);
            // Marks the click as handled so it does not bubble up to parent elements.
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
