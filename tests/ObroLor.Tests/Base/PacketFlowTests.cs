/*
 * Tests PacketFlowControl over a real loopback TCP link. A Pair connects a client socket to a
 * server socket, and the client's receive handler answers the peer's frames and files them under
 * their labels. SIMPLE_RESPONSE packets coming back to the client either drop or cycle the head of
 * the send queue. The server side sorts what it receives into the Frames and Acks collections,
 * which the tests drain with timeouts. The tests drive the queue from the server end by sending
 * replies and acknowledgements, and one test checks ScheduleLabelManage on its own, with no link.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using ObroLor.Common;
using ObroLor.Common.Protocol;
using ObroLor.Net.BaseProtocol;
using ObroLor.Net.Comm;
using ObroLor.Net.Schedule;
using Xunit;

namespace ObroLor.Tests.Base
{
    public class PacketFlowTests
    {
        /// <summary>
        /// Drops the first byte of the frame that PingFrame builds with 0, while Ack adds a leading
        /// 0 to a bare SIMPLE_RESPONSE packet. Queue entries therefore go in without that byte, and
        /// frames the server sends directly carry it.
        /// </summary>
        private static byte[] Ping(string text)
        {
            return FrameLinkTests.PingFrame(text, 0).Skip(1).ToArray();
        }

        private static byte[] Ack(bool bOk)
        {
            return new byte[] { 0 }.Concat(XCommons.SetSimpleResponsPacket(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.SIMPLE_RESPONSE), bOk)).ToArray();
        }

        /// <summary>
        /// Checks the condition first, then the elapsed time, sleeping 5 ms between polls. It
        /// returns false only after more than iMs has passed, so callers wrap it in Assert.True.
        /// </summary>
        private static bool WaitFor(Func<bool> cond, int iMs)
        {
            var sw = Stopwatch.StartNew();
            while (!cond())
            {
                if (sw.ElapsedMilliseconds > iMs) return false;
                Thread.Sleep(5);
            }
            return true;
        }

        // A client link with its PacketFlowControl, joined as XAdaptorPC.RecvCommandEvent joins it; the peer is a bare server link.
        private sealed class Pair : IDisposable
        {
            public readonly AsyncServerSocket Server;
            public readonly AsyncClientSocket Client;
            public readonly PacketFlowControl Flow;
            /// <summary>
            /// Every non-acknowledgement frame the server receives, paired with its ScheduleEvent,
            /// whose nLABEL NextText checks.
            /// </summary>
            public readonly BlockingCollection<Tuple<byte[], ScheduleEvent>> Frames = new BlockingCollection<Tuple<byte[], ScheduleEvent>>();
            /// <summary>
            /// Results of the SIMPLE_RESPONSE packets the client sends back to the server.
            /// </summary>
            public readonly BlockingCollection<bool> Acks = new BlockingCollection<bool>();

            public Pair()
            {
                int port = FrameLinkTests.FreePort();
                Server = new AsyncServerSocket(1, new IPEndPoint(IPAddress.Loopback, port));
                // Server-side sorting: acknowledgements go to Acks as their bool result, and
                // everything else goes to Frames.
                Server.Comm_Recv_Event += (d, e) =>
                {
                    if (XCommons.GetHeaderProtocol(d.Length, d).GET_CURRENT_PROTOCOL == BASE_PROTOCOL.PROTOCOL_CODE.SIMPLE_RESPONSE)
                        Acks.Add(XCommons.GetSimpleResponsResult(d.Length, d));
                    else
                        Frames.Add(Tuple.Create(d, e));
                };
                Client = new AsyncClientSocket(new IPEndPoint(IPAddress.Loopback, port));
                // Flow must be assigned before the client handler below can run, because that
                // handler calls into it for every packet.
                Flow = new PacketFlowControl(FlowControlType.Commnad, Client);
                Client.Comm_Recv_Event += (d, e) =>
                {
                    if (XCommons.GetHeaderProtocol(d.Length, d).GET_CURRENT_PROTOCOL == BASE_PROTOCOL.PROTOCOL_CODE.SIMPLE_RESPONSE)
                    {
                        // A positive answer drops the head of the send queue so the next entry can
                        // go out; a negative one cycles it.
                        if (XCommons.GetSimpleResponsResult(d.Length, d))
                            Flow.SetSendPacketDrop();
                        else
                            Flow.SendPacketCycle();
                    }
                    else
                    {
                        // Each ordinary frame is first acknowledged with SIMPLE_RESPONSE(true)
                        // through the same Flow, with the last three flags false. The data is then
                        // filed under the frame's label, where STM.CheckLabel and
                        // GetResultPacketData find it.
                        Flow.InsertSendQueue(DateTime.Now, XCommons.SetSimpleResponsPacket(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.SIMPLE_RESPONSE), true), null, false, false, false);
                        Flow.InsertRecvQueue(d, null, e.nLABEL, true);
                    }
                };
                // Blocks until both ends report a connection, failing the test after 5 s.
                Assert.True(WaitFor(() => Client.CONNECT && Server.CLIENT_CONNECT, 5000));
            }

            /// <summary>
            /// Takes the next frame within iMs, decodes it with PacketCalculate using the label
            /// carried by its event, and asserts that label. It returns the text of the ping's
            /// first check message.
            /// </summary>
            public string NextText(byte nLabel, int iMs = 10000)
            {
                Assert.True(Frames.TryTake(out var item, iMs), "no frame arrived");
                XData x = new PacketCalculate().Calculate(new XPacket { ucPacketBytes = item.Item1, nLabel = item.Item2.nLABEL });
                Assert.Equal(nLabel, x.nLabel);
                return ((PING_PACKET)x.objData).objCheckMsg[0].Data;
            }

            /// <summary>
            /// The flow control is disposed before the client socket it sends through, and then the
            /// server.
            /// </summary>
            public void Dispose()
            {
                Flow.Dispose();
                Client.Dispose();
                Server.Dispose();
            }
        }

        [Fact]
        public void QueuedFrameHoldsQueueUntilAcknowledgedAndReplyIsFiledUnderItsLabel()
        {
            using (var p = new Pair())
            {
                // Labels come out in order from the lowest free one, so the two entries get 1 and
                // 2; only A goes out first.
                byte la = p.Flow.InsertSendQueue(DateTime.Now, Ping("A"), null, true);
                byte lb = p.Flow.InsertSendQueue(DateTime.Now, Ping("B"), null, true);
                Assert.Equal(new byte[] { 1, 2 }, new[] { la, lb });
                Assert.Equal("A", p.NextText(la));

                // The peer answers under A's label; the client acknowledges it while A is in flight.
                Assert.True(p.Server.BeginSend(FrameLinkTests.PingFrame("A-reply", la)));
                XData reply = null;
                bool bDone = false;
                // Polls until the reply filed under A's label can be taken, for up to 10 s.
                Assert.True(WaitFor(() => (reply = p.Flow.STM.CheckLabel(la, ref bDone)) != null, 10000));
                Assert.Equal("A-reply", ((PING_PACKET)reply.objData).objCheckMsg[0].Data);
                Assert.Same(reply, p.Flow.GetResultPacketData());
                Assert.True(p.Acks.TryTake(out bool bAck, 10000) && bAck);

                // B is held until A's acknowledgement.
                Assert.Empty(p.Frames);
                // A stays queued and in flight until the peer acknowledges it, so both entries
                // remain and the head is the frame being processed.
                Assert.Equal(2, p.Flow.GetSendQueueSize());
                Assert.Same(p.Flow.GetSendPacketPeek(), p.Flow.GetCurrentSendProcessData());

                Assert.True(p.Server.BeginSend(Ack(true)));
                Assert.Equal("B", p.NextText(lb));
                Assert.True(p.Server.BeginSend(Ack(true)));
                // After B's acknowledgement the queue is empty and no frame is in flight.
                Assert.True(WaitFor(() => p.Flow.GetSendQueueSize() == 0 && p.Flow.GetCurrentSendProcessData() == null, 10000));
            }
        }

        [Fact]
        public void UnansweredFrameIsSentAgainAndNegativeAcknowledgementGivesItUp()
        {
            using (var p = new Pair())
            {
                byte la = p.Flow.InsertSendQueue(DateTime.Now, Ping("A"), null, true);
                byte lb = p.Flow.InsertSendQueue(DateTime.Now, Ping("B"), null, true);
                Assert.Equal("A", p.NextText(la));
                // No answer: after about 20 s in flight the head goes out again.
                Assert.Equal("A", p.NextText(la, 30000));
                // Waits until a frame is in flight again, so the negative acknowledgement has a
                // head to cycle.
                Assert.True(WaitFor(() => p.Flow.GetCurrentSendProcessData() != null, 5000));
                // SIMPLE_RESPONSE(false) cycles the head; the retry limit is 0, so A is given up and B goes.
                Assert.True(p.Server.BeginSend(Ack(false)));
                Assert.Equal("B", p.NextText(lb));
                Assert.True(p.Server.BeginSend(Ack(true)));
                Assert.True(WaitFor(() => p.Flow.GetSendQueueSize() == 0 && p.Flow.GetCurrentSendProcessData() == null, 10000));
            }
        }

        [Fact]
        public void LabelsAreHandedOutFreedAndRepliesTakenOnce()
        {
            // The label table is set up before any label is asked for.
            var stm = new ScheduleLabelManage();
            stm.SetManageLabel();
            var x = new XData();
            bool bDone = false;

            // Automatic labels: lowest free of 1..126; 0 (no label) when none is left; 127 only on request.
            for (int i = 1; i <= 126; i++)
                Assert.Equal(i, stm.GetLabel());
            // With 1 to 126 all taken, automatic allocation returns 0.
            Assert.Equal(0, stm.GetLabel());
            Assert.Equal(PacketFlowControl.TransferResultToken, stm.GetLabel(PacketFlowControl.TransferResultToken));
            // Returns false here, yet 5 is freed, since the next automatic label is 5.
            Assert.False(stm.ClearLabel(5));
            Assert.Equal(5, stm.GetLabel());

            // A reply is kept only for a label in use and inside the table, and is handed out once.
            Assert.False(stm.SetLabel(200, x));
            Assert.False(stm.ClearLabel(7));
            // Label 7 was just freed, so no reply can be stored for it and none can be taken.
            Assert.False(stm.SetLabel(7, x));
            Assert.Null(stm.CheckLabel(7, ref bDone));
            Assert.False(bDone);
            Assert.True(stm.SetLabel(5, x));
            Assert.Same(x, stm.CheckLabel(5, ref bDone));
            Assert.True(bDone);
            // Once taken, the reply is gone and bDone is reset to false.
            Assert.Null(stm.CheckLabel(5, ref bDone));
            Assert.False(bDone);

            // Reopening a label drops a reply stored before (the adaptor reopens the test-list label so).
            Assert.True(stm.SetLabel(6, x));
            // Asking for a label already in use returns it again.
            Assert.Equal(6, stm.GetLabel(6));
            Assert.Null(stm.CheckLabel(6, ref bDone));
            // Taking 5's reply freed it, while 6 stays held, so the lowest free label is 5 once
            // more.
            Assert.Equal(5, stm.GetLabel());
        }
    }
}
