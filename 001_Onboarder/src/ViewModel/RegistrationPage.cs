using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using LormeVia;

namespace Onboarder.ViewModel
{
    /// <summary>
    /// View model for the registration page. Submit runs a fixed order: check the input, read the
    /// device users and lock state, log in, enable remote access, create the account, then
    /// optionally register the device. Each step returns early on failure.
    /// </summary>
    public class RegistrationPage : PageViewBase
    {
        /// <summary>
        /// The error message we want to show.
        /// </summary>
        private string _Error_Text = string.Empty;

        /// <summary>
        /// Show error message?
        /// </summary>
        private bool _IsErrorTextShown;

        /// <summary>
        /// By hiding these textboxes, it allows other checkboxes to be visible without the need to navigate through screen/scroll.
        /// </summary>
        private bool _IsInputBoxesShown = true;

        /// <summary>
        /// The object for the user input to write to our device.
        /// </summary>
        private string _firstName = string.Empty;

        /// <summary>
        /// The object for the user input to write to our device.
        /// </summary>
        private string _lastName = string.Empty;

        /// <summary>
        /// The object for the user input to write to our device.
        /// </summary>
        private string _email = string.Empty;

        /// <summary>
        /// Container of network affinity cookies.
        /// </summary>
        private CookieContainer _Cookies = new CookieContainer();

        /// <summary>
        /// By default, it is checked. When user checks off, we'll show why registration is important.
        /// </summary>
        private bool _IsRegisterDeviceChecked = true;

        /// <summary>
        /// We show this when user uncheck the "register my device privacy statement" - just once.
        /// </summary>
        private bool _IsRegisterCheckboxUncheckedAlreadyProcessed;

        /// <summary>
        /// Location of image resource that is shown when user is successfully created WD2go account.
        /// </summary>
        private string _AccountSuccessImage_Path = "/Onboarder;component/Resources/Images/email.png";

        /// <summary>
        /// Message that is shown when user is successfully created WD2go account.
        /// </summary>
        private string _AccountSuccess_Text = string.Empty;

        /// <summary>
        /// Shows "Account Success" screen.
        /// </summary>
        private bool _IsAccountSuccess;

        /// <summary>
        /// Show title information about failed device registration, so User is aware of it.
        /// </summary>
        private bool _IsRegistrationFailed;

        /// <summary>
        /// This is new ViewModel for the registration page
        /// </summary>
        public RegistrationPage()
        {
        }

        /// <summary>
        /// Show error message? Yes/No.
        /// </summary>
        public bool IsErrorTextShown
        {
            get { return _IsErrorTextShown; }
            set
            {
                _IsErrorTextShown = value;
                OnPropertyChanged("IsErrorTextShown");
            }
        }

        /// <summary>
        /// Error message.
        /// </summary>
        public string Error_Text
        {
            get { return _Error_Text; }
            set
            {
                _Error_Text = value;
                OnPropertyChanged("Error_Text");
            }
        }

        /// <summary>
        /// Hide name and email texboxes if user selected not to register device.
        /// </summary>
        public bool IsInputBoxesShown
        {
            get { return _IsInputBoxesShown; }
            set
            {
                _IsInputBoxesShown = value;
                OnPropertyChanged("IsInputBoxesShown");
            }
        }

        /// <summary>
        /// User input must not be empty.
        /// </summary>
        public string FirstName_Text
        {
            get { return _firstName; }
            // No change notification is raised here, so the view pushes edits in but is not
            // refreshed when the value changes in code.
            set { _firstName = value; }
        }

        /// <summary>
        /// User input must not be empty.
        /// </summary>
        public string LastName_Text
        {
            get { return _lastName; }
            set { _lastName = value; }
        }

        /// <summary>
        /// The textbox input must not be empty, and must satisfies email address requirement.
        /// </summary>
        public string EmailAddress_Text
        {
            get { return _email; }
            set { _email = value; }
        }

