// Middleware stand-in (stubs/MiddlewareStandIn): one server link (command or stream port), an
// AsyncServerSocket with a PacketFlowControl over it. It acknowledges every frame the adaptor sends,
// takes the adaptor's acknowledgements of its own frames, and hands each frame read by
// PacketCalculate to the server's handler for its code.
using System;
using System.Net;
using System.Threading;
using ObroLor.Common;
using ObroLor.Net.BaseProtocol;
using ObroLor.Net.Comm;
using ObroLor.Net.Schedule;

namespace ObroLor.Stubs.MiddlewareStandIn
{
    public class StandInLink : IDisposable
    {
        private readonly StandInServer refServer;
        private readonly FlowControlType fct;
        private readonly Thread threadWork;
        private volatile bool m_bStop;

        public AsyncServerSocket Socket { get; private set; }
        public PacketFlowControl Flow { get; private set; }
        public FlowControlType Type { get { return fct; } }
        public bool Connected { get { return Socket.CLIENT_CONNECT; } }

        public StandInLink(StandInServer server, FlowControlType type, int nPort)
        {
            refServer = server;
            fct = type;
            Socket = new AsyncServerSocket(type == FlowControlType.Commnad ? 1 : 2, new IPEndPoint(IPAddress.Loopback, nPort));
            Flow = new PacketFlowControl(type, Socket);
            Socket.Comm_Connect_Event += ConnectEvent;
            Socket.Comm_Recv_Event += RecvEvent;
            Socket.Socket_Error_Event += (sender, e) => Log("link dropped: " + (sender as Exception)?.Message);
            threadWork = new Thread(Work) { IsBackground = true, Name = "StandIn " + type };
            threadWork.Start();
        }

        /// <summary>
        /// Queues a frame for the adaptor under the label given; it holds the queue until the
        /// adaptor acknowledges it.
        /// </summary>
        public void Send(byte[] ucFrame, byte nLabel = 0)
        {
            Flow.InsertSendQueue(DateTime.Now, ucFrame, null, nLabel);
        }

        /// <summary>
        /// Sends a marshalled packet (XCommons.SpecialObjectToByteStream) under the request's label.
        /// </summary>
        public void Reply(XData request, BASE_PROTOCOL.PROTOCOL_CODE code, object packet)
        {
            Send(XCommons.SpecialObjectToByteStream(new BASE_PROTOCOL(code), packet), request.nLabel);
        }

        private void ConnectEvent(object sender, ScheduleEvent e)
        {
            // A new adaptor starts with empty queues: what the last one left unacknowledged goes.
            PacketFlowControl old = Flow;
            Flow = new PacketFlowControl(fct, Socket);
            old.Dispose();
            Log("adaptor connected");
            refServer.OnConnect(this);
        }

        private void RecvEvent(byte[] ucData, ScheduleEvent e)
        {
            PacketFlowControl flow = Flow;
            if (!e.PROCESS_RESULT || ucData == null)
            {
                flow.InsertSendQueue(DateTime.Now, XCommons.SetSimpleResponsPacket(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.SIMPLE_RESPONSE), false), null, false, false, false);
                return;
            }
            BASE_PROTOCOL.PROTOCOL_CODE code = XCommons.GetHeaderProtocol(ucData.Length, ucData).GET_CURRENT_PROTOCOL;
            if (code == BASE_PROTOCOL.PROTOCOL_CODE.SIMPLE_RESPONSE)
            {
                if (XCommons.GetSimpleResponsResult(ucData.Length, ucData))
                    flow.SetSendPacketDrop();
                else
                    flow.SendPacketCycle();
            }
            else if (code == BASE_PROTOCOL.PROTOCOL_CODE.RAW_END)
                flow.RawStoreQueuePOP();
            else
            {
                flow.InsertSendQueue(DateTime.Now, XCommons.SetSimpleResponsPacket(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.SIMPLE_RESPONSE), true), null, false, false, false);
                flow.InsertRecvQueue(ucData, null, e.nLABEL, true);
            }
        }

        private void Work()
        {
            while (!m_bStop)
            {
                XData xData = Flow.GetResultPacketData();
                if (xData == null)
                {
                    Thread.Sleep(10);
                    continue;
                }
                try
                {
                    refServer.Dispatch(this, xData);
                }
                catch (Exception ex)
                {
                    Log(xData.BaseProtocol.GET_CURRENT_PROTOCOL + " failed: " + ex.Message);
                }
            }
        }

        public void Log(string strText)
        {
            refServer.Log(fct + ": " + strText);
        }

        public void Dispose()
        {
            m_bStop = true;
            threadWork.Join(1000);
            Socket.ServerSocketUnknownError(false);
            Socket.Dispose();
            Flow.Dispose();
        }
    }
}
