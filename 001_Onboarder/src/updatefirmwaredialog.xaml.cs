/*
 * Shows a modal yes/no prompt that warns that the device firmware needs updating. It displays the
 * current firmware version and the minimum required version next to two warning texts from the
 * shared device model. The caller passes both version strings to Popup, which stores them in
 * private fields before opening the window. The XAML binds to read-only properties on the dialog
 * itself, and the OK and Cancel handlers decide whether Popup returns Yes or No.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Controls.Primitives;
using LormeVia;

namespace Onboarder
{
    public partial class UpdateFirmwareDialog : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// These backing fields start empty and change only in Popup, so the version properties
        /// show empty text until Popup has stored the caller's values.
        /// </summary>
        private string _CurrentFirmwareVersion = "";
        private string _MinimumRequiredFirmwareVersion = "";

        public UpdateFirmwareDialog()
        {
            this.InitializeComponent();
            this.MouseLeftButtonDown += new MouseButtonEventHandler(MessageBoxOkCancel_MouseLeftButtonDown);
            // Owner is the application's main window so that CenterOwner centers the dialog over
            // it and Popup can give it focus back afterwards.
            this.Owner = Application.Current.MainWindow;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Allows xaml to bind directly with the dialog's properties
            this.DataContext = this;
        }

        public MessageBoxResult Popup(string firmwareVersion, string minimumFirmwareVersionRequired)
        {
            MessageBoxResult result = MessageBoxResult.No;

            _CurrentFirmwareVersion = firmwareVersion;
            // If the minimum version is null or empty, the localized "NOT_AVAILABLE" string is
            // shown instead, so the field is never blank. The current version is stored as given,
            // including null.
            _MinimumRequiredFirmwareVersion = string.IsNullOrEmpty(minimumFirmwareVersionRequired) ? LocaleMgr.Instance.LookupString("NOT_AVAILABLE", "") : minimumFirmwareVersionRequired;
            // Both fields are assigned before this blocking call, so the bound properties already
            // hold the caller's values while the dialog is open.
            bool? isOk = this.ShowDialog();

            // Give the owner the focus back
            if (this.Owner != null)
            {
                this.Owner.Focus();
            }

            // Only a true DialogResult from Ok_Click maps to Yes. Cancel, or closing the window
            // another way, leaves it false and gives No.
            if (isOk != true)
            {
                result = MessageBoxResult.No;
            }
            else
            {
                result = MessageBoxResult.Yes;
            }

            return result;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }
        public string UpdateFirmwareWarning1
        {
            get
            {
                // Both warning texts are read from the shared device model each time a binding
                // evaluates the property; the dialog does not keep a copy.
                return App.SharedData.DeviceModel.UpdateFirmwareWarning1;
            }
        }
        public string UpdateFirmwareWarning2
        {
            get
            {
                return App.SharedData.DeviceModel.UpdateFirmwareWarning2;
            }
        }
        public string CurrentVersion
        {
            get
            {
                return _CurrentFirmwareVersion;
            }
        }
        public string RequiredVersion
        {
            get
            {
                return _MinimumRequiredFirmwareVersion;
            }
        }

        // EVENT HANDLERS //

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void MessageBoxOkCancel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This is called from a left-button press anywhere on the window, which lets the user
            // drag the dialog around.
            this.DragMove();
        }

        /// <summary>
        /// Event handler Cancel button click
        /// </summary>
        /// <param name="sender">from object</param>
        /// <param name="e">from event</param>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Event handler for OK button click
        /// </summary>
        /// <param name="sender">from object</param>
        /// <param name="e">from event</param>
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }


        /////////////////////////////////////////////////////////////////////////
        // PropertyChanged //
        /////////////////////////////////////////////////////////////////////////
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }

}
