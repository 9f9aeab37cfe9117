/*
 * Base for every discovery engine. DeviceDiscovery subscribes to the three events, calls Init once
 * with the device type, then sets IsScanning and calls StartScanning, and later StopScanning.
 * Subclasses report what they find through the protected Fire helpers. Each helper posts its event
 * to the given dispatcher at Background priority, so handlers run on that dispatcher's thread
 * after any higher-priority work queued there, not on the thread that found the device.
 */
using System.Threading;
using TalbeDex;
using System.Windows.Threading;

namespace WDDeviceDiscovery
{
    public abstract class DiscoveryEngine
    {
        public delegate void DeviceAddedDelegate(Device device, DeviceDiscovery.Protocols howFound);
        public delegate void DeviceRemovedDelegate(Device device);
        public delegate void DiscoveryFinishedDelegate();

        private bool _IsScanning;

        public abstract void Init(IDiscoverableDevice deviceType);
        public abstract string GetVersion();
        public abstract void StartScanning();
        public abstract void StopScanning();
        public abstract void Monitor();
        public abstract void Uninit();
        public abstract bool IsFinished { get; }

        public event DeviceAddedDelegate DeviceAdded;
        public event DeviceRemovedDelegate DeviceRemoved;
        public event DiscoveryFinishedDelegate DiscoveryFinished;

        public bool IsScanning
        {
            get { return _IsScanning; }
            set { _IsScanning = value; }
        }

        protected void FireDeviceAddedEvent(Dispatcher dispatcher, Device device, DeviceDiscovery.Protocols howFound)
        {
            // When no handler or no dispatcher is present, nothing is posted, so a device found at
            // that moment is dropped rather than queued for later.
            if (DeviceAdded != null && dispatcher != null)
            {
                // The event is wrapped in a new delegate so that BeginInvoke receives a single
                // Delegate and passes device and howFound to it as arguments.
                dispatcher.BeginInvoke(DispatcherPriority.Background, new DeviceAddedDelegate(DeviceAdded), device, howFound);
            }
        }

        protected void FireDeviceRemovedEvent(Dispatcher dispatcher, Device device)
        {
            if (DeviceRemoved != null && dispatcher != null)
            {
                dispatcher.BeginInvoke(DispatcherPriority.Background, new DeviceRemovedDelegate(DeviceRemoved), device);
            }
        }

        protected void FireDiscoveryFinishedEvent(Dispatcher dispatcher)
        {
            if (dispatcher != null)
            {
                dispatcher.BeginInvoke(DispatcherPriority.Background, new DiscoveryFinishedDelegate(DiscoveryFinished));
            }
        }
    }
}
