// Stand-in for the data types of the device's REST API client (WDOrionAPI.Serializable): the
// storage device cannot be had here, so these carry the answers of the Orion stand-in, with only
// the members the program reads and writes.
using System.Collections.Generic;

namespace WDOrionAPI.Serializable
{
    public class User
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string FullName { get; set; }
        public string IsAdmin { get; set; }
        public string IsPassword { get; set; }
    }

    public class Users : List<User> { }

    public class OwnerConfiguration
    {
        public string OwnerName { get; set; }
        public string FullName { get; set; }
        public string EmptyPassword { get; set; }
    }

    public class ShareNamesShare
    {
        public string ShareName { get; set; }
    }

    public class DeviceUserInfo
    {
        public string UserName { get; set; }
        public string Email { get; set; }
    }

    public class DeviceUsers : List<DeviceUserInfo> { }

    public class RaidDrive
    {
        public string Location { get; set; }
    }

    public class RaidDrivesStatus
    {
        public string Status { get; set; }
        public List<RaidDrive> Drives { get; set; }
        public List<string> BusyDriveLocation { get; set; }

        public RaidDrivesStatus()
        {
            Drives = new List<RaidDrive>();
            BusyDriveLocation = new List<string>();
        }
    }

    public class RaidConfiguration
    {
        public string Stage { get; set; }
        public string Status { get; set; }
        public string Progress { get; set; }
        public string ElapsedTime { get; set; }
    }

    public class FirmwarePackage
    {
        public string Version { get; set; }
    }

    public class CurrentFirmware
    {
        public FirmwarePackage Package { get; set; }
    }

    public class FirmwareUpdateAvailable
    {
        public string Available { get; set; }
        public FirmwarePackage Package { get; set; }
    }

    public class FirmwareUpgrade
    {
        public string Image { get; set; }
        public string ReleaseNotes { get; set; }
    }

    public class FirmwareUpgrades
    {
        public FirmwareUpgrade Upgrade { get; set; }
    }

    public class FirmwareUpdateInformation
    {
        public CurrentFirmware CurrentFirmware { get; set; }
        public FirmwareUpdateAvailable FirmwareUpdateAvailable { get; set; }
        public FirmwareUpgrades Upgrades { get; set; }
    }

    public class FirmwareUpdateProgress
    {
        public string Status { get; set; }
        public string CompletionPercent { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorDescription { get; set; }
    }

    public class DateTimeConfiguration
    {
        public string TimeZoneName { get; set; }
        public string DateTime { get; set; }
    }

    public class TimeZone
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class TimeZones : List<TimeZone> { }

    public class SystemInformation
    {
        public string Name { get; set; }
        public string SerialNumber { get; set; }
        public string ModelNumber { get; set; }
        public string FirmwareVersion { get; set; }
        public string MacAddress { get; set; }
    }

    public class SystemState
    {
        public string Status { get; set; }
        public string PowerState { get; set; }
        public string Temperature { get; set; }
        public string Errors { get; set; }
    }
}
