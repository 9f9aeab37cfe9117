using System;
using System.Collections.Generic;
using System.IO;
using WDNetAnalyzer.DeviceTests;
using WDOrionAPI;
using Xunit;

namespace Onboarder.Tests.Onboarder
{
    using Tests = WDNetAnalyzer.DeviceTests.Tests;

    public class DeviceTestsTests : IDisposable
    {
        /// <summary>
        /// The Guid in N format gives each instance a folder name of its own, so no two instances
        /// share files.
        /// </summary>
        readonly string _Folder = Path.Combine(Path.GetTempPath(), "DeviceTestsTests" + Guid.NewGuid().ToString("N"));

        public DeviceTestsTests()
        {
            Directory.CreateDirectory(Path.Combine(_Folder, "logs"));
            // Two devices carry the name MyCloud, differing only in case, and WX3 is Attic; the
            // resolver tests depend on exactly these names and serials.
            File.WriteAllText(Path.Combine(_Folder, "logs", "Scan_1.xml"),
                "<Scan><Device IP='10.0.0.9' Name='MyCloud' SerialNumber='WX1' /><Device IP='10.0.0.10' Name='mycloud' SerialNumber='WX2' />" +
                "<Device IP='10.0.0.11' Name='Attic' SerialNumber='WX3' /></Scan>");
            File.WriteAllText(Path.Combine(_Folder, "OrionDevices.xml"),
                "<Devices><Device ip='127.0.0.1' name='MyCloud' serial='WX1' model='MC1NC' mac='' firmware='1.0.0.0' eulaAccepted='false' " +
                "autoUpdateFirmware='false' remoteAccess='false' registered='false' timeZone='' dateTime='0'><Raid status='good' drives='1' busy='' /></Device></Devices>");
            // DataFilePath is set through the type, so it is shared and is reset to this
            // instance's file by every constructor.
            Orion.DataFilePath = Path.Combine(_Folder, "OrionDevices.xml");
        }

        public void Dispose()
        {
            Directory.Delete(_Folder, true);
        }

        TestInformation Information(string hostName, string serial)
        {
            // ScanXmlPath is the temporary folder itself; the scan file sits in its logs
            // subfolder.
            return new TestInformation { HostName = hostName, SerialNumber = serial, ScanXmlPath = _Folder, IpAddress = "127.0.0.1" };
        }

        [Fact]
        public void Execute_RunsEnabledTestsInOrder_AndReportsADuplicateNameWithItsResolver()
        {
            // The Tests members are shared instances, so every IsEnabled flag is set here rather
            // than left from another test; the disabled ones sit first and last in the list to
            // show they are skipped.
            Tests.WD2GoAccessTest.IsEnabled = true;
            Tests.DuplicateNameTest.IsEnabled = true;
            Tests.SystemInformationTest.IsEnabled = false;
            Tests.Cleanup.IsEnabled = false;
            Tests tests = new Tests(new List<ITest> { Tests.SystemInformationTest, Tests.DuplicateNameTest, Tests.WD2GoAccessTest, Tests.Cleanup });
            tests.TestInformation.HostName = "MyCloud";
            tests.TestInformation.SerialNumber = "WX1";
            tests.TestInformation.ScanXmlPath = _Folder;
            tests.TestInformation.Orion = Orion.Create("127.0.0.1");
            List<string> events = new List<string>();
            ITestFailure failure = null;
            // Events are recorded by short labels so the assert below can check their order across
            // all three event kinds.
            tests.TestStartingEvent += t => events.Add("starting " + (t == Tests.DuplicateNameTest ? "name" : "remote"));
            tests.TestPassedEvent += t => events.Add("passed " + (t == Tests.DuplicateNameTest ? "name" : "remote"));
            tests.TestFailedEvent += f => { failure = f; events.Add("failed " + (f.Test == Tests.DuplicateNameTest ? "name" : "remote")); };

            tests.Execute();

            // Disabled tests raise no events, and the failed duplicate-name test does not stop the
            // next enabled test from starting and passing.
            Assert.Equal(new[] { "starting name", "failed name", "starting remote", "passed remote" }, events);
            Assert.NotNull(failure.Exception);
            // The failed test exposes a DuplicateNameResolver that remembers the host name the run
            // started with.
            DuplicateNameResolver resolver = Assert.IsType<DuplicateNameResolver>(failure.Test.Resolver);
            Assert.Equal("MyCloud", resolver.OriginalHostName);
        }

        [Fact]
        public void IsDuplicateName_ComparesOtherDevicesNamesIgnoringCase()
        {
            DuplicateNameResolver resolver = new DuplicateNameResolver(Information("Attic", "WX3"));

            // Attic (WX3) is checked against the other devices: MYCLOUD matches both MyCloud
            // entries ignoring case, while Attic, its own name, does not count as a duplicate.
            Assert.True(resolver.IsDuplicateName("MYCLOUD"));
            Assert.False(resolver.IsDuplicateName("Attic"));
            Assert.False(resolver.IsDuplicateName("Cellar"));
        }

        [Fact]
        public void Resolve_TimesOutWhenTheDeviceCannotBeRenamed()
        {
            TestInformation information = Information("MyCloud", "WX1");
            information.Orion = Orion.Create("127.0.0.2");
            DuplicateNameResolver resolver = new DuplicateNameResolver(information) { SuggestedHostName = "Cellar" };

            resolver.Resolve();

            // The resolver gives up and reports a timeout, and RenamedDevice stays null.
            Assert.True(resolver.TimedOut);
            Assert.Null(resolver.RenamedDevice);
        }
    }
}
