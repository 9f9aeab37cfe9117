// Stand-in for the device's REST API client (WDOrionAPI.Orion). The storage device itself, and the
// internet services it reaches for firmware updates and remote-access accounts, cannot be had here:
// this client answers from an in-memory copy of each device's state, keyed by IP address and shared
// by every Orion made for that IP. The state starts from OrionDevices.xml beside the program (from
// stubs/WDOrionAPI), which a run can edit; every call that sets something changes it. An IP that the
// file does not list answers no call, as a host with no device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using WDLog;
using WDOrionAPI.Serializable;

namespace WDOrionAPI
{
    public class Orion : IDisposable
    {
        public enum CreateOrRenameUserResult
        {
            Success, ConflictExist, DeviceError,
            DuplicateUserName = ConflictExist, OtherError = DeviceError
        }

        public enum CreateRemoteUserAccountResult
        {
            Success, AlreadyExists, DeviceError,
            SUCCESS_NEW = Success, SUCCESS_EXISTING = AlreadyExists, FAILURE = DeviceError,
            UserCreatedNotLoggedIn = Success, CreateWD2GoAccountFailed = DeviceError
        }

        static Dictionary<string, DeviceState> _Devices;
        static readonly object _Lock = new object();

        readonly string _IpAddress;

        public static Logger Logger { get; set; }
        public static bool IsLogging { get; set; }

        /// <summary>
        /// Where the devices' starting state is read from, once, on the first call.
        /// </summary>
        public static string DataFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OrionDevices.xml");

        Orion(string ipAddress)
        {
            _IpAddress = ipAddress;
        }

        public static Orion Create(string ipAddress)
        {
            return new Orion(ipAddress);
        }

        public static bool IsTrue(string value)
        {
            return value != null && new[] { "true", "yes", "1" }.Contains(value.Trim().ToLowerInvariant());
        }

        public int Timeout { get; set; }
        public bool LogoutOnDispose { get; set; }
        public HttpStatusCode LastHttpStatusCode { get; private set; }
        public bool LoginSuccess { get; private set; }

        public void Dispose()
        {
            if (LogoutOnDispose)
                LoginSuccess = false;
        }

        /// <summary>
        /// Runs a call against the device's state under the lock; an IP with no device throws as a
        /// host that does not answer.
        /// </summary>
        T Call<T>(string name, Func<DeviceState, T> call, HttpStatusCode status = HttpStatusCode.OK)
        {
            lock (_Lock)
            {
                if (_Devices == null)
                    _Devices = XDocument.Load(DataFilePath).Root.Elements("Device").Select(e => new DeviceState(e)).ToDictionary(d => d.IP);
                DeviceState device;
                if (!_Devices.TryGetValue(_IpAddress ?? "", out device))
                {
                    if (IsLogging && Logger != null)
                        Logger.LogError("Orion::" + name, "No device answers at " + _IpAddress);
                    throw new WebException("No device answers at " + _IpAddress, WebExceptionStatus.ConnectFailure);
                }
                LastHttpStatusCode = status;
                return call(device);
            }
        }

        void Call(string name, Action<DeviceState> call)
        {
            Call(name, d => { call(d); return true; });
        }

        public Version GetFirmwareVersion()
        {
            return Call("GetFirmwareVersion", d => new Version(d.Firmware));
        }

        public SystemInformation GetSystemInformation()
        {
            return Call("GetSystemInformation", d => new SystemInformation
            {
                Name = d.Name, SerialNumber = d.SerialNumber, ModelNumber = d.ModelNumber, FirmwareVersion = d.Firmware, MacAddress = d.MacAddress
            });
        }

        /// <summary>
        /// A device whose RAID has failed reports its error; it is formatting while it builds one.
        /// </summary>
        public SystemState GetSystemState()
        {
            return Call("GetSystemState", d => new SystemState
            {
                Status = d.RaidStatus == "fail" ? "bad" : "good",
                PowerState = d.FormatProgress >= 0 && d.FormatProgress < 100 ? "formatting" : "ready",
                Temperature = "normal",
                Errors = d.RaidStatus == "fail" ? "raid_failed" : ""
            });
        }

        /// <summary>
        /// The device's network name, which it announces from then on.
        /// </summary>
        public void SetDeviceName(string name)
        {
            Call("SetDeviceName", d => { d.Name = name; });
        }

        public void LocalLogin(string userName, string password)
        {
            LoginSuccess = Call("LocalLogin", d => d.Users.Any(u => u.Name == userName && u.Password == (password ?? "")));
        }

