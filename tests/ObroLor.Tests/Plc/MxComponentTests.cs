using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using ObroLor.PLC;
using ObroLor.PLC.Interface;
using ObroLor.PLC.Interface.MxComponent;
using Xunit;

namespace ObroLor.Tests.Plc
{
    /// <summary>
    /// The stand-in on one port, logical stations 1 and 2 pointed at it, and the MX Component
    /// sample opened on them.
    /// </summary>
    public sealed class MxLink : IDisposable
    {
        public PlcStandIn.PlcStandIn Plc;
        public PLCCommMxCMgr Mgr;
        /// <summary>
        /// Each entry pairs the event sender with the template it reported.
        /// </summary>
        public BlockingCollection<Tuple<object, PLCAddressTemplate>> Changes = new BlockingCollection<Tuple<object, PLCAddressTemplate>>();
        public bool Opened;

        public MxLink()
        {
            // Only the first port is used; both stations point at it below.
            Plc = PlcKit.StartStandIn(out int port, out _);
            Plc.Set("M100", 1);
            // The value is host:port; because environment variables are process-wide, the other
            // tests pick different station numbers.
            Environment.SetEnvironmentVariable("ACTUTL_STATION_1", "127.0.0.1:" + port);
            Environment.SetEnvironmentVariable("ACTUTL_STATION_2", "127.0.0.1:" + port);
            // Unlike the stop/close tests, this opens the repository config directly instead of a
            // copy with other station numbers.
            Mgr = (PLCCommMxCMgr)PLCInstanciation.CreatePLCCommManager(ConnectionType.Mitsubishi_MxComponent, PlcKit.RepoFile("001_ObroLorPLC/PLCAddress.MxComponent.xml"));
            Mgr.EventChangeUpdate.OnReceive += (s, d) => Changes.Add(Tuple.Create(s, (PLCAddressTemplate)d));
            Opened = Mgr.OpenPLCConnection();
        }

        public void Dispose()
        {
            Mgr.ClosePLCConnection();
            Plc.Dispose();
        }
    }

    [Collection("Plc")]
    public class MxComponentTests : IClassFixture<MxLink>
    {
        private readonly MxLink _link;

        public MxComponentTests(MxLink link) { _link = link; }

        private PLCAddressTemplate Tmplt(string name) => _link.Mgr.AddrMgr.FindPLCAddressElementByDataName(name);

        [Fact]
        public void OpenScansOnceThenMonitorsTheOperationArea()
        {
            Assert.True(_link.Opened);
            Assert.True(_link.Mgr.OperationStarted);
            Assert.Equal("1", Tmplt("READY").Value);
            // Drains reports until 300 ms pass without one, so the next report taken comes from
            // the change below.
            while (_link.Changes.TryTake(out _, 300)) { }

            _link.Plc.Set("D100", 77);

            Assert.True(_link.Changes.TryTake(out var change, 5000));
            // The sender is the MX device link, and the payload is the very template held by the
            // address map, already holding "77".
            Assert.IsType<PLCDeviceMXC>(change.Item1);
            Assert.Same(Tmplt("COMMAND"), change.Item2);
            Assert.Equal("77", change.Item2.Value);

            // A negative word is reported signed as well.
            _link.Plc.Set("D100", -77);
            Assert.True(_link.Changes.TryTake(out change, 5000));
            Assert.Equal("-77", change.Item2.Value);
        }

        [Fact]
        public void ReadsByTemplateReversedAndStoredValue()
        {
            PlcKit.SetAscii(_link.Plc, "D", 210, "AB12CD34EF");
            _link.Plc.Set("M200", 1);

            Assert.Equal("AB12CD34EF", _link.Mgr.ReadDevice(Tmplt("MODEL")));
            // The true argument swaps each pair of characters: "AB12" becomes "BA21".
            Assert.Equal("BA21DC43FE", _link.Mgr.ReadDevice(Tmplt("MODEL"), true));
            Assert.Equal("1", _link.Mgr.ReadDevice(Tmplt("RESULT_OK")));
            Assert.Equal("1", _link.Mgr.GetDeviceValue(Tmplt("RESULT_OK")));
            // A BIT entry reads its own point, not the word of 16 points from it.
            _link.Plc.Set("M201", 1);
            Assert.Equal("1", _link.Mgr.ReadDevice(Tmplt("RESULT_OK")));
        }

        [Fact]
        public void UpdateAllSelectUpdateAndDataScanRefreshTemplates()
        {
            _link.Plc.Set("D200", 11);
            // Each refresh path stores a new value in the template: UpdateAll, SelectUpdate for
            // one data entry, and a data-area rescan.
            _link.Mgr.UpdateAll(true);
            Assert.Equal("11", Tmplt("COUNT").Value);

            _link.Plc.Set("D200", 12);
            _link.Mgr.SelectUpdate(PLCCommDefinition.ePLCAreaType.Data, Tmplt("COUNT"), true);
            Assert.Equal("12", _link.Mgr.GetDeviceValue(Tmplt("COUNT")));

            _link.Plc.Set("D200", 13);
            _link.Mgr.NowScanDataArea();
            Assert.Equal("13", Tmplt("COUNT").Value);
        }

