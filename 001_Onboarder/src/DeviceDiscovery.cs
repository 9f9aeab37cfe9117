using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using WDUtilities;
using TalbeDex;
using System.Configuration;
using LormeVia;

namespace Onboarder
{
    public delegate void OnNewResults(Object sender, EventArgs e);
    public delegate void SimpleDelegate();

    /// <summary>
    /// Merges the results of every discovery engine enabled in the app settings into one list kept
    /// sorted by IP address, and tracks which device is selected. Changed and Done are raised
    /// asynchronously on the WPF dispatcher, so Application.Current must exist.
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

        public IDiscoverableDevice DeviceType { get; set; }
        public bool EnhancedDiscoveryEngineEnabled { get; set; }
        public bool TalbeDexDiscoveryEngineEnabled { get; set; }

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

        public DeviceDiscovery(IDiscoverableDevice deviceType )
        {
            DeviceType = deviceType;

            //TalbeDex ////////////////////////////////////////////////////////////////////////
            string TalbeDexDiscoveryEngine = System.Configuration.ConfigurationManager.AppSettings["TalbeDexDiscoveryEngine"];
            // Only a case-insensitive "true" turns the engine on. A missing, empty or any other
            // value leaves it off.
            TalbeDexDiscoveryEngineEnabled = (string.IsNullOrEmpty(TalbeDexDiscoveryEngine) == false) && string.Compare(TalbeDexDiscoveryEngine, "true", true) == 0;
            if (TalbeDexDiscoveryEngineEnabled == true)
            {
                DiscoveryEngine de = new TalbeDexDiscoveryEngine();
                de.DeviceAdded += new DiscoveryEngine.DeviceAddedDelegate(this.OnDeviceAdded);
                de.DeviceRemoved += new DiscoveryEngine.DeviceRemovedDelegate(this.OnDeviceRemoved);
                de.DiscoveryFinished += new DiscoveryEngine.DiscoveryFinishedDelegate(this.OnDiscoveryFinished);
                de.Init(deviceType);
                _DiscoveryEngines.Add(de);
            }

            //EDE ////////////////////////////////////////////////////////////////////////
            string ediscoveryengine = System.Configuration.ConfigurationManager.AppSettings["EnhancedDiscoveryEngine"];
            EnhancedDiscoveryEngineEnabled = (string.IsNullOrEmpty(ediscoveryengine) == false) && string.Compare(ediscoveryengine, "true", true) == 0;
            if (EnhancedDiscoveryEngineEnabled == true)
            {
                DiscoveryEngine de = new EnhancedDiscoveryEngine();
                de.DeviceAdded += new DiscoveryEngine.DeviceAddedDelegate(this.OnDeviceAdded);
                de.DeviceRemoved += new DiscoveryEngine.DeviceRemovedDelegate(this.OnDeviceRemoved);
                de.DiscoveryFinished += new DiscoveryEngine.DiscoveryFinishedDelegate(this.OnDiscoveryFinished);
                // EDE Init throws NotSupportedException if an EDE already exists in the process,
                // so only one DeviceDiscovery can have this engine enabled.
                de.Init(deviceType);
                _DiscoveryEngines.Add(de);
            }

            _AvailableDevices = new WDUtilities.SortableObservableCollection<Device>();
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
        /// The device is reset to the localized NOT_AVAILABLE text and to unsupported before the
        /// query. An empty reply or a caught exception therefore leaves those values in place.
        /// </summary>
        public void GetDeviceFirmwareVersion(Device device)
        {
            if (device == null)
            {
                return;
            }

            try
            {
                device.FirmwareVersion = LormeVia.LocaleMgr.Instance.LookupString("NOT_AVAILABLE");
                device.FirmwareVersionSupported = false;
                string firmwareVersion = RestInterface.GetDeviceFirmwareVersion(device.IP);
                if (string.IsNullOrEmpty(firmwareVersion) == false)
                {
                    Version v = new Version(firmwareVersion.Replace("-", "."));
                    device.FirmwareVersion = v.ToString();

                    // does firmware version meet current minimum requirement?
                    if (v >= DeviceType.MinimumFirmwareVersionRequired)
                    {
                        device.FirmwareVersionSupported = true;
                    }
                }

                // Not raised when an exception is caught.
                OnChanged(EventArgs.Empty);
            }
            catch (Exception e)
            {
                Logger.Log("DeviceDiscovery::GetDeviceFirmwareVersion_Task", Logger.Severity.ERROR, "Device " + device.IP, e);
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
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, Changed, this, e);
            }
        }

        protected virtual void OnDone()
        {
            if (Done != null)
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, Done);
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
