/*
 * Drives a remote-account sign-up page. OnSubmitButton_Clicked validates the trimmed name and
 * email, enables remote access on the device if it is off, picks the NAS user the account belongs
 * to and asks the device to create the remote account. If the register box is checked and a device
 * is selected, it then submits a device registration. Each failure writes a localized Error_Text,
 * shows it and returns, while a user cancel returns silently. On account success the input boxes
 * are hidden and the success text and image are swapped in, and OnActivated clears the form
 * whenever the page is activated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Globalization;
using Orion = WDOrionAPI.Orion;
using TalbeDex;
using REST;
using LormeVia;

namespace Onboarder.ViewModel
{
    public class RegistrationPage_MBL : RegistrationPage_Base
    {
        private bool _IsAccountSuccess = false;
        private bool _IsInputBoxesShown = true;
        /// <summary>
        /// Default success image; the submit handler sets it again for each account result.
        /// </summary>
        private String _AccountSuccessImage_Path = "/Onboarder;component/Resources/Images/email.png";
        private String _AccountSuccess_Text = String.Empty;
        
        public RegistrationPage_MBL() : base() { }

        public bool IsInputBoxesShown
        {
            get { return _IsInputBoxesShown; }
            set
            {
                _IsInputBoxesShown = value;
                OnPropertyChanged("IsInputBoxesShown");
            }
        }

        public bool IsAccountSuccess
        {
            get { return _IsAccountSuccess; }
            set
            {
                _IsAccountSuccess = value;
                OnPropertyChanged("IsAccountSuccess");
                // Also raises SecondTitle_Text so bindings on it refresh together with this flag.
                OnPropertyChanged("SecondTitle_Text");
            }
        }

        public String AccountSuccessImage_Path
        {
            get { return _AccountSuccessImage_Path; }
            set
            {
                _AccountSuccessImage_Path = value;
                OnPropertyChanged("AccountSuccessImage_Path");
            }
        }

        public String AccountSuccess_Text
        {
            get { return _AccountSuccess_Text; }
            set
            {
                _AccountSuccess_Text = value;
                OnPropertyChanged("AccountSuccess_Text");
            }
        }

        /// <summary>
        /// Returns true with userid set when a NAS user is found. Returns false with canceled still
        /// false when the user list can't be fetched or is empty, and false with canceled true when
        /// the user dismisses the chooser with No. This lets the caller tell a cancel from an
        /// error.
        /// </summary>
        private bool GetNasUserForIxlaDorAccount(out string userid, out bool canceled)
        {
            userid = ""; canceled = false;

            List<UserInfo> ALL_USERS = new List<UserInfo>();
            if (!App.SharedData.REST.GetUsers(ref ALL_USERS))
            {
                App.Logger.LogError("RegistrationPage_MBL:GetNasUserForIxlaDorAccount()", "REST call to get device users from NAS failed");
                return false;
            }
            
            if (ALL_USERS.Count == 0)
            {
                App.Logger.LogError("RegistrationPage_MBL:GetNasUserForIxlaDorAccount()", "No users found");
                return false;
            }

            // many users to choose from, pops dialog
            if (ALL_USERS.Count == 1)
            {
                // A single user is chosen without asking.
                userid = ALL_USERS[0].UserId.ToString();
            }
            else
            {
                DevicePasswordDialog dia = new DevicePasswordDialog(ALL_USERS, LocaleMgr.Instance.LookupString("USER_AUTHENTICATION", "Default"), LocaleMgr.Instance.LookupString("WHICH_USER", "Default"), true, true);
                MessageBoxResult result = dia.Popup();
                if (result == MessageBoxResult.No)
                {
                    canceled = true;
                    return false;
                }
                
                // Any dialog result other than No is taken as a choice, and the dialog's
                // DeviceUserID is used.
                userid = dia.DeviceUserID.ToString();
            }
            return true;
        }

        /// <summary>
        /// Builds the positional argument array for Register.ExecuteRegistration. It reads the
        /// serial number and MAC from UserSelectedDevice without a null check, so callers must
        /// first confirm that a device is selected, as the submit handler does.
        /// </summary>
        private String[] LoadRegisterParameters()
        {
            String[] registerParameters = new String[]{
                                                        FirstName_Text.Trim(),     						// first name
                                                        LastName_Text.Trim(),        					// last name
                                                        EmailAddress_Text.Trim(),  						// email

                                                        App.SharedData.DeviceDiscoverySubscription.Results.UserSelectedDevice.SerialNumber,
                                                        LocaleMgr.Instance.ThreeLetterCode,				// final language
                                                        RegionInfo.CurrentRegion.TwoLetterISORegionName, // country code, ISO 3166
                                                        "1", 											// device type
                                                        App.SharedData.DeviceDiscoverySubscription.Results.UserSelectedDevice.MacAddress         // mac address
                                                       };

            return registerParameters;
        }

        public void OnSubmitButton_Clicked()
        {
            try
            {
                // The wait cursor set here is restored in the finally block, so every early return
                // below also resets it.
                Application.Current.MainWindow.Cursor = Cursors.Wait;

                # region Phase 1: Validate Inputs on Present Screen
                
                String firstName = FirstName_Text.Trim();
                String lastName = LastName_Text.Trim();
                String email = EmailAddress_Text.Trim();
                // Clears any error from a previous attempt before validating again.
                this.Error_Text = "";
                IsErrorTextShown = false;

				# region Validate fields are not blank
				// All three fields are required here after trimming, so a value made only of
				// spaces counts as blank.
				if (String.IsNullOrEmpty(firstName) || String.IsNullOrEmpty(lastName) || String.IsNullOrEmpty(email))
				{
					this.Error_Text = LocaleMgr.Instance.LookupString("EMPTY_ERROR", "Default");
					IsErrorTextShown = true;
					return;
				}

				# endregion

				# region Validate email address

				if (!IsValidEmailAddress(email))
				{
					this.Error_Text = LocaleMgr.Instance.LookupString("INVALID_EMAIL_ERROR", "Default");
					IsErrorTextShown = true;
					return;
				}
				
				# endregion

				# region Enable Remote Access if Necessary
				
				if (!App.SharedData.REST.IsRemoteAccessEnabled())
				{
					// Declining the remote-access prompt ends the submit without an error message.
					if (EnablingRemoteAccessDialog.Popup() == MessageBoxResult.No)
					{
						return;
					}

					if (!App.SharedData.REST.EnableRemoteAccess())
					{
						this.Error_Text = LocaleMgr.Instance.LookupString("ENABLING_REMOTE_ACCESS_FAILED", "Default");
						IsErrorTextShown = true;
						return;
					}
				}

				# endregion

				# region Get NAS User UserId for which IxlaDor Account is to be created

				string userId;
				bool canceled;

				if (!GetNasUserForIxlaDorAccount(out userId, out canceled))
				{
					// A cancel in the user chooser is not an error, so no message is shown.
					if (canceled)
					{
						return;
					}
					this.Error_Text = LocaleMgr.Instance.LookupString("ACCOUNT_CREATION_FAILED", "Default");
					IsErrorTextShown = true;
					return;
				}

				# endregion

                #endregion

				# region Phase 2: Create IxlaDor Account

				// NOTE: FirstName and Last Name should not contain spaces. So it is send as single input string.				
                Orion.CreateRemoteUserAccountResult result = App.SharedData.REST.CreateRemoteUserAccount(userId, firstName + " " + lastName, email);
                // Both success cases continue to hiding the input boxes and showing the success
                // view; among the listed cases only FAILURE returns early with an error.
                switch (result) 
                {
                    case Orion.CreateRemoteUserAccountResult.SUCCESS_NEW:
                        AccountSuccess_Text = App.SharedData.DeviceModel.WD2GoAccountCreated;
                        AccountSuccessImage_Path = "/Onboarder;component/Resources/Images/email.png";
                        break;
                    case Orion.CreateRemoteUserAccountResult.SUCCESS_EXISTING:
                        AccountSuccess_Text = App.SharedData.DeviceModel.WD2GoAccountAlreadyExists;
                        AccountSuccessImage_Path = "/Onboarder;component/Resources/Images/user.png";
                        break;
                    case Orion.CreateRemoteUserAccountResult.FAILURE:
                        this.Error_Text = LocaleMgr.Instance.LookupString("ACCOUNT_CREATION_FAILED", "Default");
                        IsErrorTextShown = true;
                        return;
                }
                IsInputBoxesShown = false;
                IsAccountSuccess = true;

				# endregion
                
                # region Phase 3: Register device

                // Device registration runs only after the account step has succeeded. A
                // registration failure only sets IsRegistrationFailed, and the account success
                // view stays shown.
                if (IsRegisterDeviceChecked && App.SharedData.DeviceDiscoverySubscription.Results.UserSelectedDevice != null)
                {
                    IsRegistrationFailed = false;
                    String[] registerParameters = LoadRegisterParameters();

                    Register.RegisterResult registrationResult = Register.ExecuteRegistration(registerParameters, null, null, null);
                    if (registrationResult == Register.RegisterResult.NoSuccess)
                    {
                        IsRegistrationFailed = true;
                    }
                }
                #endregion
            }
            finally
            {
                Application.Current.MainWindow.Cursor = Cursors.Arrow;
            }
        }

        internal override void OnActivated()
        {
            ResetForm();
        }

        /// <summary>
        /// Writes the backing fields directly and bypasses the setters, so no change notifications
        /// or wizard-button updates are raised here.
        /// </summary>
        private void ResetForm()
        {
            _IsErrorTextShown = false;
            _Error_Text = String.Empty;
            _IsInputBoxesShown = true;
            _firstName = String.Empty;
            _lastName = String.Empty;
            _email = String.Empty; ;
            _IsRegisterDeviceChecked = true;
            _IsRegistrationFailed = false;
            _IsAccountSuccess = false;
            _AccountSuccess_Text = String.Empty;
        }
    }
}
