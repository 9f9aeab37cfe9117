using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using WDUtilities;
using TalbeDex;
using Onboarder;
using WDLog;

namespace WDDeviceDiscovery
{

    /// <summary>
    /// Merges the results of every discovery engine enabled by the constructor's flags into one list
    /// kept sorted by IP address, and tracks which device is selected. Changed and Done are raised
    /// asynchronously on the dispatcher of the subscribed Application.
    /// </summary>
    public class DeviceDiscovery
    {
        public enum Protocols { none = 0, UPnP, HTTP, HNAP };

        public event OnNewResults Changed;
        public event SimpleDelegate Done;

        private List<DiscoveryEngine> _DiscoveryEngines = new List<DiscoveryEngine>();
        private SortableObservableCollection<Device> _AvailableDevices;
        private Device _CurrentDevice;
        private Device _UserSelectedDevice;
        private Dispatcher _Dispatcher;

        public IDiscoverableDevice DeviceType { get; set; }
        public bool EnhancedDiscoveryEngineEnabled { get; set; }
        public bool TalbeDexDiscoveryEngineEnabled { get; set; }
        public bool PingRestDiscoveryEngineEnabled { get; set; }
        public bool LogDiscoveryEvents { get; set; }

        /// <summary>
        /// Engine versions are joined with ", " in the order the engines were added (TalbeDex before
        /// EDE). The result is empty when no engine is enabled.
        /// </summary>
        public string DiscoveryEngineVersion
        {
            get
            {
                string versionInfo = "";
                for (int i = 0; i < _DiscoveryEngines.Count; i++)
                {
                    if (i > 0)
                    {
                        versionInfo += ", ";
                    }

                    versionInfo += _DiscoveryEngines[i].GetVersion();
                }
                return versionInfo;
            }
        }

        /// <summary>
        /// True only when every engine reports finished. With no engines enabled it is true, so
        /// Start does nothing.
        /// </summary>
        public bool IsFinished
        {
            get
            {
                bool result = true;
                foreach (DiscoveryEngine de in _DiscoveryEngines)
                {
                    result = result && (de != null && de.IsFinished);
                }
                return result;
            }
        }

        public enum DiscoveryEngineType { EDE = 0, TalbeDex };

        /// <summary>
        /// Creates the engines the flags name. They are initialised for the device type when the
        /// first subscriber subscribes, so that must happen before Start. appFolderPath and
        /// logFolder are handed to the enhanced engine; the log entries go through the static Logger
        /// API, which writes to the same log as logger. With monitorNetwork the TalbeDex engine keeps
        /// listening for devices that come and go after its first scan.
        /// </summary>
        public DeviceDiscovery(bool enhancedDiscoveryEngine, bool talbeDexDiscoveryEngine, bool pingRestDiscoveryEngine, string appFolderPath,
            string logFolder, bool logDiscoveryEvents, Logger logger, bool monitorNetwork)
        {
            LogDiscoveryEvents = logDiscoveryEvents;

            //TalbeDex ////////////////////////////////////////////////////////////////////////
            TalbeDexDiscoveryEngineEnabled = talbeDexDiscoveryEngine;
            if (TalbeDexDiscoveryEngineEnabled == true)
            {
                AddEngine(new TalbeDexDiscoveryEngine(monitorNetwork));
            }

            //EDE ////////////////////////////////////////////////////////////////////////
            EnhancedDiscoveryEngineEnabled = enhancedDiscoveryEngine;
            if (EnhancedDiscoveryEngineEnabled == true)
            {
                // EDE Init throws NotSupportedException if an EDE already exists in the process,
                // so only one DeviceDiscovery can have this engine enabled.
                AddEngine(new EnhancedDiscoveryEngine(appFolderPath, logFolder));
            }

            //PingRest ////////////////////////////////////////////////////////////////////////
            PingRestDiscoveryEngineEnabled = pingRestDiscoveryEngine;
            if (PingRestDiscoveryEngineEnabled == true)
            {
                AddEngine(new PingRestDiscoveryEngine());
            }

            _AvailableDevices = new WDUtilities.SortableObservableCollection<Device>();
        }

