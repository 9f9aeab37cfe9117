using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using LormeVia;
using WDLog;
using WDOrionAPI;
using WDOrionAPI.Serializable;
using WDUtilities;

namespace Onboarder.ViewModel
{
	/// Setup complete page
	///
	/// The page that welcomes the user to the setup complete page
	/// and allows the user to select options to create shortcuts
	/// on the desktop.
	public class SetupCompletePage : PageViewBase
	{
		private bool _IsExiting = false;
		private bool _IsAnyLinkClicked = false;
		private bool _IsCreateShortcutsChecked = true;
		private bool _IsAutomaticUpdateChecked = true;

		// ==================================================
		// == Constructor
		// ==================================================
		public SetupCompletePage() : base()
		{
			// Initialize checkbox states
			IsInstallingDesktopAppChecked = PromptToInstallDesktopApp;
		}



		// ==================================================
		// == Properties
		// ==================================================

		public bool IsExiting
		{
			get { return _IsExiting; }
			set
			{
				_IsExiting = value;
				OnPropertyChanged("IsExiting");
				UpdateWizardButtonState();
			}
		}

		public string Congratulations_Text { get { return App.SharedData.DeviceModel.Congratulations; } }
		public bool IsCreateShortcutsChecked
		{
			get { return _IsCreateShortcutsChecked; }
			set
			{
				_IsCreateShortcutsChecked = value;
				OnPropertyChanged("IsCreateShortcutsChecked");
			}
		}

		public string AutomaticallyUpdate_Text { get { return App.SharedData.DeviceModel.AutomaticallyUpdate; } }
		public bool IsAutomaticUpdateChecked
		{
			get { return _IsAutomaticUpdateChecked; }
			set
			{
				_IsAutomaticUpdateChecked = value;
				OnPropertyChanged("IsAutomaticUpdateChecked");
			}
		}

		// Has the user completed setting up their device and is ready to start using Personal Cloud?
		public bool IsReadyToStartUsingPersonalCloud
		{
			get { return !PromptToInstallDesktopApp; }
		}

		// Should prompt the user to install the desktop app?
		public bool PromptToInstallDesktopApp
		{
			get { return AppConfig.PromptToInstallDesktopApp; }
		}

		// Should run desktop app installer?
		public bool IsInstallingDesktopAppChecked { get; set; }



		// ==================================================
		// == Overrides
		// ==================================================

		/// Returns the next button text to display at the bottom of the screen.
		internal override string NextButtonText()
		{
			return LocaleMgr.Instance.LookupString("FINISH_btn", "Default");
		}

		/// Is next button enabled?
		/// This sets whether the user can click the button.
		internal override bool IsNextButtonEnabled()
		{
			return !IsExiting;
		}

		/// The next button has been clicked.
		/// Returns false if should not advance to the next page.
		internal override bool OnNextButtonClicked()
		{
			// A second click while exiting is refused. IsExiting is never reset here, so Next
			// stays disabled for good once Finish has started.
			if (IsExiting)
			{
				return false;
			}

			// Set before any launch or REST call, so clicks during the slow steps are rejected and
			// the button is disabled through UpdateWizardButtonState.
			IsExiting = true;
			// One try covers every step, so an exception in a launch skips the later steps,
			// including the EULA and firmware settings.
			try
			{
				if (AppConfig.PromptToInstallDesktopApp)
				{
					if (IsInstallingDesktopAppChecked)
					{
						LaunchDesktopAppInstallProgram();
					}
					else
					{
						App.LaunchProcess(ViewDrivePath);
						// The learning center opens only if the user has not already followed one
						// of the three links on this page.
						if (!_IsAnyLinkClicked)
						{
							App.LaunchProcess(App.SharedData.DeviceModel.OnlineLearningCenterURL);
						}
					}
				}
				else
				{
					App.LaunchProcess(ViewDrivePath);
					if (!_IsAnyLinkClicked)
					{
						App.LaunchProcess(App.SharedData.DeviceModel.OnlineLearningCenterURL);
					}
				}

				// creates the desktop shortcuts when the user indicates
				// they want this.
				if (IsCreateShortcutsChecked)
				{
					CreateDesktopShortcuts();
				}

				// We are done with setting the EULA, so at this point save the value
				// to the device. This will send a rest call to the NAS.
				App.SharedData.REST.SetEulaAccepted();

				// Save the value for enabling automatic firmware update.
				//
				// Note: v1 and v2 will simply return 'true' so can always call this,
				// even though their firmware update is always set to automatic.
				App.SharedData.REST.SetAutomaticFirmwareUpdate(IsAutomaticUpdateChecked, App.SharedData.NasAdminUsername, App.SharedData.NasAdminPassword);

				// The device clock is matched to the PC only for these device types.
				if (App.SharedData.DeviceModel.IsFirstGeneration || App.SharedData.DeviceModel.IsMyCloud)
				{
					SetNASDateTimeZone();
				}
			}
			catch (System.Exception ex)
			{
				App.Logger.LogError("SetupCompletePage::OnNextButtonClicked", "Threw an exception", ex);
			}

			// Returns true even after a logged failure, so the wizard still advances.
			return true;
		}

