/*
 * Event arguments that carry one boolean result, set by the constructor and writable afterward.
 */
using System;

namespace ObroLor.Common
{
    public class ResultEventArgs : EventArgs
    {
        public bool bProcReuslt { get; set; }

        public ResultEventArgs(Boolean bGetResult)
        {
            bProcReuslt = bGetResult;
        }

        ~ResultEventArgs()
        {
        }
    }
}
