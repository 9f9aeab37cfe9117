/*
 * Describes two device models, My Book Live and My Book Live Duo, as concrete DiscoverableDevice
 * subclasses. Their overrides return fixed per-model data: a model enum value, identity flags, a
 * display name, a model number, a UPnP device URN, a short name, WPF image resource paths,
 * localized strings and help links. Neither class holds state; every getter either returns a
 * constant or asks LormeVia.LocaleMgr.Instance for the string under a model-specific key each time
 * it is read. TalbeDexDiscoveryEngine.Init reads UPnPDisoveryUri from the chosen device, so that
 * URN decides which device type a scan looks for.
 */
using System.Windows;
using System.Windows.Controls;
using Onboarder.Utilities;
using TalbeDex;

namespace WDDeviceDiscovery
{
    /// <summary>
    /// My Book Live model. Of the identity flags it overrides only IsMyBookLive and
    /// IsFirstGeneration, both true, so any other flag keeps its base class value.
    /// </summary>
    public class MyBookLive : DiscoverableDevice
    {
        /// <summary>
        /// Ties this class to its eDeviceModels entry; the Duo class below returns MyBookLiveDuo
        /// instead.
        /// </summary>
        public override DiscoverableDevice.eDeviceModels Model
        {
            get { return DiscoverableDevice.eDeviceModels.MyBookLive; }
        }

        public override bool IsMyBookLive
        {
            get { return true; }
        }

        /// <summary>
        /// Both classes here report true, so this flag alone cannot tell them apart; Model or the
        /// IsMyBookLive and IsMyBookLiveDuo flags do that.
        /// </summary>
        public override bool IsFirstGeneration
        {
            get { return true; }
        }

        public override string Name
        {
            get { return "My Book Live"; }
        }

        /// <summary>
        /// Fixed model number; the Duo's model number also appears inside its UPnP URN.
        /// </summary>
        public override string ModelNumber
        {
            get { return "AP1NC"; }
        }

        /// <summary>
        /// TalbeDexDiscoveryEngine.Init passes this URN as the sole entry of DiscoverDeviceTypes,
        /// so a scan started for this device asks only for this device type. The Duo returns a
        /// different URN string.
        /// </summary>
        public override string UPnPDisoveryUri
        {
            get
            {
                return "urn:schemas-upnp-org:device:WdNAS:1";
            }
        }

        /// <summary>
        /// Lower-case short tag; most locale keys below use its upper-case form as a suffix, e.g.
        /// mbl and SEARCHING_FOR_MBL.
        /// </summary>
        public override string ShortName
        {
            get
            {
                return "mbl";
            }
        }

        /// <summary>
        /// All image paths are WPF component resource paths into the Onboarder assembly, so the PNG
        /// files must be built into that assembly as resources for these strings to resolve.
        /// </summary>
        public override string LogoImagePath
        {
            get { return "/Onboarder;component/Resources/Images/MyBookLive_WDLogo.png"; }
        }

        public override string DeviceImagePath
        {
            get { return "/Onboarder;component/Resources/Images/MyBookLive.png"; }
        }

        /// <summary>
        /// The Selected, NotSelected, Pressed and Rollover variants give one image per visual state
        /// of the same device picture, each named MyBookLive_ followed by the state name and .png.
        /// </summary>
        public override string DeviceImagePath_Selected
        {
            get { return "/Onboarder;component/Resources/Images/MyBookLive_Selected.png"; }
        }

        public override string DeviceImagePath_NotSelected
        {
            get { return "/Onboarder;component/Resources/Images/MyBookLive_NotSelected.png"; }
        }

        public override string DeviceImagePath_Pressed
        {
            get { return "/Onboarder;component/Resources/Images/MyBookLive_Pressed.png"; }
        }

        public override string DeviceImagePath_Rollover
        {
            get { return "/Onboarder;component/Resources/Images/MyBookLive_Rollover.png"; }
        }

        public override string InsideYourHome
        {
            // Each localized getter calls LookupString on every read and caches nothing, so the
            // returned text is whatever LocaleMgr yields at that moment.
            get { return LormeVia.LocaleMgr.Instance.LookupString("INSIDE_YOUR_HOME_MBL"); }
        }

