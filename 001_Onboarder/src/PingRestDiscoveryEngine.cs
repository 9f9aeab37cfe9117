/*
 * Sweeps the local IPv4 subnets for devices of one type. StartScanning takes the WPF dispatcher
 * and runs Scan on a worker task, then returns at once. Scan gets the host list from
 * LocalSubnetHosts and probes up to 64 hosts at a time through Identify. Identify pings each host,
 * then asks only the hosts that answer for their system information. The shared IsScanning flag
 * drives everything: StartScanning sets it, StopScanning or the end of the sweep clears it, and
 * IsFinished reads it. Found devices and the end of the sweep are reported through the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using TalbeDex;
using WDOrionAPI;
using WDOrionAPI.Serializable;

namespace WDDeviceDiscovery
{
    /// <summary>
    /// Pings every host of the local IPv4 subnets and asks each host that answers for its identity
    /// through the device's REST API. A host whose model number is the device type's is reported as
    /// found by HTTP; the others, and hosts with no REST API, are not devices.
    /// </summary>
    internal class PingRestDiscoveryEngine : DiscoveryEngine
    {
        /// <summary>
        /// Ping.Send takes milliseconds. A /24 subnet of 254 silent hosts therefore costs about 4
        /// rounds of 64 probes at 300 ms each, roughly 1.2 s.
        /// </summary>
        const int PingTimeout = 300;
        const int RestTimeout = 5000;

        /// <summary>
        /// Set by Init and read by Identify. Without Init, reading ModelNumber in Identify throws
        /// NullReferenceException. The catch turns that into null, so the sweep reports no devices.
        /// </summary>
        private IDiscoverableDevice _DeviceType;

        public override void Init(IDiscoverableDevice deviceType)
        {
            _DeviceType = deviceType;
        }

        public override string GetVersion()
        {
            return "PingRest " + typeof(PingRestDiscoveryEngine).Assembly.GetName().Version;
        }

        public override void StartScanning()
        {
            IsScanning = true;
            // Read on the calling thread before the worker starts, so that both events are raised
            // through it. If Application.Current is null, this line throws.
            Dispatcher dispatcher = Application.Current.Dispatcher;
            // The task is neither stored nor awaited. The end of the sweep shows only through
            // IsScanning and the finished event.
            Task.Factory.StartNew(() => Scan(dispatcher));
        }

        /// <summary>
        /// The sweep stops at the next host.
        /// </summary>
        public override void StopScanning()
        {
            // Only clears the flag. Hosts that are already inside Identify finish their ping and
            // REST call, so a device can still be reported after this.
            IsScanning = false;
        }

        public override void Monitor()
        {
        }

        public override void Uninit()
        {
        }

        public override bool IsFinished
        {
            // IsFinished turns true as soon as StopScanning runs, even while probes already in
            // flight are finishing.
            get { return !IsScanning; }
        }

        private void Scan(Dispatcher dispatcher)
        {
            // Parallel.ForEach blocks until every started iteration has returned. The finished
            // event below therefore follows every device event that the loop raises.
            Parallel.ForEach(LocalSubnetHosts(), new ParallelOptions { MaxDegreeOfParallelism = 64 }, (ip, loop) =>
            {
                if (!IsScanning)
                {
                    // loop.Stop prevents new iterations but does not cut short the ones already
                    // running.
                    loop.Stop();
                    return;
                }
                Device device = Identify(ip);
                if (device != null)
                {
                    FireDeviceAddedEvent(dispatcher, device, DeviceDiscovery.Protocols.HTTP);
                }
            });
            // The flag is cleared before the event fires, so handlers that read IsFinished see
            // true. This runs after a stop as well as after a full sweep.
            IsScanning = false;
            FireDiscoveryFinishedEvent(dispatcher);
        }

        private Device Identify(IPAddress ip)
        {
            try
            {
                using (Ping ping = new Ping())
                {
                    // Ping comes first so that hosts that don't answer skip the 5000 REST timeout.
                    // A device that does not answer ping is never found.
                    if (ping.Send(ip, PingTimeout).Status != IPStatus.Success)
                    {
                        return null;
                    }
                }
                using (Orion orion = Orion.Create(ip.ToString()))
                {
                    orion.Timeout = RestTimeout;
                    SystemInformation info = orion.GetSystemInformation();
                    // A different model number, or no answer, means the host is not reported. The
                    // != comparison is ordinal and case-sensitive.
                    if (info == null || info.ModelNumber != _DeviceType.ModelNumber)
                    {
                        return null;
                    }
                    // The UDN is the IP. This device therefore does not equal a Device for the
                    // same box that carries a uuid UDN from UPnP.
                    return new Device
                    {
                        UDN = ip.ToString(),
                        IP = ip.ToString(),
                        FriendlyName = info.Name,
                        SerialNumber = info.SerialNumber,
                        ModelNumber = info.ModelNumber,
                        MacAddress = info.MacAddress
                    };
                }
            }
            catch (Exception)
            {
                // Any failure, whether from the ping, the REST client or a missing Init, counts as
                // "not a device".
                return null;
            }
        }

        /// <summary>
        /// The hosts of the subnet of each IPv4 address of the adapters that are up, without the
        /// subnet's own and broadcast addresses. Subnets larger than /16 are left out.
        /// </summary>
        private static IEnumerable<IPAddress> LocalSubnetHosts()
        {
            // A set, so that two adapters on one subnet do not probe its hosts twice.
            HashSet<uint> hosts = new HashSet<uint>();
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (adapter.OperationalStatus != OperationalStatus.Up || adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    continue;
                foreach (UnicastIPAddressInformation unicast in adapter.GetIPProperties().UnicastAddresses)
                {
                    if (unicast.Address.AddressFamily != AddressFamily.InterNetwork || unicast.IPv4Mask == null)
                        continue;
                    uint address = ToUInt(unicast.Address), mask = ToUInt(unicast.IPv4Mask);
                    // ~mask is the highest host number: 255 for /24 and 0xFFFF for /16. A /15
                    // gives 0x1FFFF and is skipped.
                    if (~mask > 0xFFFF)
                        continue;
                    // Starting at 1 and stopping below ~mask leaves out the network address and
                    // the broadcast address. For /24 this gives hosts 1 to 254. A /31 or /32 gives
                    // none.
                    for (uint host = 1; host < ~mask; host++)
                        hosts.Add((address & mask) | host);
                }
            }
            // BitConverter.GetBytes gives the least significant byte first on a little-endian
            // machine, so Reverse restores network order. For example, 0xC0A80105 gives
            // {05,01,A8,C0}, reversed to 192.168.1.5.
            return hosts.Select(h => new IPAddress(BitConverter.GetBytes(h).Reverse().ToArray()));
        }

        private static uint ToUInt(IPAddress address)
        {
            byte[] b = address.GetAddressBytes();
            return (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]);
        }
    }
}
