/*
 * Checks helpers over the device's REST answers: choosing admin users and splitting full names,
 * deciding whether a device is locked, mapping RAID status strings to eRaidStatus, and turning
 * drive locations into per-slot states. The Raid alias lets the enums nested in RestInterface read
 * as Raid.eRaidStatus.
 */
using System.Collections.Generic;
using System.Linq;
using WDOrionAPI.Serializable;
using Xunit;
using Raid = Onboarder.RestInterface;

namespace Onboarder.Tests.Onboarder
{
    public class RestInterfaceTests
    {
        [Fact]
        public void AdminUsers_AreUserOneOnFirstGenerationDevices_AndAdminFlaggedUsersLater()
        {
            // Arguments read as id, user name, full name, admin flag and password flag, as the
            // asserts below use them.
            List<UserInfo> users = new List<UserInfo>
            {
                new UserInfo("owner", "admin", "Ann+Lee", "false", "true"),
                new UserInfo("2", "bob", "Bob Stone", "true", "false"),
                new UserInfo("3", "eve", "", "false", "false")
            };

            // With true, the admin flag does not decide: admin is chosen although flagged false.
            // With false, only bob, flagged true, is chosen.
            Assert.Equal(new[] { "admin" }, UserInfo.GetAdminUsers(users, true).Select(u => u.UserName));
            Assert.Equal(new[] { "bob" }, UserInfo.GetAdminUsers(users, false).Select(u => u.UserName));
            // Ann+Lee splits at the plus into first and last name; Bob Stone splits at the space.
            Assert.Equal("Ann", users[0].FirstName);
            Assert.Equal("Lee", users[0].LastName);
            Assert.Equal("Stone", users[1].LastName);
            // Eve alone is neither flagged admin nor named admin, so GetAdminUser throws exactly
            // System.Exception.
            Assert.Throws<System.Exception>(() => UserInfo.GetAdminUser(users.Skip(2).ToList()));
        }

        [Fact]
        public void DeviceIsLocked_OnlyWhenAnAdminHasAPassword()
        {
            UserInfo openAdmin = new UserInfo(1, "admin", "", true, false);
            UserInfo lockedUser = new UserInfo(2, "bob", "", false, true);
            UserInfo lockedAdmin = new UserInfo(3, "root", "", true, true);

            // A password on a non-admin user does not lock the device; only an admin with a
            // password does.
            Assert.False(UserInfo.IsDeviceLocked(new List<UserInfo> { openAdmin, lockedUser }));
            Assert.True(UserInfo.IsDeviceLocked(new List<UserInfo> { openAdmin, lockedAdmin }));
        }

        [Fact]
        public void RaidStatus_MapsTheDeviceStrings()
        {
            Assert.Equal(Raid.eRaidStatus.Ok, RaidDrivesStatusExtended.ConvertStatus("drive_raid_ready"));
            Assert.Equal(Raid.eRaidStatus.Busy, RaidDrivesStatusExtended.ConvertStatus("busy"));
            Assert.Equal(Raid.eRaidStatus.NoDrives, RaidDrivesStatusExtended.ConvertStatus("no_drives_found"));
            Assert.Equal(Raid.eRaidStatus.ReadyToFormat, RaidDrivesStatusExtended.ConvertStatus("stopped"));
            Assert.Equal(Raid.eRaidStatus.Formatting, RaidDrivesStatusExtended.ConvertStatus("rebuilding"));
            // Good, which is not one of the mapped strings, falls through to Fail.
            Assert.Equal(Raid.eRaidStatus.Fail, RaidDrivesStatusExtended.ConvertStatus("Good"));
            // Status is an extension method, so it can be called on a null object, which yields
            // Fail.
            Assert.Equal(Raid.eRaidStatus.Fail, ((RaidDrivesStatus)null).Status());
        }

        [Fact]
        public void RaidSlots_AreOneBased_WithBusyBaysOverDrives_AndOddLocationsIgnored()
        {
            // Locations 1, 3, 5 and x over four slots: slot 1 has a drive, slot 2 is empty, slot 3
            // is busy although a drive is there, and slot 4 is empty. Location 5 lies beyond the
            // four slots and x is not a number, so both are dropped.
            RaidDrivesStatus status = new RaidDrivesStatus();
            status.Drives.AddRange(new[] { "1", "3", "5", "x" }.Select(l => new RaidDrive { Location = l }));
            status.BusyDriveLocation.Add("3");

            Assert.Equal(new[] { Raid.eRaidSlotStatus.GoodDrive, Raid.eRaidSlotStatus.Empty, Raid.eRaidSlotStatus.Busy, Raid.eRaidSlotStatus.Empty },
                status.DriveSlotStatus(4).ToArray());
        }
    }
}
