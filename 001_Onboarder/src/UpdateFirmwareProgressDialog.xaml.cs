/*
 * A modal WPF dialog that runs a device firmware update and shows its progress. The constructor
 * starts DoUpdateFirmware on a background task at once. That method asks the device to start the
 * update, polls its progress once a second, then waits for the rebooted device to reappear in
 * discovery. The worker never sets UI properties directly; it queues each change onto the
 * dispatcher, where setting State raises notifications for every derived property the XAML binds
 * to, since the window is its own DataContext. Buttons are enabled only in the Done and Failed
 * states, and Popup turns the button pressed into Yes or No.
 */
using System;

namespace Onboarder {

    public partial class UpdateFirmwareProgressDialog : System.Windows.Window, System.ComponentModel.INotifyPropertyChanged {

        /// <summary>
        /// The phase the progress percentage belongs to; Nothing leaves the progress text empty.
        /// </summary>
        public enum ProgressStatuses {
            Nothing,
            Downloading,
            Upgrading
        }

        /// <summary>
        /// The overall lifecycle: Nothing until the first poll result is applied, Updating while
        /// polling, Rebooting once the update reports completion, then Done or Failed.
        /// </summary>
        public enum States {
            Nothing,
            Updating,
            Rebooting,
            Done,
            Failed
        }

        private States _State = States.Nothing;
        private double _Progress = 0;
        private ProgressStatuses _ProgressStatus = ProgressStatuses.Nothing;

        public UpdateFirmwareProgressDialog(string urlToFirmware, string deviceSerialNumber) {
            this.InitializeComponent();
            this.Owner = App.Current.MainWindow;
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            this.DataContext = this;
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.MessageBoxOkCancel_MouseLeftButtonDown);

            // The update starts before ShowDialog is called. Because the worker posts its state
            // changes through the dispatcher, they take effect when the UI thread processes its
            // queue.
            System.Threading.Tasks.Task.Factory.StartNew(() => {
                this.DoUpdateFirmware(urlToFirmware, deviceSerialNumber);
            });
        }

        /// <summary>
        /// Yes means OK (shown as Continue or Retry) was pressed; Cancel or any other close returns
        /// No.
        /// </summary>
        public System.Windows.MessageBoxResult Popup() {
            bool result = (bool)ShowDialog();
            if (Owner != null) {
                Owner.Focus();
            }
            if(!result) { return System.Windows.MessageBoxResult.No; }
            else { return System.Windows.MessageBoxResult.Yes; }
        }
        protected override void OnInitialized(System.EventArgs e) {
            base.OnInitialized(e);
        }

