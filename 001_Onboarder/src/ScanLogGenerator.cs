/*
 * Subscribes to a DeviceDiscovery's Done event when constructed. Each time Done fires after the
 * whole discovery is finished, it writes one timestamped XML file listing every available device.
 * Earlier Done events, fired while some engine is still scanning, are ignored. Failures are logged
 * and never propagate into the event.
 */
using System;
using System.IO;
using System.Xml;
using TalbeDex;
using WDDeviceDiscovery;

namespace WDNetAnalyzer
{
    /// <summary>
    /// Writes an XML log of each scan's devices into a folder when discovery finishes: for each
    /// device its IP address, name, serial number, how it was found and whether its REST API failed.
    /// </summary>
    public class ScanLogGenerator
    {
        private readonly string _Folder;
        private readonly DeviceDiscovery _Discovery;

        public ScanLogGenerator(string folder, DeviceDiscovery discovery)
        {
            _Folder = folder;
            _Discovery = discovery;
            // The handler is never removed, so every later scan with this discovery writes another
            // file.
            _Discovery.Done += OnDiscoveryDone;
        }

        private void OnDiscoveryDone()
        {
            // Each engine reports its own end; the scan is over when the last one has.
            if (!_Discovery.IsFinished)
            {
                return;
            }
            try
            {
                // Does nothing if the folder already exists.
                Directory.CreateDirectory(_Folder);
                // The milliseconds in the name keep apart two logs written in the same second. A
                // file with the same name would be overwritten.
                string path = Path.Combine(_Folder, "Scan_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-fff") + ".xml");
                using (XmlWriter writer = XmlWriter.Create(path, new XmlWriterSettings { Indent = true }))
                {
                    writer.WriteStartElement("Scan");
                    // "s" is the sortable local time with no zone. DateTime.Now is read a second
                    // time here, so this can differ slightly from the file name.
                    writer.WriteAttributeString("Time", DateTime.Now.ToString("s"));
                    writer.WriteAttributeString("Engines", _Discovery.DiscoveryEngineVersion);
                    // Held for the whole loop, so code that locks the same list cannot change it
                    // while the log is being written.
                    lock (_Discovery.AvailableDevices)
                    {
                        foreach (Device device in _Discovery.AvailableDevices)
                        {
                            writer.WriteStartElement("Device");
                            writer.WriteAttributeString("IP", device.IP ?? "");
                            writer.WriteAttributeString("Name", device.FriendlyName ?? "");
                            writer.WriteAttributeString("SerialNumber", device.SerialNumber ?? "");
                            // bool.ToString writes "True" or "False".
                            writer.WriteAttributeString("FoundByUPnP", device.FoundByUPnP.ToString());
                            writer.WriteAttributeString("FoundByHTTP", device.FoundByHTTP.ToString());
                            writer.WriteAttributeString("FoundByHNAP", device.FoundByHNAP.ToString());
                            writer.WriteAttributeString("RESTFailed", device.RESTFailed.ToString());
                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();
                }
            }
            catch (Exception ex)
            {
                // Any failure (folder, file or XML) ends the log here, leaving whatever part of
                // the file was written.
                Onboarder.App.Logger.LogError("ScanLogGenerator::OnDiscoveryDone", "Could not write the scan log", ex);
            }
        }
    }
}
