// Stand-in for CommonLib, the recording server's common library: only the members that
// DllLicenseMan calls, enough for a manager to be loaded, started and asked by a client.
using System;
using System.Collections.Generic;
using CommonLib.BaseObject;
using CommonLib.Inter.MsgQueue;

namespace CommonLib
{
    public enum MAN_TYPE
    {
        LICENSE,
        CLIENT,
    }

    public static class NVRUtil
    {
        public static void OutputDebugString(int level, object sender, string message)
        {
            Console.WriteLine(message);
        }

        public static void OutputDebugString(string message)
        {
            Console.WriteLine(message);
        }
    }
}

namespace CommonLib.Control
{
    public enum EVENT_TYPE
    {
        HASP_LICENSE_CHECK_LICENSE_VALID,
        HASP_LICENSE_CHECK_LICENSE_INVALID,
    }

    public enum LICENSE_TYPE
    {
        NONE_TYPE,
        SW,
        KEY,
        SPECIAL,
    }

    public class EventObj : IDisposable
    {
        public EVENT_TYPE m_nCommand;
        public int m_nParam;
        public int m_nParam2;

        public void Dispose()
        {
        }
    }
}

namespace CommonLib.BaseObject
{
    public enum REQUEST_TYPE
    {
        HASP_LICENSE_CHECK_LICENSE,
        HASP_LICENSE_GET_HASP_ID,
    }

    public class RequestObj
    {
        public REQUEST_TYPE m_nCommand;
        public string m_strResult = "";
    }
}

namespace CommonLib.Result
{
    public enum RESULT_TYPE
    {
        SUCCESS = 0,
        FAIL = -1,
    }
}

namespace CommonLib.Inter.MsgQueue
{
    public delegate int DeleRequest(RequestObj reqObj);
}

namespace CommonLib.IManager
{
    /// <summary>
    /// The server's handle of one connected client; its requests go to the sink that accepted it.
    /// </summary>
    public class IManInput
    {
        private IManInputSink _sink;

        public IManInput(MAN_TYPE manType)
        {
            ManType = manType;
        }

        public MAN_TYPE ManType { get; private set; }

        public int Request(RequestObj reqObj)
        {
            return _sink == null ? (int)Result.RESULT_TYPE.FAIL : _sink.Request(reqObj);
        }

        internal void Connect(IManInputSink sink)
        {
            _sink = sink;
        }
    }

    public abstract class IManInputSink
    {
        public MAN_TYPE m_nManType;

        public abstract int Request(RequestObj reqObj);

        public void AcceptInput(IManInput input)
        {
            input.Connect(this);
        }
    }

    public abstract class BaseMan
    {
        public MAN_TYPE m_nManType;
        public List<IManInputSink> m_lstInputSink = new List<IManInputSink>();

        public abstract int AcceptInput(IManInput Input);
        public abstract int ContinueService();
        public abstract int PauseService();
        public abstract int StartService();
        public abstract int StopService();
        public abstract int Request(RequestObj reqObj);
    }
}
