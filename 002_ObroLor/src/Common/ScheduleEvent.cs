using System;

namespace ObroLor.Common
{
    public class ScheduleEvent : EventArgs
    {
        public Int32 CALL_NUMBER { get; set; }		//calling number of project
        public Boolean PROCESS_RESULT { get; set; }	//calling result of project true : success, false : fail
        public string STATE_MSG { get; set; }		//information for calling result
        public Byte nLABEL { get; set; }				//default label : 1

        /// <summary>
        /// The constructor applies no default label. nLABEL is exactly the nLabel passed in, and
        /// all four properties stay writable.
        /// </summary>
        public ScheduleEvent(Int32 iCallNumer, Boolean bState, string strMsg, Byte nLabel)
        {
            CALL_NUMBER = iCallNumer;
            PROCESS_RESULT = bState;
            STATE_MSG = strMsg;
            nLABEL = nLabel;
        }

        ~ScheduleEvent()
        {

        }
    }
}
