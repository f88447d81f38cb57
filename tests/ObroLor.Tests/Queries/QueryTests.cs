using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using MySqlConnector;
using ObroLor.Net.XAdaptor.PC;
using ObroLor.Tests.Middleware;
using Xunit;

namespace ObroLor.Tests.Queries
{
    /// <summary>
    /// Joins the XAdaptor collection shared with the other adaptor test classes, so xUnit runs them
    /// one at a time and not in parallel.
    /// </summary>
    [Collection("XAdaptor")]
    public class QueryTests
    {
        /// <summary>
        /// Row order is kept, and a table with no rows gives an empty array, which the no-rows case
        /// relies on.
        /// </summary>
        private static string[] Column(DataSet ds, string name)
        {
            return ds.Tables[0].Rows.Cast<DataRow>().Select(r => r[name].ToString()).ToArray();
        }

        /// <summary>Runs the call while a window timer closes the adaptor's message boxes; returns how many it closed.</summary>
        private static int ClosingMessageBoxes(Action call)
        {
            int closed = 0;
            // A WinForms timer ticks on this thread's message loop, so it can only fire while the
            // call runs a modal loop such as a message box; a call that shows nothing leaves the
            // count at 0.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // ToList copies the matching forms first, because closing one changes
                    // Application.OpenForms while it would still be enumerated.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Text == "XAdaptor").ToList())
                    {
                        f.Close();
                        closed++;
                    }
                };
                timer.Start();
                call();
            }
            return closed;
        }

        [Fact]
        public void UserAndSystemQueriesReturnTheRows()
        {
            using (var s = new StandInSession())
            {
                s.ConnectAndLogin();
                // The two seeded P-100 rows come back ordered by No, EOL before FCT.
                DataSet ds = s.Mgr.MgrConn.WaitUserQuery("SELECT TestType FROM PROD_TestList WHERE ProdNo_P = 'P-100' ORDER BY No");
                Assert.Equal(new[] { "EOL", "FCT" }, Column(ds, "TestType"));

                // T-SQL's TOP n, as the NG-code finder sends it
                ds = ((XAdaptorPC)s.Mgr.MgrConn).WaitSystemQuery("SELECT TOP 1 FileName FROM PROD_TestList WHERE ProdNo_P = 'P-100' ORDER BY No DESC");
                Assert.Equal(new[] { "O2S100_FCT" }, Column(ds, "FileName"));

                // no rows: the columns without rows
                ds = s.Mgr.MgrConn.WaitUserQuery("SELECT No FROM PROD_TestList WHERE ProdNo_P = 'NONE'");
                Assert.Equal("No", ds.Tables[0].Columns[0].ColumnName);
                Assert.Empty(Column(ds, "No"));

                // a statement that changes data is refused with a message box, and nothing runs
                DataSet refused = new DataSet();
                // refused starts as a non-null DataSet, so the Null check below proves the call
                // itself returned null; exactly one box must have been closed.
                Assert.Equal(1, ClosingMessageBoxes(() => refused = s.Mgr.MgrConn.WaitUserQuery("delete FROM PROD_Release WHERE No = 1")));
                Assert.Null(refused);
                // Both C-100 release rows are still there, which shows the delete never ran.
                Assert.Equal(2, s.Mgr.MgrConn.WaitUserQuery("SELECT No FROM PROD_Release WHERE ProdNo_C = 'C-100'").Tables[0].Rows.Count);
            }
        }

        [Fact]
        public void UserQueryNeedsTheServersPermissionOutsideAPcProcess()
        {
            // The session starts with process type SYSTEM and the user-query permission off: the
            // user query gives null while the system query still answers.
            using (var s = new StandInSession(null, "ProcessType=SYSTEM", "UserQuery=false"))
            {
                s.ConnectAndLogin();
                Assert.Null(s.Mgr.MgrConn.WaitUserQuery("SELECT No FROM PROD_Release"));
                Assert.NotNull(((XAdaptorPC)s.Mgr.MgrConn).WaitSystemQuery("SELECT No FROM PROD_Release"));
            }
        }

        [Fact]
        public void CustomRecordLandsInItsTable()
        {
            using (var s = new StandInSession())
            {
                s.ConnectAndLogin();
                string id = Guid.NewGuid().ToString("N");
                const string names = "StationName,ProdNo_C,ProductID,TestCode,Result,Value";
                // The count "6" has to match both the comma-split names and values; the fresh id
                // makes the row unique to this run.
                Assert.True(s.Mgr.MgrConn.SetCustomPacket("INSERT", "HIST_CustomRecord", "6", names, "ST1,C-100," + id + ",T01,OK,4.98"));

                int affected;
                // The insert is not read back through the adaptor but polled straight from the
                // server, with the id passed as a parameter, until the row appears.
                Func<DataSet> read = () => s.Server.Query("SELECT Result, Value FROM HIST_CustomRecord WHERE ProductID = @id", out affected, new MySqlParameter("@id", id));
                Assert.True(StandInSession.WaitFor(() => read().Tables[0].Rows.Count == 1));
                Assert.Equal("4.98", read().Tables[0].Rows[0]["Value"]);

                // fewer than 6 columns, or names and values that don't split into the count, are refused
                Assert.False(s.Mgr.MgrConn.SetCustomPacket("INSERT", "HIST_CustomRecord", "5", "StationName,ProdNo_C,ProductID,TestCode,Result", "ST1,C-100,x,T01,OK"));
                Assert.False(s.Mgr.MgrConn.SetCustomPacket("INSERT", "HIST_CustomRecord", "6", names, "ST1,C-100,x,T01,OK"));
                // A packet with no values at all is refused as well.
                Assert.False(s.Mgr.MgrConn.SetCustomPacket("INSERT", "HIST_CustomRecord", "6", names));
            }
        }
    }
}
