/*
 * Passes any sender and data pair to the OnReceive subscribers when DoReceive is called; with no
 * subscribers, nothing is raised.
 */
using System;

namespace ObroLor.Net.Platform.Common.Event
{
    public class FunctionEventHandler
    {
        public FunctionEventHandler()
        {

        }

        public event evtReceiveHandler OnReceive;
        public delegate void evtReceiveHandler(Object sender, Object data);
        public void DoReceive(Object sender, Object data)
        {
            if (OnReceive != null) OnReceive(sender, data);
        }
    }
}
