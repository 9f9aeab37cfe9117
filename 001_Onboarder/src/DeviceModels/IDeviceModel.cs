/*
 * Extends the device discovery contract with image paths and display text, so each device model
 * supplies its own pictures and wording alongside whatever discovery needs.
 */
using WDDeviceDiscovery;

namespace Onboarder.DeviceModels
{
    /// <summary>
    /// An implementer must also satisfy IDiscoverableDevice, so one object carries both its
    /// discovery data and its presentation data.
    /// </summary>
    public interface IDeviceModel : IDiscoverableDevice
    {
        /// <summary>
        /// Image locations are plain strings; the interface does not require them to be relative or
        /// absolute.
        /// </summary>
        string LogoImagePath { get; }
        string DeviceImagePath { get; }
        string RaidSlotsImagePath { get; }

        /// <summary>
        /// Each text member has only a getter, so an implementer may return fixed or computed
        /// strings.
        /// </summary>
        string SearchingForDeviceText { get; }
        string OnlineLearningCenterDesktopShortcutName { get; }
        string OnlineLearningCenterDesktopShortcutDescription { get; }
        string DashboardDesktopShortcutName { get; }
        string DashboardDesktopShortcutDescription { get; }
        string ShareDesktopShortcutName { get; }
        string ShareDesktopShortcutDescription { get; }
        string NoDeviceFound { get; }
        string DeviceConnectionAdvice { get; }
        string EnablingRemoteAccess { get; }
        string CreateYourUserAccount { get; }
        string CreateYourWD2GoAccount { get; }
        string WD2GoAccountCreated { get; }
        string WD2GoAccountAlreadyExists { get; }
        string CreateAdditionalUsers { get; }
        string RegisterMyDevice { get; }
        string ConnectYourDevice { get; }
        string ConnectACAdapter { get; }
        string LEDReady { get; }
        string SelectDevice { get; }
        /// <summary>
        /// Two warning parts, like the two rescan texts below; joining them is left to callers.
        /// </summary>
        string UpdateFirmwareWarning1 { get; }
        string UpdateFirmwareWarning2 { get; }
        string RescanYourNetwork1 { get; }
        string RescanYourNetwork2 { get; }
        string DeviceIsSecured { get; }
        string Congratulations { get; }
        string AutomaticallyUpdate { get; }
        string RenameYourDeviceDescription { get; }
        string RenameYourDeviceFootnote { get; }
        string FirmwareUpdateSuccessful { get; }
        string FormattingFootnote { get; }
    }
}
