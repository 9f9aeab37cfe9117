/*
 * Starts and shuts down the WPF onboarding wizard and keeps its process-wide state in static
 * members. OnStartup creates the file logger, loads translations from an embedded resource, parses
 * the command line, builds the device model and starts device discovery, storing each piece in the
 * shared GlobalData the wizard's pages read. Paths for logs, locale files, the EULA and shortcut
 * icons are built lazily on first read and cached in static fields, so they stay fixed for the
 * rest of the run. OnExit stops a running scan, waits for the processes the program started, then
 * flushes the log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using WDDeviceDiscovery;
using LormeVia;
using WDLog;
using WDNetAnalyzer;
using Onboarder.DeviceModels;

namespace Onboarder
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Null until OnStartup assigns it; every log call in this class goes through it.
        /// </summary>
        static Logger _Logger = null;
        static GlobalData _SharedData = new GlobalData();
        static CommandLine _AppCommandLine = new CommandLine();
        /// <summary>
        /// An empty string marks "not computed yet" for the lazy getters below.
        /// </summary>
        static string _AppFolderPath = String.Empty;
        static string _AppName = String.Empty;

        /// <summary>
        /// Each cache is filled on its getter's first call and kept for the rest of the process.
        /// </summary>
        static string _LogFilePath = "";
        static string _LogFileName = "";
        static string _LogFolder = "";
        static string _LocaleFolder = "";
        static string _EULAFileAsRTF = "";
        static string _EULAFileAsHTML = "";
        static string _ShortcutIconFolder = "";

        protected override void OnStartup(StartupEventArgs eventArgs)
        {
            try
            {
                // The logger comes first because every later step logs through it; reading
                // LogFileName here also fixes the log file's timestamp to startup time.
                App.Logger = new Logger(LogType.File, Company, Product, LogFileName, LogFolder);
                Logger.LogToOutputWindow = false;

                // Load the localization data from the embedded resource.
                Assembly assembly = this.GetType().Assembly;
                // GetManifestResourceStream returns null when no resource has this name; the
                // StreamReader constructor then throws, and the catch below logs it and skips the
                // rest of startup.
                Stream stream = assembly.GetManifestResourceStream("Onboarder.Resources.Onboarder.tmx");

                using (StreamReader sr = new StreamReader(stream))
                {
                    // Creates the locale singleton from the whole resource text with "Default" as
                    // the starting culture; the SetCulture call below depends on this instance
                    // existing.
                    LocaleMgr.CreateInstance(sr.ReadToEnd(), "Default");
                }

                // Enable UnobservedTaskException handling
                TaskScheduler.UnobservedTaskException += (sender, taskExceptionEventArgs) =>
                {
                    // Marking the exception observed keeps the runtime from escalating it; Handle
                    // then logs each inner exception and returns true for each one, so nothing is
                    // rethrown.
                    taskExceptionEventArgs.SetObserved();
                    taskExceptionEventArgs.Exception.Handle(ex =>
                    {
                        Logger.LogError("App:OnStartup()", "UnobservedTaskException", ex);
                        return true;
                    });
                };

                // Parse the command line
                _AppCommandLine.Parse(eventArgs.Args);

                // An empty Culture argument keeps the "Default" culture chosen above.
                if (App.AppCommandLine.Culture.Length > 0)
                {
                    LocaleMgr.Instance.SetCulture(App.AppCommandLine.Culture);
                }

                // App starts here!
                SharedData.DeviceModel = Onboarder.DeviceModels.DeviceModelFactory.MakeDeviceModel();
                // Beta configurations use the beta setup server; all others use the production
                // one.
                SharedData.DeviceModel.OLCServer = AppConfig.IsBeta == true ? "http://setupbeta.onboarding.example" : "http://setup.onboarding.example";

                // Set the culture to communicate with the server
                SharedData.DeviceModel.CultureName = LocaleMgr.Instance.CultureName;

                App.Logger.Log("App:OnStartup()", "NAS Onboarder " + App.Version + " for " + SharedData.DeviceModel.Name + " (" + SharedData.DeviceModel.ModelNumber + ")");

                // Set up and start the device discovery engine
                SharedData.DeviceDiscovery = new DeviceDiscovery(AppConfig.EnhancedDiscoveryEngine, AppConfig.TalbeDexDiscoveryEngine, AppConfig.PingRestDiscoveryEngine, AppFolderPath, LogFolder, AppConfig.LogDiscoveryEvents, Logger, true);
                // The subscription and the scan log generator are set up before Start, so both are
                // in place when scanning begins.
                SharedData.DeviceDiscoverySubscription = SharedData.DeviceDiscovery.SubscribeToDiscoveryEvents(Instance, null, SharedData.DeviceModel as DiscoverableDevice);
                SharedData.ScanLogGenerator = new ScanLogGenerator(Path.Combine(LogFolder, "logs"), SharedData.DeviceDiscovery);
                SharedData.DeviceDiscovery.Start();
            }
            catch (Exception ex)
            {
                // A failure stops startup at the failing step but is only logged; base.OnStartup
                // still runs, and the app continues with whatever shared state was set before the
                // failure.
                App.Logger.LogError("App:OnStartup()", "Unhandled app exception", ex);
            }

            // Let base process the command line as well as start-up
            base.OnStartup(eventArgs);
        }

        protected override void OnExit(ExitEventArgs eventArgs)
        {

            // Stop is called only while a scan is still running.
            if (SharedData.DeviceDiscovery.IsScanning == true)
            {
                Logger.Log("App:OnExit()", "Forcing discovery to stop");
                SharedData.DeviceDiscovery.Stop();
                Logger.Log("App:OnExit()", "Discovery stopped");
            }

            // Make sure installer and perf app have exited or HPD won't be able to delete it's setup folder if Onboarder is still running.
            WaitForExit(SharedData.PerformanceTestsProcess);
            // Both waits have no timeout, so exit blocks until each started process ends.
            WaitForExit(SharedData.DesktopAppInstallProcess);

            // Flushed last so the OnExit messages above reach the log file.
            Logger.FlushLog();
            base.OnExit(eventArgs);
        }

        public static Application Instance
        {
            get
            {
                // Null when the current Application is not an App.
                return Application.Current as App;
            }
        }

        /// <summary>
        /// Returns null when Process.Start throws, after logging the error; Process.Start can also
        /// return null when it starts no new process, so callers check the result.
        /// </summary>
        public static Process LaunchProcess(String path)
        {
            try
            {
                Logger.Log("App.LaunchProcess", path);
                return Process.Start(path);
            }
            catch (Exception ex)
            {
                Logger.LogError("App.LaunchProcess", "Threw an exception trying to launch: " + path, ex);
            }

            return null;
        }

        /// <summary>
        /// Same contract as the string overload, but logs only the FileName of the start info.
        /// </summary>
        public static Process LaunchProcess(ProcessStartInfo startInfo)
        {
            try
            {
                Logger.Log("App.LaunchProcess", startInfo.FileName);
                return Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                Logger.LogError("App.LaunchProcess", "Threw an exception trying to launch: " + startInfo.FileName, ex);
            }

            return null;
        }

        public static Logger Logger
        {
            get
            {
                return _Logger;
            }
            // Private setter: only OnStartup replaces the logger.
            private set
            {
                _Logger = value;
            }
        }

        public static GlobalData SharedData
        {
            get
            {
                return _SharedData;
            }
        }

        public static CommandLine AppCommandLine
        {
            get
            {
                return _AppCommandLine;
            }
        }

        public static String AppFolderPath
        {
            get
            {
                // Directory of the running assembly; it serves as the base for discovery and for
                // LocaleFolder.
                if (_AppFolderPath.Length == 0)
                {
                    FileInfo location = new FileInfo(App.Current.GetType().Assembly.Location);
                    _AppFolderPath = location.DirectoryName;
                }

                return _AppFolderPath;
            }
        }

        public static String AppName
        {
            get
            {
                if (_AppName.Length == 0)
                {
                    FileInfo location = new FileInfo(App.Current.GetType().Assembly.Location);
                    // For example "Onboarder.exe" becomes "onboarder"; Replace removes every
                    // ".exe" in the lowercased name.
                    _AppName = location.Name.ToLower().Replace(".exe", "");
                }

                return _AppName;
            }
        }

        public static String Company
        {
            get
            {
                return "ObsaVio";
            }
        }

        public static String Product
        {
            get
            {
                return AppConfig.ProductName;
            }
        }

        public static String Version
        {
            get
            {
                // Read from the assembly file's version resource on every call; the result is not
                // cached.
                var fileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                return fileVersion.FileVersion.ToString();
            }
        }

        // For settings
        public static String LogFilePath
        {
            get
            {
                if (String.IsNullOrEmpty(_LogFilePath) == true)
                {
                    // Joins the cached folder and file name, so it matches the file the logger
                    // opened at startup.
                    _LogFilePath = Path.Combine(LogFolder, LogFileName);
                }

                return _LogFilePath;
            }
        }

        public static String LogFileName
        {
            get
            {
                if (String.IsNullOrEmpty(_LogFileName) == true)
                {
                    // The sortable "s" format gives yyyy-MM-ddTHH:mm:ss; replacing 'T' with '_'
                    // and ':' with '-' turns it into Log_yyyy-MM-dd_HH-mm-ss.xml. That name is
                    // valid on Windows, where ':' is not allowed in file names.
                    _LogFileName = "Log_" + DateTime.Now.ToString("s") + ".xml";
                    _LogFileName = _LogFileName.Replace('T', '_');
                    _LogFileName = _LogFileName.Replace(':', '-');
                }

                return _LogFileName;
            }
        }

        public static String LogFolder
        {
            get
            {
                if (String.IsNullOrEmpty(_LogFolder) == true)
                {
                    // Per-user local application data, then Company, then Product.
                    _LogFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    _LogFolder = Path.Combine(_LogFolder, App.Company);
                    _LogFolder = Path.Combine(_LogFolder, App.Product);
                }

                return _LogFolder;
            }
        }

        public static String LocaleFolder
        {
            get
            {
                if (String.IsNullOrEmpty(_LocaleFolder) == true)
                {
                    _LocaleFolder = AppFolderPath;
                    // The Locale folder is a sibling of the app folder, reached through ".."; the
                    // culture subfolder is added next. The path is cached on first read, so a
                    // later culture change does not move it, and LocaleMgr must exist before the
                    // first call.
                    _LocaleFolder = Path.Combine(_LocaleFolder, @"..\Locale");
                    _LocaleFolder = Path.Combine(_LocaleFolder, LocaleMgr.Instance.CultureFolder);
                }
                
                return _LocaleFolder;
            }
        }

        public static String EULAFileAsRTF
        {
            get
            {
                if (String.IsNullOrEmpty(_EULAFileAsRTF) == true)
                {
                    // Built from LocaleFolder, so the EULA follows the culture that was active on
                    // the first locale path read.
                    _EULAFileAsRTF = Path.Combine(LocaleFolder, "EULA.rtf");
                }

                return _EULAFileAsRTF;
            }
        }

        public static String EULAFileAsHTML
        {
            get
            {
                if (String.IsNullOrEmpty(_EULAFileAsHTML) == true)
                {
                    _EULAFileAsHTML = Path.Combine(LocaleFolder, "EULA.html");
                }

                return _EULAFileAsHTML;
            }
        }

        public static String ShortcutIconFolder
        {
            get
            {
                if (String.IsNullOrEmpty(_ShortcutIconFolder) == true)
                {
                    // The machine-wide common application data folder, unlike the per-user
                    // LogFolder.
                    _ShortcutIconFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    _ShortcutIconFolder = Path.Combine(_ShortcutIconFolder, App.Company);
                    _ShortcutIconFolder = Path.Combine(_ShortcutIconFolder, App.Product);
                }

                return _ShortcutIconFolder;
            }
        }

        /// <summary>
        /// Timeout value taken straight from AppConfig.RESTTimeout.
        /// </summary>
        public static int GetRestCallTimeOut()
        {
            return AppConfig.RESTTimeout;
        }

        private void WaitForExit(Process process)
        {
            if (process != null)
            {
                // A process that has already exited is not waited for, but it is still disposed
                // below.
                if (!process.HasExited)
                {
                    string processName = string.Format("Waiting for {0} to exit.", process.ProcessName);
                    Logger.Log("App:OnExit()", processName);
                    process.WaitForExit();
                    processName = string.Format("{0} exited", process.ProcessName);
                    Logger.Log("App:OnExit()", processName);
                }

                // Releases the process handle; the GlobalData property still refers to the
                // disposed object.
                process.Dispose();
            }
        }
    }

    /// <summary>
    /// What the wizard's pages and dialogs share: the configured device model, discovery and its
    /// results, the chosen device's REST API with the admin's credentials, and the processes the
    /// program started.
    /// </summary>
    public class GlobalData
    {
        public IDeviceModel DeviceModel { get; set; }
        public DeviceDiscovery DeviceDiscovery { get; set; }
        /// <summary>
        /// Holds the value returned by SubscribeToDiscoveryEvents, which has the DeviceDiscovery
        /// type.
        /// </summary>
        public DeviceDiscovery DeviceDiscoverySubscription { get; set; }
        public ScanLogGenerator ScanLogGenerator { get; set; }
        public RestInterface REST { get; set; }
        public string NasAdminUsername { get; set; }
        public string NasAdminPassword { get; set; }
        public string NasAdminUserID { get; set; }
        /// <summary>
        /// OnExit waits for and disposes each of these two processes when it is not null.
        /// </summary>
        public Process PerformanceTestsProcess { get; set; }
        public Process DesktopAppInstallProcess { get; set; }
        internal FileDownloader WDMyCloudDownloader { get; set; }
    }
}
