/*
 * Discovers UPnP devices on the local network and reports them through the DeviceAdded,
 * DeviceRemoved and DiscoveryFinished events. Refresh clears the shared sorted set of seen
 * addresses. It can then send an SSDP M-SEARCH and read replies until the socket times out, and
 * then query the UPNPLib device finder. MonitorBroadcast instead listens continuously for NOTIFY
 * announcements on a joined multicast group. For each new LOCATION address, a pool task fetches
 * the description XML. Events are posted to a Dispatcher at Background priority when one is given,
 * and are otherwise raised on the current thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using UPNPLib;
using System.IO;
using System.Net.NetworkInformation;

namespace TalbeDex
{
  /// <summary>
  /// One instance's seen-address set, receive buffer and remote endpoint are used both by Refresh
  /// and by the MonitorBroadcast receive loop, so running both on one instance makes them share the
  /// same set.
  /// </summary>
  public class UPnP
  {
    #region Constants and Declarations

    public delegate void DeviceAddedDelegate(Device device);
    public delegate void DeviceRemovedDelegate(Device device);
    public delegate void DiscoveryFinishedDelegate();

    public event DeviceAddedDelegate DeviceAdded;
    public event DeviceRemovedDelegate DeviceRemoved;
    public event DiscoveryFinishedDelegate DiscoveryFinished;

    const string SsdpAliveNts = "ssdp:alive";
    const string SsdpByeByeNts = "ssdp:byebye";
    // The TTL for the IP packet. SSDP discovery messages are sent via UDP multicast using an IP TTL of 4 and a hop limit of 2
    const ushort SocketTtl = 4;
    // The Discovery request message that will be sent to detect UPnP devices on the network             
    const string discovery_request =
      "M-SEARCH * HTTP/1.1\r\n" +
      "HOST: 239.255.255.250:1900\r\n" +
      "MAN: \"ssdp:discover\"\r\n" +
      "ST: ssdp:all\r\n" +
      "MX: 3\r\n" +
      "\r\n";

    // The following shouldn't need to be locked unless there are some seriously rare cases
    SortedList<string> _WorkingSet = new SortedList<string>();
    // Set the buffer size to allow UPnP devices with larger packet size to work
    byte[] MainBuffer = new byte[4096];
    /// <summary>
    /// Runs on a pool thread once per new LOCATION URL. It downloads the description with a
    /// synchronous GET, loads it with XmlResolver cleared so external references are not resolved,
    /// and builds a Device from the root's device element. Any network or XML failure lands in the
    /// catch and is discarded, so that device is simply not reported.
    /// </summary>
    Action<UPnP,Dispatcher,string,Dictionary<string,string>> IdentifyDeviceTask = (upnp, dispatcher, address, discoverModelNumbers) =>
    {
      try
      {
        Uri uri = new Uri(address);
        HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(uri);

        using (WebResponse response = request.GetResponse())
        using (Stream stream = response.GetResponseStream())
        using (StreamReader reader = new StreamReader(stream))
        {
          XmlDocument doc = new XmlDocument();
          doc.XmlResolver = null;
          doc.Load(reader);
          XmlElement device = doc.DocumentElement["device"];
          if (device != null)
          {
            Device d = new Device(doc.DocumentElement["device"], doc.CreateNavigator(), address);
            string disoverModelNumber = null;
            bool add = false;
            if (discoverModelNumbers == null)
              add = true;
            else
            {
              // The filter keys on device type. A type with no entry or a blank entry passes, and
              // a type with an entry passes only on an exact model match. For example, with
              // {typeA: "X1"}, a typeA device with model "X2" is dropped.
              discoverModelNumbers.TryGetValue(d.Type, out disoverModelNumber);
              if (String.IsNullOrWhiteSpace(disoverModelNumber) ||
                (disoverModelNumber == d.ModelNumber))
                add = true;
            }
            if (add)
              upnp.OnDeviceAdded(dispatcher, d);
          }
        }
      }
      catch (Exception e)
      {
        e.ToString();
      };
    };

    /// <summary>
    /// Null means no filter; otherwise a type must appear here exactly, compared against the NT
    /// header, the ST header or the finder's device type.
    /// </summary>
    public string[] DiscoverDeviceTypes;
    /// <summary>
    /// Maps a device type to the required model number, where a blank value means any model; null
    /// disables model filtering.
    /// </summary>
    public Dictionary<string, string> DiscoverModelNumbers;
    /// <summary>
    /// Types listed here are dropped even when DiscoverDeviceTypes contains them.
    /// </summary>
    public string[] ExcludedDeviceTypes;
    // Where M-SEARCH is sent, and where NOTIFY is listened for (a multicast group is joined on each adapter)
    public IPEndPoint MSearchEndPoint = new IPEndPoint(IPAddress.Broadcast, 1900);
    /// <summary>
    /// If this is set to a non-multicast address, MonitorBroadcast joins no group and binds to this
    /// address directly.
    /// </summary>
    public IPEndPoint NotifyEndPoint = new IPEndPoint(IPAddress.Parse("239.255.255.250"), 1900);

    /// <summary>
    /// Created on the first DoNormalUPnP call and reset to null after any failure, so the next call
    /// builds a fresh finder.
    /// </summary>
    UPnPDeviceFinder _FallbackFinder = null;

    /// <summary>
    /// Receives the sender of each datagram; it is passed by ref to every BeginReceiveFrom and
    /// EndReceiveFrom in the listener loop.
    /// </summary>
    EndPoint R_Ep;

    #endregion Constants and Declarations

    #region Public Functions

    public void Refresh(bool doMSearch = true, bool doNormalUPnP = true)
    {
      // Call overload with Dispatcher = null to force Synchronous call
      // (otherwise if called on thread with "Dispatcher", we'd do Asynchronously)
      Refresh(null, doMSearch, doNormalUPnP);
    }

    /// <summary>
    /// Runs the enabled phases in order and returns only after the M-SEARCH identification tasks
    /// have finished. DiscoveryFinished is raised even when both flags are false. Clearing the set
    /// first lets devices that were already seen be reported again.
    /// </summary>
    public void Refresh(Dispatcher dispatcher, bool doMSearch = true, bool doNormalUPnP = true)
    {
      _WorkingSet.Clear();
      if (doMSearch)
        DoMSearchDiscovery(dispatcher);
      if (doNormalUPnP)
        DoNormalUPnP(dispatcher);
      OnDiscoveryFinished(dispatcher);
    }

    /// <summary>
    /// With a dispatcher, this posts the event and returns without waiting. Otherwise handlers run
    /// synchronously on the current thread, which for identification tasks is a pool thread.
    /// </summary>
    private void OnDeviceAdded(Dispatcher dispatcher, Device device)
    {
      if (DeviceAdded != null)
      {
        if (dispatcher != null)
          dispatcher.BeginInvoke(DeviceAdded, System.Windows.Threading.DispatcherPriority.Background, device);
        else
          DeviceAdded(device);
      }
    }

    private void OnDeviceRemoved(Dispatcher dispatcher, Device device)
    {
      if (DeviceRemoved != null)
      {
        if (dispatcher != null)
          dispatcher.BeginInvoke(DeviceRemoved, System.Windows.Threading.DispatcherPriority.Background, device);
        else
          DeviceRemoved(device);
      }
    }

    private void OnDiscoveryFinished(Dispatcher dispatcher)
    {
      if (DiscoveryFinished != null)
      {
        if (dispatcher != null)
          dispatcher.BeginInvoke(DiscoveryFinished, System.Windows.Threading.DispatcherPriority.Background);
        else
          DiscoveryFinished();
      }
    }

    #endregion Public Functions

    #region M-Search Listener

    /// <summary>
    /// Completion callback of the listener loop; the AsyncState array carries the socket and the
    /// dispatcher. The finally re-arms the receive with the same state, so listening continues
    /// after every datagram, including ignored ones. Once the socket is closed, both the receive
    /// and the re-arm throw, and the outer catch ends the loop.
    /// </summary>
    void HandleReceive(IAsyncResult result)
    {
      object[] objs = null;
      try
      {
        objs = (object[])result.AsyncState;
        Socket socket = objs[0] as Socket;
        Dispatcher dispatcher = objs[1] as Dispatcher;
        try
        {
          int uRecByteSize = socket.EndReceiveFrom(result, ref R_Ep);
          String resp = System.Text.Encoding.ASCII.GetString(MainBuffer, 0, uRecByteSize);
          if (resp.ToLower().StartsWith("m-search *"))
            return;
          // Splitting on both CR and LF with RemoveEmptyEntries yields only non-empty header
          // lines.
          string[] lines = resp.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
          string address = String.Empty;
          string type = String.Empty;
          Device device = null;
          bool add = true;
          foreach (string l in lines)
          {
            // The NTS scan runs only when the NT header passes the type filters, so a message
            // without NT, or with a filtered type, never yields a device. An ssdp:alive sets add
            // to true and an ssdp:byebye sets it to false.
            if (l.ToLower().StartsWith("nt:"))
            {
              type = l.Substring(3).Trim();
              if (((DiscoverDeviceTypes == null) || (DiscoverDeviceTypes.Contains(type))) &&
                  ((ExcludedDeviceTypes == null) || (!ExcludedDeviceTypes.Contains(type))))
              {
                foreach (string ls in lines)
                {
                  if (ls.ToLower().StartsWith("nts:"))
                  {
                    if (ls.ToLower().Contains(SsdpAliveNts))
                    {
                      device = this.ParseDevice(resp);
                      if (device != null)
                      {
                        add = true;
                        continue;
                      }
                    }
                    if (ls.ToLower().Contains(SsdpByeByeNts))
                    {
                      device = this.ParseDevice(resp);
                      if (device != null)
                        add = false;
                    }
                  }
                }
              }
            }
            if (l.ToLower().StartsWith("location:"))
              address = l.Substring(9).Trim();
          }
          // An alive needs a LOCATION before it can be identified, while a byebye is reported
          // without one. For example, an accepted NT with NTS ssdp:byebye and a USN line gives a
          // non-null device with add false, so the set is cleared and DeviceRemoved is raised.
          if ((device != null) && (!add || (address != String.Empty)))
          {
            if (add)
            {
              // A repeated alive for the same LOCATION finds the address already present and
              // starts no second task.
              if (!_WorkingSet.Contains(address))
              {
                _WorkingSet.InsertSorted(address);
                Task.Factory.StartNew( () => IdentifyDeviceTask(this, dispatcher, address, DiscoverModelNumbers), TaskCreationOptions.PreferFairness);
              }
            }
            else
            {
              // A byebye has no LOCATION: empty the set, as Refresh does, so the next alive identifies the device again
              _WorkingSet.Clear();
              OnDeviceRemoved(dispatcher, device);
            }
          }
        }
        finally
        {
          socket.BeginReceiveFrom(MainBuffer, 0, MainBuffer.Length, SocketFlags.None, ref R_Ep, HandleReceive, objs);
        }
      }
      catch (Exception e)
      {
        e.ToString();
      };
    }

    /// <summary>
    /// Starts the NOTIFY listener and returns at once; datagrams are then handled by HandleReceive.
    /// ReuseAddress lets this socket share port 1900 with other SSDP listeners on the host.
    /// </summary>
    public void MonitorBroadcast(Dispatcher dispatcher)
    {
      Socket socketToListen = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

      socketToListen.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

      //Join multicast group and  bind it to a particular IP address
      bool multicast = (NotifyEndPoint.Address.GetAddressBytes()[0] & 0xF0) == 0xE0;
      foreach (NetworkInterface adapter in multicast ? NetworkInterface.GetAllNetworkInterfaces() : new NetworkInterface[0])
      {
        if (adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback)
          continue;
        try
        {
          if (!adapter.Supports(NetworkInterfaceComponent.IPv4))
            continue;
          IPInterfaceProperties adapterProperties = adapter.GetIPProperties();
          foreach (UnicastIPAddressInformation uni in adapterProperties.UnicastAddresses)
          {
            if (uni.Address.AddressFamily == AddressFamily.InterNetwork)
            {
              try
              {
                socketToListen.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(NotifyEndPoint.Address, uni.Address));
                // Each adapter joins the group once: after the first IPv4 address succeeds, break
                // moves on to the next adapter, and a failed join tries that adapter's next
                // address.
                break;
              }
              catch (Exception e)
              {
                e.ToString();
              }
            }
          }
        }
        catch (Exception e)
        {
          e.ToString();
        }
      }

      {
        // When multicast, the socket binds to any local address on the port so group traffic
        // arrives from every joined adapter. R_Ep must be set before the first BeginReceiveFrom.
        IPEndPoint ipEndPoint = new IPEndPoint(multicast ? IPAddress.Any : NotifyEndPoint.Address, NotifyEndPoint.Port);
        socketToListen.Bind(ipEndPoint);
        R_Ep = new IPEndPoint(0, NotifyEndPoint.Port);
        socketToListen.BeginReceiveFrom(MainBuffer, 0, MainBuffer.Length, SocketFlags.None, ref R_Ep, HandleReceive, new object[] { socketToListen, dispatcher });
      }
    }

    #endregion M-Search Listener

    #region Read Discovery responses Synchronously or via UPNPLib

    /// <summary>
    /// Sends three M-SEARCH copies, then reads replies on the same socket. The 1500 ms
    /// ReceiveTimeout makes the first silent gap throw, which leaves readBytes at 0 and ends the
    /// loop.
    /// </summary>
    private void DoMSearchDiscovery(Dispatcher dispatcher)
    {
      List<Task> taskList = new List<Task>();
      Socket socketSend = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
      try
      {
        //Set some options on the socket
        socketSend.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
        socketSend.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
        socketSend.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, SocketTtl);
        socketSend.ReceiveTimeout = 1500;

        //Construct the packet payload
        byte[] sendData = System.Text.Encoding.ASCII.GetBytes(discovery_request);

        // With the default broadcast endpoint, SendTo needs the Broadcast option set above.
        EndPoint ep = MSearchEndPoint;

        // Data buffer for incoming data.
        byte[] recBuff = new byte[4096];

        //Send the packet 3x since UDP is unreliable
        socketSend.SendTo(sendData, ep);
        socketSend.SendTo(sendData, ep);
        socketSend.SendTo(sendData, ep);
        int readBytes = 0;
        do
        {
          readBytes = 0;
          string address = String.Empty, type = String.Empty;
          bool add = false;
          try
          {
            // Receive all data
            readBytes = socketSend.Receive(recBuff);

            String resp = System.Text.Encoding.ASCII.GetString(recBuff, 0, readBytes);
            string[] lines = resp.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string l in lines)
            {
              if (l.ToLower().StartsWith("location:"))
              {
                try
                {
                  address = l.Substring(9).Trim();
                }
                catch { }
              }
              // A rejected ST breaks out with add still false, so the response is dropped even if
              // LOCATION came earlier, and any later LOCATION line is not read.
              if (l.ToLower().StartsWith("st:"))
              {
                type = l.Substring(3).Trim();
                if (((DiscoverDeviceTypes != null) && (!DiscoverDeviceTypes.Contains(type))) ||
                    ((ExcludedDeviceTypes != null) && (ExcludedDeviceTypes.Contains(type))))
                  break;
                add = true;
              }
            }
          }
          catch (System.Net.WebException)
          { }
          catch (System.Net.Sockets.SocketException)
          { }
          catch (Exception ex)
          {
            ex.ToString();
          }
          // Only a reply with both a LOCATION and an accepted ST starts a task, and that task is
          // kept for the wait below.
          if (address != String.Empty)
          {
            if (add)
            {
              bool got = _WorkingSet.Contains(address);
              if (!got)
              {
                _WorkingSet.InsertSorted(address);
                Task task = Task.Factory.StartNew( () => IdentifyDeviceTask(this, dispatcher, address, DiscoverModelNumbers), TaskCreationOptions.PreferFairness);
                taskList.Add(task);
              }
            }
          }
        } while (readBytes > 0);
      }
      finally
      {
        if (socketSend != null)
          ((IDisposable)socketSend).Dispose();
      }
      {
        // Poor man's equivalent to Task.WaitAll();
        int count = taskList.Count;
        // Polls every 100 ms, walking backward so that RemoveAt does not shift indices not yet
        // visited. It exits only when every task has completed, been cancelled or faulted.
        while (count != 0)
        {
          for (int i = count - 1; i >= 0; i--)
          {
            switch (taskList[i].Status)
            {
              case TaskStatus.Created:
              case TaskStatus.WaitingForActivation:
              case TaskStatus.WaitingToRun:
              case TaskStatus.Running:
              case TaskStatus.WaitingForChildrenToComplete:
                continue;
              case TaskStatus.RanToCompletion:
              case TaskStatus.Canceled:
              case TaskStatus.Faulted:
                taskList.RemoveAt(i);
                continue;
            }
          }
          Thread.Sleep(100);
          count = taskList.Count;
        }
      }
    }

    /// <summary>
    /// Fallback through the UPNPLib finder, which searches root devices synchronously. Each device
    /// that passes the type and model filters is wrapped in a Device and reported once per
    /// device.IP, deduplicated in the same set that holds the M-SEARCH addresses.
    /// </summary>
    private void DoNormalUPnP(Dispatcher dispatcher)
    {
      try
      {
        if (_FallbackFinder == null)
          _FallbackFinder = new UPnPDeviceFinder();
        UPnPDevices Devs = _FallbackFinder.FindByType("upnp:rootdevice", 0);
        if (Devs != null)
          foreach (UPnPDevice d in Devs)
          {
            if (((DiscoverDeviceTypes == null) || (DiscoverDeviceTypes.Contains(d.Type))) &&
                ((ExcludedDeviceTypes == null) || (!ExcludedDeviceTypes.Contains(d.Type))) &&
                (!_WorkingSet.Contains(d.Type)))
            {
              string discoverModelNumber = null;
              bool add = false;
              if (DiscoverModelNumbers == null)
                add = true;
              else
              {
                DiscoverModelNumbers.TryGetValue(d.Type, out discoverModelNumber);
                if (String.IsNullOrWhiteSpace(discoverModelNumber) ||
                  (discoverModelNumber == d.ModelNumber))
                  add = true;
              }
              if (add)
              {
                Device device = new Device(d);
                if (!_WorkingSet.Contains(device.IP))
                {
                  _WorkingSet.InsertSorted(device.IP);
                  OnDeviceAdded(dispatcher, device);
                }
              }
            }
          }
      }
      catch (Exception e)
      {
        _FallbackFinder = null;
        e.ToString();
      }
    }

    #endregion Read Discovery responses Synchronously or via UPNPLib

    #region Private functions
    /// <summary>
    /// Exact-match linear search over a plain list, unlike the binary search used by
    /// SortedList.Contains.
    /// </summary>
    bool IsInList(List<string> list, string address)
    {
      return
        list.Exists(
          s =>  s == address
      );
    }

    /// <summary>
    /// Returns a Device built from the value of the first USN header, matched case-insensitively,
    /// or null when no USN header is present.
    /// </summary>
    private Device ParseDevice(string resp)
    {
      string[] lines = resp.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
      foreach (string l in lines)
      {
        if (l.ToLower().StartsWith("usn:"))
        {
          string usn = l.Substring(4).Trim();
          Device d = new Device(usn);
          return d;
        }
      }
      return null;
    }
    #endregion Private functions
  }

  /// <summary>
  /// Stays in ascending default-comparer order only while items are added through InsertSorted.
  /// Contains hides List.Contains with a binary search, which relies on that order.
  /// </summary>
  public class SortedList<T> : List<T>
  {
    public int InsertSorted(T item)
    {
      int i = BinarySearch(item);
      if (i < 0)
      {
        // A negative BinarySearch result is the complement of the insertion index. For example,
        // searching b in [a, c] returns ~1 = -2, and ~(-2) = 1 places b between them. A duplicate
        // is not inserted; its existing index is returned.
        i = ~i;
        Insert(i, item);
      }
      return i;
    }
    public bool Contains(T item)
    {
      return (0 <= BinarySearch(item));
    }
  }
}
