/*
 * Drives LicenseMan through start, stop and client requests, reading the events sent to the
 * MstrSysManager singleton and USBLicense's private timer, and checks the channel read from the
 * configured model.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Timers;
using CommonLib;
using CommonLib.BaseObject;
using CommonLib.Control;
using CommonLib.IManager;
using DllLicenseMan.SystemControls;
using DllMstrSysMan;
using MSLib.MSInfo;
using Xunit;

namespace DllLicenseMan.Tests
{
    public class LicenseManTests : ServerFolder
    {
        private static EventObj[] Events
        {
            get { return MstrSysManager.GetInstance().Events.ToArray(); }
        }

        [Fact]
        public void StartServiceChecksAtOnceAndStopServiceStopsTheTimer()
        {
            MSInfoManager.IniWriteValue(MSInfoManager.CommonSession, "Model", "SSM-RS10");
            string key = RefusedKey("48", "enon");
            // StartService reads the key from Bin/Service/promotion.info under the install folder,
            // as the assert on GetCdkeyFromFile after start shows.
            Directory.CreateDirectory(Path.Combine(Folder, "Bin", "Service"));
            USBLicense.SetupLicenseFILE(key, Path.Combine(Folder, "Bin", "Service", "promotion.info"));
            // The timer is private and static, so it is read by reflection.
            FieldInfo timer = typeof(USBLicense).GetField("timerChecker", BindingFlags.NonPublic | BindingFlags.Static);
            LicenseMan licenseMan = LicenseMan.GetInstance();
            // The event list is shared by all tests, so counts are compared against this starting
            // length.
            int before = Events.Length;

            Assert.Equal(0, licenseMan.StartService());
            try
            {
                Assert.Equal(key, USBLicense.GetCdkeyFromFile());
                Assert.Equal(before + 1, Events.Length);
                EventObj started = Events.Last();
                Assert.Equal(EVENT_TYPE.HASP_LICENSE_CHECK_LICENSE_INVALID, started.m_nCommand);
                // 36 matches the configured model SSM-RS10 (see the theory below), not the 72 in
                // the key's channel characters.
                Assert.Equal(36, started.m_nParam);
                Assert.Equal((int)LICENSE_TYPE.NONE_TYPE, started.m_nParam2);
                Assert.True(((Timer)timer.GetValue(null)).Enabled);
                // Timer intervals are in milliseconds, so the check repeats every five minutes.
                Assert.Equal(300000, ((Timer)timer.GetValue(null)).Interval);
            }
            finally
            {
                // Stopping in finally keeps the singleton's timer from running on into later tests
                // when an assert fails.
                Assert.Equal(0, licenseMan.StopService());
            }
            Assert.Null(timer.GetValue(null));
            Assert.Equal(0, licenseMan.PauseService());
            Assert.Equal(0, licenseMan.ContinueService());
        }

        [Fact]
        public void ClientRequestsReachTheLicenceCheck()
        {
            LicenseMan licenseMan = LicenseMan.GetInstance();
            IManInput client = new IManInput(MAN_TYPE.CLIENT);
            // Only a CLIENT input is accepted; a LICENSE input gets -1.
            Assert.Equal(-1, licenseMan.AcceptInput(new IManInput(MAN_TYPE.LICENSE)));
            Assert.Equal(0, licenseMan.AcceptInput(client));

            int before = Events.Length;
            Assert.Equal(0, client.Request(new RequestObj { m_nCommand = REQUEST_TYPE.HASP_LICENSE_CHECK_LICENSE }));
            Assert.Equal(before + 1, Events.Length);

            RequestObj haspId = new RequestObj { m_nCommand = REQUEST_TYPE.HASP_LICENSE_GET_HASP_ID };
            // No dongle means an empty ID and FAIL.
            Assert.Equal(-1, client.Request(haspId));
            Assert.Equal("", haspId.m_strResult);
            Assert.Equal(-1, client.Request(new RequestObj { m_nCommand = (REQUEST_TYPE)99 }));
        }

        [Fact]
        public void WithoutAnyLicenceTheCheckReportsInvalidAndLeavesTheModelAlone()
        {
            int before = Events.Length;
            // The check itself returns true even with no licence; the outcome is carried by the
            // event.
            Assert.True(USBLicense.checkLicense());

            Assert.Equal(before + 1, Events.Length);
            Assert.Equal(EVENT_TYPE.HASP_LICENSE_CHECK_LICENSE_INVALID, Events.Last().m_nCommand);
            Assert.Equal(-1, Events.Last().m_nParam);
            // The fresh folder has no Model key, and the check does not write one.
            Assert.Equal("", MSInfoManager.IniReadValue(MSInfoManager.CommonSession, "Model"));
        }

        /// <summary>
        /// SSM-RS50 is not a known model, so its channel is -1.
        /// </summary>
        [Theory]
        [InlineData("SSM-RS00", 16)]
        [InlineData("SSM-RS10", 36)]
        [InlineData("SSM-RS20", 72)]
        [InlineData("SSM-RS30", 128)]
        [InlineData("SSM-RS40", 320)]
        [InlineData("SSM-RS50", -1)]
        public void TheConfiguredModelGivesTheChannel(string model, int channel)
        {
            MSInfoManager.IniWriteValue(MSInfoManager.CommonSession, "Model", model);
            Assert.Equal(channel, USBLicense.GetChannelFromConfig());
        }
    }
}
