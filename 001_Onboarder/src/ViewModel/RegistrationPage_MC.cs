using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using LormeVia;
using WDOrionAPI;

namespace Onboarder.ViewModel
{
    /// <summary>
    /// Wizard page for models where the admin account is set up by renaming it. The first name
    /// typed in becomes the new admin username. Further users are added in an Add User mode that
    /// reuses the same input fields.
    /// </summary>
    public class RegistrationPage_MC : RegistrationPage_Base
    {
        /// <summary>
        /// Rebuilt from the device by RefreshNasUsers. IsAdminUserRenamed, the titles and button
        /// visibility are all computed from this list, so it has to be reloaded after every account
        /// change.
        /// </summary>
        private ObservableCollection<UserInfo> _NasUsers = new ObservableCollection<UserInfo>();
        /// <summary>
        /// Switches the page between the registration form and Add User mode. Set it through
        /// IsAddingUser so bindings and wizard buttons update; only ResetForm writes it directly.
        /// </summary>
        private bool _IsAddingUser = false;


        //---------------------------------------------------------------------
        public RegistrationPage_MC() : base()
        {
        }

        #region RegistrationPage_Base Overrides

        //---------------------------------------------------------------------
        internal override void OnActivated()
        {
            try
            {
                // The wait cursor is restored in finally, so a device call that throws inside
                // ResetForm cannot leave it stuck.
                Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Wait;
                // Reloads the accounts from the device each time the page is shown, so the page
                // reflects accounts created on an earlier visit.
                ResetForm();
            }
            finally
            {
                Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        //---------------------------------------------------------------------
        internal override bool OnBackButtonClicked()
        {
            // return true to let the wizard go to the previous page ... return false to stay on this page
            if (IsAddingUser)
            {
                // we're in the add additional users page ... pressing Back takes us back to the registration page
                IsAddingUser = false;
                // Returning false keeps the wizard on this page. The setter above has already
                // cleared the fields and switched back to the registration view.
                return false;
            }
            else
            {
                // let the wizard go to the previous page
                return true;
            }
        }
        
        //---------------------------------------------------------------------
        internal override bool IsNextButtonEnabled()
        {
            // Next is blocked only while the Add button is enabled in Add User mode. Outside that
            // mode Next is always enabled.
            if (IsAddingUser && IsAddUserButtonEnabled)
            {
                // we're in Add User mode and the Add button is enabled, so the user has to add the user first
                // ... return false to disable the Next button
                return false;
            }
            
            // return false if the Next button has to be disabled ... return true to let it be enabled
            return true;
        }
        
        //---------------------------------------------------------------------
        internal override bool OnNextButtonClicked()
        {
            // return false to stay on this page ... return true to let the wizard go to the next page

            if (IsAddingUser)
            {
                // we're in the add additional users page, so the Next button click represents a Done button click
                // ... go back to the registration page
                IsAddingUser = false;
                return true;
            }

            // After the rename the form no longer targets the admin, so Next leaves the page
            // without validating or calling the device.
            if (IsAdminUserRenamed)
            {
                // The admin has already renamed the Admin user, so the Next callback is actually a Done callback
                return true;
            }

            // ------------------------

            try
            {
                Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Wait;

                // Clears an earlier message so it does not stay on screen after a successful
                // attempt.
                Error_Text = "";
                IsErrorTextShown = false;

                string trimmedFirstName = FirstName_Text.Trim();
                string trimmedLastName  = LastName_Text.Trim();
                string trimmedEmail     = EmailAddress_Text.Trim();

                string errorMsg = "";
                // The first flag is true only on this admin path and false in OnAddButton_Clicked.
                // Existing usernames are passed in so the new name can be compared against them.
                // The values are passed by ref, so validation may rewrite the trimmed text.
                if (ValidateInputFields(true, false, NasUsernames, ref trimmedFirstName, ref trimmedLastName, ref trimmedEmail, ref errorMsg))
                {
                    // all input fields are valid
                    UserInfo adminUser = UserInfo.GetAdminUser(_NasUsers.ToList(), App.SharedData.DeviceModel.IsFirstGeneration);
                    // Read before renaming because UpdateUser finds the account by its current
                    // username.
                    string currentAdminUserName = adminUser.UserName;

                    // The first name is used both as the new username and as the first name. On
                    // failure RenameAdminUser has already set the error text, so nothing below
                    // runs and the page stays.
                    if (RenameAdminUser(currentAdminUserName, trimmedFirstName, trimmedFirstName, trimmedLastName))
                    {
                        // Cleared only after a successful rename. On failure the input is kept so
                        // it can be corrected.
                        FirstName_Text = "";
                        LastName_Text = "";
                        EmailAddress_Text = "";

                        // all the admin stuff has to be done under the renamed admin account
                        App.SharedData.REST.LoginToDevice(trimmedFirstName, App.SharedData.NasAdminPassword);
                        // Stored after logging in under the new name, so later calls use it. The
                        // password is reused unchanged.
                        App.SharedData.NasAdminUsername = trimmedFirstName;

                        // The share is named after the new username and is created even when no
                        // e-mail was given.
                        CreateShare(trimmedFirstName);

                        // The e-mail is optional. Without one, no remote account is created and
                        // the device is not registered, even when the register box is checked.
                        if (!string.IsNullOrEmpty(trimmedEmail))
                        {
                            CreateWD2GoAccount(trimmedFirstName, trimmedFirstName, trimmedLastName, trimmedEmail);

                            // Registration runs after the remote-account step, whatever that step
                            // returned.
                            if (IsRegisterDeviceChecked)
                            {
                                RegisterDevice(trimmedFirstName, trimmedLastName, trimmedEmail);
                            }
                        }

                        // The reload makes IsAdminUserRenamed true, which turns the next click on
                        // Next into a Done click.
                        RefreshNasUsers();
                    }
                }
                else
                {
                    // invalid input field(s)
                    Error_Text = errorMsg;
                    // The method returns false below, so the page stays with the message visible.
                    IsErrorTextShown = true;
                }
            }
            finally
            {
                Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Arrow;
            }

            // ------------------------

            return false;
        }

        #endregion

        //---------------------------------------------------------------------
        #region Visual Database bindings

        /// <summary>
        /// The page title (top left)
        /// </summary>
        //---------------------------------------------------------------------
        public string TitleText
        {
            get
            {
                // The not-yet-renamed check comes first, so the setup title wins over the Add User
                // title. The Add More Users button is hidden until the rename anyway.
                if (IsAdminUserOriginalName)
                {
                    return LocaleMgr.Instance.LookupString("SET_UP_YOUR_PERSONAL_CLOUD", "Default");
                }
                if (IsAddingUser)
                {
                    return LocaleMgr.Instance.LookupString("ADD_MORE_USERS", "Default"); 
                }
                
                return LocaleMgr.Instance.LookupString("YOUR_ACCOUNTS", "Default");
            }
        }

        /// <summary>
        /// The page subtitle (below the title)
        /// </summary>
        //---------------------------------------------------------------------
        public string SubtitleText
        {
            get
            {
                // Add User mode is checked first here, the reverse of TitleText.
                if (IsAddingUser)
                {
                    return App.SharedData.DeviceModel.CreateAdditionalUsers;
                }
                if (IsAdminUserRenamed)
                {
                    return LocaleMgr.Instance.LookupString("ALREADY_CREATED_ACCOUNTS", "Default");
                }
                return App.SharedData.DeviceModel.CreateYourUserAccount;
            }
        }

        //---------------------------------------------------------------------
        public string CreateWD2GoAccountText
        {
            get
            {
                return App.SharedData.DeviceModel.CreateYourWD2GoAccount;
            }
        }

        //---------------------------------------------------------------------
        public bool IsAdminUserOriginalName
        {
            get
            {
                return !IsAdminUserRenamed;
            }
        }

        //---------------------------------------------------------------------
        public bool IsAdminUserRenamed
        {
            get
            {
                // is the admin username changed?
                foreach (UserInfo userInfo in _NasUsers)
                {
                    if (userInfo.IsAdmin)
                    {
                        // Only the first account flagged as admin is looked at. An empty list, or
                        // one with no admin, counts as not renamed.
                        return !userInfo.IsAdminUserHasDefaultUsername;
                    }
                }

                return false;
            }
        }


        /// <summary>
        /// Named to match the table of content strings
        /// </summary>
        //---------------------------------------------------------------------
        public string IconHeading
        {
            get
            {
                return LocaleMgr.Instance.LookupString("ADMIN", "Default");
            }
        }

        /// <summary>
        /// Named to match the table of content strings
        /// </summary>
        //---------------------------------------------------------------------
        public string UsernameHeading
        {
            get
            {
                return LocaleMgr.Instance.LookupString("USERNAME", "Default");
            }
        }

        /// <summary>
        /// Named to match the table of content strings
        /// </summary>
        //---------------------------------------------------------------------
        public string WDMyCloudAccountHeading
        {
            get
            {
                return LocaleMgr.Instance.LookupString("WD_MY_CLOUD_ACCOUNT", "Default");
            }
        }

        /// <summary>
        /// The NAS users list items
        /// </summary>
        //---------------------------------------------------------------------
        public ObservableCollection<UserInfo> UserList
        {
            get
            {
                return _NasUsers;
            }
        }
        
        /// <summary>
        /// Convenience List of NAS usernames, useful when validating new user names
        /// </summary>
        //---------------------------------------------------------------------
        public List<string> NasUsernames
        {
            get
            {
                IEnumerable<string> usernames = from user in _NasUsers select user.UserName;
                // A new list is built on every read, so changing it does not touch _NasUsers.
                return usernames.ToList();
            }
        }

        /// <summary>
        /// The image to display in the input boxes
        /// </summary>
        //---------------------------------------------------------------------
        public string InputBoxesIconImage
        {
            get
            {
                if (IsAddingUser)
                {
                    return "/Onboarder;component/Resources/Images/UserBlack.png";
                }
                
                // we're in the registration page before the Admin user has set up his account
                return "/Onboarder;component/Resources/Images/Crown.png";
            }
        }

        //---------------------------------------------------------------------
        public bool IsAddMoreUsersButtonShown
        {
            get
            {
                // Shown only after the admin rename, and hidden while adding users.
                return IsAdminUserRenamed && !IsAddingUser;
            }
        }

        //---------------------------------------------------------------------
        public bool IsAddingUser
        {
            get
            {
                return _IsAddingUser;
            }

            set
            {
                // Fields are cleared only when leaving Add User mode. Entering the mode keeps
                // whatever is shown.
                if (!value)
                {
                    // wiping out the input fields when we decide to get out of Add User mode, so the admin
                    // starts with a clean slate if he wants to later enter Add User mode again
                    Error_Text = "";
                    IsErrorTextShown = false;

                    FirstName_Text = "";
                    LastName_Text = "";
                    EmailAddress_Text = "";
                }

                _IsAddingUser = value;

                // These properties are computed from IsAddingUser, so each must be raised here or
                // the bindings keep old values.
                OnPropertyChanged("IsAddingUser");
                OnPropertyChanged("TitleText");
                OnPropertyChanged("SubtitleText");
                OnPropertyChanged("IsAddMoreUsersButtonShown");
                OnPropertyChanged("InputBoxesIconImage");
                OnPropertyChanged("UserListMaxHeight");

                // Next's enabled state depends on IsAddingUser; see IsNextButtonEnabled.
                UpdateWizardButtonState();
            }
        }
        
        //---------------------------------------------------------------------
        public int UserListMaxHeight
        {
            get
            {
                if (IsAddingUser)
                {
                    // Taller in Add User mode. The values are WPF device-independent units.
                    return 155;
                }

                return 125;
            }
        }
        #endregion

        #region UI event handlers

        //---------------------------------------------------------------------
        public void OnUserList_SelectionChanged(object sender)
        {
            // clear selection
            if (sender != null)
            {
                if (sender is ListView)
                {
                    ListView listView = sender as ListView;
                    if (listView != null)
                    {
                        // Clearing the selection keeps the list display-only. The SelectionChanged
                        // this raises finds nothing left to clear.
                        listView.SelectedIndex = -1;
                    }
                }
            }
        }

        //---------------------------------------------------------------------
        public void OnAddMoreUsersButton_Clicked()
        {
            IsErrorTextShown = false;
            // Hides a registration failure from the admin step so it does not carry into Add User
            // mode.
            IsRegistrationFailed = false;
            IsAddingUser = true;
        }

        //---------------------------------------------------------------------
        public void OnAddButton_Clicked()
        {
            try
            {
                Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Wait;

                Error_Text = "";
                IsErrorTextShown = false;

                string trimmedFirstName = FirstName_Text.Trim();
                string trimmedLastName  = LastName_Text.Trim();
                string trimmedEmail     = EmailAddress_Text.Trim();

                string errorMsg = "";
                // Both flags are false here, unlike the admin path in OnNextButtonClicked.
                if (ValidateInputFields(false, false, NasUsernames, ref trimmedFirstName, ref trimmedLastName, ref trimmedEmail, ref errorMsg))
                {
                    // all input fields are valid
                    if (App.SharedData.REST.CreateUser(trimmedFirstName, trimmedFirstName, trimmedLastName))
                    {
                        // Cleared only after the device account exists. If CreateUser returns
                        // false, the fields keep the input.
                        FirstName_Text = "";
                        LastName_Text = "";
                        EmailAddress_Text = "";

                        CreateShare(trimmedFirstName);

                        // The remote account is optional per user. The device is registered only
                        // on the admin path.
                        if (!string.IsNullOrEmpty(trimmedEmail))
                        {
                            CreateWD2GoAccount(trimmedFirstName, trimmedFirstName, trimmedLastName, trimmedEmail);
                        }

                        // reload users and display to users
                        RefreshNasUsers();
                    }
                }
                else
                {
                    // invalid input field(s)
                    Error_Text = errorMsg;
                    IsErrorTextShown = true;
                }
            }
            finally
            {
                Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }
        #endregion

        #region Logical Functions

        //---------------------------------------------------------------------
        private void ResetForm()
        {
            // Backing fields are written directly, bypassing the property setters and whatever
            // they raise or update.
            _IsErrorTextShown = false;
            _Error_Text = string.Empty;
            _firstName = string.Empty;
            _lastName = string.Empty;
            _email = string.Empty;
            // The register-device box starts checked every time the page is shown.
            _IsRegisterDeviceChecked = true;
            _IsRegistrationFailed = false;
            _IsAddingUser = false;

            RefreshNasUsers();
        }

        //---------------------------------------------------------------------            
        private void RefreshNasUsers()
        {
            List<UserInfo> users = new List<UserInfo>();
            App.SharedData.REST.GetUsers(ref users);

            // Clear the list and repopulate it with the updated contents
            _NasUsers.Clear();

            foreach (UserInfo userInfo in users)
            {
                // One extra device call per user, so the cost of a refresh grows with the number
                // of accounts.
                userInfo.Email = App.SharedData.REST.GetRemoteUserEmailAddress(userInfo.UserName);
                _NasUsers.Add(userInfo);
            }

            // These properties are derived from the list, so they are raised after it is rebuilt.
            OnPropertyChanged("UserList");
            OnPropertyChanged("IsAdminUserRenamed");
            OnPropertyChanged("IsAdminUserOriginalName");
            OnPropertyChanged("IsAddMoreUsersButtonShown");
            OnPropertyChanged("TitleText");
            OnPropertyChanged("SubtitleText");
        }

        #endregion

        #region Helper Functions

        //---------------------------------------------------------------------
        private bool RenameAdminUser(string currentAdminUserName, string newUserName, string newFirstName, string newLastName)
        {
            Orion.CreateOrRenameUserResult result = App.SharedData.REST.UpdateUser(currentAdminUserName, newUserName, newFirstName, newLastName);

            // Every result other than Success sets a visible message and returns false, so callers
            // do not report the failure themselves.
            switch (result)
            {
                case Orion.CreateOrRenameUserResult.Success:
                {
                    // we've successfully renamed the Admin user
                    return true;
                }
                case Orion.CreateOrRenameUserResult.DuplicateUserName:
                {
                    Error_Text = LocaleMgr.Instance.LookupString("USERNAME_ALREADY_EXISTS", "Default");
                    IsErrorTextShown = true;
                    return false;
                }

                // Orion.CreateOrRenameUserResult.OtherError is handled here too
                default:
                {
                    Error_Text = LocaleMgr.Instance.LookupString("PROBLEM_CREATING_ACCOUNT", "Default");
                    IsErrorTextShown = true;
                    return false;
                }
            }
        }
        
        //---------------------------------------------------------------------
        private bool CreateShare(string userName)
        {
            bool success = App.SharedData.REST.CreateShare(userName,    // Following recommendation from Front End team, userName is used for displayName too, since we dont want to expose the profile names to our customers
                                                           userName,    // Similar to UpdateUser, DisplayName can be used for the description attribute too
                                                           true);
            return success;
        }
       
        //---------------------------------------------------------------------
        private bool CreateWD2GoAccount(string userName, string firstName, string lastName, string emailAddress)
        {
            // Remote access must be on before a remote account can be created. The user is asked
            // only when it is off.
            if (!App.SharedData.REST.IsRemoteAccessEnabled())
            {
                // Prompt the user to ask whether they want to enable remote access or not
                MessageBoxResult dialogResult = EnablingRemoteAccessDialog.Popup();

                // Declining returns without any message. The local account and share created
                // before this call are kept.
                if (dialogResult == MessageBoxResult.No)
                    return false;

                // either user is authenticated, or if not, we'll authenticate them
                if (!App.SharedData.REST.EnableRemoteAccess())
                {
                    Error_Text = LocaleMgr.Instance.LookupString("ENABLING_REMOTE_ACCESS_FAILED", "Default");
                    IsErrorTextShown = true;
                    return false;
                }
            }

            // The full name is sent as first and last joined by a space, e.g. "Ann" and "Lee" give
            // "Ann Lee".
            Orion.CreateRemoteUserAccountResult result = App.SharedData.REST.CreateRemoteUserAccount(userName, firstName + ' ' + lastName, emailAddress);
            switch (result)
            {
                case Orion.CreateRemoteUserAccountResult.UserCreatedNotLoggedIn:
                {
                    // success
                    return true;
                }
                case Orion.CreateRemoteUserAccountResult.CreateWD2GoAccountFailed:
                {
                    // the WDMC user was not created
                    Error_Text = LocaleMgr.Instance.LookupString("ACCOUNT_CREATION_FAILED_MC", "Default");
                    IsErrorTextShown = true;
                    return false;
                }

                // Orion.CreateRemoteUserAccountResult.UserCreatedAndLoggedIn and Orion.CreateRemoteUserAccountResult.FailedAndUserCouldNotBeAuthenticated are handled here too
                default:
                {
                    return true;
                }
            }
        }

        //---------------------------------------------------------------------
        private void RegisterDevice(string firstName, string lastName, string emailAddress)
        {
            // Reset first, so an earlier failure is not still shown when the device is already
            // registered or the call succeeds.
            IsRegistrationFailed = false;

            // A device that is already registered is left alone, and no failure is flagged.
            if (!App.SharedData.REST.IsDeviceRegistered())
            {
                // add the list of parameters that the remote service expects
                List<string> parameters = new List<string>();
                // The list is ordered: region, language, first name, last name, e-mail, then the
                // fixed "yes". Keep this sequence. The region comes from the PC's current Windows
                // region, e.g. "US".
                parameters.Add(RegionInfo.CurrentRegion.TwoLetterISORegionName);
                parameters.Add(LocaleMgr.Instance.ThreeLetterCode);
                parameters.Add(firstName);
                parameters.Add(lastName);
                parameters.Add(emailAddress);
                parameters.Add("yes");

                if (!App.SharedData.REST.RegisterDevice(parameters))
                {
                    IsRegistrationFailed = true;
                }
            }
        }
        #endregion
    }
}
