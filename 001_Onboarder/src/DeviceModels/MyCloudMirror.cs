/*
 * Gives the onboarding flow the images and localized text for one device model through
 * IDeviceModel, on top of a WDDeviceDiscovery base class. The constructor assigns four inherited
 * image paths used for list states. The remaining members are read-only getters: images resolve to
 * fixed WPF resource paths, and texts call LocaleMgr afresh on every access with keys ending in
 * _MCM. Nothing is stored, so a change in the locale manager shows up on the next read.
 */
namespace Onboarder.DeviceModels
{
    public class MyCloudMirror : WDDeviceDiscovery.MyCloudMirror, IDeviceModel
    {
        /// <summary>
        /// These inherited image members are assigned once here. They cover selected, not selected,
        /// pressed and rollover states, each pointing at a MyCloudMirror file in the Onboarder
        /// assembly's Resources/Images folder.
        /// </summary>
        public MyCloudMirror()
        {
            DeviceImagePath_Selected = "/Onboarder;component/Resources/Images/MyCloudMirror_Selected.png";
            DeviceImagePath_NotSelected = "/Onboarder;component/Resources/Images/MyCloudMirror_NotSelected.png";
            DeviceImagePath_Pressed = "/Onboarder;component/Resources/Images/MyCloudMirror_Pressed.png";
            DeviceImagePath_Rollover = "/Onboarder;component/Resources/Images/MyCloudMirror_Rollover.png";
        }

        /// <summary>
        /// Returned as literals, these three paths cannot be changed per instance, unlike the state
        /// images set in the constructor.
        /// </summary>
        public string LogoImagePath { get { return "/Onboarder;component/Resources/Images/MyCloudMirror_WDLogo.png"; } }

        public string DeviceImagePath { get { return "/Onboarder;component/Resources/Images/MyCloudMirror.png"; } }

        public string RaidSlotsImagePath { get { return "/Onboarder;component/Resources/Images/MyCloudMirror_RaidDrives.png"; } }

        public string SearchingForDeviceText { get { return LormeVia.LocaleMgr.Instance.LookupString("SEARCHING_FOR_MCM"); } }

        /// <summary>
        /// The shortcut name and description getters share one key per pair, so a shortcut's name
        /// and description read the same text.
        /// </summary>
        public string OnlineLearningCenterDesktopShortcutName { get { return LormeVia.LocaleMgr.Instance.LookupString("ONLINE_LEARNING_CENTER_MCM"); } }

        public string OnlineLearningCenterDesktopShortcutDescription { get { return LormeVia.LocaleMgr.Instance.LookupString("ONLINE_LEARNING_CENTER_MCM"); } }

        public string DashboardDesktopShortcutName { get { return LormeVia.LocaleMgr.Instance.LookupString("DASHBOARD_MCM"); } }

        public string DashboardDesktopShortcutDescription { get { return LormeVia.LocaleMgr.Instance.LookupString("DASHBOARD_MCM"); } }

        public string ShareDesktopShortcutName { get { return LormeVia.LocaleMgr.Instance.LookupString("VIEW_DRIVE_MCM"); } }

        public string ShareDesktopShortcutDescription { get { return LormeVia.LocaleMgr.Instance.LookupString("VIEW_DRIVE_MCM"); } }

        public string NoDeviceFound { get { return LormeVia.LocaleMgr.Instance.LookupString("NOT_FOUND_MCM"); } }

        /// <summary>
        /// This is the one text key without the _MCM suffix; MyCloudEX4 reads the same _MC key, so
        /// both models show identical connection advice.
        /// </summary>
        public string DeviceConnectionAdvice { get { return LormeVia.LocaleMgr.Instance.LookupString("DEVICE_CONNECTION_ADVICE_MC"); } }

        public string EnablingRemoteAccess { get { return LormeVia.LocaleMgr.Instance.LookupString("ENABLING_REMOTE_ACCESS_DESCRIPTION_MCM"); } }