        private void AddEngine(DiscoveryEngine de)
        {
            de.DeviceAdded += new DiscoveryEngine.DeviceAddedDelegate(this.OnDeviceAdded);
            de.DeviceRemoved += new DiscoveryEngine.DeviceRemovedDelegate(this.OnDeviceRemoved);
            de.DiscoveryFinished += new DiscoveryEngine.DiscoveryFinishedDelegate(this.OnDiscoveryFinished);
            _DiscoveryEngines.Add(de);
        }

        /// <summary>
        /// Events are raised on the application's dispatcher. The first subscription sets the
        /// device type the engines search for; a handler, when given, hears every change.
        /// </summary>
        public DeviceDiscovery SubscribeToDiscoveryEvents(Application app, OnNewResults handler, DiscoverableDevice deviceType)
        {
            _Dispatcher = app.Dispatcher;
            if (DeviceType == null)
            {
                DeviceType = deviceType;
                foreach (DiscoveryEngine de in _DiscoveryEngines)
                {
                    de.Init(deviceType);
                }
            }
            if (handler != null)
            {
                Changed += handler;
            }
            return this;
        }

        /// <summary>
        /// The results a subscription sees: the devices found and the selection.
        /// </summary>
        public DeviceDiscovery Results
        {
            get { return this; }
        }

        public bool IsScanning
        {
            get { return !IsFinished; }
        }

