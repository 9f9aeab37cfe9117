/*
 * Holds one network device's identity and its selection state for the UI. Three constructors fill
 * it from a UPnP description element, an SSDP USN, or a device of the Windows UPnP service. Equals
 * and GetHashCode use only the UDN, ignoring case, so sets and lists treat copies with the same
 * UDN as one device. ComparerIpAddress sorts by numeric address, and Clone copies without event
 * subscribers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Xml;
using System.Xml.XPath;
using UPNPLib;

namespace TalbeDex
{
  /// <summary>
  /// A device found on the network, from its UPnP description, an SSDP USN or the Windows UPnP service.
  /// Two devices are the same device when their UDN is the same.
  /// </summary>
  public class Device : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// IsSelected is the only property that raises PropertyChanged. Setting any other property
    /// notifies no one.
    /// </summary>
    bool _IsSelected;

    public string UDN { get; set; }
    public string Type { get; set; }
    public string ModelNumber { get; set; }
    public string FriendlyName { get; set; }
    public string SerialNumber { get; set; }
    public string MacAddress { get; set; }
    public string IP { get; set; }
    /// <summary>The URL of the device's UPnP description.</summary>
    public string Location { get; set; }
    public string FirmwareVersion { get; set; }
    public bool FirmwareVersionSupported { get; set; }
    public bool RESTFailed { get; set; }
    public bool FoundByUPnP { get; set; }
    public bool FoundByHTTP { get; set; }
    public bool FoundByHNAP { get; set; }
    public string DeviceImagePath_Selected { get; set; }
    public string DeviceImagePath_NotSelected { get; set; }
    public string DeviceImagePath_Pressed { get; set; }
    public string DeviceImagePath_Rollover { get; set; }

    public bool IsSelected
    {
      get { return _IsSelected; }
      set
      {
        _IsSelected = value;
        if (PropertyChanged != null)
          PropertyChanged(this, new PropertyChangedEventArgs("IsSelected"));
      }
    }

    public Device()
    {
    }

    /// <summary>
    /// From the &lt;device&gt; element of a UPnP description read from location.
    /// </summary>
    public Device(XmlElement device, XPathNavigator docNav, string location)
    {
      // Text gives null for a child element that is missing.
      Type = Text(device, "deviceType");
      ModelNumber = Text(device, "modelNumber");
      FriendlyName = Text(device, "friendlyName");
      SerialNumber = Text(device, "serialNumber");
      UDN = Text(device, "UDN");
      // Searches the whole document in any namespace and takes the first match. Every device
      // element in one description therefore gets that same MAC address.
      XPathNavigator mac = docNav.SelectSingleNode("//*[local-name()='macAddress']");
      if (mac != null)
        MacAddress = mac.Value.Trim();
      Location = location;
      IP = HostOf(location);
    }

    /// <summary>
    /// From an SSDP USN header, "uuid:&lt;id&gt;" or "uuid:&lt;id&gt;::&lt;type&gt;": only the UDN is known.
    /// </summary>
    public Device(string usn)
    {
      int i = usn.IndexOf("::", StringComparison.Ordinal);
      // "uuid:abc::urn:x" gives "uuid:abc", and a USN without "::" is kept whole. A null usn
      // throws.
      UDN = (i < 0) ? usn : usn.Substring(0, i);
    }

    /// <summary>
    /// From a device of the Windows UPnP service.
    /// </summary>
    public Device(UPnPDevice device)
    {
      Type = device.Type;
      ModelNumber = device.ModelNumber;
      FriendlyName = device.FriendlyName;
      SerialNumber = device.SerialNumber;
      UDN = device.UniqueDeviceName;
      IP = HostOf(((IUPnPDeviceDocumentAccess)device).GetDocumentURL());
    }

    public static Device Clone(Device d)
    {
      if (d == null)
        return null;
      Device copy = (Device)d.MemberwiseClone();
      // MemberwiseClone also copies the event's delegate, so it is cleared here. Otherwise changes
      // to the copy would notify the original's subscribers.
      copy.PropertyChanged = null;
      return copy;
    }

    static readonly IComparer<Device> _ComparerIpAddress = Comparer<Device>.Create(CompareIpAddress);

    public static IComparer<Device> ComparerIpAddress
    {
      get { return _ComparerIpAddress; }
    }

    public override bool Equals(object obj)
    {
      Device other = obj as Device;
      // String.Equals of two nulls is true, so two devices without a UDN are equal. GetHashCode
      // gives both 0, which keeps them consistent.
      return (other != null) && String.Equals(UDN, other.UDN, StringComparison.OrdinalIgnoreCase);
    }

    public override int GetHashCode()
    {
      // Lower-cased so that UDNs differing only in letter case, which Equals treats as one, get
      // the same hash.
      return (UDN == null) ? 0 : UDN.ToLowerInvariant().GetHashCode();
    }

    static int CompareIpAddress(Device a, Device b)
    {
      IPAddress ipA, ipB;
      if (IPAddress.TryParse(a.IP ?? "", out ipA) && IPAddress.TryParse(b.IP ?? "", out ipB))
      {
        byte[] x = ipA.GetAddressBytes(), y = ipB.GetAddressBytes();
        // Compares lengths first, so an IPv4 address (4 bytes) sorts before an IPv6 address (16
        // bytes).
        if (x.Length != y.Length)
          return x.Length.CompareTo(y.Length);
        for (int i = 0; i < x.Length; i++)
          if (x[i] != y[i])
            return x[i].CompareTo(y[i]);
        return 0;
      }
      // Used when either IP does not parse. Both are then compared as ordinal strings, and a null
      // IP sorts first.
      return String.CompareOrdinal(a.IP, b.IP);
    }

    static string Text(XmlElement parent, string name)
    {
      XmlElement e = parent[name];
      return (e == null) ? null : e.InnerText.Trim();
    }

    static string HostOf(string url)
    {
      Uri uri;
      // TryCreate fails for null or relative text, which gives a null host.
      return Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.Host : null;
    }
  }
}
