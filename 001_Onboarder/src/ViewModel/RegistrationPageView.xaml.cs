/*
 * Code-behind for a registration control that forwards UI events to the RegistrationPage in its
 * DataContext. Each handler gets that object through Get_RegistrationPage and swallows any
 * exception, so a missing or wrong DataContext makes the event do nothing.
 */
using Onboarder.Properties;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using WDUtilities;
using WDL = LormeVia.LormeVia;

namespace Onboarder.ViewModel
{
	/// <summary>
	/// Interaction logic for RegistrationPageView.xaml
	/// </summary>
	public partial class RegistrationPageView : UserControl
	{
		public RegistrationPageView()
		{
			this.InitializeComponent();
		}

		public void OnLoaded(object sender, EventArgs e)
		{}

		public void OnInitialized(object sender, EventArgs e)
		{}

		public void OnEmailAddressTextBox_Changed(object sender, EventArgs e)
		{
			// This catch also absorbs exceptions thrown inside RegistrationPage's own handler, not
			// just the missing-DataContext case.
			try { this.Get_RegistrationPage().OnEmailAddressTextBox_Changed(); }
			catch {}
		}

		public void OnSubmitButton_Clicked(object sender, EventArgs e)
		{
			try { this.Get_RegistrationPage().OnSubmitButton_Clicked(); }
			catch {}
		}

		private void OnRegisterDeviceCheckBox_Unchecked(
			object						sender,
			System.Windows.RoutedEventArgs	e
			)
		{
			try { this.Get_RegistrationPage().OnRegisterDeviceCheckBox_Unchecked(); }
			catch {}
		}

		public void OnPrivacyPolicy_Clicked(object sender, EventArgs e)
		{
			try { this.Get_RegistrationPage().OnPrivacyPolicy_Clicked(); }
			catch {}
		}

		private
		RegistrationPage
		Get_RegistrationPage()
		{
			// The as cast gives null when DataContext is unset or another type; the check below
			// turns that into an exception for the caller's catch.
			RegistrationPage registrationPage = this.DataContext as RegistrationPage;

			if (registrationPage == null)
				throw new NullReferenceException();

			return registrationPage;
		}
	}
}
