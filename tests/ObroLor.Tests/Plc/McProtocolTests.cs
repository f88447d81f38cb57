using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using ObroLor.PLC;
using ObroLor.PLC.Interface;
using ObroLor.PLC.Interface.McProtocol;
using ObroLor.PLC.Interface.MxComponent;
using Xunit;

namespace ObroLor.Tests.Plc
{
    /// <summary>
    /// Reads only the sample file in the repository; nothing here opens a connection.
    /// </summary>
    public class AddressMapTests
    {
        [Fact]
        public void SampleMapLoadsAndAddressesAreFound()
        {
            var mgr = new PLCAddressManager(PlcKit.RepoFile("001_ObroLorPLC/PLCAddress.xml"));

            Assert.True(mgr.AutoConnection);
            Assert.Equal("5011", mgr.ConnInfoDictionary["PLC_WRITE"].Port);
            Assert.Equal("MODEL", mgr.FindPLCAddressElement("D210").DataName);
            Assert.Equal("D100", mgr.FindPLCAddressElementByDataName("COMMAND").AddressKey);
            Assert.Null(mgr.FindPLCAddressElementByDataName("NO_SUCH"));
            // D213 lies inside MODEL, which starts at D210 and spans five words up to D214, so the
            // associated lookup finds MODEL; D215 is one past its end and gives null.
            Assert.Equal("MODEL", mgr.FindPLCAddressElementByAssociatedKeyAddress("D213", mgr.DataDictionary).DataName);
            Assert.Null(mgr.FindPLCAddressElementByAssociatedKeyAddress("D215", mgr.DataDictionary));
            // The section is chosen by data name: READY sits in the operation area, RESULT_OK in
            // the data area, and an unknown name gives None.
            Assert.Equal(PLCCommDefinition.ePLCAreaType.Operation, mgr.AddressSectionCheck("READY"));
            Assert.Equal(PLCCommDefinition.ePLCAreaType.Data, mgr.AddressSectionCheck("RESULT_OK"));
            Assert.Equal(PLCCommDefinition.ePLCAreaType.None, mgr.AddressSectionCheck("NO_SUCH"));
        }

        [Fact]
        public void ManagerIsMadeForEachConnectionType()
        {
            string path = PlcKit.RepoFile("001_ObroLorPLC/PLCAddress.xml");

            // Both factories, PLCInstanciation and PLCConnectionManager, map the connection type
            // to the matching manager class.
            Assert.IsType<PLCCommMcPMgr>(PLCInstanciation.CreatePLCCommManager(ConnectionType.Mitsubishi_McProtocol, path));
            Assert.IsType<PLCCommMxCMgr>(PLCInstanciation.CreatePLCCommManager(ConnectionType.Mitsubishi_MxComponent, path));
            var mgr = (PLCCommMcPMgr)PLCConnectionManager.CreateCommManager(ConnectionType.Mitsubishi_McProtocol, path);
            // One manager for the read link and one for the write link; the sample's five entries
            // are split between the data and operation dictionaries.
            Assert.Equal(2, mgr.PLCManagers.Count);
            Assert.Equal(5, mgr.AddrMgr.DataDictionary.Count + mgr.AddrMgr.OperationDictionary.Count);
            Assert.IsType<PLCCommMxCMgr>(PLCConnectionManager.CreateCommManager(ConnectionType.Mitsubishi_MxComponent, path));
        }
    }

    /// <summary>
    /// One stand-in and one manager opened on the sample config, shared by the tests of McProtocolTests.
    /// </summary>
    public sealed class McLink : IDisposable
    {
        public PlcStandIn.PlcStandIn Plc;
        public PLCCommMcPMgr Mgr;
        /// <summary>
        /// Each report's payload is cast to string; a BlockingCollection lets the tests wait for
        /// reports raised on the scan thread.
        /// </summary>
        public BlockingCollection<string> Changes = new BlockingCollection<string>();
        /// <summary>
        /// The open result is kept and not asserted here, so a failed open surfaces as a failing
        /// test instead of a broken fixture.
        /// </summary>
        public bool Opened;
        private readonly string _path;

        public McLink()
        {
            // M100 is set before the open so the first scan already sees it.
            Plc = PlcKit.StartStandIn(out int read, out int write);
            Plc.Set("M100", 1);
            _path = PlcKit.Config("PLCAddress.xml", read.ToString(), write.ToString());
            Mgr = (PLCCommMcPMgr)PLCInstanciation.CreatePLCCommManager(ConnectionType.Mitsubishi_McProtocol, _path);
            // Subscribed before OpenPLCConnection, so reports from the first scan are not missed.
            Mgr.EventChangeUpdate.OnReceive += (s, d) => Changes.Add((string)d);
            Opened = Mgr.OpenPLCConnection();
        }

