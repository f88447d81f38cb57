using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace ObroLor.Net.Schedule
{
    // 패킷들의 정보를 담는 XPacket 정보

    [Serializable]
    public class XDataSchedule
    {
        /// <summary>
        /// Raw byte lists of the same four queues as XSchedule, in a form that can be serialized.
        /// </summary>
        public List<byte[]> SendQueue = null;
        public List<byte[]> ReplySendQueue = null;
        public List<byte[]> SendRawSetQueue = null;
        public List<byte[]> RecvQueue = null;

        public XDataSchedule()
        {
            SendQueue = new List<byte[]>();
            ReplySendQueue = new List<byte[]>();
            SendRawSetQueue = new List<byte[]>();
            RecvQueue = new List<byte[]>();
        }
    }

    /// <summary>
    /// The ConcurrentQueue members let several threads enqueue and dequeue packets without extra
    /// locking.
    /// </summary>
    [Serializable]
    public class XSchedule
    {
        // 전송을 기다리는 패킷 Queue
        public ConcurrentQueue<XPacket> SendQueue
        {
            // Getter-only, so each queue is created once in the constructor and never replaced,
            // and references held elsewhere stay valid.
            get;
        }

        // 회신을 보내야하는 Queue
        public ConcurrentQueue<XPacket> ReplySendQueue
        {
            get;
        }

        // FWD 를 위한 Queue(전송을 위하여 기다리는 Queue)
        public ConcurrentQueue<XPacket> SendRawSetQueue
        {
            get;
        }

        // 딜레이를 주어야 하는 수신 받은 Packet을 위한 Queue(modbus 의 Listen Only 이벤트 대상)
        public ConcurrentQueue<XPacket> RecvQueue
        {
            get;
        }

        // 결과 데이타를 받는 Q
        public ConcurrentQueue<XData> RecvResultData
        {
            get;
        }

        public XSchedule()
        {
            SendQueue = new ConcurrentQueue<XPacket>();
            ReplySendQueue = new ConcurrentQueue<XPacket>();
            SendRawSetQueue = new ConcurrentQueue<XPacket>();
            RecvQueue = new ConcurrentQueue<XPacket>();

            // Replies are stored here as XData, separate from the XPacket queues.
            RecvResultData = new ConcurrentQueue<XData>();
        }
    }
}
