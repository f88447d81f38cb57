/*
 * Drives the PC adaptor's manager and its COM interface against a local server from
 * StandInSession. It covers login success and failure, a hand-over from a port-distribution server
 * to a final server, server checks and time sync, server pushes, and disconnect and reconnect
 * through the COM path. Results that arrive on other threads are awaited with
 * StandInSession.WaitFor and a timeout. The class runs in the XAdaptor collection, which keeps it
 * from running in parallel with other classes in that collection; this matters because it reads
 * static login state from ClientConnInfo.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ObroLor.Net.XAdaptor;
using ObroLor.Net.XAdaptor.PC;
using ObroLor.Tests.Adaptor;
using Xunit;

namespace ObroLor.Tests.Middleware
{
    [Collection("XAdaptor")]
    public class AdaptorSessionTests
    {
        [Fact]
        public void ConnectsAndLogsIn()
        {
            // Settings strings set the server's process name and the user-query flag the client
            // then reports.
            using (var s = new StandInSession(null, "ProcessName=FinalTestServer", "UserQuery=false"))
            {
                s.ConnectAndLogin();
                Assert.True(ClientConnInfo.LOGIN_RESULT);
                Assert.Contains("[SUCCESS]", ClientConnInfo.LOGIN_MESSAGE);
                // A successful login raises exactly one info event.
                Assert.Equal(1, s.InfoEvents);
                Assert.True(s.Mgr.IsConnect);
                Assert.True(s.Mgr.GetClientInfoState());
                Assert.Equal("FinalTestServer", s.Mgr.ProcessName);
                // The connection info comes from the server: user query off as configured, and
                // file transfer on.
                var info = s.Mgr.GetAdaptorHandler.GetConnectionInfo;
                Assert.False(info.bUserQuery);
                Assert.True(info.bFileTransferUse);
                Assert.False(s.Mgr.GetAdaptorHandler.GetPortDistributionConnState);
                Assert.True(s.Mgr.GetLastCommandTime() >= 0);
                Assert.True(s.Mgr.GetLastStreamTime() >= 0);
            }
        }

        [Fact]
        public void UnregisteredHostFailsAndTheLinksDrop()
        {
            // HostID is rewritten to an unregistered name, so the server rejects the login.
            using (var s = new StandInSession(c => c.Element("HostID").Value = "NOBODY"))
            {
                int drops = 0;
                s.Mgr.GetAdaptorHandler.CommandDisconnectAlarmEvent += (o, e) => drops++;
                s.ConnectAndLogin();
                Assert.False(ClientConnInfo.LOGIN_RESULT);
                Assert.DoesNotContain("[SUCCESS]", ClientConnInfo.LOGIN_MESSAGE);
                // LOGIN_TIMEOUT (3 s) later the adaptor drops both links
                Assert.True(StandInSession.WaitFor(() => drops > 0 && !s.Server.Command.Connected && !s.Server.Stream.Connected));
                // the abort leaves the state a drop leaves, and the next connect works
                Assert.False(s.Mgr.IsConnect || s.Mgr.CommandSocketConn || s.Mgr.StreamSocketConn || s.Mgr.GetClientInfoState());
                // Connect on the same manager succeeds again and, still unregistered, drops again,
                // so drops passes 1.
                Assert.True(s.Mgr.Connect(s.ConfigPath));
                Assert.True(StandInSession.WaitFor(() => drops > 1 && !s.Server.Command.Connected && !s.Server.Stream.Connected));
            }
        }

        [Fact]
        public void DistributionServerHandsOverToTheFinalServer()
        {
            // The final server starts first so the distribution server can be given its command
            // and stream ports.
            using (var final = new StandInSession(null, "ProcessName=FinalServer"))
            using (var dist = StandInSession.StartServer("ProcessName=PortDistribution", "PortDistribution=true",
                "FinalCommandPort=" + final.Server.Settings.CommandPort, "FinalStreamPort=" + final.Server.Settings.StreamPort))
            {
                // The client config points only at the distribution server.
                string path = AdaptorConfigTests.WriteConfig(dist.Settings.CommandPort, dist.Settings.StreamPort);
                Assert.True(final.Mgr.Connect(path));
                Assert.True(StandInSession.WaitFor(() => final.Mgr.GetAdaptorHandler.GetPortDistributionConnState));
                // No info event arrives while connected to the distribution server.
                Assert.Equal(0, final.InfoEvents);
                // the login on the distribution server hands over; the reconnect timer moves the links
                Assert.True(StandInSession.WaitFor(() => final.LoginAlarms > 0, 20000), "no login on the final server");
                Assert.True(ClientConnInfo.LOGIN_RESULT);
                Assert.Equal("FinalServer", final.Mgr.ProcessName);
                Assert.False(final.Mgr.GetAdaptorHandler.GetPortDistributionConnState);
                // Both links end on the final server, and the distribution link drops.
                Assert.True(final.Server.Command.Connected && final.Server.Stream.Connected);
                Assert.True(StandInSession.WaitFor(() => !dist.Command.Connected));
            }
        }

        [Fact]
        public void ChecksTheServerAndSyncsTime()
        {
            using (var s = new StandInSession(null, "ProcessName=CheckedServer"))
            {
                var pc = s.Mgr.MgrComConn;
                // Before connecting, the stream check fails.
                Assert.False(pc.ComCheckConnectStreamState());
                s.ConnectAndLogin();
                Assert.True(s.Mgr.CheckServerState());
                // Both replies carry the server's process name; the stream reply arrives on
                // another thread, hence WaitFor.
                Assert.Equal("CheckedServer", pc.ComGetCommandMessage());
                Assert.True(StandInSession.WaitFor(() => pc.ComGetStreamMessage() == "CheckedServer"));

                Assert.True(pc.ComCheckConnectState());
                var sw = Stopwatch.StartNew();
                Assert.True(pc.ComCheckConnectStreamState());
                // the last stream time is that request's, not the handling of its reply
                Assert.True(s.Mgr.GetLastStreamTime() >= sw.ElapsedMilliseconds / 2);

                // false only fetches the server time; true also applies it.
                Assert.True(s.Mgr.MgrConn.WaitSyncTimeServer(false));
                // applying the time goes through kernel32 SetLocalTime: the stubs/SetLocalTime stand-in under Mono
                Assert.True(s.Mgr.MgrConn.WaitSyncTimeServer(true));

                // a time sync on one thread and queries on another each get their own reply
                var syncs = Task.Run(() => Enumerable.Range(0, 100).Count(i => s.Mgr.MgrConn.WaitSyncTimeServer(false)));
                // 100 user queries run here while 100 syncs run on a pool thread; every call must
                // succeed on both threads.
                Assert.Equal(100, Enumerable.Range(0, 100).Count(i => s.Mgr.MgrConn.WaitUserQuery("SELECT 1") != null));
                Assert.Equal(100, syncs.Result);
            }
        }

        [Fact]
        public void ServerMessagesAndTestListReloadMarks()
        {
            using (var s = new StandInSession())
            {
                s.ConnectAndLogin();
                s.Server.SendMiddlewareMessage("Line stops at 12:00");
                // The pushed text is kept as the handler's middleware message.
                Assert.True(StandInSession.WaitFor(() => s.Mgr.GetAdaptorHandler.GetMiddlewareMessage == "Line stops at 12:00"));

                // The reload mark for station 12 is set only by the server push and is cleared by
                // SetStationTestListReloadStateOff.
                Assert.False(s.Mgr.CheckStationTestListReload(12));
                s.Server.SendTestListReload(12);
                Assert.True(StandInSession.WaitFor(() => s.Mgr.CheckStationTestListReload(12)));
                Assert.Contains(12, s.Mgr.GetAdaptorHandler.GetReloadNeedStation());
                s.Mgr.SetStationTestListReloadStateOff(12);
                Assert.False(s.Mgr.CheckStationTestListReload(12));
            }
        }

        [Fact]
        public void DisconnectsAndRunsTheComPath()
        {
            using (var s = new StandInSession())
            {
                s.ConnectAndLogin();
                Assert.True(s.Mgr.Disconnect());
                Assert.False(s.Mgr.IsConnect);
                Assert.True(StandInSession.WaitFor(() => !s.Server.Command.Connected && !s.Server.Stream.Connected));

                var pc = s.Mgr.MgrComConn;
                // ComSetConfigureFile returns the path it accepted, or an empty string when the
                // file does not exist.
                Assert.Equal(s.ConfigPath, pc.ComSetConfigureFile(s.ConfigPath));
                Assert.Equal("", pc.ComSetConfigureFile(s.ConfigPath + ".missing"));
                Assert.True(pc.ComClientTryConnet());
                Assert.True(StandInSession.WaitFor(() => pc.ComGetClientInfo()));
                Assert.True(pc.ComGetClientSocketConnect() && pc.ComGetClientStreamSocketConnect() && pc.ComGetAdaptorConnectState());
                Assert.True(pc.ComClientTryDisconnect());
                // After ComClientTryDisconnect both sockets are down and the client info state is
                // cleared.
                Assert.False(pc.ComGetClientSocketConnect() || pc.ComGetClientStreamSocketConnect() || pc.ComGetClientInfo());

                // made as COM makes it where Configure\ClientInformation.xml does not load (or is missing): its
                // reconnect timer connects only once a configuration is set, and not after ComClientTryDisconnect
                string strFolder = Directory.GetCurrentDirectory();
                string strConfigure = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Configure")).FullName;
                File.Copy(AdaptorConfigTests.WriteConfig(s.Server.Settings.CommandPort, s.Server.Settings.StreamPort, c => c.Element("HostID").Remove()), Path.Combine(strConfigure, "ClientInformation.xml"));
                Directory.SetCurrentDirectory(Path.GetDirectoryName(strConfigure));
                IComXPCAdaptor com = new XAdaptorPC();
                // Restored right after construction because the current directory is process-wide
                // state.
                Directory.SetCurrentDirectory(strFolder);
                Assert.False(StandInSession.WaitFor(() => com.ComGetClientSocketConnect(), 6500));
                Assert.Equal(s.ConfigPath, com.ComSetConfigureFile(s.ConfigPath));
                Assert.True(com.ComClientTryConnet());
                Assert.True(StandInSession.WaitFor(() => ClientConnInfo.LOGIN_MESSAGE.Contains("[SUCCESS]")));
                Assert.True(com.ComClientTryDisconnect());
                Assert.False(StandInSession.WaitFor(() => com.ComGetClientSocketConnect(), 7000));
                ((IDisposable)com).Dispose();

                // one disposed once its configuration is set: its reconnect timer stops with it
                Directory.SetCurrentDirectory(Path.GetDirectoryName(strConfigure));
                IComXPCAdaptor gone = new XAdaptorPC();
                Directory.SetCurrentDirectory(strFolder);
                Assert.Equal(s.ConfigPath, gone.ComSetConfigureFile(s.ConfigPath));
                ((IDisposable)gone).Dispose();
                // Checked from the server side: no command connection appears within 7 s after
                // Dispose.
                Assert.False(StandInSession.WaitFor(() => s.Server.Command.Connected, 7000));
            }
        }
    }
}
