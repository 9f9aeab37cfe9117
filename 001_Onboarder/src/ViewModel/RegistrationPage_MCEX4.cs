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
using WDLog;

namespace Onboarder.ViewModel
{
    /// <summary>
    /// Wizard page for models where the admin keeps its username and only gets a first and last
    /// name. Entering an e-mail creates the admin's remote account. The form may be left empty and
    /// skipped. Further users are added in an Add User mode that reuses the same input fields.
    /// </summary>
    public class RegistrationPage_MCEX4 : RegistrationPage_Base
    {
        private ObservableCollection<UserInfo> _NasUsers = new ObservableCollection<UserInfo>();
        /// <summary>
        /// Holds the outcome of the last registration attempt made from this page, not a fresh
        /// device query. ResetForm does not clear it.
        /// </summary>
        private bool _IsDeviceRegistered                 = false;
        private bool _IsAddingUser                       = false;


        //---------------------------------------------------------------------
        public RegistrationPage_MCEX4() : base()
        {
        }

        #region RegistrationPage_Base Overrides

        //---------------------------------------------------------------------
        internal override void OnActivated()
        {
            try
            {
                Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Wait;
                // Reloads the accounts from the device each time the page is shown, so an admin
                // e-mail set earlier marks the page as done.
                ResetForm();
            }
            finally
            {
                // Restored in finally so a device call that throws cannot leave the wait cursor
                // stuck.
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
                // Returning false keeps the wizard here. The setter has already cleared the fields
                // and left Add User mode.
                return false;
            }
            else
            {
                // let the wizard go to the previous page
                return true;
            }
        }

        //---------------------------------------------------------------------
        internal override bool IsSkipButtonShown()
        {
            // Skip is offered here, and an empty form on Next behaves the same way.
            return true;
        }
        