        public void Dispose()
        {
            Mgr.ClosePLCConnection();
            Plc.Dispose();
            File.Delete(_path);
        }
    }

    [Collection("Plc")]
    public class McProtocolTests : IClassFixture<McLink>
    {
        private readonly McLink _link;

        public McProtocolTests(McLink link) { _link = link; }

        /// <summary>
        /// Returns the live template held by the manager's address map, so values stored by scans
        /// show through it.
        /// </summary>
        private PLCAddressTemplate Tmplt(string name) => _link.Mgr.AddrMgr.FindPLCAddressElementByDataName(name);

        [Fact]
        public void OpenConnectsBothLinksAndScansEveryWord()
        {
            Assert.True(_link.Opened);
            Assert.True(_link.Mgr.OperationStarted);
            Assert.True(_link.Mgr.PLCManagers[PLCCommDefinition.ePLCRWType.Read].IsOpened);
            Assert.True(_link.Mgr.PLCManagers[PLCCommDefinition.ePLCRWType.Write].IsOpened);
            // The first scan filled the template and reported it.
            Assert.Equal("1", Tmplt("READY").Value);
            // The first scan reports each word it filled; ToArray takes a snapshot without
            // consuming, and WaitFor polls because the reports arrive from another thread.
            Assert.True(PlcKit.WaitFor(() => _link.Changes.ToArray().Length >= 9));
            Assert.Contains("D214", _link.Changes.ToArray());
        }

        [Fact]
        public void ReadsDecimalAsciiAndBitByKeyAndTemplate()
        {
            _link.Plc.Set("D200", 1234);
            PlcKit.SetAscii(_link.Plc, "D", 210, "AB12CD34EF");
            _link.Plc.Set("M200", 1);

            Assert.Equal("1234", _link.Mgr.ReadDevice("D200"));
            Assert.Equal("AB12CD34EF", _link.Mgr.ReadDevice(Tmplt("MODEL")));
            // Lowercase letters, spaces and signs are text as well.
            PlcKit.SetAscii(_link.Plc, "D", 210, "ab-12 cd.x");
            Assert.Equal("ab-12 cd.x", _link.Mgr.ReadDevice(Tmplt("MODEL")));
            Assert.Equal("1", _link.Mgr.ReadDevice(Tmplt("RESULT_OK")));
            // D9999 reads as an empty string here, not as an exception.
            Assert.Equal(string.Empty, _link.Mgr.ReadDevice("D9999"));
        }

        [Fact]
        public void WritesEachDataTypeWithVerification()
        {
            Assert.True(_link.Mgr.WriteDevice(Tmplt("COUNT"), "321", true));
            Assert.Equal(321, _link.Plc.Get("D200"));
            // A negative value round-trips as signed decimal: -5 is written and read back by key
            // as "-5".
            Assert.True(_link.Mgr.WriteDevice(Tmplt("COUNT"), "-5", true));
            Assert.Equal("-5", _link.Mgr.ReadDevice("D200"));

            // ASCII is written from hex, one character a word.
            Assert.True(_link.Mgr.WriteDevice(Tmplt("MODEL"), "5859393941", true));
            Assert.Equal(new[] { 'X', 'Y', '9', '9', 'A' }, new[] { 210, 211, 212, 213, 214 }.Select(a => (char)_link.Plc.Get("D" + a)));
            // A shorter value clears the words after it.
            Assert.True(_link.Mgr.WriteDevice(Tmplt("MODEL"), "5859", true));
            // Writing "5859" fills D210 and D211 with X and Y and zeroes D212 to D214, so the read
            // drops the zero words and gives "XY".
            Assert.Equal(new[] { 'X', 'Y', '\0', '\0', '\0' }, new[] { 210, 211, 212, 213, 214 }.Select(a => (char)_link.Plc.Get("D" + a)));
            Assert.Equal("XY", _link.Mgr.ReadDevice(Tmplt("MODEL")));
            // So does a shorter value set on the template itself.
            Assert.True(_link.Mgr.WriteDevice(Tmplt("MODEL"), "5859393941", true));
            // SetStringValue stores "4142" in the template, and WriteDevice with only the template
            // writes that stored value, clearing the words beyond it as well.
            Tmplt("MODEL").SetStringValue("4142");
            Assert.True(_link.Mgr.WriteDevice(Tmplt("MODEL")));
            Assert.Equal("AB", _link.Mgr.ReadDevice(Tmplt("MODEL")));

            // RESULT_OK is the bit M200: "1" sets it with verification, "0" clears it without.
            Assert.True(_link.Mgr.WriteDevice(Tmplt("RESULT_OK"), "1", true));
            Assert.Equal(1, _link.Plc.Get("M200"));
            Assert.True(_link.Mgr.WriteDevice(Tmplt("RESULT_OK"), "0", false));
            Assert.Equal(0, _link.Plc.Get("M200"));
        }

