using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Onboarder.Util;
using Onboarder.View;
using Onboarder.ViewModel;
using LormeVia;

namespace Onboarder
{
    /// <summary>
    /// Interaction logic for ApplicationMainWindow.xaml
    /// </summary>
    public partial class ApplicationMainWindow : Window
    { 
        private readonly WizardViewModel _WizardViewModel = null;
        /// <summary>
        /// This is static, so it is shared by every window in the process. Once it is set, the
        /// monitoring loop ends and the dialog is never raised again.
        /// </summary>
        private static bool _DisplayNoInternetConnectionDialogShown = false;

        // Properties

        public string DeviceName_Text
        {
            get
            {         
                return App.SharedData.DeviceModel.Name;
            }
        }

        public ApplicationMainWindow()
        {
            this.InitializeComponent();
            // FontFamily is inherited in WPF, so setting it on the window gives the localized font
            // to every child that does not set its own.
            this.FontFamily = LormeVia.LocaleMgr.Instance.Font;

            // The view model is built before DataContext is set, so bindings resolve against it.
            // The button handlers below also rely on it.
            _WizardViewModel = new WizardViewModel(App.SharedData.DeviceModel);
            this.DataContext = _WizardViewModel;

            App.Logger.Log("ApplicationMainWindow::ApplicationMainWindow()", "Main window created");
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Handle mouse left button down event on title bar.
            this.TitleBarGrid.MouseLeftButtonDown += TitleBar_MouseLeftButtonDown;
        }

        // This allows the window dragging by the title bar.
        private void TitleBar_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove throws unless the left mouse button is down. It is only reached from
            // MouseLeftButtonDown, so the button is pressed.
            this.DragMove();
        }

        protected void OnHelpButtonClicked(object sender, EventArgs e)
        {
            try
            {
                HelpDialog.Popup();
            }
            catch (Exception ex)
            {
                App.Logger.LogError("ApplicationMainWindow::OnHelpButtonClicked()", "", ex);
            }
        }

        protected void OnCancelButtonClicked(object sender, EventArgs e)
        {
            CloseApplication();
        }

        protected void OnBackButtonClicked(object sender, EventArgs e)
        {
            _WizardViewModel.OnBackButtonClicked();
        }

        protected void OnSkipButtonClicked(object sender, EventArgs e)
        {
            _WizardViewModel.OnSkipButtonClicked();
        }

        protected void OnNoThanksButtonClicked(object sender, EventArgs e)
        {
            // The application closes only when the view model reports that the process is
            // complete. Otherwise the wizard stays open.
            bool isProcessCompleted = _WizardViewModel.OnNoThanksButtonClicked();
            if (isProcessCompleted)
            {
                CloseApplication();
            }
        }

        protected void OnNextButtonClicked(object sender, EventArgs e)
        {
            bool isProcessCompleted = _WizardViewModel.OnNextButtonClicked();
            if (isProcessCompleted)
            {
                CloseApplication();
            }
        }

        protected void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Monitoring starts only after the window has loaded. The UI dispatcher is passed in
            // so the dialog can be shown on the UI thread.
            MonitorInternetConnection(System.Windows.Application.Current.Dispatcher);
        }

        /// <summary>
        /// Exit application.
        /// </summary>
        private void CloseApplication()
        {
            this.Close();
            // Shutdown ends the application even if other windows are still open or ShutdownMode
            // would keep it running.
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Monitors the Internet connection
        /// </summary>
        /// <param name="dispatcher">The Dispatcher from the UI thread.</param>
        private static void MonitorInternetConnection(Dispatcher dispatcher)
        {
            // Use a new Task to test the Internet connection
            Task.Factory.StartNew(() =>
            {
                // Use a task to avoid UI blocking for the delay. The delay between retries is needed to avoid 
                // making 100s of requests to the remote server and causing the IIS host to fail the request because
                // it expects a random connection attempt from the end user, not a procedure generated attempt.
                ExecuteMonitorInternetConnection(dispatcher);
            });
        }
        
        // This is where the real work of monitoring the Internet connection.
        private static void ExecuteMonitorInternetConnection(Dispatcher dispatcher)
        {
            // Event for displaying an error dialog
            SimpleDelegate showError = new SimpleDelegate(delegate()
            {
                // This runs through the dispatcher because the dialog is a WPF window and must be
                // created on the UI thread, not on the background task.
                NoInternetConnectionDialog.Popup();
            });

            // Retries allowed - this can't be zero
            int maxRetries = 5;

            // Consecutive failure count - the dialog is shown once this reaches maxRetries.
            int count = 0;

            // Loop
            while (_DisplayNoInternetConnectionDialogShown == false)
            {
                // Test the Internet connection - this does a HTTP request that requires a response. The request
                // targets a Microsoft test server for this specific purpose.
                bool success = TestInternetConnection();

                // Fail
                if (!success)
                {
                    // Increment fail counter
                    count++;

                    // Fails
                    App.Logger.Log("ApplicationMainWindow::ExecuteMonitorInternetConnection()", "Detected no Internet connection, count = " + count.ToString());
                }

                // Success - reset count
                else
                {
                    // Only consecutive failures count. One success resets the count, so 4
                    // failures, 1 success and then 4 more failures never reach 5.
                    if (count > 0)
                    {
                        App.Logger.Log("ApplicationMainWindow::ExecuteMonitorInternetConnection()", "Internet connection count reset, it was " + count.ToString());
                        // The reset is logged only when the count was nonzero, so a steady
                        // connection writes no log lines.
                        count = 0;
                    }
                }

                // Did it fail too many times?
                if (count >= maxRetries && _DisplayNoInternetConnectionDialogShown == false)
                {
                    // Display the no Internet connection message ONCE.
                    _DisplayNoInternetConnectionDialogShown = true;

                    // On the UI thread hande this
                    dispatcher.BeginInvoke(DispatcherPriority.Send, showError);
                }

                // Delay 
                // Using a fixed delay between attempts. 
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Each call can block for up to the 30000 ms timeout. With the 1000 ms sleep between
        /// attempts, five straight timeouts raise the dialog after about 5 × 31 s = 155 s. Five
        /// fast failures raise it after about 5 s.
        /// </summary>
        private static bool TestInternetConnection()
        {
            bool success = false;
            string uriString = "http://www.msftncsi.com/ncsi.txt";
            HttpStatusCode code = HttpStatusCode.Unused;
            HttpWebRequest webRequest = null;
            HttpWebResponse webResponse = null;

            try
            {
                Uri requestUri = new Uri(uriString);
                webRequest = (HttpWebRequest)WebRequest.Create(requestUri);

                // Shorter timeout. 
                webRequest.Timeout = 30000;

                // Response.    
                webResponse = (HttpWebResponse)webRequest.GetResponse();
                code = webResponse.StatusCode;

                // Only 200 OK counts as success. Error statuses make GetResponse throw a
                // WebException, which the catch below handles.
                if (code == HttpStatusCode.OK)
                {
                    success = true;
                }
            }
            catch (Exception ex)
            {
                // DNS failures, timeouts and error statuses are all logged here and reported as no
                // connection.
                App.Logger.LogError("ApplicationMainWindow::TestInternetConnection()", "HTTP request failed: " + uriString, ex);
            }
            finally
            {
                // Closing the response returns the connection to the pool. Unclosed responses
                // would use up the per-host connection limit and make later checks wait until they
                // time out.
                if (webResponse != null)
                {
                    webResponse.Close();
                }
            }

            return success;
        }        
    }
}
