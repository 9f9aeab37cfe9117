/*
 * Wires the registration view's controls to a RegistrationPage_MC view model taken from the
 * DataContext. Each event handler looks the view model up again, does nothing when the DataContext
 * is not that type, and then either calls the matching view model method or copies a text box's
 * current text into a view model property. Every handler catches and discards all exceptions, so a
 * failure in the view model never reaches the UI thread's caller.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Onboarder.ViewModel
{
    public partial class RegistrationPageView_MC : UserControl
    {
        public RegistrationPageView_MC()
        {
            InitializeComponent();
        }

        #region Events
        /// <summary>
        /// Left empty. It differs from the private OnLoaded further down only by its EventArgs
        /// parameter type, which makes the two overloads.
        /// </summary>
        public void OnLoaded(object sender, EventArgs e)
        {

        }

        public void OnInitialized(object sender, EventArgs e)
        {


        }

        /// <summary>
        /// Passes the sender through so the view model can read the selection from the list control
        /// itself.
        /// </summary>
        private void OnUserList_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // This is a fresh DataContext cast, repeated on the next line; when it yields
                // null, the handler returns without doing anything.
                if (Get_RegistrationPage_MC() != null)
                {
                    Get_RegistrationPage_MC().OnUserList_SelectionChanged(sender);
                }
            }
            catch
            {
            }
        }

        private void OnRegisterDeviceCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Get_RegistrationPage_MC() != null)
                {
                    Get_RegistrationPage_MC().OnRegisterDeviceCheckBox_Unchecked();
                }
            }
            catch
            {
            }
        }

        public void OnAddMoreUsersButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (Get_RegistrationPage_MC() != null)
                {
                    Get_RegistrationPage_MC().OnAddMoreUsersButton_Clicked();
                    // Focus moves back to the first name box only if the view model call returned
                    // without throwing, so the next entry starts there.
                    OtherFirstName_TextBox.Focus();
                }
            }
            catch
            {
            }

        }

        public void OnAddButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (Get_RegistrationPage_MC() != null)
                {
                    Get_RegistrationPage_MC().OnAddButton_Clicked();
                    OtherFirstName_TextBox.Focus();
                }
            }
            catch
            {
            }
        }

        public void OnPrivacyPolicy_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (Get_RegistrationPage_MC() != null)
                {
                    Get_RegistrationPage_MC().OnPrivacyPolicy_Clicked();
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Runs on every text change, so FirstName_Text follows each keystroke rather than only the
        /// final value.
        /// </summary>
        private void OnOtherFirstNameTextboxChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                if (Get_RegistrationPage_MC() != null)
                {
                    Get_RegistrationPage_MC().FirstName_Text = OtherFirstName_TextBox.Text;
                }
            }
            catch
            {
            }

        }

        private void OnOtherLastNameTextboxChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                if (Get_RegistrationPage_MC() != null)
                {
                    Get_RegistrationPage_MC().LastName_Text = OtherLastName_TextBox.Text;
                }
            }
            catch
            {
            }

        }

        private void OnOtherEmailAddressTextBoxChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                if (Get_RegistrationPage_MC() != null)
                {
                    Get_RegistrationPage_MC().EmailAddress_Text = OtherEmailAddress_TextBox.Text;
                }
            }
            catch
            {
            }

        }


        /// <summary>
        /// Both this box and the other email box write the same EmailAddress_Text property, so
        /// whichever one changed last sets the value.
        /// </summary>
        private void OnAdminEmailAddressTextBoxChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                if (Get_RegistrationPage_MC() != null)
                {
                    Get_RegistrationPage_MC().EmailAddress_Text = AdminEmailAddress_TextBox.Text;
                }
            }
            catch
            {
            }

        }

 #endregion Events
        #region Private Players

        /// <summary>
        /// An empty overload that takes RoutedEventArgs, separate from the public EventArgs version
        /// above.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
        }



        /// <summary>
        /// Because of the as cast, a missing or differently typed DataContext gives null instead of
        /// throwing, and callers check for that.
        /// </summary>
        private RegistrationPage_MC Get_RegistrationPage_MC()
        {
            return this.DataContext as RegistrationPage_MC;

        }

        #endregion Private Players

    }
}
