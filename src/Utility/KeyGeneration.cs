/*
 * Splits a 26-character licence key into a 22-character body and four info characters, and accepts
 * a key for a channel by its product type, its special code or its info code; hexToDec reads the
 * hex text used for channels.
 */
using System.Globalization;
using DllLicenseMan.LicenseInfo;

namespace DllLicenseMan.Utility
{
    /// <summary>
    /// A licence key has 26 characters. Its last four are its info: character 0 the product type
    /// (Infotype), characters 1 to 3 its code (InfoList).
    /// </summary>
    public class KeyGeneration
    {
        private const int KEYLENGTH = 26;
        private const int INFOLENGTH = 4;

        static public string GetInfo(string cdkey)
        {
            // Takes characters 22 to 25; a key shorter than 26 characters makes Substring throw,
            // so callers check the length first as checkKey does.
            return cdkey.Substring(KEYLENGTH - INFOLENGTH, INFOLENGTH);
        }

        static public string removeInfoKey(string cdkey)
        {
            return cdkey.Substring(0, KEYLENGTH - INFOLENGTH);
        }

        static public int hexToDec(string hex)
        {
            int value;
            // AllowHexSpecifier takes bare hex digits with no 0x prefix, so "140" gives 320; text
            // that is not hex, empty text and more than eight digits all give -1.
            if (int.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value))
                return value;
            return -1;
        }

        static public bool checkKey(string cdkey, int channel)
        {
            if (cdkey == null || cdkey.Length != KEYLENGTH) return false;

            string info = GetInfo(cdkey);
            string type = info.Substring(0, 1);
            if (type != Infotype.Full && type != Infotype.Additional && type != Infotype.FullnAdd) return false;

            if (USBLicense.IsSpecial(cdkey))
            {
                // S01 to S07 each allow only their own channel; any other special code gives -1.
                int specialChannel = USBLicense.GetSpecialChannel(cdkey);
                return specialChannel > 0 && channel == specialChannel;
            }

            // Characters 23 to 25 are the code; each accepted code allows any of the five normal
            // channels.
            switch (info.Substring(1))
            {
                case InfoList.none:
                case InfoList.FullnAdd:
                case InfoList.SNR:
                    return channel == NormalChannel.Normal_MS00 || channel == NormalChannel.Normal_MS10
                        || channel == NormalChannel.Normal_MS20 || channel == NormalChannel.Normal_MS30
                        || channel == NormalChannel.Normal_MS40;
                default:
                    return false;
            }
        }
    }
}
