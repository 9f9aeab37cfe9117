/*
 * Supplies the onboarding UI's images and localized text for the Wi-Fi My Cloud model. The class
 * derives from the discovery library's MyCloudWiFi type for device data and implements
 * IDeviceModel for display. The constructor assigns the four state images to inherited members.
 * The remaining paths and texts come from read-only properties, and each text property asks
 * LocaleMgr.Instance for a resource key every time it is read.
 */
using LormeVia;

namespace Onboarder.DeviceModels
{
    /// <summary>
    /// DeviceModel's map names this class through typeof(MyCloudWiFi) inside the
    /// Onboarder.DeviceModels namespace. That resolves to this subclass rather than its
    /// WDDeviceDiscovery base.
    /// </summary>
    public class MyCloudWiFi : WDDeviceDiscovery.MyCloudWiFi, IDeviceModel
    {
        /// <summary>
        /// The selected, not-selected, pressed and rollover images are inherited members set once
        /// here. They use the assembly-relative resource form "/Onboarder;component/...", so the
        /// image files must be built into the Onboarder assembly at these paths.
        /// </summary>
        public MyCloudWiFi()
        {
            DeviceImagePath_Selected = "/Onboarder;component/Resources/Images/MyCloudWiFi_Selected.png";
            DeviceImagePath_NotSelected = "/Onboarder;component/Resources/Images/MyCloudWiFi_NotSelected.png";
            DeviceImagePath_Pressed = "/Onboarder;component/Resources/Images/MyCloudWiFi_Pressed.png";
            DeviceImagePath_Rollover = "/Onboarder;component/Resources/Images/MyCloudWiFi_Rollover.png";
        }

        #region overbidden properties
        /// <summary>
        /// The logo and device image are fixed getters rather than fields set in the constructor,
        /// so callers cannot change them.
        /// </summary>
        public string LogoImagePath { get { return "/Onboarder;component/Resources/Images/MyCloudWiFi_WDLogo.png"; } }

        public string DeviceImagePath { get { return "/Onboarder;component/Resources/Images/MyCloudWiFi.png"; } }

        /// <summary>
        /// This single-drive model has no drive-slot art and no formatting footnote: both are empty
        /// strings, as for MyCloud.
        /// </summary>
        public string RaidSlotsImagePath { get { return ""; } }

        /// <summary>
        /// The string is fetched on each read and not cached. Text shown after a locale change
        /// therefore follows the lookup in effect at that moment.
        /// </summary>
        public string SearchingForDeviceText { get { return LormeVia.LocaleMgr.Instance.LookupString("SEARCHING_FOR_MCW", ""); } }

        public string OnlineLearningCenterDesktopShortcutName { get { return LormeVia.LocaleMgr.Instance.LookupString("ONLINE_LEARNING_CENTER_MCW", ""); } }
        /// <summary>
        /// Name and description read the same key, so both return identical text. The dashboard and
        /// share shortcuts below follow the same pattern.
        /// </summary>
        public string OnlineLearningCenterDesktopShortcutDescription { get { return LormeVia.LocaleMgr.Instance.LookupString("ONLINE_LEARNING_CENTER_MCW", ""); } }

        public string DashboardDesktopShortcutName { get { return LormeVia.LocaleMgr.Instance.LookupString("DASHBOARD_MCW", ""); } }
        public string DashboardDesktopShortcutDescription { get { return LormeVia.LocaleMgr.Instance.LookupString("DASHBOARD_MCW", ""); } }

        public string ShareDesktopShortcutName { get { return LormeVia.LocaleMgr.Instance.LookupString("VIEW_DRIVE_MCW", ""); } }
        public string ShareDesktopShortcutDescription { get { return LormeVia.LocaleMgr.Instance.LookupString("VIEW_DRIVE_MCW", ""); } }

        public string NoDeviceFound { get { return LormeVia.LocaleMgr.Instance.LookupString("NOT_FOUND_MCW", ""); } }
        /// <summary>
        /// This key ends in _MC, not _MCW like most keys here.
        /// </summary>
        public string DeviceConnectionAdvice { get { return LormeVia.LocaleMgr.Instance.LookupString("DEVICE_CONNECTION_ADVICE_MC", ""); } }

