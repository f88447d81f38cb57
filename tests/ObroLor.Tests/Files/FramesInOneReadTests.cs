using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Threading;
using ObroLor.Common;
using ObroLor.Net.BaseProtocol;
using ObroLor.Net.Comm;
using ObroLor.Tests.Base;
using Xunit;

namespace ObroLor.Tests.Files
{
    /// <summary>
    /// A file's replies (acknowledgement, RAW_END, TRANSFER_RESULT) follow each other closely and can
    /// reach the peer in one read: each side must hand on every frame of it.
    /// </summary>
    public class FramesInOneReadTests
    {
        [Fact]
        public void EveryFrameOfOneReadIsHandedOnBothWays()
        {
            int port = FrameLinkTests.FreePort();
            var atServer = new BlockingCollection<Tuple<byte[], ScheduleEvent>>();
            var atClient = new BlockingCollection<Tuple<byte[], ScheduleEvent>>();
            var server = new AsyncServerSocket(1, new IPEndPoint(IPAddress.Loopback, port));
            server.Comm_Recv_Event += (d, e) => atServer.Add(Tuple.Create(d, e));
            var client = new AsyncClientSocket(new IPEndPoint(IPAddress.Loopback, port));
            client.Comm_Recv_Event += (d, e) => atClient.Add(Tuple.Create(d, e));
            try
            {
                for (int i = 0; i < 100 && !(client.CONNECT && server.CLIENT_CONNECT); i++) Thread.Sleep(50);
                Assert.True(client.CONNECT && server.CLIENT_CONNECT);

                byte[] twoFrames = FrameLinkTests.PingFrame("first", 3).Concat(FrameLinkTests.PingFrame("second", 4)).ToArray();
                Assert.True(client.BeginSend(twoFrames));
                var up = new[] { FrameLinkTests.Read(atServer), FrameLinkTests.Read(atServer) };
                Assert.Equal(new[] { "first", "second" }, up.Select(x => ((PING_PACKET)x.objData).objCheckMsg[0].Data).OrderBy(t => t.Length));

                Assert.True(server.BeginSend(twoFrames));
                var down = new[] { FrameLinkTests.Read(atClient), FrameLinkTests.Read(atClient) };
                Assert.Equal(new[] { "first", "second" }, down.Select(x => ((PING_PACKET)x.objData).objCheckMsg[0].Data).OrderBy(t => t.Length));
            }
            finally
            {
                client.Dispose();
                server.Dispose();
            }
        }
    }
}
