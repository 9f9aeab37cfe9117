/*
 * A wizard page view model for choosing the device to set up. The constructor subscribes to
 * discovery results and arms a one-shot timeout timer. Each discovery event, timer expiry or
 * rescan recomputes three mutually exclusive panel flags: scanning, select device and timed out.
 * When Next is pressed, the page runs a fixed chain on the selected device: a new REST connection,
 * a firmware version read, an admin login, then an optional minimum firmware update, an optional
 * RAID check and optional NAS tests. Each optional step depends on AppConfig. Most of the chain
 * reads and writes App.SharedData, so the REST object must be created before the helpers that use
 * it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using System.Threading;

using System.Xml;
using System.Xml.Serialization;
using WDDeviceDiscovery;
using TalbeDex;
using WDOrionAPI;
using WDOrionAPI.Serializable;
using WDNetAnalyzer;
using WDLog;
using LormeVia;

namespace Onboarder.ViewModel
{
    /// <summary>
    /// Overrides the PageViewBase hooks OnActivated, IsNextButtonEnabled and OnNextButtonClicked,
    /// and exposes bindable strings and panel flags for SelectDevicePageView.
    /// </summary>
    public class SelectDevicePage : PageViewBase
    {
        private bool _Grid_SelectDevice_Visibility;
        private bool _Grid_TimedOut_Visibility;

        private System.Timers.Timer _Timer;
        /// <summary>
        /// Only StartTimer clears this flag and only OnTimerElapsed sets it. It matters only while
        /// the device list is empty.
        /// </summary>
        private bool _TimedOut;
        /// <summary>
        /// Starts true, so the scanning panel shows before the first UpdateGridVisibility call.
        /// </summary>
        private bool _Grid_ScanningNetwork_Visibility = true;

        /// <summary>
        /// Wraps OnTimerElapsed so that Dispatcher.Invoke can run it on the UI thread.
        /// </summary>
        private delegate void TimeOutUpdate();

        public SelectDevicePage()
            : base()
        {
            // Subscribing in the constructor means discovery results refresh this page's list and
            // panels through OnDeviceDiscoveryResults.
            App.SharedData.DeviceDiscovery.SubscribeToDiscoveryEvents(App.Instance,
                                                                         this.OnDeviceDiscoveryResults,
                                                                         App.SharedData.DeviceModel as DiscoverableDevice);

            // Create a timer to wait for discovery to be done. If nothing is
            // discovered in the timeframe specified in configuration
            // then we will inform the user that no devices were found.
            _Timer = new System.Timers.Timer();
            // System.Timers.Timer.Interval is measured in milliseconds.
            _Timer.Interval = AppConfig.DiscoveryTimeout;
            // With AutoReset off, the timer fires once per Start, so StartTimer must be called
            // again for each activation or rescan.
            _Timer.AutoReset = false;
            // A System.Timers.Timer without a SynchronizingObject raises Elapsed on a thread-pool
            // thread. That is why TimerElapsed marshals to the dispatcher.
            _Timer.Elapsed += new System.Timers.ElapsedEventHandler(TimerElapsed);
        }

        ~SelectDevicePage()
        {

        }

        public String SearchingForDevice_Text
        {
            get
            {
                return App.SharedData.DeviceModel.SearchingForDeviceText;
            }
        }

        public String Label_SelectDevice
        {
            get
            {
                return App.SharedData.DeviceModel.SelectDevice;
            }
        }

        public String NoDeviceFound_Text
        {
            get
            {
                return App.SharedData.DeviceModel.NoDeviceFound;
            }
        }

        /// <summary>
        /// Returns the label instructing the user that a connection to the device needs to be made.
        /// </summary>
        public String DeviceConnectionAdvice
        {
            get
            {
                return App.SharedData.DeviceModel.DeviceConnectionAdvice;
            }
        }

        public IList<Device> AvailableDevices
        {
            get
            {
                // Returns the shared subscription's live list. Change notification for it is
                // raised by hand in OnDeviceDiscoveryResults.
                return App.SharedData.DeviceDiscoverySubscription.Results.AvailableDevices;
            }
        }

        public bool Grid_ScanningNetwork_Visibility
        {
            get
            {
                return _Grid_ScanningNetwork_Visibility;
            }
            set
            {
                // Raises PropertyChanged only on a real change, so repeated UpdateGridVisibility
                // calls send no redundant notifications.
                if (_Grid_ScanningNetwork_Visibility != value)
                {
                    _Grid_ScanningNetwork_Visibility = value;
                    OnPropertyChanged("Grid_ScanningNetwork_Visibility");
                }
            }
        }

        public bool Grid_SelectDevice_Visibility
        {
            get
            {
                return _Grid_SelectDevice_Visibility;
            }
            set
            {
                if (_Grid_SelectDevice_Visibility != value)
                {
                    _Grid_SelectDevice_Visibility = value;
                    OnPropertyChanged("Grid_SelectDevice_Visibility");
                }
            }
        }

        public bool Grid_TimedOut_Visibility
        {
            get
            {
                return _Grid_TimedOut_Visibility;
            }
            set
            {
                if (_Grid_TimedOut_Visibility != value)
                {
                    _Grid_TimedOut_Visibility = value;
                    OnPropertyChanged("Grid_TimedOut_Visibility");
                }
            }
        }

        internal override void OnActivated()
        {
            // Visibility is updated before the timer starts, so devices found while the page was
            // inactive show at once. Starting the timer also resets _TimedOut for this visit.
            UpdateGridVisibility();
            StartTimer();
        }

        internal override bool IsNextButtonEnabled()
        {
            // CurrentDevice is set through Results.SelectDevice in HandleDeviceSelected, so Next
            // stays disabled until a radio button is chosen.
            bool deviceSelected = (App.SharedData.DeviceDiscoverySubscription.Results.CurrentDevice != null);
            return deviceSelected;
        }

        internal override bool OnNextButtonClicked()
        {
            // The loop lets a completed firmware update, or a retry after a failed update check,
            // rerun the whole chain from a fresh REST connection. The break at the end exits after
            // one full pass.
            while (true)
            {
                // The device is read again on every pass, and null ends the step without leaving
                // the page.
                var selectedDevice = App.SharedData.DeviceDiscoverySubscription.Results.CurrentDevice;
                if (selectedDevice == null)
                {
                    return false;
                }
                try
                {
                    // Set when GetAdminUsers fails, returns no users, the password-less login
                    // fails, or anything in the inner try throws.
                    bool doLogin = false;  // Set when the login did not succeed
                    try
                    {
                        // Replaces the shared REST object each pass. DoDeviceLogin,
                        // DoMinimumFirmwareVersionCheck and DoRaidCheck all call
                        // App.SharedData.REST, so this must come first.
                        App.SharedData.REST = new RestInterface(selectedDevice.IP, App.Logger, App.GetRestCallTimeOut());
                        String sNone = LocaleMgr.Instance.LookupString("NOT_AVAILABLE");
                        App.SharedData.REST.GetDeviceFirmwareVersion(App.SharedData.DeviceModel, selectedDevice, sNone);
                        

                        // Log-in the device...
                        switch (DoDeviceLogin(selectedDevice.IP))
                        {
                            // LoggedInWithoutPassword has no case, so it leaves the switch with
                            // doLogin still false.
                            case DeviceLoginResults.UserCanceledDialog:
                                return false; 
                            
                            case DeviceLoginResults.NoUsersFound:
                            case DeviceLoginResults.LogInWithoutPasswordFailed:
                                doLogin = true;
                                break;

                            case DeviceLoginResults.LoggedInWithPassword:
                                break;
                        }
                        // Update firmware if device has an old firmware version...
            
                        if (AppConfig.MinimumFirmwareCheck)
                        {
                            switch (DoMinimumFirmwareVersionCheck(selectedDevice))
                            {
                                // Result mapping: NoUpdateNeeded continues, UpdateCheckFailed asks
                                // whether to retry, cancel or failure stays on the page, and
                                // UpdateCompleted restarts the chain.
                                case FirmwareVersionCheckResults.NoUpdateNeeded:
                                    // Continue on...
                                    break;

                                case FirmwareVersionCheckResults.UpdateCheckFailed:
                                    {
                                        var dlg = new UpdateFirmwareCheckErrorDialog();
                                        var res = dlg.Popup();
                                        // Yes restarts the loop and re-checks. Any other answer
                                        // falls to the return below.
                                        if (res == System.Windows.MessageBoxResult.Yes)
                                            continue;
                                    }
                                    return false;

                                case FirmwareVersionCheckResults.UpdateCanceled:
                                case FirmwareVersionCheckResults.UpdateFailed:
                                    return false;

                                case FirmwareVersionCheckResults.UpdateCompleted:
                                    // After an update, the device is reconnected and logged in
                                    // again from the top of the loop.
                                    continue;
                            }
                        }

                        // A configuration is present... check if it is supported...
                        if (AppConfig.RaidCheck && App.SharedData.DeviceModel.IsSupportsRaidConfiguration && !DoRaidCheck(selectedDevice))
                        {
                            return false; // User canceled
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception skips the rest of the inner try, including the firmware and
                        // RAID checks. Flow then continues to the NAS tests with doLogin set.
                        App.Logger.LogError("SelectDevicePage::OnNextButtonClicked()", "", ex);
                        doLogin = true;
                    }

                    // The finally below restores the arrow cursor on every exit from the try,
                    // including return and continue.
                    Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Wait;

                    // With NAS tests enabled, the tests still run after a failed login, and the
                    // step then returns false. With them disabled, doLogin is not read and the
                    // device is accepted.
                    if (AppConfig.ExecuteNASTests)
                    {
                        if (!DoNasTests(selectedDevice))
                            return false;

                        // If we failed to login then exit this step now...
                        if (doLogin)
                            return false;
                    }

                    // Save off the selected device, we can leave this page
                    App.SharedData.DeviceDiscoverySubscription.Results.UserSelectedDevice = selectedDevice;
                }
                finally
                {
                    // Runs before the continue statements above take effect, so each retry pass
                    // starts with the normal cursor.
                    Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Arrow;
                }
                break;
            }

            return true;

        }

        /// <summary>
        /// Outcomes of DoMinimumFirmwareVersionCheck. UpdateFailed is also the result for
        /// exceptions and for an update dialog that closes with Yes without finishing.
        /// </summary>
        private enum FirmwareVersionCheckResults
        {
            NoUpdateNeeded,
            UpdateCheckFailed,
            UpdateCanceled,
            UpdateFailed,
            UpdateCompleted
        }

      /// <summary>
      /// Exactly one flag ends up true. With at least one device, the select panel shows whatever
      /// the timer state. With an empty list, the timed-out panel shows after the timer fired and
      /// the scanning panel shows before it. For example, 0 devices with _TimedOut true shows the
      /// timed-out panel.
      /// </summary>
      private void UpdateGridVisibility()
        {
            if (AvailableDevices.Count == 0)
            {
                if (_TimedOut == true)
                {
                    Grid_ScanningNetwork_Visibility = false;
                    Grid_SelectDevice_Visibility = false;
                    Grid_TimedOut_Visibility = true;
                }
                else
                {
                    Grid_ScanningNetwork_Visibility = true;
                    Grid_SelectDevice_Visibility = false;
                    Grid_TimedOut_Visibility = false;
                }
            }
            else
            {
                Grid_ScanningNetwork_Visibility = false;
                Grid_SelectDevice_Visibility = true;
                Grid_TimedOut_Visibility = false;
            }
        }

        internal void StartTimer()
        {
            // The flag is cleared before Start, so an empty list reads as still scanning until the
            // next expiry.
            _TimedOut = false;
            _Timer.Start();
        }
        
        private void TimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // When there is no application or dispatcher, the expiry is dropped and no panel
            // changes.
            if (Application.Current != null)
            {
                if (Application.Current.Dispatcher != null)
                {
                    // Handle this back on the GUI thread:
                    Application.Current.Dispatcher.Invoke(
                                                           new TimeOutUpdate(OnTimerElapsed));
                }
            }
        }

        private void OnTimerElapsed()
        {
            // Setting the flag changes the display only while no device has been found. A page
            // that already lists devices keeps the select panel.
            _TimedOut = true;
            UpdateGridVisibility();
            UpdateWizardButtonState();
        }

        public void HandleDeviceSelected(object sender, RoutedEventArgs e)
        {
            // Expects the event source to be a RadioButton whose Tag holds the Device it stands
            // for.
            RadioButton selectedRB = e.Source as RadioButton;
            Device selectedDevice = selectedRB.Tag as Device;
            // Marks the device as CurrentDevice, which IsNextButtonEnabled then sees when the
            // wizard buttons are refreshed.
            App.SharedData.DeviceDiscoverySubscription.Results.SelectDevice(selectedDevice); 
            UpdateWizardButtonState();
        }

        /// <summary>
        /// Also called with null arguments by DoNasTests to refresh the page. The arguments are
        /// never read.
        /// </summary>
        public void OnDeviceDiscoveryResults(object sender, EventArgs e)
        {
            // Rebinds the list first, so UpdateGridVisibility and the button state work from the
            // new device count.
            OnPropertyChanged("AvailableDevices");
            UpdateGridVisibility();
            UpdateWizardButtonState();
        }

        /// <summary>
        /// Asks first; OK rescans the network. The timer restarts before the visibility update, so
        /// an empty list switches from nothing-found back to scanning.
        /// </summary>
        public void OnRescanButton_Clicked()
        {
            if (new RescanNetworkDialog().Popup() != MessageBoxResult.Yes)
            {
                return;
            }

            App.SharedData.DeviceDiscovery.Rescan();
            StartTimer();
            UpdateGridVisibility();
            UpdateWizardButtonState();
        }

        public void OnTroubleshootURL_Clicked()
        {
            App.LaunchProcess(App.SharedData.DeviceModel.WDSupportURL);
        }

        public void OnSupportURL_Clicked()
        {
            App.LaunchProcess(App.SharedData.DeviceModel.WDSupportURL);
        }

        private DeviceLoginResults DoDeviceLogin(String ipAddress)
        {          
            List<UserInfo> adminUsers;
            // Because of short-circuit evaluation, adminUsers.Count is only read when
            // GetAdminUsers returned true.
            if (!App.SharedData.REST.GetAdminUsers(App.SharedData.DeviceModel.IsFirstGeneration, out adminUsers) || (adminUsers.Count == 0))
            {
                App.Logger.LogError("SelectDevicePage:OnNextButtonClicked()", "Error: no admin user found");
                return DeviceLoginResults.NoUsersFound;
            }
            else
            {
                // A locked device needs credentials from the user. An unlocked device is logged in
                // with an empty password.
                if (UserInfo.IsDeviceLocked(adminUsers))
                {
                    // If the admin user is locked we need supply some login credentials...
                    DevicePasswordDialog passwordDialog = new DevicePasswordDialog(adminUsers, LocaleMgr.Instance.LookupString("USER_AUTHENTICATION"), LocaleMgr.Instance.LookupString(App.SharedData.DeviceModel.DeviceIsSecured), false, false); // No skip, no banner
                    passwordDialog.TitleText = (string)LocaleMgr.Instance.LookupString("ENTER_ADMIN_PASSWORD");


                    MessageBoxResult res = passwordDialog.Popup();

                    // Only MessageBoxResult.No counts as a cancel. Every other result stores the
                    // dialog's username, user ID and password in shared data.
                    if (res == MessageBoxResult.No)
                    {
                        return DeviceLoginResults.UserCanceledDialog;
                    }
                    else
                    {
                        App.SharedData.NasAdminUsername = passwordDialog.DeviceUsername;
                        App.SharedData.NasAdminUserID = passwordDialog.DeviceUserID.ToString();
                        App.SharedData.NasAdminPassword = passwordDialog.DevicePassword;

                        return DeviceLoginResults.LoggedInWithPassword;
                    } 
                }
                else
                {
                  
                    // Log-in the first admin; device is open, so no credentials are needed...

                    if (App.SharedData.REST.LoginToDevice((String)adminUsers[0].UserName, ""))
                    {
                        App.SharedData.NasAdminUsername = (String)adminUsers[0].UserName;
                        App.SharedData.NasAdminUserID = 1.ToString();
                        App.SharedData.NasAdminPassword = "";

                        return DeviceLoginResults.LoggedInWithoutPassword;
                    }
                    else
                    {
                        // OnNextButtonClicked turns this into doLogin = true instead of ending the
                        // step.
                        return DeviceLoginResults.LogInWithoutPasswordFailed;
                    }                   
                }
            }
        }

        private FirmwareVersionCheckResults DoMinimumFirmwareVersionCheck(Device device)
        {
            try
            {
                // No update is needed when the model has no minimum version requirement, or when
                // the device already reports a supported firmware version.
                if (!App.SharedData.DeviceModel.IsMinimumFirmwareVersionRequired || device.FirmwareVersionSupported)
                {
                    return FirmwareVersionCheckResults.NoUpdateNeeded;
                }

                String version, url, releaseNotesURL;
                // Check if there is an updated version available for the device product number....
                bool error = false;
                // An update counts as available only when the call returns true and both the
                // version and the URL are non-empty.
                bool firmwareUpdateIsAvailable = (App.SharedData.REST.IsFirmwareUpdateAvailable(out version, out url, out releaseNotesURL, out error) && (!String.IsNullOrEmpty(url)) && !String.IsNullOrEmpty(version));

                // Tell user we failed ....
                if (error)
                {
                    return FirmwareVersionCheckResults.UpdateCheckFailed;
                }
                // We don't have an updated firmware version...
                if (!firmwareUpdateIsAvailable)
                {
                    return FirmwareVersionCheckResults.NoUpdateNeeded;
                }

                // An updated firmware version is avaialble, ask the user if they want to perform an update...
                var dlg = new UpdateFirmwareCheckDialog();
                // Shows the device's current version, the model's required minimum and the release
                // notes link, and asks for confirmation.
                var res = dlg.Popup(device.FirmwareVersion, App.SharedData.DeviceModel.MinimumFirmwareVersionRequired.ToString(), releaseNotesURL);
                if (res != System.Windows.MessageBoxResult.Yes)
                {
                    return FirmwareVersionCheckResults.UpdateCanceled;
                }

                // User has OK'd an device update, so perform it...
                var progressDlg = new UpdateFirmwareProgressDialog(url, device.SerialNumber);
                res = progressDlg.Popup();
                if (res != System.Windows.MessageBoxResult.Yes)
                {
                    // A non-Yes close is reported as UpdateFailed when the dialog flagged a
                    // failure, and as UpdateCanceled otherwise.
                    if (progressDlg.IsFailed)
                    {
                        return FirmwareVersionCheckResults.UpdateFailed;
                    }
                    else
                    {
                        return FirmwareVersionCheckResults.UpdateCanceled;
                    }
                }
                // Yes without IsDone falls through to UpdateFailed below.
                if (progressDlg.IsDone)
                {
                    return FirmwareVersionCheckResults.UpdateCompleted;
                }
            }
            catch (Exception e)
            {
                App.Logger.Log("SelectDevicePage.DoMinimumFirmwareVersionCheck()", "Threw an exception: ", e);
            }
            // Reached after a logged exception or an unfinished update.
            return FirmwareVersionCheckResults.UpdateFailed;
        }

        /// <summary>
        /// Loops until the device reports Ok (true). Returns false if the user declines a
        /// dialog, the status is Fail, or anything throws. A Formatting status skips
        /// RaidCheckDialog and opens the init dialog in formatting mode.
        /// </summary>
        private bool DoRaidCheck(Device device)
        {
            try
            {
                MessageBoxResult res = MessageBoxResult.None;
                do
                {
                    RaidDrivesStatus configState = App.SharedData.REST.RaidGetStatus();
                    // A device already reporting Ok passes without any dialog.
                    if (RaidDrivesStatusExtended.Status(configState) == RestInterface.eRaidStatus.Ok)
                    {
                        return true;
                    }

                    // Defaults to Yes so that the Formatting case, which skips RaidCheckDialog,
                    // still reaches the init dialog.
                    res = MessageBoxResult.Yes;
                    if (RaidDrivesStatusExtended.Status(configState) != RestInterface.eRaidStatus.Formatting)
                    {
                        var dlg = new RaidCheckDialog(configState, App.SharedData.DeviceModel.DriveSlotCount);
                        res = dlg.Popup();
                        // The dialog may change the RAID properties. The checks below use its
                        // result, not the status reported by the device.
                        configState = dlg.RaidProperties;
                    }

                    if ((res != System.Windows.MessageBoxResult.Yes) || (RaidDrivesStatusExtended.Status(configState) == RestInterface.eRaidStatus.Fail))
                    {
                        return false;
                    }
                    // When the user's choice in the dialog resolves to Ok, no format or repair is
                    // needed.
                    if (RaidDrivesStatusExtended.Status(configState) == RestInterface.eRaidStatus.Ok)
                    {
                        return true;
                    }

                    // Perform the format / repair, etc...
                    var dlgInit = new RaidInitDialog(RaidDrivesStatusExtended.Status(configState) == RestInterface.eRaidStatus.Formatting);
                    // Any answer other than Yes returns false above, so the loop condition is
                    // always true when it is reached. The loop ends only through a return or an
                    // exception.
                    res = dlgInit.Popup();
                    if (res != System.Windows.MessageBoxResult.Yes)
                    {
                        // Failed...
                        return false;
                    }

                } while (res == System.Windows.MessageBoxResult.Yes);

            }
            catch (Exception e)
            {
                App.Logger.Log("SelectDevicePage.DoRaidCheck()", "Threw an exception: ", e);
            }
            return false;

        }

        private bool DoNasTests(Device device)
        {
            try
            {
                // A false result from the tests dialog keeps the user on this page.
                if (!NasTestsDialog.Popup(device))
                    return false;

                // Refresh the page
                OnDeviceDiscoveryResults(null, null);

                return true;

            }
            catch (Exception e)
            {
                App.Logger.Log("SelectDevicePage.DoNasTests()", "Threw an exception: ", e);
            }
            return false;
        }
    }
}