        //---------------------------------------------------------------------
        internal override bool IsNextButtonEnabled()
        {
            // Next is blocked only while the Add button is enabled in Add User mode.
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

            // The page counts as done once the admin has a remote e-mail; see
            // IsWD2GoAccountCreated.
            if (IsWD2GoAccountCreated)
            {
                // The user has already created the WD2Go account, so the Next callback is actually a Done callback
                return true;
            }

            // ------------------------

            try
            {
                Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Wait;

                Error_Text = "";
                IsErrorTextShown = false;

                string trimmedFirstName = FirstName_Text.Trim();
                string trimmedLastName  = LastName_Text.Trim();
                string trimmedEmail     = EmailAddress_Text.Trim();

                // Checked after trimming, so a field holding only spaces counts as empty.
                bool isFirstNameInputFieldEmpty = string.IsNullOrEmpty(trimmedFirstName);
                bool isLastNameInputFieldEmpty  = string.IsNullOrEmpty(trimmedLastName);
                bool isEmailInputFieldEmpty     = string.IsNullOrEmpty(trimmedEmail);
    
                // All three empty acts as Skip: the page is left without any device call.
                if (isFirstNameInputFieldEmpty && isLastNameInputFieldEmpty && isEmailInputFieldEmpty)
                {
                    // we treat this like clicking the Skip button, since Next is enabled even when nothing is typed
                    // in the input fields
                    return true;
                }
                else if (isFirstNameInputFieldEmpty || isLastNameInputFieldEmpty || isEmailInputFieldEmpty)
                {
                    // all input fields have to be filled out or all emptied
                    Error_Text = LocaleMgr.Instance.LookupString("EMPTY_ERROR", "Default");
                    // Partly filled input is rejected. All three fields are required together,
                    // e.g. both names without an e-mail fail here.
                    IsErrorTextShown = true;
                    return false;
                }
                else if (!IsValidFirstOrLastName(trimmedFirstName))
                {
                    // Checks run in this order and stop at the first failure, so only one message
                    // shows at a time.
                    Error_Text = LocaleMgr.Instance.LookupString("INVALID_FIRST_NAME_ERROR", "Default");
                    IsErrorTextShown = true;
                    return false;
                }
                else if (!IsValidFirstOrLastName(trimmedLastName))
                {
                    Error_Text = LocaleMgr.Instance.LookupString("INVALID_LAST_NAME_ERROR", "Default");
                    IsErrorTextShown = true;
                    return false;
                }
                else if (!IsValidEmailAddress(trimmedEmail))
                {
                    Error_Text = LocaleMgr.Instance.LookupString("INVALID_EMAIL_ERROR", "Default");
                    IsErrorTextShown = true;
                    return false;
                }
                else
                {
                    // all input fields are valid
                    UserInfo adminUser = UserInfo.GetAdminUser(_NasUsers.ToList(), false);

                    // The empty new username keeps the admin's existing name; only the first and
                    // last name change.
                    App.SharedData.REST.UpdateUser(adminUser.UserName, // orginal user name
                                                    "",                // new username. RestService will not attempt to change the username if we supply an empty string here
                                                    trimmedFirstName,
                                                    trimmedLastName);
                                                     
                    // The remote account is tied to the unchanged admin username.
                    CreateWD2GoAccount(adminUser.UserName, trimmedFirstName, trimmedLastName, trimmedEmail);
                    
                    // The fields are cleared whatever CreateWD2GoAccount returned.
                    FirstName_Text = "";
                    LastName_Text = "";
                    EmailAddress_Text = "";
                    
                    if (IsRegisterDeviceChecked)
                    {
                        // Kept for binding. An already registered device gives true.
                        IsDeviceRegistered = RegisterDevice(trimmedFirstName, trimmedLastName, trimmedEmail);
                    }
                    
                    // The reload picks up the admin's remote e-mail. That flips
                    // IsWD2GoAccountCreated and puts the page in its done state.
                    RefreshNasUsers();
                }
            }
            catch (Exception ex)
            {
                // An exception from any device call is logged and not rethrown. The method then
                // returns false, so the page stays.
                App.Logger.LogError("RegistrationPage_MCEX4:OnNextButtonClicked()", "Threw exception", ex, 0);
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
                // The not-yet-created check comes first, so the setup title wins over the Add User
                // title.
                if (IsWD2GoAccountNotYetCreated)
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
                if (IsAddingUser)
                {
                    return App.SharedData.DeviceModel.CreateAdditionalUsers;
                }
                // Add User mode is checked first here, the reverse of TitleText.
                if (IsWD2GoAccountCreated)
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
        public bool IsWD2GoAccountNotYetCreated
        {
            get
            {
                return !IsWD2GoAccountCreated;
            }
        }

        //---------------------------------------------------------------------
        public bool IsWD2GoAccountCreated
        {
            get
            {
                // we use the email property of the Admin user to determine whether the WD2Go account was created or not
                UserInfo adminUser = UserInfo.GetAdminUser(_NasUsers.ToList(), false);
                // Email is filled in by RefreshNasUsers, and a non-empty value marks the account
                // as created. GetAdminUser is called with false here rather than the device's
                // IsFirstGeneration value.
                return (adminUser.Email.Length > 0);
            }
        }

        //---------------------------------------------------------------------
        public bool IsDeviceRegistered
        {
            get
            {
                return _IsDeviceRegistered;
            }

            set
            {
                _IsDeviceRegistered = value;
                // No computed property depends on this one, so it is the only one raised.
                OnPropertyChanged("IsDeviceRegistered");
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
                // Shown only once the admin's remote account exists, and hidden while adding
                // users.
                return IsWD2GoAccountCreated && !IsAddingUser;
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
                        // Clearing the selection keeps the list display-only.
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
                // Existing usernames are passed in so a new name can be compared against them. The
                // by-ref values may be rewritten by validation.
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

                        // The remote account is optional per added user. Added users never trigger
                        // device registration.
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

            foreach(UserInfo userInfo in users)
            {
                // One extra device call per user. The admin's value here is what
                // IsWD2GoAccountCreated reads.
                userInfo.Email = App.SharedData.REST.GetRemoteUserEmailAddress(userInfo.UserName);
                _NasUsers.Add(userInfo);
            }

            OnPropertyChanged("UserList");
            // These are derived from the list, so they are raised after it is rebuilt.
            OnPropertyChanged("IsWD2GoAccountCreated");
            OnPropertyChanged("IsWD2GoAccountNotYetCreated");
            OnPropertyChanged("IsAddMoreUsersButtonShown");
            OnPropertyChanged("TitleText");
            OnPropertyChanged("SubtitleText");
        }

        #endregion

        #region Helper Functions
        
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
        private bool RegisterDevice(string firstName, string lastName, string emailAddress)
        {
            // Reset first, so the result below reflects only this attempt.
            IsRegistrationFailed = false;

            // A device that is already registered is left alone and counts as success.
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

                IsRegistrationFailed = !App.SharedData.REST.RegisterDevice(parameters);
            }

            // True also when the device was already registered, since the flag was reset at the
            // start.
            return !IsRegistrationFailed;
        }
        #endregion
    }
}
