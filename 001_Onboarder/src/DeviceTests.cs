using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Onboarder.Utilities;
using TalbeDex;
using WDDeviceDiscovery;
using WDLog;
using WDNetAnalyzer.Exceptions;
using WDOrionAPI;

namespace WDNetAnalyzer.DeviceTests
{
    public delegate void TestEventHandler(ITest test);
    public delegate void TestFailedEventHandler(ITestFailure testFailure);

    /// <summary>
    /// One device test. A test that fails may offer a resolver, a fix for the failure.
    /// </summary>
    public interface ITest
    {
        bool IsEnabled { get; set; }
        bool IsShowIfFailed { get; set; }
        object Resolver { get; }
        string ResolverButtonLabel { get; }
    }

    public interface ITestFailure
    {
        ITest Test { get; }
        Exception Exception { get; }
    }

    /// <summary>
    /// What the tests need to know of the device and the program's settings.
    /// </summary>
    public class TestInformation
    {
        public string IpAddress { get; set; }
        public string HostName { get; set; }
        public string SerialNumber { get; set; }
        public string PublicShareDirectory { get; set; }
        public string SampleVideoFilepath { get; set; }
        public string SampleVideoTitle { get; set; }
        public string TwonkyDlnaFolder1 { get; set; }
        public string TwonkyDlnaFolder2 { get; set; }
        public string AccessDlnaFolder1 { get; set; }
        public string AccessDlnaFolder2 { get; set; }
        public string ScanXmlPath { get; set; }
        public Logger Logger { get; set; }
        public Orion Orion { get; set; }
        public string AdminUserName { get; set; }
        public string Password { get; set; }
        /// <summary>Milliseconds to wait for the media servers to be found.</summary>
        public int MediaServerFinderTimeout { get; set; }
        /// <summary>Seconds to wait for the media server to index the sample video.</summary>
        public int MediaServerIndexerTimeout { get; set; }
        /// <summary>Seconds to wait for a scan log of the network to be written.</summary>
        public int ScanFileTimeout { get; set; }
        /// <summary>Seconds to wait for a renamed device to be found again.</summary>
        public int RenameDeviceTimeout { get; set; }
    }

    /// <summary>
    /// A test that runs a check of the device; the check's false or exception is its failure.
    /// </summary>
    public class DeviceTest : ITest
    {
        private readonly Func<Tests, bool> _Check;

        public DeviceTest(Func<Tests, bool> check)
        {
            _Check = check;
        }

        public bool IsEnabled { get; set; }
        public bool IsShowIfFailed { get; set; }
        public virtual object Resolver { get { return null; } }
        public virtual string ResolverButtonLabel { get { return null; } }

        internal bool Run(Tests tests)
        {
            return _Check(tests);
        }
    }

    /// <summary>
    /// Fails when another device on the network has the device's name; its resolver renames the device.
    /// </summary>
    public class DuplicateNameTest : DeviceTest
    {
        private DuplicateNameResolver _Resolver;

        public DuplicateNameTest()
            : base(tests => tests.CheckUniqueName())
        {
        }

        public override object Resolver { get { return _Resolver; } }
        public override string ResolverButtonLabel { get { return "Fix it"; } }

        internal bool Check(TestInformation information)
        {
            _Resolver = new DuplicateNameResolver(information);
            return !_Resolver.IsDuplicateName(information.HostName);
        }
    }

    /// <summary>
    /// Renames a device whose name another device on the network has, and finds it again under
    /// its new name. The names on the network are those of the newest scan log and of discovery.
    /// </summary>
    public class DuplicateNameResolver
    {
        private readonly TestInformation _Information;

        public DuplicateNameResolver(TestInformation information)
        {
            _Information = information;
            OriginalHostName = information.HostName;
        }

        public string OriginalHostName { get; private set; }
        public string SuggestedHostName { get; set; }
        public DeviceDiscovery DeviceDiscovery { get; set; }
        public bool TimedOut { get; private set; }
        public Device RenamedDevice { get; private set; }