        public Users GetUsers()
        {
            return Call("GetUsers", d =>
            {
                Users users = new Users();
                users.AddRange(d.Users.Select(u => new User
                {
                    UserId = u.Id.ToString(CultureInfo.InvariantCulture), UserName = u.Name, FullName = u.FullName,
                    IsAdmin = u.IsAdmin ? "true" : "false", IsPassword = u.Password.Length > 0 ? "true" : "false"
                }));
                return users;
            });
        }

        /// <summary>
        /// The owner is the first administrator.
        /// </summary>
        public OwnerConfiguration GetOwnerConfiguration()
        {
            return Call("GetOwnerConfiguration", d =>
            {
                DeviceUser owner = d.Users.First(u => u.IsAdmin);
                return new OwnerConfiguration { OwnerName = owner.Name, FullName = owner.FullName, EmptyPassword = owner.Password.Length == 0 ? "true" : "false" };
            });
        }

        /// <summary>
        /// Renames the user (an empty new name keeps it) and sets the full name.
        /// </summary>
        public CreateOrRenameUserResult UpdateUser(string currentUserName, string newUserName, string fullName)
        {
            return Call("UpdateUser", d =>
            {
                DeviceUser user = d.FindUser(currentUserName);
                if (user == null)
                    return CreateOrRenameUserResult.DeviceError;
                DeviceUser holder = String.IsNullOrEmpty(newUserName) ? null : d.FindUser(newUserName);
                if (holder != null && holder != user)
                    return CreateOrRenameUserResult.ConflictExist;
                if (!String.IsNullOrEmpty(newUserName))
                    user.Name = newUserName;
                user.FullName = fullName ?? "";
                return CreateOrRenameUserResult.Success;
            });
        }

        public CreateOrRenameUserResult CreateUser(string userName, string fullName)
        {
            return Call("CreateUser", d =>
            {
                if (String.IsNullOrEmpty(userName))
                    return CreateOrRenameUserResult.DeviceError;
                if (d.FindUser(userName) != null)
                    return CreateOrRenameUserResult.ConflictExist;
                d.Users.Add(new DeviceUser { Id = d.Users.Max(u => u.Id) + 1, Name = userName, FullName = fullName ?? "", Password = "" });
                return CreateOrRenameUserResult.Success;
            });
        }

        public ShareNamesShare[] GetShareNames()
        {
            return Call("GetShareNames", d => d.Shares.Keys.Select(s => new ShareNamesShare { ShareName = s }).ToArray());
        }

        /// <summary>
        /// A share that exists already answers 403 Forbidden.
        /// </summary>
        public void CreateShare(string shareName, string userName, bool isPublic, object mediaServing, string access, bool forcePasswordTo0)
        {
            Call("CreateShare", d =>
            {
                if (d.Shares.ContainsKey(shareName))
                {
                    LastHttpStatusCode = HttpStatusCode.Forbidden;
                    return;
                }
                d.Shares[shareName] = userName;
                LastHttpStatusCode = HttpStatusCode.Created;
            });
        }

        public RaidDrivesStatus GetRaidDrivesStatus()
        {
            return Call("GetRaidDrivesStatus", d =>
            {
                RaidDrivesStatus status = new RaidDrivesStatus { Status = d.RaidStatus };
                status.Drives.AddRange(d.Drives.Select(l => new RaidDrive { Location = l }));
                status.BusyDriveLocation.AddRange(d.BusyDrives);
                return status;
            });
        }

        /// <summary>
        /// While the RAID is formatting each call moves it on by half, until it is done.
        /// </summary>
        public RaidConfiguration GetRaidConfiguration()
        {
            return Call("GetRaidConfiguration", d =>
            {
                if (d.FormatProgress >= 0 && d.FormatProgress < 100)
                {
                    d.FormatProgress += 50;
                    if (d.FormatProgress == 100)
                        d.RaidStatus = "good";
                }
                bool done = d.FormatProgress == 100;
                return new RaidConfiguration
                {
                    Stage = done ? "done" : d.FormatProgress < 0 ? "idle" : "formatting",
                    Status = done ? "Success" : "",
                    Progress = Math.Max(d.FormatProgress, 0) + "%",
                    ElapsedTime = (Math.Max(d.FormatProgress, 0) * 3).ToString(CultureInfo.InvariantCulture)
                };
            });
        }

