/*
 * Checks the SQL text and SqlCommand objects built by the LANLENOR, LSU and common protocol
 * builders, with no database involved. Query strings are matched by fragments. Commands go through
 * AssertBound, so each @name in their text has exactly one parameter. Inputs containing a single
 * quote or a closing bracket check quoting, which must come out doubled.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using ObroLor.Common.Protocol;
using ObroLor.Net;
using ObroLor.Net.BaseProtocol;
using Xunit;
using Lanlenor = ObroLor.Common.Protocol.LANLENOR;
using Lsu = ObroLor.Common.Protocol.LSU;

namespace ObroLor.Tests.Lib
{
    /// <summary>ParamSet and CommonParamSet are static tables rebuilt by each builder.</summary>
    [Collection("SqlParamSet")]
    public class SqlBuilderTests
    {
        /// <summary>Every @name in the SQL has exactly one parameter, and nothing else is bound.</summary>
        static void AssertBound(SqlCommand cmd)
        {
            // Distinct because a name used twice in the text needs only one parameter; both sides
            // are sorted so parameter order does not matter.
            var names = Regex.Matches(cmd.CommandText, @"@\w+").Cast<Match>().Select(m => m.Value).Distinct().OrderBy(n => n);
            Assert.Equal(names, cmd.Parameters.Cast<SqlParameter>().Select(p => p.ParameterName).OrderBy(n => n));
        }

        static object Value(SqlCommand cmd, string name) => cmd.Parameters[name].Value;

        /// <summary>
        /// Fills only the fields the test-list queries read; an empty string stands for a field
        /// that is not given.
        /// </summary>
        static PROCESS_PACKET Packet(string prodC, string type, string version, string prodCode, string testCode) => new PROCESS_PACKET
        {
            objProdNo_C = new[] { new STRING_16 { Data = prodC } }, objTestType = new[] { new STRING_8 { Data = type } },
            objTestListFileVersion = new[] { new STRING_4 { Data = version } }, objProductionCode = new[] { new STRING_4 { Data = prodCode } },
            objTestCode = new[] { new STRING_16 { Data = testCode } }
        };

        [Fact]
        public void TestListQueriesFilterOnGivenFieldsOnly()
        {
            var p = new Lanlenor.CustomProtocol_();
            // Empty arguments drop their filters, leaving only TestType and ProdCode in the inner
            // WHERE; C'1 is quoted as 'C''1'.
            string check = p.CheckTestListUpdate("C'1", "", "EOL", "", "P1");
            Assert.Contains("FROM PROD_TestList AS X WHERE TestType = 'EOL' AND ProdCode = 'P1' ) AS B", check);
            Assert.Contains("(SELECT * FROM STAT_TestCode AS Z) AS D ON A.ProdNo_C = 'C''1' AND", check);

            // With only product and test code given, the PROD_TestList select has no WHERE and the
            // test code filters STAT_TestCode instead.
            string find = p.QueryFindTestList(Packet("C1", "", "", "", "T9"));
            Assert.Contains("B.TestListData, ", find);
            Assert.Contains("FROM PROD_TestList AS X ) AS B", find);
            Assert.Contains("WHERE Z.TestCode = 'T9') AS D", find);
            // Passing true leaves the TestListData column out entirely.
            Assert.DoesNotContain("TestListData", p.QueryFindTestList(Packet("C1", "", "", "", ""), true));

            // Index 3 selects the TestListData3 column, aliased back to TestListData.
            string select = p.QuerySelectTestListData(Packet("C1", "EOL", "V2", "", ""), 3);
            Assert.Contains("K.TestListData3 AS 'TestListData', B.UseTLPosition", select);
            Assert.Contains("WHERE TestType = 'EOL' AND Version = 'V2' ) AS B", select);
        }

        [Fact]
        public void SummaryInsertsBindEveryColumn()
        {
            var p = new Lanlenor.CustomProtocol_();
            // With false as the last argument, ProductID is bound to PowerOFF.
            SqlCommand login = p.LoginInfoSummaryInsert("host1", "S1", false);
            AssertBound(login);
            Assert.Equal("PowerOFF", Value(login, "@ProductID"));
            Assert.Equal(SqlDbType.NVarChar, login.Parameters["@HostID"].SqlDbType);

            // An empty test type is bound as '-', and with test list number 2 the command still
            // binds TestlistNo as -1 and Result as CHECK.
            SqlCommand query = p.QueryTestListInfoSummaryInsert("host1", "S1", "1,2", 2, strTestType: "");
            AssertBound(query);
            Assert.Equal(new object[] { "CHECK", "-", "1,2", -1 }, new[] { "@Result", "@TestType", "@TestListCntID", "@TestlistNo" }.Select(n => Value(query, n)));

            // An empty TestListCntID drops that column and its parameter; setting it to 7 below
            // must bring both back, still fully bound.
            var item = new Lanlenor.HISTSummary { AccessStart = 5, TestListCntID = "", Host = "h", TestDT = new DateTime(2024, 1, 2), StationName = "EOL" };
            SqlCommand log = p.LogDataSummaryInsert(item);
            AssertBound(log);
            Assert.False(log.Parameters.Contains("@TestListCntID"));
            // The int AccessStart 5 is bound as long 5L, and TestDT keeps its value with type
            // DateTime2.
            Assert.Equal(new object[] { 5L, "h", new DateTime(2024, 1, 2) }, new[] { "@AccessStart", "@HostID", "@TestDT" }.Select(n => Value(log, n)));
            Assert.Equal(SqlDbType.DateTime2, log.Parameters["@TestDT"].SqlDbType);
            item.TestListCntID = "7";
            AssertBound(p.LogDataSummaryInsert(item));
        }

        [Fact]
        public void LogDataResultInsertBindsItsColumns()
        {
            var table = new DataTable();
            table.Columns.Add("No", typeof(long)); table.Columns.Add("TestDT", typeof(DateTime)); table.Columns.Add("LogData", typeof(string));
            DataRow row = table.Rows.Add(3L, new DateTime(2024, 5, 6), "PASS");
            // A closing bracket in the table name is doubled inside the brackets, so LOG]X becomes
            // [LOG]]X].
            SqlCommand cmd = new CommonCustomProtocol().LogDataResultInsert("LOG]X", row);
            Assert.StartsWith("INSERT INTO [LOG]]X] (", cmd.CommandText);
            AssertBound(cmd);
            Assert.Equal("PASS", Value(cmd, "@LogData"));
            // Size -1 makes LogData an unbounded string parameter.
            Assert.Equal(-1, cmd.Parameters["@LogData"].Size);
        }

        [Fact]
        public void LsuReferenceAndPalletQueriesQuoteTheirInput()
        {
            var p = new Lsu.CustomProtocol_();
            // R'1 is quoted as 'R''1'.
            Assert.Contains("B.RefSnrsID = 'R''1' AND", p.QueryRefModelAllInfo("R'1"));
            Assert.Contains("VALUES('R1', 'U2', 0, 0, '-'); END END;", p.QueryRefModelRegister("R1", "U2"));
            Assert.Contains("B.RefSnrsID = 'R1' AND B.UsagePlaceID = 'U1'", p.QueryRefModelSetCnt("R1", "U1"));
            // only this sensor's newest row, and only rows at this place, even when another row has the same time
            Assert.Contains("WHERE RefSnrsID = 'R1' AND LastUpdateDT = (", p.QueryRefModelChange("R1", "U2"));
            // The place query has the same newest-row shape, filtered by UsagePlaceID on alias A.
            Assert.Contains("WHERE A.UsagePlaceID = 'U1' AND LastUpdateDT = (", p.QueryRefModelLastSensorAtPlaceID("U1"));
            // Without a product id the pallet query ends at the pallet filter; with one, 'X''1' is
            // added before ORDER.
            Assert.EndsWith("A.PalletNumber = 'P7' ORDER BY A.No;", p.QueryMakePalletInfo("P7"));
            Assert.Contains("'P7' AND A.ProdID = 'X''1' ORDER", p.QueryMakePalletInfo("P7", "X'1"));
            // The table name is trimmed and split on the dot, and each part is bracketed with its
            // closing bracket doubled: " dbo . PPI]1 " becomes [dbo].[PPI]]1].
            Assert.Contains("FROM [dbo].[PPI]]1] AS A", p.QueryMakePPIInfo(" dbo . PPI]1 ", "N1", "L1"));
        }

        [Fact]
        public void LsuModelQueryJoinsTheProcessParameterTables()
        {
            // Process 0 takes parameters from ParamA and lists two PPI tables; process 1 has
            // parameter info turned off.
            var info = new ServerInfo("", 2);
            info.ProcessInfo[0] = new InfoProcess { nNum = 1, bParameterInfoUse = true, strParameterInfoTableName = "ParamA", strPreviousProcessInquiryTableName = "PPI_1,PPI_2" };
            info.ProcessInfo[1] = new InfoProcess { nNum = 2, bParameterInfoUse = false };
            var t = new XTable("ParamA");
            t.XTableAdd(0, "No", typeof(long), 0, false);
            t.XTableAdd(1, "Pressure", typeof(double), 0, true);
            var schema = new XTableInfo(new[] { t });
            var p = new Lsu.CustomProtocol_();

            string q = p.QueryMakeModelInfo(0, info, schema, "N1");
            // ParamA's Pressure column joins under the alias 'ParamA Pressure', while its No
            // column stays out.
            Assert.Contains("B.RiSetPoint, X.Pressure AS 'ParamA Pressure' FROM ParamA AS X, PROD_ModelParent AS B", q);
            Assert.EndsWith("AND B.PrtProdNo = X.PrtProdNo ;", q);
            Assert.DoesNotContain("X.No", q);
            // Process 1 uses no parameter table, so its query joins only the product tables.
            Assert.EndsWith("A.ProdNo = 'N1' AND B.PrtProdNo = A.PrtProdNo;", p.QueryMakeModelInfo(1, info, schema, "N1"));
            // The PPI list is strPreviousProcessInquiryTableName split on commas.
            Assert.Equal(new[] { "PPI_1", "PPI_2" }, p.GetProcessPPITableList(0, info, schema));
            info.ProcessInfo[0].strParameterInfoTableName = "A,B,C,D";
            // With this four-name list the builder returns text starting with ERROR instead of
            // SQL.
            Assert.StartsWith("ERROR", p.QueryMakeModelInfo(0, info, schema, "N1"));
        }

        [Fact]
        public void LsuLogInsertFillsBothTablesFromPalletRow()
        {
            var ds = new DataSet();
            DataTable pallets = ds.Tables.Add();
            foreach (string c in new[] { "PalletNumber", "PalletID", "PIndex", "ProdNo", "ProdID" }) pallets.Columns.Add(c);
            pallets.Rows.Add("P1 ", "ID1", "4", "N1", "X1");
            string key = null;
            // The key joins 17, 3 and "A" with dashes; 3 also picks table HIST_TestResultData_3.
            SqlCommand[] cmds = new Lsu.CustomProtocol_().InsertLogData(ref key, "A", 17, "T1", 3, ds, "/log/1", new byte[] { 9, 8 }, 1);
            Assert.Equal("17-3-A", key);
            Assert.StartsWith("INSERT INTO HIST_TestResultData_3 ", cmds[0].CommandText);
            AssertBound(cmds[0]);
            AssertBound(cmds[1]);
            // "P1 " is trimmed to P1 and the PIndex text "4" is bound as byte 4.
            Assert.Equal(new object[] { "P1", (byte)4, "/log/1" }, new[] { "@PalletNumber", "@PIndex", "@LogDataPath" }.Select(n => Value(cmds[0], n)));
            Assert.Equal(new byte[] { 9, 8 }, Value(cmds[0], "@LogData"));
            // The second command's LogData comes from the last argument, 1.
            Assert.Equal(new byte[] { 1 }, Value(cmds[1], "@LogData"));
            Assert.Equal(SqlDbType.NChar, cmds[1].Parameters["@PalletNumber"].SqlDbType);

            // With an empty suffix the key stops at 17-3.
            Assert.Equal("17-3", key = KeyWithoutPallet(ds));
            // An empty DataSet and no pallet arguments leave the first command null.
            Assert.Null(new Lsu.CustomProtocol_().InsertLogData(ref key, "", 1, "T", 1, new DataSet(), "", new byte[0])[0]);
        }

        /// <summary>
        /// Runs InsertLogData with explicit pallet fields and an empty suffix, checks that the
        /// explicit P9 wins over the DataSet's P1, and returns the key built.
        /// </summary>
        static string KeyWithoutPallet(DataSet ds)
        {
            string key = null;
            SqlCommand[] cmds = new Lsu.CustomProtocol_().InsertLogData(ref key, "", 17, "T1", 3, ds, "/log/1", new byte[0], 0xFFFF, "P9", "ID9", "2", "N9", "X9");
            Assert.Equal("P9", Value(cmds[0], "@PalletNumber"));
            return key;
        }
    }
}