        /// <summary>
        /// By default, it is checked. When user checks off, we'll show why registration is important.
        /// </summary>
        public bool IsRegisterDeviceChecked
        {
            get { return _IsRegisterDeviceChecked; }
            set
            {
                _IsRegisterDeviceChecked = value;
                OnPropertyChanged("IsRegisterDeviceChecked");
            }
        }

        /// <summary>
        /// Device type specific wording.
        /// </summary>
        public string RegisterDeviceCheckBox_Text
        {
            get { return App.SharedData.DeviceType.RegisterMyDevice; }
        }

        /// <summary>
        /// Show "Account Success" screen
        /// </summary>
        public bool IsAccountSuccess
        {
            get { return _IsAccountSuccess; }
            set
            {
                _IsAccountSuccess = value;
                OnPropertyChanged("IsAccountSuccess");
                // SecondTitle_Text is raised as well, so bindings to it are re-read whenever the
                // success state changes.
                OnPropertyChanged("SecondTitle_Text");
            }
        }

        /// <summary>
        /// Location of image resource that is shown when user is successfully created WD2go account.
        /// </summary>
        public string AccountSuccessImage_Path
        {
            get { return _AccountSuccessImage_Path; }
            set
            {
                _AccountSuccessImage_Path = value;
                OnPropertyChanged("AccountSuccessImage_Path");
            }
        }

        /// <summary>
        /// Message that is shown when user is successfully created WD2go account.
        /// </summary>
        public string AccountSuccess_Text
        {
            get { return _AccountSuccess_Text; }
            set
            {
                _AccountSuccess_Text = value;
                OnPropertyChanged("AccountSuccess_Text");
            }
        }

        /// <summary>
        /// Show title information about failed device registration, so User is aware of it.
        /// </summary>
        public bool IsRegistrationFailed
        {
            get { return _IsRegistrationFailed; }
            set
            {
                _IsRegistrationFailed = value;
                OnPropertyChanged("IsRegistrationFailed");
            }
        }

        /// <summary>
        /// Click HyperLink to show Privacy Policy
        /// </summary>
        public string PrivacyPolicy_Text
        {
            get { return LocaleMgr.Instance.LookupString("PRIVACY_POLICY_STATEMENT"); }
        }

        /// <summary>
        /// Clear error message and icon if user changed the email box.
        /// </summary>
        public void OnEmailAddressTextBox_Changed()
        {
            // Only the error's visibility is cleared. Error_Text keeps its old value until the
            // next submit.
            IsErrorTextShown = false;
        }

