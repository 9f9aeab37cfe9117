/*
 * Exposes the application's settings as static read-only properties that read
 * ConfigurationManager.AppSettings on every access; nothing is stored in this class. String
 * settings are returned exactly as read, so a missing key yields null. Flag settings go through
 * IsConfigSettingTrue. Numeric settings go through the GetValue overloads, which fall back to the
 * constants in the Defaults region when a value is absent or does not parse. No setup call is
 * needed before any property is read.
 */
using System;
using System.Windows;
using WDLog;
using System.Configuration;

namespace Onboarder
{
    /// <summary>
    /// Configuration settings for this application.
    /// </summary>
    class AppConfig
    {
        #region Defaults

        /// <summary>
        /// Fallbacks handed to GetValue when the matching key is missing or unparsable. Names
        /// ending in InSeconds carry their unit; the others are returned as stored, with no
        /// conversion.
        /// </summary>
        private const double DiscoveryTimeoutDefault = 30000d;
        private const int RESTTimeoutDefault = 30000;
        private const int MediaServerFinderTimeoutDefault = 30000;
        private const int MediaServerIndexerTimeoutInSecondsDefault = 5;
        private const int ScanFileTimeoutInSecondsDefault = 30;
        private const int RenameTimeoutInSecondsDefault = 240;

        #endregion

        #region Properties 

        internal static string ProductName
        {
            get
            {
                // An absent key gives null rather than an empty string, and the value is not
                // trimmed.
                return ConfigurationManager.AppSettings["ProductName"];
            }
        }

        internal static string DeviceModel
        {
            get
            {
                return ConfigurationManager.AppSettings["DeviceModel"];
            }
        }

        internal static bool EnhancedDiscoveryEngine
        {
            get
            { 
                // The flag is on only when the stored value equals "true" in any letter case, as
                // decided by IsConfigSettingTrue.
                return IsConfigSettingTrue("EnhancedDiscoveryEngine"); 
            }
        }

        /// <summary>
        /// The key is looked up exactly as spelled here, so the config entry must use the same
        /// spelling.
        /// </summary>
        internal static bool TalbeDexDiscoveryEngine
        {
            get
            {
                return IsConfigSettingTrue("TalbeDexDiscoveryEngine");
            }
        }

        internal static bool PingRestDiscoveryEngine
        {
            get
            {
                return IsConfigSettingTrue("PingRestDiscoveryEngine");
            }
        }

        internal static double DiscoveryTimeout
        {
            get
            {
                // Resolves to the double overload of GetValue because the default is a double. A
                // value such as "45000" gives 45000, while an empty, missing or non-numeric value
                // gives 30000.
                return GetValue("DiscoveryTimeout", DiscoveryTimeoutDefault);
            }
        }

        internal static int RESTTimeout
        {
            get
            {
                return GetValue("RESTTimeout", RESTTimeoutDefault);
            }
        }

        internal static bool MinimumFirmwareCheck
        {
            get
            {
                return IsConfigSettingTrue("MinimumFirmwareCheck");
            }
        }

        internal static bool RaidCheck
        {
            get
            {
                return IsConfigSettingTrue("RaidCheck");
            }
        }

        internal static bool LogDiscoveryEvents
        {
            get
            {
                return IsConfigSettingTrue("LogDiscoveryEvents");
            }
        }

        internal static bool IsBeta
        {
            get
            {
                return IsConfigSettingTrue("IsBeta");
            }
        }

        internal static bool ExecuteNASTests
        {
            get
            {
                return IsConfigSettingTrue("ExecuteNASTests");
            }
        }

        internal static bool PromptToInstallDesktopApp
        {
            get
            {
                return IsConfigSettingTrue("PromptToInstallDesktopApp");
            }
        }

        internal static string DesktopAppInstallProgram
        {
            get
            {
                return ConfigurationManager.AppSettings["DesktopAppInstallProgram"];
            }
        }


        // Tests

        internal static bool RunSystemInformationTest
        {
            get
            {
                return IsConfigSettingTrue("RunSystemInformationTest");
            }
        }

        internal static bool ShowSystemInformationTestFailure
        {
            get
            {
                return IsConfigSettingTrue("ShowSystemInformationTestFailure");
            }
        }

        internal static bool RunFileCopyingTest
        {
            get
            {
                return IsConfigSettingTrue("RunFileCopyingTest");
            }
        }

        internal static bool ShowFileCopyingTestFailure
        {
            get
            {
                return IsConfigSettingTrue("ShowFileCopyingTestFailure");
            }
        }

        internal static bool RunEnumerateSharesTest
        {
            get
            {
                return IsConfigSettingTrue("RunEnumerateSharesTest");
            }
        }

        internal static bool ShowEnumerateSharesTestFailure
        {
            get
            {
                return IsConfigSettingTrue("ShowEnumerateSharesTestFailure");
            }
        }

        internal static bool RunMapShareTest
        {
            get
            {
                return IsConfigSettingTrue("RunMapShareTest");
            }
        }

        internal static bool ShowMapShareTestFailure
        {
            get
            {
                return IsConfigSettingTrue("ShowMapShareTestFailure");
            }
        }

        internal static bool RunStreamDLNAVideoTest
        {
            get
            {
                return IsConfigSettingTrue("RunStreamDLNAVideoTest");
            }
        }

        internal static bool ShowStreamDLNAVideoTestFailure
        {
            get
            {
                return IsConfigSettingTrue("ShowStreamDLNAVideoTestFailure");
            }
        }

