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
        /// nLABEL is the nLabel passed in, 1 when none is given; all four properties stay writable.
        /// </summary>
        public ScheduleEvent(Int32 iCallNumber, Boolean bState, string strMsg, Byte nLabel = 1)
        {
            CALL_NUMBER = iCallNumber;
            PROCESS_RESULT = bState;
            STATE_MSG = strMsg;
            nLABEL = nLabel;
        }

        ~ScheduleEvent()
        {

        }
    }
}
