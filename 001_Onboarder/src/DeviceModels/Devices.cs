/*
 * Supplies the per-model pictures and localized text that the onboarding screens use for four
 * storage device models. Each class pairs the same-named discovery class from WDDeviceDiscovery
 * with the IDeviceModel members, so every model answers the same member names. Each constructor
 * fills four inherited state image paths, and fixed properties return resource paths for the logo,
 * the device and the RAID slots. Every text property calls LocaleMgr.Instance.LookupString with a
 * key made of a shared stem plus a per-model suffix (_MCEX2, _MBL, _MBLD, _MC), and nothing is
 * cached, so each read does a fresh lookup. MyCloudEX2 is the only model that fills
 * RaidSlotsImagePath and FormattingFootnote; the other three return empty strings there.
 */
using WDDeviceDiscovery;
using LormeVia;

namespace Onboarder.DeviceModels
{
    /// <summary>
    /// The base class is written fully qualified because, inside Onboarder.DeviceModels, the bare
    /// name MyCloudEX2 resolves to this class itself, and a class cannot derive from itself; the
    /// other three classes follow the same pattern. Nearly every text key here ends in _MCEX2, and
    /// DeviceConnectionAdvice is the one exception.
    /// </summary>
    public class MyCloudEX2 : WDDeviceDiscovery.MyCloudEX2, IDeviceModel
    {
        /// <summary>
        /// The four state images are assigned to members that this class does not declare, so they
        /// come from the base discovery class. Each value is a WPF pack-style relative path: the
        /// "/Onboarder;component/" prefix points into resources compiled into the Onboarder
        /// assembly. Renaming that assembly or moving the Images folder breaks every path in this
        /// file, and the failure shows only when the image is loaded.
        /// </summary>
        public MyCloudEX2()
        {
            this.DeviceImagePath_Selected    = "/Onboarder;component/Resources/Images/MyCloudEX2_Selected.png";
            this.DeviceImagePath_NotSelected = "/Onboarder;component/Resources/Images/MyCloudEX2_NotSelected.png";
            this.DeviceImagePath_Pressed     = "/Onboarder;component/Resources/Images/MyCloudEX2_Pressed.png";
            this.DeviceImagePath_Rollover    = "/Onboarder;component/Resources/Images/MyCloudEX2_Rollover.png";
        }

        /// <summary>
        /// The logo, device and RAID-slot paths are constants that use the same pack prefix as the
        /// constructor's state images. Unlike those state images, they are get-only and cannot be
        /// changed after construction.
        /// </summary>
        public string LogoImagePath                                     { get { return "/Onboarder;component/Resources/Images/MyCloudEX2_WDLogo.png"; } }
        public string DeviceImagePath                                   { get { return "/Onboarder;component/Resources/Images/MyCloudEX2.png"; } }
        /// <summary>
        /// Of the four models, MyCloudEX2 is the only one that returns a real path here.
        /// MyBookLive, MyBookLiveDuo and MyCloud return an empty string, so any code that loads
        /// this value must handle both cases.
        /// </summary>
        public string RaidSlotsImagePath                                { get { return "/Onboarder;component/Resources/Images/MyCloudEX2_RaidDrives.png"; } }

