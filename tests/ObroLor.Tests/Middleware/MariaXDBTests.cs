/*
 * Tests MariaXDB against a live MySQL-protocol server. The single test connects, creates a scratch
 * table and empties it, inserts two rows, and reads one of them back. It then checks that a
 * failing SELECT gives null, drops the table, closes the connection, and finally confirms that
 * connecting to a port where nothing listens returns false. The MiddlewareDb collection keeps this
 * class from running alongside other classes in that collection.
 */
using System;
using System.Data;
using ObroLor.Net.DB.DBType;
using Xunit;

namespace ObroLor.Tests.Middleware
{
    [Collection("MiddlewareDb")]
    public class MariaXDBTests
    {
        /// <summary>
        /// Read again on each access, so setting OBROLOR_DB points the test at another server; the
        /// fallback expects a local server on port 3306 with database, user and password all named
        /// obrolor.
        /// </summary>
        internal static string ConnectionText
        {
            get { return Environment.GetEnvironmentVariable("OBROLOR_DB") ?? "Server=127.0.0.1;Port=3306;Database=obrolor;User ID=obrolor;Password=obrolor"; }
        }

        [Fact]
        public void ConnectsRunsCommandsAndReturnsRowsAndCounts()
        {
            var db = new MariaXDB(ConnectionText);
            Assert.True(db.ConnectDatabase());
            Assert.True(db.CONNECT);
            try
            {
                int affected;
                Assert.NotNull(db.Query("CREATE TABLE IF NOT EXISTS TEST_MariaXDB (Id INT PRIMARY KEY, Name VARCHAR(32))", out affected));
                // Empties rows left behind by a run that stopped before the DROP, so the INSERT
                // below cannot hit duplicate primary keys 1 and 2.
                db.Query("DELETE FROM TEST_MariaXDB", out affected);
                db.Query("INSERT INTO TEST_MariaXDB VALUES (1, 'one'), (2, 'two')", out affected);
                // affected holds the count from the last command only: one INSERT of two value
                // rows gives 2.
                Assert.Equal(2, affected);

                DataSet ds = db.Query("SELECT Name FROM TEST_MariaXDB WHERE Id = 2", out affected);
                Assert.Equal("two", ds.Tables[0].Rows[0]["Name"]);
                Assert.Single(ds.Tables[0].Rows);

                // a failing command is logged and gives null
                Assert.Null(db.Query("SELECT * FROM TEST_NoSuchTable", out affected));
                db.Query("DROP TABLE TEST_MariaXDB", out affected);
            }
            finally
            {
                // Runs even when an assertion throws, so the connection is never left open;
                // CONNECT then reads false.
                db.ChkCloseConnect();
            }
            Assert.False(db.CONNECT);
            // Port 1 with a 2-second connection timeout keeps the failed attempt short;
            // ConnectDatabase reports the failure as false rather than throwing.
            Assert.False(new MariaXDB("Server=127.0.0.1;Port=1;User ID=x;Password=y;Connection Timeout=2").ConnectDatabase());
        }
    }
}
