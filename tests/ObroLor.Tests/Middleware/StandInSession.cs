using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using ObroLor.Net.XAdaptor.Manager;
using ObroLor.Stubs.MiddlewareStandIn;
using ObroLor.Tests.Adaptor;
using ObroLor.Tests.Base;
using Xunit;

namespace ObroLor.Tests.Middleware
{
    /// <summary>
    /// XAdaptorPC keeps static state (connect wait events, locks, ClientConnInfo): every test class
    /// that connects an adaptor joins this collection.
    /// </summary>
    [CollectionDefinition("XAdaptor", DisableParallelization = true)]
    public class XAdaptorCollection { }

    /// <summary>
    /// An in-process middleware stand-in on free ports and an XAdaptorManager pointed at it
    /// through a copy of the shipped configuration.
    /// </summary>
    internal sealed class StandInSession : IDisposable
    {
        public readonly StandInServer Server;
        public readonly XAdaptorManager Mgr = new XAdaptorManager();
        public readonly string ConfigPath;
        public int LoginAlarms, InfoEvents;

        public StandInSession(Action<XElement> changeConfig = null, params string[] settings)
        {
            Server = StartServer(settings);
            ConfigPath = AdaptorConfigTests.WriteConfig(Server.Settings.CommandPort, Server.Settings.StreamPort, changeConfig);
            Mgr.GetAdaptorHandler.LoginAlarmEvent += (s, e) => Interlocked.Increment(ref LoginAlarms);
            Mgr.GetAdaptorHandler.ConnectionInfoRecvEvent += (s, e) => Interlocked.Increment(ref InfoEvents);
        }

        public static StandInServer StartServer(params string[] settings)
        {
            var server = new StandInServer(new StandInSettings(settings));
            if (server.Settings.Text("CommandPort", null) == null) server.Settings.Set("CommandPort", FrameLinkTests.FreePort());
            if (server.Settings.Text("StreamPort", null) == null) server.Settings.Set("StreamPort", FrameLinkTests.FreePort());
            server.Start();
            return server;
        }

        /// <summary>Connects and waits (pumping the adaptor's window messages) for the login reply.</summary>
        public void ConnectAndLogin()
        {
            Assert.True(Mgr.Connect(ConfigPath));
            Assert.True(WaitFor(() => LoginAlarms > 0), "no login reply");
        }

        /// <summary>Pumps Application.DoEvents (the adaptor's WinForms timer) until the condition holds.</summary>
        public static bool WaitFor(Func<bool> condition, int ms = 10000)
        {
            var sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.ElapsedMilliseconds > ms) return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        public void Dispose()
        {
            try
            {
                Mgr.Disconnect();
                ((IDisposable)Mgr.GetAdaptorHandler).Dispose();
            }
            finally
            {
                Server.Dispose();
            }
        }
    }
}
