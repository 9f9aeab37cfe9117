/*
 * A modal WPF dialog where the user picks a device account from a combo box and, if that account
 * has a password, enters it; the credentials are checked with the device before the dialog closes
 * with OK. The window is its own DataContext, so the XAML reads the public properties and is
 * refreshed through PropertyChanged. Two parallel lists drive it: display names, which may start
 * with a localized placeholder entry, and per-user password flags, which never include that entry;
 * index arithmetic keeps the two aligned. A clear TextBox and a masked PasswordBox share one
 * password value, and the selection plus password validity decide whether OK is enabled. Callers
 * construct the dialog, call Popup, then read DeviceUsername, DeviceUserID and DevicePassword.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Onboarder {

    public partial class DevicePasswordDialog : System.Windows.Window, System.ComponentModel.INotifyPropertyChanged {

        private string _TitleText = "";
        private string _MessageText = "";

        /// <summary>
        /// Holds the display string of the chosen entry, which may be the placeholder text. Index
        /// lookups go by name and IndexOf returns the first match, so duplicate user names resolve
        /// to the first one.
        /// </summary>
        private string _SelectedUser = string.Empty;
        /// <summary>
        /// User names in userInfoList order. When _ShowSelectAUserInList is true, the localized
        /// placeholder is inserted at index 0.
        /// </summary>
        private List<string> _AvailableUsers;
        /// <summary>
        /// One flag per user in userInfoList order, never including the placeholder, so its indexes
        /// are one lower than those of _AvailableUsers when the placeholder is shown.
        /// </summary>
        private List<bool> _HasPasswords;

        private string _PasswordText = string.Empty;
        private string _HiddenText = string.Empty;
        private string _Error_Text = string.Empty;

        private bool _IsShowPasswordChecked = false;
        private int _MinimumPasswordLength;
        private int _MaximumPasswordLength;
        private bool _IsPasswordValid = false;
        /// <summary>
        /// True only while HiddenPasswordBox_PasswordChanged raises the PasswordText notification,
        /// so any TextChanged raised during that notification does not write the value back into
        /// the PasswordBox it came from.
        /// </summary>
        private bool _BlockHiddenPasswordBoxUpdate = false;
        private bool _ShowSelectAUserInList;
        private bool _UserSelectionOnly = false;

        /// <summary>
        /// Create a dialog with two buttons; Cancel and OK.
        /// </summary>
        public DevicePasswordDialog(List<UserInfo> userInfoList, string titleText, string messageText, bool showSelectAUserInList, bool userSelectionOnly) {
            _ShowSelectAUserInList = showSelectAUserInList;
            _AvailableUsers = (from user in userInfoList select user.UserName).ToList();
            // Without the placeholder, userInfoList must hold at least one user or the [0] index
            // below throws. With the placeholder, the dialog starts on it, so OK stays disabled
            // until a real user is picked.
            if (_ShowSelectAUserInList) {
                _AvailableUsers.Insert(0, LormeVia.LocaleMgr.Instance.LookupString("SELECT_A_USER"));
            }
            this._SelectedUser = _AvailableUsers[0];

            this._HasPasswords = (from user in userInfoList select user.HasPassword).ToList();
            _UserSelectionOnly = userSelectionOnly;
            // In selection-only mode every user is treated as having no password. This hides the
            // password controls, enables OK for any real user, and makes Ok_Click skip the device
            // login.
            if (_UserSelectionOnly) {
                for (int i = 0; i < _HasPasswords.Count; ++i) {
                    _HasPasswords[i] = false;
                }
            }

            // These limits are assigned before InitializeComponent because the Initialized event
            // it triggers runs OnInitialized, which copies the maximum into MaxLength on both
            // password boxes.
            _MinimumPasswordLength = 1;
            _MaximumPasswordLength = 16;
            this.InitializeComponent();
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.MessageBoxOkCancel_MouseLeftButtonDown);
            // The main window is the owner so that CenterOwner places the dialog over it and Popup
            // can give it focus back.
            this.Owner = App.Current.MainWindow;
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            this._TitleText = titleText;
            this._MessageText = messageText;
            this._ShowPasswordCheckBox.IsChecked = false;
            this._ShowPasswordCheckBox.Content = LormeVia.LocaleMgr.Instance.LookupString("SHOW_PASSWORD");
            this._Cancel.Content = LormeVia.LocaleMgr.Instance.LookupString("CANCEL_btn");
            this._Ok.Content = LormeVia.LocaleMgr.Instance.LookupString("OK_btn");
            this.DataContext = this;
        }

        /// <summary>
        /// ShowDialog blocks until the window closes. A DialogResult of true, set by Ok_Click, maps
        /// to Yes; false from Cancel_Click or any other close maps to No.
        /// </summary>
        public System.Windows.MessageBoxResult Popup() {
            bool result = (bool)ShowDialog();
            if (Owner != null) {
                Owner.Focus();
            }
            if (!result) { return System.Windows.MessageBoxResult.No; }
            else { return System.Windows.MessageBoxResult.Yes; }
        }
        #region Username and Password as to be used by the caller.
        public string DeviceUsername { get { return this._SelectedUser; } }
        /// <summary>
        /// Converts the selection to a one-based device user number. Without the placeholder
        /// IndexOf is zero-based, so one is added: users [a, b] with b selected give 1 + 1 = 2.
        /// With the placeholder at index 0 the list is already shifted: [placeholder, a, b] with b
        /// selected also gives 2, and the placeholder itself gives 0.
        /// </summary>
        public int DeviceUserID {
            get {
                int deviceUserID = this._AvailableUsers.IndexOf(_SelectedUser);
                if(!_ShowSelectAUserInList) {
                    deviceUserID++;
                }
                return deviceUserID;
            }
        }

        public string DevicePassword { get { return this._PasswordText; } }
        protected override void OnInitialized(System.EventArgs e) {
            base.OnInitialized(e);
            this._ClearPasswordTextBox.MaxLength = this._MaximumPasswordLength;
            this._HiddenPasswordBox.MaxLength = this._MaximumPasswordLength;
        }
        #endregion

        public string TitleText {
            get { return this._TitleText; }
            set {
                this._TitleText = value;
                this.OnPropertyChanged("TitleText");
            }
        }
        public string MessageText {
            get { return this._MessageText; }
            set {
                this._MessageText = value;
                this.OnPropertyChanged("MessageText");
            }
        }
        /// <summary>
        /// Returns early when the value is unchanged, so no redundant notification is raised.
        /// Properties derived from the selection, such as IsOkButtonEnabled, are refreshed by
        /// SelectedUserChanged, not here.
        /// </summary>
        public string SelectedUser {
            get { return this._SelectedUser; }
            set {
                if (this._SelectedUser == value) { return; }
                this._SelectedUser = value;
                this.OnPropertyChanged("SelectedUser");
            }
        }
        public string[] AvailableUsers { get { return this._AvailableUsers.ToArray(); } }
        public bool HiddenPasswordBoxVisibility {
            get { return !this.IsShowPasswordChecked; }
        }
        /// <summary>
        /// Also notifies HiddenPasswordBoxVisibility, because that property is computed from this
        /// one.
        /// </summary>
        public bool IsShowPasswordChecked {
            get { return this._IsShowPasswordChecked; }
            set {
                this._IsShowPasswordChecked = value;
                this.OnPropertyChanged("IsShowPasswordChecked");
                this.OnPropertyChanged("HiddenPasswordBoxVisibility");
            }
        }
        public bool ShowPasswordControls { get {
                return this.DoesSelectedUserHavePassword;
            }
        }
        /// <summary>
        /// The setter raises no notification; the two change handlers update the field and then
        /// raise PasswordText themselves.
        /// </summary>
        public string PasswordText {
            get { return this._PasswordText; }
            set {
                this._PasswordText = value;
            }
        }
        private void UpdateIsPasswordValid() {
            bool temp = this.IsPasswordLengthValid(this._PasswordText);
            temp = temp && this.IsOnlyPasswordCharacters(this._PasswordText);
            this.IsPasswordValid = temp;
        }
        /// <summary>
        /// Setting it notifies only IsOkButtonEnabled, the bound property that depends on it.
        /// </summary>
        public bool IsPasswordValid {
            get { return this._IsPasswordValid; }
            set {
                this._IsPasswordValid = value;
                this.OnPropertyChanged("IsOkButtonEnabled");
            }
        }
        /// <summary>
        /// OK is disabled while the placeholder is selected. For a real user it is enabled if that
        /// user has no password, or if the entered password passed UpdateIsPasswordValid.
        /// </summary>
        public bool IsOkButtonEnabled { get { return !this.Is_SelectAUser_Selected() && (!this.DoesSelectedUserHavePassword || this.IsPasswordValid); } }
        public string Error_Text {
            get { return this._Error_Text; }
            set {
                this._Error_Text = value;
                this.OnPropertyChanged("Error_Text");
                this.OnPropertyChanged("IsErrorTextShown");
            }
        }
        public bool IsErrorTextShown { get { return this._Error_Text.Length > 1; } }

        /// <summary>
        /// Focuses the combo box when no password is needed; otherwise focuses whichever password
        /// box is currently visible.
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            if (this.ShowPasswordControls == false) {
                this._UsernameComboBox.Focus();
            }
            else {
                if (this.IsShowPasswordChecked) {
                    this._ClearPasswordTextBox.Focus();
                }
                else {
                    this._HiddenPasswordBox.Focus();
                }
            }
        }
        /// <summary>
        /// Pressing the left mouse button anywhere on the window lets the user drag it.
        /// </summary>
        void MessageBoxOkCancel_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            this.DragMove();
        }

        /// <summary>
        /// Raised by the combo box. The SelectedUser setter does not notify the properties derived
        /// from the selection, so they are refreshed here.
        /// </summary>
        private void SelectedUserChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            this.OnPropertyChanged("IsOkButtonEnabled");
            this.OnPropertyChanged("ShowPasswordControls");
        }

        /// <summary>
        /// Typing in the clear box copies its text into _PasswordText and revalidates it. The text
        /// is also mirrored into the PasswordBox, unless _BlockHiddenPasswordBoxUpdate shows the
        /// change started in the PasswordBox.
        /// </summary>
        private void ClearPasswordTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            this.Error_Text = string.Empty; // Because the user is editing again, clear any previous error message.
            this._PasswordText = this._ClearPasswordTextBox.Text;
            this.UpdateIsPasswordValid();
            if (this._BlockHiddenPasswordBoxUpdate == false) {
                this._HiddenPasswordBox.Password = this._PasswordText;
            }
            this._HiddenText = string.Empty;
            for (int i = 0; i < this._PasswordText.Length; ++i) {
                this._HiddenText += "*";
            }
            this.OnPropertyChanged("PasswordText");
        }
        /// <summary>
        /// Typing in the masked box updates the shared value and revalidates it. It then raises
        /// PasswordText with the block flag set, so any TextChanged caused by that notification
        /// leaves the PasswordBox alone.
        /// </summary>
        private void HiddenPasswordBox_PasswordChanged(object sender, System.Windows.RoutedEventArgs e) {
            this.Error_Text = string.Empty; // Because the user is editing again, clear any previous error message.
            this._PasswordText = this._HiddenPasswordBox.Password;
            this.UpdateIsPasswordValid();
            this._BlockHiddenPasswordBoxUpdate = true;
            this.OnPropertyChanged("PasswordText");
            this._BlockHiddenPasswordBoxUpdate = false;
        }

        private void Cancel_Click(object sender, System.Windows.RoutedEventArgs e) {
            this.DialogResult = false;
            this.Close();
        }
        /// <summary>
        /// Shows a wait cursor on the main window during the device login. The finally block
        /// restores the arrow cursor on every path, including the early return.
        /// </summary>
        private void Ok_Click(object sender, System.Windows.RoutedEventArgs e) {
            try {
                Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Wait;

                if(this._UserSelectionOnly == false) {
                    // A rejected login shows the localized error and returns without setting
                    // DialogResult, so the dialog stays open for another try; the next edit in
                    // either password box clears the error.
                    if(!App.SharedData.REST.LoginToDevice(this.DeviceUsername, this.DevicePassword)) {
                        this.Error_Text = LormeVia.LocaleMgr.Instance.LookupString("INVALID_PASSWORD");
                        return;
                    }
                }
                this.DialogResult = true;
                this.Close();
            }
            finally {
                Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }
        #region INotifyPropertyChanged
        // Declare the event
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        // You still want to create a method that will raise
        // the event so you can invoke it from the derived
        // class and any other of interest.

        protected virtual void OnPropertyChanged(string propertyName) {
            // Nothing is raised when no handler is subscribed.
            if (this.PropertyChanged != null) {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        #region private helper functions
        /// <summary>
        /// True only when the placeholder is shown and the selected name sits at index 0.
        /// </summary>
        private bool Is_SelectAUser_Selected() {
            return _ShowSelectAUserInList && this._AvailableUsers.IndexOf(this._SelectedUser) == 0;
        }

        /// <summary>
        /// Maps the combo box index onto _HasPasswords. With the placeholder, index 0 returns false
        /// and every other index drops by one; for example, [placeholder, a, b] with b selected
        /// reads _HasPasswords[1].
        /// </summary>
        private bool DoesSelectedUserHavePassword {
            get {
                bool hasPassword = false;
                int selectedUserIndex = this._AvailableUsers.IndexOf(this._SelectedUser);
                if (_ShowSelectAUserInList) {
                    if (selectedUserIndex == 0) {
                        return false;
                    }
                    else {
                        selectedUserIndex--;
                    }
                }
                hasPassword = this._HasPasswords[selectedUserIndex];
                return hasPassword;
            }
        }

        /// <summary>
        /// Both bounds are inclusive: with limits 1 and 16, an empty string fails and a
        /// 16-character string passes.
        /// </summary>
        private bool IsPasswordLengthValid(string password) {
            return ((password.Length >= this._MinimumPasswordLength) && (password.Length <= this._MaximumPasswordLength));
        }

        private bool IsOnlyPasswordCharacters(string password) {
            bool result = true;
            return result;
        }
        #endregion
    }
}
