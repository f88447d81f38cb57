/*
 * Drives one AsyncServerSocket through a long run of loopback exchanges with an AsyncClientSocket,
 * later clients that replace it, and an AsyncComClientSocket. PingFrame builds labelled ping
 * frames to send. Each link's Comm_Recv_Event pushes the received bytes and event into a
 * BlockingCollection, and Read drains that collection one frame at a time and decodes it. The
 * server instance persists across the steps while clients are swapped, so every step relies on the
 * link state left by the one before it, and the steps must stay in this order.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ObroLor.Common;
using ObroLor.Common.Protocol;
using ObroLor.Net.BaseProtocol;
using ObroLor.Net.Comm;
using ObroLor.Net.Schedule;
using Xunit;

namespace ObroLor.Tests.Base
{
    public class FrameLinkTests
    {
        /// <summary>
        /// Binding to port 0 lets the operating system pick an unused loopback port; the listener
        /// is stopped straight away so the server under test can bind that port.
        /// </summary>
        internal static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Serializes a ping holding one STRING_64 under CONNECT_STATE, then puts one label byte in
        /// front, so a frame of N bytes becomes N+1 with the label at index 0. The receiver reports
        /// that byte as ScheduleEvent.nLABEL and hands on only the bytes after it, which is what
        /// the check at the long frame relies on.
        /// </summary>
        internal static byte[] PingFrame(string text, byte label)
        {
            var ping = new PING_PACKET { objCheckMsg = new[] { new STRING_64 { Data = text } } };
            byte[] frame = XCommons.SpecialObjectToByteStream(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.CONNECT_STATE), ping);
            byte[] withLabel = new byte[frame.Length + 1];
            withLabel[0] = label;
            Array.Copy(frame, 0, withLabel, 1, frame.Length);
            return withLabel;
        }

        /// <summary>
        /// Waits up to 10 s for one received frame and fails the test if none comes, then decodes
        /// its bytes together with the reported label into an XData.
        /// </summary>
        internal static XData Read(BlockingCollection<Tuple<byte[], ScheduleEvent>> got)
        {
            Assert.True(got.TryTake(out var item, 10000), "no frame arrived");
            return new PacketCalculate().Calculate(new XPacket { ucPacketBytes = item.Item1, nLabel = item.Item2.nLABEL });
        }

        [Fact]
        public void PingFramesCrossLoopbackBothWays()
        {
            int port = FreePort();
            var atServer = new BlockingCollection<Tuple<byte[], ScheduleEvent>>();
            var atClient = new BlockingCollection<Tuple<byte[], ScheduleEvent>>();
            var server = new AsyncServerSocket(1, new IPEndPoint(IPAddress.Loopback, port));
            server.Comm_Recv_Event += (d, e) => atServer.Add(Tuple.Create(d, e));
            var client = new AsyncClientSocket(new IPEndPoint(IPAddress.Loopback, port));
            client.Comm_Recv_Event += (d, e) => atClient.Add(Tuple.Create(d, e));
            try
            {
                // Polls up to 100 times at 50 ms, about 5 s, until both ends report connected; the
                // next assert catches a timeout.
                for (int i = 0; i < 100 && !(client.CONNECT && server.CLIENT_CONNECT); i++) Thread.Sleep(50);
                Assert.True(client.CONNECT && server.CLIENT_CONNECT);

                Assert.True(client.BeginSend(PingFrame("Who?", 5)));
                XData up = Read(atServer);
                Assert.Equal(BASE_PROTOCOL.PROTOCOL_CODE.CONNECT_STATE, up.BaseProtocol.GET_CURRENT_PROTOCOL);
                // The label sent ahead of the frame comes back as nLabel, separately from the
                // decoded body.
                Assert.Equal(5, up.nLabel);
                Assert.Equal("Who?", ((PING_PACKET)up.objData).objCheckMsg[0].Data);

                Assert.True(server.BeginSend(PingFrame("TLRL;12", 9)));
                XData down = Read(atClient);
                Assert.Equal(BASE_PROTOCOL.PROTOCOL_CODE.CONNECT_STATE, down.BaseProtocol.GET_CURRENT_PROTOCOL);
                Assert.Equal(9, down.nLabel);
                Assert.Equal("TLRL;12", ((PING_PACKET)down.objData).objCheckMsg[0].Data);

                // A file's replies follow each other closely and can reach the peer in one read:
                // each side hands on every frame of it.
                byte[] twoFrames = PingFrame("first", 3).Concat(PingFrame("second", 4)).ToArray();
                Assert.True(client.BeginSend(twoFrames));
                var ups = new[] { Read(atServer), Read(atServer) };
                // Ordering by length puts "first" (5 characters) before "second" (6), so the check
                // does not depend on the order in which the two frames were raised.
                Assert.Equal(new[] { "first", "second" }, ups.Select(x => ((PING_PACKET)x.objData).objCheckMsg[0].Data).OrderBy(t => t.Length));
                Assert.True(server.BeginSend(twoFrames));
                var downs = new[] { Read(atClient), Read(atClient) };
                Assert.Equal(new[] { "first", "second" }, downs.Select(x => ((PING_PACKET)x.objData).objCheckMsg[0].Data).OrderBy(t => t.Length));

                // A text message ahead of frames is dropped with the first of them, and each frame
                // is handed on once. The text's send is reported like a frame's.
                var sent = new BlockingCollection<ScheduleEvent>();
                // The handler is attached only here, so the collection sees only sends made after
                // this point.
                client.Comm_Send_Event += (d, e) => sent.Add(e);
                string text = new string('x', 1000);
                Assert.True(client.BeginSend(text));
                Assert.True(sent.TryTake(out var done, 10000) && done.PROCESS_RESULT, "the text's send was not reported");
                client.ClearEventSendCall();
                // With no handler left, clearing does nothing.
                client.ClearEventSendCall();
                server.ClearEventSendCall();
                Assert.True(client.BeginSend(twoFrames));
                // Exactly two reads are taken after the text, and both must decode to the two ping
                // payloads.
                ups = new[] { Read(atServer), Read(atServer) };
                Assert.Equal(new[] { "first", "second" }, ups.Select(x => ((PING_PACKET)x.objData).objCheckMsg[0].Data).OrderBy(t => t.Length));
                Assert.True(server.BeginSend(text));
                Assert.True(server.BeginSend(twoFrames));
                downs = new[] { Read(atClient), Read(atClient) };
                Assert.Equal(new[] { "first", "second" }, downs.Select(x => ((PING_PACKET)x.objData).objCheckMsg[0].Data).OrderBy(t => t.Length));

                // A frame far longer than one read arrives whole, however many reads it takes.
                byte[] big = new byte[1000013];
                // The first byte is the label, at the same position PingFrame uses; these leading
                // bytes and the last four are written into an otherwise zero buffer of 1,000,013
                // bytes.
                new byte[] { 3, 0x0D, 0x02, 0x00, 0x0F, 0x42, 0x40, 0x08, 0x0A }.CopyTo(big, 0);
                new byte[] { 0x0D, 0x02, 0x08, 0x0A }.CopyTo(big, big.Length - 4);
                Assert.True(client.BeginSend(big));
                // One received event must carry the whole frame minus its leading label byte.
                Assert.True(atServer.TryTake(out var got, 10000) && got.Item1.SequenceEqual(big.Skip(1)), "the long frame did not arrive whole");
                Assert.True(server.BeginSend(big));
                Assert.True(atClient.TryTake(out got, 10000) && got.Item1.SequenceEqual(big.Skip(1)), "the long frame did not arrive whole");

                // Every handler of an event hears it, however many there are.
                var heard = new BlockingCollection<string>();
                // These handlers are added to the long-lived server now and are expected to fire
                // during the takeover and later exchanges below.
                server.Comm_Connect_Event += (o, e) => heard.Add("connect 1");
                server.Comm_Connect_Event += (o, e) => heard.Add("connect 2");
                server.Comm_Recv_Event += (d, e) => heard.Add("server got");
                server.AwaitSendEvent += (o, e) => heard.Add("server sent");

                // A client accepted after another takes the link over: the other is dropped and
                // hears of it, and the link stays when the other then goes.
                var first = client;
                // The old client is kept so the test can check that it is dropped and then dispose
                // it.
                var firstDropped = new ManualResetEventSlim();
                first.Socket_Error_Event += (o, e) => firstDropped.Set();
                client = new AsyncClientSocket(new IPEndPoint(IPAddress.Loopback, port));
                client.Comm_Recv_Event += (d, e) => atClient.Add(Tuple.Create(d, e));
                client.Comm_Recv_Event += (d, e) => heard.Add("client got");
                client.AwaitSendEvent += (o, e) => heard.Add("client sent");
                for (int i = 0; i < 100 && !client.CONNECT; i++) Thread.Sleep(50);
                Assert.True(client.BeginSend(PingFrame("accepted", 6)));
                Assert.Equal("accepted", ((PING_PACKET)Read(atServer).objData).objCheckMsg[0].Data);
                Assert.True(firstDropped.Wait(10000), "the client taken over from was not dropped");
                first.Dispose();
                // Gives the server time to handle the old client's close before the test checks
                // that the new link still carries frames both ways.
                Thread.Sleep(500);
                Assert.True(server.BeginSend(PingFrame("down", 7)));
                Assert.Equal("down", ((PING_PACKET)Read(atClient).objData).objCheckMsg[0].Data);
                Assert.True(client.BeginSend(PingFrame("up", 8)));
                Assert.Equal("up", ((PING_PACKET)Read(atServer).objData).objCheckMsg[0].Data);
                // Distinct is used because each handler may fire many times; six names are
                // expected, one per handler registered above.
                for (int i = 0; i < 100 && heard.Distinct().Count() < 6; i++) Thread.Sleep(50);
                Assert.Equal(new[] { "client got", "client sent", "connect 1", "connect 2", "server got", "server sent" }, heard.Distinct().OrderBy(t => t));

                // A client that goes and at once comes back keeps the link, however often it does.
                for (int round = 0; round < 100; round++)
                {
                    client.Dispose();
                    client = new AsyncClientSocket(new IPEndPoint(IPAddress.Loopback, port));
                    client.Comm_Recv_Event += (d, e) => atClient.Add(Tuple.Create(d, e));
                    // Waits in 10 ms steps, then another 50 ms, so the server has taken this
                    // client before it sends.
                    for (int i = 0; i < 100 && !(client.CONNECT && server.CLIENT_CONNECT); i++) Thread.Sleep(10);
                    Thread.Sleep(50);
                    Assert.True(server.BeginSend(PingFrame("again", 2)), "the server lost the client in round " + round);
                    Assert.Equal("again", ((PING_PACKET)Read(atClient).objData).objCheckMsg[0].Data);
                }

                // When the server drops its client, the client hears of it.
                var dropped = new ManualResetEventSlim();
                client.Socket_Error_Event += (s, e) => dropped.Set();
                // Called with false on the server to drop its current client.
                server.ServerSocketUnknownError(false);
                Assert.True(dropped.Wait(10000), "the client was not told of the drop");

                // The COM client link takes frames as the client link does.
                var com = new AsyncComClientSocket(new IPEndPoint(IPAddress.Loopback, port));
                com.Comm_Recv_Event += (d, e) => atClient.Add(Tuple.Create(d, e));
                com.Comm_Send_Event += (d, e) => sent.Add(e);
                com.Comm_Recv_Event += (d, e) => heard.Add("com got");
                com.AwaitSendEvent += (o, e) => heard.Add("com sent");
                try
                {
                    // The COM client connects to the same server after the previous client was
                    // dropped.
                    for (int i = 0; i < 100 && !(com.CONNECT && server.CLIENT_CONNECT); i++) Thread.Sleep(50);
                    Assert.True(com.BeginSend(text));
                    Assert.True(sent.TryTake(out done, 10000) && done.PROCESS_RESULT, "the text's send was not reported");
                    com.ClearEventSendCall();
                    com.ClearEventSendCall();
                    Assert.True(server.BeginSend(text));
                    Assert.True(server.BeginSend(twoFrames));
                    downs = new[] { Read(atClient), Read(atClient) };
                    Assert.Equal(new[] { "first", "second" }, downs.Select(x => ((PING_PACKET)x.objData).objCheckMsg[0].Data).OrderBy(t => t.Length));
                    Assert.True(server.BeginSend(big));
                    Assert.True(atClient.TryTake(out got, 10000) && got.Item1.SequenceEqual(big.Skip(1)), "the long frame did not arrive whole");
                    // Eight distinct names means the six earlier ones plus "com got" and "com
                    // sent".
                    for (int i = 0; i < 100 && heard.Distinct().Count() < 8; i++) Thread.Sleep(50);
                    Assert.Contains("com got", heard);
                    Assert.Contains("com sent", heard);

                    // Disposing the COM client closes its link, and the server hears of it.
                    com.Dispose();
                    for (int i = 0; i < 100 && server.CLIENT_CONNECT; i++) Thread.Sleep(50);
                    Assert.False(server.CLIENT_CONNECT, "the server was not told the COM client went");
                }
                finally
                {
                    // Runs on every path, so a failed assert above still closes the COM link.
                    com.Dispose();
                }

                // A disposed server gives its port back.
                server.Dispose();
                // A new server binds the same port; the assert treats STATE as the sign that
                // binding succeeded.
                server = new AsyncServerSocket(1, new IPEndPoint(IPAddress.Loopback, port));
                Assert.True(server.STATE, "the disposed server kept its port");
            }
            finally
            {
                // By this point client is the latest one; the earlier clients were disposed inside
                // the loop.
                client.Dispose();
                server.Dispose();
            }
        }
    }
}
