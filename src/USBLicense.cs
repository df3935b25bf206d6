/*
 * Manages the program's license from three sources: a HASP USB dongle reached through the
 * Aladdin.HASP API, an encrypted key appended to a local file, and the "Model" value in the shared
 * INI configuration. Every member is static and shares one Hasp session, the Filename path, and
 * the timer and last-status fields, so initFilepath (or login) has to run before the file and
 * dongle-memory helpers give results. checkLicense tries the dongle features first, then a NUM
 * marker in dongle memory, then a special key in the file, and reports the outcome to
 * MstrSysManager as an EventObj. Set_LicenseCheckTimer repeats that check every five minutes. Keys
 * are handled as 26-character strings whose channel count and type are decoded through
 * KeyGeneration.
 */
namespace DllLicenseMan
{
    using Aladdin.HASP;
    using CommonLib;
    using CommonLib.Control;
    using DllLicenseMan.Utility;
    using DllMstrSysMan;
    using MSLib.MSInfo;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Management;
    using System.Net.NetworkInformation;
    using System.Text;
    using System.Timers;
    using System.Windows.Forms;
    using System.Xml;

    public class USBLicense
    {
        /// <summary>
        /// Path of the license file used by readFile(), readFile(int), clearFile and
        /// SetupLicenseFILE(string). Only the initFilepath methods set it; until then those calls
        /// fail inside their catch blocks and return "", false or nothing.
        /// </summary>
        private static string Filename { get; set; }
        /// <summary>
        /// The one shared dongle session. login() and login(int) replace it, SWLogout disposes it
        /// and sets it to null, and readMem, writeMem, MemSize and ClearUsb use it without checking
        /// it for null first.
        /// </summary>
        private static Hasp Hasp = null;
        /// <summary>
        /// Zero options, applied to haspFeature by login() before each new session.
        /// </summary>
        private static FeatureOptions haspOptions = 0;
        private static HaspFeature haspFeature = HaspFeature.ProgNumDefault;
        /// <summary>
        /// Drives the periodic checkLicense. Dispose_LicenseCheckTimer sets it to null, and
        /// Set_LicenseCheckTimer creates a new one when it finds null.
        /// </summary>
        private static System.Timers.Timer timerChecker = new System.Timers.Timer();
        private static bool bPrestatus = false;
        /// <summary>
        /// checkLicense sets this to -1 on entry and to 0 or 1 at the end of each branch. A value
        /// still at -1 means a check started but never reached its end; the timer handler logs that
        /// case.
        /// </summary>
        private static int preStatusCode = 0;
        /// <summary>
        /// Channel count carried by the last event that checkLicense sent.
        /// </summary>
        private static int nChannel = 0;
        /// <summary>
        /// Source of the last successful check. The fail branch does not reset it, so a fail event
        /// carries the type from the previous check (NONE_TYPE if there was none).
        /// </summary>
        private static LICENSE_TYPE licenseType = LICENSE_TYPE.NONE_TYPE;
        /// <summary>
        /// Size of one key record in the license file. readFile and clearFile step back through the
        /// file in records of this size, each followed by one gap byte.
        /// </summary>
        private const int DATALENGTH = 0x100;
        /// <summary>
        /// Size of the dongle memory record: 26 key characters followed by 3 setup-type characters.
        /// GetCdkeyFromUSB takes the first part and IsWrited and AskWriteMem take the second.
        /// </summary>
        private const int USBLENGTH = 0x1d;