		/// User clicked on the upload content link
		public void OnUploadContent_Clicked()
		{
			_IsAnyLinkClicked = true;
			App.LaunchProcess(App.SharedData.DeviceModel.UploadContent);
		}

		// User clicked on the backup my files link
		public void OnBackUpMyFiles_Clicked()
		{
			_IsAnyLinkClicked = true;
			App.LaunchProcess(App.SharedData.DeviceModel.BackUpMyFilesURL);
		}

		// User clicked on the access on my mobile
		public void OnAccessMobile_Clicked()
		{
			_IsAnyLinkClicked = true;
			App.LaunchProcess(App.SharedData.DeviceModel.AccessMobileURL);
		}


		// ==================================================
		// == Private methods
		// ==================================================

		private string OnlineLearningCenterPath
		{
			// Address of the Online Learning Center website
			get { return App.SharedData.DeviceModel.OnlineLearningCenterURL; }
		}

		private string DashboardPath
		{
			// Launch a browser to the Dashboard on the device
			get { return "http://" + App.SharedData.DeviceDiscoverySubscription.Results.UserSelectedDevice.IP; }
		}

		private string ViewDrivePath
		{
			// Launch a file browser to view the Public share
			get { return "\\\\" + App.SharedData.DeviceDiscoverySubscription.Results.UserSelectedDevice.IP + "\\" + App.SharedData.DeviceModel.PublicSharePath; }
		}

		/// <summary>
		/// Launch the program used to install the Personal Cloud desktop app.
		/// </summary>
		private void LaunchDesktopAppInstallProgram()
		{
			// The installer is looked for in an "Installs" folder beside the application folder.
			string path = Path.Combine(App.AppFolderPath, "..\\Installs", AppConfig.DesktopAppInstallProgram);
			// The launched process is kept in SharedData rather than discarded.
			App.SharedData.DesktopAppInstallProcess = App.LaunchProcess(path);
		}

		/// <summary>
		/// Creates the shortcuts on the desktop.
		/// 
		/// Makes 3 shortcuts:
		///     1. Online Learning Center, which takes the user to the Learning Center
		///     2. Dashboard, which takes the user to the Dashboard on the device
		///     3. Public, which takes the user to the Public share on the device
		/// </summary>
		private void CreateDesktopShortcuts()
		{
			try
			{
				// The serial number is added to the shortcut name so that the user can
				// know which device these shortcuts are for on the Windows taskbar.

				string serialNumber = " (" + App.SharedData.DeviceDiscoverySubscription.Results.UserSelectedDevice.SerialNumber +")";
				//
				// Online Learning Center shortcut
				//
				string shortcutName = App.SharedData.DeviceModel.OnlineLearningCenterDesktopShortcutName;
				string path = OnlineLearningCenterPath;
				string description = App.SharedData.DeviceModel.OnlineLearningCenterDesktopShortcutDescription;
				string iconResourceName = "OnlineLearningCenter_shortcut.ico";
				Shortcuts.MakeDesktopShortcut(shortcutName, "", path, iconResourceName, 0);

				//
				// Dashboard shortcut
				//
				shortcutName = App.SharedData.DeviceModel.DashboardDesktopShortcutName;
				path = DashboardPath;
				description = App.SharedData.DeviceModel.DashboardDesktopShortcutDescription;
				iconResourceName = "Dashboard_shortcut.ico";
				Shortcuts.MakeDesktopShortcut(shortcutName, serialNumber, path, iconResourceName, 0);

				//
				// Public share shortcut
				//
				shortcutName = App.SharedData.DeviceModel.ShareDesktopShortcutName;
				path = ViewDrivePath;
				description = App.SharedData.DeviceModel.ShareDesktopShortcutDescription;
				iconResourceName = "PublicShare_shortcut.ico";
				// All three shortcuts share one try, so a failure stops the remaining shortcuts
				// but not the rest of Finish.
				Shortcuts.MakeDesktopShortcut(shortcutName, serialNumber, path, iconResourceName, 0);
			}
			catch (System.Exception ex)
			{
				App.Logger.LogError("SetupCompletePage::OnNextButtonClicked", "Threw an exception trying to create the desktop shortcuts", ex);
			}
		}

