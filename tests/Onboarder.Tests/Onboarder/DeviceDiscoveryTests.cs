using System.Linq;
using TalbeDex;
using WDUtilities;
using Xunit;

namespace Onboarder.Tests.Onboarder
{
    public class DeviceDiscoveryTests
    {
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
