// Stand-in for Windows' own UPnP service (upnp.dll, the "UPnP 1.0 Type Library" interop UPNPLib).
// That service is part of Windows and cannot be had here: this lets TalbeDex compile and is not
// called, as both callers of UPnP.Refresh pass doNormalUPnP false. The finder answers with no devices.
using System.Collections;
using System.Collections.Generic;

namespace UPNPLib
{
  public class UPnPDeviceFinder
  {
    public UPnPDevices FindByType(string typeUri, int flags)
    {
      return new UPnPDevices();
    }
  }

  public class UPnPDevices : IEnumerable
  {
    readonly List<UPnPDevice> _Devices = new List<UPnPDevice>();

    public IEnumerator GetEnumerator()
    {
      return _Devices.GetEnumerator();
    }
  }

  public class UPnPDevice : IUPnPDeviceDocumentAccess
  {
    public string Type { get; set; }
    public string ModelNumber { get; set; }
    public string FriendlyName { get; set; }
    public string SerialNumber { get; set; }
    public string UniqueDeviceName { get; set; }
    public string DocumentURL { get; set; }

    public string GetDocumentURL()
    {
      return DocumentURL;
    }
  }
}