        /// <summary>
        /// True when a device other than this one is named so, ignoring case.
        /// </summary>
        public bool IsDuplicateName(string name)
        {
            return OtherDevicesNames().Contains(name, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Renames the device through its REST API, then rescans every RescanInterval seconds and
        /// waits up to RenameDeviceTimeout for discovery to find it under the new name. A device
        /// that cannot be renamed or is not found again times out.
        /// </summary>
        public void Resolve()
        {
            try
            {
                _Information.Orion.SetDeviceName(SuggestedHostName);
                DateTime end = DateTime.Now.AddSeconds(_Information.RenameDeviceTimeout);
                DateTime rescan = DateTime.Now;
                while (true)
                {
                    if (DeviceDiscovery != null && DateTime.Now >= rescan)
                    {
                        Rescan();
                        rescan = DateTime.Now.AddSeconds(RescanInterval);
                    }
                    Device device = DeviceDiscovery == null ? null : DeviceDiscovery.FindDevice(_Information.SerialNumber);
                    if (device != null && String.Equals(device.FriendlyName, SuggestedHostName, StringComparison.OrdinalIgnoreCase))
                    {
                        RenamedDevice = device;
                        return;
                    }
                    if (DateTime.Now >= end)
                        break;
                    Thread.Sleep(1000);
                }
            }
            catch (Exception ex)
            {
                if (_Information.Logger != null)
                    _Information.Logger.LogError("DuplicateNameResolver::Resolve", "Could not rename the device to " + SuggestedHostName, ex);
            }
            TimedOut = true;
        }

        private const int RescanInterval = 15;

        /// <summary>
        /// Discovery identifies a device once a scan, so only a rescan reads the new name. Rescan
        /// clears the list the view binds, so it runs on the application's dispatcher.
        /// </summary>
        private void Rescan()
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(DeviceDiscovery.Rescan));
        }

        private IEnumerable<string> OtherDevicesNames()
        {
            List<KeyValuePair<string, string>> devices = new List<KeyValuePair<string, string>>();
            XDocument scan = NewestScanLog();
            if (scan != null)
                devices.AddRange(scan.Root.Elements("Device").Select(d => new KeyValuePair<string, string>((string)d.Attribute("SerialNumber"), (string)d.Attribute("Name"))));
            if (DeviceDiscovery != null)
                lock (DeviceDiscovery.AvailableDevices)
                    devices.AddRange(DeviceDiscovery.AvailableDevices.Select(d => new KeyValuePair<string, string>(d.SerialNumber, d.FriendlyName)));
            return devices.Where(d => d.Key != _Information.SerialNumber).Select(d => d.Value);
        }

        /// <summary>
        /// The newest scan log below ScanXmlPath, waiting up to ScanFileTimeout for one to be written.
        /// </summary>
        private XDocument NewestScanLog()
        {
            DateTime end = DateTime.Now.AddSeconds(_Information.ScanFileTimeout);
            while (Directory.Exists(_Information.ScanXmlPath ?? ""))
            {
                FileInfo newest = new DirectoryInfo(_Information.ScanXmlPath).GetFiles("Scan_*.xml", SearchOption.AllDirectories)
                    .OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault();
                if (newest != null)
                    return XDocument.Load(newest.FullName);
                if (DateTime.Now >= end)
                    break;
                Thread.Sleep(500);
            }
            return null;
        }
    }

    /// <summary>
    /// Runs the device tests in their order. Each enabled test is announced, then reported passed
    /// or failed; disabled tests are skipped without a word.
    /// </summary>
    public class Tests
    {
        public static readonly ITest SystemInformationTest = new DeviceTest(t => t.Nas.SystemInformation_Test(t.TestInformation.IpAddress));
        public static readonly ITest FileCopyTest = new DeviceTest(t => t.CopyFiles());
        public static readonly ITest EnumerateSharesTest = new DeviceTest(t => t.Nas.EnumerateSharesTest(t.TestInformation.IpAddress, t.TestInformation.PublicShareDirectory));
        public static readonly ITest MapShareTest = new DeviceTest(t => t.Nas.MapShareTest(t.TestInformation.PublicShareDirectory, out t._MappedDrive));
        public static readonly ITest WD2GoAccessTest = new DeviceTest(t => t.CheckRemoteAccessReachable());
        public static readonly DuplicateNameTest DuplicateNameTest = new DuplicateNameTest();
        public static readonly ITest StreamDlnaVideoTest = new DeviceTest(t => t.StreamVideo());
        public static readonly ITest Cleanup = new DeviceTest(t => t.Nas.CleanUp(t.TestInformation.PublicShareDirectory, t._DestinationFile, t._ReturnDestinationFile, t._MappedDrive, t._MappedShare));

