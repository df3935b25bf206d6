// Stand-in for Aladdin.HASP, the HASP dongle's .NET API and its licence service (a device and a
// licence server, so not rebuilt): no key is ever attached, every login is refused and every
// other call answers that no session is open, touching no buffer. Nothing makes it accept a login.
using System;

namespace Aladdin.HASP
{
    public enum HaspStatus
    {
        Ok = 0,
        KeyNotFound,
        NotLoggedIn,
    }

    [Flags]
    public enum FeatureOptions
    {
        Default = 0,
    }

    /// <summary>The id of a file in the dongle's memory.</summary>
    public enum HaspFileId
    {
    }

    public class DllBrokenException : Exception
    {
    }

    public class HaspFeature
    {
        private HaspFeature(int featureId)
        {
            FeatureId = featureId;
        }

        public int FeatureId { get; private set; }

        public static HaspFeature ProgNumDefault
        {
            get { return new HaspFeature(0); }
        }

        public static HaspFeature FromFeature(int featureId)
        {
            return new HaspFeature(featureId);
        }

        public void SetOptions(FeatureOptions add, FeatureOptions remove)
        {
        }
    }

    public class HaspFile
    {
        public HaspStatus Read(byte[] buffer, int offset, int length)
        {
            return HaspStatus.NotLoggedIn;
        }

        public HaspStatus Write(byte[] buffer, int offset, int length)
        {
            return HaspStatus.NotLoggedIn;
        }

        public HaspStatus FileSize(ref int size)
        {
            return HaspStatus.NotLoggedIn;
        }
    }

    public class Hasp : IDisposable
    {
        public const string KeyInfo = "keyinfo";

        public Hasp(HaspFeature feature)
        {
        }

        public HaspStatus Login(string vendorCode)
        {
            return HaspStatus.KeyNotFound;
        }

        public bool IsLoggedIn()
        {
            return false;
        }

        public HaspStatus Logout()
        {
            return HaspStatus.NotLoggedIn;
        }

        public HaspStatus GetSessionInfo(string format, ref string info)
        {
            return HaspStatus.NotLoggedIn;
        }

        public HaspFile GetFile(HaspFileId fileId)
        {
            return new HaspFile();
        }

        public HaspStatus Encrypt(byte[] data)
        {
            return HaspStatus.NotLoggedIn;
        }

        public HaspStatus Decrypt(byte[] data)
        {
            return HaspStatus.NotLoggedIn;
        }

        public void Dispose()
        {
        }
    }
}
