/*
 * Loads and checks the test lists of product C-100 through the adaptor and reads them back from
 * the manager's test-list container. Each test opens its own StandInSession. The first test counts
 * QueryCallEvent raises to know when each blocking, async or returning-early query has been
 * answered, and shows the container holds only the list loaded last. Await polls an async call's
 * task before reading its result.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ObroLor.Common;
using ObroLor.Net.XAdaptor;
using ObroLor.Tests.Middleware;
using Xunit;

namespace ObroLor.Tests.Queries
{
    /// <summary>Test lists of product C-100 (seeded by the stand-in's Sql/20_TestLists.sql).</summary>
    [Collection("XAdaptor")]
    public class TestListTests
    {
        /// <summary>
        /// Expected content of the FCT list's file, CRLF line ends included; it is compared once as
        /// ASCII bytes and again as written to disk.
        /// </summary>
        private const string FctFile = "Step,Name,Unit,Low,High\r\n1,Heater resistance,Ohm,2.0,4.0\r\n";

        private static bool Await(Task<bool> task)
        {
            // Fails the test after 25 seconds instead of blocking forever; Result is read only
            // once the task has completed.
            Assert.True(StandInSession.WaitFor(() => task.IsCompleted, 25000));
            return task.Result;
        }

        [Fact]
        public void TestListsLoadIntoTheContainer()
        {
            using (var s = new StandInSession())
            {
                int calls = 0;
                bool lastResult = false;
                // Registered before login so every query answer is counted; Interlocked keeps the
                // count right if the event fires on another thread, and lastResult holds the
                // latest call's outcome.
                s.Mgr.GetAdaptorHandler.QueryCallEvent += (o, e) => { lastResult = ((ResultEventArgs)e).bProcReuslt; Interlocked.Increment(ref calls); };
                s.ConnectAndLogin();
                var conn = s.Mgr.MgrConn;

                Assert.True(conn.WaitQueryTestList(1, "C-100", "", "", "", ""));
                Assert.True(StandInSession.WaitFor(() => calls == 1));
                Assert.True(lastResult);
                DataSet ds = s.Mgr.GetTestListDataSet();
                Assert.Equal(2, ds.Tables[0].Rows.Count);

                IControlTestListDataSet list = s.Mgr.GetTestListContainer();
                DataRow[] rows = list.GetPRODTestList("P-100", "C-100", "FCT", "", "", "");
                Assert.Single(rows);
                Assert.Equal("O2S100_FCT", list.ReadInfo().FileName);
                Assert.Equal(FctFile, Encoding.ASCII.GetString(list.getTestListFileBytes()));

                // a Windows folder (MONO_IOMAP maps it to the temp folder)
                string folder = "\\" + Path.GetTempPath().Replace('/', '\\') + "obrolor_tl_" + Guid.NewGuid().ToString("N") + "\\";
                // The returned path is the folder, the list's FileName and an extension; the test
                // removes the file and then the folder.
                string path = list.MakeTestListFile(folder);
                try
                {
                    Assert.Equal(folder + "O2S100_FCT.CpXv2A", path);
                    Assert.Equal(FctFile, File.ReadAllText(path));
                }
                finally
                {
                    // The file goes first so the folder is empty, as Directory.Delete without
                    // recursion requires.
                    File.Delete(path);
                    Directory.Delete(folder);
                }

                // one list is held at once (async wait)
                Assert.True(Await(conn.AsyncWaitQueryTestList(1, "C-100", "EOL", "T01", "1", "A")));
                Assert.Equal("O2S100_EOL.CpXv1A", list.getTestListFileFullName());
                // a product with no test list
                Assert.False(conn.WaitQueryTestList(1, "C-999", "", "", "", ""));
                Assert.Equal(0, list.getTestListCount());

                Assert.True(conn.QueryTestList(1, "C-100", "FCT", "", "", ""));
                // QueryTestList returns before its answer, so the test waits for the fourth raise:
                // one per query call made here, the failed one included.
                Assert.True(StandInSession.WaitFor(() => calls == 4));
                Assert.Equal("O2S100_FCT", s.Mgr.GetTestListDataSet().Tables[0].Rows[0]["FileName"]);
            }
        }

        [Fact]
        public void CheckFindsAReleasedListWithoutItsFile()
        {
            using (var s = new StandInSession())
            {
                s.ConnectAndLogin();
                var conn = s.Mgr.MgrConn;
                Assert.True(conn.WaitCheckTestList(1, "C-100", "", "T01", "", ""));
                // A check fills the data set without the TestListData column that a query brings.
                Assert.False(s.Mgr.GetTestListDataSet().Tables[0].Columns.Contains("TestListData"));
                Assert.True(Await(conn.AsyncWaitCheckTestList(1, "C-100", "FCT", "", "2", "A")));
                Assert.Equal("FCT", s.Mgr.GetTestListDataSet().Tables[0].Rows[0]["TestType"]);
                // With "9" in the fifth argument no released EOL list matches, so the check fails.
                Assert.False(conn.WaitCheckTestList(1, "C-100", "EOL", "", "9", ""));
            }
        }
    }
}
