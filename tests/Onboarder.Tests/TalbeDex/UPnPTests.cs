/*
 * Checks the two ways UPnP finds devices: an active M-SEARCH answered by an SsdpPeer, and passive
 * listening for NOTIFY datagrams sent to a free loopback port. In both, only devices of the types
 * in DiscoverDeviceTypes are reported. Name, serial and model come from the description that
 * LOCATION points to, since the SSDP messages carry none of them.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Threading;
using Onboarder.Tests.Support;
using TalbeDex;
using Xunit;

namespace Onboarder.Tests.TalbeDex
{
    public class UPnPTests
    {
        const string NasType = "urn:schemas-wd-com:device:WdNAS:1";
        const string OtherType = "urn:schemas-upnp-org:device:MediaRenderer:1";

        [Fact]
        public void Refresh_MSearch_ReportsDevicesOfListedTypesOnly()
        {
            using (SsdpPeer peer = new SsdpPeer())
            {
                string nas = peer.AddDescription("nas", NasType, "uuid:nas-1", "MyCloud-42", "WX11A", "sq");
                string tv = peer.AddDescription("tv", OtherType, "uuid:tv-1", "Television", "TV1", "tv");
                // LOCATION after ST, as many devices send it
                peer.SearchReplies.Add("HTTP/1.1 200 OK\r\nST: " + NasType + "\r\nUSN: uuid:nas-1::" + NasType + "\r\nLOCATION: " + nas + "\r\n\r\n");
                // The television is a MediaRenderer, which is not a listed type, so it must not be
                // reported even though its description is served.
                peer.SearchReplies.Add("HTTP/1.1 200 OK\r\nLOCATION: " + tv + "\r\nST: " + OtherType + "\r\nUSN: uuid:tv-1::" + OtherType + "\r\n\r\n");
                UPnP upnp = new UPnP { DiscoverDeviceTypes = new[] { NasType }, MSearchEndPoint = peer.SsdpEndPoint };
                ConcurrentBag<Device> found = new ConcurrentBag<Device>();
                bool finished = false;
                upnp.DeviceAdded += d => found.Add(d);
                upnp.DiscoveryFinished += () => finished = true;

                // The test asserts right after the call, so it expects DiscoveryFinished to have
                // fired by the time Refresh returns.
                upnp.Refresh(true, false);

                Assert.True(finished);
                Device device = Assert.Single(found);
                Assert.Equal("127.0.0.1", device.IP);
                Assert.Equal("MyCloud-42", device.FriendlyName);
                Assert.Equal("WX11A", device.SerialNumber);
                Assert.Equal("sq", device.ModelNumber);
            }
        }

        [Fact]
        public void MonitorBroadcast_AddsOnAliveRemovesOnByeByeAndAddsAgainOnNextAlive()
        {
            using (SsdpPeer peer = new SsdpPeer())
            {
                string nas = peer.AddDescription("nas", NasType, "uuid:nas-2", "MyCloud-7", "WX22B", "sq");
                // The NOTIFY datagrams are sent straight to this loopback port, set as
                // NotifyEndPoint, rather than to the multicast group named in their HOST header.
                int port = SsdpPeer.FreeUdpPort();
                UPnP upnp = new UPnP { DiscoverDeviceTypes = new[] { NasType }, NotifyEndPoint = new IPEndPoint(IPAddress.Loopback, port) };
                BlockingCollection<Device> added = new BlockingCollection<Device>(), removed = new BlockingCollection<Device>();
                upnp.DeviceAdded += added.Add;
                upnp.DeviceRemoved += removed.Add;
                // Each event is awaited for up to 10 seconds with TryTake, so the events may
                // arrive after the send has returned.
                upnp.MonitorBroadcast(null);

                string alive = "NOTIFY * HTTP/1.1\r\nHOST: 239.255.255.250:1900\r\nNT: " + NasType +
                    "\r\nNTS: ssdp:alive\r\nUSN: uuid:nas-2::" + NasType + "\r\nLOCATION: " + nas + "\r\n\r\n";
                SsdpPeer.Send(port, alive);
                Device device;
                Assert.True(added.TryTake(out device, 10000));
                Assert.Equal("MyCloud-7", device.FriendlyName);

                SsdpPeer.Send(port, "NOTIFY * HTTP/1.1\r\nHOST: 239.255.255.250:1900\r\nNT: " + NasType +
                    "\r\nNTS: ssdp:byebye\r\nUSN: uuid:nas-2::" + NasType + "\r\n\r\n");
                Device gone;
                Assert.True(removed.TryTake(out gone, 10000));
                Assert.Equal(device, gone);

                // back after a reboot
                SsdpPeer.Send(port, alive);
                // A new alive after a byebye must be reported again, as a Device equal to the
                // first one.
                Device again;
                Assert.True(added.TryTake(out again, 10000));
                Assert.Equal(device, again);
            }
        }
    }
}