        private readonly List<ITest> _Tests;
        private string _DestinationFile = "", _ReturnDestinationFile = "", _MappedDrive = "";
        private bool _MappedShare;

        public event TestEventHandler TestStartingEvent;
        public event TestEventHandler TestPassedEvent;
        public event TestFailedEventHandler TestFailedEvent;

        public Tests(List<ITest> tests)
        {
            _Tests = tests;
            TestInformation = new TestInformation();
        }

        public TestInformation TestInformation { get; private set; }

        internal NasTests Nas { get; private set; }

        /// <summary>
        /// Starts looking for the network's media servers, which the video test needs, while the
        /// other tests run.
        /// </summary>
        public void RunPrerequisites()
        {
            Nas = new NasTests(true);
        }

        public void Execute()
        {
            if (Nas != null)
                Nas.Orion = TestInformation.Orion;
            foreach (ITest test in _Tests.Where(t => t.IsEnabled))
            {
                if (TestStartingEvent != null)
                    TestStartingEvent(test);
                Exception exception = null;
                bool passed = false;
                try
                {
                    passed = ((DeviceTest)test).Run(this);
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
                if (passed)
                {
                    if (TestPassedEvent != null)
                        TestPassedEvent(test);
                }
                else if (TestFailedEvent != null)
                {
                    TestFailedEvent(new TestFailure(test, exception ?? new DeviceTestFailedException()));
                }
            }
        }

        internal bool CheckUniqueName()
        {
            return DuplicateNameTest.Check(TestInformation);
        }

        /// <summary>
        /// The device's remote-access service answers through its REST API.
        /// </summary>
        private bool CheckRemoteAccessReachable()
        {
            TestInformation.Orion.IsRemoteAccessEnabled();
            return TestInformation.Orion.LastHttpStatusCode == System.Net.HttpStatusCode.OK;
        }

        private bool CopyFiles()
        {
            return Nas.FileCopyingTest(TestInformation.IpAddress, TestInformation.PublicShareDirectory, TestInformation.SampleVideoFilepath,
                out _DestinationFile, out _ReturnDestinationFile, out _MappedShare);
        }

        /// <summary>
        /// Fails when the media servers have not been found within MediaServerFinderTimeout.
        /// </summary>
        private bool StreamVideo()
        {
            DateTime end = DateTime.Now.AddMilliseconds(TestInformation.MediaServerFinderTimeout);
            while (!Nas.IsMediaServersEnumerated)
            {
                if (DateTime.Now >= end)
                    return false;
                Thread.Sleep(500);
            }
            return Nas.StreamDLNAVideoTest(TestInformation.IpAddress, TestInformation.TwonkyDlnaFolder1, TestInformation.TwonkyDlnaFolder2,
                TestInformation.AccessDlnaFolder1, TestInformation.AccessDlnaFolder2, TestInformation.SampleVideoTitle,
                TestInformation.MediaServerIndexerTimeout, _DestinationFile);
        }

        private class TestFailure : ITestFailure
        {
            public TestFailure(ITest test, Exception exception)
            {
                Test = test;
                Exception = exception;
            }

            public ITest Test { get; private set; }
            public Exception Exception { get; private set; }
        }
    }
}

namespace WDNetAnalyzer.Exceptions
{
    /// <summary>
    /// The cause of a device test's failure when its check found the device wanting rather than
    /// throwing.
    /// </summary>
    public class DeviceTestFailedException : Exception
    {
        public DeviceTestFailedException()
            : base("The device test did not pass.")
        {
        }
    }
}
