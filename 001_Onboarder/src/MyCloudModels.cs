/*
 * Five DiscoverableDevice subclasses each describe one model purely by overriding properties with
 * constants: a model flag, display and short names, a model number, the UPnP device URN, and
 * manual and support links. The three RAID models also return true for IsSupportsRaidConfiguration
 * and a DriveSlotCount of two or four. No class keeps fields, so every instance of a model answers
 * identically.
 */
namespace WDDeviceDiscovery
{
    /// <summary>
    /// Describes the single-drive personal cloud model. Like MyBookLive, every property returns a
    /// constant, and the discovery engine searches for exactly its URN.
    /// </summary>
    public class MyCloud : DiscoverableDevice
    {
        /// <summary>
        /// Only this single-drive class and MyCloudWiFi leave IsSupportsRaidConfiguration and
        /// DriveSlotCount to DiscoverableDevice's defaults.
        /// </summary>
        public override bool IsMyCloud { get { return true; } }
        public override string Name { get { return "My Cloud"; } }
        public override string ModelNumber { get { return "MC1NC"; } }
        /// <summary>
        /// The URN carries the model number after the WdNAS- prefix, so ModelNumber and
        /// UPnPDisoveryUri change together.
        /// </summary>
        public override string UPnPDisoveryUri { get { return "urn:schemas-upnp-org:device:WdNAS-MC1NC:1"; } }
        /// <summary>
        /// Short names are distinct lower-case tags across the five models: mc, mcex2, mcex4, mcm
        /// and mcw.
        /// </summary>
        public override string ShortName { get { return "mc"; } }
        public override string UserManualURL { get { return "http://products.vendor.example/?type=um&id=wdmycloud"; } }
        /// <summary>
        /// The five support links differ only in groupid, which runs from 904 here to 908 for
        /// MyCloudWiFi.
        /// </summary>
        public override string WDSupportURL { get { return "http://support.vendor.example/product/install.asp?groupid=904"; } }
    }

    /// <summary>
    /// Describes the two-bay model whose drives the wizard formats into a RAID.
    /// </summary>
    public class MyCloudEX2 : DiscoverableDevice
    {
        public override bool IsMyCloudEX2 { get { return true; } }
        /// <summary>
        /// Each of the three RAID models pairs this true flag with an overridden DriveSlotCount.
        /// </summary>
        public override bool IsSupportsRaidConfiguration { get { return true; } }
        public override int DriveSlotCount { get { return 2; } }
        public override string Name { get { return "My Cloud EX2"; } }
        public override string ModelNumber { get { return "EX2NC"; } }
        /// <summary>
        /// Same URN pattern: the model number EX2NC follows the WdNAS- prefix.
        /// </summary>
        public override string UPnPDisoveryUri { get { return "urn:schemas-upnp-org:device:WdNAS-EX2NC:1"; } }
        public override string ShortName { get { return "mcex2"; } }
        public override string UserManualURL { get { return "http://products.vendor.example/?type=um&id=wdmycloudex2"; } }
        public override string WDSupportURL { get { return "http://support.vendor.example/product/install.asp?groupid=905"; } }
    }

    /// <summary>
    /// Describes the four-bay model whose drives the wizard formats into a RAID.
    /// </summary>
    public class MyCloudEX4 : DiscoverableDevice
    {
        public override bool IsMyCloudEX4 { get { return true; } }
        public override bool IsSupportsRaidConfiguration { get { return true; } }
        /// <summary>
        /// The only model reporting more than two slots.
        /// </summary>
        public override int DriveSlotCount { get { return 4; } }
        public override string Name { get { return "My Cloud EX4"; } }
        public override string ModelNumber { get { return "EX4NC"; } }
        public override string UPnPDisoveryUri { get { return "urn:schemas-upnp-org:device:WdNAS-EX4NC:1"; } }
        public override string ShortName { get { return "mcex4"; } }
        public override string UserManualURL { get { return "http://products.vendor.example/?type=um&id=wdmycloudex4"; } }
        public override string WDSupportURL { get { return "http://support.vendor.example/product/install.asp?groupid=906"; } }
    }

    /// <summary>
    /// Describes the two-drive mirrored model whose drives the wizard formats into a RAID.
    /// </summary>
    public class MyCloudMirror : DiscoverableDevice
    {
        public override bool IsMyCloudMirror { get { return true; } }
        public override bool IsSupportsRaidConfiguration { get { return true; } }
        /// <summary>
        /// Two slots like MyCloudEX2; IsMyCloudMirror, the model number and the URN are what set
        /// the two apart.
        /// </summary>
        public override int DriveSlotCount { get { return 2; } }
        public override string Name { get { return "My Cloud Mirror"; } }
        public override string ModelNumber { get { return "MR2NC"; } }
        public override string UPnPDisoveryUri { get { return "urn:schemas-upnp-org:device:WdNAS-MR2NC:1"; } }
        public override string ShortName { get { return "mcm"; } }
        /// <summary>
        /// Each user manual link ends in an id holding the model's name in lower case without
        /// spaces.
        /// </summary>
        public override string UserManualURL { get { return "http://products.vendor.example/?type=um&id=wdmycloudmirror"; } }
        public override string WDSupportURL { get { return "http://support.vendor.example/product/install.asp?groupid=907"; } }
    }

    /// <summary>
    /// Describes the single-drive wireless model.
    /// </summary>
    public class MyCloudWiFi : DiscoverableDevice
    {
        /// <summary>
        /// Wireless counterpart of MyCloud, overriding the same set of properties with its own
        /// values.
        /// </summary>
        public override bool IsMyCloudWiFi { get { return true; } }
        public override string Name { get { return "My Cloud WiFi"; } }
        public override string ModelNumber { get { return "WF1NC"; } }
        public override string UPnPDisoveryUri { get { return "urn:schemas-upnp-org:device:WdNAS-WF1NC:1"; } }
        public override string ShortName { get { return "mcw"; } }
        public override string UserManualURL { get { return "http://products.vendor.example/?type=um&id=wdmycloudwifi"; } }
        public override string WDSupportURL { get { return "http://support.vendor.example/product/install.asp?groupid=908"; } }
    }
}