        public string CreateYourUserAccount { get { return LormeVia.LocaleMgr.Instance.LookupString("CREATE_YOUR_USER_ACCOUNT_MCM"); } }

        public string CreateYourWD2GoAccount { get { return LormeVia.LocaleMgr.Instance.LookupString("CREATE_YOUR_WD2GO_ACCOUNT_MCM"); } }

        public string WD2GoAccountCreated { get { return LormeVia.LocaleMgr.Instance.LookupString("WD2GO_CREATE_ACCOUNT_STATUS_MCM"); } }

        public string WD2GoAccountAlreadyExists { get { return LormeVia.LocaleMgr.Instance.LookupString("LOGIN_ACCOUNT_STATUS_MCM"); } }

        public string CreateAdditionalUsers { get { return LormeVia.LocaleMgr.Instance.LookupString("CREATE_ADDITIONAL_USERS_MCM"); } }

        public string RegisterMyDevice { get { return LormeVia.LocaleMgr.Instance.LookupString("REGISTER_MCM"); } }

        public string ConnectYourDevice { get { return LormeVia.LocaleMgr.Instance.LookupString("CONNECT_MCM"); } }

        public string ConnectACAdapter { get { return LormeVia.LocaleMgr.Instance.LookupString("CONNECT_AC_ADAPTER_MCM"); } }

        public string LEDReady { get { return LormeVia.LocaleMgr.Instance.LookupString("LED_READY_MCM"); } }

        public string SelectDevice { get { return LormeVia.LocaleMgr.Instance.LookupString("SELECT_MCM"); } }

        /// <summary>
        /// Warnings and rescan descriptions come as two numbered keys each, looked up separately,
        /// so each half can be edited or translated on its own.
        /// </summary>
        public string UpdateFirmwareWarning1 { get { return LormeVia.LocaleMgr.Instance.LookupString("UPDATE_YOUR_FIRMWARE_DESCRIPTION1_MCM"); } }

        public string UpdateFirmwareWarning2 { get { return LormeVia.LocaleMgr.Instance.LookupString("UPDATE_YOUR_FIRMWARE_DESCRIPTION2_MCM"); } }

        public string RescanYourNetwork1 { get { return LormeVia.LocaleMgr.Instance.LookupString("RESCAN_YOUR_NETWORK_DESC1_MCM"); } }

        public string RescanYourNetwork2 { get { return LormeVia.LocaleMgr.Instance.LookupString("RESCAN_YOUR_NETWORK_DESC2_MCM"); } }

        public string DeviceIsSecured { get { return LormeVia.LocaleMgr.Instance.LookupString("ENTER_ADMIN_PASSWD_DESC_MCM"); } }

        public string Congratulations { get { return LormeVia.LocaleMgr.Instance.LookupString("CONGRATULATIONS_MCM"); } }

        public string AutomaticallyUpdate { get { return LormeVia.LocaleMgr.Instance.LookupString("SETUP_COMPLETE_AUTOFIRMWARE_UPDATE_DESC_MCM"); } }
        
        public string RenameYourDeviceDescription { get { return LormeVia.LocaleMgr.Instance.LookupString("RENAME_YOUR_DEVICE_DESC_MCM"); } }

        public string RenameYourDeviceFootnote { get { return LormeVia.LocaleMgr.Instance.LookupString("RENAME_YOUR_DEVICE_FOOTNOTE_MCM"); } }

        public string FirmwareUpdateSuccessful { get { return LormeVia.LocaleMgr.Instance.LookupString("FW_UPDATE_SUCCESS_DESC_MCM"); } }

        /// <summary>
        /// The last getter follows the same pattern as the rest: the key string is passed to
        /// LookupString on each call and its result is returned unchanged.
        /// </summary>
        public string FormattingFootnote { get { return LormeVia.LocaleMgr.Instance.LookupString("FORMATTING_FOOTNOTE_MCM"); } }
    }
}