        public string EnablingRemoteAccess { get { return LormeVia.LocaleMgr.Instance.LookupString("ENABLING_REMOTE_ACCESS_DESCRIPTION_MCW", ""); } }
        public string CreateYourUserAccount { get { return LormeVia.LocaleMgr.Instance.LookupString("CREATE_YOUR_USER_ACCOUNT_MCW", ""); } }

        public string CreateYourWD2GoAccount { get { return LormeVia.LocaleMgr.Instance.LookupString("CREATE_YOUR_WD2GO_ACCOUNT_MCW", ""); } }

        public string WD2GoAccountCreated { get { return LormeVia.LocaleMgr.Instance.LookupString("WD2GO_CREATE_ACCOUNT_STATUS_MCW", ""); } }

        /// <summary>
        /// The already-exists case is worded with the login status key, not a WD2Go-specific one.
        /// </summary>
        public string WD2GoAccountAlreadyExists { get { return LormeVia.LocaleMgr.Instance.LookupString("LOGIN_ACCOUNT_STATUS_MCW", ""); } }

        public string CreateAdditionalUsers { get { return LormeVia.LocaleMgr.Instance.LookupString("CREATE_ADDITIONAL_USERS_MCW", ""); } }

        public string RegisterMyDevice { get { return LormeVia.LocaleMgr.Instance.LookupString("REGISTER_MCW", ""); } }

        /// <summary>
        /// This key puts the model suffix in the middle (CONNECT_MC_WIFI) and does not follow the
        /// KEY_MCW pattern. Renaming resources must keep this exact spelling.
        /// </summary>
        public string ConnectYourDevice { get { return LormeVia.LocaleMgr.Instance.LookupString("CONNECT_MC_WIFI", ""); } }
        public string ConnectACAdapter { get { return LormeVia.LocaleMgr.Instance.LookupString("CONNECT_AC_ADAPTER_MCW", ""); } }
        public string LEDReady { get { return LormeVia.LocaleMgr.Instance.LookupString("LED_READY_MCW", ""); } }

        public string SelectDevice { get { return LormeVia.LocaleMgr.Instance.LookupString("SELECT_MCW", ""); } }

        /// <summary>
        /// The warning is split across two keys read separately. Callers show
        /// UpdateFirmwareWarning1 and UpdateFirmwareWarning2 as two pieces, and the rescan texts
        /// below are split the same way.
        /// </summary>
        public string UpdateFirmwareWarning1 { get { return LormeVia.LocaleMgr.Instance.LookupString("UPDATE_YOUR_FIRMWARE_DESCRIPTION1_MCW", ""); } }
        public string UpdateFirmwareWarning2 { get { return LormeVia.LocaleMgr.Instance.LookupString("UPDATE_YOUR_FIRMWARE_DESCRIPTION2_MCW", ""); } }

        public string RescanYourNetwork1 { get { return LormeVia.LocaleMgr.Instance.LookupString("RESCAN_YOUR_NETWORK_DESC1_MCW", ""); } }
        public string RescanYourNetwork2 { get { return LormeVia.LocaleMgr.Instance.LookupString("RESCAN_YOUR_NETWORK_DESC2_MCW", ""); } }

        public string DeviceIsSecured { get { return LormeVia.LocaleMgr.Instance.LookupString("ENTER_ADMIN_PASSWD_DESC_MCW", ""); } }

        public string Congratulations { get { return LormeVia.LocaleMgr.Instance.LookupString("CONGRATULATIONS_MCW", ""); } }

        public string AutomaticallyUpdate { get { return LormeVia.LocaleMgr.Instance.LookupString("SETUP_COMPLETE_AUTOFIRMWARE_UPDATE_DESC_MCW", ""); } }

        public string RenameYourDeviceDescription { get { return LormeVia.LocaleMgr.Instance.LookupString("RENAME_YOUR_DEVICE_DESC_MCW", ""); } }
        public string RenameYourDeviceFootnote { get { return LormeVia.LocaleMgr.Instance.LookupString("RENAME_YOUR_DEVICE_FOOTNOTE_MCW", ""); } }
        /// <summary>
        /// The firmware success text comes from its own key, separate from the automatic-update
        /// description above.
        /// </summary>
        public string FirmwareUpdateSuccessful { get { return LormeVia.LocaleMgr.Instance.LookupString("FW_UPDATE_SUCCESS_DESC_MCW", ""); } }
        public string FormattingFootnote { get { return ""; } }

        #endregion

    }
}
