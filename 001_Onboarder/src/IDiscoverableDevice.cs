/*
 * Describes the product the program searches for and links to. IDiscoverableDevice is what
 * discovery and the wizard read, and DiscoverableDevice is the base that each model class derives
 * from. Subclasses must supply the names, the model number, the UPnP search URI and the manual and
 * support links. The minimum firmware version is read once from the application settings and then
 * cached. The learning-center links are built from OLCServer plus a module query and device and
 * language parameters, so OLCServer, ShortName and CultureName need values before those links are
 * read.
 */
using System;
using System.IO;
using System.Configuration;
using LormeVia;

namespace WDDeviceDiscovery
{
    /// <summary>
    /// What discovery and the wizard read of the configured product: its names, search type, flags,
    /// minimum firmware and page links.
    /// </summary>
    public interface IDiscoverableDevice
    {
        string Name { get; }
        string ModelNumber { get; }
        string UPnPDisoveryUri { get; }
        string ShortName { get; }
        /// <summary>
        /// OLCServer and CultureName are the only settable members of the interface, so code
        /// holding only an IDiscoverableDevice can still set them.
        /// </summary>
        string OLCServer { get; set; }
        string CultureName { get; set; }
        string DeviceImagePath_Selected { get; }
        string DeviceImagePath_NotSelected { get; }
        string DeviceImagePath_Pressed { get; }
        string DeviceImagePath_Rollover { get; }
        bool IsMyBookLive { get; }
        bool IsMyBookLiveDuo { get; }
        bool IsMyCloud { get; }
        bool IsMyCloudEX2 { get; }
        bool IsMyCloudEX4 { get; }
        bool IsMyCloudMirror { get; }
        bool IsMyCloudWiFi { get; }
        bool IsFirstGeneration { get; }
        bool IsSupportsRaidConfiguration { get; }
        int DriveSlotCount { get; }
        bool IsMinimumFirmwareVersionRequired { get; }
        Version MinimumFirmwareVersionRequired { get; }
        string PublicSharePath { get; }
        string UserManualURL { get; }
        string WDSupportURL { get; }
        string OnlineLearningCenterURL { get; }
        string WDSoftwareURL { get; }
        string WDStoreURL { get; }
        string PrivacyPolicyURL { get; }
        string UploadContent { get; }
        string BackUpMyFilesURL { get; }
        string AccessMobileURL { get; }
    }

    /// <summary>
    /// The configured models, by the names DeviceModelFactory maps to their classes.
    /// </summary>
    public enum eDeviceModels { MyBook_Live, MyBook_Live_Duo, My_Cloud, My_Cloud_EX2, My_Cloud_EX4, My_Cloud_Mirror, My_Cloud_WiFi };

    /// <summary>
    /// Base describing one product: its texts, images and page links. Model and the Is* flags
    /// default to None and false unless a subclass overrides them; the texts and the logo and
    /// device images are null unless a subclass gives them.
    /// </summary>
    public abstract class DiscoverableDevice : IDiscoverableDevice
    {
        /// <summary>
        /// Inside this class and its subclasses, eDeviceModels refers to this nested enum and not
        /// to the namespace-level enum of the same name; Model returns a value of this nested one.
        /// </summary>
        public enum eDeviceModels { None = 0, Venue, MyBookLive, MyBookLiveDuo, Sentinel };

        /// <summary>
        /// Cache for MinimumFirmwareVersionRequired; it stays null until the first read.
        /// </summary>
        private Version _MinimumFirmwareVersionRequired;

        /// <summary>
        /// Every concrete model must supply these four. ModelNumber is the value
        /// EnhancedDiscoveryEngine passes to its native library, and ShortName becomes the device
        /// parameter of the links.
        /// </summary>
        public abstract string Name { get; }
        public abstract string ModelNumber { get; }
        public abstract string UPnPDisoveryUri { get; }
        public abstract string ShortName { get; }
        public virtual string LogoImagePath { get { return null; } }
        public virtual string DeviceImagePath { get { return null; } }
        /// <summary>
        /// Unlike the other texts, the four image paths are settable. DeviceDiscovery copies them
        /// onto each new Device it adds to its list.
        /// </summary>
        public virtual string DeviceImagePath_Selected { get; set; }
        public virtual string DeviceImagePath_NotSelected { get; set; }
        public virtual string DeviceImagePath_Pressed { get; set; }
        public virtual string DeviceImagePath_Rollover { get; set; }
        public virtual string InsideYourHome { get { return null; } }
        public virtual string SearchingForDeviceText { get { return null; } }
        public virtual string OnlineLearningCenterDesktopShortcutName { get { return null; } }
        public virtual string OnlineLearningCenterDesktopShortcutDescription { get { return null; } }
        public virtual string ShareDesktopShortcutName { get { return null; } }
        public virtual string ShareDesktopShortcutDescription { get { return null; } }
        public virtual string DashboardDesktopShortcutName { get { return null; } }
        public virtual string DashboardDesktopShortcutDescription { get { return null; } }
        public virtual string SelectDevice { get { return null; } }
        public virtual string UpdateFirmwareWarning1 { get { return null; } }
        public virtual string UpdateFirmwareWarning2 { get { return null; } }
        public virtual string RescanYourNetwork1 { get { return null; } }
        public virtual string RescanYourNetwork2 { get { return null; } }
        public virtual string NoDeviceFound { get { return null; } }
        public virtual string EnablingRemoteAccess { get { return null; } }
        public virtual string WD2GoAccountCreated { get { return null; } }
        public virtual string WD2GoAccountAlreadyExists { get { return null; } }
        public virtual string RegisterMyDevice { get { return null; } }
        public virtual string ConnectYourDevice { get { return null; } }
        public virtual string ConnectACAdapter { get { return null; } }
        public virtual string LEDGreen { get { return null; } }
        public virtual string Congratulations { get { return null; } }
        public virtual string AutomaticallyUpdate { get { return null; } }
        /// <summary>
        /// The manual and support links have no default, so every concrete model must provide them.
        /// </summary>
        public abstract string UserManualURL { get; }
        public abstract string WDSupportURL { get; }

