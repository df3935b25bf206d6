using System;
using CommonLib;
using CommonLib.BaseObject;
using CommonLib.IManager;
using DllLicenseMan.SystemControls;

namespace Host
{
    /// <summary>
    /// Does the recording server's part: gets the licence manager, connects a client to it,
    /// starts it, sends the client's two requests and stops it.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            LicenseMan licenseMan = LicenseMan.GetInstance();
            IManInput client = new IManInput(MAN_TYPE.CLIENT);
            Console.WriteLine("AcceptInput: {0}", licenseMan.AcceptInput(client));

            licenseMan.StartService();

            RequestObj check = new RequestObj { m_nCommand = REQUEST_TYPE.HASP_LICENSE_CHECK_LICENSE };
            Console.WriteLine("Check the licence now: {0}", client.Request(check));

            RequestObj haspId = new RequestObj { m_nCommand = REQUEST_TYPE.HASP_LICENSE_GET_HASP_ID };
            Console.WriteLine("The dongle's HASP ID: {0} \"{1}\"", client.Request(haspId), haspId.m_strResult);

            licenseMan.StopService();
        }
    }
}
