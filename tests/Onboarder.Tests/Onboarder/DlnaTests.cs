/*
 * Discovers a media server through an SsdpPeer on loopback and walks its content directory. The
 * peer answers the search with one MediaServer reply, serves the device description, and answers
 * ContentDirectory Browse requests with DIDL-Lite for a three-level tree. The test checks the
 * server's address and title, then the titles and play URL found at each level.
 */
using System.Linq;
using System.Security;
using DLNAInterface;
using Onboarder.Tests.Support;
using Xunit;

namespace Onboarder.Tests.Onboarder
{
    public class DlnaTests
    {
        const string MediaServerType = "urn:schemas-upnp-org:device:MediaServer:1";

        /// <summary>
        /// Returns a SOAP Browse response only when the request body names this object ID, and null
        /// otherwise, so the chained ?? calls pick the one matching answer. The DIDL-Lite is
        /// XML-escaped because it travels as text inside Result.
        /// </summary>
        static string Browse(string request, string id, string didl)
        {
            if (!request.Contains("<ObjectID>" + id + "</ObjectID>"))
                return null;
            return "<?xml version=\"1.0\"?><s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" +
                "<u:BrowseResponse xmlns:u=\"urn:schemas-upnp-org:service:ContentDirectory:1\"><Result>" + SecurityElement.Escape(
                "<DIDL-Lite xmlns=\"urn:schemas-upnp-org:metadata-1-0/DIDL-Lite/\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\">" + didl + "</DIDL-Lite>") +
                "</Result></u:BrowseResponse></s:Body></s:Envelope>";
        }

        [Fact]
        public void MediaServer_IsFoundBySsdp_AndBrowsedToItsVideo()
        {
            using (SsdpPeer peer = new SsdpPeer())
            {
                // Tree: root 0 holds container v and item i0, v holds container f, and f holds
                // item i1 with its resource URL.
                peer.Serve("/cd/control", body =>
                    Browse(body, "0", "<container id=\"v\"><dc:title>Videos</dc:title></container><item id=\"i0\"><dc:title>Readme</dc:title></item>") ??
                    Browse(body, "v", "<container id=\"f\"><dc:title>By Folder</dc:title></container>") ??
                    Browse(body, "f", "<item id=\"i1\"><dc:title>SampleVideo</dc:title><res>http://127.0.0.1/v/1.mp4</res></item>"));
                string location = peer.AddDescription("media", MediaServerType, "uuid:ms-1", "MyCloud", "WX11A", "sq",
                    "<serviceList><service><serviceType>urn:schemas-upnp-org:service:ContentDirectory:1</serviceType><controlURL>/cd/control</controlURL></service></serviceList>");
                peer.SearchReplies.Add("HTTP/1.1 200 OK\r\nST: " + MediaServerType + "\r\nUSN: uuid:ms-1::" + MediaServerType + "\r\nLOCATION: " + location + "\r\n\r\n");
                // Points the server search at the peer's SSDP socket.
                MediaServer.SearchEndPoint = peer.SsdpEndPoint;

                MediaServer server = Assert.Single(MediaServer.EnumerateAll());
                Assert.Equal("127.0.0.1", server.IpAddress);
                Assert.Equal("MyCloud", server.Title);

                ContentDirectory root = server.ContentDirectory;
                ContentDirectory videos = Assert.Single(root.Subdirectories);
                Assert.Equal("Readme", Assert.Single(root.MediaItems).Title);
                ContentDirectory byFolder = Assert.Single(videos.Subdirectories);
                Assert.Equal("By Folder", byFolder.Title);
                MediaItem video = Assert.Single(byFolder.MediaItems);
                Assert.Equal("SampleVideo", video.Title);
                Assert.Equal("http://127.0.0.1/v/1.mp4", video.PlayURI);
            }
        }
    }
}
