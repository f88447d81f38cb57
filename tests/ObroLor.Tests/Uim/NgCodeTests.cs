using System.Collections.Generic;
using System.Data;
using ObroLor.Net.XAdaptor.PC;
using ObroLor.Net.XAdaptor.PC.O2Sensor.NgCode;
using Xunit;
using P = ObroLor.Net.XAdaptor.PC.O2Sensor.NgCode.DBSchemaMap.eHistProcTableList;

namespace ObroLor.Tests.Uim
{
    /// <summary>
    /// Seed rows (Sql/40_NgCode.sql): O2S-0001 on pallet PLT01 passed loading, failed the leak test
    /// above its maximum and the function test below step 5's minimum; unloaded as LK02, then PASS.
    /// O2S-0002 on PLT03 failed both with a field left empty.
    /// </summary>
    [Collection("XAdaptor")]
    public class NgCodeTests : IClassFixture<UimSession>
    {
        private readonly UimSession fx;
        private readonly XAdaptorPC pc;
        private readonly NGCodeMgr mgr;
        public NgCodeTests(UimSession fixture)
        {
            fx = fixture;
            pc = (XAdaptorPC)fx.S.Mgr.GetAdaptorHandler;
            mgr = pc.GetNgCodeMgr();
            Assert.Same(mgr, pc.GetNgCodeMgr());
        }

        private Dictionary<P, DataRow> History() { return mgr.GetProcResult("O2S-0001", "PLT01", false); }

        [Fact]
        public void NGCodeHistoryIsNewestFirst()
        {
            Assert.Equal(new[] { "PASS", "LK02" }, mgr.GetNGCodeHistory("O2S-0001"));
        }

        [Fact]
        public void ProcResultHasEveryStepOrStopsAtTheFirst()
        {
            Dictionary<P, DataRow> all = History();
            Assert.Equal(13, all.Count);
            Assert.Equal("PL", all[P.HIST_ProdLoad]["TestID"]);
            Assert.Equal("KEY-LK-0001", all[P.HIST_Leak]["LogAccessKey"]);
            Assert.Equal("240", all[P.HIST_Function]["ProcNo"]);
            Assert.Null(all[P.HIST_PreMeas]);

            Dictionary<P, DataRow> first = mgr.GetProcResult("O2S-0001", "PLT01", true);
            Assert.Equal(P.HIST_ProdLoad, Assert.Single(first).Key);
        }

        [Fact]
        public void NGProcessIsTheFirstStepWithARow()
        {
            var ng = mgr.GetNGProcess("O2S-0001", "PLT01");
            Assert.Equal(P.HIST_ProdLoad, ng.Item1);
            Assert.Equal("PL", ng.Item2["TestID"]);
            Assert.False(ng.Item3);
            // a product with no history: the first step, without a row
            Assert.Equal(System.Tuple.Create(P.HIST_ProdLoad, (DataRow)null, true), mgr.GetNGProcess("O2S-NONE", "PLT01"));
            // the pallet it is loaded on now
            Assert.Equal("PLT02", new NGHistDBFinder(pc).GetCurrentPalletID("O2S-0001"));
        }

        [Fact]
        public void NGCodeFromTheLeakValuesAndTheFailingStep()
        {
            Dictionary<P, DataRow> all = History();
            Assert.Equal("PASS", mgr.GetNGCode(P.HIST_ProdLoad, all[P.HIST_ProdLoad]));
            Assert.Equal("LK02", mgr.GetNGCode(P.HIST_Leak, all[P.HIST_Leak]));
            Assert.Equal("FT05L", mgr.GetNGCode(P.HIST_Function, all[P.HIST_Function]));
            Assert.Equal("NTH", mgr.GetNGCode(P.HIST_PreMeas, null));

            Assert.Equal(new Dictionary<string, string> { { "LK02", "NG" } }, mgr.GetNGCodeDictionary(P.HIST_Leak, all[P.HIST_Leak]));
            Assert.Equal(new Dictionary<string, string> { { "FT05L", "NG" } }, mgr.GetNGCodeDictionary(P.HIST_Function, all[P.HIST_Function]));
            Assert.Equal(new Dictionary<string, string> { { "PASS", "-" } }, mgr.GetNGCodeDictionary(P.HIST_ProdLoad, all[P.HIST_ProdLoad]));
            Assert.Equal(new Dictionary<string, string> { { "NTH", "-" } }, mgr.GetNGCodeDictionary(P.HIST_PreMeas, null));

            // a limit or a measured value left empty: the test's code to check
            Dictionary<P, DataRow> blank = mgr.GetProcResult("O2S-0002", "PLT03", false);
            Assert.Equal("LK99", mgr.GetNGCode(P.HIST_Leak, blank[P.HIST_Leak]));
            Assert.Equal("FT99", mgr.GetNGCode(P.HIST_Function, blank[P.HIST_Function]));
        }

        [Fact]
        public void ReworkTypeOfACode()
        {
            Assert.Equal(DBSchemaMap.eReworkType.Scrap, mgr.GetReworkType("LK02"));
            Assert.Equal(DBSchemaMap.eReworkType.M_Rework, mgr.GetReworkType("FT05L"));
            Assert.Equal(DBSchemaMap.eReworkType.Unknown, mgr.GetReworkType("NOPE"));
            // PL99's rework type "?" names none
            Assert.Equal(DBSchemaMap.eReworkType.Unknown, mgr.GetReworkType("PL99"));

            // a code table without rows (none registered yet) names none either
            int n;
            fx.S.Server.Query("START TRANSACTION", out n);
            try
            {
                fx.S.Server.Query("DELETE FROM INFO_NGCode", out n);
                Assert.Equal(DBSchemaMap.eReworkType.Unknown, new NGCodeMgr(pc).GetReworkType("LK02"));
            }
            finally { fx.S.Server.Query("ROLLBACK", out n); }
        }
    }
}
