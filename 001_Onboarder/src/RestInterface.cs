using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Linq;
using WDLog;
using WDOrionAPI;
using WDOrionAPI.Serializable;
using TalbeDex;
using Onboarder.DeviceModels;

namespace Onboarder
{
    /// <summary>
    /// A object oriented interface to the Orion REST API
    /// </summary>
    public class RestInterface
    {
        /// <summary>
        /// Device status strings are mapped to these values by
        /// RaidDrivesStatusExtended.ConvertStatus. Any unknown string maps to Fail.
        /// </summary>
        public enum eRaidStatus
        {
            Ok, NoDrives, Busy, IncorrectOrder, UnsupportedDrive, ReadyToFormat, Formatting, Fail
        };

        /// <summary>
        /// One entry per physical slot, as produced by DriveSlotStatus.
        /// </summary>
        public enum eRaidSlotStatus
        {
            Empty, Busy, GoodDrive, BadDrive
        };
        /// <summary>
        /// Every public call below catches its own exceptions and reports failure through a return
        /// value, an empty result or a default. None of them rethrows.
        /// </summary>
        public RestInterface(string ipAddress, Logger logger, int restCallTimeout)
        {
            DeviceIPAddress = ipAddress;
            Logger = logger;
            Orion.Logger = logger;
            Orion.IsLogging = true;
            Orion = Orion.Create(ipAddress);
            Orion.Timeout = restCallTimeout;
            Orion.LogoutOnDispose = false;
        }

        private Logger Logger { get; set; }

        public Orion Orion { get; set; }

        public string DeviceIPAddress { get; set; }

        /// <summary>
        /// Read the firmware version from the device and check whether it is supported.
        /// </summary>
        /// <returns></returns>
        public void GetDeviceFirmwareVersion(IDeviceModel deviceType, Device device, String defaultValue)
        {
            // For some reason, sometimes the device is null
            if (device == null)
            {
                // Nothing is written when device is null.
                return;
            }

            try
            {
                // Defaults are written first. If the call throws or returns null, the device still
                // shows defaultValue.
                device.FirmwareVersion = defaultValue;
                // If the model needs no minimum version, any firmware counts as supported, even
                // one that could not be read. Otherwise it stays unsupported until a version at
                // least the minimum is read.
                device.FirmwareVersionSupported = !deviceType.IsMinimumFirmwareVersionRequired;

                Version firmware = Orion.GetFirmwareVersion();
                if (firmware != null)
                {
                    device.FirmwareVersion = firmware.ToString();
                    // Version compares component by component, so 2.10.0 >= 2.9.5 is true where a
                    // string compare would say false. A missing component counts as lower: 2.10 <
                    // 2.10.0.
                    if (firmware >= deviceType.MinimumFirmwareVersionRequired)
                    {
                        device.FirmwareVersionSupported = true;
                    }
                }
            }
            catch { /* continue */ }
        }

        /// <summary>
        /// Notify the device that the user accepted the EULA
        /// </summary>
        public void SetEulaAccepted()
        {
            // Failure is swallowed, and the caller gets no indication.
            try
            {
                Orion.AcceptEULA();
            }
            catch { /* continue */ }
        }

        /// <summary>
        /// Return a list of UserInfo structs describing the users in the device's local account database.
        /// </summary>
        /// <param name="userInfoList"></param>
        /// <returns></returns>
        public bool GetUsers(ref List<UserInfo> userInfoList)
        {
            // Results are appended to the caller's list, which is never cleared. If an exception
            // happens partway through, some users may already have been added while false is
            // returned.
            bool success = false;

            try
            {
                Users users = Orion.GetUsers();
                // A null or empty user list both report false.
                if (users == null || users.Count == 0)
                {
                    Logger.Log("RestInterface::GetUsers", "No users found");
                    return false;
                }

                int i = 0;
                string s = "";
                foreach (User user in users)
                {
                    // UserInfo argument order: id, user name, full name, admin flag, password
                    // flag.
                    UserInfo userInfo = new UserInfo(user.UserId, user.UserName, user.FullName, user.IsAdmin, user.IsPassword);
                    userInfoList.Add(userInfo);
                    s += "user[" + i.ToString() + "] " + userInfo.ToString() + ", ";
                    i++;
                }

                success = true;
            }
            catch { /* continue */ }

            return success;
        }

