/*
 * Builds numeric license keys from a dongle ID and reads a channel count from dongle memory.
 * GetKey frames the 10-character ID as "88" + ID + "09" + ID + "08", which is 26 characters, then
 * rotates the string left by each digit of strBasicKey in turn. GetHsapID and IsNum undo this by
 * rotating right, by length minus digit, through the digits in reverse order. GetHsapID then
 * extracts the ID, and IsNum checks the three markers.
 */
using System;
using System.Collections.Generic;

namespace DllLicenseMan.Utility
{
    public class NumKeyGeneration
    {
        private static string strBasicKey = "46537271657212";
        private static string numCheck1 = "88";
        private static string numCheck2 = "09";
        private static string numCheck3 = "08";

        /// <summary>
        /// Returns 0 on any failure, whether in login, the read, short text or non-numeric text.
        /// </summary>
        static public int GetChannel()
        {
            int iRetVal = 0;

            try
            {
                if (!USBLicense.IsLoggedIn()) USBLicense.login();
                // Takes the text of readMem's result from index 32 onward and parses it as an
                // integer.
                string channelKey = USBLicense.readMem(0, 35, false).Substring(32);
                iRetVal = Convert.ToInt32(channelKey);
                
            }
            catch
            {
                iRetVal = 0;
            }


            return iRetVal;
        }

        static public string GetKey()
        {
            // Logs in first if needed. Exceptions here are not caught and reach the caller.
            if (!USBLicense.IsLoggedIn()) USBLicense.login();
            string hashID = USBLicense.GetHASPID();
            string key = GetKey(hashID);

            return key;
        }

        static public string GetKey(string haspID)
        {
            // Short IDs are padded on the left with zeros, so "12345" becomes "0000012345". Longer
            // IDs are cut to their first 10 characters.
            if (haspID.Length < 10)
            {
                haspID = haspID.PadLeft(10, '0');
            }
            haspID = haspID.Substring(0, 10);
            string baseKey;

            baseKey = numCheck1 + haspID + numCheck2 + haspID + numCheck3;
            // Rotations compose, so the net effect is one left rotation by the digit sum, 58. For
            // a 26-character key that is 58 mod 26, which is 6 places.
            for (int i = 0; i < strBasicKey.Length; i++)
            {
                baseKey = shuffle(baseKey, Convert.ToInt32(strBasicKey[i].ToString()));
            }

            return baseKey;
        }

        static public string GetHsapID(string key)
        {
            string baseKey = key;
            int totalLen = baseKey.Length;
            for (int i = strBasicKey.Length - 1; i >= 0; i--)
            {
                // Rotating left by length minus d undoes a left rotation by d. For example,
                // shuffle("CDEAB", 3) gives "ABCDE".
                baseKey = shuffle(baseKey, totalLen - Convert.ToInt32(strBasicKey[i].ToString()));
            }

            // Skips the two-character leading marker and keeps the 10 ID characters. A key that
            // unrotates to fewer than 12 characters throws here.
            baseKey = baseKey.Substring(2, 10);

            return baseKey;
        }


        /// <summary>
        /// Rotates left by value places: shuffle("ABCDE", 2) gives "CDE" + "AB", which is "CDEAB".
        /// A value that is negative or longer than the string throws, which is caught and returns
        /// an empty string.
        /// </summary>
        static public string shuffle(string key, int value)
        {
            string firstStr;
            string lastStr;
            string str;
            try
            {
                firstStr = key.Substring(value);
                lastStr = key.Remove(value);
                str = firstStr + lastStr;
            }
            catch
            {
                str = "";
            }

            return str;
        }
        static public bool IsNum(string key)
        {
            string baseKey;
            int totalLen;
            try
            {
                baseKey = key;
                totalLen = baseKey.Length;
                for (int i = strBasicKey.Length - 1; i >= 0; i--)
                {
                    baseKey = shuffle(baseKey, totalLen - Convert.ToInt32(strBasicKey[i].ToString()));
                }

                // For a 26-character key, totalLen / 2 - 1 is 12, so characters 12 and 13 must be
                // the middle "09" marker. The string must also start with "88" and end with "08".
                if (baseKey.StartsWith(numCheck1) && baseKey.EndsWith(numCheck3) && baseKey.Substring(totalLen / 2 - 1, 2).Equals(numCheck2))
                {
                    return true;
                }
                return false;

            }
            catch
            {
                // Any exception, such as Substring on a string emptied by a failed rotation,
                // counts as not a valid key.
                return false;
            }

        }
    }

}