        /// <summary>
        /// The title bar shows a spinner while the update runs and an icon once it has finished or
        /// failed.
        /// </summary>
        public bool IsTitleBarSpinnerShown { get { return !this.IsTitleBarIconShown; } }
        public bool IsTitleBarIconShown { get { return this.IsDone || this.IsFailed; } }
        /// <summary>
        /// Returns the alert image for Failed and the completion image otherwise; the completion
        /// image only appears in Done, because the icon is hidden in every other state.
        /// </summary>
        public string TitleBarIconImagePath { get {
                if (this.IsFailed) {
                    return "/Onboarder;component/Resources/Images/alert.png";
                }
                return "/Onboarder;component/Resources/Images/setupcomplete.png";
            }
        }
        /// <summary>
        /// Nothing and Updating share the updating text, and the fallback after the switch returns
        /// it too.
        /// </summary>
        public string TitleBarText {
            get {
                switch (this.State) {
                    case UpdateFirmwareProgressDialog.States.Nothing:
                    case UpdateFirmwareProgressDialog.States.Updating:
                        return LormeVia.LocaleMgr.Instance.LookupString("FW_UPDATING");
                    case UpdateFirmwareProgressDialog.States.Rebooting:
                        return LormeVia.LocaleMgr.Instance.LookupString("FW_REBOOTING");
                    case UpdateFirmwareProgressDialog.States.Done:
                        return LormeVia.LocaleMgr.Instance.LookupString("FW_UPDATE_SUCCESS");
                    case UpdateFirmwareProgressDialog.States.Failed:
                        return LormeVia.LocaleMgr.Instance.LookupString("FW_UPDATE_ERROR");
                }
                return LormeVia.LocaleMgr.Instance.LookupString("FW_UPDATING");
            }
        }
        /// <summary>
        /// Changing the value also refreshes Progress_Text, which embeds it.
        /// </summary>
        public double Progress {
            get { return this._Progress; }
            set { this._Progress = value; this.OnPropertyChanged("Progress"); this.OnPropertyChanged("Progress_Text"); }
        }
        public ProgressStatuses ProgressStatus {
            get { return this._ProgressStatus; }
            set { this._ProgressStatus = value; this.OnPropertyChanged("ProgressStatus"); this.OnPropertyChanged("Progress_Text"); }
        }
        /// <summary>
        /// Combines the phase label with the percentage. For example, Downloading at 42 gives the
        /// FW_DOWNLOADING string followed by "...(42%)"; with no phase the result is empty.
        /// </summary>
        public string Progress_Text {
            get {
                switch (ProgressStatus) {
                    case UpdateFirmwareProgressDialog.ProgressStatuses.Downloading:
                        return LormeVia.LocaleMgr.Instance.LookupString("FW_DOWNLOADING") + "...(" + this._Progress.ToString() + "%)";
                    case UpdateFirmwareProgressDialog.ProgressStatuses.Upgrading:
                        return LormeVia.LocaleMgr.Instance.LookupString("FW_UPGRADING") + "...(" + this._Progress.ToString() + "%)";
                }
                return "";
            }
        }
        public bool IsProgressTextShown { get { return !this.IsDone && !this.IsFailed; } }
        public string DoneMessage_Text {
            get { return App.SharedData.DeviceModel.FirmwareUpdateSuccessful; }
        }
        public string ErrorMessage_Text {
            get { return LormeVia.LocaleMgr.Instance.LookupString("FW_UPDATE_ERROR_DESC", "Default"); }
        }
        /// <summary>
        /// The setter raises a notification for every property derived from the state, so any new
        /// state-dependent property must have its name added here.
        /// </summary>
        public States State {
            get { return this._State; }
            set {
                this._State = value;
                this.OnPropertyChanged("IsTitleBarSpinnerShown");
                this.OnPropertyChanged("IsTitleBarIconShown");
                this.OnPropertyChanged("TitleBarIconImagePath");
                this.OnPropertyChanged("TitleBarText");
                this.OnPropertyChanged("ProgressStatus");
                this.OnPropertyChanged("Progress_Text");
                this.OnPropertyChanged("IsProgressTextShown");
                this.OnPropertyChanged("IsUpdating");
                this.OnPropertyChanged("IsRebooting");
                this.OnPropertyChanged("IsFailed");
                this.OnPropertyChanged("IsDone");
                this.OnPropertyChanged("IsCancelButtonEnabled");
                this.OnPropertyChanged("IsOKButtonEnabled");
                this.OnPropertyChanged("OKButtonText");
            }
        }
        /// <summary>
        /// Set on the UI thread just before State becomes Done. It is true when the device was not
        /// rediscovered in time, so callers can tell a confirmed reboot from a timeout even though
        /// both end in Done.
        /// </summary>
        public bool RebootWaitTimedOut {
            get;
            set;
        }
        public bool IsUpdating { get { return this._State == States.Updating; } }
        public bool IsRebooting { get { return this._State == States.Rebooting; } }
        public bool IsFailed { get { return this._State == States.Failed; } }
        public bool IsDone { get { return this.State == States.Done; } }
        /// <summary>
        /// Cancel is only available after a failure. OK is available after success or failure, and
        /// its label reads Retry or Continue to match.
        /// </summary>
        public bool IsCancelButtonEnabled { get { return this.IsFailed; } }
        public bool IsOKButtonEnabled { get { return this.IsDone || this.IsFailed; } }
        public string OKButtonText {
            get {
                if (this.IsFailed) {
                    return LormeVia.LocaleMgr.Instance.LookupString("RETRY");
                }
                return LormeVia.LocaleMgr.Instance.LookupString("CONTINUE");
            }
        }

