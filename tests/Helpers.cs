using System;
using System.IO;
using MSLib.MSInfo;

namespace DllLicenseMan.Tests
{
    /// <summary>Gives each test a fresh install folder as MSInfoManager.Path.</summary>
    public abstract class ServerFolder : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        protected ServerFolder()
        {
            Directory.CreateDirectory(Folder);
            MSInfoManager.Path = Folder;
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// A well-formed 26-character key that the key rules refuse: its two channel characters
        /// (12 and 18) and its four info characters are given; the info must not be a valid
        /// type and code for that channel.
        /// </summary>
        public static string RefusedKey(string channelHex, string info)
        {
            char[] body = "ABCDEFGHIJKLMNOPQRSTUV".ToCharArray();
            body[12] = channelHex[0];
            body[18] = channelHex[1];
            return new string(body) + info;
        }
    }
}
