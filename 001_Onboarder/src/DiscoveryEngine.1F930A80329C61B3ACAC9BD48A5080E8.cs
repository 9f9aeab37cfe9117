/*
 * Wraps a TalbeDex UPnP discovery object as a DiscoveryEngine. Init builds that object for one
 * device's URN and wires its callbacks, and StartScanning runs a refresh on a background task. The
 * callbacks raise the device added, device removed and discovery finished events again through the
 * WPF application dispatcher. Init must run before StartScanning, because the scan task uses the
 * object Init creates. IsScanning is the only progress state, and IsFinished is its negation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TalbeDex;

namespace WDDeviceDiscovery
{
    internal class TalbeDexDiscoveryEngine : DiscoveryEngine
    {
        #region Fields (1) 

        /// <summary>
        /// Created by Init and null until then.
        /// </summary>
        private UPnP _UPnPDiscovery;

        #endregion Fields 

        #region Methods (7) 

        // Public Methods (6) 

        public override void Init(IDiscoverableDevice device)
        {
            _UPnPDiscovery = new UPnP();

            List<string> deviceTypes = new List<string>();
            deviceTypes.Add(device.UPnPDisoveryUri);
            _UPnPDiscovery.DiscoverDeviceTypes = deviceTypes.ToArray();
            _UPnPDiscovery.DeviceAdded += new UPnP.DeviceAddedDelegate(OnDeviceAdded);
            _UPnPDiscovery.DeviceRemoved += new UPnP.DeviceRemovedDelegate(OnDeviceRemoved);
            _UPnPDiscovery.DiscoveryFinished += new UPnP.DiscoveryFinishedDelegate(OnDiscoveryFinished);
        }

        private bool _MonitorBroadcast;

        /// <summary>
        /// Without monitorNetwork the engine does not go on listening after its first scan.
        /// </summary>
        public TalbeDexDiscoveryEngine(bool monitorNetwork)
        {
            // Stored inverted. False means broadcast monitoring is still to be started after the
            // first finished scan; true means it has started or was not asked for. E.g. new
            // TalbeDexDiscoveryEngine(true) leaves it false, so OnDiscoveryFinished starts
            // monitoring once.
            _MonitorBroadcast = !monitorNetwork;
        }

        /// <summary>
        /// The string is built once and then cached. Its format is "TalbeDex " followed by the
        /// four-part assembly version of the TalbeDex.dll the program loaded from its folder.
        /// </summary>
        public override string GetVersion()
        {
            if (string.IsNullOrEmpty(_EngineVersion))
            {
                System.Reflection.Assembly WDCUPnPAssembly = typeof(UPnP).Assembly;
                System.Version UPnPEngineVersion = WDCUPnPAssembly.GetName().Version;
                string UPnPDotNetReleaseString = UPnPEngineVersion.ToString();

                _EngineVersion = "TalbeDex " + UPnPDotNetReleaseString;
            }
            return _EngineVersion;
        }

        public override void StartScanning()
        {
            IsScanning = true;
            // Refresh runs on a thread-pool task, so this call returns at once; IsScanning is set
            // first, so IsFinished is already false on return.
            System.Threading.Tasks.Task.Factory.StartNew(() => StartScanning_Task());
        }

        private string _EngineVersion = "";

        public override void StopScanning()
        {
            // Only clears the flag, which makes IsFinished report true at once.
            IsScanning = false;
        }

        public override void Monitor()
        {
        }

        public override void Uninit()
        {
        }

        // Properties (1) 

        public override bool IsFinished
        {
            get { return !IsScanning; }
        }

        //
        // Events
        //
        private void OnDeviceAdded(TalbeDex.Device device)
        {
            // Both found flags are set for every UPnP hit before the event is raised, and the
            // protocol passed is always UPnP.
            device.FoundByUPnP = true;
            device.FoundByHTTP = true;
            FireDeviceAddedEvent(Application.Current.Dispatcher, device, DeviceDiscovery.Protocols.UPnP);
        }

        private void OnDeviceRemoved(TalbeDex.Device device)
        {
            FireDeviceRemovedEvent(Application.Current.Dispatcher, device);
        }

        private void OnDiscoveryFinished()
        {
            IsScanning = false; // set this after to allow device events to propogate before discovery finished event

            // dispatch
            FireDiscoveryFinishedEvent(Application.Current.Dispatcher);

            if (_MonitorBroadcast == false)
            {
                // Set before the call so a later finished scan does not start monitoring a second
                // time.
                _MonitorBroadcast = true;
                _UPnPDiscovery.MonitorBroadcast(Application.Current.Dispatcher);
            }
        }

        // Private Methods (1) 

        private void StartScanning_Task()
        {
            _UPnPDiscovery.Refresh(Application.Current.Dispatcher, true, false);
        }

        #endregion Methods 
    }
}
