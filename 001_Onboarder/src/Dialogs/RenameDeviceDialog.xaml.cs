/*
 * Dialog that lets the user pick a new host name for a device, validates it, and hands it to a
 * DuplicateNameResolver that runs on a background task. The text box starts with the resolver's
 * original name. Typing only refreshes whether the Ok button is enabled, and validation messages
 * appear only after the first Ok click sets OkToValidate. A valid Ok click copies the name and the
 * shared device discovery into the resolver, sets IsRenaming, and runs Resolve off the UI thread.
 * RenameFinish then returns to the dispatcher and closes the dialog with a result that is false
 * only if the resolver timed out.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading.Tasks;

using WDNetAnalyzer.DeviceTests;

namespace Onboarder.Dialogs
{
	/// <summary>
    /// Interaction logic for RenameDeviceDialog.xaml
	/// </summary>
	public partial class RenameDeviceDialog : Window, INotifyPropertyChanged
	{
		#region Constructors
        public RenameDeviceDialog(DuplicateNameResolver resolver)
        {
            // The resolver must be assigned first, since every validation property and
            // RenameButtonIsEnabled dereference it.
            Resolver = resolver;
 
			InitializeComponent();

            // XAML bindings resolve against this window's own properties, so the change
            // notifications below drive what the view shows.
            this.DataContext = this;
            
            Description_TextBlock.Text = App.SharedData.DeviceModel.RenameYourDeviceDescription;
            Footnote_TextBlock.Text = App.SharedData.DeviceModel.RenameYourDeviceFootnote;

            // Starting from the current name with all text selected lets the user overwrite it
            // just by typing.
            DeviceName_TextBox.Text = Resolver.OriginalHostName;
            DeviceName_TextBox.SelectAll();
            DeviceName_TextBox.Focus();

            this.MouseLeftButtonDown += new MouseButtonEventHandler(MessageBoxOkCancel_MouseLeftButtonDown);
		}
		#endregion


        #region Events

        protected void Cancel_Click(object sender, RoutedEventArgs eventArgs)
		{
            DialogResult = false;
            Close();
		}

        protected void Ok_Click(object sender, RoutedEventArgs eventArgs)
        {
            // Until this is set, IsErrorTextShown stays false, so no error appears while the user
            // is still typing; the two notifications make the bound error area re-read the checks
            // now.
            OkToValidate = true;
            OnPropertyChanged("IsErrorTextShown");
            OnPropertyChanged("Error_Text");

            // Only duplicate and invalid names block the rename; the dash and digit cases need no
            // separate test because the host name pattern already rejects a name starting with
            // anything but a letter or ending with a dash.
            if (false == IsErrorTextShown)
            {
                // Disabling Ok keeps a second click from starting another resolve while one is
                // running.
                this._Ok.IsEnabled = false;

                Resolver.SuggestedHostName = DeviceName_TextBox.Text;
                Resolver.DeviceDiscovery = Onboarder.App.SharedData.DeviceDiscovery;
                IsRenaming = true;

                // Resolve runs on a pool thread so the dialog stays responsive; the continuation
                // runs once the task ends, whether Resolve completed or threw.
                var t = Task.Factory.StartNew(() => Resolver.Resolve());
                t.ContinueWith(w => { RenameFinish(); });
            }
        }
		#endregion

        /// <summary>
        /// Called from the continuation on a background thread, so it posts the closing work to the
        /// UI dispatcher at Send, the highest priority.
        /// </summary>
        protected void RenameFinish()
        {
            SimpleDelegate renameFinishCallBack = new SimpleDelegate(() =>
                {
                    // The user may have cancelled while resolving; in that case there is nothing
                    // left to close or report.
                    if (IsClosed == false)
                    {
                        // True unless the resolver reported a timeout.
                        DialogResult = !Resolver.TimedOut;
                        Close();
                    }
                });

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, renameFinishCallBack);
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        protected DuplicateNameResolver Resolver { get; set; }

        /// <summary>
        /// Raises both names so controls bound to the flag or to its inverse update together.
        /// </summary>
        public bool IsRenaming
        {
            get { return isRenaming; }
            set
            {
                isRenaming = value;
                OnPropertyChanged("IsRenaming");
                OnPropertyChanged("IsNotRenaming");
            }
        }
        public bool IsNotRenaming { get { return !IsRenaming; } }
        
        private bool isRenaming = false;

        public bool IsDuplicateName
        {
            get { return Resolver.IsDuplicateName(DeviceName_TextBox.Text); }
        }

        public bool IsInvalidHostName
        {
            get { return !IsValidHostName(DeviceName_TextBox.Text); }
        }


        public bool DoesHostnameStartsOrEndWithDash
        {
            get { return StartsOrEndWithDash(DeviceName_TextBox.Text); }
        }

        public bool DoesHostnameStartsWithANumber
        {
            get { return StartsWithANumber(DeviceName_TextBox.Text); }
        }

        /// <summary>
        /// Picks one message, checked from most to least specific, so a name failing several checks
        /// gets the first match. Example: "9box", if not a duplicate and without a dash, gets the
        /// number message even though it is also an invalid host name; "a" matches the pattern but
        /// is too short, so it gets the generic message. Empty when every check passes.
        /// </summary>
        public string Error_Text
        {
            get 
            {
                string errorText = string.Empty;

                if (IsDuplicateName == true)
                {
                    errorText = LormeVia.LocaleMgr.Instance.LookupString("RENAME_DEVICE_ALREADY_IN_USE_ERROR");
                }
                else if (DoesHostnameStartsOrEndWithDash == true)
                {
                    errorText = LormeVia.LocaleMgr.Instance.LookupString("RENAME_DEVICE_HYPHEN_ERROR");
                }
                else if (DoesHostnameStartsWithANumber == true)
                {
                    errorText = LormeVia.LocaleMgr.Instance.LookupString("RENAME_DEVICE_NUMBER_ERROR");
                }
                else if (IsInvalidHostName == true)
                {
                    errorText = LormeVia.LocaleMgr.Instance.LookupString("RENAME_DEVICE_ERROR");
                }
                
                return errorText;
            }
        }

        public bool OkToValidate { get; set; }

        public bool IsErrorTextShown
        {
            get { return (OkToValidate && (IsDuplicateName || IsInvalidHostName)); }
        }

        /// <summary>
        /// Enabled only when the text differs from the original name ignoring case: with original
        /// "MyBox", typing "mybox" makes Compare return 0 and keeps the button disabled.
        /// </summary>
        public bool RenameButtonIsEnabled
        {
            get
            {
                // Passed as the ignoreCase argument of string.Compare.
                bool bComparisonType = true;
                return (0 != string.Compare(DeviceName_TextBox.Text, Resolver.OriginalHostName, bComparisonType));
            }
        }

        protected bool IsClosed { get; set; }

        /// <summary>
        /// Accepts one or more dot-separated labels, each starting with a letter and ending with a
        /// letter or digit, with letters, digits and dashes between, and limits the whole name to 2
        /// to 15 characters. Example: "nas-01" passes, "nas-" fails on its last character and "a"
        /// fails on length.
        /// </summary>
        protected static bool IsValidHostName(string deviceName)
        {
            // MSDN of Regex class :: http://msdn.microsoft.com/en-us/library/az24scfc(v=vs.80).aspx
            var regex = new System.Text.RegularExpressions.Regex(@"^(([a-zA-Z]|[a-zA-Z][a-zA-Z0-9\-]*[a-zA-Z0-9])\.)*([A-Za-z]|[A-Za-z][A-Za-z0-9\-]*[A-Za-z0-9])$");
            var isValid = (regex.IsMatch(deviceName) && (2 <= deviceName.Length) && (15 >= deviceName.Length));
            return isValid;
        }

        /// <summary>
        /// The pattern checks the first character and EndsWith the last, so "-nas" and "nas-" both
        /// return true.
        /// </summary>
        protected static bool StartsOrEndWithDash(string deviceName)
        {
            System.Text.RegularExpressions.Match m;
            System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex(@"^[-]");

            m = rgx.Match(deviceName);

            var b = (m.Success || deviceName.EndsWith("-"));

            return b;
        }

        protected static bool StartsWithANumber(string deviceName)
        {
            System.Text.RegularExpressions.Match m;
            System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex(@"^\d");

            m = rgx.Match(deviceName);

            return m.Success;
        }

		#region Control Events
        /// <summary>
        /// Only the Ok button's enabled state follows typing; the error text is refreshed on Ok
        /// clicks.
        /// </summary>
        private void DeviceName_TextBox_TextChanged(object sender, TextChangedEventArgs eventArgs)
        {
            OnPropertyChanged("RenameButtonIsEnabled");
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Read by RenameFinish so it skips closing a window that is already gone.
            IsClosed = true;
		}

		/// <summary>
		/// Pressing the left mouse button anywhere on the window starts a drag that moves it.
		/// </summary>
		private void MessageBoxOkCancel_MouseLeftButtonDown(object sender, MouseButtonEventArgs eventArgs)
		{
			DragMove();
		}
		#endregion
    }
}