        /// <summary>
        /// Get a list of administrator users from the NAS.
        /// MBL is different from EX, so we have to handle them differently here.
        /// </summary>
        /// <param name="IsMBL"></param>
        /// <param name="adminUserInfoList"></param>
        /// <returns></returns>
        public bool GetAdminUsers(bool IsMBL, out List<UserInfo> adminUserInfoList)
        {
            // The out list is always non-null, even on failure.
            bool success = false;

            adminUserInfoList = new List<UserInfo>();

            try
            {
                // MBL exposes one owner account through the owner configuration. Other models
                // return the full user list, which is then filtered down to admins.
                if (IsMBL)
                {
                    if (GetAdminUserMBL(ref adminUserInfoList))
                    {
                        success = true;
                    }
                }
                else
                {
                    if (GetUsers(ref adminUserInfoList))
                    {
                        // The list is replaced by the filtered copy. Success is true even if no
                        // admin remains.
                        adminUserInfoList = UserInfo.GetAdminUsers(adminUserInfoList, IsMBL);
                        success = true;
                    }
                }
            }
            catch { /* continue */ }

            return success;
        }

        /// <summary>
        /// Return a list of share names on the device
        /// </summary>
        /// <returns></returns>
        public List<string> GetShares()
        {
            // Never returns null. Failure and "no shares" both give an empty list, so callers
            // cannot tell them apart.
            List<string> shares = new List<string>();

            try
            {
                ShareNamesShare[] shareNames = Orion.GetShareNames();
                if (shareNames != null && shareNames.Count() > 0)
                {
                    int i = 0;
                    string s = "";
                    foreach (ShareNamesShare share in shareNames)
                    {
                        shares.Add(share.ShareName);
                        s += share.ShareName + ", ";
                        i++;
                    }
                    Logger.Log("RestInterface::GetShares", "Found " + i.ToString() + " shares: " + s);
                }
                else
                {
                    Logger.Log("RestInterface::GetShares", "No shares found");
                }
            }
            catch { /* continue */ }

            return shares;
        }

        /// <summary>
        /// Get the RAID status from the device
        /// </summary>
        /// <returns></returns>
        public RaidDrivesStatus RaidGetStatus()
        {
            // If the call throws, an empty object is returned. If Orion returns null, null is
            // passed through, and the Status extension treats null as Fail.
            RaidDrivesStatus rds = new RaidDrivesStatus();
            try
            {
                rds = Orion.GetRaidDrivesStatus();
            }
            catch { /* continue */ }

            return rds;
        }

        /// <summary>
        /// Get the RAID configuration information from the device.
        /// This is used when the device is formatting the RAID volume.
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="status"></param>
        /// <param name="progress"></param>
        /// <param name="elapsedTime"></param>
        /// <returns></returns>
        public bool GetRaidConfiguration(out string stage, out string status, out string progress, out string elapsedTime)
        {
            bool success = false;
            stage = "";
            status = "";
            progress = "";
            elapsedTime = "";

            try
            {
                // A null rc throws here. The exception is caught and logged with the last HTTP
                // status, and false is returned.
                RaidConfiguration rc = Orion.GetRaidConfiguration();
                // GetValue turns null into "", so every out value is non-null.
                stage = GetValue(rc.Stage);
                status = GetValue(rc.Status);
                progress = GetValue(rc.Progress);
                elapsedTime = GetValue(rc.ElapsedTime);
                success = true;
            }
            catch (Exception ex)
            {
                Logger.Log("RestInterface::GetRaidConfiguration", "HTTP status: " + Orion.LastHttpStatusCode, ex);
            }

            return success;
        }