		private void SetNASDateTimeZone()
		{
			// Get the timezone info which includes a UTC offset and name field
			Dictionary<string, string> tzList = BuildTimezoneList();

			// BuildTimezoneList returns an empty list when the NAS call fails, and then the NAS
			// clock is left unchanged.
			if (tzList == null || tzList.Count == 0)
			{
				return;
			}

			// Get the NAS date/timezone info which includes a name and date/time in seconds since epoch
			WDOrionAPI.Serializable.DateTimeConfiguration nasDateTimeInfo = App.SharedData.REST.GetDateTimeConfiguration(App.SharedData.NasAdminUsername, App.SharedData.NasAdminPassword);

			if (nasDateTimeInfo == null)
			{
				App.Logger.LogError("SetupCompletePage.SetNASDateTimeZone()", "Failed to get NAS time zone");
				return;
			}

			// Get the Windows timezone offset from UTC
			string windowsUtcOffset = System.TimeZoneInfo.Local.BaseUtcOffset.ToString();
			// TimeSpan.ToString writes "-04:30:00" for negative offsets but "05:45:00" with no
			// sign for positive ones, so a '+' is added to match the NAS keys.
			if (windowsUtcOffset[0] != '+' && windowsUtcOffset[0] != '-')
			{
				windowsUtcOffset = windowsUtcOffset.Insert(0, "+");		// Add positive sign which is missing from C# rep!
			}

			// Make sure the windows info looks like the cloud device which always returns a format like this: +00:00, -04:30, +05:45
			windowsUtcOffset = windowsUtcOffset.Substring(0, 6);

			App.Logger.Log("SetupCompletePage.SetNASDateTimeZone()", "Windows time zone UTC offset: " + windowsUtcOffset);

			// Find a NAS timezone entry that matches the windows timezone
			string tzName;
			// The match is by offset only. Several NAS zones can share an offset, and the first
			// one listed is used.
			if (tzList.TryGetValue(windowsUtcOffset, out tzName))
			{
				//
				// Set NAS date/time
				//
				uint secondsSince1970 = DateTimeUtils.GetDateTimeInSecondsSince1970(System.DateTime.Now.ToUniversalTime());
				string dateTime = secondsSince1970.ToString();

				nasDateTimeInfo.TimeZoneName = tzName;
				nasDateTimeInfo.DateTime = dateTime;

				App.SharedData.REST.SetDateTimeConfiguration(nasDateTimeInfo, App.SharedData.NasAdminUsername, App.SharedData.NasAdminPassword);
			}
			else
			{
				App.Logger.LogError("SetupCompletePage.SetNASDateTimeZone()", "Failed to lookup Windows time zone in NAS list");
			}
		}

		private Dictionary<string, string> BuildTimezoneList()
		{
			// Returned list is keyed by a UTC offset and returns the name of the timezone (e.g. (GMT-05:00) Eastern Standard Time (America & Canada))
			Dictionary<string, string> tzList = new Dictionary<string, string>();

			try
			{
				//
				// Get a list of NAS timezone infos
				//
				WDOrionAPI.Serializable.TimeZones tzInfoList = App.SharedData.REST.GetTimeZones(App.SharedData.NasAdminUsername, App.SharedData.NasAdminPassword);

				foreach (WDOrionAPI.Serializable.TimeZone tzInfo in tzInfoList)
				{
					// Fixup the "GMT" field, because C# likes the format: +00:00, they would rather see a "GMT" here
					// The cloud device a format like this instad: +00:00, -04:30, +05:45
					string tzNasDescription = tzInfo.Description.Replace("(GMT)", "(GMT+00:00)");

					// This expects descriptions like "(GMT-05:00) Eastern..." and takes "-05:00"
					// from index 4. A description shorter than 10 characters throws, and the catch
					// below keeps the entries added so far.
					string nasUtcOffsetAndName = tzNasDescription.Substring(4, 6);

					// Make sure there are no duplicatees before adding it to the list
					if (!tzList.ContainsKey(nasUtcOffsetAndName))
					{
						// Store the 'name', you'll use it to set the timezone in the NAS
						tzList.Add(nasUtcOffsetAndName, tzInfo.Name);
					}
				}
			}
			catch (System.Exception ex)
			{
				App.Logger.LogError("SetupCompletePage.BuildTimezoneList", "Threw an exception building the NAS timezone list", ex);
			}

			return tzList;
		}
	}
}