        /// <summary>
        /// Starts formatting the drives in the given layout (-1 the default); there must be drives.
        /// </summary>
        public bool SetRaidConfiguration(int raidMode)
        {
            return Call("SetRaidConfiguration", d =>
            {
                if (d.Drives.Count == 0)
                    return false;
                d.RaidStatus = "rebuilding";
                d.FormatProgress = 0;
                return true;
            });
        }

        public void AcceptEULA()
        {
            Call("AcceptEULA", d => { d.EulaAccepted = true; });
        }

        public void SetAutoUpdateFirmware(bool enable, string userName, string password, string day, string hour)
        {
            Call("SetAutoUpdateFirmware", d => { d.AutoUpdateFirmware = enable; });
        }

        public DateTimeConfiguration GetDateTimeConfiguration(string userName, string password)
        {
            return Call("GetDateTimeConfiguration", d => new DateTimeConfiguration { TimeZoneName = d.TimeZone, DateTime = d.DateTime });
        }

        public TimeZones GetTimeZones(string userName, string password)
        {
            return Call("GetTimeZones", d =>
            {
                TimeZones zones = new TimeZones();
                zones.AddRange(d.TimeZones.Select(z => new WDOrionAPI.Serializable.TimeZone { Name = z.Key, Description = z.Value }));
                return zones;
            });
        }

        public void SetDateTimeConfiguration(DateTimeConfiguration configuration, string userName, string password)
        {
            Call("SetDateTimeConfiguration", d =>
            {
                if (!d.TimeZones.ContainsKey(configuration.TimeZoneName))
                    throw new WebException("Unknown time zone " + configuration.TimeZoneName);
                d.TimeZone = configuration.TimeZoneName;
                d.DateTime = configuration.DateTime;
            });
        }

        public bool IsRemoteAccessEnabled()
        {
            return Call("IsRemoteAccessEnabled", d => d.RemoteAccess);
        }

        public void SetRemoteAccess(bool enable)
        {
            Call("SetRemoteAccess", d => { d.RemoteAccess = enable; });
        }

        public DeviceUsers GetDeviceUsers(string userName)
        {
            return Call("GetDeviceUsers", d =>
            {
                DeviceUsers users = new DeviceUsers();
                users.AddRange(d.RemoteAccounts.Where(a => a.Key == userName).Select(a => new DeviceUserInfo { UserName = a.Key, Email = a.Value }));
                return users;
            });
        }

        /// <summary>
        /// Creates the remote account of a user, named or by id, on a device with remote access on.
        /// </summary>
        public CreateRemoteUserAccountResult CreateWD2goDeviceUser(string email, string user, string fullName)
        {
            return Call("CreateWD2goDeviceUser", d =>
            {
                DeviceUser deviceUser = d.FindUser(user) ?? d.Users.FirstOrDefault(u => u.Id.ToString(CultureInfo.InvariantCulture) == user);
                if (deviceUser == null || !d.RemoteAccess || String.IsNullOrEmpty(email))
                    return CreateRemoteUserAccountResult.DeviceError;
                KeyValuePair<string, string> account = new KeyValuePair<string, string>(deviceUser.Name, email);
                if (d.RemoteAccounts.Contains(account))
                    return CreateRemoteUserAccountResult.AlreadyExists;
                d.RemoteAccounts.Add(account);
                return CreateRemoteUserAccountResult.Success;
            });
        }

        public bool IsDeviceRegistered()
        {
            return Call("IsDeviceRegistered", d => d.Registration != null);
        }

        public void RegisterDevice(List<string> parameters)
        {
            Call("RegisterDevice", d => { d.Registration = new List<string>(parameters); });
        }

        public bool RetrieveFirmwareUpdateInformationFromUpdateServer()
        {
            return Call("RetrieveFirmwareUpdateInformationFromUpdateServer", d => true);
        }

        public FirmwareUpdateInformation GetCachedFirmwareUpdateInformation()
        {
            return Call("GetCachedFirmwareUpdateInformation", d => new FirmwareUpdateInformation
            {
                CurrentFirmware = new CurrentFirmware { Package = new FirmwarePackage { Version = d.Firmware } },
                FirmwareUpdateAvailable = new FirmwareUpdateAvailable
                {
                    Available = d.UpdateVersion != null ? "true" : "false",
                    Package = d.UpdateVersion == null ? null : new FirmwarePackage { Version = d.UpdateVersion }
                },
                Upgrades = d.UpdateVersion == null ? null : new FirmwareUpgrades { Upgrade = new FirmwareUpgrade { Image = d.UpdateImage, ReleaseNotes = d.UpdateReleaseNotes } }
            });
        }

