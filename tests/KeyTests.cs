/*
 * Checks how USBLicense and the key helpers read channel, model, product type and feature from
 * keys and channels, and what they return for short or malformed input.
 */
using DllLicenseMan.Utility;
using Xunit;

namespace DllLicenseMan.Tests
{
    public class KeyTests
    {
        [Fact]
        public void AWellFormedKeyIsReadButRefused()
        {
            // Channel characters '4' and '8' form hex 48, so the channel read without checking is
            // 72.
            string unknown = ServerFolder.RefusedKey("48", "fxyz");

            Assert.Equal(72, USBLicense.GetChannelNoCheck(unknown));
            // The checked reading gives -1 because the key is refused.
            Assert.Equal(-1, USBLicense.GetChannelFromCdkey(unknown));
            Assert.False(USBLicense.IsKeyValid(unknown));
            Assert.Equal("SSM-RS20", USBLicense.GetModelName(unknown));
            Assert.Equal("SSM-RS20", USBLicense.GetModelNameFromChannel(72));
            Assert.Equal("f", USBLicense.GetProductType(unknown));
            Assert.False(USBLicense.IsSpecial(unknown));
            Assert.Equal(-1, USBLicense.GetSpecialChannel(unknown));
            Assert.Equal(203, USBLicense.GetFeatureFromChannel(72));
        }

        [Fact]
        public void ShortOrOddKeysAndChannelsGiveTheFallbacks()
        {
            Assert.Equal(-1, USBLicense.GetChannelNoCheck("ABC"));
            Assert.Equal(-1, USBLicense.GetChannelFromCdkey("ABC"));
            Assert.False(USBLicense.IsKeyValid("ABC"));
            // "zz" is not hex, so the model name falls back to SSM-RS00.
            Assert.Equal("SSM-RS00", USBLicense.GetModelName(ServerFolder.RefusedKey("zz", "enon")));
            // Channel 20 belongs to no model, so the name is empty and the feature is 0.
            Assert.Equal("", USBLicense.GetModelNameFromChannel(20));
            Assert.Equal(0, USBLicense.GetFeatureFromChannel(20));
            Assert.False(USBLicense.IsSpecial(""));
        }

        [Fact]
        public void CheckKeyRefusesExpiredUnknownAndMismatchedKeys()
        {
            Assert.False(KeyGeneration.checkKey(ServerFolder.RefusedKey("48", "enon"), 72));
            Assert.False(KeyGeneration.checkKey(ServerFolder.RefusedKey("10", "fxyz"), 16));
            Assert.False(KeyGeneration.checkKey(ServerFolder.RefusedKey("14", "fnon"), 20));
            // Dropping a character leaves 25, which fails checkKey's length test before any info
            // is read.
            Assert.False(KeyGeneration.checkKey(ServerFolder.RefusedKey("48", "enon").Substring(1), 72));
            Assert.False(KeyGeneration.checkKey("", 16));
            Assert.False(KeyGeneration.checkKey(null, 16));
        }

        [Fact]
        public void HexToDecReadsHexAndRefusesOtherText()
        {
            // 0x24 is 36 and 0x140 is 320.
            Assert.Equal(36, KeyGeneration.hexToDec("24"));
            Assert.Equal(320, KeyGeneration.hexToDec("140"));
            Assert.Equal(-1, KeyGeneration.hexToDec("zz"));
            Assert.Equal(-1, KeyGeneration.hexToDec(""));
        }

        [Fact]
        public void NumberKeysCarryTheHaspIdAndRefuseChangedText()
        {
            string key = NumKeyGeneration.GetKey("1111111111");

            Assert.Equal("1111111111", NumKeyGeneration.GetHsapID(key));
            Assert.True(NumKeyGeneration.IsNum(key));
            Assert.True(USBLicense.IsNum(key));
            // The key must contain an '8' for this change to alter it; the changed text no longer
            // passes as a number key.
            Assert.False(USBLicense.IsNum(key.Replace('8', '7')));
            Assert.False(NumKeyGeneration.IsNum(""));
            // A short ID comes back left-padded with zeros to ten digits.
            Assert.Equal("0000012345", NumKeyGeneration.GetHsapID(NumKeyGeneration.GetKey("12345")));
            Assert.Equal("cdefab", NumKeyGeneration.shuffle("abcdef", 2));
            // shuffle rotates left by the count, and a count past the length gives an empty
            // string.
            Assert.Equal("", NumKeyGeneration.shuffle("abc", 5));
        }
    }
}