        /// <summary>
        /// Set the RAID configuration information to the device.
        /// This is used when the setting up the RAID volume.
        /// </summary>
        /// <returns></returns>
        public bool SetRaidConfiguration()
        {
            bool success = false;

            try
            {
                // Any exception reports false.
                success = Orion.SetRaidConfiguration(-1);
            }
            catch { /* continue */ }

            return success;
        }

        /// <summary>
        /// Login to the device with username and password.
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public bool LoginToDevice(String username, String password)
        {
            bool success = false;
            try
            {
                // The login outcome is read from Orion.LoginSuccess, not from a return value.
                Orion.LocalLogin(username, password);
                success = Orion.LoginSuccess;
            }
            catch { /* continue */ }

            return success;
        }

        /// <summary>
        /// Update (rename) a user with a first name and last name.
        /// </summary>
        /// <param name="currentUsername"></param>
        /// <param name="newUsername"></param>
        /// <param name="firstName"></param>
        /// <param name="lastName"></param>
        /// <returns></returns>
        public Orion.CreateOrRenameUserResult UpdateUser(String currentUsername, String newUsername, string firstName, string lastName)
        {
            // Returned unchanged if the call throws.
            Orion.CreateOrRenameUserResult newUsernameResult = Orion.CreateOrRenameUserResult.DeviceError;

            try
            {
                // The full name is sent with "+" between its parts, e.g. "Ann" and "Lee" become
                // "Ann+Lee".
                newUsernameResult = Orion.UpdateUser(currentUsername, newUsername, firstName + "+" + lastName);

                switch (newUsernameResult)
                {
                    case Orion.CreateOrRenameUserResult.Success:
                        Logger.Log("RestInterface::UpdateUser", "Updated user " + currentUsername + " to " + newUsername + ", " + firstName + ", " + lastName);
                        break;
                    case Orion.CreateOrRenameUserResult.ConflictExist:
                        Logger.LogError("RestInterface::UpdateUser", "Cannot update user " + currentUsername + " to " + newUsername + ", because user " + newUsername + " already exists.");
                        break;
                    case Orion.CreateOrRenameUserResult.DeviceError:
                    default:
                        Logger.LogError("RestInterface::UpdateUser", "Failed to update user " + currentUsername + " to " + newUsername + ", unknown error.");
                        break;
                }
            }
            catch { /* continue */ }

            return newUsernameResult;
        }

        /// <summary>
        /// Create a new User and set first and last name.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="firstName"></param>
        /// <param name="lastName"></param>
        /// <returns></returns>
        public bool CreateUser(string userName, string firstName, string lastName)
        {
            try
            {
                // Uses the same "+" joining of first and last name as UpdateUser.
                Orion.CreateOrRenameUserResult newUser = Orion.CreateUser(userName, firstName + "+" + lastName);
                switch (newUser)
                {
                    case Orion.CreateOrRenameUserResult.Success:
                        Logger.Log("RestInterface::CreateUser", "Created user " + userName);
                        return true;
                    case Orion.CreateOrRenameUserResult.ConflictExist:
                        Logger.LogError("RestInterface::CreateUser", "Cannot create user " + userName + ", because that user already exists.");
                        return false;
                    case Orion.CreateOrRenameUserResult.DeviceError:
                    default:
                        Logger.LogError("RestInterface::CreateUser", "Failed to create user " + userName + ", unknown error.");
                        return false;
                }
            }
            catch { /* continue */ }

            return false;
        }

        /// <summary>
        /// Get the remote access state (i.e. WD2Go enabled or not)
        /// </summary>
        /// <returns></returns>
        public bool IsRemoteAccessEnabled()
        {
            bool success = false;

            try
            {
                // false means either disabled or the call failed. The two cases are not
                // distinguished.
                success = Orion.IsRemoteAccessEnabled();
            }
            catch { /* continue */ }

            return success;
        }