        /// <summary>
        /// The available device with this serial number, or null. Safe from any thread.
        /// </summary>
        public Device FindDevice(string serialNumber)
        {
            lock (_AvailableDevices)
            {
                foreach (Device device in _AvailableDevices)
                {
                    if (device.SerialNumber == serialNumber)
                    {
                        return device;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Ignored while any engine is still scanning, so a second call cannot restart a scan that
        /// is running.
        /// </summary>
        public void Start()
        {
            if (IsFinished == false)
            {
                return;
            }

            foreach (DiscoveryEngine de in _DiscoveryEngines)
            {
                Logger.Log("DeviceDiscovery::Start", Logger.Severity.INFORMATION, de.GetVersion(), null);
                // IsScanning is set here, not inside the engine, so IsFinished reports busy from
                // this point on.
                de.IsScanning = true;
                de.StartScanning();
            }
        }

        public void Stop()
        {
            foreach (DiscoveryEngine de in _DiscoveryEngines)
            {
                if (de.IsScanning == true)
                {
                    Logger.Log("DeviceDiscovery::Stop", Logger.Severity.INFORMATION, de.GetVersion(), null);
                    de.StopScanning();
                }
            }
        }

        /// <summary>
        /// Stop must come first, because Start returns without doing anything while an engine still
        /// counts as scanning. Clearing the list also drops the current selection.
        /// </summary>
        public void Rescan()
        {
            Stop();
            ClearAvailableDevicesCollection();
            Start();
            OnChanged(EventArgs.Empty);
        }

        public SortableObservableCollection<Device> AvailableDevices
        {
            get { return _AvailableDevices; }
        }

        public Device CurrentDevice
        {
            get { return _CurrentDevice; }
        }

        /// <summary>
        /// The device must not be null. The previously selected device is unmarked, so through this
        /// method at most one device has IsSelected set.
        /// </summary>
        public void SelectDevice(Device device)
        {
            if (device == _CurrentDevice)
            {
                return;
            }

            if (_CurrentDevice != null)
            {
                _CurrentDevice.IsSelected = false;
            }

            _CurrentDevice = device;
            _CurrentDevice.IsSelected = true;
        }

        /// <summary>
        /// Acts only when nothing is selected, so an existing choice is never overridden.
        /// </summary>
        public void SelectFirstDevice()
        {
            if (_CurrentDevice == null && _AvailableDevices.Count > 0)
            {
                _CurrentDevice = _AvailableDevices[0];
                _CurrentDevice.IsSelected = true;
            }
        }

        public Device UserSelectedDevice
        {
            get
            {
                return _UserSelectedDevice;
            }
            set
            {
                _UserSelectedDevice = Device.Clone(value);
            }
        }

        /// <summary>
        /// Devices are keyed by IP address. The list stays sorted with ComparerIpAddress so that
        /// BinarySearch works. A repeat report for a known IP only merges its flags and name into
        /// the entry found first; the new object is dropped.
        /// </summary>
        protected void OnDeviceAdded(Device device, Protocols howFound)
        {
            if (device == null)
            {
                return;
            }

            // check if device has already been added (scenario: UPnP protocol found device)
            int i = _AvailableDevices.BinarySearch(device, Device.ComparerIpAddress);
            if (i > -1)
            {
                // device has already been found
                lock (_AvailableDevices)
                {
                    SetDeviceDiscoveryProperties(_AvailableDevices[i], device.FriendlyName, howFound, device.RESTFailed);
                }
                return;
            }

            lock (_AvailableDevices)
            {
                _AvailableDevices.InsertSorted(device, Device.ComparerIpAddress);
            }

            if (LogDiscoveryEvents)
                Logger.Log("DeviceDiscovery::OnDeviceAdded", Logger.Severity.INFORMATION,
                    "Added device: " + device.FriendlyName + " " + device.IP, null);

            // For a new device this only sets its found-by flag, since the name passed is its own.
            SetDeviceDiscoveryProperties(device, device.FriendlyName, howFound, device.RESTFailed);
            // set device picture paths
            device.DeviceImagePath_Selected = DeviceType.DeviceImagePath_Selected;
            device.DeviceImagePath_NotSelected = DeviceType.DeviceImagePath_NotSelected;
            device.DeviceImagePath_Pressed = DeviceType.DeviceImagePath_Pressed;
            device.DeviceImagePath_Rollover = DeviceType.DeviceImagePath_Rollover;
            SelectFirstDevice();
            OnChanged(EventArgs.Empty);
        }

        protected void OnDeviceRemoved(Device device)
        {
            if (device != null)
            {
                if (LogDiscoveryEvents)
                    Logger.Log("DeviceDiscovery::OnAvailableCollectionChanged", Logger.Severity.INFORMATION,
                        "Removed device: " + device.FriendlyName + " " + device.IP, null);

                // check if removed device is currently selected device
                bool isCurrentDeviceRemoved = _CurrentDevice != null && _CurrentDevice.Equals(device);

                lock (_AvailableDevices)
                {
                    _AvailableDevices.Remove(device);
                }

                if (isCurrentDeviceRemoved)
                {
                    _CurrentDevice = null;
                    SelectFirstDevice();
                }

                OnChanged(EventArgs.Empty);
            }
        }

        protected void OnDiscoveryFinished()
        {
            OnDone();
            Logger.Log("DeviceDiscovery::OnDiscoveryFinished", Logger.Severity.INFORMATION, "Discovery done", null);
        }

        protected virtual void OnChanged(EventArgs e)
        {
            if (Changed != null)
            {
                // BeginInvoke returns at once. Handlers run later on the UI thread at Send
                // priority.
                _Dispatcher.BeginInvoke(DispatcherPriority.Send, Changed, this, e);
            }
        }

        protected virtual void OnDone()
        {
            if (Done != null)
            {
                _Dispatcher.BeginInvoke(DispatcherPriority.Send, Done);
            }
        }

        /// <summary>
        /// Friendly name precedence: a UPnP report always overwrites the name, while HTTP and HNAP
        /// reports only fill an empty one. RESTFailed changes only on HTTP reports. Protocols.none
        /// changes nothing.
        /// </summary>
        private void SetDeviceDiscoveryProperties(Device device, string friendlyName, Protocols howFound, bool REST_Failed)
        {
            if (howFound == Protocols.UPnP)
            {
                device.FoundByUPnP = true;
                device.FriendlyName = friendlyName;
            }
            else if (howFound == Protocols.HTTP)
            {
                device.FoundByHTTP = true;
                device.RESTFailed = REST_Failed; // set REST status

                // if device has already been found through UPnP then don't need to worry about friendly name
                if (string.IsNullOrEmpty(device.FriendlyName))
                {
                    device.FriendlyName = friendlyName;
                }
            }
            else if (howFound == Protocols.HNAP)
            {
                device.FoundByHNAP = true;

                // if device has already been found through UPnP and/or HTTP then don't need to worry about friendly name
                if (string.IsNullOrEmpty(device.FriendlyName))
                {
                    device.FriendlyName = friendlyName;
                }
            }
        }

        private void ClearAvailableDevicesCollection()
        {
            lock (_AvailableDevices)
            {
                _AvailableDevices.Clear();
            }

            // Devices that were cleared keep whatever IsSelected value they had.
            _CurrentDevice = null;
        }
    }
}