        /// <summary>
        /// Each text getter runs the lookup on every read and stores nothing. A value read twice
        /// can therefore differ if LocaleMgr's state changes between reads.
        /// </summary>
        public string SearchingForDeviceText                            { get { return LocaleMgr.Instance.LookupString("SEARCHING_FOR_MCEX2"); ; } }
        public string OnlineLearningCenterDesktopShortcutName           { get { return LocaleMgr.Instance.LookupString("ONLINE_LEARNING_CENTER_MCEX2"); ; } }
        /// <summary>
        /// The description reads the same key as the shortcut name above, so both return identical
        /// text. The same holds for the Dashboard pair and the Share pair in every class. Giving a
        /// description its own wording needs a new key.
        /// </summary>
        public string OnlineLearningCenterDesktopShortcutDescription    { get { return LocaleMgr.Instance.LookupString("ONLINE_LEARNING_CENTER_MCEX2"); ; } }
        public string DashboardDesktopShortcutName                      { get { return LocaleMgr.Instance.LookupString("DASHBOARD_MCEX2"); ; } }
        public string DashboardDesktopShortcutDescription               { get { return LocaleMgr.Instance.LookupString("DASHBOARD_MCEX2"); ; } }
        public string ShareDesktopShortcutName                          { get { return LocaleMgr.Instance.LookupString("VIEW_DRIVE_MCEX2"); ; } }
        public string ShareDesktopShortcutDescription                   { get { return LocaleMgr.Instance.LookupString("VIEW_DRIVE_MCEX2"); ; } }
        public string NoDeviceFound                                     { get { return LocaleMgr.Instance.LookupString("NOT_FOUND_MCEX2"); ; } }
        /// <summary>
        /// This key carries the _MC suffix and is shared with the MyCloud class instead of having
        /// an _MCEX2 key. Editing that string changes the advice shown for both models.
        /// </summary>
        public string DeviceConnectionAdvice                            { get { return LocaleMgr.Instance.LookupString("DEVICE_CONNECTION_ADVICE_MC"); ; } }
        public string EnablingRemoteAccess                              { get { return LocaleMgr.Instance.LookupString("ENABLING_REMOTE_ACCESS_DESCRIPTION_MCEX2"); ; } }
        public string CreateYourUserAccount                             { get { return LocaleMgr.Instance.LookupString("CREATE_YOUR_USER_ACCOUNT_MCEX2"); ; } }
        public string CreateYourWD2GoAccount                            { get { return LocaleMgr.Instance.LookupString("CREATE_YOUR_WD2GO_ACCOUNT_MCEX2"); ; } }
        /// <summary>
        /// The key stem (WD2GO_CREATE_ACCOUNT_STATUS) does not match the property name. Search the
        /// string tables by key, not by property name, when changing this text.
        /// </summary>
        public string WD2GoAccountCreated                               { get { return LocaleMgr.Instance.LookupString("WD2GO_CREATE_ACCOUNT_STATUS_MCEX2"); ; } }
        /// <summary>
        /// This property reads a LOGIN_ACCOUNT_STATUS key, not a key named after the property. The
        /// same mapping appears in all four classes.
        /// </summary>
        public string WD2GoAccountAlreadyExists                         { get { return LocaleMgr.Instance.LookupString("LOGIN_ACCOUNT_STATUS_MCEX2"); ; } }
        public string CreateAdditionalUsers                             { get { return LocaleMgr.Instance.LookupString("CREATE_ADDITIONAL_USERS_MCEX2"); ; } }
        public string RegisterMyDevice                                  { get { return LocaleMgr.Instance.LookupString("REGISTER_MCEX2"); ; } }
        public string ConnectYourDevice                                 { get { return LocaleMgr.Instance.LookupString("CONNECT_MCEX2"); ; } }
        public string ConnectACAdapter                                  { get { return LocaleMgr.Instance.LookupString("CONNECT_AC_ADAPTER_MCEX2"); ; } }
        public string LEDReady                                          { get { return LocaleMgr.Instance.LookupString("LED_READY_MCEX2"); ; } }
        public string SelectDevice                                      { get { return LocaleMgr.Instance.LookupString("SELECT_MCEX2"); ; } }
        /// <summary>
        /// The firmware warning is split across two properties backed by DESCRIPTION1 and
        /// DESCRIPTION2 keys. Changing one half without the other can leave the two parts
        /// inconsistent.
        /// </summary>
        public string UpdateFirmwareWarning1                            { get { return LocaleMgr.Instance.LookupString("UPDATE_YOUR_FIRMWARE_DESCRIPTION1_MCEX2"); ; } }
        public string UpdateFirmwareWarning2                            { get { return LocaleMgr.Instance.LookupString("UPDATE_YOUR_FIRMWARE_DESCRIPTION2_MCEX2"); ; } }
        /// <summary>
        /// As with the firmware warning, the rescan text comes from two separate keys, DESC1 and
        /// DESC2, that have to be kept in step.
        /// </summary>
        public string RescanYourNetwork1                                { get { return LocaleMgr.Instance.LookupString("RESCAN_YOUR_NETWORK_DESC1_MCEX2"); ; } }
        public string RescanYourNetwork2                                { get { return LocaleMgr.Instance.LookupString("RESCAN_YOUR_NETWORK_DESC2_MCEX2"); ; } }
        /// <summary>
        /// DeviceIsSecured reads an ENTER_ADMIN_PASSWD_DESC key, so the string table lists this
        /// text under that stem rather than under the property name.
        /// </summary>
        public string DeviceIsSecured                                   { get { return LocaleMgr.Instance.LookupString("ENTER_ADMIN_PASSWD_DESC_MCEX2"); ; } }
        public string Congratulations                                   { get { return LocaleMgr.Instance.LookupString("CONGRATULATIONS_MCEX2"); ; } }
        public string AutomaticallyUpdate                               { get { return LocaleMgr.Instance.LookupString("SETUP_COMPLETE_AUTOFIRMWARE_UPDATE_DESC_MCEX2"); ; } }
        public string RenameYourDeviceDescription                       { get { return LocaleMgr.Instance.LookupString("RENAME_YOUR_DEVICE_DESC_MCEX2"); ; } }
        public string RenameYourDeviceFootnote                          { get { return LocaleMgr.Instance.LookupString("RENAME_YOUR_DEVICE_FOOTNOTE_MCEX2"); ; } }
        public string FirmwareUpdateSuccessful                          { get { return LocaleMgr.Instance.LookupString("FW_UPDATE_SUCCESS_DESC_MCEX2"); ; } }
        /// <summary>
        /// MyCloudEX2 is the only model that looks up a formatting footnote. The other three
        /// classes return an empty string without calling LocaleMgr at all.
        /// </summary>
        public string FormattingFootnote                                { get { return LocaleMgr.Instance.LookupString("FORMATTING_FOOTNOTE_MCEX2"); ; } }
    }
    /// <summary>
    /// Same shape as MyCloudEX2, but keys use the _MBL suffix and this model supplies no RAID-slot
    /// image or formatting footnote. Keys ending _MBL are separate from the _MBLD keys of
    /// MyBookLiveDuo even though the names overlap.
    /// </summary>
    public class MyBookLive : WDDeviceDiscovery.MyBookLive, IDeviceModel
    {
        /// <summary>
        /// Fills the four inherited state images (selected, not selected, pressed, rollover) with
        /// MyBookLive pictures. Every file name starts with the class name, and a new model class
        /// should keep that convention.
        /// </summary>
        public MyBookLive()
        {
            this.DeviceImagePath_Selected    = "/Onboarder;component/Resources/Images/MyBookLive_Selected.png";
            this.DeviceImagePath_NotSelected = "/Onboarder;component/Resources/Images/MyBookLive_NotSelected.png";
            this.DeviceImagePath_Pressed     = "/Onboarder;component/Resources/Images/MyBookLive_Pressed.png";
            this.DeviceImagePath_Rollover    = "/Onboarder;component/Resources/Images/MyBookLive_Rollover.png";
        }