        /// <summary>
        /// Opens a session with the default feature and the vendor code. If WMI lists no HASP hub,
        /// it returns false and leaves the current session untouched.
        /// </summary>
        public static bool login()
        {
            bool flag;

            if (isExistHaspUSB() == false) return false;

            // Ends and disposes any previous session before replacing it, and ignores errors from
            // doing so.
            if (Hasp != null)
            {
                try
                {
                    Hasp.Logout();
                    Hasp.Dispose();
                }
                catch
                {
                }

            }
            
            haspFeature.SetOptions(haspOptions, 0);
            Hasp = new Hasp(haspFeature);
            // Success is judged by IsLoggedIn afterwards, not by the returned status.
            HaspStatus status = Hasp.Login(LicenseInfo.VendorCode.CodeToString);
            if (Hasp.IsLoggedIn())
            {
                flag = true;
            }
            else
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Ends and disposes the current session and sets Hasp to null. Afterwards IsLoggedIn
        /// returns false, and the memory helpers throw into their catch paths until a login runs.
        /// Errors are only logged; if Dispose itself throws, Hasp keeps its old object.
        /// </summary>
        public static void SWLogout()
        {
            if (Hasp != null)
            {
                try
                {
                    NVRUtil.OutputDebugString((int)1, (object)null, "[DllLicenseMan.USBLicense] Current Login status check. IsLoggedIn = " + Convert.ToInt32(Hasp.IsLoggedIn()).ToString());

                    if (Hasp.IsLoggedIn())
                    {
                        HaspStatus status = Hasp.Logout();
                        if (HaspStatus.Ok != status)
                        {
                            NVRUtil.OutputDebugString((int)1, (object)null, "[DllLicenseMan.USBLicense] Fail to logout. Hasp ErrorCode = " + status);
                        }
                        else
                        {
                            NVRUtil.OutputDebugString((int)1, (object)null, "[DllLicenseMan.USBLicense] Log out successfully");
                        }
                    }

                    Hasp.Dispose();
                    Hasp = null;
                }
                catch (DllBrokenException exception)
                {
                    NVRUtil.OutputDebugString((int)1, (object)null, "[DllLicenseMan.USBLicense] Fail to logout. HASP Exception Code = " + exception.Message);
                }
                catch (Exception exception2)
                {
                    NVRUtil.OutputDebugString((int)1, (object)null, "[DllLicenseMan.USBLicense] Fail to logout. Exception Code = " + exception2.Message);
                }
            }
        }

        /// <summary>
        /// Probes whether the dongle holds one feature, using the SW vendor code, after closing any
        /// open session. On success it logs out again at once, so Hasp ends up null. On failure
        /// Hasp keeps the new session object, which is not logged in. The result is therefore a
        /// yes/no answer, not an open session.
        /// </summary>
        public static bool login(int featureNumber)
        {
            bool flag = false;

            SWLogout();


            try
            {
                // IsSL passes features 201 to 205 here, as produced by GetFeatureFromChannel.
                HaspFeature tempHaspFeture = HaspFeature.FromFeature(featureNumber);

                Hasp = new Hasp(tempHaspFeture);

                string strLog = string.Format("[DllLicenseMan.USBLicense] featureNumber = {0}, tempHaspFeture = {1}", featureNumber, tempHaspFeture.FeatureId);
                NVRUtil.OutputDebugString((int)1, (object)null, strLog);

                if (Hasp != null)
                {
                    HaspStatus status = Hasp.Login(LicenseInfo.SW_VendorCode.CodeToString);
                    if (HaspStatus.Ok != status)
                    {
                        NVRUtil.OutputDebugString((int)1, (object)null, "[DllLicenseMan.USBLicense] Fail to login. Hasp ErrorCode = " + status);
                    }
                    else
                    {
                        NVRUtil.OutputDebugString((int)1, (object)null, "[DllLicenseMan.USBLicense] login successfully.");
                        SWLogout();

                        flag = true;
                    }
                }
            }catch (DllBrokenException exception)
            {
                NVRUtil.OutputDebugString((int)1, (object)null, "[DllLicenseMan.USBLicense] Fail to login. HASP Exception Code = " + exception.Message);
            }
            catch (Exception exception2)
            {
                NVRUtil.OutputDebugString((int)1, (object)null, "[DllLicenseMan.USBLicense] Fail to login. Exception Code = " + exception2.Message);
            }

            

            return flag;
        }

        public static bool IsLoggedIn()
        {
            if (Hasp != null) return Hasp.IsLoggedIn();
            else return false;
        }

        /// <summary>
        /// Logs out but keeps the Hasp object, so IsLoggedIn() returns false and a later
        /// IsLoggedIn()==false check triggers a new login.
        /// </summary>
        public static void logout()
        {
            if (Hasp == null) return;

            HaspStatus status = Hasp.Logout();
        }

        /// <summary>
        /// Logs out and disposes the session but leaves the disposed object in Hasp.
        /// </summary>
        public static void Dispose()
        {
            if (Hasp == null) return;

            HaspStatus status = Hasp.Logout();
            Hasp.Dispose();
        }

        /// <summary>
        /// Returns -1 for an empty key. Otherwise it strips the info part with
        /// KeyGeneration.removeInfoKey and joins the characters at positions 12 and 18 of the
        /// remainder into a two-character string, which KeyGeneration.hexToDec turns into the
        /// channel. A remainder shorter than 19 characters throws, and this method does not catch
        /// it.
        /// </summary>
        private static int GetChannel(string _cdkey)
        {
            if (_cdkey.Length == 0)
                return -1;

            string cdkey = KeyGeneration.removeInfoKey(_cdkey);

            string strTemp = cdkey[12].ToString() + cdkey[18].ToString();
            return KeyGeneration.hexToDec(strTemp);
        }

        private static string GetCdkeyFromUSB()
        {
            try
            {
                // readMem returns "" when it fails. Substring then throws and this method returns
                // "", which GetChannel maps to -1.
                return readMem(0, 0x1d, true).Substring(0, 0x1a);

            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Returns "" when there is no session. If a session exists but is logged out, it logs in
        /// again with the default feature. It then reads the haspid element from the KeyInfo
        /// session XML. Any failure, including a missing node, logs a message, calls login() so the
        /// next call can succeed, and returns "".
        /// </summary>
        public static string GetHASPID()
        {
            try
            {
                if (Hasp == null ) return "";
                if (Hasp != null && Hasp.IsLoggedIn() == false) if (login() == false) return "";

                string sessionInfo = null;
                Hasp.GetSessionInfo(Hasp.KeyInfo, ref sessionInfo);
                XmlDocument xDoc = new XmlDocument();
                xDoc.LoadXml(sessionInfo);
                XmlNode xNode = xDoc.DocumentElement.SelectSingleNode("/hasp_info/keyspec/hasp/haspid");

                return xNode.InnerText;
            }
            catch
            {
                NVRUtil.OutputDebugString((int)1, "USBLicense.GetHASPID", "Fail to Get Hasp ID. Do [login()] for next try");
                login();
                return "";
            }
        }

        /// <summary>
        /// Uses the first character of the KeyGeneration.GetInfo result. Only "f", "r", "a" and "e"
        /// are passed through; any other character gives the default "e". An empty info string
        /// throws here and is not caught.
        /// </summary>
        public static string GetProductType(string cdkey)
        {
            string type = "e";
            string temp = KeyGeneration.GetInfo(cdkey)[0].ToString();

            switch (temp)
            {
                case "f":
                    type = "f";
                    break;

                case "r":
                    type = "r";
                    break;

                case "a":
                    type = "a";
                    break;

                case "e":
                    type = "e";
                    break;

                default:
                    break;
            }

            return type;
        }


        /// <summary>
        /// Reads and decrypts the last record in the license file. Anything shorter than 26
        /// characters, including "" from a failed read, gives "". Longer text is cut to 26
        /// characters.
        /// </summary>
        public static string GetCdkeyFromFile()
        {
            string _cdkey = readFile();

           
            if (_cdkey.Length < 26)
                return "";
            else
                return _cdkey.Substring(0, 26);
        }

        public static void clearFile()
        {
            clearFile(1);
        }
        /// <summary>
        /// Truncates the file by Depth records of DATALENGTH bytes plus one gap byte each. For
        /// example, Depth 1 on a 600-byte file gives 600 - 256 - 1 = 343 bytes. All errors are
        /// ignored, including a missing file or a null Filename.
        /// </summary>
        public static void clearFile(int Depth)
        {
            try
            {
                using (FileStream fs = new FileStream(Filename, FileMode.Open, FileAccess.ReadWrite))
                {

                    int datalength = DATALENGTH;
                    fs.SetLength((fs.Length + (Int64)((Int64)(-datalength * Depth) - Depth)));
                }

            }
            catch
            {
            }
            
        }
        /// <summary>
        /// Reads the record Depth places from the end of the file. The offset is -(256*Depth) -
        /// (Depth-1): Depth 1 gives -256, the last 256 bytes; Depth 2 gives -513, which skips the
        /// last record and its gap byte. Bytes the read does not fill stay zero.
        /// </summary>
        public static string readFile(int Depth)
        {
            string str;
            byte[] bytes = new byte[DATALENGTH];
            try
            {
                using (FileStream stream = new FileStream(Filename, FileMode.Open, FileAccess.Read))
                {
                    int datalength = DATALENGTH;
                    stream.Seek((long)((Int64)(-datalength * Depth) - (Depth - 1)), SeekOrigin.End);
                    stream.Read(bytes, 0, datalength);
                }

                str = Encoding.UTF8.GetString(bytes);
                // Decrypts twice because SetupLicenseFILE encrypts twice. Any failure returns "".
                str = Encrypt.DecryptString(str);
                str = Encrypt.DecryptString(str);
                return str;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Same as readFile(int), but reads from the given path and does not touch Filename.
        /// </summary>
        public static string readFile(int Depth, string filePath)
        {
            string str;
            byte[] bytes = new byte[DATALENGTH];
            try
            {
                using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    int datalength = DATALENGTH;
                    stream.Seek((long)((Int64)(-datalength * Depth) - (Depth - 1)), SeekOrigin.End);
                    stream.Read(bytes, 0, datalength);
                }

                str = Encoding.UTF8.GetString(bytes);
                str = Encrypt.DecryptString(str);
                str = Encrypt.DecryptString(str);
                return str;
            }
            catch
            {
                return "";
            }
        }

        public static string readFile()
        {
            return readFile(1);
        }



        /// <summary>
        /// Reads length bytes from the given offset of dongle file 65520 into a buffer and, when
        /// decrypt is set, decrypts them in place with the dongle. The bytes become a string
        /// through the system ANSI code page.
        /// </summary>
        public static string readMem(int offset = 0, int length = 29, bool decrypt = true)
        {
            try
            {
                byte[] Data = new byte[length];
                HaspFile haspFile = Hasp.GetFile((HaspFileId)65520);
                HaspStatus lastError = haspFile.Read(Data, offset, Data.Length);


                if (decrypt == true) lastError = Hasp.Decrypt(Data);

                return Encoding.Default.GetString(Data);

            }
            catch
            {
                NVRUtil.OutputDebugString((int)1, "USBLicense.readMem", "Fail to Read Hasp Memory. Do [login()] for next try");
                login();
                return "";
            }
        }

        /// <summary>
        /// Unlike readMem, this has no catch block: it throws if there is no session.
        /// </summary>
        public static int MemSize()
        {
            int nSize = 0;
            HaspFile haspFile = Hasp.GetFile((HaspFileId)65520);
            haspFile.FileSize(ref nSize);

            return nSize;
        }

        /// <summary>
        /// Converts data to ANSI bytes, encrypts them in place with the dongle when asked, and
        /// writes them at offset 0. It returns true only when the write status is Ok. An exception
        /// calls login() and returns false.
        /// </summary>
        public static bool writeMem(string data, bool encrypt = true)
        {
            try
            {
                byte[] Data = Encoding.Default.GetBytes(data);
                HaspFile haspFile = Hasp.GetFile((HaspFileId)65520);
                if (encrypt == true) Hasp.Encrypt(Data);

                HaspStatus lastError = haspFile.Write(Data, 0, Data.Length);

                return (lastError == HaspStatus.Ok) ? true : false;
            }
            catch
            {
                NVRUtil.OutputDebugString((int)1, "USBLicense.readMem", "Fail to Write Hasp Memory. Do [login()] for next try");
                login();
                return false;
            }
        }

        /// <summary>
        /// Looks at characters 26 to 28 of the decrypted memory. If they hold the USB setup type,
        /// it returns the user's OK/Cancel answer and does not write anything. Otherwise it writes
        /// data. Memory shorter than 29 characters throws inside and returns false.
        /// </summary>
        private static bool AskWriteMem(string data,bool askYesNo)
        {
            try
            {
                string str = readMem(0, 0x1d, true).Substring(0x1a, 3);
                if (str == LicenseInfo.SetupType.USB.ToString())
                {
                    return messageBox("The dongle key is already activated. If you want to proceed, Click OK.", true);
                }
                return writeMem(data, true);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// With useAskOkCancel set, it shows an OK/Cancel box on the default desktop and returns
        /// false only for Cancel. Without it, it shows a plain box and returns true.
        /// </summary>
        private static bool messageBox(string message, bool useAskOkCancel)
        {
            if (useAskOkCancel)
            {
                if (DialogResult.Cancel == MessageBox.Show(message, "Recording Server", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly))
                {
                    return false;
                }
                return true;
            }
            MessageBox.Show(message);
            return true;
        }

        /// <summary>
        /// Returns the InstallDate of the Win32_OperatingSystem instance (the last one if WMI gives
        /// several), or "" on any failure.
        /// </summary>
        public static string GetPcID()
        {
            string strRet = "";
            
            try
            {
                ManagementClass osClass = new ManagementClass("Win32_OperatingSystem");
                ManagementObjectCollection objCol = osClass.GetInstances();

                foreach (ManagementObject mo in objCol)
                {
                    strRet = mo["InstallDate"].ToString();
                }
            }
            catch { }

            return strRet;
        }



        /// <summary>
        /// Runs one check synchronously before starting the five-minute timer. The return value is
        /// false whatever the check finds.
        /// </summary>
        public static bool NET_iwareStart()
        {
            checkLicense();
            Set_LicenseCheckTimer();

            return false;
        }


        public static bool NET_iwareEnd()
        {
            Dispose_LicenseCheckTimer();

            return true;
        }

        /// <summary>
        /// Each call adds another Elapsed handler, so call it only once per
        /// Dispose_LicenseCheckTimer; otherwise each tick runs checkLicense once per handler.
        /// Elapsed fires on a thread-pool thread, so checks share the static Hasp session with
        /// callers on other threads.
        /// </summary>
        public static void Set_LicenseCheckTimer()
        {
            if (timerChecker == null) 
                timerChecker = new System.Timers.Timer();

            timerChecker.BeginInit();
            timerChecker.Interval = 300000; //5min
            timerChecker.Elapsed += new ElapsedEventHandler(waitTimerCheck_Elapsed);
            timerChecker.EndInit();

            timerChecker.Enabled = true;

            
        }

        /// <summary>
        /// Stops and disposes the timer and sets the field to null, so the next
        /// Set_LicenseCheckTimer builds a fresh timer.
        /// </summary>
        public static void Dispose_LicenseCheckTimer()
        {
            if (timerChecker != null)
            {
                timerChecker.Enabled = false;
                timerChecker.Dispose();
                timerChecker = null;
            }
        }

        /// <summary>
        /// Sets the license file path and then opens a dongle session; the login result is
        /// discarded.
        /// </summary>
        public static void initFilepath(string FilePath)
        {
            Filename = FilePath;
            login();
        }
        public static void initFilepath()
        {
            Filename = MSInfoManager.Path + "Bin\\Service\\promotion.info";
            login();

        }
        public static void initFilepathWithoutLogin()
        {
            Filename = MSInfoManager.Path + "Bin\\Service\\promotion.info";

        }


        /// <summary>
        /// Logs in again only when a session exists but is logged out. With Hasp null, readMem
        /// fails and the result is -1. The channel decoded from the key is returned only if
        /// KeyGeneration.checkKey accepts the key for that channel; otherwise -1.
        /// </summary>
        public static int GetChannelFromUSB()
        {
            if (Hasp != null && Hasp.IsLoggedIn() == false)  login();
            string _cdkey = GetCdkeyFromUSB();
            int channel = GetChannel(_cdkey);
            if (KeyGeneration.checkKey(_cdkey, channel))
                return channel;
            else
                return -1;

        }

        public static int GetChannelFromFile()
        {
            string _cdkey = GetCdkeyFromFile();
            int channel = GetChannel(_cdkey);
            if (KeyGeneration.checkKey(_cdkey, channel))
                return channel;
            else
                return -1;
        }

        /// <summary>
        /// Keys shorter than 26 characters give -1. Longer input, such as the 29-character memory
        /// record, is cut to the 26 key characters before decoding and checking.
        /// </summary>
        public static int GetChannelFromCdkey(string _cdkey)
        {
            if (_cdkey.Length < 26) return -1;

            string cdkey = _cdkey.Substring(0, 26);

            int channel = GetChannel(cdkey);
            return KeyGeneration.checkKey(cdkey, channel) == true ? channel : -1;
        }

		/// <summary>
		/// Decodes the channel without checkKey. GetModelName uses it.
		/// </summary>
		public static int GetChannelNoCheck(string _cdkey)
		{
			if ( _cdkey.Length < 26) 
				return -1;

			string cdkey = _cdkey.Substring(0, 26);
			
			return GetChannel(cdkey);
		}

        /// <summary>
        /// Maps the configured model name to a channel count: MS40 to 320, MS30 to 128, MS20 to 72,
        /// MS10 to 36 and MS00 to 16. Any other name gives -1. GetModelNameFromChannel is the
        /// reverse.
        /// </summary>
        public static int GetChannelFromConfig()
        {
            string strModel = MSInfoManager.IniReadValue(MSInfoManager.CommonSession, "Model");
            if (strModel == LicenseInfo.ModelName.Normal_MS40) return 320;
            if (strModel == LicenseInfo.ModelName.Normal_MS30) return 128;
            if (strModel == LicenseInfo.ModelName.Normal_MS20) return 72;
            if (strModel == LicenseInfo.ModelName.Normal_MS10) return 36;
            if (strModel == LicenseInfo.ModelName.Normal_MS00) return 16;
            return -1;
        }

        /// <summary>
        /// Maps a channel count to its dongle feature id, from 320 to 205 down to 16 to 201.
        /// Unknown counts give 0, which IsSL(int, ref int) treats as "no feature".
        /// </summary>
        public static int GetFeatureFromChannel(int channel)
        {
            int feature = 0;

            switch (channel)
            {
                case 320:
                    feature = 205;
                    break;
                case 128:
                    feature = 204;
                    break;
                case 72:
                    feature = 203;
                    break;
                case 36:
                    feature = 202;
                    break;
                case 16:
                    feature = 201;
                    break;
                default:
                    break;
            }

            return feature;
        }

        /// <summary>
        /// Characters 2 and 3 of the KeyGeneration.GetInfo result select one of seven special
        /// channel constants, for example "03" gives Special03. Anything else gives -1, and an info
        /// string shorter than 4 characters throws.
        /// </summary>
        public static int GetSpecialChannel(string _cdkey)
        {
            string cdkey = KeyGeneration.GetInfo(_cdkey);
            string special = cdkey.Substring(2, 2);

            switch (special)
            {
                case "01":
                    return LicenseInfo.SpecialChannel.Special01;
                case "02":
                    return LicenseInfo.SpecialChannel.Special02;
                case "03":
                    return LicenseInfo.SpecialChannel.Special03;
                case "04":
                    return LicenseInfo.SpecialChannel.Special04;
                case "05":
                    return LicenseInfo.SpecialChannel.Special05;
                case "06":
                    return LicenseInfo.SpecialChannel.Special06;
                case "07":
                    return LicenseInfo.SpecialChannel.Special07;
                default:
                    break;
            }

            return -1;
        }


        /// <summary>
        /// The branches are tried in this order: dongle feature, NUM marker in dongle memory,
        /// special key in the file, then failure. Every branch returns true, so the caller learns
        /// the validity only through the event and bPrestatus/preStatusCode.
        /// </summary>
        public static bool checkLicense()
        {
            int channel = 0;
            int cfgChannel = GetChannelFromConfig();

            preStatusCode = -1;

            NVRUtil.OutputDebugString((int)1, null, "###### checkLicense - init #####");

            if (IsSL(ref channel)) // Hasp USB
            {
                NVRUtil.OutputDebugString((int)1, null, "###### checkLicense - SW #####");
                licenseType = LICENSE_TYPE.SW;
                EVENT_TYPE eventType = EVENT_TYPE.HASP_LICENSE_CHECK_LICENSE_INVALID;

                // When the dongle's channel differs from the configured model, the event is sent
                // as invalid and the model for the dongle's channel is written to the INI. The
                // next check then reads that model back as cfgChannel.
                if (channel == cfgChannel)
                {
                    eventType = EVENT_TYPE.HASP_LICENSE_CHECK_LICENSE_VALID;
                }
                else
                {
                    eventType = EVENT_TYPE.HASP_LICENSE_CHECK_LICENSE_INVALID;
                    string strModelName = GetModelNameFromChannel(channel);
                    MSInfoManager.IniWriteValue(MSInfoManager.CommonSession, "Model", strModelName);
                }

                using (EventObj eventObj = new EventObj())
                {
                    nChannel = channel;

                    eventObj.m_nParam = nChannel;
                    eventObj.m_nParam2 = (int)licenseType;
                    eventObj.m_nCommand = eventType;
                    MstrSysManager.GetInstance().OnEvent(eventObj);

                    // The status is read back from m_nCommand after OnEvent, so whatever the
                    // handler leaves there decides the stored status.
                    bPrestatus = ((eventObj.m_nCommand == EVENT_TYPE.HASP_LICENSE_CHECK_LICENSE_VALID) ? true : false);
                    preStatusCode = Convert.ToInt32(bPrestatus);
                }
                return true;

            } 
            else if (IsNum() && cfgChannel == NumKeyGeneration.GetChannel()) // Num Key
            {
                NVRUtil.OutputDebugString((int)1, null, "###### checkLicense - HW Dongle Key #####");
                licenseType = LICENSE_TYPE.KEY;

                using (EventObj eventObj = new EventObj())
                {
                    nChannel = NumKeyGeneration.GetChannel();

                    eventObj.m_nParam = nChannel;
                    eventObj.m_nParam2 = (int)licenseType;
                    eventObj.m_nCommand = EVENT_TYPE.HASP_LICENSE_CHECK_LICENSE_VALID;
                    MstrSysManager.GetInstance().OnEvent(eventObj);

                    bPrestatus = ((eventObj.m_nCommand == EVENT_TYPE.HASP_LICENSE_CHECK_LICENSE_VALID) ? true : false);
                    preStatusCode = Convert.ToInt32(bPrestatus);
                }
                return true;

            }
            else if (IsSpecialFromFile() && (cfgChannel == 16 || cfgChannel == (-1) )) // Special
            {
                NVRUtil.OutputDebugString((int)1, null, "###### checkLicense - Special Key #####");
                licenseType = LICENSE_TYPE.SPECIAL;
                if (cfgChannel == (-1) )
                {
                    string strModelName = GetModelNameFromChannel(LicenseInfo.SpecialChannel.Special03);
                    MSInfoManager.IniWriteValue(MSInfoManager.CommonSession, "Model", strModelName);
                }

                using (EventObj eventObj = new EventObj())
                {
                    nChannel = LicenseInfo.SpecialChannel.Special03;
                    eventObj.m_nParam = nChannel;
                    eventObj.m_nParam2 = (int)licenseType;
                    eventObj.m_nCommand = EVENT_TYPE.HASP_LICENSE_CHECK_LICENSE_VALID;
                    MstrSysManager.GetInstance().OnEvent(eventObj);
                }
                // Unlike the other branches, the status here is set to valid whatever the event
                // handler did.
                bPrestatus = true;
                preStatusCode = Convert.ToInt32(bPrestatus);
                return true;
            }
            else
            {
                NVRUtil.OutputDebugString((int)1, null, "###### checkLicense - Fail #####");
                EVENT_TYPE eventType = EVENT_TYPE.HASP_LICENSE_CHECK_LICENSE_INVALID;

                using (EventObj eventObj = new EventObj())
                {
                    // The failure event reports the configured channel, or -1 when the model is
                    // unknown.
                    nChannel = cfgChannel;

                    eventObj.m_nParam = nChannel;
                    eventObj.m_nParam2 = (int)licenseType;
                    eventObj.m_nCommand = eventType;
                    MstrSysManager.GetInstance().OnEvent(eventObj);

                    bPrestatus = (eventObj.m_nCommand == EVENT_TYPE.HASP_LICENSE_CHECK_LICENSE_VALID);
                    preStatusCode = Convert.ToInt32(bPrestatus);
                }
                return true;
            }
            
        }


        private static void waitTimerCheck_Elapsed(object sender, ElapsedEventArgs e)
        {
            // A value still at -1 means the previous checkLicense never reached the end of a
            // branch.
            if (preStatusCode < 0)
                NVRUtil.OutputDebugString((int)1, null, "###### License Check Failed.#####");

            bool flagChecked = false;
            flagChecked = checkLicense();
            NVRUtil.OutputDebugString((int)1, null, "###### checkLicense return : " + flagChecked + " #####");

        }

        /// <summary>
        /// Looks for any Win32_USBHub whose Name contains "HASP Key". login() relies on this check
        /// before it touches the dongle.
        /// </summary>
        public static bool isExistHaspUSB()
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_USBHub");
            foreach (ManagementObject queryObj in searcher.Get())
            {
                if ( queryObj["Name"].ToString().Contains("HASP Key"))
                {
                    return true;
                }
            }

            return false;

        }


        /// <summary>
        /// An empty key gives false. Otherwise the key is special when character 1 of the GetInfo
        /// result is 'S'; GetSpecialChannel and GetModelName read the special number from
        /// characters 2 and 3.
        /// </summary>
        public static bool IsSpecial(string cdkey)
        {
            if (cdkey == "") { return false; }

            string strTemp = KeyGeneration.GetInfo(cdkey).Substring(1, 3);
            return (strTemp[0].Equals('S')) ? true : false;
        }
        public static bool IsSpecialFromFile()
        {
            try
            {
                string _cdkey = readFile(1);
                
                return IsSpecial(_cdkey);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Debug.WriteLine is compiled only into DEBUG builds, so release builds log nothing here.
        /// </summary>
        public static bool IsSpecialFromFile(string filePath)
        {
            try
            {
                Debug.WriteLine(string.Format("[{0}][Install] : {1}", DateTime.Now.ToString(), "IsSpecialFromFile() -- filePath : " + filePath));
                string _cdkey = readFile(1, filePath);
                 
                return IsSpecial(_cdkey);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Logs in with the default feature and reads 32 raw, undecrypted bytes. Fewer than 29
        /// bytes after the ANSI-to-UTF-8 round trip (for example "" from a failed read) gives
        /// false. Otherwise the last three UTF-8 bytes must spell "NUM".
        /// </summary>
        public static bool IsNum()
        {
            login();


            string _cdkey = readMem(0, 32, false);

            byte[] tempbytes = Encoding.UTF8.GetBytes(_cdkey);
            if (tempbytes.Length < 0x1d) return false;

            int nSubStrPos = tempbytes.Length - 3;
            string strTemp = Encoding.UTF8.GetString(tempbytes, nSubStrPos, tempbytes.Length - nSubStrPos);
            
            return strTemp == "NUM";
            
        }

        public static bool IsNum(string cdkey)
        {
            return NumKeyGeneration.IsNum(cdkey);
        }
        

        /// <summary>
        /// Probes features from the largest channel down (205 for 320 to 201 for 16), and the first
        /// one the dongle holds wins; a dongle holding both 205 and 201 reports 320. None found
        /// sets channelInfo to 0. Because login(int) logs out after success, no session stays open.
        /// </summary>
        public static bool IsSL(ref int channelInfo)
        {
            if ( login(205)==true) // M320 feature
            {
                channelInfo = 320;
                return true;
            }
            else if (login(204) == true) // M128 feature
            {
                channelInfo = 128;
                return true;
            }
            else if (login(203) == true) // M72 feature
            {
                channelInfo = 72;
                return true;
            }
            else if (login(202)==true) // M36 feature
            {
                channelInfo = 36;
                return true;
            }
            else if (login(201) == true) // M16 feature
            {
                channelInfo = 16;
                return true;
            }
            else
            {
                channelInfo = 0;
                return false;
            }

        }

		/// <summary>
        /// 채널 정보가 제품 정보의 채널과 일치 하는지 확인
		/// </summary>
		public static bool IsSL(int cfgChannel, ref int channelInfo)
		{
			bool ret = false;

            // Tries the configured channel's feature first, for example 72 to 203. An unknown
            // channel (feature 0) or a failed probe falls back to the full scan.
            int feature = GetFeatureFromChannel(cfgChannel);
			if ( feature > 0 && login(feature) == true )
			{
				channelInfo = cfgChannel;
                ret = true;
			}
			else
			{
                ret = IsSL(ref channelInfo);
            }

			return ret;
		}

        public static bool IsSLwithTargetFeature(int feature)
        {
            if (login(feature) == true)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Special keys map characters 2 and 3 of the info string ("01" to "07") to special model
        /// names. An unmatched number falls through to the final "". Normal keys use the unchecked
        /// channel, and any channel other than 320, 128, 72 or 36, including -1, gives Normal_MS00.
        /// Exceptions give "".
        /// </summary>
        public static string GetModelName(string cdkey)
        {
            try
            {
                if (IsSpecial(cdkey))
                {
                    string special = KeyGeneration.GetInfo(cdkey).Substring(2, 2);

                    switch (special)
                    {
                        case "01":
                            return LicenseInfo.ModelName.Special01;
                        case "02":
                            return LicenseInfo.ModelName.Special02;
                        case "03":
                            return LicenseInfo.ModelName.Special03;
                        case "04":
                            return LicenseInfo.ModelName.Special04;
                        case "05":
                            return LicenseInfo.ModelName.Special05;
                        case "06":
                            return LicenseInfo.ModelName.Special06;
                        case "07":
                            return LicenseInfo.ModelName.Special07;
                        default:
                            break;
                    }

                }
                else
                {
                    int channel = GetChannelNoCheck(cdkey);
                    if (channel == 320) return LicenseInfo.ModelName.Normal_MS40;
                    if (channel == 128) return LicenseInfo.ModelName.Normal_MS30;
                    if (channel == 72) return LicenseInfo.ModelName.Normal_MS20;
                    if (channel == 36) return LicenseInfo.ModelName.Normal_MS10;

                    return LicenseInfo.ModelName.Normal_MS00;
                }
            }
            catch
            {
                return "";
            }

            return "";
        }

        /// <summary>
        /// Covers the five normal channel counts only; anything else gives "".
        /// </summary>
        public static string GetModelNameFromChannel(int channel)
        {
            
            switch (channel)
            {
                case 320:
                    return LicenseInfo.ModelName.Normal_MS40;
                case 128:
                    return LicenseInfo.ModelName.Normal_MS30;
                case 72:
                    return LicenseInfo.ModelName.Normal_MS20;
                case 36:
                    return LicenseInfo.ModelName.Normal_MS10;
                case 16:
                    return LicenseInfo.ModelName.Normal_MS00;
                default:
                    break;
            }

            return "";
        }

        
        

        /// <summary>
        /// Returns whether a new key may be written to the dongle. Memory shorter than 29
        /// characters, including "" from a failed read, gives true. A USB setup-type suffix at
        /// characters 26 to 28 makes the result depend on the user's OK/Cancel answer.
        /// </summary>
        public static bool IsWrited()
        {            
            string _cdkey = readMem(0, 0x1d, true);


            if (_cdkey.Length < 0x1d)   return true;

            string str = _cdkey.Substring(0x1a, 3);
            if (str == LicenseInfo.SetupType.USB.ToString())
            {
                return messageBox("The dongle key is already activated. If you want to proceed, Click OK.", true);
            }
            return true;
        }

        /// <summary>
        /// Returns true whenever GetSessionInfo does not throw, whatever status it returns. It
        /// returns false when Hasp is null or the call raises.
        /// </summary>
        public static bool IsUsbValid()
        {
            try
            {
                string strTemp = "";
                HaspStatus hstStatus = Hasp.GetSessionInfo(Hasp.KeyInfo, ref strTemp);
                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// A key shorter than 26 characters throws in Substring and gives false. Otherwise it
        /// checks the key against the channel returned by GetChannelFromCdkey, which is -1 when
        /// that method's own check failed.
        /// </summary>
        public static bool IsKeyValid(string _cdkey)
        {
            try
            {
                string cdkey = _cdkey.Substring(0, 26);
                return KeyGeneration.checkKey(cdkey, GetChannelFromCdkey(cdkey));
            }
            catch
            {
                return false;
            }
        }

        
        /// <summary>
        /// Logs in with the default feature, fills the whole dongle file 65520 with 0xFF bytes (its
        /// size is queried first) and logs out. It returns true once the write call returns.
        /// </summary>
        public static bool ClearUsb()
        {
            int nSize = 0;
            if (login() == false)
            {
                NVRUtil.OutputDebugString((int)1, null, "메모리 클리어에서 로그인 실패\r\n");
                return false;
            }

            HaspFile haspFile = Hasp.GetFile((HaspFileId)65520);
            haspFile.FileSize(ref nSize);

            byte[] sendbytes = new byte[nSize];
            for (int i=0; i<nSize; i++)
            {
                sendbytes[i] = 0xff;
            }
            haspFile.Write(sendbytes, 0, nSize);
            logout();
            
            return true;
        }

        public static bool SetupLicenseUSB(string _cdkey)
        {
            try
            {
                // Logs in again only when a session exists but is logged out. With Hasp null,
                // writeMem fails, calls login() and returns false.
                if (Hasp != null && Hasp.IsLoggedIn() == false) if (login() == false)
                {
                    NVRUtil.OutputDebugString("SetupLicense : usb init failed");
                    return false;
                }

                string cdkey = _cdkey.Substring(0, 26);
                // The memory record is the 26 key characters followed by the USB setup-type name,
                // which IsWrited and AskWriteMem read back at characters 26 to 28.
                if (writeMem(cdkey + LicenseInfo.SetupType.USB.ToString(), true) == false)
                {
                    NVRUtil.OutputDebugString("SetupLicense - write failed");
                    return false;
                }

                logout();
            }
            catch
            {
                NVRUtil.OutputDebugString("SetupLicense - program init failed");
                return false;
            }

            return true;

        }


        /// <summary>
        /// A key shorter than 26 characters throws from Substring before the try, so the caller
        /// sees that exception.
        /// </summary>
        public static bool SetupLicenseFILE(string _cdkey, string filePath)
        {
            string cdkey = _cdkey.Substring(0, 26);

            try
            {
                // Encrypts twice to match the double decryption in readFile.
                cdkey = Encrypt.EncryptString(cdkey);
                cdkey = Encrypt.EncryptString(cdkey);
                using (FileStream fs = new FileStream(filePath, FileMode.Append))
                {
                    // FileMode.Append opens or creates the file at its end. Seeking one byte past
                    // the end makes the write leave a zero gap byte before the record, which is
                    // the extra byte readFile and clearFile step over.
                    fs.Seek(1, SeekOrigin.End);
                    fs.Write(Encoding.UTF8.GetBytes(cdkey), 0, Encoding.UTF8.GetByteCount(cdkey));
                }
            }
            catch
            {
                NVRUtil.OutputDebugString("SetupLicense - program init failed");
                return false;
            }

            return true;
            
        }

        public static bool SetupLicenseFILE(string _cdkey)
        {
            return SetupLicenseFILE(_cdkey, Filename);
        }


        /// <summary>
        /// Writes the key to the dongle first. The file is appended only after that write succeeds
        /// and the session is logged out, so a failed file write still leaves the key in dongle
        /// memory.
        /// </summary>
        public static bool SetupLicense(string _cdkey, string filePath)
        {
            if (Hasp != null && Hasp.IsLoggedIn() == false) if (login() == false)
            {
                NVRUtil.OutputDebugString("SetupLicense - usb init failed");
                return false;
            }

            string cdkey ;
            try
            {
                cdkey = _cdkey.Substring(0, 26);
            }
            catch
            {
                return false;
            }

            if (writeMem(cdkey + LicenseInfo.SetupType.USB.ToString(), true) == false)
            {
                NVRUtil.OutputDebugString("SetupLicense - write failed");
                return false;
            }
            else
            {
                logout();

                try
                {
                    cdkey = Encrypt.EncryptString(cdkey);
                    cdkey = Encrypt.EncryptString(cdkey);
                    using (FileStream fs = new FileStream(filePath, FileMode.Append))
                    {
                        fs.Seek(1, SeekOrigin.End);
                        fs.Write(Encoding.UTF8.GetBytes(cdkey), 0, Encoding.UTF8.GetByteCount(cdkey));
                    }
                }
				catch
				{
					NVRUtil.OutputDebugString("SetupLicense - program init failed");
					return false;
				}

				return true;
			}

		}

        /// <summary>
        /// Builds 26 '0' characters followed by "NUM" and the channel padded to three digits;
        /// channel 72 gives "...000NUM072", and channels of 1000 or more give four digits. The key
        /// is not written or returned, and the method returns false.
        /// </summary>
        public static bool SetupNumLicenseKey(int channel)
        {
            
            IPGlobalProperties computerProperties = IPGlobalProperties.GetIPGlobalProperties();
            string key ;

            key = "".PadRight(26,'0');
            key = String.Format("{0}NUM{1}", key, channel.ToString().PadLeft(3, '0'));
            return false;
        }

    }
}
