/*
 * Checks the database config reader and connection manager against the sample DBConnInfo.xml,
 * edited per test. No server answers, so each open returns false. The query methods then return
 * null or empty tables rather than throwing.
 */
using System.IO;
using ObroLor.Net.DB;
using ObroLor.Net.DB.DBType;
using ObroLor.Tests.Base;
using Xunit;

namespace ObroLor.Tests.Lib
{
    /// <summary>No SQL Server runs here: the manager is checked up to the connection attempt.</summary>
    public class SqlServerTests
    {
        [Fact]
        public void ReadsSampleConfigAndBuildsBothConnectionTexts()
        {
            using (var files = new LibFiles())
            {
                var info = new XDBConnInfo();
                // The Main and LongTerm texts differ in catalog and authentication; an Unknown
                // database type gives an empty string.
                Assert.True(info.ReadConfig(files.Sample("DBConnInfo.xml")));
                Assert.Equal(new[] { "MS_SQL", "127.0.0.1", "1433", "OBROLOR", "False" }, new[] { info.Type, info.IP, info.Port, info.SCHEMA, info.SSPI });
                Assert.False(info.UTSI_STATE);
                Assert.Equal("OBROLOR_LT", info.LSCHEMA);
                Assert.Equal("Data Source = 127.0.0.1,1433; Initial Catalog = OBROLOR; User ID = obrolor; Password = obrolor; MultipleActiveResultSets=True;",
                    info.GetConnectionStatement(XDBConnManager.eDbType.MS_SQL, XDBConnManager.eConnCategory.Main));
                Assert.Equal("Data Source = 127.0.0.1,1433; Initial Catalog = OBROLOR_LT; Integrated Security = SSPI; MultipleActiveResultSets=True;",
                    info.GetConnectionStatement(XDBConnManager.eDbType.MS_SQL, XDBConnManager.eConnCategory.LongTerm));
                Assert.Equal("", info.GetConnectionStatement(XDBConnManager.eDbType.Unknown, XDBConnManager.eConnCategory.Main));

                // Removing the MAC_ADDR element makes ReadConfig return false, and so does a UTSI
                // value that is not a boolean.
                Assert.False(new XDBConnInfo().ReadConfig(files.Sample("DBConnInfo.xml", t => t.Replace("<MAC_ADDR></MAC_ADDR>\n    <SSPI>True</SSPI>", "<SSPI>True</SSPI>"))));
                Assert.False(new XDBConnInfo().ReadConfig(files.Sample("DBConnInfo.xml", t => t.Replace("<UTSI>False</UTSI>", "<UTSI>no</UTSI>"))));
            }
        }

        [Fact]
        public void OpenFailsWithoutServerAndQueriesGiveNothing()
        {
            using (var files = new LibFiles())
            {
                int port = FrameLinkTests.FreePort();
                // The port is swapped for a free local one so no server answers.
                var manager = new XDBConnManager { ConfigPath = files.Sample("DBConnInfo.xml", t => t.Replace("<UTSI>False</UTSI>", "<UTSI>True</UTSI>").Replace("1433", port.ToString())) };
                Assert.False(manager.OpenConnection());
                Assert.False(manager.CONNECT_STATE);
                Assert.Null(manager.CurrentConnection(XDBConnManager.eConnCategory.Main));
                Assert.Null(manager.QueryDatabase(XDBConnManager.eConnCategory.Main, "SELECT 1"));
                // UTSI: the long-term category shares the main connection that failed
                Assert.Null(manager.CurrentConnection(XDBConnManager.eConnCategory.LongTerm));
                // The table and set queries return empty results, with one empty table in the set,
                // rather than null.
                Assert.Equal(0, manager.QueryDatabaseInTable(XDBConnManager.eConnCategory.LongTerm, "SELECT 1").Rows.Count);
                Assert.Equal(0, manager.QueryDatabaseInSet(XDBConnManager.eConnCategory.Main, "SELECT 1").Tables[0].Rows.Count);
                // A fresh XDBTMSSQL that was never opened also returns one empty table.
                Assert.Equal(0, new XDBTMSSQL().QueryDataSet("SELECT 1", out bool hasRows).Tables[0].Rows.Count);
            }
        }

        [Fact]
        public void OpenFailsWhenConfigIsMissingOrTypeUnknown()
        {
            using (var files = new LibFiles())
            {
                // A missing config file makes OpenConnection return false.
                Assert.False(new XDBConnManager { ConfigPath = Path.Combine(files.Folder, "none.xml") }.OpenConnection());
                // ORACLE is not a type the manager knows, so opening fails and CONNECT_STATE stays
                // false.
                var unknown = new XDBConnManager { ConfigPath = files.Sample("DBConnInfo.xml", t => t.Replace("MS_SQL", "ORACLE")) };
                Assert.False(unknown.OpenConnection(true, "HOST_INFO", "USER_INFO"));
                Assert.False(unknown.CONNECT_STATE);
            }
        }
    }
}
