using System;
using System.Collections.Generic;
using System.Reflection;
using WDDeviceDiscovery;

namespace Onboarder.DeviceModels
{
    /// <summary>
    /// Instantiates a device model.
    /// </summary>
    class DeviceModelFactory
    {
        // Maps the device model name to the device class.
        private static Dictionary<string, Type> ModelTypes = new Dictionary<string, Type>()
        {
            { eDeviceModels.MyBook_Live.ToString().ToLower(), typeof(MyBookLive) },
            { eDeviceModels.MyBook_Live_Duo.ToString().ToLower(), typeof(MyBookLiveDuo) },
            { eDeviceModels.My_Cloud.ToString().ToLower(), typeof(MyCloud) },
            { eDeviceModels.My_Cloud_EX2.ToString().ToLower(), typeof(MyCloudEX2) },
            { eDeviceModels.My_Cloud_EX4.ToString().ToLower(), typeof(MyCloudEX4) },
            { eDeviceModels.My_Cloud_Mirror.ToString().ToLower(), typeof(MyCloudMirror) }
        };

        /// <summary>
        /// Instantiates a device model based upone the AppConfig.DeviceModel string.
        /// Use reflection to invoke the constructor of the DeviceModel class.
        /// </summary>
        /// <returns>IDeviceModel object.</returns>
        public static IDeviceModel MakeDeviceModel()
        {
            // Keys are the lowercased enum names, so the setting matches in any case, for example
            // "My_Cloud_EX2". A missing setting makes ToLower throw a NullReferenceException. An
            // unlisted name throws a KeyNotFoundException.
            string name = AppConfig.DeviceModel.ToLower();
            Type type = ModelTypes[name];
            // Each mapped type needs a public parameterless constructor, or GetConstructor returns
            // null. The "as" cast gives null for a type that does not implement IDeviceModel.
            ConstructorInfo ctor = type.GetConstructor(Type.EmptyTypes);
            IDeviceModel instance = ctor.Invoke(null) as IDeviceModel;

            return instance;
        }
    }
}
