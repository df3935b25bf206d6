/*
 * Provides the license manager as a single instance that the static constructor builds. Input is
 * accepted only from CLIENT-type managers; the manager registers its input sink and passes the
 * input on. Requests reaching the sink go through a delegate back to LicenseMan.Request, which
 * forwards them to a SystemControl. StartService sets the USB license file path and then starts,
 * and StopService ends the same USB license service.
 */
using System;
using CommonLib;
using CommonLib.BaseObject;
using CommonLib.Control;
using CommonLib.IManager;
using CommonLib.Result;
using DllLicenseMan.ExportHardLock;
using DllLicenseMan.Utility;
using DllLicenseMan.LicenseInfo;
using CommonLib.Inter.MsgQueue;



namespace DllLicenseMan.SystemControls
{
    public class LicenseMan : BaseMan
    {
        /// <summary>
        /// Assigned once in the static constructor. If construction throws, the exception is only
        /// logged, this stays null, and GetInstance returns null.
        /// </summary>
        private static readonly LicenseMan _LicenseManager;
        /// <summary>
        /// Static, but assigned by the instance constructor. Request relies on it having been set
        /// there.
        /// </summary>
        private static SystemControl _sysCtrl;
        private LicenseManInputSink _inputSink;

        #region Constructors
        static LicenseMan()
        {
            try
            {
                _LicenseManager = new LicenseMan();
            }
            catch (Exception ex)
            {
                NVRUtil.OutputDebugString(1, null,
                    string.Format("### DllLIcense::LicenseManager::LicenseManager [{0}] ###\n", ex.Message)
                    );
            }
        }

        private LicenseMan()
        {
            m_nManType = MAN_TYPE.LICENSE;
            // The sink holds a delegate to this instance's Request, so calls made on the sink end
            // up in SystemControl.
            _inputSink = new LicenseManInputSink(new DeleRequest(this.Request));
            _sysCtrl = new SystemControl();
        }
        #endregion


        public static LicenseMan GetInstance()
        {
            return _LicenseManager;
        }

        public override int AcceptInput(IManInput Input)
        {
            switch (Input.ManType)
            {
                case MAN_TYPE.CLIENT:
                    // The sink is added to the base class list before it receives the input.
                    m_lstInputSink.Add(_inputSink);
                    _inputSink.AcceptInput(Input);
                    break;

                default:
                    // Any other manager type is rejected with -1, and nothing is registered.
                    return -1;
            }

            return 0;
        }

        public override int ContinueService()
        {
            return 0;
        }

        public override int PauseService()
        {
            return 0;
        }

        public override int StartService()
        {
            // The file path is set up before the start call, in that order.
            USBLicense.initFilepathWithoutLogin();
            USBLicense.NET_iwareStart();
            return 0;
        }

        public override int StopService()
        {
            NVRUtil.OutputDebugString(1, this, "[Stop Service (LicenseManager) - Start]");

            USBLicense.NET_iwareEnd();

            NVRUtil.OutputDebugString(1, this, "[Stop Service (LicenseManager) - End]");

            return 0;
        }

        public override int Request(RequestObj reqObj)
        {
            // reqObj is passed by ref. If SystemControl replaces it, only this local parameter
            // changes, not the caller's reference.
            return (int)_sysCtrl.Request(ref reqObj);
        }
    }

    public class LicenseManInputSink : IManInputSink
    {
        private DeleRequest _deleRequest = null;

        /// <summary>
        /// The delegate given here is the only route by which the sink's Request reaches a handler.
        /// </summary>
        public LicenseManInputSink(DeleRequest deleRequest)
        {
            m_nManType = MAN_TYPE.LICENSE;
            _deleRequest = deleRequest;
        }

        public override int Request(RequestObj reqObj)
        {
            return _deleRequest(reqObj);
        }
    }
}
