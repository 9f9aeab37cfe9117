using LormeVia;

namespace Onboarder.ViewModel
{
	/// Welcome page
	///
	/// The first page of the onboarder; welcomes the user to the site.
	public class WelcomePage : PageViewBase
	{

		// ==================================================
		// == Properties
		// ==================================================

		/// <summary>
		/// Constructor for the Welcome Page.
		/// </summary>
		public WelcomePage()
			: base()
		{
		}

		// Returns the path to the device image for the top of the page
		public string Device_ImagePath { get { return App.SharedData.DeviceModel.DeviceImagePath; } }

		// Returns the device name, for the top of the page
		public string DeviceName_Text { get { return App.SharedData.DeviceModel.Name; } }

		// Returns the Personal Cloud Storage, label for below the setup progress icons
		public string PersonalCloudStorage_Text { get { return LocaleMgr.Instance.LookupString("PERSONAL_CLOUD_STORAGE", "Default"); } }

		// Returns string placed below the Device Name
		public string GettingStarted_Text { get { return LocaleMgr.Instance.LookupString("GETTING_STARTED_IS_EASY", "Default"); } }

		// Returns string placed on get started button
		public string GetStartedButtonText { get { return LocaleMgr.Instance.LookupString("GET_STARTED", "Default"); } }



		// ==================================================
		// == Overrides
		// ==================================================

		// Override to show plain white progress area background for welcome page
		internal override bool ProgressAreaBackgroundPlain { get { return true; } }

		// For welcome page, we don't show the icons and setup progress text.
		internal override bool IsProgressAreaIconsAndTextShown { get { return false; } }

		// Don't show back button for the welcome page
		internal override bool IsBackButtonShown()
		{
			// This is the first page, so there is nothing to go back to.
			return false;
		}

		// Don't show next button on welcome page, it uses a different get started button
		internal override bool IsNextButtonShown()
		{
			// Next is hidden here, so this page advances only through OnGetStartedButton_Clicked.
			return false;
		}

		// ==================================================
		// == Methods
		// ==================================================
		public void OnGetStartedButton_Clicked()
		{
			// Advances the same way the hidden Next button would, through the wizard view model,
			// so page order is decided in one place.
			this.ViewModel.OnNextButtonClicked();
		}
	}
}
