/*
 * Holds connection-state flags, requested command and stream ports, and a session timestamp for
 * one subscriber, all as public fields that other code reads and writes directly. The constructor
 * and Initialize set every field to the same starting values. SessionTimeSet and GetSessionTime
 * measure the time elapsed since a stored moment.
 */
using ObroLor.Net.BaseProtocol;
using ObroLor.Net.Platform.Common.Util.LogMessage;
using ObroLor.Net.Platform.Common.Util;
using System;
using System.Net.Sockets;

namespace ObroLor.Net.XAdaptor
{
    /// <summary>
    /// 연결 및 재연결 처리와 Callback 함수로 Single Thread 에 Method 가 수행전달이됨
    /// <para>Callback 이 지연되지 않도록 주의 필요 ( 데이터 처리는 데이터를 관리하여 별도로 )</para>
    /// </summary>
    public class SubscriberClient
    {
        public bool bUIMDistributionState = false;
        public bool bPCDistributionState = false;
        public bool bSetChangeConnect = false;
        public bool bReqConnectAbort = false;
        public int nChangeCommandPort = 0;
        public int nChangeStreamPort = 0;

        public DateTime dtSessionTime = DateTime.Now;
        public bool bSessionStarted = false;
        public bool bSubscriberClientResult = false;

        public SubscriberClient()
        {
            bUIMDistributionState = false;
            bPCDistributionState = false;
            bSetChangeConnect = false;
            bReqConnectAbort = false;
            nChangeCommandPort = 0;
            nChangeStreamPort = 0;

            dtSessionTime = DateTime.Now;
            bSessionStarted = false;
            bSubscriberClientResult = false;
        }

        /// <summary>
        /// Restores the constructor's defaults and also restarts the session clock, so
        /// GetSessionTime counts from this call.
        /// </summary>
        public void Initialize()
        {
            bUIMDistributionState = false;
            bPCDistributionState = false;
            bSetChangeConnect = false;
            bReqConnectAbort = false;
            nChangeCommandPort = 0;
            nChangeStreamPort = 0;

            dtSessionTime = DateTime.Now;
            bSessionStarted = false;
            bSubscriberClientResult = false;
        }

        public void SessionTimeSet()
        {
            dtSessionTime = DateTime.Now;
        }

        /// <summary>
        /// Returns the time since the last SessionTimeSet, Initialize or construction. For example,
        /// a clock set at 10:00:00 and read at 10:00:30 gives 30 seconds.
        /// </summary>
        public TimeSpan GetSessionTime()
        {
            return DateTime.Now - dtSessionTime;
        }
    }
}
