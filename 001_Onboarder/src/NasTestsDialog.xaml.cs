/*
 * Runs a fixed set of NAS device tests on a background worker, animates a progress bar, and lists
 * failed tests with an optional "Fix it" button. Popup creates the dialog and calls BuildTestList,
 * which attaches the test event handlers, enables tests and maps each enabled test to a TestItem.
 * It then shows the dialog. Window_Loaded starts the worker, which fills in the device details,
 * executes the tests, may launch performance tests and closes the dialog when nothing failed. Pass
 * and failure events advance the bar through ReportProgress, and failures are queued onto the UI
 * thread's FailedTests list. A device renamed by a fix-it is reselected when failures remain after
 * the fix or when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Onboarder.Dialogs;
using Onboarder.Utilities;
using LormeVia;
using WDNetAnalyzer.DeviceTests;
using WDNetAnalyzer.Exceptions;
using WDNetAnalyzer.Interop;
using TalbeDex;
using WDUtilities;
using DiagTest = WDNetAnalyzer.DeviceTests.ITest;


namespace Onboarder
{
    /// <summary>
    /// Runs the NAS tests against a device and lists the failed tests
    /// </summary>
    public partial class NasTestsDialog : Window, INotifyPropertyChanged
    {
        #region Data Members and Properties

        /// <summary>
        /// Device given to the constructor; it is passed to the worker as the RunWorkerAsync
        /// argument and read back in DoTests.
        /// </summary>
        private Device _Device;
        /// <summary>
        /// Starts true, so IsNotTesting and CanContinue report false until DoTests sets it to false
        /// at the end of its run.
        /// </summary>
        private bool _IsTesting = true;
        private bool _IsAnyTestFailed;
        private bool _IsBlockingTestFailed;
        /// <summary>
        /// Set only when a rename through the duplicate-name fix-it times out.
        /// </summary>
        private bool deviceHasGoneMissing;
        
        /// <summary>
        /// Set only by the Cancel button, before the dialog closes with a false result.
        /// </summary>
        public bool IsCanceled { get; set; }

        private Tests NasTests { get; set; }
        /// <summary>
        /// Keyed by test instance; only enabled tests added through AddTest get an entry, so
        /// failures of other tests are logged but never listed.
        /// </summary>
        private Dictionary<DiagTest, TestItem> TestItemMap { get; set; }
        /// <summary>
        /// Additions happen only through the UI dispatcher in TestFailed; removals happen in
        /// FixIt_Click.
        /// </summary>
        public ObservableCollection<TestItem> FailedTests { get; set; }

        /// <summary>
        /// Denominator of the percentage in IncrementProgressBar; computed in BuildTestList.
        /// </summary>
        public int ProgressBarMaximum { get; set; }
        public int ProgressBarValue { get; set; }

        /// <summary>
        /// Set in Window_Closed so CloseDialog ignores close requests that arrive after the window
        /// has closed.
        /// </summary>
        private bool IsClosed { get; set; }
        private BackgroundWorker TestsBackgroundWorker { get; set; }

        /// <summary>
        /// Set when the animation to a value of 100 or more finishes; CloseIfNoTestFailed waits on
        /// it.
        /// </summary>
        private bool IsProgressBarAnimationComplete { get; set; }

        /// <summary>
        /// The device as renamed by a fix-it action. It is reselected so that the
        /// rest of the application works with the renamed device.
        /// </summary>
        protected Device RenamedDevice { get; set; }

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Test prerequisites run inside this constructor through InitializeNasTests, before the
        /// device is stored and before the window is shown.
        /// </summary>
        public NasTestsDialog(Device device)
        {
            this.InitializeComponent();

            // main tests execution list
            List<DiagTest> testList = new List<DiagTest>
            {
                Tests.SystemInformationTest,
                Tests.FileCopyTest,
                Tests.EnumerateSharesTest,
                Tests.MapShareTest,
                Tests.WD2GoAccessTest,
                Tests.DuplicateNameTest,
                Tests.StreamDlnaVideoTest,
                Tests.Cleanup
            };

            this.InitializeNasTests(testList); 

            _Device = device;

            this.TestItemMap = new Dictionary<DiagTest, TestItem>();
            this.FailedTests = new ObservableCollection<TestItem>();
            // The bindings resolve against this dialog's own properties.
            this.DataContext = this;
            // A left-button press anywhere on the window drags it.
            this.MouseLeftButtonDown += MessageBoxOkCancel_MouseLeftButtonDown;
        }

        /// <summary>
        /// Fills the test settings from configuration and shared credentials; the device-specific
        /// values (IP, share path, host name, serial number) are set later in DoTests.
        /// </summary>
        private void InitializeNasTests(List<DiagTest> testList)
        {
            this.NasTests = new Tests(testList);

            this.NasTests.TestInformation.SampleVideoFilepath = AppConfig.SampleVideoFile;
            this.NasTests.TestInformation.TwonkyDlnaFolder1 = AppConfig.TwonkyDLNAFolder1;
            this.NasTests.TestInformation.TwonkyDlnaFolder2 = AppConfig.TwonkyDLNAFolder2;
            this.NasTests.TestInformation.AccessDlnaFolder1 = AppConfig.AccessDLNAFolder1;
            this.NasTests.TestInformation.AccessDlnaFolder2 = AppConfig.AccessDLNAFolder2;
            this.NasTests.TestInformation.SampleVideoTitle = AppConfig.SampleVideoTitle;
            this.NasTests.TestInformation.ScanXmlPath = App.LogFolder;

            this.NasTests.TestInformation.Logger = App.Logger;
            // Orion is only assigned when a REST interface already exists; otherwise it is left
            // unset here.
            if (App.SharedData.REST != null)
            {
                this.NasTests.TestInformation.Orion = App.SharedData.REST.Orion;
            }

            this.NasTests.TestInformation.AdminUserName = App.SharedData.NasAdminUsername;
            this.NasTests.TestInformation.Password = App.SharedData.NasAdminPassword;

            this.NasTests.TestInformation.MediaServerFinderTimeout = AppConfig.MediaServerFinderTimeout;
            this.NasTests.TestInformation.MediaServerIndexerTimeout = AppConfig.MediaServerIndexerTimeoutInSeconds;
            this.NasTests.TestInformation.ScanFileTimeout = AppConfig.ScanFileTimeoutInSeconds;
            this.NasTests.TestInformation.RenameDeviceTimeout = AppConfig.RenameTimeoutInSeconds;

            // Runs synchronously on the UI thread while the dialog is being constructed.
            this.NasTests.RunPrerequisites();  
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Shows the dialog modally and reports whether onboarding may go on: the result is true
        /// only when the dialog closed with a true result and no blocking test failed.
        /// </summary>
        public static bool Popup(Device device)
        {
            NasTestsDialog popup = new NasTestsDialog(device);
            popup.Owner = Application.Current.MainWindow;
            popup.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Must precede ShowDialog: Window_Loaded starts the tests, so the event handlers and
            // ProgressBarMaximum have to be in place first.
            popup.BuildTestList();
            bool dialogResult = popup.ShowDialog().Value;

            if (popup.Owner != null)
            {
                popup.Owner.Focus();
            }

            // Example: a dialog closed with true while the system information test (the only
            // blocking test) failed still yields false.
            return dialogResult && !popup.IsBlockingTestFailed;
        }

        #endregion  

        #region Properties

        public string MainBlurb_Text
        {
            get { return LocaleMgr.Instance.LookupString("DIAGNOSTICS_DESCRIPTION_HEADING", "Default"); }
        }

        /// <summary>
        /// Raises change notifications for IsNotTesting and CanContinue too, because both are
        /// derived from this value.
        /// </summary>
        public bool IsTesting
        {
            get { return _IsTesting; }
            set 
            { 
                _IsTesting = value;
                OnPropertyChanged("IsTesting");
                OnPropertyChanged("IsNotTesting");
                OnPropertyChanged("CanContinue");
            }
        }

        public bool IsNotTesting
        {
            get { return !_IsTesting && !DeviceHasGoneMissing; }
        }

        public bool IsAnyTestFailed
        {
            get { return _IsAnyTestFailed; }
            set 
            { 
                _IsAnyTestFailed = value;
                OnPropertyChanged("IsAnyTestFailed");
                OnPropertyChanged("DisplaySupport");
            }
        }

        public bool IsBlockingTestFailed
        {
            get { return _IsBlockingTestFailed; }
            set
            {
                _IsBlockingTestFailed = value;
                OnPropertyChanged("IsBlockingTestFailed");
                OnPropertyChanged("CanContinue");
            }
        }

        /// <summary>
        /// Setting it to true also ends the testing state and clears IsAnyTestFailed;
        /// DisplaySupport stays true through this flag. Setting it back to false restores neither.
        /// </summary>
        public bool DeviceHasGoneMissing
        {
            get { return deviceHasGoneMissing; }
            set
            {
                deviceHasGoneMissing = value;
                OnPropertyChanged("DeviceHasGoneMissing");
                OnPropertyChanged("DisplaySupport");

                if (value == true)
                {
                    this.IsTesting = false;
                    this.IsAnyTestFailed = false;
                }
            }
        }

        /// <summary>
        /// True only after testing has ended, no blocking test failed and the device is still
        /// present.
        /// </summary>
        public bool CanContinue
        {
            get { return this.IsNotTesting && !_IsBlockingTestFailed && !DeviceHasGoneMissing; }
        }

        /// <summary>
        /// Example: after a rename timeout, IsAnyTestFailed is cleared, but this stays true because
        /// the device has gone missing.
        /// </summary>
        public bool DisplaySupport
        {
            get { return this.IsAnyTestFailed || DeviceHasGoneMissing; }
        }

        #endregion  

        #region Event Handler(s)

        /// <summary>
        /// The worker is created only once the window has loaded; its ProgressChanged handler runs
        /// on the UI thread that called RunWorkerAsync.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.TestsBackgroundWorker = new BackgroundWorker();
            this.TestsBackgroundWorker.DoWork += DoTests;
            this.TestsBackgroundWorker.WorkerReportsProgress = true;
            this.TestsBackgroundWorker.ProgressChanged += Tests_ProgressChanged;
            this.TestsBackgroundWorker.RunWorkerAsync(_Device);
        }

        /// <summary>
        /// Applies any pending rename even when the dialog closes with failures still listed.
        /// </summary>
        private void Window_Closed(object sender, EventArgs eventArgs)
        {
            this.IsClosed = true;
            this.UpdateSelectedDevice();
        }

        private void MessageBoxOkCancel_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DragMove();
        }
        
        private void Support_Clicked(object sender, RoutedEventArgs e)
        {
            App.LaunchProcess(App.SharedData.DeviceModel.WDSupportURL);
            // Marks the click handled so it does not bubble further.
            e.Handled = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes with a false result, so Popup returns false.
            this.IsCanceled = true;
            this.CloseDialog(false);
        }

        private void Continue_Click(object sender, RoutedEventArgs e)
        {
            this.CloseDialog(true);
        }

        /// <summary>
        /// Handles the click event of a "Fix it" button by launching an appropriate dialog for
        /// the specified test failure. For example, the duplicate name test failure launches
        /// a dialog to rename the device.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="eventArgs">The event arguments.</param>
        private void FixIt_Click(object sender, RoutedEventArgs eventArgs)
        {
            // Only duplicate-name failures have a fix-it action here; clicks for other failures do
            // nothing. Any exception is logged and closes the dialog with a false result.
            try
            {
                Button button = sender as Button;
                // The button's DataContext is the TestItem of its row in FailedTests.
                TestItem testItem = button.DataContext as TestItem;
                if (testItem != null)
                {
                    if (testItem.TestFailure.Test is DuplicateNameTest)
                    {
                        DuplicateNameResolver resolver = testItem.TestFailure.Test.Resolver as DuplicateNameResolver;
                        RenameDeviceDialog renameDialog = new RenameDeviceDialog(resolver)
                                                          {
                                                              Owner = this,
                                                              WindowStartupLocation =
                                                                  WindowStartupLocation.CenterOwner
                                                          };
                        bool? renamed = renameDialog.ShowDialog();
                        // Only an explicit true result counts as a successful rename.
                        if (renamed.HasValue && renamed.Value)
                        {
                            // Kept until UpdateSelectedDevice applies it and resets it to null.
                            this.RenamedDevice = resolver.RenamedDevice;
                            testItem.ShowFixIt = false;
                            this.FailedTests.Remove(testItem);
                            // If other failures remain, the dialog stays open, so the rename is
                            // applied now. Otherwise the dialog closes with true and Window_Closed
                            // applies the rename.
                            this.IsAnyTestFailed = this.FailedTests.Count > 0;
                            if (this.IsAnyTestFailed)
                            {
                                this.UpdateSelectedDevice();
                            }
                            else
                            {
                                this.CloseIfNoTestFailed();
                            }
                        }
                        else if (resolver.TimedOut)
                        {
                            // on timeout waiting for device to come back for rename, device has
                            // likely gone missing off the network. 
                            this.DeviceHasGoneMissing = true;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // After the log entry the dialog closes with false, so Popup returns false.
                App.Logger.Log("FixIt_Click", "Error during resolving failed NAS test", exception);
                this.CloseDialog(false);
            }
        }     

        #endregion

        #region Methods

        /// <summary>
        /// Enables or disables each test from configuration and creates rows for the enabled ones.
        /// Only the system information test is blocking. WD2Go gets no row or flags here on
        /// first-generation models.
        /// </summary>
        private void BuildTestList()
        {
            // attach event handlers
            this.NasTests.TestStartingEvent += TestStarting;
            this.NasTests.TestPassedEvent += TestPassed;
            this.NasTests.TestFailedEvent += TestFailed;

            this.AddTest(Tests.SystemInformationTest, AppConfig.RunSystemInformationTest, AppConfig.ShowSystemInformationTestFailure,
                "System information test", "DIAGNOSTICS_NAS_VALIDATION_TEST2_DESC", true);
            this.AddTest(Tests.FileCopyTest, AppConfig.RunFileCopyingTest, AppConfig.ShowFileCopyingTestFailure,
                "File copy test", "DIAGNOSTICS_HTTP_TEST4_DESC", false);
            this.AddTest(Tests.EnumerateSharesTest, AppConfig.RunEnumerateSharesTest, AppConfig.ShowEnumerateSharesTestFailure,
                "Enumerate shared folders test","DIAGNOSTICS_SHAREACCESS_TEST5_DESC", false);
            this.AddTest(Tests.MapShareTest, AppConfig.RunMapShareTest, AppConfig.ShowMapShareTestFailure,
                "Map share test", "DIAGNOSTICS_FILECOPY_TEST6_DESC2", false);
            this.AddTest(Tests.StreamDlnaVideoTest, AppConfig.RunStreamDLNAVideoTest, AppConfig.ShowStreamDLNAVideoTestFailure,
                "Stream video test", "DIAGNOSTICS_DATASTREAM_TEST7_DESC", false);
            this.AddTest(Tests.DuplicateNameTest, AppConfig.RunDuplicateNameTest, AppConfig.ShowDuplicateNameTestFailure,
                "Duplicate name test", "UNIQUE_HOSTNAME_TEST_DESC", false);

            if (!App.SharedData.DeviceModel.IsFirstGeneration)  // first gen devices do not support WD2Go
            {
                this.AddTest(Tests.WD2GoAccessTest, AppConfig.RunWD2GoAccessTest, AppConfig.ShowWD2GoAccessTestFailure,
                    "WD2Go Access test", "WD2GO_REACHABILITY_TEST_DESC", false);
            }

            // Cleanup gets no TestItem and never appears in the failure list.
            Tests.Cleanup.IsEnabled = AppConfig.RunCleanUpTest;
            
            // the max value for the progressbar is number of tests, plus the clean-up when it runs
            this.ProgressBarMaximum = this.TestItemMap.Count + (Tests.Cleanup.IsEnabled ? 1 : 0);
        }

        /// <summary>
        /// The enabled and show-if-failed flags are set on the test even when it is disabled. A row
        /// is created only for an enabled test, and adding the same test again replaces its row.
        /// </summary>
        private void AddTest(DiagTest test, bool enabled, bool showIfFailed, string testName, String localeKey, bool isBlocking)
        {
            test.IsEnabled = enabled;
            test.IsShowIfFailed = showIfFailed;

            if (test.IsEnabled)
            {
                string testStatus = LocaleMgr.Instance.LookupString(localeKey, "Default");
                TestItem testItem = new TestItem(testName, testStatus, isBlocking);
                this.TestItemMap[test] = testItem;
            }
        }

        //
        // TestStarting event handler.
        //
        private void TestStarting(DiagTest test)
        {
        }

        //
        // TestPassed event handler.
        //
        private void TestPassed(DiagTest test)
        {
            // Each pass advances the bar one step; TestStarting does nothing.
            this.IncrementProgressBar();
        }

        /// <summary>
        /// Increments the progress bar and reports its new value to the background worker.
        /// </summary>
        protected void IncrementProgressBar()
        {
            // Called for every pass and every failure, so the bar reaches its maximum once each
            // counted test has reported.
            this.ProgressBarValue += 1;
            // progress value is incremented by half test so that only full tests pass ('1' out of '1')
            // will increase the progress bar to anything over 50% 
            Int32 progress = ((this.ProgressBarValue * 100) + 50) / this.ProgressBarMaximum; 
            // Passes the percentage to Tests_ProgressChanged on the UI thread; this works because
            // Window_Loaded enabled WorkerReportsProgress.
            this.TestsBackgroundWorker.ReportProgress(progress);
        }

        //
        // TestFailed event handler.
        //
        private void TestFailed(ITestFailure testFailure)
        {
            // Captured by the delegate; TryGetValue assigns it before the delegate is queued, so
            // the UI thread adds the completed row.
            TestItem testItem = null;
            SimpleDelegate updateUserControl = delegate
            {
                this.FailedTests.Add(testItem);
            };

            // A failure advances the bar just like a pass, so the maximum is still reached.
            this.IncrementProgressBar();

            string name = string.Empty;
            // Tests without a row, such as Cleanup or a disabled test, are only logged, with an
            // empty name.
            if (this.TestItemMap.TryGetValue(testFailure.Test, out testItem) && testItem != null)
            {
                name = testItem.Name;
                testItem.TestFailure = testFailure;
                // The fix-it button appears only when the failed test has a resolver.
                testItem.ShowFixIt = testFailure.Test.Resolver != null;
                if (testItem.IsBlockingTest)
                {
                    this.IsBlockingTestFailed = true;
                }

                if (testFailure.Test.IsShowIfFailed)
                {
                    // Queued to the UI thread because FailedTests is bound there; failures set not
                    // to show are recorded on the row but never listed.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, updateUserControl);
                }
            }

            // Every failure is logged, whether or not it is shown.
            App.Logger.LogError("NasTestsDialog::TestFailed", name, testFailure.Exception);
        }

        //
        //  Runs the NAS tests against the device on the background worker thread.
        //
        private void DoTests(object sender, DoWorkEventArgs eventArgs)
        {
            // The argument is _Device, from RunWorkerAsync.
            Device device = (eventArgs.Argument as Device);

            try
            {
                this.NasTests.TestInformation.IpAddress = device.IP;
                string publicShare = AppConfig.PublicFolderPath;
                // Builds a UNC path of the form \\<device IP>\<public folder path>.
                this.NasTests.TestInformation.PublicShareDirectory = @"\\" + device.IP + @"\" + publicShare;
                this.NasTests.TestInformation.HostName = device.FriendlyName;
                this.NasTests.TestInformation.SerialNumber = device.SerialNumber;

                // Runs the tests synchronously on the worker thread. Exceptions are caught so the
                // performance launch, failure count and close check below still run.
                this.NasTests.Execute();
            }
            catch (Exception e)
            {
                App.Logger.LogError("NasTestsDialog::DoTests", "NAS tests threw exception", e);
            }

            // run performance tests if all necessary tests passed
            this.LaunchPerformanceTests(device.IP);

            // having failed tests at any point show the support panel; counted on the UI thread,
            // after the failures queued there
            Application.Current.Dispatcher.Invoke(() => this.IsAnyTestFailed = FailedTests.Count > 0);

            // close dialog if tests complete without error
            this.CloseIfNoTestFailed();

            // Cleared last, so when failures keep the dialog open the controls bound to
            // IsNotTesting and CanContinue become enabled.
            this.IsTesting = false;
        }

        //
        // Event handler for ProgressChanged in the backgroundWorker. It runs on the UI thread and animates
        // the progress bar to the reported value.
        //
        private void Tests_ProgressChanged(object sender, ProgressChangedEventArgs eventArgs)
        {
            // Each report animates the bar from its current value to the new percentage over 500
            // ms.
            Duration animationDuration = new Duration(TimeSpan.FromMilliseconds(500));
            var animation = new DoubleAnimation(eventArgs.ProgressPercentage, animationDuration);
            // Only the final report (at least 100) hooks the completion handler, which releases
            // the wait in CloseIfNoTestFailed.
            if (eventArgs.ProgressPercentage >= 100)
            {
                animation.Completed += animation_Completed;
            }

            this.progressBar.BeginAnimation(ProgressBar.ValueProperty, animation);
        }

        private void animation_Completed(object sender, EventArgs eventArgs)
        {
            this.IsProgressBarAnimationComplete = true;
        }

        //
        //  Check for test failure, otherwise close the dialog and return to calling process.
        //
        private void CloseIfNoTestFailed()
        {
            // The failure check runs on the UI thread when the queued delegate executes, not when
            // it is created.
            SimpleDelegate close = delegate
            {
                if (!this.IsAnyTestFailed)
                {
                    this.CloseDialog(true);
                }
            };

            // block until the progress bar animation is complete; animation block is required to visually show the
            // 100% completion of the progress bar
            while (!this.IsProgressBarAnimationComplete)
            {
                // Polls every 100 ms until the bar has finished animating to its final value, so
                // the full bar is visible before the dialog closes.
                Thread.Sleep(100);
            }

            // CloseDialog ignores the request if the window has already closed.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, close);
        }

        private void CloseDialog(bool dialogResult)
        {
            // Prevents a second close, such as a queued close arriving after Cancel, from setting
            // DialogResult on a closed window.
            if (!this.IsClosed)
            {
                this.DialogResult = dialogResult;
                this.Close();
            }
        }

        //
        // Launch diskspeed tests
        //
        private void LaunchPerformanceTests(string deviceIpAddress)
        {
            // Skipped when disabled in configuration or when a blocking test failed.
            if (AppConfig.RunPerformanceTests && !this.IsBlockingTestFailed)
            {
                // A new process starts only when none is recorded or the previous one has exited;
                // a process that is still running is left alone.
                if (App.SharedData.PerformanceTestsProcess == null ||
                    App.SharedData.PerformanceTestsProcess.HasExited)
                {
                    if (App.SharedData.PerformanceTestsProcess != null)
                    {
                        // dispose of previously finished process
                        App.SharedData.PerformanceTestsProcess.Dispose();
                    }

                    App.Logger.Log("NasTestsDialog.LaunchPerformanceTests", "Launching NasPerformanceTests.exe");
                    try
                    {
                        // the argument is the device IP
                        string diskSpeedExe = Path.Combine(App.AppFolderPath, "NasPerformanceTests.exe");
                        // The device IP is the only command-line argument; output is redirected
                        // and no window is created.
                        ProcessStartInfo procInfo = new ProcessStartInfo(diskSpeedExe, deviceIpAddress);
                        procInfo.RedirectStandardOutput = true;
                        procInfo.UseShellExecute = false;
                        procInfo.CreateNoWindow = true;
                        // Stored in shared data so the next call can check whether it has exited.
                        App.SharedData.PerformanceTestsProcess = App.LaunchProcess(procInfo);
                    }
                    catch (Exception exception)
                    {
                        // A launch error is only logged; the dialog flow continues.
                        App.Logger.LogError("NasTestsDialog.LaunchPerformanceTests", "Error launching NasPerformanceTests.exe", exception);
                    }
                }
            }
        }

        /// <summary>
        /// If the device was renamed, it is selected again in the device discovery results and,
        /// when its address changed, the REST interface is recreated for it.
        /// </summary>
        protected void UpdateSelectedDevice()
        {
            // Does nothing unless a fix-it rename is pending.
            if (this.RenamedDevice != null)
            {
                // The IP is compared before reselecting; the REST interface is rebuilt only when
                // the renamed device has a different IP.
                bool changedDevice = App.SharedData.DeviceDiscoverySubscription.Results.CurrentDevice.IP != this.RenamedDevice.IP;
                App.SharedData.DeviceDiscoverySubscription.Results.SelectDevice(this.RenamedDevice);
                if (changedDevice)
                {
                    if (App.SharedData.REST != null && App.SharedData.REST.Orion != null)
                    {
                        // The old Orion instance is disposed before the REST interface is
                        // replaced.
                        App.SharedData.REST.Orion.Dispose();
                    }

                    App.SharedData.REST = new RestInterface(this.RenamedDevice.IP, App.Logger, App.GetRestCallTimeOut());
                    // Logs in to the new address with the stored admin credentials.
                    App.SharedData.REST.LoginToDevice(App.SharedData.NasAdminUsername, App.SharedData.NasAdminPassword);
                }

                // Cleared so a later call, such as from Window_Closed after FixIt_Click, does not
                // apply the rename again.
                this.RenamedDevice = null;
            }
        }

        #endregion

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot cause a null call.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