        public string LogoImagePath                                     { get { return "/Onboarder;component/Resources/Images/MyBookLive_WDLogo.png"; } }
        public string DeviceImagePath                                   { get { return "/Onboarder;component/Resources/Images/MyBookLive.png"; } }
        /// <summary>
        /// Returns an empty string instead of a path because this model has no RAID-slot picture
        /// here.
        /// </summary>
        public string RaidSlotsImagePath                                { get { return ""; } }

        public string SearchingForDeviceText                            { get { return LocaleMgr.Instance.LookupString("SEARCHING_FOR_MBL"); ; } }
        public string OnlineLearningCenterDesktopShortcutName           { get { return LocaleMgr.Instance.LookupString("ONLINE_LEARNING_CENTER_MBL"); ; } }
        public string OnlineLearningCenterDesktopShortcutDescription    { get { return LocaleMgr.Instance.LookupString("ONLINE_LEARNING_CENTER_MBL"); ; } }
        public string DashboardDesktopShortcutName                      { get { return LocaleMgr.Instance.LookupString("DASHBOARD_MBL"); ; } }
        public string DashboardDesktopShortcutDescription               { get { return LocaleMgr.Instance.LookupString("DASHBOARD_MBL"); ; } }
        public string ShareDesktopShortcutName                          { get { return LocaleMgr.Instance.LookupString("VIEW_DRIVE_MBL"); ; } }
        public string ShareDesktopShortcutDescription                   { get { return LocaleMgr.Instance.LookupString("VIEW_DRIVE_MBL"); ; } }
        public string NoDeviceFound                                     { get { return LocaleMgr.Instance.LookupString("NOT_FOUND_MBL"); ; } }
        /// <summary>
        /// This key has no model suffix and is shared with MyBookLiveDuo. MyCloudEX2 and MyCloud
        /// use the _MC variant instead, so the four models draw on two connection-advice strings.
        /// </summary>
        public string DeviceConnectionAdvice                            { get { return LocaleMgr.Instance.LookupString("DEVICE_CONNECTION_ADVICE"); ; } }
        public string EnablingRemoteAccess                              { get { return LocaleMgr.Instance.LookupString("ENABLING_REMOTE_ACCESS_DESCRIPTION_MBL"); ; } }
        public string CreateYourUserAccount                             { get { return LocaleMgr.Instance.LookupString("CREATE_YOUR_USER_ACCOUNT_MBL"); ; } }
        public string CreateYourWD2GoAccount                            { get { return LocaleMgr.Instance.LookupString("CREATE_YOUR_WD2GO_ACCOUNT_MBL"); ; } }
        public string WD2GoAccountCreated                               { get { return LocaleMgr.Instance.LookupString("WD2GO_CREATE_ACCOUNT_STATUS_MBL"); ; } }
        public string WD2GoAccountAlreadyExists                         { get { return LocaleMgr.Instance.LookupString("LOGIN_ACCOUNT_STATUS_MBL"); ; } }
        public string CreateAdditionalUsers                             { get { return LocaleMgr.Instance.LookupString("CREATE_ADDITIONAL_USERS_MBL"); ; } }
        public string RegisterMyDevice                                  { get { return LocaleMgr.Instance.LookupString("REGISTER_MBL"); ; } }
        public string ConnectYourDevice                                 { get { return LocaleMgr.Instance.LookupString("CONNECT_MBL"); ; } }
        public string ConnectACAdapter                                  { get { return LocaleMgr.Instance.LookupString("CONNECT_AC_ADAPTER_MBL"); ; } }
        public string LEDReady                                          { get { return LocaleMgr.Instance.LookupString("LED_READY_MBL"); ; } }
        public string SelectDevice                                      { get { return LocaleMgr.Instance.LookupString("SELECT_MBL"); ; } }
        public string UpdateFirmwareWarning1                            { get { return LocaleMgr.Instance.LookupString("UPDATE_YOUR_FIRMWARE_DESCRIPTION1_MBL"); ; } }
        public string UpdateFirmwareWarning2                            { get { return LocaleMgr.Instance.LookupString("UPDATE_YOUR_FIRMWARE_DESCRIPTION2_MBL"); ; } }
        public string RescanYourNetwork1                                { get { return LocaleMgr.Instance.LookupString("RESCAN_YOUR_NETWORK_DESC1_MBL"); ; } }
        public string RescanYourNetwork2                                { get { return LocaleMgr.Instance.LookupString("RESCAN_YOUR_NETWORK_DESC2_MBL"); ; } }
        public string DeviceIsSecured                                   { get { return LocaleMgr.Instance.LookupString("ENTER_ADMIN_PASSWD_DESC_MBL"); ; } }
        public string Congratulations                                   { get { return LocaleMgr.Instance.LookupString("CONGRATULATIONS_MBL"); ; } }
        public string AutomaticallyUpdate                               { get { return LocaleMgr.Instance.LookupString("SETUP_COMPLETE_AUTOFIRMWARE_UPDATE_DESC_MBL"); ; } }
        public string RenameYourDeviceDescription                       { get { return LocaleMgr.Instance.LookupString("RENAME_YOUR_DEVICE_DESC_MBL"); ; } }
        public string RenameYourDeviceFootnote                          { get { return LocaleMgr.Instance.LookupString("RENAME_YOUR_DEVICE_FOOTNOTE_MBL"); ; } }
        public string FirmwareUpdateSuccessful                          { get { return LocaleMgr.Instance.LookupString("FW_UPDATE_SUCCESS_DESC_MBL"); ; } }
        /// <summary>
        /// Returns an empty string with no lookup, so no _MBL formatting key is ever read.
        /// </summary>
        public string FormattingFootnote                                { get { return ""; } }
    }
    /// <summary>
    /// Mirrors MyBookLive with _MBLD-suffixed keys. It shares only the unsuffixed
    /// DeviceConnectionAdvice key with MyBookLive, so editing an _MBL string does not change this
    /// model's text.
    /// </summary>
    public class MyBookLiveDuo : WDDeviceDiscovery.MyBookLiveDuo, IDeviceModel
    {
        /// <summary>
        /// Sets the four inherited state images to MyBookLiveDuo pictures. As in the other
        /// constructors, the paths are fixed strings and nothing checks that the files exist.
        /// </summary>
        public MyBookLiveDuo()
        {
            this.DeviceImagePath_Selected    = "/Onboarder;component/Resources/Images/MyBookLiveDuo_Selected.png";
            this.DeviceImagePath_NotSelected = "/Onboarder;component/Resources/Images/MyBookLiveDuo_NotSelected.png";
            this.DeviceImagePath_Pressed     = "/Onboarder;component/Resources/Images/MyBookLiveDuo_Pressed.png";
            this.DeviceImagePath_Rollover    = "/Onboarder;component/Resources/Images/MyBookLiveDuo_Rollover.png";
        }

