/*
 * Shows a modal progress dialog while the device's RAID is configured and formatted, then reports
 * success or failure. The constructor starts FormatRAID on a background task. Unless formatting is
 * already running, that task first requests the configuration, then polls the configuration status
 * every five seconds. Each poll posts a delegate to the UI thread that updates Progress, IsDone
 * and IsFailed, whose setters raise notifications for the dependent display properties. A success
 * only counts once the device's public network share becomes reachable. The OK and Cancel buttons
 * close the dialog, and Popup turns the result into Yes or No.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.ComponentModel;

namespace Onboarder
{
    /// <summary>
    /// Interaction logic for RaidInitDialog.xaml
    /// </summary>
    public partial class RaidInitDialog : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// True when the caller reports that a format is already in progress; FormatRAID then only
        /// monitors and sends no new configuration request.
        /// </summary>
        private bool skipPost;

        public RaidInitDialog(bool alreadyFormatting)
        {
            this.skipPost = alreadyFormatting;
            InitializeComponent();

            // Modally popup
            this.Owner = Application.Current.MainWindow;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Databind to this object
            this.DataContext = this;

            //Let the window be movable by dragging the window frame
            this.MouseLeftButtonDown += new MouseButtonEventHandler(MessageBoxOkCancel_MouseLeftButtonDown);

            // The task is neither awaited nor tied to the window, so it keeps polling until the
            // device reports success or failure, even after the dialog closes.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // Call into weblib to start initializing the RAID
                FormatRAID(skipPost);
            });
        }

        public MessageBoxResult Popup()
        {
            // Returns once the OK or Cancel handler sets DialogResult; OK gives Yes whether its
            // label reads Continue or Retry.
            bool isOk = this.ShowDialog().Value;

            if (this.Owner != null)
                this.Owner.Focus();

            if (isOk != true)
                return MessageBoxResult.No;
            else
                return MessageBoxResult.Yes;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        public bool IsTitleBarIconShown
        {
            get
            {
                // The title icon appears once formatting has ended, whichever way it ended.
                return this.IsDone || this.IsFailed;
            }
        }

        public string TitleBarIconImagePath
        {
            get
            {
                if (this.IsFailed)
                    return "/Onboarder;component/Resources/Images/alert.png";
                else
                    return "/Onboarder;component/Resources/Images/setupcomplete.png";
            }
        }

        public string TitleBarText
        {
            get
            {
                string text;
                // The error heading needs both IsDone and IsFailed set; IsDone alone gives the
                // ready heading, and anything else gives the formatting heading.
                if (this.IsDone)
                    if (this.IsFailed)
                        text = LormeVia.LocaleMgr.Instance.LookupString("RAID_FORMATTING_ERROR_HEADING", "Default");
                    else
                        text = LormeVia.LocaleMgr.Instance.LookupString("RAID_DRIVES_READY", "Default");
                else
                    text = LormeVia.LocaleMgr.Instance.LookupString("FORMATTING", "Default");

                return text;
            }
        }

        /// <summary>
        /// Holds the percentage parsed from the device status; only the delegate posted to the UI
        /// thread sets it.
        /// </summary>
        double _Progress = 0.0;
        public double Progress
        {
            get
            {
                return _Progress;
            }
            set
            {
                _Progress = value;

                this.OnPropertyChanged("Progress");
                this.OnPropertyChanged("Progress_Text");
            }
        }
        public string Progress_Text
        {
            get
            {
                // Progress 42 yields the localized FORMATTING string followed by "...(42%)";
                // ToString uses the current culture, so fractional values show that culture's
                // decimal separator.
                return LormeVia.LocaleMgr.Instance.LookupString("FORMATTING", "Default") + @"...(" + _Progress.ToString() + @"%)";
            }
        }

        public bool IsProgressTextShown
        {
            get
            {
                return !this.IsDone && !this.IsFailed;
            }
        }

        public string ErrorMessage_Text
        {
            get
            {
                return LormeVia.LocaleMgr.Instance.LookupString("RAID_CONFIGURATION_ERROR", "Default");
            }
        }
        
        /// <summary>
        /// Cancel is offered only after a failure, next to the OK button labelled Retry.
        /// </summary>
        public bool IsCancelButtonShown
        {
            get
            {
                return this.IsFailed;
            }
        }

        public bool IsOKButtonEnabled
        {
            get
            {
                return this.IsDone || this.IsFailed;
            }
        }

        public string OKButtonText
        {
            get
            {
                if (this.IsFailed)
                    return LormeVia.LocaleMgr.Instance.LookupString("RETRY", "Default");
                else
                    return LormeVia.LocaleMgr.Instance.LookupString("CONTINUE", "Default");
            }
        }

        bool _IsDone = false;
        public bool IsDone
        {
            get
            {
                return _IsDone;
            }
            set
            {
                _IsDone = value;

                // Raises every property whose getter reads IsDone, including IsFormatting and the
                // title bar members.
                this.OnPropertyChanged("IsDone");
                this.OnPropertyChanged("IsFormatting");
                this.OnPropertyChanged("Progress_Text");
                this.OnPropertyChanged("IsProgressTextShown");
                this.OnPropertyChanged("IsOKButtonEnabled");
                this.OnPropertyChanged("IsTitleBarIconShown");
                this.OnPropertyChanged("TitleBarIconImagePath");
                this.OnPropertyChanged("TitleBarText");
            }
        }

        bool _IsFailed = false;
        public bool IsFailed
        {
            get
            {
                return _IsFailed;
            }
            set
            {
                _IsFailed = value;

                // Raises more names than IsDone does, because the cancel button's visibility and
                // the OK label depend only on IsFailed.
                this.OnPropertyChanged("IsFailed");
                this.OnPropertyChanged("IsFormatting");
                this.OnPropertyChanged("Progress_Text");
                this.OnPropertyChanged("IsProgressTextShown");
                this.OnPropertyChanged("IsOKButtonEnabled");
                this.OnPropertyChanged("IsTitleBarIconShown");
                this.OnPropertyChanged("TitleBarIconImagePath");
                this.OnPropertyChanged("TitleBarText");
                this.OnPropertyChanged("IsCancelButtonShown");
                this.OnPropertyChanged("OKButtonText");
            }
        }
        /// <summary>
        /// Both flags being false means formatting is still running.
        /// </summary>
        public bool IsFormatting
        {
            get
            {
                return !this.IsDone && !this.IsFailed;
            }
        }

        public string FormattingFootnoteText
        {
            get
            {
                return App.SharedData.DeviceModel.FormattingFootnote; 
            }
        }

        #region UI-related
        //The loaded event for the main window
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void MessageBoxOkCancel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        //Support link
        private void Support_Clicked(object sender, System.Windows.RoutedEventArgs e)
        {
            App.LaunchProcess(App.SharedData.DeviceModel.WDSupportURL);
            // Marking the event handled stops the click from routing further up the element tree.
            e.Handled = true;
        }
        #endregion

        #region Button event handlers
        private void OnCancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
        private void OnOKButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
        #endregion

        #region Long Running Task

        // top tier format method
        //---------------------------
        private void FormatRAID(bool skipPost)
        {
            // The status string is compared case-insensitively against these values; any other
            // status, such as an in-progress state, keeps the loop running.
            const string STATUS_SUCCEEDED = "Success";
            const string STATUS_FAILED = "Failed";

            try
            {
                // Fire off raid format
                if (!skipPost)
                {
                    App.SharedData.REST.SetRaidConfiguration();
                }                

                // formatting breakpoints: formatting beginning, reboot...., SMB up?
                bool success = false;
                bool fail = false;

                string FormatState;
                string FormatStatus;
                string FormatProgress;
                string FormatErrorCode;

                SimpleDelegate del = null;

                double progress = 0;

                // Each pass sleeps five seconds before polling, so the first status arrives about
                // five seconds after the task starts.
                while (!success && !fail)
                {
                    System.Threading.Thread.Sleep(5000);

                    // get status
                    App.SharedData.REST.GetRaidConfiguration(out FormatState, out FormatStatus, out FormatProgress, out FormatErrorCode);

                    success = (String.Compare(FormatStatus, STATUS_SUCCEEDED, true) == 0);
                    fail = (String.Compare(FormatStatus, STATUS_FAILED, true) == 0);
                    // The percent sign is stripped before parsing, so "37%" becomes 37; text that
                    // does not parse sets progress to 0. A null FormatProgress throws, which ends
                    // the task through the catch below.
                    double.TryParse(FormatProgress.Replace("%", ""), out progress);

                    if (success)
                    {
                        // failsafe, assume we have reached full progress as success
                        // forces progress bar to always be displayed "full"
                        // before the end of task
                        progress = 100;
                    }
                    if (success)
                    {
                        bool isSMBRunning = false;
                        string sharePath = @"\\" + App.SharedData.REST.DeviceIPAddress + @"\" + AppConfig.PublicFolderPath;
                        int counter = 0;
                        // A device-reported success is accepted only once the public share path
                        // answers, with up to 24 checks five seconds apart, about two minutes. Any
                        // exception from the check counts as not yet reachable, and a share that
                        // never appears turns the result into a failure.
                        while (counter < 24 && !isSMBRunning)
                        {
                            System.Threading.Thread.Sleep(5000);
                            try
                            {
                                isSMBRunning = System.IO.Directory.Exists(sharePath);
                            }
                            catch
                            {

                            }
                            counter++;
                        }

                        success = isSMBRunning;
                        fail = !isSMBRunning;
                    }


                    // invoke UI modifications via lambda.. these capture/close on the
                    // loop local variables (progress and success) and the dereference of "this"
                    if (del == null)
                    {
                        // The delegate is built once. It reads progress, success and fail as they
                        // are when it runs on the UI thread, not when it was queued, so a late run
                        // shows the newest values.
                        del = () =>
                        {
                            this.Progress = progress;

                            // Only need to check the bool. Once one of them is true, end the progress bar.
                            this.IsDone = success;
                            this.IsFailed = fail;
                        };
                    }

                    // Invoke object properties
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, del);
                }
            }
            catch (Exception e)
            {
                // After logging, no further UI update is posted, so IsDone and IsFailed keep their
                // last values.
                App.Logger.Log("RaidInitDialog::FormatRAID", "Threw an exception", e);
            }
        }
        #endregion

        #region INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The handler is copied to a local before the null check, so a subscriber removed
        /// concurrently cannot cause a null invocation.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
