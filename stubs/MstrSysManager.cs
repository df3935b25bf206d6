// Stand-in for DllMstrSysMan, the recording server's master system manager (the host program):
// it prints each event that it gets and keeps it for the example and the tests to read.
using System;
using System.Collections.Generic;
using CommonLib.Control;

namespace DllMstrSysMan
{
    public class MstrSysManager
    {
        private static readonly MstrSysManager _instance = new MstrSysManager();

        public readonly List<EventObj> Events = new List<EventObj>();

        public static MstrSysManager GetInstance()
        {
            return _instance;
        }

        public void OnEvent(EventObj eventObj)
        {
            Console.WriteLine("[MstrSysManager] event {0}, m_nParam {1}, m_nParam2 {2}",
                eventObj.m_nCommand, eventObj.m_nParam, eventObj.m_nParam2);
            lock (Events) Events.Add(eventObj);
        }
    }
}
