/*
 * Supplies the onboarding screens with the artwork and localized wording for one device model,
 * built on a class from WDDeviceDiscovery and exposed through IDeviceModel. The constructor fills
 * four inherited image-path members for the selection states, and every other property is
 * read-only. Image properties return fixed WPF resource paths. Each text property does a fresh
 * LocaleMgr lookup on every read, so nothing is cached here and the text follows whatever locale
 * the manager holds at that moment. Almost every lookup key ends in _MCEX4, which ties this class
 * to its own string set.
 */
namespace Onboarder.DeviceModels
{
    public class MyCloudEX4 : WDDeviceDiscovery.MyCloudEX4, IDeviceModel
    {
        /// <summary>
        /// Sets the inherited per-state images (selected, not selected, pressed, rollover) at
        /// construction, so they exist as soon as an instance does. The paths use the WPF resource
        /// form that names the Onboarder assembly and a file under Resources/Images.
        /// </summary>
        public MyCloudEX4()
        {
            DeviceImagePath_Selected = "/Onboarder;component/Resources/Images/MyCloudEX4_Selected.png";
            DeviceImagePath_NotSelected = "/Onboarder;component/Resources/Images/MyCloudEX4_NotSelected.png";
            DeviceImagePath_Pressed = "/Onboarder;component/Resources/Images/MyCloudEX4_Pressed.png";
            DeviceImagePath_Rollover = "/Onboarder;component/Resources/Images/MyCloudEX4_Rollover.png";
        }

        /// <summary>
        /// The logo, device and RAID-slot images are constant getters, so unlike the four state
        /// images they cannot be reassigned after construction.
        /// </summary>
        public string LogoImagePath { get { return "/Onboarder;component/Resources/Images/MyCloudEX4_WDLogo.png"; } }

        public string DeviceImagePath { get { return "/Onboarder;component/Resources/Images/MyCloudEX4.png"; } }

        public string RaidSlotsImagePath { get { return "/Onboarder;component/Resources/Images/MyCloudEX4_RaidDrives.png"; } }

        public string SearchingForDeviceText { get { return LormeVia.LocaleMgr.Instance.LookupString("SEARCHING_FOR_MCEX4"); } }

        /// <summary>
        /// Each shortcut name and its description pass the same key, so each pair yields identical
        /// text; changing only one of the two keys would make them differ.
        /// </summary>
        public string OnlineLearningCenterDesktopShortcutName { get { return LormeVia.LocaleMgr.Instance.LookupString("ONLINE_LEARNING_CENTER_MCEX4"); } }

        public string OnlineLearningCenterDesktopShortcutDescription { get { return LormeVia.LocaleMgr.Instance.LookupString("ONLINE_LEARNING_CENTER_MCEX4"); } }

        public string DashboardDesktopShortcutName { get { return LormeVia.LocaleMgr.Instance.LookupString("DASHBOARD_MCEX4"); } }

        public string DashboardDesktopShortcutDescription { get { return LormeVia.LocaleMgr.Instance.LookupString("DASHBOARD_MCEX4"); } }

        public string ShareDesktopShortcutName { get { return LormeVia.LocaleMgr.Instance.LookupString("VIEW_DRIVE_MCEX4"); } }

        public string ShareDesktopShortcutDescription { get { return LormeVia.LocaleMgr.Instance.LookupString("VIEW_DRIVE_MCEX4"); } }
  
        public string NoDeviceFound { get { return LormeVia.LocaleMgr.Instance.LookupString("NOT_FOUND_MCEX4"); } }

        /// <summary>
        /// This key ends in _MC rather than _MCEX4, and MyCloudMirror uses the same key, so editing
        /// that string changes the advice for both models.
        /// </summary>
        public string DeviceConnectionAdvice { get { return LormeVia.LocaleMgr.Instance.LookupString("DEVICE_CONNECTION_ADVICE_MC"); } }

        public string EnablingRemoteAccess { get { return LormeVia.LocaleMgr.Instance.LookupString("ENABLING_REMOTE_ACCESS_DESCRIPTION_MCEX4"); } }