        /// <summary>
        /// Enable remote access (i.e. WD2Go)
        /// </summary>
        /// <returns></returns>
        public bool EnableRemoteAccess()
        {
            bool success = false;

            try
            {
                // Success only means the call did not throw. The new state is not read back.
                Orion.SetRemoteAccess(true);
                success = true;
            }
            catch { /* continue */ }

            return success;
        }

        /// <summary>
        /// Look up the email address (user account) associated with WD2Go for the device user
        /// 
        /// If user xyz has an RA account, GetDeviceUsers(xyz) returns { UserName = xyz, Email = the account's email address }. 
        /// If user xyz does not have an RA account, GetDeviceUsers(xyz) returns {}.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public string GetRemoteUserEmailAddress(string userName)
        {
            string emailAddress = "";

            try
            {
                // The device is asked for this user's entries, and the name is still matched
                // exactly below. The first match with a non-empty email wins. A null result throws
                // inside the try, which yields "".
                DeviceUsers deviceUsers = Orion.GetDeviceUsers(userName);

                foreach (WDOrionAPI.Serializable.DeviceUserInfo du in deviceUsers)
                {
                    if (du.UserName == userName)
                    {
                        if (!string.IsNullOrEmpty(du.Email))
                        {
                            Logger.Log("RestInterface::GetRemoteUserEmailAddress", "Remote user " + userName + " has email address " + du.Email);
                            return du.Email;
                        }
                    }
                }
            }
            catch { /* continue */ }

            Logger.Log("RestInterface::GetRemoteUserEmailAddress", "No WD2Go email address found associated with user " + userName);

            return emailAddress;
        }

        /// <summary>
        /// Calls the device REST API to create the remote account for the device user (WD2go account)
        /// </summary>
        /// <param name="user"></param>
        /// <param name="emailAddress"></param>
        /// <returns></returns>
        public Orion.CreateRemoteUserAccountResult CreateRemoteUserAccount(String user, String fullName, String emailAddress)
        {
            // DeviceError is returned if the call throws.
            Orion.CreateRemoteUserAccountResult result = Orion.CreateRemoteUserAccountResult.DeviceError;

            try
            {
                result = Orion.CreateWD2goDeviceUser(emailAddress, user, fullName);
                switch (result)
                {
                    case Orion.CreateRemoteUserAccountResult.Success:
                        Logger.Log("RestInterface::CreateRemoteUserAccount", "New account created for: " + user + ", " + emailAddress);

                        break;
                    case Orion.CreateRemoteUserAccountResult.AlreadyExists:
                        // AlreadyExists is logged as information, not as an error.
                        Logger.Log("RestInterface::CreateRemoteUserAccount", "Account already exists for: " + user + ", " + emailAddress);
                        break;
                    case Orion.CreateRemoteUserAccountResult.DeviceError:
                        Logger.LogError("RestInterface::CreateRemoteUserAccount", "Failed to create account for: " + user + ", " + emailAddress);
                        break;
                }
            }
            catch { /* continue */ }

            return result;
        }

        /// <summary>
        /// Enable Automatic Firmware Updates
        /// </summary>
        /// <returns></returns>
        public bool SetAutomaticFirmwareUpdate(bool enable, string adminUserName, string adminPassword)
        {
            bool success = false;

            try
            {
                // The last two arguments are fixed values. Success only means the call did not
                // throw.
                Orion.SetAutoUpdateFirmware(enable, adminUserName, adminPassword, "0", "3");
                success = true;
            }
            catch { /* continue */ }

            return success;
        }