        internal static bool RunDuplicateNameTest
        {
            get
            {
                return IsConfigSettingTrue("RunDuplicateNameTest");
            }
        }

        internal static bool ShowDuplicateNameTestFailure
        {
            get
            {
                return IsConfigSettingTrue("ShowDuplicateNameTestFailure");
            }
        }

        internal static bool RunWD2GoAccessTest
        {
            get
            {
                // Reads the key "RunIxlaDorAccessTest" rather than a key matching the property
                // name, so the config file must use that key. The paired failure flag below reads
                // "ShowIxlaDorAccessTestFailure".
                return IsConfigSettingTrue("RunIxlaDorAccessTest");
            }
        }

        internal static bool ShowWD2GoAccessTestFailure
        {
            get
            {
                return IsConfigSettingTrue("ShowIxlaDorAccessTestFailure");
            }
        }

        internal static bool RunConnectionTest
        {
            get
            {
                return IsConfigSettingTrue("RunConnectionTest");
            }
        }

        internal static bool ShowConnectionTestFailure
        {
            get
            {
                return IsConfigSettingTrue("ShowConnectionTestFailure");
            }
        }

        internal static bool RunCleanUpTest
        {
            get
            {
                return IsConfigSettingTrue("RunCleanUpTest");
            }
        }

        internal static bool RunPerformanceTests
        {
            get
            {
                return IsConfigSettingTrue("RunPerformanceTests");
            }
        }

        internal static string PublicFolderPath
        {
            get
            {
                // Like the other path and title settings below, it is returned verbatim, so
                // callers must handle null when the key is absent.
                return ConfigurationManager.AppSettings["PublicFolderPath"];
            }
        }

        internal static string SampleVideoFile
        {
            get
            {
                return ConfigurationManager.AppSettings["SampleVideoFile"];
            }
        }

        internal static string TwonkyDLNAFolder1
        {
            get
            {
                return ConfigurationManager.AppSettings["TwonkyDLNAFolder1"];
            }
        }

        internal static string TwonkyDLNAFolder2
        {
            get
            {
                return ConfigurationManager.AppSettings["TwonkyDLNAFolder2"];
            }
        }

        internal static string AccessDLNAFolder1
        {
            get
            {
                return ConfigurationManager.AppSettings["AccessDLNAFolder1"];
            }
        }

        internal static string AccessDLNAFolder2
        {
            get
            {
                return ConfigurationManager.AppSettings["AccessDLNAFolder2"];
            }
        }

        internal static string SampleVideoTitle
        {
            get
            {
                return ConfigurationManager.AppSettings["SampleVideoTitle"];
            }
        }

        internal static int MediaServerFinderTimeout
        {
            get
            {
                return GetValue("MediaServerFinderTimeout", MediaServerFinderTimeoutDefault);
            }
        }

        internal static int MediaServerIndexerTimeoutInSeconds
        {
            get
            {
                // The default of 5 applies only when parsing fails. A stored "0" or a negative
                // number parses successfully and is returned as it is.
                return GetValue("MediaServerIndexerTimeoutInSeconds", MediaServerIndexerTimeoutInSecondsDefault);
            }
        }

        internal static int ScanFileTimeoutInSeconds
        {
            get
            {
                return GetValue("ScanFileTimeoutInSeconds", ScanFileTimeoutInSecondsDefault);
            }
        }

        internal static int RenameTimeoutInSeconds
        {
            get
            {
                return GetValue("RenameTimeoutInSeconds", RenameTimeoutInSecondsDefault);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Parses the named setting as an Int32, accepting an optional sign and surrounding
        /// whitespace. Decimals such as "2.5" and values outside the Int32 range fail to parse and
        /// yield defaultValue. For example, "240" gives 240 and "2.5" gives the default.
        /// </summary>
        protected static int GetValue(string key, int defaultValue)
        {
            int timeout = 0;
            string strTimeout = ConfigurationManager.AppSettings[key];

            // On failure, including a null string from a missing key, TryParse leaves 0 in
            // timeout, so this explicit fallback is what restores the default.
            if (!Int32.TryParse(strTimeout, out timeout))
            {
                timeout = defaultValue;
            }

            return timeout;
        }

        /// <summary>
        /// Parses using the current culture, so which decimal and group separators are accepted
        /// depends on the machine's regional settings. Callers get defaultValue when parsing fails.
        /// </summary>
        protected static double GetValue(string key, double defaultValue)
        {
            double timeout = 0;
            string strTimeout = ConfigurationManager.AppSettings[key];

            if (!double.TryParse(strTimeout, out timeout))
            {
                timeout = defaultValue;
            }

            return timeout;
        }

        /// <summary>
        /// Returns true only when the value is "true" in any letter case. Values such as "1",
        /// "yes", " true " with spaces, an empty value or a missing key all give false.
        /// </summary>
        protected static bool IsConfigSettingTrue(string configKey)
        {
            try
            {
                string value = ConfigurationManager.AppSettings[configKey];
                // The null-or-empty check returns false for a missing key before any comparison is
                // made. The third argument of String.Compare makes the match ignore case.
                return !String.IsNullOrEmpty(value) && String.Compare(value, "true", true) == 0;
            }
            catch (Exception ex)
            {
                // If reading the setting throws, the error is logged together with the key, and
                // execution falls through to return false. A broken configuration therefore reads
                // as the flag being off, not as a crash.
                App.Logger.LogError("AppConfig::IsConfigSettingTrue", "configKey=" + configKey, ex);
            }

            return false;
        }

        #endregion
    }
}