        public virtual eDeviceModels Model
        {
            get
            {
                return eDeviceModels.None;
            }
        }

        public virtual bool IsVenue
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsMyBookLive
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsMyBookLiveDuo
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsSentinel
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsMyCloud { get { return false; } }
        public virtual bool IsMyCloudEX2 { get { return false; } }
        public virtual bool IsMyCloudEX4 { get { return false; } }
        public virtual bool IsMyCloudMirror { get { return false; } }
        public virtual bool IsMyCloudWiFi { get { return false; } }

        /// <summary>
        /// The first generation of devices, the MyBookLive family.
        /// </summary>
        public virtual bool IsFirstGeneration { get { return false; } }

        /// <summary>
        /// Models whose drives the wizard formats into a RAID, and how many drive bays they have.
        /// </summary>
        public virtual bool IsSupportsRaidConfiguration { get { return false; } }
        /// <summary>
        /// A single drive slot unless a subclass overrides it.
        /// </summary>
        public virtual int DriveSlotCount { get { return 1; } }

        public virtual string PublicSharePath { get { return "Public"; } }

        /// <summary>
        /// Host of the online learning center's pages and the culture of its texts, both set by the
        /// program at start-up.
        /// </summary>
        public string OLCServer { get; set; }
        public string CultureName { get; set; }

        /// <summary>
        /// True when a firmware version is required, that is when MinimumFirmwareVersionRequired is
        /// above 0.0.0.0.
        /// </summary>
        public virtual bool IsMinimumFirmwareVersionRequired
        {
            get { return MinimumFirmwareVersionRequired > new Version(0, 0, 0, 0); }
        }

        public virtual Version MinimumFirmwareVersionRequired
        {
            get
            {
                try
                {
                    // The setting is read only while the cache is empty. Once it has been parsed
                    // or defaulted, later reads return the cached Version without touching the
                    // configuration again.
                    if (_MinimumFirmwareVersionRequired == null)
                    {
                        string minRequiredVersion = ConfigurationManager.AppSettings["MinimumFirmwareVersionRequired"];
                        _MinimumFirmwareVersionRequired = new Version(minRequiredVersion);
                    }
                }
                catch
                {
                    _MinimumFirmwareVersionRequired = new Version("0.0.0.0");
                }

                return _MinimumFirmwareVersionRequired;
            }
        }

        public virtual string OnlineLearningCenterURL
        {
            get
            {
                // Example: OLCServer "srv", ShortName "abc" and CultureName "en-US" give
                // "srv/?mod=product&device=abc&language=en-US". A null OLCServer concatenates as
                // empty, so the result starts with "/?mod".
                return OLCServer + "/?mod=product" + "&" + DeviceParameter + "&" + LanguageParameter;
            }
        }

        public virtual string WDSoftwareURL
        {
            get
            {
                // Builds the same text as DownloadWDSoftwareURL; both use the download module.
                return OLCServer + "/?mod=download" + "&" + DeviceParameter + "&" + LanguageParameter;
            }
        }

        public virtual string WDStoreURL
        {
            get
            {
                // A fixed link that does not depend on OLCServer or the culture.
                return "http://store.vendor.example";
            }
        }

        public virtual string EulaURL
        {
            get
            {
                // The EULA is a local file, not a web page. The path goes from the application
                // folder up one level into Locale, then into the culture folder named by LocaleMgr
                // rather than by this class's CultureName. Example: AppFolderPath C:\App\bin and
                // culture fr-FR give C:\App\bin\..\Locale\fr-FR\EULA.html, and Path.Combine leaves
                // the ".." unresolved.
                string path = System.IO.Path.Combine(Onboarder.App.AppFolderPath, @"..\Locale");
                path = Path.Combine(path, LocaleMgr.Instance.CultureName);
                path = Path.Combine(path, "EULA.html");
                return path;
            }
        }

        public virtual string PrivacyPolicyURL
        {
            get
            {
                // A fixed link that does not depend on OLCServer or the culture.
                return "http://www.vendor.example/en/company/corporateinfo/privacy.aspx";
            }
        }

        public virtual string UploadContent
        {
            get
            {
                // Unlike the other learning-center links, this one has no language parameter.
                return OLCServer + "/?mod=faqs&faq=uploadMedia" + "&" + DeviceParameter;
            }
        }

        public virtual string BackUpMyFilesURL
        {
            get
            {
                return OLCServer + "/?mod=faqs&faq=backItUp" + "&" + DeviceParameter + "&" + LanguageParameter;
            }
        }

        public virtual string AccessMobileURL
        {
            get
            {
                return OLCServer + "/?mod=faqs&faq=accessContent" + "&" + DeviceParameter + "&" + LanguageParameter;
            }
        }

        public virtual string DownloadWDSoftwareURL
        {
            get
            {
                // Same text as WDSoftwareURL.
                return OLCServer + "/?mod=download" + "&" + DeviceParameter + "&" + LanguageParameter;
            }
        }

        private string DeviceParameter
        {
            get
            {
                // The device parameter shared by every learning-center link, taken from ShortName
                // as it stands.
                return "device=" + ShortName;
            }
        }

        private string LanguageParameter
        {
            get
            {
                // When CultureName is unset, this yields "language=" with nothing after it,
                // because a null string concatenates as empty.
                return "language=" + CultureName;
            }
        }
    }
}