        [Fact]
        public void ChangeInPlcIsReportedWithItsAddress()
        {
            _link.Plc.Set("D100", 55);

            // Changes may already hold reports from other tests sharing the fixture, so the wait
            // also requires COMMAND's value to read "55".
            Assert.True(PlcKit.WaitFor(() => _link.Changes.ToArray().Length > 0 && Tmplt("COMMAND").Value == "55"));
            Assert.Contains("D100", _link.Changes.ToArray());
        }
    }

    [Collection("Plc")]
    public class McProtocolCloseTests
    {
        [Fact]
        public void NoReportsArriveAfterClose()
        {
            using (var plc = PlcKit.StartStandIn(out int read, out int write))
            {
                string path = PlcKit.Config("PLCAddress.xml", read.ToString(), write.ToString());
                var mgr = PLCInstanciation.CreatePLCCommManager(ConnectionType.Mitsubishi_McProtocol, path);
                var changes = new BlockingCollection<string>();
                mgr.EventChangeUpdate.OnReceive += (s, d) => changes.Add((string)d);
                Assert.True(mgr.OpenPLCConnection());

                // Closing also ends the operation, so OperationStarted reads false.
                Assert.True(mgr.ClosePLCConnection());
                Assert.False(mgr.OperationStarted);
                // Drains reports until 100 ms pass without one, so only reports after the change
                // below could count.
                while (changes.TryTake(out _, 100)) { }
                plc.Set("D100", 9);

                // The sample's loop reads every 3000 ms: a round still running would see the change.
                Assert.False(changes.TryTake(out _, 4000));
                File.Delete(path);
            }
        }

        [Fact]
        public void OpenFailsAfterTimeoutWhenNothingListens()
        {
            // Two free ports with nothing listening on them.
            string path = PlcKit.Config("PLCAddress.xml", Base.FrameLinkTests.FreePort().ToString(), Base.FrameLinkTests.FreePort().ToString());
            var mgr = PLCInstanciation.CreatePLCCommManager(ConnectionType.Mitsubishi_McProtocol, path);
            var sw = System.Diagnostics.Stopwatch.StartNew();

            Assert.False(mgr.OpenPLCConnection());
            // The open gives up only after at least about 2.9 s, and within 15 s.
            Assert.InRange(sw.ElapsedMilliseconds, 2900, 15000);
            Assert.False(mgr.OperationStarted);
            // Closing after a failed open still returns true.
            Assert.True(mgr.ClosePLCConnection());
            File.Delete(path);
        }

        [Fact]
        public void ReadsAndWritesFailWhenThePlcIsGone()
        {
            var plc = PlcKit.StartStandIn(out int read, out int write);
            string path = PlcKit.Config("PLCAddress.xml", read.ToString(), write.ToString());
            var mgr = PLCInstanciation.CreatePLCCommManager(ConnectionType.Mitsubishi_McProtocol, path);
            Assert.True(mgr.OpenPLCConnection());
            // The plain link closes before it opened, and reports a word it scans through EventPLC.
            var mod = new PLCModMgr(mgr.AddrMgr.ConnInfoDictionary["PLC_READ"]);
            Assert.True(mod.CloseDevice());
            var reports = new BlockingCollection<string>();
            mod.EventPLC += (a, v) => reports.Add(a + "=" + v);
            plc.Set("D200", 7);
            // IsOpened is polled until true before devices are added.
            mod.OpenDevice();
            Assert.True(PlcKit.WaitFor(() => mod.IsOpened));
            Assert.True(mod.AddDevices("D200"));
            // One scan, awaited with Wait, reports D200 through EventPLC as address and value,
            // giving "D200=7".
            mod.SingleScanStartAsync().Wait();
            Assert.True(reports.TryTake(out string report, 5000));
            Assert.Equal("D200=7", report);
            plc.Dispose();

            // A word the PLC no longer answers reads as nothing, not as 0; a block read by key
            // throws rather than giving zeros.
            Assert.Equal(string.Empty, mgr.ReadDevice(mgr.AddrMgr.FindPLCAddressElementByDataName("COUNT")));
            Assert.ThrowsAny<Exception>(() => mgr.ReadDevice("D210"));
            Assert.ThrowsAny<Exception>(() => mod.ReadDevice("D200"));
            // The write reports failure as false instead of throwing.
            Assert.False(mgr.WriteDevice(mgr.AddrMgr.FindPLCAddressElementByDataName("COUNT"), "5"));
            Assert.True(mgr.ClosePLCConnection());
            Assert.True(mod.CloseDevice());
            File.Delete(path);
        }
    }
}
