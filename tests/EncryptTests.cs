/*
 * Checks that Encrypt's strings round-trip with the built-in key and with a password, and that
 * empty input decrypts to empty.
 */
using DllLicenseMan.Utility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DllLicenseMan.Tests
{
    public class EncryptTests
    {
        [Fact]
        public void StringsRoundTripWithTheBuiltInKeyAndWithAPassword()
        {
            string built = Encrypt.EncryptString("recording server");
            Assert.NotEqual("recording server", built);
            Assert.Equal("recording server", Encrypt.DecryptString(built));
            Assert.Equal("recording server", Encrypt.DecryptString(Encrypt.EncryptString("recording server", "pass"), "pass"));
        }

        [Fact]
        public void EmptyTextAndZeroPaddingDecryptToEmpty()
        {
            Assert.Equal("", Encrypt.DecryptString(Encrypt.EncryptString("")));
            Assert.Equal("", Encrypt.DecryptString("\0\0\0"));
        }
    }
}
