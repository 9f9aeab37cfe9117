using System;
using System.IO;
using System.Configuration;
using LormeVia;

namespace Onboarder
{
    /// <summary>
    /// Abstract base, despite its prefix, describing one product: its texts, images and page links.
    /// Model and the Is* flags default to None and false unless a subclass overrides them.
    /// </summary>
    public abstract class IDiscoverableDevice
    {
        public enum eDeviceModels { None = 0, Venue, MyBookLive, MyBookLiveDuo, Sentinel };

        private Version _MinimumFirmwareVersionRequired;

        public abstract string Name { get; }
        public abstract string ModelNumber { get; }
        public abstract string UPnPDisoveryUri { get; }
        public abstract string ShortName { get; }
        public abstract string LogoImagePath { get; }
        public abstract string DeviceImagePath { get; }
        public abstract string DeviceImagePath_Selected { get; }
        public abstract string DeviceImagePath_NotSelected { get; }
        public abstract string DeviceImagePath_Pressed { get; }
        public abstract string DeviceImagePath_Rollover { get; }
        public abstract string InsideYourHome { get; }
        public abstract string SearchingForDeviceText { get; }
        public abstract string OnlineLearningCenterDesktopShortcutName { get; }
        public abstract string OnlineLearningCenterDesktopShortcutDescription { get; }
        public abstract string ShareDesktopShortcutName { get; }
        public abstract string ShareDesktopShortcutDescription { get; }
        public abstract string DashboardDesktopShortcutName { get; }
        public abstract string DashboardDesktopShortcutDescription { get; }
        public abstract string SelectDevice { get; }
        public abstract string UpdateFirmwareWarning1 { get; }
        public abstract string UpdateFirmwareWarning2 { get; }
        public abstract string RescanYourNetwork1 { get; }
        public abstract string RescanYourNetwork2 { get; }
        public abstract string NoDeviceFound { get; }
        public abstract string EnablingRemoteAccess { get; }
        public abstract string WD2GoAccountCreated { get; }
        public abstract string WD2GoAccountAlreadyExists { get; }
        public abstract string RegisterMyDevice { get; }
        public abstract string ConnectYourDevice { get; }
        public abstract string ConnectACAdapter { get; }
        public abstract string LEDGreen { get; }
        public abstract string Congratulations { get; }
        public abstract string AutomaticallyUpdate { get; }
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

        public virtual Version MinimumFirmwareVersionRequired
        {
            get
            {
                try
                {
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

        /// <summary>
        /// Page links take a query of device=ShortName and language=CultureName, e.g.
        /// "&amp;device=X&amp;language=en-US". Values are appended without escaping. WDSoftwareURL
        /// and DownloadWDSoftwareURL build the same link.
        /// </summary>
        public virtual string OnlineLearningCenterURL
        {
            get
            {
                return "http://setup.vendor.example/?mod=product" + "&" + DeviceParameter + "&" + LanguageParameter;
            }
        }

        public virtual string WDSoftwareURL
        {
            get
            {
                return "http://setup.vendor.example/?mod=download" + "&" + DeviceParameter + "&" + LanguageParameter;
            }
        }

        public virtual string WDStoreURL
        {
            get
            {
                return "http://store.vendor.example";
            }
        }

        /// <summary>
        /// A local file path, not a web address: the Locale folder one level above the app folder,
        /// then the culture subfolder. Example: AppFolderPath\..\Locale\fr-FR\EULA.html. The ".."
        /// is kept in the path.
        /// </summary>
        public virtual string EulaURL
        {
            get
            {
                string path = System.IO.Path.Combine(App.AppFolderPath, @"..\Locale");
                path = Path.Combine(path, LocaleMgr.Instance.CultureName);
                path = Path.Combine(path, "EULA.html");
                return path;
            }
        }

        public virtual string PrivacyPolicyURL
        {
            get
            {
                return "http://www.vendor.example/en/company/corporateinfo/privacy.aspx";
            }
        }

        /// <summary>
        /// Carries only the device parameter, with no language.
        /// </summary>
        public virtual string UploadContent
        {
            get
            {
                return "http://setup.vendor.example/?mod=faqs&faq=uploadMedia" + "&" + DeviceParameter;
            }
        }

        public virtual string BackUpMyFilesURL
        {
            get
            {
                return "http://setup.vendor.example/?mod=faqs&faq=backItUp" + "&" + DeviceParameter + "&" + LanguageParameter;
            }
        }

        public virtual string AccessMobileURL
        {
            get
            {
                return "http://setup.vendor.example/?mod=faqs&faq=accessContent" + "&" + DeviceParameter + "&" + LanguageParameter;
            }
        }

        public virtual string DownloadWDSoftwareURL
        {
            get
            {
                return "http://setup.vendor.example/?mod=download" + "&" + DeviceParameter + "&" + LanguageParameter;
            }
        }

        private string DeviceParameter
        {
            get
            {
                return "device=" + ShortName;
            }
        }

        private string LanguageParameter
        {
            get
            {
                return "language=" + LocaleMgr.Instance.CultureName;
            }
        }
    }
}
