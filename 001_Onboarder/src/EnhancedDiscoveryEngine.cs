/*
 * Exposes a native discovery library, reached through ApiWrapper.dll, as a DiscoveryEngine. Init
 * records the engine as the single static instance, builds two managed callbacks and passes the
 * model number and the two folders to the native Initialize. StartScanning hands function pointers
 * for those callbacks to the native Start; the library calls them for each device found and when
 * the scan ends. Each found device becomes a Device posted to the current application's
 * dispatcher, and the end of the scan clears IsScanning so that IsFinished turns true.
 */
using System;
using WDUtilities;
using TalbeDex;
using System.Runtime.InteropServices;
using System.Windows;

namespace WDDeviceDiscovery
{
    class EnhancedDiscoveryEngine : DiscoveryEngine
    {
        /// <summary>
        /// Set by the first Init and never cleared here, so a second engine of this type, or a
        /// second Init on this one, throws NotSupportedException. The callbacks raise their events
        /// through this field.
        /// </summary>
        private static EnhancedDiscoveryEngine _Instance;
        private string _DeviceTypeModelMumber = "";
        private string _AppFolderPath;
        private string _LogFolder;
        /// <summary>
        /// Signature of the callback handed to the native Start: four strings marshalled as BSTRs
        /// and a 4-byte BOOL flag.
        /// </summary>
        private delegate void OnDeviceAddedDelegate([MarshalAs(UnmanagedType.BStr)]string ipAddress, [MarshalAs(UnmanagedType.BStr)]string friendlyName, [MarshalAs(UnmanagedType.BStr)]string serialNumber, [MarshalAs(UnmanagedType.BStr)]string protocol, [MarshalAs(UnmanagedType.Bool)] bool REST_Failed);
        private delegate void OnScanDoneDelegate();
        /// <summary>
        /// These delegates are kept in fields so they stay reachable while native code holds the
        /// function pointers made from them. A pointer from GetFunctionPointerForDelegate does not
        /// by itself keep its delegate alive.
        /// </summary>
        private OnDeviceAddedDelegate _DeviceAddedCallbackDelegate;
        private OnScanDoneDelegate _ScanDoneCallbackDelegate;

        [DllImport("ApiWrapper.dll", CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall, EntryPoint = "Initialize")]
        private static extern void Initialize(string deviceModel, string configFile, string logFile);

        [DllImport("ApiWrapper.dll", CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall, EntryPoint = "GetEngineVersion")]
        private static extern void GetEngineVersion(out string version);

        [DllImport("ApiWrapper.dll", CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall, EntryPoint = "Uninitialize")]
        private static extern void Uninitialize();

        [DllImport("ApiWrapper.dll", CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall, EntryPoint = "Start")]
        unsafe private static extern void Start(void* OnDeviceAdded_Callback, void* ScanDone_Callback);

        [DllImport("ApiWrapper.dll", CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall, EntryPoint = "Stop")]
        private static extern void Stop();

        /// <summary>
        /// The native engine reads its configuration from appFolderPath and logs into logFolder.
        /// </summary>
        public EnhancedDiscoveryEngine(string appFolderPath, string logFolder)
        {
            _AppFolderPath = appFolderPath;
            _LogFolder = logFolder;
        }

        public override void Init(IDiscoverableDevice deviceType)
        {
            if (_Instance != null)
            {
                throw new NotSupportedException();
            }

            _Instance = this;

            _DeviceTypeModelMumber = deviceType.ModelNumber;

            _DeviceAddedCallbackDelegate = OnDeviceAdded;
            _ScanDoneCallbackDelegate = OnScanDone;

            Initialize(_DeviceTypeModelMumber, _AppFolderPath, _LogFolder);
        }

        private string _EngineVersion = "";

        public override string GetVersion()
        {
            // The native library is asked for its version only once; later calls return the cached
            // text. For example, a native version "2.1" is cached and returned as "EDE 2.1".
            if (string.IsNullOrEmpty(_EngineVersion))
            {
                string version = "";
                GetEngineVersion(out version);
                _EngineVersion = "EDE " + version;
            }
            return _EngineVersion;
        }

        unsafe public override void StartScanning()
        {
            // Init must run first, because it creates the delegates converted here.
            IntPtr deviceAddedDelegatePtr = Marshal.GetFunctionPointerForDelegate(_DeviceAddedCallbackDelegate);
            IntPtr scanDonelegatePtr = Marshal.GetFunctionPointerForDelegate(_ScanDoneCallbackDelegate);

            void* CallbackFuncPtr = deviceAddedDelegatePtr.ToPointer();
            void* DoneFuncPtr = scanDonelegatePtr.ToPointer();
            Start(CallbackFuncPtr, DoneFuncPtr);
        }

        public override void StopScanning()
        {
            Stop();
            // The flag is cleared here as well as in OnScanDone, so IsFinished turns true after a
            // stop without waiting for the scan-done callback.
            IsScanning = false;
        }

        public override void Monitor()
        {
            // n/a
        }

        public override void Uninit()
        {
            Uninitialize();
        }

        public override bool IsFinished
        {
            get
            {
                return IsScanning == false;
            }
        }

        private void OnDeviceAdded([MarshalAs(UnmanagedType.BStr)]string ipAddress,
                                   [MarshalAs(UnmanagedType.BStr)]string friendlyName,
                                   [MarshalAs(UnmanagedType.BStr)]string serialNumber,
                                   [MarshalAs(UnmanagedType.BStr)]string protocol,
                                   [MarshalAs(UnmanagedType.Bool)] bool REST_Failed)
        {
            Device device = new Device();
            // The callback carries no UDN, so the IP address fills both UDN and IP.
            device.UDN = ipAddress;
            device.IP = ipAddress;
            device.FriendlyName = friendlyName;
            device.SerialNumber = serialNumber;
            device.RESTFailed = REST_Failed;
            DeviceDiscovery.Protocols howFound = DeviceDiscovery.Protocols.none;
            // Protocol names are compared case-insensitively, and "REST" maps to HTTP. Any other
            // name leaves none, and DeviceDiscovery then adds the device without setting any Found
            // flag.
            if (string.Compare("UPnP", protocol, true) == 0)
            {
                howFound = DeviceDiscovery.Protocols.UPnP;
            }
            else if (string.Compare("REST", protocol, true) == 0)
            {
                howFound = DeviceDiscovery.Protocols.HTTP;
            }
            else if (string.Compare("HNAP", protocol, true) == 0)
            {
                howFound = DeviceDiscovery.Protocols.HNAP;
            }
            // The dispatcher is taken from Application.Current at call time, so the event runs on
            // the application's thread whichever thread the native library calls back on.
            _Instance.FireDeviceAddedEvent(Application.Current.Dispatcher, device, howFound);
        }

        private void OnScanDone()
        {
            // IsScanning is cleared before the event is posted, so a DiscoveryFinished handler
            // already sees IsFinished as true.
            _Instance.IsScanning = false;
            _Instance.FireDiscoveryFinishedEvent(Application.Current.Dispatcher);
        }
    }
}
