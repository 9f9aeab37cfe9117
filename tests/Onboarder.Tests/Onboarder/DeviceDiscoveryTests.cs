using System.Linq;
using TalbeDex;
using WDDeviceDiscovery;
using WDUtilities;
using Xunit;
using Models = Onboarder.DeviceModels;

namespace Onboarder.Tests.Onboarder
{
    public class DeviceDiscoveryTests
    {
        [Fact]
        public void EachModel_SearchesForItsOwnDeviceTypeAndModelNumber()
        {
            IDiscoverableDevice[] models =
            {
                new Models.MyBookLive(), new Models.MyBookLiveDuo(), new Models.MyCloud(), new Models.MyCloudEX2(),
                new Models.MyCloudEX4(), new Models.MyCloudMirror(), new Models.MyCloudWiFi()
            };

            Assert.All(models, m => Assert.StartsWith("urn:schemas-upnp-org:device:WdNAS", m.UPnPDisoveryUri));
            Assert.Equal(models.Length, models.Select(m => m.UPnPDisoveryUri).Distinct().Count());
            Assert.Equal(models.Length, models.Select(m => m.ModelNumber).Distinct().Count());
            Assert.Equal(new[] { true, true, false, false, false, false, false }, models.Select(m => m.IsFirstGeneration));
            Assert.Equal(new[] { 2, 4, 2 }, models.Where(m => m.IsSupportsRaidConfiguration).Select(m => m.DriveSlotCount));
        }

        [Fact]
        public void AvailableDevices_StayInNumericIpOrder_AndFindAKnownIp()
        {
            SortableObservableCollection<Device> devices = new SortableObservableCollection<Device>();
            foreach (string ip in new[] { "10.0.0.10", "10.0.0.9", "192.168.1.2", "10.0.1.1" })
                devices.InsertSorted(new Device { IP = ip }, Device.ComparerIpAddress);

            Assert.Equal(new[] { "10.0.0.9", "10.0.0.10", "10.0.1.1", "192.168.1.2" }, devices.Select(d => d.IP));
            Assert.Equal(1, devices.BinarySearch(new Device { IP = "10.0.0.10" }, Device.ComparerIpAddress));
            Assert.True(devices.BinarySearch(new Device { IP = "10.0.0.11" }, Device.ComparerIpAddress) < 0);
        }
    }
}