        [Fact]
        public void WritesWithVerification()
        {
            Assert.True(_link.Mgr.WriteDevice(Tmplt("COUNT"), "-321", true));
            Assert.Equal(-321, _link.Plc.Get("D200"));
            Assert.Equal("-321", _link.Mgr.ReadDevice(Tmplt("COUNT")));

            // Four hex pairs write X, Y, 9, 9 and leave D214 zero, so the five words of MODEL end
            // in a null.
            Assert.True(_link.Mgr.WriteDevice(Tmplt("MODEL"), "58593939", true));
            Assert.Equal(new[] { 'X', 'Y', '9', '9', '\0' }, new[] { 210, 211, 212, 213, 214 }.Select(a => (char)_link.Plc.Get("D" + a)));

            // M201 is set beforehand, and writing RESULT_OK changes only M200, so M201 stays 1.
            _link.Plc.Set("M201", 1);
            Assert.True(_link.Mgr.WriteDevice(Tmplt("RESULT_OK"), "1", true));
            Assert.Equal(1, _link.Plc.Get("M200"));
            Assert.Equal(1, _link.Plc.Get("M201"));
        }
    }

    [Collection("Plc")]
    public class MxComponentStopCloseTests
    {
        [Fact]
        public void StopEndsMonitoringAndCloseEndsTheLinks()
        {
            using (var plc = PlcKit.StartStandIn(out int port, out _))
            {
                // Stations 11 and 12 are not used by the fixture, so its settings don't clash with
                // these.
                Environment.SetEnvironmentVariable("ACTUTL_STATION_11", "127.0.0.1:" + port);
                Environment.SetEnvironmentVariable("ACTUTL_STATION_12", "127.0.0.1:" + port);
                string path = PlcKit.Config("PLCAddress.MxComponent.xml", "11", "12");
                var mgr = (PLCCommMxCMgr)PLCInstanciation.CreatePLCCommManager(ConnectionType.Mitsubishi_MxComponent, path);
                var changes = new BlockingCollection<object>();
                mgr.EventChangeUpdate.OnReceive += (s, d) => changes.Add(d);
                Assert.True(mgr.OpenPLCConnection());

                // Stopping ends monitoring but keeps the links open: after draining, a change to
                // D100 brings no report within a second.
                Assert.True(mgr.StopPLCOperation());
                Assert.False(mgr.OperationStarted);
                while (changes.TryTake(out _, 300)) { }
                plc.Set("D100", 5);
                Assert.False(changes.TryTake(out _, 1000));

                // Closing then shuts both the read and the write link.
                Assert.True(mgr.ClosePLCConnection());
                Assert.False(mgr.PLCManagers[PLCCommDefinition.ePLCRWType.Read].IsOpened);
                Assert.False(mgr.PLCManagers[PLCCommDefinition.ePLCRWType.Write].IsOpened);
                File.Delete(path);
            }
        }

        [Fact]
        public void OpenFailsForStationWithoutAddress()
        {
            // Stations 98 and 99 have no environment variable set, so there is no address to
            // connect to and the open fails.
            string path = PlcKit.Config("PLCAddress.MxComponent.xml", "98", "99");
            var mgr = PLCInstanciation.CreatePLCCommManager(ConnectionType.Mitsubishi_MxComponent, path);

            Assert.False(mgr.OpenPLCConnection());
            Assert.False(mgr.OperationStarted);
            // Stop, update and close pass over the links that did not open.
            Assert.True(mgr.StopPLCOperation());
            // Refreshing over links that never opened does not throw.
            mgr.UpdateAll(true);
            Assert.True(mgr.ClosePLCConnection());
            File.Delete(path);
        }

        [Fact]
        public void AGonePlcReportsNoChangesAndFailsReadsAndWrites()
        {
            using (var plc = PlcKit.StartStandIn(out int port, out _))
            {
                Environment.SetEnvironmentVariable("ACTUTL_STATION_13", "127.0.0.1:" + port);
                Environment.SetEnvironmentVariable("ACTUTL_STATION_14", "127.0.0.1:" + port);
                string path = PlcKit.Config("PLCAddress.MxComponent.xml", "13", "14");
                var mgr = (PLCCommMxCMgr)PLCInstanciation.CreatePLCCommManager(ConnectionType.Mitsubishi_MxComponent, path);
                var changes = new BlockingCollection<object>();
                mgr.EventChangeUpdate.OnReceive += (s, d) => changes.Add(d);
                // M100 is set before the open so the first scan finds it already set.
                plc.Set("M100", 1);
                Assert.True(mgr.OpenPLCConnection());
                while (changes.TryTake(out _, 300)) { }

                // The monitor reports no zeros for READY, reads give nothing and writes fail.
                plc.Dispose();
                // Failed reads are not reported as changes, so no report arrives within a second.
                Assert.False(changes.TryTake(out _, 1000));
                Assert.Equal(string.Empty, mgr.ReadDevice(mgr.AddrMgr.FindPLCAddressElementByDataName("COUNT")));
                // The write reports failure as false rather than throwing.
                Assert.False(mgr.WriteDevice(mgr.AddrMgr.FindPLCAddressElementByDataName("COUNT"), "5"));
                Assert.True(mgr.ClosePLCConnection());
                File.Delete(path);
            }
        }
    }
}
