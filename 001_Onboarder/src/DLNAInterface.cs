using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Xml.Linq;
using TalbeDex;

namespace DLNAInterface
{
    /// <summary>
    /// A DLNA media server on the network, found by SSDP and browsed through its ContentDirectory
    /// service.
    /// </summary>
    public class MediaServer
    {
        private const string MediaServerType = "urn:schemas-upnp-org:device:MediaServer:1";
        internal const string ContentDirectoryType = "urn:schemas-upnp-org:service:ContentDirectory:1";

        /// <summary>
        /// Where the SSDP search is sent; null sends it where TalbeDex.UPnP sends it by default.
        /// </summary>
        public static IPEndPoint SearchEndPoint;

        private readonly string _Location;

        private MediaServer(Device device)
        {
            IpAddress = device.IP;
            Title = device.FriendlyName;
            _Location = device.Location;
        }

        /// <summary>
        /// The media servers that answer a search of the network.
        /// </summary>
        public static List<MediaServer> EnumerateAll()
        {
            UPnP upnp = new UPnP { DiscoverDeviceTypes = new[] { MediaServerType } };
            if (SearchEndPoint != null)
                upnp.MSearchEndPoint = SearchEndPoint;
            List<MediaServer> servers = new List<MediaServer>();
            upnp.DeviceAdded += device => { lock (servers) servers.Add(new MediaServer(device)); };
            upnp.Refresh(true, false);
            return servers;
        }

        public string IpAddress { get; private set; }
        public string Title { get; private set; }

        /// <summary>
        /// The root container of the server's content, read from its description each time.
        /// </summary>
        public ContentDirectory ContentDirectory
        {
            get
            {
                XDocument description;
                using (WebClient client = new WebClient())
                    description = XDocument.Parse(client.DownloadString(_Location));
                XElement service = description.Descendants().First(e => e.Name.LocalName == "service" &&
                    e.Elements().Any(s => s.Name.LocalName == "serviceType" && s.Value.Trim() == ContentDirectoryType));
                string controlUrl = service.Elements().First(e => e.Name.LocalName == "controlURL").Value.Trim();
                XElement urlBase = description.Root.Elements().FirstOrDefault(e => e.Name.LocalName == "URLBase");
                Uri baseUri = new Uri(urlBase != null && urlBase.Value.Trim().Length > 0 ? urlBase.Value.Trim() : _Location);
                return new ContentDirectory(new Uri(baseUri, controlUrl), "0", Title);
            }
        }
    }

    /// <summary>
    /// A container of a media server's content. Its children are browsed anew on each read, so
    /// they follow the server's indexing.
    /// </summary>
    public class ContentDirectory
    {
        private static readonly XNamespace Didl = "urn:schemas-upnp-org:metadata-1-0/DIDL-Lite/";
        private static readonly XNamespace DublinCore = "http://purl.org/dc/elements/1.1/";

        private readonly Uri _ControlUrl;
        private readonly string _Id;

        internal ContentDirectory(Uri controlUrl, string id, string title)
        {
            _ControlUrl = controlUrl;
            _Id = id;
            Title = title;
        }

        public string Title { get; private set; }

        public IEnumerable<ContentDirectory> Subdirectories
        {
            get { return Browse().Elements(Didl + "container").Select(c => new ContentDirectory(_ControlUrl, (string)c.Attribute("id"), (string)c.Element(DublinCore + "title"))).ToList(); }
        }

        public IEnumerable<MediaItem> MediaItems
        {
            get { return Browse().Elements(Didl + "item").Select(i => new MediaItem((string)i.Element(DublinCore + "title"), (string)i.Element(Didl + "res"))).ToList(); }
        }

        /// <summary>
        /// The container's direct children, as the DIDL-Lite document of a Browse action.
        /// </summary>
        private XElement Browse()
        {
            string envelope =
                "<?xml version=\"1.0\"?><s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\" s:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\"><s:Body>" +
                "<u:Browse xmlns:u=\"" + MediaServer.ContentDirectoryType + "\"><ObjectID>" + SecurityElement.Escape(_Id) + "</ObjectID>" +
                "<BrowseFlag>BrowseDirectChildren</BrowseFlag><Filter>*</Filter><StartingIndex>0</StartingIndex>" +
                "<RequestedCount>0</RequestedCount><SortCriteria></SortCriteria></u:Browse></s:Body></s:Envelope>";
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_ControlUrl);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=\"utf-8\"";
            request.Headers.Add("SOAPACTION", "\"" + MediaServer.ContentDirectoryType + "#Browse\"");
            byte[] body = Encoding.UTF8.GetBytes(envelope);
            using (Stream stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                XElement result = XDocument.Parse(reader.ReadToEnd()).Descendants().First(e => e.Name.LocalName == "Result");
                return XElement.Parse(result.Value);
            }
        }
    }

    /// <summary>
    /// An item of a media server's content, with the URL it plays from.
    /// </summary>
    public class MediaItem
    {
        internal MediaItem(string title, string playUri)
        {
            Title = title;
            PlayURI = playUri;
        }

        public string Title { get; private set; }
        public string PlayURI { get; private set; }
    }
}