        public string LogoImagePath                                     { get { return "/Onboarder;component/Resources/Images/MyBookLiveDuo_WDLogo.png"; } }
        public string DeviceImagePath                                   { get { return "/Onboarder;component/Resources/Images/MyBookLiveDuo.png"; } }
        /// <summary>
        /// Returns an empty string, like MyBookLive and MyCloud. MyCloudEX2 is the only model with
        /// a RAID-slot image.
        /// </summary>
        public string RaidSlotsImagePath                                { get { return ""; } }

        public string SearchingForDeviceText                            { get { return LocaleMgr.Instance.LookupString("SEARCHING_FOR_MBLD"); ; } }
        public string OnlineLearningCenterDesktopShortcutName           { get { return LocaleMgr.Instance.LookupString("ONLINE_LEARNING_CENTER_MBLD"); ; } }
        public string OnlineLearningCenterDesktopShortcutDescription    { get { return LocaleMgr.Instance.LookupString("ONLINE_LEARNING_CENTER_MBLD"); ; } }
        public string DashboardDesktopShortcutName                      { get { return LocaleMgr.Instance.LookupString("DASHBOARD_MBLD"); ; } }
        public string DashboardDesktopShortcutDescription               { get { return LocaleMgr.Instance.LookupString("DASHBOARD_MBLD"); ; } }
        public string ShareDesktopShortcutName                          { get { return LocaleMgr.Instance.LookupString("VIEW_DRIVE_MBLD"); ; } }
        public string ShareDesktopShortcutDescription                   { get { return LocaleMgr.Instance.LookupString("VIEW_DRIVE_MBLD"); ; } }
        public string NoDeviceFound                                     { get { return LocaleMgr.Instance.LookupString("NOT_FOUND_MBLD"); ; } }
        /// <summary>
        /// This key is the same unsuffixed one that MyBookLive uses, so both models show identical
        /// connection advice.
        /// </summary>
        public string DeviceConnectionAdvice                            { get { return LocaleMgr.Instance.LookupString("DEVICE_CONNECTION_ADVICE"); ; } }
        public string EnablingRemoteAccess                              { get { return LocaleMgr.Instance.LookupString("ENABLING_REMOTE_ACCESS_DESCRIPTION_MBLD"); ; } }
        public string CreateYourUserAccount                             { get { return LocaleMgr.Instance.LookupString("CREATE_YOUR_USER_ACCOUNT_MBLD"); ; } }
        public string CreateYourWD2GoAccount                            { get { return LocaleMgr.Instance.LookupString("CREATE_YOUR_WD2GO_ACCOUNT_MBLD"); ; } }
        public string WD2GoAccountCreated                               { get { return LocaleMgr.Instance.LookupString("WD2GO_CREATE_ACCOUNT_STATUS_MBLD"); ; } }
        public string WD2GoAccountAlreadyExists                         { get { return LocaleMgr.Instance.LookupString("LOGIN_ACCOUNT_STATUS_MBLD"); ; } }
        public string CreateAdditionalUsers                             { get { return LocaleMgr.Instance.LookupString("CREATE_ADDITIONAL_USERS_MBLD"); ; } }
        public string RegisterMyDevice                                  { get { return LocaleMgr.Instance.LookupString("REGISTER_MBLD"); ; } }
        public string ConnectYourDevice                                 { get { return LocaleMgr.Instance.LookupString("CONNECT_MBLD"); ; } }
        public string ConnectACAdapter                                  { get { return LocaleMgr.Instance.LookupString("CONNECT_AC_ADAPTER_MBLD"); ; } }
        public string LEDReady                                          { get { return LocaleMgr.Instance.LookupString("LED_READY_MBLD"); ; } }
        public string SelectDevice                                      { get { return LocaleMgr.Instance.LookupString("SELECT_MBLD"); ; } }
        public string UpdateFirmwareWarning1                            { get { return LocaleMgr.Instance.LookupString("UPDATE_YOUR_FIRMWARE_DESCRIPTION1_MBLD"); ; } }
        public string UpdateFirmwareWarning2                            { get { return LocaleMgr.Instance.LookupString("UPDATE_YOUR_FIRMWARE_DESCRIPTION2_MBLD"); ; } }
        public string RescanYourNetwork1                                { get { return LocaleMgr.Instance.LookupString("RESCAN_YOUR_NETWORK_DESC1_MBLD"); ; } }
        public string RescanYourNetwork2                                { get { return LocaleMgr.Instance.LookupString("RESCAN_YOUR_NETWORK_DESC2_MBLD"); ; } }
        public string DeviceIsSecured                                   { get { return LocaleMgr.Instance.LookupString("ENTER_ADMIN_PASSWD_DESC_MBLD"); ; } }
        public string Congratulations                                   { get { return LocaleMgr.Instance.LookupString("CONGRATULATIONS_MBLD"); ; } }
        public string AutomaticallyUpdate                               { get { return LocaleMgr.Instance.LookupString("SETUP_COMPLETE_AUTOFIRMWARE_UPDATE_DESC_MBLD"); ; } }
        public string RenameYourDeviceDescription                       { get { return LocaleMgr.Instance.LookupString("RENAME_YOUR_DEVICE_DESC_MBLD"); ; } }
        public string RenameYourDeviceFootnote                          { get { return LocaleMgr.Instance.LookupString("RENAME_YOUR_DEVICE_FOOTNOTE_MBLD"); ; } }
        public string FirmwareUpdateSuccessful                          { get { return LocaleMgr.Instance.LookupString("FW_UPDATE_SUCCESS_DESC_MBLD"); ; } }
        /// <summary>
        /// Returns an empty string without calling LocaleMgr, the same as MyBookLive and MyCloud.
        /// </summary>
        public string FormattingFootnote                                { get { return ""; } }
    }
    /// <summary>
    /// Keys use the _MC suffix. MyCloudEX2 borrows this class's DeviceConnectionAdvice key, so that
    /// one string serves two models.
    /// </summary>
    public class MyCloud : WDDeviceDiscovery.MyCloud, IDeviceModel
    {
        /// <summary>
        /// Fills the four inherited state images with MyCloud pictures, using the same pack prefix
        /// and naming pattern as the other three constructors.
        /// </summary>
        public MyCloud()
        {
            this.DeviceImagePath_Selected    = "/Onboarder;component/Resources/Images/MyCloud_Selected.png";
            this.DeviceImagePath_NotSelected = "/Onboarder;component/Resources/Images/MyCloud_NotSelected.png";
            this.DeviceImagePath_Pressed     = "/Onboarder;component/Resources/Images/MyCloud_Pressed.png";
            this.DeviceImagePath_Rollover    = "/Onboarder;component/Resources/Images/MyCloud_Rollover.png";
        }