        /// <summary>
        /// Check if user have correctly inputted the name and email textboxes.
        /// </summary>
        public void OnSubmitButton_Clicked()
        {
            try
            {
                // The finally block restores the arrow cursor on every exit, including each early
                // return below.
                Application.Current.MainWindow.Cursor = Cursors.Wait;

                string deviceIP = App.SharedData.DeviceDiscovery.UserSelectedDevice.IP;
                // The input is trimmed before checking, so whitespace-only input counts as empty.
                // For example, "  " becomes "".
                string firstName = FirstName_Text.Trim();
                string lastName = LastName_Text.Trim();
                string email = EmailAddress_Text.Trim();

                Error_Text = "";
                IsErrorTextShown = false;

                // verify first name, last name and email box is not empty.
                if (string.IsNullOrEmpty(firstName) || string.IsNullOrEmpty(lastName) || string.IsNullOrEmpty(email))
                {
                    Error_Text = LocaleMgr.Instance.LookupString("EMPTY_ERROR");
                    IsErrorTextShown = true;
                    return;
                }

               // verify email box contains email address format.
                if (IsValidEmailAddress(email) == false)
                {
                    Error_Text = LocaleMgr.Instance.LookupString("INVALID_EMAIL_ERROR");
                    IsErrorTextShown = true;
                    return;
                }

                //get the list of users on device
                List<string> deviceUsers = new List<string>();
                List<bool> isAdmin = new List<bool>();

                // deviceUsers and isAdmin are filled side by side and are handed together to the
                // password dialog.
                if (false == RestInterface.GetDeviceUsers(App.SharedData.DeviceDiscovery.UserSelectedDevice.IP, ref deviceUsers, ref isAdmin))
                {
                    //not being able get the user list should not happen since we've got to here and nothing has changed since we've acquired the IP yet
                    Error_Text = LocaleMgr.Instance.LookupString("ACCOUNT_CREATION_FAILED");
                    return;
                }

                //make sure the device is not locked
                bool doesDeviceWantsPassword = false;
                if (false == RestInterface.IsDeviceLocked(deviceIP, out doesDeviceWantsPassword))
                {
                    //not being able to get the lock status from the device should not happen since we've got to here and nothing has changed since we've acquired the IP yet
                    Error_Text = LocaleMgr.Instance.LookupString("ACCOUNT_CREATION_FAILED");
                    return;
                }

                // This default is used only on the single-user, no-password path. Otherwise it is
                // replaced by the user the dialog selected.
                int deviceUserIndex = 1;

                //there is more than one user on the device/device is locked.. 
                //gotta get the user to select the user to login as or ask for password in lock situation
                if (1 < deviceUsers.Count || doesDeviceWantsPassword)
                {
                    // The shared cookie container carries the login session into the remote-access
                    // and account calls that follow.
                    DevicePasswordDialog dd = new DevicePasswordDialog(deviceIP, deviceUsers, isAdmin, _Cookies);
                    MessageBoxResult ret = dd.Popup();
                    // If the user declines the dialog, the form is left as it is and no error is
                    // set.
                    if (ret == MessageBoxResult.No) return;

                    deviceUserIndex = dd.DeviceUserID;
                }
                //this is BYOD and there is only user and no password, just login
                else if (false == RestInterface.LoginToDevice(App.SharedData.DeviceDiscovery.UserSelectedDevice.IP, deviceUsers[0], string.Empty, _Cookies))
                {
                    Error_Text = LocaleMgr.Instance.LookupString("INVALID_PASSWORD");
                    return;
                }

                // user does not have remote access enabled yet.
                // prior to creating a Box cloud account, user must always enable remote access
                if (false == RestInterface.IsRemoteAccessEnabled(deviceIP, _Cookies))
                {
                    // We need to show user a strong warning if user selects "No" on enabling remote access on behalf of user
                    if (MessageBoxResult.No == EnablingRemoteAccessDialog.Popup())
                    {
                        // Declining the warning stops the flow without showing an error.
                        return;
                    }

                    if (false == RestInterface.EnableRemoteAccess(deviceIP, _Cookies))
                    {
                        Error_Text = LocaleMgr.Instance.LookupString("ENABLING_REMOTE_ACCESS_FAILED");
                        IsErrorTextShown = true;
                        return;
                    }
                }

                // now create a Box Cloud account
                RestInterface.CreateAccountResult createAccountResult = RestInterface.CreateAccount(deviceIP, deviceUserIndex, _Cookies, firstName, lastName, email);

                switch (createAccountResult)
                {
                    // Both success outcomes fall through to the account screen, each with its own
                    // message and image. Only a failure returns first.
                    case RestInterface.CreateAccountResult.NewAccountCreated:
                        AccountSuccess_Text = App.SharedData.DeviceType.WD2GoAccountCreated;
                        AccountSuccessImage_Path = "/Onboarder;component/Resources/Images/email.png";
                        break;

                    case RestInterface.CreateAccountResult.AccountAlreadyExists:
                        AccountSuccess_Text = App.SharedData.DeviceType.WD2GoAccountAlreadyExists;
                        AccountSuccessImage_Path = "/Onboarder;component/Resources/Images/user.png";
                        break;

                    case RestInterface.CreateAccountResult.AccountCreationFailed:
                        Error_Text = LocaleMgr.Instance.LookupString("ACCOUNT_CREATION_FAILED");
                        IsErrorTextShown = true;
                        return;
                }

                // Account screen
                IsInputBoxesShown = false;
                // The input boxes are hidden and the success screen is shown only after the
                // account was created or already existed.
                IsAccountSuccess = true;

                // Registration runs only after the account step. A failed registration just raises
                // IsRegistrationFailed, and the success screen stays up.
                if (IsRegisterDeviceChecked && App.SharedData.DeviceDiscovery.UserSelectedDevice != null)
                {
                    IsRegistrationFailed = false;

                    // Device registration
                    string[] strParameters = LoadRegisterParameters();

                    Register.RegisterResult result = Register.ExecuteRegistration(strParameters, null, null, null);

                    // show "registration fail" title if registration is failed.
                    if (result == Register.RegisterResult.NoSuccess)
                    {
                        IsRegistrationFailed = true;
                    }
                }
            }
            finally
            {
                Application.Current.MainWindow.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// User unchecked register device state.
        /// We want to show a message box to user on why registraiton is important, even if user decide to uncheck it.
        /// We'll show just once.
        /// </summary>
        public void OnRegisterDeviceCheckBox_Unchecked()
        {
            // This flag is not cleared by ResetForm, so the dialog shows at most once per view
            // model instance, even across page activations.
            if (_IsRegisterCheckboxUncheckedAlreadyProcessed) return;
            _IsRegisterCheckboxUncheckedAlreadyProcessed = true;

            WhyShouldIRegisterDialog.Popup();
        }

        /// <summary>
        /// Called when hyperlink of Privacy Policy is clicked. Shows Privacy Policy page.
        /// </summary>
        public void OnPrivacyPolicy_Clicked()
        {
            // show privacy page
            System.Diagnostics.Process.Start(App.SharedData.DeviceType.PrivacyPolicyURL);
        }

        /// <summary>
        /// Override of PageViewBase. Reset form when page is acitvated.
        /// </summary>
        internal override void OnActivated()
        {
            // Every activation starts from a blank form with registration checked.
            ResetForm();
        }

        /// <summary>
        /// Reset form when page is activated.
        /// </summary>
        private void ResetForm()
        {
            // Backing fields are written directly, so no change notifications are raised from
            // here.
            _IsErrorTextShown = false;
            _Error_Text = string.Empty;

            _IsInputBoxesShown = true;

            _firstName = string.Empty;
            _lastName = string.Empty;
            _email = string.Empty;

            _IsRegisterDeviceChecked = true;

            _IsRegistrationFailed = false;

            _IsAccountSuccess = false;

            _AccountSuccess_Text = string.Empty;
        }

        /// <summary>
        /// Builds the device registration parameters.
        /// </summary>
        /// <returns>Returns the registration parameters</returns>
        private string[] LoadRegisterParameters()
        {
            // The order is positional: first name, last name, email, serial number, three-letter
            // locale code, two-letter region, the constant "1", then MAC address. Values are
            // trimmed the same way as in OnSubmitButton_Clicked.
            return new string[]
                {
                  FirstName_Text.Trim(),
                  LastName_Text.Trim(),
                  EmailAddress_Text.Trim(),
                  App.SharedData.DeviceDiscovery.UserSelectedDevice.SerialNumber,
                  LocaleMgr.Instance.ThreeLetterCode,
                  System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName,
                  "1",
                  App.SharedData.DeviceDiscovery.UserSelectedDevice.MacAddress
                };
        }

        /// <summary>
        /// Verifies email address.
        /// </summary>
        private bool IsValidEmailAddress(string input)
        {
            const string Pattern = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
            var oRegex = new Regex(Pattern);
            return oRegex.IsMatch(input);
        }
    }
}
