/*
 * Checks the licence file of fixed 257-byte records: each setup appends one, readFile reads by
 * depth from the end and clearFile drops the last; a missing file reads as empty.
 */
using System.IO;
using Xunit;

namespace DllLicenseMan.Tests
{
    public class LicenseFileTests : ServerFolder
    {
        [Fact]
        public void RecordsAreAppendedReadByDepthAndCutOffTheEnd()
        {
            string file = Path.Combine(Folder, "promotion.info");
            string first = RefusedKey("48", "enon"), second = RefusedKey("24", "enon");

            Assert.True(USBLicense.SetupLicenseFILE(first, file));
            // Text after the key is not read back.
            Assert.True(USBLicense.SetupLicenseFILE(second + "tail", file));
            Assert.Equal(2 * 257, new FileInfo(file).Length);
            Assert.Equal(second, USBLicense.readFile(1, file));
            // Depth 1 is the last record appended, depth 2 the one before it.
            Assert.Equal(first, USBLicense.readFile(2, file));
            Assert.False(USBLicense.IsSpecialFromFile(file));

            USBLicense.initFilepath(file);
            Assert.Equal(second, USBLicense.GetCdkeyFromFile());
            // -1 because the stored key is refused.
            Assert.Equal(-1, USBLicense.GetChannelFromFile());
            Assert.False(USBLicense.IsSpecialFromFile());
            USBLicense.clearFile(1);
            Assert.Equal(257, new FileInfo(file).Length);
            Assert.Equal(first, USBLicense.readFile());
        }

        [Fact]
        public void AMissingFileGivesNoKey()
        {
            USBLicense.initFilepath(Path.Combine(Folder, "missing.info"));

            Assert.Equal("", USBLicense.readFile(1));
            Assert.Equal("", USBLicense.readFile(1, Path.Combine(Folder, "missing.info")));
            Assert.Equal("", USBLicense.GetCdkeyFromFile());
            Assert.Equal(-1, USBLicense.GetChannelFromFile());
            USBLicense.clearFile();
            // Clearing a missing file does not create it.
            Assert.False(File.Exists(Path.Combine(Folder, "missing.info")));
        }
    }
}