        public string LogoImagePath                                     { get { return "/Onboarder;component/Resources/Images/MyCloud_WDLogo.png"; } }
        public string DeviceImagePath                                   { get { return "/Onboarder;component/Resources/Images/MyCloud.png"; } }
        /// <summary>
        /// Returns an empty string, so this model shows no RAID-slot picture.
        /// </summary>
        public string RaidSlotsImagePath                                { get { return ""; } }

        public string SearchingForDeviceText                            { get { return LocaleMgr.Instance.LookupString("SEARCHING_FOR_MC"); ; } }
        public string OnlineLearningCenterDesktopShortcutName           { get { return LocaleMgr.Instance.LookupString("ONLINE_LEARNING_CENTER_MC"); ; } }
        public string OnlineLearningCenterDesktopShortcutDescription    { get { return LocaleMgr.Instance.LookupString("ONLINE_LEARNING_CENTER_MC"); ; } }
        public string DashboardDesktopShortcutName                      { get { return LocaleMgr.Instance.LookupString("DASHBOARD_MC"); ; } }
        public string DashboardDesktopShortcutDescription               { get { return LocaleMgr.Instance.LookupString("DASHBOARD_MC"); ; } }
        public string ShareDesktopShortcutName                          { get { return LocaleMgr.Instance.LookupString("VIEW_DRIVE_MC"); ; } }
        public string ShareDesktopShortcutDescription                   { get { return LocaleMgr.Instance.LookupString("VIEW_DRIVE_MC"); ; } }
        public string NoDeviceFound                                     { get { return LocaleMgr.Instance.LookupString("NOT_FOUND_MC"); ; } }
        /// <summary>
        /// The DEVICE_CONNECTION_ADVICE_MC key is also read by MyCloudEX2, so a change here changes
        /// both models.
        /// </summary>
        public string DeviceConnectionAdvice                            { get { return LocaleMgr.Instance.LookupString("DEVICE_CONNECTION_ADVICE_MC"); ; } }
        public string EnablingRemoteAccess                              { get { return LocaleMgr.Instance.LookupString("ENABLING_REMOTE_ACCESS_DESCRIPTION_MC"); ; } }
        public string CreateYourUserAccount                             { get { return LocaleMgr.Instance.LookupString("CREATE_YOUR_USER_ACCOUNT_MC"); ; } }
        public string CreateYourWD2GoAccount                            { get { return LocaleMgr.Instance.LookupString("CREATE_YOUR_WD2GO_ACCOUNT_MC"); ; } }
        public string WD2GoAccountCreated                               { get { return LocaleMgr.Instance.LookupString("WD2GO_CREATE_ACCOUNT_STATUS_MC"); ; } }
        public string WD2GoAccountAlreadyExists                         { get { return LocaleMgr.Instance.LookupString("LOGIN_ACCOUNT_STATUS_MC"); ; } }
        public string CreateAdditionalUsers                             { get { return LocaleMgr.Instance.LookupString("CREATE_ADDITIONAL_USERS_MC"); ; } }
        public string RegisterMyDevice                                  { get { return LocaleMgr.Instance.LookupString("REGISTER_MC"); ; } }
        public string ConnectYourDevice                                 { get { return LocaleMgr.Instance.LookupString("CONNECT_MC"); ; } }
        public string ConnectACAdapter                                  { get { return LocaleMgr.Instance.LookupString("CONNECT_AC_ADAPTER_MC"); ; } }
        public string LEDReady                                          { get { return LocaleMgr.Instance.LookupString("LED_READY_MC"); ; } }
        public string SelectDevice                                      { get { return LocaleMgr.Instance.LookupString("SELECT_MC"); ; } }
        public string UpdateFirmwareWarning1                            { get { return LocaleMgr.Instance.LookupString("UPDATE_YOUR_FIRMWARE_DESCRIPTION1_MC"); ; } }
        public string UpdateFirmwareWarning2                            { get { return LocaleMgr.Instance.LookupString("UPDATE_YOUR_FIRMWARE_DESCRIPTION2_MC"); ; } }
        public string RescanYourNetwork1                                { get { return LocaleMgr.Instance.LookupString("RESCAN_YOUR_NETWORK_DESC1_MC"); ; } }
        public string RescanYourNetwork2                                { get { return LocaleMgr.Instance.LookupString("RESCAN_YOUR_NETWORK_DESC2_MC"); ; } }
        public string DeviceIsSecured                                   { get { return LocaleMgr.Instance.LookupString("ENTER_ADMIN_PASSWD_DESC_MC"); ; } }
        public string Congratulations                                   { get { return LocaleMgr.Instance.LookupString("CONGRATULATIONS_MC"); ; } }
        public string AutomaticallyUpdate                               { get { return LocaleMgr.Instance.LookupString("SETUP_COMPLETE_AUTOFIRMWARE_UPDATE_DESC_MC"); ; } }
        public string RenameYourDeviceDescription                       { get { return LocaleMgr.Instance.LookupString("RENAME_YOUR_DEVICE_DESC_MC"); ; } }
        public string RenameYourDeviceFootnote                          { get { return LocaleMgr.Instance.LookupString("RENAME_YOUR_DEVICE_FOOTNOTE_MC"); ; } }
        public string FirmwareUpdateSuccessful                          { get { return LocaleMgr.Instance.LookupString("FW_UPDATE_SUCCESS_DESC_MC"); ; } }
        /// <summary>
        /// Returns an empty string without a lookup. MyCloudEX2 is the only model with a formatting
        /// footnote.
        /// </summary>
        public string FormattingFootnote                                { get { return ""; } }
    }
}