        void Window_Loaded(object sender, System.Windows.RoutedEventArgs e) {
        }
        void MessageBoxOkCancel_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            this.DragMove();
        }
        /// <summary>
        /// Opens the support link and marks the event handled so it does not route further.
        /// </summary>
        private void Support_Clicked(object sender, System.Windows.RoutedEventArgs e) {
            App.LaunchProcess(App.SharedData.DeviceModel.WDSupportURL);
            e.Handled = true;
        }
        private void OnCancelButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            this.DialogResult = false;
            this.Close();
        }
        private void OnOKButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            this.DialogResult = true;
            this.Close();
        }
        #region Firmware Upgrade routines
        /// <summary>
        /// Runs on a background thread. Any exception is caught and logged, so the task itself does
        /// not fault.
        /// </summary>
        void DoUpdateFirmware(string urlToFirmware, string deviceSerialNumber) {
            try {
                // Start update.
                if (App.SharedData.REST.StartFirmwareUpdate(urlToFirmware)) {
                    // Monitor firmware update progress and update the UI.
                    string status;
                    string percent_;
                    string eventcode_;
                    string eventmsg_;

                    int percent = 0;
                    double progress = 0;
                    bool failed = false;
                    bool done = false;
                    // Polls once per second until the device reports completion or failure; the
                    // number of iterations has no upper bound.
                    do {
                        System.Threading.Thread.Sleep(1000);
                        bool succeeded = App.SharedData.REST.GetFirmwareUpdateProgress(out status, out percent_, out eventcode_, out eventmsg_);
                        // If percent_ does not parse, TryParse sets percent to 0.
                        int.TryParse(percent_, out percent);
                        progress = (double)percent;

                        // Completion means status "upgrading" at 100 percent. A failed REST call
                        // is treated the same as a "failed" status.
                        done = (status == "upgrading") && (percent == 100);
                        failed = !succeeded || (status == "failed");

                        // Maps the raw status to a phase: "idle" and "downloading" show as
                        // downloading, "upgrading" as upgrading, and anything else clears the
                        // phase text.
                        SimpleDelegate delegateForUI = () => {
                            this.Progress = progress;
                            if(status == "idle" || status == "downloading") {
                                this.ProgressStatus = ProgressStatuses.Downloading;
                            }
                            else if(status == "upgrading") {
                                this.ProgressStatus = ProgressStatuses.Upgrading;
                            }
                            else {
                                this.ProgressStatus = ProgressStatuses.Nothing;
                            }
                            if(done) { this.State = States.Rebooting; }
                            else if(failed) { this.State = States.Failed; }
                            else { this.State = States.Updating; }
                        };
                        // BeginInvoke queues the update on the UI thread without waiting for it,
                        // at Send, the highest dispatcher priority.
                        App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, delegateForUI);
                    } while (!done && !failed);

                    // On failure, the last queued update has already set Failed, so this branch
                    // only logs the device's event code and message.
                    if(failed) {
                        // Handle failure.
                        App.Logger.Log("UpdateFirmwareProgressDialog.DoUpdateFirmware()", "Firmware update failed, error code = " + eventcode_ + ", error description = " + eventmsg_);
                    }
                    else {
                        // Handle success.
                        App.Logger.Log("UpdateFirmwareProgressDialog.DoUpdateFirmware()", "Firmware update done, waiting for device reboot.");

                        // Give enough time for the device to shut down to prevent UI update overlap.
                        System.Threading.Thread.Sleep(5 * 60 * 1000);

                        // Need to periodically check on the device.
                        // Wait for up to (5 more) minutes.
                        TalbeDex.Device foundDevice = null;
                        // After a fixed five-minute pause, discovery is polled every ten seconds
                        // for up to 300 more seconds, ten minutes in all, which matches the
                        // timeout log text. A device found by serial number is selected in the
                        // discovery results and ends the wait.
                        DateTime futureTime = DateTime.Now + TimeSpan.FromSeconds(300);
                        while (DateTime.Now < futureTime) {
                            foundDevice = App.SharedData.DeviceDiscovery.FindDevice(deviceSerialNumber);
                            if (null != foundDevice) {
                                App.SharedData.DeviceDiscoverySubscription.Results.SelectDevice(foundDevice);
                                break;
                            }

                            System.Threading.Thread.Sleep(10 * 1000);
                        }

                        // A null foundDevice after the loop means the device never reappeared.
                        // State still becomes Done; only RebootWaitTimedOut separates the two
                        // outcomes.
                        bool timedOut = (null == foundDevice);
                        if (timedOut) {
                            App.Logger.Log("UpdateFirmwareProgressDialog.DoUpdateFirmware()", "Timed out waiting for device reboot. Device with serial number " + deviceSerialNumber + " not found within 10 minutes.");
                        }
                        else {
                            App.Logger.Log("UpdateFirmwareProgressDialog.DoUpdateFirmware()", "Device rebooted, all done.");
                        }

                        SimpleDelegate rebootWaitDoneDelegate = delegate() {
                            RebootWaitTimedOut = timedOut;
                            this.State = States.Done;
                        };
                        App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, rebootWaitDoneDelegate);
                    }
                }
            }
            catch (Exception exception) {
                // An exception from the REST calls or discovery ends the worker here. No state
                // change is posted, so the dialog keeps the last state it was given.
                App.Logger.Log("UpdateFirmwareProgressDialog::FormatRAID", "Threw an exception", exception, WDLogUtilities.WDLogMsgType.eError);
            }
        }

        #region INotifyPropertyChanged
        // Declare the event
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        // You still want to create a method that will raise
        // the event so you can invoke it from the derived
        // class and any other of interest.

        protected virtual void OnPropertyChanged(string propertyName) {
            // Copying the delegate into a local means the null check and the call use the same
            // invocation list, even if a handler is removed on another thread in between.
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null) {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        #endregion
    }
}
