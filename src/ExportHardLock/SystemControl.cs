/*
 * Dispatches a client's request by its command to the licence code and returns SUCCESS or FAIL;
 * only the HASP ID request writes a result string, into m_strResult.
 */
using CommonLib.BaseObject;
using CommonLib.Result;

namespace DllLicenseMan.ExportHardLock
{
    /// <summary>
    /// Answers a client's request to the licence manager by its command.
    /// </summary>
    public class SystemControl
    {
        public RESULT_TYPE Request(ref RequestObj reqObj)
        {
            switch (reqObj.m_nCommand)
            {
                case REQUEST_TYPE.HASP_LICENSE_CHECK_LICENSE:
                    return USBLicense.checkLicense() ? RESULT_TYPE.SUCCESS : RESULT_TYPE.FAIL;

                case REQUEST_TYPE.HASP_LICENSE_GET_HASP_ID:
                    reqObj.m_strResult = USBLicense.GetHASPID();
                    // An empty ID, as the tests get without a dongle, is still stored but reported
                    // as FAIL; unknown commands leave m_strResult untouched.
                    return reqObj.m_strResult == "" ? RESULT_TYPE.FAIL : RESULT_TYPE.SUCCESS;

                default:
                    return RESULT_TYPE.FAIL;
            }
        }
    }
}
