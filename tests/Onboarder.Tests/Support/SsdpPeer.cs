/*
 * Lets tests stand up a UPnP device on loopback. The constructor opens an HTTP listener and a UDP
 * socket on ports the system picks and starts a background thread for each. Tests register paths
 * with Serve or AddDescription and add SSDP replies to SearchReplies before starting discovery,
 * since the serving threads read these while answering. Dispose closes both sockets, and the
 * exception this raises in the blocked calls ends the threads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Onboarder.Tests.Support
{
    /// <summary>
    /// A UPnP device on 127.0.0.1: an HTTP server for its description and control documents and an
    /// SSDP responder that answers M-SEARCH with the given replies.
    /// </summary>
    public sealed class SsdpPeer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port; Serve reads the chosen port back to build
        /// URLs.
        /// </summary>
        readonly TcpListener _Http = new TcpListener(IPAddress.Loopback, 0);
        readonly UdpClient _Ssdp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        readonly Dictionary<string, Func<string, string>> _Handlers = new Dictionary<string, Func<string, string>>();
        /// <summary>
        /// Every reply is sent verbatim for each M-SEARCH received, so the list must be filled
        /// before discovery starts.
        /// </summary>
        public readonly List<string> SearchReplies = new List<string>();

        public SsdpPeer()
        {
            _Http.Start();
            new Thread(ServeHttp) { IsBackground = true }.Start();
            new Thread(ServeSsdp) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Loopback address and chosen port of the UDP socket, where M-SEARCH requests are to be
        /// sent.
        /// </summary>
        public IPEndPoint SsdpEndPoint { get { return (IPEndPoint)_Ssdp.Client.LocalEndPoint; } }

        /// <summary>Serves a description of one device at /name.xml and returns its URL.</summary>
        public string AddDescription(string name, string type, string udn, string friendlyName, string serial, string model, string services = "")
        {
            // The services markup is placed as-is inside the device element, after the UDN; the
            // other values are inserted without escaping.
            return Serve("/" + name + ".xml", body =>
                "<?xml version=\"1.0\"?><root xmlns=\"urn:schemas-upnp-org:device-1-0\"><device>" +
                "<deviceType>" + type + "</deviceType><friendlyName>" + friendlyName + "</friendlyName>" +
                "<modelNumber>" + model + "</modelNumber><serialNumber>" + serial + "</serialNumber>" +
                "<UDN>" + udn + "</UDN>" + services + "</device></root>");
        }

        /// <summary>Answers requests for the path, given the request's body, and returns its URL.</summary>
        public string Serve(string path, Func<string, string> handler)
        {
            // Registering a path again replaces its handler.
            _Handlers[path] = handler;
            return "http://127.0.0.1:" + ((IPEndPoint)_Http.LocalEndpoint).Port + path;
        }

        /// <summary>
        /// Returns a loopback UDP port that was free a moment ago; the socket is closed on return,
        /// leaving the port for the caller to bind.
        /// </summary>
        public static int FreeUdpPort()
        {
            using (UdpClient u = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                return ((IPEndPoint)u.Client.LocalEndPoint).Port;
        }

        /// <summary>
        /// Sends one datagram from a temporary socket to a loopback port, the way a device's NOTIFY
        /// arrives.
        /// </summary>
        public static void Send(int port, string message)
        {
            using (UdpClient u = new UdpClient())
            {
                byte[] data = Encoding.ASCII.GetBytes(message);
                u.Send(data, data.Length, new IPEndPoint(IPAddress.Loopback, port));
            }
        }

        void ServeSsdp()
        {
            try
            {
                while (true)
                {
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    string request = Encoding.ASCII.GetString(_Ssdp.Receive(ref from));
                    // Anything other than an M-SEARCH, such as a NOTIFY, is ignored.
                    if (!request.StartsWith("M-SEARCH", StringComparison.Ordinal))
                        continue;
                    foreach (string reply in SearchReplies)
                    {
                        byte[] data = Encoding.ASCII.GetBytes(reply);
                        // Each reply goes back as its own datagram to the sender's address and
                        // port.
                        _Ssdp.Send(data, data.Length, from);
                    }
                }
            }
            catch (Exception) { }
        }

        void ServeHttp()
        {
            try
            {
                while (true)
                {
                    // One request per connection; the reply says Connection: close, and the using
                    // blocks close the socket afterwards.
                    using (TcpClient client = _Http.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                        // The request line looks like POST /cd/control HTTP/1.1, and its second
                        // space-separated field is the path used as the handler key.
                        string path = reader.ReadLine().Split(' ')[1];
                        int length = 0;
                        // Headers end at the blank line; only Content-Length is read, and 15 is
                        // the length of "Content-Length:". A request without that header keeps
                        // length 0.
                        for (string header = reader.ReadLine(); !String.IsNullOrEmpty(header); header = reader.ReadLine())
                            if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                                length = int.Parse(header.Substring(15).Trim());
                        char[] request = new char[length];
                        // Read may return fewer characters than asked, so it loops until the whole
                        // body is in.
                        for (int read = 0; read < length; )
                            read += reader.Read(request, read, length - read);
                        Func<string, string> handler;
                        // An unknown path, or a handler that returns null, gives 404 with an empty
                        // body; the chained Browse handler in DlnaTests relies on null for
                        // unmatched IDs.
                        string body = _Handlers.TryGetValue(path, out handler) ? handler(new string(request)) : null;
                        string status = body != null ? "200 OK" : "404 Not Found";
                        byte[] content = Encoding.UTF8.GetBytes(body ?? "");
                        byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/xml\r\nContent-Length: " +
                            content.Length + "\r\nConnection: close\r\n\r\n");
                        stream.Write(head, 0, head.Length);
                        stream.Write(content, 0, content.Length);
                    }
                }
            }
            catch (Exception) { }
        }

        public void Dispose()
        {
            _Http.Stop();
            _Ssdp.Close();
        }
    }
}
