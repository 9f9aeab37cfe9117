/*
 * Creates the device model object for the configured model name. A static map links each
 * lowercased eDeviceModels name to its concrete class, and the matching type's parameterless
 * constructor is invoked by reflection.
 */
using System.Collections.Generic;
using System.Reflection;
using WDDeviceDiscovery;

namespace Onboarder.DeviceModels {
    class DeviceModel {
        static Dictionary<string, System.Type> ModelTypes = new Dictionary<string, System.Type>() {
        { ((eDeviceModels)eDeviceModels.MyBookLive).ToString().ToLower(),	typeof(MyBookLive) },
        { ((eDeviceModels)eDeviceModels.MyBookLiveDuo).ToString().ToLower(), typeof(MyBookLiveDuo) },
        { ((eDeviceModels)eDeviceModels.MyCloud).ToString().ToLower(),	 typeof(MyCloud) },
        { ((eDeviceModels)eDeviceModels.MyCloudWiFi).ToString().ToLower(),	 typeof(MyCloudWiFi) },
        { ((eDeviceModels)eDeviceModels.MyCloudEX4).ToString().ToLower(),	 typeof(MyCloudEX4) },
        };


        public static IDeviceModel MakeDeviceModel() {
            string model = AppConfig.DeviceModel.ToLower();
            // Both the map keys and the config value are lowercased, so the match ignores case. A
            // name missing from the map throws KeyNotFoundException.
            System.Type newDeviceModelType = ModelTypes[model];
            ConstructorInfo constr = newDeviceModelType.GetConstructor(System.Type.EmptyTypes);

            return constr.Invoke(null) as IDeviceModel;
        }
    }
}
