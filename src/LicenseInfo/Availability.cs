/*
 * Holds a dongle's license availability as plain public fields: a count per MS00–MS40 model, an
 * extra count per model, a channel maximum, remote text, a registered feature number, a serial and
 * a setup type. All start at zero or empty until a caller assigns them.
 */
using DllLicenseMan.Utility;

namespace DllLicenseMan.LicenseInfo
{
    class Availability
    {
        public int Availability_MS00 = 0;
        public int Availability_MS10 = 0;
        public int Availability_MS20 = 0;
        public int Availability_MS30 = 0;
        public int Availability_MS40 = 0;
        public int Availability_Extra_MS00 = 0;
        public int Availability_Extra_MS10 = 0;
        public int Availability_Extra_MS20 = 0;
        public int Availability_Extra_MS30 = 0;
        public int Availability_Extra_MS40 = 0;
        public int ChannelMax = 0;
        public string Availability_Remote = "";
        public int RegistFeatureNumber = 0;
        public string DongleSN = "";
        /// <summary>
        /// Until assigned this is TRI, the first SetupType member and so the enum's default.
        /// </summary>
        public SetupType DongleSetup;
        public Availability()
        {

        }
    }
}