        public string CreateYourUserAccount { get { return LormeVia.LocaleMgr.Instance.LookupString("CREATE_YOUR_USER_ACCOUNT_MCEX4"); } }

        public string CreateYourWD2GoAccount { get { return LormeVia.LocaleMgr.Instance.LookupString("CREATE_YOUR_WD2GO_ACCOUNT_MCEX4"); } }

        public string WD2GoAccountCreated { get { return LormeVia.LocaleMgr.Instance.LookupString("WD2GO_CREATE_ACCOUNT_STATUS_MCEX4"); } }

        public string WD2GoAccountAlreadyExists { get { return LormeVia.LocaleMgr.Instance.LookupString("LOGIN_ACCOUNT_STATUS_MCEX4"); } }

        public string CreateAdditionalUsers { get { return LormeVia.LocaleMgr.Instance.LookupString("CREATE_ADDITIONAL_USERS_MCEX4"); } }

        public string RegisterMyDevice { get { return LormeVia.LocaleMgr.Instance.LookupString("REGISTER_MCEX4"); } }

        public string ConnectYourDevice { get { return LormeVia.LocaleMgr.Instance.LookupString("CONNECT_MCEX4"); } }

        public string ConnectACAdapter { get { return LormeVia.LocaleMgr.Instance.LookupString("CONNECT_AC_ADAPTER_MCEX4"); } }

        public string LEDReady { get { return LormeVia.LocaleMgr.Instance.LookupString("LED_READY_MCEX4"); } }

        public string SelectDevice { get { return LormeVia.LocaleMgr.Instance.LookupString("SELECT_MCEX4"); } }

        /// <summary>
        /// The firmware warning and the rescan text are each split into two numbered keys; the two
        /// halves are separate lookups made independently on every read.
        /// </summary>
        public string UpdateFirmwareWarning1 { get { return LormeVia.LocaleMgr.Instance.LookupString("UPDATE_YOUR_FIRMWARE_DESCRIPTION1_MCEX4"); } }

        public string UpdateFirmwareWarning2 { get { return LormeVia.LocaleMgr.Instance.LookupString("UPDATE_YOUR_FIRMWARE_DESCRIPTION2_MCEX4"); } }

        public string RescanYourNetwork1 { get { return LormeVia.LocaleMgr.Instance.LookupString("RESCAN_YOUR_NETWORK_DESC1_MCEX4"); } }

        public string RescanYourNetwork2 { get { return LormeVia.LocaleMgr.Instance.LookupString("RESCAN_YOUR_NETWORK_DESC2_MCEX4"); } }

        public string DeviceIsSecured { get { return LormeVia.LocaleMgr.Instance.LookupString("ENTER_ADMIN_PASSWD_DESC_MCEX4"); } }

        public string Congratulations { get { return LormeVia.LocaleMgr.Instance.LookupString("CONGRATULATIONS_MCEX4"); } }

        public string AutomaticallyUpdate { get { return LormeVia.LocaleMgr.Instance.LookupString("SETUP_COMPLETE_AUTOFIRMWARE_UPDATE_DESC_MCEX4"); } }

        public string RenameYourDeviceDescription { get { return LormeVia.LocaleMgr.Instance.LookupString("RENAME_YOUR_DEVICE_DESC_MCEX4"); } }

        public string RenameYourDeviceFootnote { get { return LormeVia.LocaleMgr.Instance.LookupString("RENAME_YOUR_DEVICE_FOOTNOTE_MCEX4"); } }

        public string FirmwareUpdateSuccessful { get { return LormeVia.LocaleMgr.Instance.LookupString("FW_UPDATE_SUCCESS_DESC_MCEX4"); } }

        /// <summary>
        /// As with the other text properties, whatever LookupString returns for a key is passed
        /// straight through; this class adds no fallback or formatting of its own.
        /// </summary>
        public string FormattingFootnote { get { return LormeVia.LocaleMgr.Instance.LookupString("FORMATTING_FOOTNOTE_MCEX4"); } }
    }
}
