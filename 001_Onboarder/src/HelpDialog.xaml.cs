/*
 * Shows a modal, draggable help window with version text and buttons that open device-model web
 * pages, the EULA and the privacy policy. Popup builds the window, centres it on the application's
 * main window, fills in the localized title and close-button text, and points DataContext at the
 * window itself so that data bindings resolve against its own properties such as Version_Text.
 * After the dialog closes, focus goes back to the owner. Each link handler passes a URL or file
 * path to App.LaunchProcess.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LormeVia;
using WDNetAnalyzer;
namespace Onboarder
{
    /// <summary>
    /// Interaction logic for HelpDialog.xaml
    /// </summary>
    public partial class HelpDialog : Window
    {
        public HelpDialog()
        {
            InitializeComponent();
            // Lets the user drag the whole borderless-style window by pressing the left mouse
            // button anywhere on it.
            MouseLeftButtonDown += OnMouseLeftButtonDown;
        }

        /////////////////////////////////////////////////////////////////////////
        /// properties 
        /////////////////////////////////////////////////////////////////////////
        public String Version_Text
        {
            get
            {
                // Builds, for example, the localized "VERSION" string plus a space plus
                // App.Version; it is re-read every time a binding evaluates it.
                return LocaleMgr.Instance.LookupString("VERSION") + " " +
                        App.Version;
            }
        }

        public String DiscoveryEngineVersion_Text
        {
            get
            {
                // Joins the localized label, a colon and the engine version reported by the shared
                // device-discovery object.
                return LocaleMgr.Instance.LookupString("DISCOVERY_ENGINE_VERSION") + ": " +
                        App.SharedData.DeviceDiscovery.DiscoveryEngineVersion;
            }
        }

        /////////////////////////////////////////////////////////////////////////
        /// public/protected/private methods 
        /////////////////////////////////////////////////////////////////////////
        public static MessageBoxResult Popup()
        {
            HelpDialog popup = new HelpDialog();
            popup.Owner = Application.Current.MainWindow;
            popup.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            popup._Title.Text = LocaleMgr.Instance.LookupString("HELP");
            popup._Close.Content = LocaleMgr.Instance.LookupString("CLOSE_btn");

            // Without this, bindings to Version_Text and DiscoveryEngineVersion_Text would have no
            // source.
            popup.DataContext = popup;

            // Blocks until the window closes; the nullable result is not used.
            _ = popup.ShowDialog();

            // MainWindow can be null, so the refocus is guarded.
            if (popup.Owner != null)
            {
                popup.Owner.Focus();
            }

            // Returns None no matter how the dialog was closed.
            return MessageBoxResult.None;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// MouseDown event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Close clicked event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Clicked(object sender, RoutedEventArgs e)
        {
            // This becomes ShowDialog's return value, which Popup ignores.
            DialogResult = true;
            Close();
        }

        private void OnlineLearningCenter_Clicked(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops the routed click from bubbling to parent elements.
            _ = App.LaunchProcess(App.SharedData.DeviceModel.OnlineLearningCenterURL);
            e.Handled = true;
        }

        private void UserManual_Clicked(object sender, RoutedEventArgs e)
        {
            _ = App.LaunchProcess(App.SharedData.DeviceModel.UserManualURL);
            e.Handled = true;
        }

        private void Support_Clicked(object sender, RoutedEventArgs e)
        {
            _ = App.LaunchProcess(App.SharedData.DeviceModel.WDSupportURL);
            e.Handled = true;
        }

        private void WDSoftware_Clicked(object sender, RoutedEventArgs e)
        {
            _ = App.LaunchProcess(App.SharedData.DeviceModel.WDSoftwareURL);
            e.Handled = true;
        }

        private void WDStore_Clicked(object sender, RoutedEventArgs e)
        {
            _ = App.LaunchProcess(App.SharedData.DeviceModel.WDStoreURL);
            e.Handled = true;
        }

        private void EULA_Clicked(object sender, RoutedEventArgs e)
        {
            // Unlike the other links, this opens a path supplied by App rather than a URL from the
            // device model.
            _ = App.LaunchProcess(App.EULAFileAsHTML);
            e.Handled = true;
        }

        private void PrivacyPolicy_Clicked(object sender, RoutedEventArgs e)
        {
            _ = App.LaunchProcess(App.SharedData.DeviceModel.PrivacyPolicyURL);
            e.Handled = true;
        }
    }
}