        public override string SearchingForDeviceText
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("SEARCHING_FOR_MBL"); }
        }

        /// <summary>
        /// Shortcut name and description share one key, so both getters of this pair return the
        /// same text; the Dashboard and Share pairs below work the same way.
        /// </summary>
        public override string OnlineLearningCenterDesktopShortcutName
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("ONLINE_LEARNING_CENTER_MBL"); }
        }

        public override string OnlineLearningCenterDesktopShortcutDescription
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("ONLINE_LEARNING_CENTER_MBL"); }
        }

        public override string DashboardDesktopShortcutName
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("DASHBOARD_MBL"); }
        }

        public override string DashboardDesktopShortcutDescription
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("DASHBOARD_MBL"); }
        }

        public override string ShareDesktopShortcutName
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("VIEW_DRIVE_MBL"); }
        }

        public override string ShareDesktopShortcutDescription
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("VIEW_DRIVE_MBL"); }
        }

        public override string NoDeviceFound
        {
            // This key spells out the model name instead of using the MBL suffix found on most
            // other keys.
            get { return LormeVia.LocaleMgr.Instance.LookupString("NO_MY_BOOK_LIVE_FOUND"); }
        }

        public override string EnablingRemoteAccess
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("ENABLING_REMOTE_ACCESS_DESCRIPTION_MBL"); }
        }

        public override string WD2GoAccountCreated
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("WD2GO_CREATE_ACCOUNT_STATUS_MBL"); }
        }

        /// <summary>
        /// The already-exists text comes from a LOGIN_ACCOUNT_STATUS key, while the created text
        /// above comes from a WD2GO key.
        /// </summary>
        public override string WD2GoAccountAlreadyExists
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("LOGIN_ACCOUNT_STATUS_MBL"); }
        }

        public override string RegisterMyDevice
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("REGISTER_MY_BOOK_LIVE"); }
        }

        public override string ConnectYourDevice
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("CONNECT_MY_BOOK_LIVE"); }
        }

        public override string ConnectACAdapter
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("CONNECT_AC_ADAPTER_MBL"); }
        }

        public override string LEDGreen
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("LED_GREEN_MBL"); }
        }

        public override string SelectDevice
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("SELECT_MBL"); }
        }

        /// <summary>
        /// Firmware warning and rescan text are each split across two numbered keys, DESCRIPTION1
        /// and DESCRIPTION2 or DESC1 and DESC2, each returned by its own property.
        /// </summary>
        public override string UpdateFirmwareWarning1
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("UPDATE_YOUR_FIRMWARE_DESCRIPTION1_MBL"); }
        }

        public override string UpdateFirmwareWarning2
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("UPDATE_YOUR_FIRMWARE_DESCRIPTION2_MBL"); }
        }

        public override string RescanYourNetwork1
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("RESCAN_YOUR_NETWORK_DESC1_MBL"); }
        }

        public override string RescanYourNetwork2
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("RESCAN_YOUR_NETWORK_DESC2_MBL"); }
        }

        public override string Congratulations
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("CONGRATULATIONS_MBL"); }
        }

        public override string AutomaticallyUpdate
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("SETUP_COMPLETE_AUTOFIRMWARE_UPDATE_DESC_MBL"); }
        }

        /// <summary>
        /// Help links are fixed strings and are not localized; between the two models only the id
        /// and groupid query values differ.
        /// </summary>
        public override string UserManualURL
        {
            get
            {
                return "http://products.vendor.example/?type=um&id=wdfmb_live";
            }
        }

        public override string WDSupportURL
        {
            get
            {
                return "http://support.vendor.example/product/install.asp?groupid=902";
            }
        }
    }

    /// <summary>
    /// My Book Live Duo model: it has the same members as MyBookLive, but with Duo images,
    /// MBLD-suffixed locale keys, its own URN and links, and IsMyBookLiveDuo in place of
    /// IsMyBookLive.
    /// </summary>
    public class MyBookLiveDuo : DiscoverableDevice
    {
        public override DiscoverableDevice.eDeviceModels Model
        {
            get { return DiscoverableDevice.eDeviceModels.MyBookLiveDuo; }
        }

        /// <summary>
        /// Only this class sets IsMyBookLiveDuo; IsMyBookLive is not overridden here.
        /// </summary>
        public override bool IsMyBookLiveDuo
        {
            get { return true; }
        }

        public override bool IsFirstGeneration
        {
            get { return true; }
        }

        public override string Name
        {
            get { return "My Book Live Duo"; }
        }

        public override string ModelNumber
        {
            get { return "AP2NC"; }
        }

        public override string UPnPDisoveryUri
        {
            get
            {
                // Unlike the single-model URN, this one embeds the model number in the device
                // type, so the two models are searched for under different URNs.
                return "urn:schemas-upnp-org:device:WdNAS-AP2NC:1";
            }
        }

        public override string ShortName
        {
            get
            {
                // Appears upper-cased as MBLD in most locale keys below.
                return "mbld";
            }
        }

        public override string LogoImagePath
        {
            // Images follow the same state variants as MyBookLive, with MyBookLiveDuo as the
            // file-name prefix.
            get { return "/Onboarder;component/Resources/Images/MyBookLiveDuo_WDLogo.png"; }
        }

        public override string DeviceImagePath
        {
            get { return "/Onboarder;component/Resources/Images/MyBookLiveDuo.png"; }
        }

        public override string DeviceImagePath_Selected
        {
            get { return "/Onboarder;component/Resources/Images/MyBookLiveDuo_Selected.png"; }
        }

        public override string DeviceImagePath_NotSelected
        {
            get { return "/Onboarder;component/Resources/Images/MyBookLiveDuo_NotSelected.png"; }
        }

        public override string DeviceImagePath_Pressed
        {
            get { return "/Onboarder;component/Resources/Images/MyBookLiveDuo_Pressed.png"; }
        }

        public override string DeviceImagePath_Rollover
        {
            get { return "/Onboarder;component/Resources/Images/MyBookLiveDuo_Rollover.png"; }
        }

        public override string InsideYourHome
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("INSIDE_YOUR_HOME_MBL"); }
        }

        public override string SearchingForDeviceText
        {
            // Keys from here on use the MBLD suffix or the spelled-out Duo model name.
            get { return LormeVia.LocaleMgr.Instance.LookupString("SEARCHING_FOR_MBLD"); }
        }

        public override string OnlineLearningCenterDesktopShortcutName
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("ONLINE_LEARNING_CENTER_MBLD"); }
        }

        public override string OnlineLearningCenterDesktopShortcutDescription
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("ONLINE_LEARNING_CENTER_MBLD"); }
        }

        public override string DashboardDesktopShortcutName
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("DASHBOARD_MBLD"); }
        }

        public override string DashboardDesktopShortcutDescription
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("DASHBOARD_MBLD"); }
        }

        public override string ShareDesktopShortcutName
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("VIEW_DRIVE_MBLD"); }
        }

        public override string ShareDesktopShortcutDescription
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("VIEW_DRIVE_MBLD"); }
        }

        public override string NoDeviceFound
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("NO_MY_BOOK_LIVE_DUO_FOUND"); }
        }

        public override string EnablingRemoteAccess
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("ENABLING_REMOTE_ACCESS_DESCRIPTION_MBLD"); }
        }

        public override string WD2GoAccountCreated
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("WD2GO_CREATE_ACCOUNT_STATUS_MBLD"); }
        }

        public override string WD2GoAccountAlreadyExists
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("LOGIN_ACCOUNT_STATUS_MBLD"); }
        }

        public override string RegisterMyDevice
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("REGISTER_MY_BOOK_LIVE_DUO"); }
        }

        public override string ConnectYourDevice
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("CONNECT_MY_BOOK_LIVE_DUO"); }
        }

        public override string ConnectACAdapter
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("CONNECT_AC_ADAPTER_MBLD"); }
        }

        public override string LEDGreen
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("LED_GREEN_MBLD"); }
        }

        public override string SelectDevice
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("SELECT_MBLD"); }
        }

        public override string UpdateFirmwareWarning1
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("UPDATE_YOUR_FIRMWARE_DESCRIPTION1_MBLD"); }
        }

        public override string UpdateFirmwareWarning2
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("UPDATE_YOUR_FIRMWARE_DESCRIPTION2_MBLD"); }
        }

        public override string RescanYourNetwork1
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("RESCAN_YOUR_NETWORK_DESC1_MBLD"); }
        }

        public override string RescanYourNetwork2
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("RESCAN_YOUR_NETWORK_DESC2_MBLD"); }
        }

        public override string Congratulations
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("CONGRATULATIONS_MBLD"); }
        }

        public override string AutomaticallyUpdate
        {
            get { return LormeVia.LocaleMgr.Instance.LookupString("SETUP_COMPLETE_AUTOFIRMWARE_UPDATE_DESC_MBLD"); }
        }

        public override string UserManualURL
        {
            get
            {
                // Same link pattern as MyBookLive with the id and groupid values changed.
                return "http://products.vendor.example/?type=um&id=wdfmb_liveduo";
            }
        }

        public override string WDSupportURL
        {
            get
            {
                return "http://support.vendor.example/product/install.asp?groupid=903";
            }
        }
    } 
}
