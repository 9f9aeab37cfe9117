/*
 * Presents a modal WPF dialog that shows the status of each RAID drive slot and lets the user
 * confirm formatting. A background task started by the constructor fetches RaidGetStatus every
 * five seconds. It hands each result to the UI thread through the RaidProperties setter, which
 * rebuilds the DriveSlots collection and raises change notifications for every derived display
 * property. Popup blocks in ShowDialog and clears the polling flag once the dialog closes, so the
 * loop stops within one cycle. The Next button refetches status and moves through two steps: first
 * into the ready-to-format view, then closing the dialog with a Yes result.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using System.ComponentModel;
using System.Collections.ObjectModel;

using static Onboarder.RestInterface;

namespace Onboarder
{
    /// <summary>
    /// Interaction logic for RaidCheckDialog.xaml
    /// </summary>
    public partial class RaidCheckDialog : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// raidSlotCount sets how many DriveSlot entries each status update builds. RaidProperties
        /// is assigned before _DriveSlotCount, so this first assignment builds its slot list with a
        /// count of zero, and the first poll fills the slots.
        /// </summary>
        public RaidCheckDialog(WDOrionAPI.Serializable.RaidDrivesStatus raidProperties, int raidSlotCount)
        {
            // Initialize properties
            this.RaidProperties = raidProperties;
            _DriveSlotCount = raidSlotCount;
            // The dialog starts in the status view; only OnNextButtonClick switches it to the
            // format confirmation view.
            _IsReadyToFormat = false;

            InitializeComponent();

            // Modally popup
            this.Owner = Application.Current.MainWindow;
            // CenterOwner positions the dialog over the main window assigned as Owner on the line
            // above.
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Databind to this object
            this.DataContext = this;

            //Let the window be movable by dragging the window frame
            this.MouseLeftButtonDown += new MouseButtonEventHandler(MessageBoxOkCancel_MouseLeftButtonDown);

            // Start polling thread for checking raid drives status
            this.IsPollingRaidDrivesStatus = true;
            // The task runs on a thread-pool thread; the flag must already be true, because the
            // loop exits at once when it is false.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    PollRaidDrivesStatusTask();
                });
        }

        public MessageBoxResult Popup()
        {
            // Blocks until a button handler sets DialogResult and closes the window; a true result
            // only comes from the second Next click.
            bool isOk = this.ShowDialog().Value;

            // Stop thread
            this.IsPollingRaidDrivesStatus = false;

            // Owner is null when the application had no main window at construction.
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

        /// <summary>
        /// View model for one slot image. It raises no change notifications, so updates come from
        /// replacing the whole contents of DriveSlots rather than changing Status in place.
        /// </summary>
        public class DriveSlot : DependencyObject
        {
            public DriveSlot(RestInterface.eRaidSlotStatus status, string slotNumber)
            {
                _Status = status;
                _SlotNumber = slotNumber;
            }

            eRaidSlotStatus _Status;
            public eRaidSlotStatus Status
            {
                get
                {
                    return _Status;
                }
                set
                {
                    _Status = value;
                }
            }

            public string DriveSlotImagePath
            {
                get
                {
                    // Busy also maps to the blank image, but IsDriveSlotImageShown hides that
                    // image while the spinner shows; any status not listed falls to default and
                    // shows the blank image too.
                    switch (this.Status)
                    {
                        default:
                        case eRaidSlotStatus.Empty:
                            return "/Onboarder;component/Resources/Images/setupcomplete_blank.png";
                        case eRaidSlotStatus.Busy:
                            return "/Onboarder;component/Resources/Images/setupcomplete_blank.png";
                        case eRaidSlotStatus.GoodDrive:
                            return "/Onboarder;component/Resources/Images/setupcomplete.png";
                        case eRaidSlotStatus.BadDrive:
                            return "/Onboarder;component/Resources/Images/failed.png";
                    }
                }
            }

            string _SlotNumber;
            public string SlotNumber { get { return _SlotNumber; } }

            public bool IsDriveSlotImageShown { get { return this.Status != eRaidSlotStatus.Busy; } }
            public bool IsSpinnerShown { get { return this.Status == eRaidSlotStatus.Busy; } }
        };

        WDOrionAPI.Serializable.RaidDrivesStatus _RaidProperties;
        public WDOrionAPI.Serializable.RaidDrivesStatus RaidProperties
        {
            get
            {
                return _RaidProperties;
            }
            set
            {
                _RaidProperties = value;

                try
                {
                    // DriveSlotStatus is asked for one entry per slot, and the loop indexes the
                    // result directly. A shorter list or a null snapshot throws; the exception is
                    // logged, and the slots added before it stay in place.
                    List<eRaidSlotStatus> slotStatus = _RaidProperties.DriveSlotStatus(_DriveSlotCount);
                    // The collection is cleared and refilled, so bound views see a reset followed
                    // by adds. Slot numbers are one-based: index 0 becomes "1".
                    _DriveSlots.Clear();
                    for (int i = 0; i < _DriveSlotCount; ++i)
                    {
                        _DriveSlots.Add(new DriveSlot(slotStatus[i], (i + 1).ToString()));
                    }
                }
                catch (Exception e)
                {
                    App.Logger.Log("RaidCheckDialog.DriveSlots.get", "Threw an exception", e);
                }

                // Every computed property below reads _RaidProperties, so each name is raised here
                // for bindings to reread it; a new derived property needs its name added to this
                // list.
                this.OnPropertyChanged("IconImageSource");
                this.OnPropertyChanged("MainTitle");
                this.OnPropertyChanged("Message_Text");
                this.OnPropertyChanged("Message_Text2");
                this.OnPropertyChanged("MaxWidthOfMessage");
                this.OnPropertyChanged("IsNotReadyToFormat");
                this.OnPropertyChanged("IsIncorrectDriveOrder");
                this.OnPropertyChanged("NextButtonText");
                this.OnPropertyChanged("IsNextButtonEnabled");
                this.OnPropertyChanged("RaidProperties");
                this.OnPropertyChanged("DriveSlots");

                this.OnPropertyChanged("IsNasBusyDetectingDrives");
            }
        }
        /// <summary>
        /// The collection is created once and never replaced, so bindings to DriveSlots keep the
        /// same instance and only its contents change.
        /// </summary>
        ObservableCollection<DriveSlot> _DriveSlots = new ObservableCollection<DriveSlot>();
        public ObservableCollection<DriveSlot> DriveSlots { get { return _DriveSlots; } }

        public bool IsNasBusyDetectingDrives
        {
            get
            {
                eRaidStatus status = _RaidProperties.Status();
                // The device counts as still detecting when it reports no drives at all, an
                // overall Busy status, or any busy drive location; IsNextButtonEnabled also uses
                // this to disable Next.
                return _RaidProperties.Drives.Count == 0 || status == eRaidStatus.Busy || _RaidProperties.BusyDriveLocation.Count > 0;
            }
        }

        public string IconImageSource
        {
            get
            {
                // The ready-to-format view takes priority over incorrect drive order, and
                // MainTitle follows the same priority; otherwise the insert-drive image is shown.
                if (this.IsReadyToFormat)
                    return "/Onboarder;component/Resources/Images/Broom.png";
                else if (this.IsIncorrectDriveOrder)
                    return "/Onboarder;component/Resources/Images/alert.png";
                else
                    return "/Onboarder;component/Resources/Images/InsertHardDrive.png";
            }
        }

        public string MainTitle
        {
            get
            {
                if (this.IsReadyToFormat)
                    return LormeVia.LocaleMgr.Instance.LookupString("RAID_LETS_FORMAT", "Default");
                else if (this.IsIncorrectDriveOrder)
                    return LormeVia.LocaleMgr.Instance.LookupString("RAID_INCORRECT_ORDER_HEADING", "Default");
                else
                    return LormeVia.LocaleMgr.Instance.LookupString("RAID_INSERT_DRIVE", "Default");
            }
        }

        public string Message_Text
        {
            get
            {
                if (this.IsReadyToFormat)
                    return LormeVia.LocaleMgr.Instance.LookupString("RAID_LETS_FORMAT_DESC", "Default");

                eRaidStatus status = _RaidProperties.Status();
                // Ok, NoDrives, Busy and ReadyToFormat share the no-drives message. Statuses not
                // listed, such as Formatting, fall to default and show the formatting-error text.
                switch (status)
                {
                    case eRaidStatus.Ok:
                    case eRaidStatus.NoDrives:
                    case eRaidStatus.Busy:
                    case eRaidStatus.ReadyToFormat:
                        return LormeVia.LocaleMgr.Instance.LookupString("RAID_NO_DRIVES", "Default");

                    case eRaidStatus.IncorrectOrder:
                        return LormeVia.LocaleMgr.Instance.LookupString("RAID_INCORRECT_DRIVES_ORDER", "Default");

                    case eRaidStatus.UnsupportedDrive:
                        return LormeVia.LocaleMgr.Instance.LookupString("RAID_RESTRICTED_DRIVES_FOUND", "Default");

                    default:
                    case eRaidStatus.Fail:
                        return LormeVia.LocaleMgr.Instance.LookupString("RAID_FORMATTING_ERROR_HEADING", "Default");
                }
            }
        }

        public string Message_Text2
        {
            get
            {
                eRaidStatus status = _RaidProperties.Status();
                // The second line of text is only filled in for NoDrives; every other status
                // returns an empty string.
                if (status != eRaidStatus.NoDrives)
                    return "";
                else
                    return LormeVia.LocaleMgr.Instance.LookupString("RAID_NO_DRIVES_DESC2", "Default");
            }
        }

        public int MaxWidthOfMessage
        {
            get
            {
                // The format description gets a 400-wide message area, against 300 in the status
                // view.
                if (this.IsReadyToFormat)
                    return 400;
                else
                    return 300;
            }
        }

        bool _IsReadyToFormat;
        public bool IsReadyToFormat
        {
            get
            {
                return _IsReadyToFormat;
            }
            set
            {
                _IsReadyToFormat = value;

                // Raises the names whose getters branch on IsReadyToFormat. IsIncorrectDriveOrder
                // and IsNextButtonEnabled are left out because they depend only on the status
                // snapshot.
                this.OnPropertyChanged("IsReadyToFormat");
                this.OnPropertyChanged("IconImageSource");
                this.OnPropertyChanged("MainTitle");
                this.OnPropertyChanged("Message_Text");
                this.OnPropertyChanged("Message_Text2");
                this.OnPropertyChanged("MaxWidthOfMessage");
                this.OnPropertyChanged("IsNotReadyToFormat");
                this.OnPropertyChanged("NextButtonText");
            }
        }

        public bool IsNotReadyToFormat
        {
            get
            {
                return !this.IsReadyToFormat;
            }
        }

        public bool IsIncorrectDriveOrder
        {
            get
            {
                eRaidStatus status = _RaidProperties.Status();
                return (status == eRaidStatus.IncorrectOrder);
            }
        }

        public String DriveSlotsImage
        {
            get
            {
                // The path is read from the shared device model on each access, and no setter here
                // raises a change for it.
                return App.SharedData.DeviceModel.RaidSlotsImagePath;
            }
        }

        public string NextButtonText
        {
            get
            {
                if (this.IsReadyToFormat)
                    return LormeVia.LocaleMgr.Instance.LookupString("FORMAT", "Default");
                else
                    return LormeVia.LocaleMgr.Instance.LookupString("NEXT_btn", "Default");
            }
        }

        public bool IsNextButtonEnabled
        {
            get
            {
                eRaidStatus status = _RaidProperties.Status();
                // Next is disabled while drives are being detected, on Fail, and on
                // IncorrectOrder. For example, status Ok with one busy drive location still
                // disables it.
                return !this.IsNasBusyDetectingDrives && status != eRaidStatus.Fail && status != eRaidStatus.IncorrectOrder;
            }
        }

        //The loaded event for the main window
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void MessageBoxOkCancel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets the window be moved by holding the left button anywhere on it.
            this.DragMove();
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void OnNextButtonClick(object sender, RoutedEventArgs e)
        {
            // Check status before proceeding since drive status may have changed
            this.Cursor = Cursors.Wait;
            // The status is fetched synchronously on the UI thread, so the window blocks until the
            // call returns; the wait cursor covers that time. The setter then rebuilds the slots
            // from the fresh result.
            this.RaidProperties = App.SharedData.REST.RaidGetStatus();
            this.Cursor = Cursors.Arrow;

            eRaidStatus status = _RaidProperties.Status();
            // Ok, ReadyToFormat and Fail advance: the first click shows the format view, and a
            // second click while that view is shown closes with DialogResult true. The other
            // listed statuses return to the status view, and any unlisted status leaves the view
            // unchanged.
            switch (status)
            {
                case eRaidStatus.Ok:
                case eRaidStatus.ReadyToFormat:
                case eRaidStatus.Fail:
                    if (this.IsReadyToFormat)
                    {
                        this.DialogResult = true;
                        this.Close();
                    }
                    else
                        this.IsReadyToFormat = true;

                    break;

                case eRaidStatus.NoDrives:
                case eRaidStatus.Busy:
                case eRaidStatus.IncorrectOrder:
                case eRaidStatus.UnsupportedDrive:
                case eRaidStatus.Formatting:
                    this.IsReadyToFormat = false;
                    break;
            }
        }

        //Status Polling
        //--------------
        int _DriveSlotCount;
        /// <summary>
        /// The polling thread shares this flag and rechecks it once per five-second cycle.
        /// </summary>
        bool IsPollingRaidDrivesStatus { get; set; }
        private void PollRaidDrivesStatusTask()
        {
            try
            {
                while (this.IsPollingRaidDrivesStatus)
                {
                    // A null result is logged and skipped, and the dialog keeps showing the
                    // previous snapshot.
                    WDOrionAPI.Serializable.RaidDrivesStatus rds = App.SharedData.REST.RaidGetStatus();
                    if (rds == null)
                    {
                        App.Logger.Log("RaidCheckDialog::PollRaidDrivesStatusTask", "RaidDrivesStatus REST call returned NULL");
                    }
                    else
                    {
                        // Slot statuses are fetched here only for logging, one log line per slot
                        // each cycle.
                        var driveStatuses = rds.DriveSlotStatus(_DriveSlotCount);

                        foreach (var driveStatus in driveStatuses)
                        {
                            App.Logger.Log("RaidCheckDialog::PollRaidDrivesStatusTask", @"DriveSlotStatus: " + driveStatus.ToString());
                        }

                        eRaidStatus status = rds.Status();

                        // The setter must run on the UI thread, which owns DriveSlots and the
                        // bindings. BeginInvoke queues it at Send, the highest dispatcher
                        // priority, and the polling thread does not wait for it to run.
                        SimpleDelegate del = () =>
                        {
                            this.RaidProperties = rds;
                        };

                        // Invoke RaidProperties property
                        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, del);
                    }

                    // If the flag is cleared during this sleep, the loop exits without another
                    // fetch; if it is cleared during a fetch, one more update is still posted.
                    System.Threading.Thread.Sleep(5000);
                }
            }
            catch (System.Exception e)
            {
                // Any exception is logged and ends polling for the rest of the dialog's life.
                App.Logger.Log("RaidCheckDialog::PollRaidDrivesStatusTask", "Threw an exception", e);
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The handler is copied to a local before the null check, so a subscriber removed on
        /// another thread between the check and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
