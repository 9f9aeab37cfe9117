using System;
using System.Windows;
using System.Windows.Controls;

namespace Onboarder.ViewModel
{
    /// <summary>
    /// Interaction logic for RegistrationPageView_mbl.xaml
    /// </summary>
    public partial class RegistrationPageView_MBL : UserControl
    {
        public RegistrationPageView_MBL()
        {
            this.InitializeComponent();
        }

        #region Event handlers

        /// <summary>
        /// Processes the user control Loaded event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        public /*for QC*/ void OnLoaded(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Processes the user control Initialized event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        public /*for QC*/ void OnInitialized(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Processes the user control SubmitButtonOnClicked event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        public /*for QC*/ void OnSubmitButton_Clicked(object sender, EventArgs e)
        {
            SubmitButton.Focus();
            try
            {
                // Any exception from the view model, or a missing DataContext, is caught below and
                // is not reported from here.
                Get_RegistrationPage_MBL().OnSubmitButton_Clicked();
            }
            catch
            { }
            

        }

        /// <summary>
        /// Only unticking is forwarded; ticking the box again raises no call, so the view model
        /// gets nothing from this view on re-tick.
        /// </summary>
        private void OnRegisterDeviceCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                Get_RegistrationPage_MBL().OnRegisterDeviceCheckBox_Unchecked();
            }
            catch
            { }
            
        }

        /// <summary>
        /// Processes the user control PrivacyPolicyClicked event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        public /*for QC*/ void OnPrivacyPolicy_Clicked(object sender, EventArgs e)
        {
            try
            {
                Get_RegistrationPage_MBL().OnPrivacyPolicy_Clicked();
            }
            catch
            { }
            

        }
        #endregion

        #region View/ModelView casting helper functions

        /// <summary>
        /// Attempt to cast in data context to the specified model type.
        /// </summary>
        /// <returns>The casted model.</returns>
        private /*for QC*/ ViewModel.RegistrationPage_MBL Get_RegistrationPage_MBL()
        {
            // The page works only when DataContext is a RegistrationPage_MBL; for null or any
            // other type this throws, and each handler's empty catch then turns the click into a
            // no-op.
            ViewModel.RegistrationPage_MBL result = this.DataContext as ViewModel.RegistrationPage_MBL;
            if (result == null)
                throw new System.NullReferenceException();

            return result;
        }

        #endregion

    }
}