        /// <summary>
        /// Create a public or private share.
        /// </summary>
        /// <param name="shareName"></param>
        /// <param name="userName"></param>
        /// <param name="isPublic"></param>
        /// <returns></returns>
        public bool CreateShare(string shareName, string userName, bool isPublic)
        {
            bool success = false;

            try
            {
                Orion.CreateShare(shareName, userName, isPublic, null, "rw", forcePasswordTo0: false);

                // A Forbidden status is logged as "already exists" but still returns true. True
                // therefore covers both created and already existing.
                if (Orion.LastHttpStatusCode == HttpStatusCode.Forbidden)
                {
                    Logger.Log("RestInterface::CreateShare", "Cannot create " + (isPublic ? "public" : "private") + " share " + shareName + ", it already exists.");
                }
                else
                {
                    Logger.Log("RestInterface::CreateShare", "Created " + (isPublic ? "public" : "private") + " share " + shareName + " for user " + userName);
                }

                success = true;
            }
            catch { /* continue */ }

            return success;
        }

        /// <summary>
        /// Check if the device is registered as an email notification target for system event notification
        /// </summary>
        /// <returns></returns>
        public bool IsDeviceRegistered()
        {
            bool success = false;

            try
            {
                success = Orion.IsDeviceRegistered();
                Logger.Log("RestInterface::IsDeviceRegistered", "Device is currently " + (success ? "" : "not ") + "registered");
            }
            catch { /* continue */ }

            return success;
        }

        /// <summary>
        /// Register the device for system event notification.
        /// </summary>
        /// <param name="parameters">
        /// email address
        /// subject text
        /// SMTP server name
        /// COMMENT
        /// SMTP server user name
        /// SMTP server password
        /// </param>
        /// <returns></returns>
        public bool RegisterDevice(List<string> parameters)
        {
            bool success = false;

            // The list must hold exactly the six values, in the order listed in the summary. Any
            // other count returns false without contacting the device. The count is checked
            // outside the try, so a null list throws to the caller.
            if (parameters.Count() == 6)
            {
                try
                {
                    Orion.RegisterDevice(parameters);
                    success = true;
                    Logger.Log("RestInterface::RegisterDevice", "Registration attempt " + (success ? "succeeded" : "failed") + ", HTTP status = " + Orion.LastHttpStatusCode);
                }
                catch { /* continue */ }
            }

            return success;
        }

