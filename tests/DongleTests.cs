/*
 * Runs USBLicense's dongle calls with no HASP key attached and checks that each one ends in its
 * refusal value, and that the PC ID comes from the OS install date.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace DllLicenseMan.Tests
{
    public class DongleTests : ServerFolder
    {
        [Fact]
        public void WithoutADongleEveryCallEndsAtItsRefusal()
        {
            string file = Path.Combine(Folder, "promotion.info");
            // Starts at -5 so the asserts show that IsSL writes 0 into the channel even when it
            // refuses.
            int channel = -5;
            USBLicense.SWLogout();

            Assert.False(USBLicense.isExistHaspUSB());
            Assert.False(USBLicense.login());
            Assert.Equal("", USBLicense.GetHASPID());
            Assert.False(USBLicense.IsUsbValid());
            Assert.False(USBLicense.login(201));
            Assert.False(USBLicense.IsLoggedIn());
            Assert.False(USBLicense.IsSLwithTargetFeature(201));
            Assert.False(USBLicense.IsSL(ref channel));
            Assert.Equal(0, channel);
            channel = -5;
            Assert.False(USBLicense.IsSL(72, ref channel));
            Assert.Equal(0, channel);
            Assert.Equal("", USBLicense.GetHASPID());
            Assert.Equal("", USBLicense.readMem().Trim('\0'));
            Assert.False(USBLicense.writeMem("data"));
            Assert.Equal(0, USBLicense.MemSize());
            Assert.False(USBLicense.ClearUsb());
            Assert.Equal(-1, USBLicense.GetChannelFromUSB());
            Assert.False(USBLicense.IsNum());
            // IsWrited answers true even without a dongle.
            Assert.True(USBLicense.IsWrited());
            Assert.False(USBLicense.SetupLicenseUSB(RefusedKey("48", "enon")));
            Assert.False(USBLicense.SetupLicense(RefusedKey("48", "enon"), file));
            // A refused setup writes no licence file.
            Assert.False(File.Exists(file));
            Assert.Equal(0, DllLicenseMan.Utility.NumKeyGeneration.GetChannel());
            // Without a dongle, GetKey() builds the same key as GetKey of an empty HASP ID.
            Assert.Equal(DllLicenseMan.Utility.NumKeyGeneration.GetKey(""), DllLicenseMan.Utility.NumKeyGeneration.GetKey());
            USBLicense.logout();
            USBLicense.Dispose();
        }

        [Fact]
        public void ThePcIdIsTheOsInstallDate()
        {
            // Fourteen digits, a dot, six digits and "+000", the WMI date form.
            Assert.Matches(new Regex(@"^\d{14}\.\d{6}\+000$"), USBLicense.GetPcID());
        }
    }
}
