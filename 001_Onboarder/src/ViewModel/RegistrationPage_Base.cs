/*
 * Holds the shared state of a registration form: the name and email text, the error display, the
 * device-registration checkbox and a registration-failed flag, each exposed as a property that
 * raises change notifications for binding. Setting any of the three text fields also re-notifies
 * the derived enable flags that depend on it and calls UpdateWizardButtonState, so bound buttons
 * follow the user's typing. Subclasses call ValidateInputFields and the two validators before
 * acting on the input. The first failing check hands back a localized message through its ref
 * argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using LormeVia;

namespace Onboarder.ViewModel
{
    public class RegistrationPage_Base : PageViewBase
    {
        /// <summary>
        /// Set on the first uncheck of the register-device box, so the explanatory dialog is shown
        /// only once for each instance.
        /// </summary>
        protected bool _IsRegisterCheckboxUncheckedAlreadyProcessed = false;
        protected bool _IsRegistrationFailed = false;
        protected bool _IsErrorTextShown = false;
        protected String _firstName = String.Empty;
        protected String _lastName = String.Empty;
        protected String _email = String.Empty;
        protected bool _IsRegisterDeviceChecked = true;
        protected String _Error_Text = String.Empty;

        public RegistrationPage_Base() : base() { }
        
        public String FirstName_Text
        {
            get { return _firstName; }
            set 
            {
                _firstName = value;

                // Notify that state of eventual changes are risen
                OnPropertyChanged("FirstName_Text");
                // The add-user button state depends on all three text fields, so each text setter
                // re-raises it.
                OnPropertyChanged("IsAddUserButtonEnabled");
                UpdateWizardButtonState();
            }
        }

        public String LastName_Text
        {
            get { return _lastName; }
            set 
            {
                _lastName = value;

                // Notify that state of eventual changes are risen
                OnPropertyChanged("LastName_Text");
                OnPropertyChanged("IsAddUserButtonEnabled");
                UpdateWizardButtonState();
            }
        }

        public String EmailAddress_Text
        {
            get { return _email; }
            set 
            {
                _email = value;

                // Notify that state of eventual changes are risen
                OnPropertyChanged("EmailAddress_Text");
                // Only the email setter re-raises the checkbox enable flag, because that flag
                // reads only the email text.
                OnPropertyChanged("IsRegisterDeviceCheckboxEnabled");
                OnPropertyChanged("IsAddUserButtonEnabled");
                UpdateWizardButtonState();
            }
        }

        public bool IsAddUserButtonEnabled
        {
            get 
            {
                // True when at least one field has text, so a first name of "A" with an empty last
                // name and email already enables the button; Count() here counts characters
                // through LINQ.
                return (FirstName_Text.Count() > 0) 
                    || LastName_Text.Count() > 0
                    || EmailAddress_Text.Count() > 0;
            }
        }

        public bool IsRegisterDeviceCheckboxEnabled
        {
            get 
            {
                return (EmailAddress_Text.Count() > 0);
            }
        }

        public bool IsRegisterDeviceChecked
        {
            get { return _IsRegisterDeviceChecked; }
            set
            {
                _IsRegisterDeviceChecked = value;
                OnPropertyChanged("IsRegisterDeviceChecked");
            }
        }

        public String RegisterDeviceCheckBox_Text
        {
            get { return App.SharedData.DeviceModel.RegisterMyDevice; }
        }

        public bool IsErrorTextShown
        {
            get { return _IsErrorTextShown; }
            set
            {
                _IsErrorTextShown = value;
                OnPropertyChanged("IsErrorTextShown");
            }
        }

        public String Error_Text
        {
            get { return _Error_Text; }
            set
            {
                _Error_Text = value;
                OnPropertyChanged("Error_Text");
            }
        }

        public bool IsRegistrationFailed
        {
            get { return _IsRegistrationFailed; }
            set
            {
                _IsRegistrationFailed = value;
                OnPropertyChanged("IsRegistrationFailed");
            }
        }

        public String PrivacyPolicy_Text
        {
            get { return LocaleMgr.Instance.LookupString("PRIVACY_POLICY_STATEMENT", "Default"); }
        }

        public void OnRegisterDeviceCheckBox_Unchecked()
        {
            if (!_IsRegisterCheckboxUncheckedAlreadyProcessed)
            {
                _IsRegisterCheckboxUncheckedAlreadyProcessed = true;
                WhyShouldIRegisterDialog.Popup();
            }
        }

        public void OnPrivacyPolicy_Clicked()
        {
            App.LaunchProcess(App.SharedData.DeviceModel.PrivacyPolicyURL);
        }

        /// <summary>
        /// Checks the fields in the order first name, last name, email and stops at the first
        /// failure, writing that field's localized message to errorMessage. First name is always
        /// validated, while last name and email are checked only when required or non-empty, so
        /// with lastNameRequired false an empty last name passes. Once the first name passes, it is
        /// replaced by GetUniqueUsername's result against usernames, and the caller sees the
        /// adjusted value through the ref argument.
        /// </summary>
        protected bool ValidateInputFields(bool lastNameRequired, bool emailAddressRequired, List<string> usernames, ref string firstName, ref string lastName, ref string emailAddress, ref string errorMessage)
        {
            if (!IsValidFirstOrLastName(firstName))
            {
                errorMessage = LocaleMgr.Instance.LookupString("INVALID_FIRST_NAME_ERROR", "Default");
                return false;
            }
            firstName = WDUtilities.StringUtils.GetUniqueUsername(firstName, usernames);
            if (lastNameRequired || lastName.Count() > 0)
            {
                if (!IsValidFirstOrLastName(lastName))
                {
                    errorMessage = LocaleMgr.Instance.LookupString("INVALID_LAST_NAME_ERROR", "Default");
                    return false;
                }
            }
            if (emailAddressRequired || emailAddress.Count() > 0)
            {
                if (!IsValidEmailAddress(emailAddress))
                {
                    errorMessage = LocaleMgr.Instance.LookupString("INVALID_EMAIL_ERROR", "Default");
                    return false;
                }
            }
            return true;
        }

        protected bool IsValidFirstOrLastName(String input)
        {
            // A null or empty name fails before the regex runs.
            if (String.IsNullOrEmpty(input))
            {
                return false;
            }
            // Anchored at both ends and needs one or more ASCII letters, digits or dashes:
            // "Mary-Ann" and "Ann2" match, while "Mary Ann" (space) and "José" (accented letter)
            // fail.
            String pattern = @"^([a-zA-Z0-9\-]+)$"; // only allow letters, numbers, dash
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(pattern);
            return r.IsMatch(input);
        }

        protected bool IsValidEmailAddress(String input)
        {
            return WDUtilities.StringUtils.IsValidEmailAddress(input);
        }

    }
}