        /// <summary>
        /// Call the device and ask if there is a firmware update available.
        /// </summary>
        /// <param name="newVersion"></param>
        /// <param name="urlToFirmware"></param>
        /// <param name="urlToReleaseNotes"></param>
        /// <returns></returns>
        public bool IsFirmwareUpdateAvailable(out string newVersion, out string urlToFirmware, out string urlToReleaseNotes, out bool failed)
        {
            // All out values start empty, so every return path leaves them non-null.
            newVersion = "";
            urlToFirmware = "";
            urlToReleaseNotes = "";
            failed = false;

            try
            {
                // true means update information was retrieved, not that an update exists. Callers
                // must check newVersion. failed is set only by an exception. A plain false return
                // means the retrieval returned false or the cache was empty.
                if (Orion.RetrieveFirmwareUpdateInformationFromUpdateServer())
                {
                    FirmwareUpdateInformation ui = Orion.GetCachedFirmwareUpdateInformation();
                    if (ui != null)
                    {
                        // A null CurrentFirmware or Package throws here, which sets failed.
                        Logger.Log("RestInterface.IsUpdateAvailable()", "Current firmware: " + ui.CurrentFirmware.Package.Version);

                        if (Orion.IsTrue(ui.FirmwareUpdateAvailable.Available))
                        {
                            if (ui.FirmwareUpdateAvailable.Package != null)
                            {
                                newVersion = ui.FirmwareUpdateAvailable.Package.Version;
                                Logger.Log("RestInterface.IsUpdateAvailable()", "Firmware version available: " + newVersion);
                            }

                            // Even when an update is available, the URLs stay "" if the Upgrades
                            // section is missing.
                            if (ui.Upgrades != null && ui.Upgrades.Upgrade != null)
                            {
                                urlToFirmware = ui.Upgrades.Upgrade.Image;
                                urlToReleaseNotes = ui.Upgrades.Upgrade.ReleaseNotes;
                                Logger.Log("RestInterface.IsUpdateAvailable()", "URL of new firmware image: " + urlToFirmware);
                            }
                        }
                        else
                        {
                            Logger.Log("RestInterface.IsUpdateAvailable()", "Firmware is current, no update available");
                        }

                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log("RestInterface.IsUpdateAvailable()", "Threw an exception: ", ex);
                failed = true;
            }

            Logger.Log("RestInterface.IsUpdateAvailable()", "Could not get firmware update information");
            return false;
        }

        /// <summary>
        /// Start a firmware update process.
        /// </summary>
        /// <param name="urlToFirmwareImage"></param>
        /// <returns></returns>
        public bool StartFirmwareUpdate(string urlToFirmwareImage)
        {
            try
            {
                if (Orion.StartFirmwareUpdate(urlToFirmwareImage))
                {
                    Logger.Log("RestInterface.StartUpdate()", "Firmware update started");
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Log("RestInterface.StartUpdate()", "Threw an exception: " + ex.ToString());
            }

            Logger.Log("RestInterface.StartUpdate()", "Failed to start firmware update");
            return false;
        }

        /// <summary>
        /// Get the state of a firmware update process and progress in percent.
        /// </summary>
        /// <param name="status"></param>
        /// <param name="percentComplete"></param>
        /// <param name="errorCode"></param>
        /// <param name="errorDescription"></param>
        /// <returns></returns>
        public bool GetFirmwareUpdateProgress(out string status, out string percentComplete, out string errorCode, out string errorDescription)
        {
            // All values are passed through as strings, exactly as the device sends them, e.g.
            // percentComplete "42".
            status = String.Empty;
            percentComplete = String.Empty;
            errorCode = String.Empty;
            errorDescription = String.Empty;

            try
            {
                FirmwareUpdateProgress progress = Orion.GetFirmwareUpdateProgress();
                if (progress != null)
                {
                    status = progress.Status;
                    percentComplete = progress.CompletionPercent;
                    errorCode = progress.ErrorCode;
                    errorDescription = progress.ErrorDescription;
                    Logger.Log("RestInterface.GetUpdateProgress()", "Firmware update progress: " + status + ", " + percentComplete + "%, ErrorCode=" + errorCode);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Log("RestInterface.GetUpdateProgress()", "Threw an exception: " + ex.ToString());
            }

            Logger.Log("RestInterface.GetUpdateProgress()", "Failed to get firmware update progress, or firmware update failed.");
            return false;
        }

        /// <summary>
        /// Get the current date, time and timezone from the device
        /// </summary>
        /// <param name="adminUserName"></param>
        /// <param name="adminPassword"></param>
        /// <returns></returns>
        public DateTimeConfiguration GetDateTimeConfiguration(string adminUserName, string adminPassword)
        {
            try
            {
                // A null configuration throws on the log line, and the method then returns null.
                DateTimeConfiguration dateTimeConfig = Orion.GetDateTimeConfiguration(adminUserName, adminPassword);
                Logger.Log("RestInterface.GetDateTimeConfiguration()", "NAS timezone is " + dateTimeConfig.TimeZoneName);
                return dateTimeConfig;
            }
            catch (Exception ex)
            {
                Logger.Log("RestInterface.GetDateTimeConfiguration()", "Threw an exception: " + ex.ToString());
            }

            Logger.Log("RestInterface.GetDateTimeConfiguration()", "Failed to get NAS timezone");
            return null;
        }

        /// <summary>
        /// Get all possible timezone values from the device
        /// </summary>
        /// <param name="adminUserName"></param>
        /// <param name="adminPassword"></param>
        /// <returns></returns>
        public TimeZones GetTimeZones(string adminUserName, string adminPassword)
        {
            try
            {
                TimeZones timeZones = Orion.GetTimeZones(adminUserName, adminPassword);
                return timeZones;
            }
            catch (Exception ex)
            {
                Logger.Log("RestInterface.GetTimeZones()", "Threw an exception: " + ex.ToString());
            }

            Logger.Log("RestInterface.GetTimeZones()", "Failed to get list of NAS timezones");
            return null;
        }

        /// <summary>
        /// Set the current date, time and timezone to the device
        /// </summary>
        /// <param name="dateTimeConfig"></param>
        /// <param name="adminUserName"></param>
        /// <param name="adminPassword"></param>
        /// <returns></returns>
        public bool SetDateTimeConfiguration(DateTimeConfiguration dateTimeConfig, string adminUserName, string adminPassword)
        {
            try
            {
                // true only means the call did not throw.
                Orion.SetDateTimeConfiguration(dateTimeConfig, adminUserName, adminPassword);
                Logger.Log("RestInterface.SetDateTimeConfiguration()", "Successfully set date, time, timezone");
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log("RestInterface.SetDateTimeConfiguration()", "Threw an exception: " + ex.ToString());
            }

            Logger.Log("RestInterface.SetDateTimeConfiguration()", "Failed to set NAS date/time configuration");
            return false;
        }

        /// <summary>
        /// Get the information about the administrator user from the NAS
        /// </summary>
        /// <param name="adminUserList"></param>
        /// <returns></returns>
        private bool GetAdminUserMBL(ref List<UserInfo> adminUserList)
        {
            bool success = false;

            try
            {
                OwnerConfiguration oc = Orion.GetOwnerConfiguration();
                if (oc != null)
                {
                    // Now parse passwordProtected
                    bool passwordEmpty;
                    // If parsing fails, passwordEmpty stays false, so the owner counts as
                    // password-protected. "true" gives unprotected, while "yes" or null gives
                    // protected.
                    bool.TryParse(oc.EmptyPassword, out passwordEmpty);
                    bool passwordProtected = (passwordEmpty == false);

                    // The owner is reported with id "1" and is always an admin.
                    UserInfo userInfo = new UserInfo("1", oc.OwnerName, oc.FullName, true, passwordProtected);
                    adminUserList.Add(userInfo);
                    success = true;

                    Logger.Log("RestInterface::GetAdminUserMBL", userInfo.ToString());
                }
            }
            catch (Exception ex)
            {
				Logger.LogError("RestInterface::GetAdminUserMBL", "Threw an exception", ex);
            }

            return success;
        }

        /// <summary>
        /// Read the device's name and firmware version through its REST API. True when the
        /// device answers.
        /// </summary>
        public static bool GetSystemInformation(Orion orion, out string deviceName, out string firmwareVersion, out HttpStatusCode httpStatusCode)
        {
            deviceName = "";
            firmwareVersion = "";
            httpStatusCode = HttpStatusCode.ServiceUnavailable;
            try
            {
                SystemInformation information = orion.GetSystemInformation();
                httpStatusCode = orion.LastHttpStatusCode;
                deviceName = information.Name;
                firmwareVersion = information.FirmwareVersion;
                return httpStatusCode == HttpStatusCode.OK;
            }
            catch { /* continue */ }

            return false;
        }

        /// <summary>
        /// Read the device's name, firmware version, power state, status and errors through its
        /// REST API. True when the device answers.
        /// </summary>
        public static bool GetSystemState(Orion orion, out string deviceName, out string firmwareVersion, out string powerState, out string systemStatus, out string systemErrors, out HttpStatusCode httpStatusCode)
        {
            powerState = "";
            systemStatus = "";
            systemErrors = "";
            if (!GetSystemInformation(orion, out deviceName, out firmwareVersion, out httpStatusCode))
            {
                return false;
            }
            try
            {
                SystemState state = orion.GetSystemState();
                httpStatusCode = orion.LastHttpStatusCode;
                powerState = state.PowerState;
                systemStatus = state.Status;
                systemErrors = state.Errors;
                return httpStatusCode == HttpStatusCode.OK;
            }
            catch { /* continue */ }

            return false;
        }

        /// <summary>
        /// Get a value or "" if empty.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string GetValue(string value)
        {
            // Both null and "" return "".
            return String.IsNullOrEmpty(value) ? "" : value;
        }
    }

    /// <summary>
    /// Extensions needed to convert the string values from the Orion REST API to an `enum`
    /// </summary>
    public static class RaidDrivesStatusExtended
    {
        /// <summary>
        /// Matching is exact and case-sensitive. A null or unrecognised status falls through to
        /// Fail.
        /// </summary>
        public static RestInterface.eRaidStatus ConvertStatus(string status)
        {
            var result = RestInterface.eRaidStatus.Fail;

            switch (status)
            {
                case "good":                                 // Online
                case "drive_raid_already_formatted":         // ReadyToGo
                case "drive_raid_ready":                     // ReadyToGoWithMigration
                    result = RestInterface.eRaidStatus.Ok;
                    break;

                case "busy":                                 // Busy
                    result = RestInterface.eRaidStatus.Busy;
                    break;

                case "no_drives_found":                      // NoDrives
                    result = RestInterface.eRaidStatus.NoDrives;
                    break;

                case "restricted_drives_found":              // AccessPlus
                    result = RestInterface.eRaidStatus.UnsupportedDrive;
                    break;

                case "incorrect_drive_order":                // SlotsOutOfOrder
                    result = RestInterface.eRaidStatus.IncorrectOrder;
                    break;

                // These errors are not a total failure - you just need to configure the device manually
                // to migrate the data.
                case "failed_drive_raid_mode":
                // These three states are grouped with failed_drive_raid_mode as ReadyToFormat.
                case "drive_raid_incompatible_configuration":
                case "stopped":
                    result = RestInterface.eRaidStatus.ReadyToFormat;
                    break;


                case "rebuilding":                           // Formatting
                    result = RestInterface.eRaidStatus.Formatting;
                    break;

                case "fail":
                default:
                    result = RestInterface.eRaidStatus.Fail;
                    break;
            }

            return result;
        }
        public static RestInterface.eRaidStatus Status(this RaidDrivesStatus rds)
        {
            // Null status data counts as Fail.
            return (rds == null) ? RestInterface.eRaidStatus.Fail : ConvertStatus(rds.Status);
        }

        /// <summary>
        /// The result always has slotCount entries, all Empty at first, and is empty when slotCount
        /// &lt;= 0. Device locations are 1-based, so "2" sets index 1. Non-numeric or out-of-range
        /// locations are ignored.
        /// </summary>
        public static List<RestInterface.eRaidSlotStatus> DriveSlotStatus(this RaidDrivesStatus rds, int slotCount)
        {
            List<RestInterface.eRaidSlotStatus> ret = new List<RestInterface.eRaidSlotStatus>();
            for (int i = 0; i < slotCount; i++)
            {
                ret.Add(RestInterface.eRaidSlotStatus.Empty);
            }

            if (rds != null)
            {
                int location;
                if (rds.Drives != null)
                {
                    foreach (var d in rds.Drives)
                    {
                        if (Int32.TryParse(d.Location, out location) && location > 0 && location <= slotCount)
                        {
                            ret[location-1] = RestInterface.eRaidSlotStatus.GoodDrive;
                        }
                    }
                }
                // Busy locations are applied after the drive list, so a slot that appears in both
                // ends up Busy.
                if (rds.BusyDriveLocation != null)
                {
                    foreach (var d in rds.BusyDriveLocation)
                    {
                        if (Int32.TryParse(d, out location) && location > 0 && location <= slotCount)
                        {
                            ret[location-1] = RestInterface.eRaidSlotStatus.Busy;
                        }
                    }
                }

            }
            return ret;
        }
    }
}