        /// <summary>
        /// Installs the update on offer from that image: the device then runs the new version.
        /// </summary>
        public bool StartFirmwareUpdate(string imageUrl)
        {
            return Call("StartFirmwareUpdate", d =>
            {
                if (d.UpdateVersion == null || imageUrl != d.UpdateImage)
                {
                    d.UpdateProgress = new FirmwareUpdateProgress { Status = "failed", CompletionPercent = "0", ErrorCode = "404", ErrorDescription = "No such firmware image" };
                    return false;
                }
                d.Firmware = d.UpdateVersion;
                d.UpdateVersion = null;
                d.UpdateProgress = new FirmwareUpdateProgress { Status = "upgrading", CompletionPercent = "100", ErrorCode = "", ErrorDescription = "" };
                return true;
            });
        }

        public FirmwareUpdateProgress GetFirmwareUpdateProgress()
        {
            return Call("GetFirmwareUpdateProgress", d => d.UpdateProgress);
        }

        /// <summary>
        /// One device's state.
        /// </summary>
        class DeviceState
        {
            public string IP, Name, SerialNumber, ModelNumber, MacAddress, Firmware, TimeZone, DateTime, RaidStatus;
            public bool EulaAccepted, AutoUpdateFirmware, RemoteAccess;
            public int FormatProgress = -1;
            public List<string> Registration;
            public List<DeviceUser> Users;
            public Dictionary<string, string> Shares, TimeZones;
            public List<KeyValuePair<string, string>> RemoteAccounts = new List<KeyValuePair<string, string>>();
            public List<string> Drives, BusyDrives;
            public string UpdateVersion, UpdateImage, UpdateReleaseNotes;
            public FirmwareUpdateProgress UpdateProgress = new FirmwareUpdateProgress { Status = "idle", CompletionPercent = "0", ErrorCode = "", ErrorDescription = "" };

            public DeviceState(XElement e)
            {
                IP = (string)e.Attribute("ip");
                Name = (string)e.Attribute("name");
                SerialNumber = (string)e.Attribute("serial");
                ModelNumber = (string)e.Attribute("model");
                MacAddress = (string)e.Attribute("mac");
                Firmware = (string)e.Attribute("firmware");
                EulaAccepted = (bool)e.Attribute("eulaAccepted");
                AutoUpdateFirmware = (bool)e.Attribute("autoUpdateFirmware");
                RemoteAccess = (bool)e.Attribute("remoteAccess");
                Registration = (bool)e.Attribute("registered") ? new List<string>() : null;
                TimeZone = (string)e.Attribute("timeZone");
                DateTime = (string)e.Attribute("dateTime");
                Users = e.Elements("User").Select(u => new DeviceUser
                {
                    Id = (int)u.Attribute("id"), Name = (string)u.Attribute("name"), FullName = (string)u.Attribute("fullName"),
                    IsAdmin = (bool)u.Attribute("admin"), Password = (string)u.Attribute("password")
                }).ToList();
                Shares = e.Elements("Share").ToDictionary(s => (string)s.Attribute("name"), s => (string)s.Attribute("user"));
                XElement raid = e.Element("Raid");
                RaidStatus = (string)raid.Attribute("status");
                // A device listed as rebuilding is under way, as SetRaidConfiguration leaves one
                FormatProgress = RaidStatus == "rebuilding" ? 0 : -1;
                Drives = List((string)raid.Attribute("drives"));
                BusyDrives = List((string)raid.Attribute("busy"));
                XElement update = e.Element("FirmwareUpdate");
                if (update != null)
                {
                    UpdateVersion = (string)update.Attribute("version");
                    UpdateImage = (string)update.Attribute("image");
                    UpdateReleaseNotes = (string)update.Attribute("releaseNotes");
                }
                TimeZones = e.Elements("TimeZone").ToDictionary(z => (string)z.Attribute("name"), z => (string)z.Attribute("description"));
            }

            public DeviceUser FindUser(string name)
            {
                return Users.FirstOrDefault(u => String.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase));
            }

            static List<string> List(string commaSeparated)
            {
                return (commaSeparated ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
            }
        }

        class DeviceUser
        {
            public int Id;
            public string Name, FullName, Password;
            public bool IsAdmin;
        }
    }
}
