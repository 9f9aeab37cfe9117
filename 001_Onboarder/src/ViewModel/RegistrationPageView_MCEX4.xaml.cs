/*
 * Wires the registration view's controls to a RegistrationPage_MCEX4 view model taken from the
 * DataContext, forwarding clicks, selection changes and text edits to it. The lookup throws
 * NullReferenceException when the DataContext is not that type, and each handler's empty catch
 * swallows that exception. The result is the same as a null check: with no matching view model, an
 * event does nothing, including any focus change that follows the call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Onboarder.ViewModel
{
    public partial class RegistrationPageView_MCEX4 : UserControl
    {
        public RegistrationPageView_MCEX4()
        {
            InitializeComponent();
        }

        #region Events
        public void OnLoaded(object sender, EventArgs e)
        {

        }

        public void OnInitialized(object sender, EventArgs e)
        {


        }

        private void OnUserList_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing is tested for null here. A missing view model throws from the lookup and
                // is swallowed by the catch below.
                Get_RegistrationPage_MCEX4().OnUserList_SelectionChanged(sender);
            }
            catch
            {
            }
        }

        private void OnRegisterDeviceCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                Get_RegistrationPage_MCEX4().OnRegisterDeviceCheckBox_Unchecked();
            }
            catch
            {
            }
        }

        public void OnAddMoreUsersButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                Get_RegistrationPage_MCEX4().OnAddMoreUsersButton_Clicked();
                // Not reached if the lookup or the view model call throws, so focus stays where it
                // was.
                OtherFirstName_TextBox.Focus();
            }
            catch
            {
            }
        }

        public void OnAddButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                Get_RegistrationPage_MCEX4().OnAddButton_Clicked();
                OtherFirstName_TextBox.Focus();
            }
            catch
            {
            }
        }

        public void OnPrivacyPolicy_Clicked(object sender, EventArgs e)
        {
            try
            {
                Get_RegistrationPage_MCEX4().OnPrivacyPolicy_Clicked();
            }
            catch
            {
            }
        }

        private void OnOtherFirstNameTextboxChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                // Copies the full current text on each change, not only the part that was edited.
                Get_RegistrationPage_MCEX4().FirstName_Text = OtherFirstName_TextBox.Text;
            }
            catch
            {
            }
        }

        private void OnOtherLastNameTextboxChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                Get_RegistrationPage_MCEX4().LastName_Text = OtherLastName_TextBox.Text;
            }
            catch
            {
            }
        }

        private void OnOtherEmailAddressTextBoxChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                Get_RegistrationPage_MCEX4().EmailAddress_Text = OtherEmailAddress_TextBox.Text;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shares the EmailAddress_Text target with the other email box, so the most recent edit in
        /// either box wins.
        /// </summary>
        private void OnAdminEmailAddressTextBoxChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                Get_RegistrationPage_MCEX4().EmailAddress_Text = AdminEmailAddress_TextBox.Text;
            }
            catch
            {
            }

        }

        #endregion Events
        #region Private Players

        /// <summary>
        /// An empty overload that takes RoutedEventArgs, separate from the public EventArgs
        /// OnLoaded.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        #endregion Private Players
        #region Private Properties

        /// <summary>
        /// Throws rather than returning null, so callers rely on their try/catch instead of
        /// checking the result.
        /// </summary>
        private RegistrationPage_MCEX4 Get_RegistrationPage_MCEX4()
        {
            RegistrationPage_MCEX4 registrationPage_MCEX4 = this.DataContext as RegistrationPage_MCEX4;
            if (registrationPage_MCEX4 == null)
            {
                throw new System.NullReferenceException();
            }
            return registrationPage_MCEX4;
        }
        #endregion Private Properties
    }
}
