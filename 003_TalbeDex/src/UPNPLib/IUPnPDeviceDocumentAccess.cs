/*
 * Declares the COM interface that returns a UPnP device's description document URL.
 */
using System;
using System.Runtime.InteropServices;

namespace UPNPLib
{
  [ComImport]
  [Guid("E7772804-3287-418E-9072-CF2B47238981")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IUPnPDeviceDocumentAccess
  {
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetDocumentURL();
  }
}
