/*
 * Manages two database connections, main and long-term, built from settings that XDBConnInfo
 * reads. OpenConnection reads the config file when asked, then runs MakeConnection for each
 * category. MakeConnection calls ReadyForConnection, which parses the database type, creates an
 * IDBControl through CreateDBConnMgr and gives it the connection string, and then opens the
 * connection. When UTSI is set, the long-term category shares the main IDBControl and its state.
 * Per-category flags record the outcome, and CurrentConnection hands out a connection only while
 * its flag is set.
 */
using System;
using System.Diagnostics;
using System.Data;
using System.Data.SqlClient;
using ObroLor.Net.Platform.Common.Util.LogMessage;

namespace ObroLor.Net.DB
{
    public class XDBConnManager
    {
        #region ::// enum
        /// <summary>
        /// eDbType names must match the Type and LType strings in the config exactly, because
        /// ReadyForConnection parses them with Enum.TryParse.
        /// </summary>
        public enum eDbType { Unknown, MS_SQL };
        public enum eConnCategory { Main, LongTerm };
        #endregion

        #region ::// connection state
        /// <summary>
        /// Measure milliseconds since a category was last handed out or reset; they run from
        /// construction, so before any access they count time since the manager was built.
        /// </summary>
        private Stopwatch stMainDBAccessTime;
        private Stopwatch stLongTermDBAccessTime;

        /// <summary>
        /// Both start false; OpenConnection sets them true first and then overwrites them with each
        /// connection's result, or with false when the config file can't be read.
        /// </summary>
        private bool MAIN_CONNECT_STATE { get; set; } = false;
        private bool LONGTERM_CONNECT_STATE { get; set; } = false;
        /// <summary>
        /// Both databases must be up; with UTSI the long-term flag follows the main one, whose
        /// connection it shares.
        /// </summary>
        public bool CONNECT_STATE { get { return (MAIN_CONNECT_STATE && LONGTERM_CONNECT_STATE); } }

        /// <summary>
        /// Values of eConn other than Main and LongTerm are ignored here, and GET_CONNECT_STATE
        /// reports false for them.
        /// </summary>
        protected void SET_CONNECT_STATE(eConnCategory eConn, bool bValue)
        {
            switch(eConn)
            {
                case eConnCategory.Main:
                    MAIN_CONNECT_STATE = bValue;
                    break;
                case eConnCategory.LongTerm:
                    LONGTERM_CONNECT_STATE = bValue;
                    break;
            }
        }

        protected bool GET_CONNECT_STATE(eConnCategory eConn)
        {
            switch (eConn)
            {
                case eConnCategory.Main:
                    return MAIN_CONNECT_STATE;
                case eConnCategory.LongTerm:
                    return LONGTERM_CONNECT_STATE;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Passed to XDBConnInfo.ReadConfig, so it must be set before OpenConnection runs with
        /// bReadCfgFile true; a null path makes the FileStream constructor throw and the read fail.
        /// </summary>
        public string ConfigPath { get; set; } = null;

        /// <summary>
        /// Set by ReadyForConnection; with UTSI, OpenConnection makes MgrLongTermConnection the
        /// same object as MgrMainConnection.
        /// </summary>
        private DBType.IDBControl MgrMainConnection { get; set; } = null;
        private DBType.IDBControl MgrLongTermConnection { get; set; } = null;

        /// <summary>
        /// Holds the settings; callers may fill it themselves and then open with bReadCfgFile
        /// false.
        /// </summary>
        public XDBConnInfo InfoConnection { get; set; } = new XDBConnInfo();

        public XDBConnManager()
        {
            stMainDBAccessTime = new Stopwatch();
            stMainDBAccessTime.Start();

            stLongTermDBAccessTime = new Stopwatch();
            stLongTermDBAccessTime.Start();
        }

        /// <summary>
        /// Returns long.MinValue as a sentinel when there is no stopwatch.
        /// </summary>
        public long GetMainDBAccessTime()
        {
            if (stMainDBAccessTime != null)
                return stMainDBAccessTime.ElapsedMilliseconds;
            return long.MinValue;
        }

        /// <summary>
        /// Restart sets the elapsed time to zero and keeps the stopwatch running.
        /// </summary>
        public void SetMainDBAccessTime()
        {
            if (stMainDBAccessTime != null)
                stMainDBAccessTime.Restart();
        }

        public long GetLongTermDBAccessTime()
        {
            if (stLongTermDBAccessTime != null)
                return stLongTermDBAccessTime.ElapsedMilliseconds;
            return long.MinValue;
        }

        public void SetLongTermDBAccessTime()
        {
            if (stLongTermDBAccessTime != null)
                stLongTermDBAccessTime.Restart();
        }

        /// <summary>
        /// Returns null while the category's flag is false, so callers must check the result; a
        /// successful lookup also restarts that category's stopwatch, marking it as just used.
        /// </summary>
        public DBType.IDBControl CurrentConnection(eConnCategory eConn)
        {
            if (GET_CONNECT_STATE(eConn))
            {
                switch (eConn)
                {
                    case eConnCategory.Main:
                        if (stMainDBAccessTime != null)
                            stMainDBAccessTime.Restart();
                        return MgrMainConnection;
                    case eConnCategory.LongTerm:
                        if (stLongTermDBAccessTime != null)
                            stLongTermDBAccessTime.Restart();
                        return MgrLongTermConnection;
                }
            }
            return null;
        }

        /// <summary>
        /// Prepares, but does not open, the IDBControl for one category.
        /// </summary>
        private bool ReadyForConnection(eConnCategory eConn)
        {
            bool bResult = true;

            try
            {
                string strDBType = string.Empty;
                eDbType eType = eDbType.Unknown;

                switch (eConn)
                {
                    case eConnCategory.Main:
                        strDBType = InfoConnection.Type;
                        break;
                    case eConnCategory.LongTerm:
                        strDBType = InfoConnection.LType;
                        break;
                }

                // Enum.TryParse is case-sensitive here: "MS_SQL" parses, while "ms_sql" and a null
                // Type fail. A name or number that parses to Unknown or to no member passes this
                // check, but CreateDBConnMgr then returns null and setting ConnectionText throws,
                // so the catch below still reports failure.
                if (Enum.TryParse<eDbType>(strDBType, out eType) == false)
                    throw new Exception("Failed Database type check.");

                switch (eConn)
                {
                    case eConnCategory.Main:
                        // Each call replaces any earlier IDBControl for the category with a new
                        // one.
                        MgrMainConnection = CreateDBConnMgr(eType);
                        MgrMainConnection.ConnectionText = InfoConnection.GetConnectionStatement(eType, eConn);
                        break;
                    case eConnCategory.LongTerm:
                        MgrLongTermConnection = CreateDBConnMgr(eType);
                        MgrLongTermConnection.ConnectionText = InfoConnection.GetConnectionStatement(eType, eConn);
                        break;
                }
            }
            catch(Exception xExcept)
            {
                // Failures are logged at DEBUG level and reported to the caller only through the
                // return value.
                bResult = false;

                MessageOutput.ConsoleWrite(
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") +
                    "Failed make connection." +
                    "[ObroLor.Net.DB : XDBConnManager.MakeConnection]" + @"\r\n" +
                    xExcept.Message,
                    ConsoleColor.Yellow, LogMessageLevel.DEBUG
                    );
            }

            return bResult;
        }

        /// <summary>
        /// Open Connection for DB 
        /// </summary>
        /// <returns></returns>
        private bool MakeConnection(eConnCategory eConn)
        {
            bool bResult = true;
            
            try
            {
                // If preparation fails, nothing is opened and false is returned;
                // ReadyForConnection has already logged the cause.
                bResult = ReadyForConnection(eConn);
                if(bResult)
                {
                    switch (eConn)
                    {
                        case eConnCategory.Main:
                            // A false result from OpenConnection is turned into an exception so
                            // that it is logged like any other failure.
                            if (MgrMainConnection.OpenConnection() != true)
                                throw new Exception("Failed IDBControl.OpenConnection()");
                            break;
                        case eConnCategory.LongTerm:
                            if (MgrLongTermConnection.OpenConnection() != true)
                                throw new Exception("Failed IDBControl.OpenConnection()");
                            break;
                    }
                }
            }
            catch(Exception xExcept)
            {
                bResult = false;

                MessageOutput.ConsoleWrite(
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") +
                    "Failed make connection." +
                    "[ObroLor.Net.DB : XDBConnManager.MakeConnection]" + @"\r\n" +
                    xExcept.Message,
                    ConsoleColor.Yellow, LogMessageLevel.DEBUG
                    );
            }

            return bResult;
        }

        /// <summary>
        /// Open Connection for DB 
        /// </summary>
        /// <returns></returns>
        private bool MakeConnection(eConnCategory eConn, bool bUseHostInfo, string strHostTableName, string strUserTableName)
        {
            bool bResult = true;

            try
            {
                bResult = ReadyForConnection(eConn);
                if (bResult)
                {
                    switch (eConn)
                    {
                        case eConnCategory.Main:
                            // The three host arguments are passed unchanged to
                            // IDBControl.OpenConnection; their meaning lies in that
                            // implementation.
                            if (MgrMainConnection.OpenConnection(bUseHostInfo, strHostTableName, strUserTableName) != true)
                                throw new Exception("Failed IDBControl.OpenConnection()");
                            break;
                        case eConnCategory.LongTerm:
                            if (MgrLongTermConnection.OpenConnection(bUseHostInfo, strHostTableName, strUserTableName) != true)
                                throw new Exception("Failed IDBControl.OpenConnection()");
                            break;
                    }
                }
            }
            catch (Exception xExcept)
            {
                bResult = false;

                MessageOutput.ConsoleWrite(
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") +
                    "Failed make connection." +
                    "[ObroLor.Net.DB : XDBConnManager.MakeConnection]" + @"\r\n" +
                    xExcept.Message,
                    ConsoleColor.Yellow, LogMessageLevel.DEBUG
                    );
            }

            return bResult;
        }

        /// <summary>
        /// Open Connection for DB 
        /// </summary>
        /// <returns></returns>
        public bool OpenConnection(bool bReadCfgFile = true)
        {
            // Setting both flags true first means CONNECT_STATE reflects only the writes that
            // follow: the two connection results, or false for both when the config can't be read.
            SET_CONNECT_STATE(eConnCategory.Main, true);
            SET_CONNECT_STATE(eConnCategory.LongTerm, true);

            try
            {
                // With bReadCfgFile false, InfoConnection is used as it stands, for example with
                // values from an earlier read or set by the caller.
                if (bReadCfgFile)
                {
                    if (InfoConnection.ReadConfig(ConfigPath) == false)
                    {
                        MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "Fail read DB info file.[ObroLor.Net.DB : XDBConnManager.OpenConnection]", ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                        SET_CONNECT_STATE(eConnCategory.Main, false);
                        SET_CONNECT_STATE(eConnCategory.LongTerm, false);
                        throw new Exception("Failed ReadConfig()");
                    }
                }

                // Main is opened before long-term because the UTSI branch copies its connection
                // object and flag.
                SET_CONNECT_STATE(eConnCategory.Main, MakeConnection(eConnCategory.Main));

                // With UTSI the long-term category reuses the main connection object and its
                // state.
                if (InfoConnection.UTSI_STATE)
                {
                    MgrLongTermConnection = MgrMainConnection;
                    SET_CONNECT_STATE(eConnCategory.LongTerm, GET_CONNECT_STATE(eConnCategory.Main));
                }
                else
                {
                    // Without UTSI, the long-term database gets its own IDBControl and connection,
                    // built from the L-prefixed settings.
                    SET_CONNECT_STATE(eConnCategory.LongTerm, MakeConnection(eConnCategory.LongTerm));
                }

                // This empty exception only routes a failed connection into the catch so that it
                // is logged; the flags already hold the outcome.
                if (GET_CONNECT_STATE(eConnCategory.Main) == false ||
                    GET_CONNECT_STATE(eConnCategory.LongTerm) == false
                    ) throw new Exception();
            }
            catch (Exception xExcept)
            {
                MessageOutput.ConsoleWrite(
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") +
                    "Fail db connect.[ObroLor.Net.DB : XDBConnManager.OpenConnection]" + "\r\n" +
                    xExcept.Message,
                    ConsoleColor.Yellow,
                    LogMessageLevel.DEBUG
                    );
            }

            // True only when both flags are set. For example, main opened and long-term failed
            // gives false, but the main flag stays true, so CurrentConnection(Main) still returns
            // that connection.
            return CONNECT_STATE;
        }

        /// <summary>
        /// Open Connection for DB 
        /// </summary>
        /// <returns></returns>
        public bool OpenConnection(bool bUseHostInfo, string strHostTableName, string strUserTableName, bool bReadCfgFile = true)
        {
            // Follows the same sequence as the other overload, but the host arguments reach only
            // the main connection; a separate long-term connection is opened with the plain
            // MakeConnection.
            SET_CONNECT_STATE(eConnCategory.Main, true);
            SET_CONNECT_STATE(eConnCategory.LongTerm, true);

            try
            {
                if (bReadCfgFile)
                {
                    if (InfoConnection.ReadConfig(ConfigPath) == false)
                    {
                        MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "Fail read DB info file.[ObroLor.Net.DB : XDBConnManager.OpenConnection]", ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                        SET_CONNECT_STATE(eConnCategory.Main, false);
                        SET_CONNECT_STATE(eConnCategory.LongTerm, false);
                        throw new Exception("Failed ReadConfig()");
                    }
                }

                SET_CONNECT_STATE(eConnCategory.Main, MakeConnection(eConnCategory.Main, bUseHostInfo, strHostTableName, strUserTableName));

                if (InfoConnection.UTSI_STATE)
                {
                    MgrLongTermConnection = MgrMainConnection;
                    SET_CONNECT_STATE(eConnCategory.LongTerm, GET_CONNECT_STATE(eConnCategory.Main));
                }
                else
                {
                    SET_CONNECT_STATE(eConnCategory.LongTerm, MakeConnection(eConnCategory.LongTerm));
                }

                if (GET_CONNECT_STATE(eConnCategory.Main) == false ||
                    GET_CONNECT_STATE(eConnCategory.LongTerm) == false
                    ) throw new Exception();
            }
            catch (Exception xExcept)
            {
                MessageOutput.ConsoleWrite(
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") +
                    "Fail db connect.[ObroLor.Net.DB : XDBConnManager.OpenConnection - Parameter Type]" + "\r\n" +
                    xExcept.Message,
                    ConsoleColor.Yellow,
                    LogMessageLevel.DEBUG
                    );
            }

            return CONNECT_STATE;
        }

        /// <summary>
        /// procedure name : [CreateDBConnMgr], 
        /// description : Make a connection manager for each DBMS
        /// </summary>
        /// <param name="eType"></param>
        /// <returns></returns>
        private DBType.IDBControl CreateDBConnMgr(eDbType eType)
        {
            // Only MS_SQL has an implementation; Unknown or any other value gives null, which
            // ReadyForConnection turns into a failure.
            switch (eType)
            {
                case eDbType.MS_SQL:
                    return new DBType.XDBTMSSQL();
            }

            return null;
        }

        /// <summary>
        /// procedure name : [QueryDatabase], 
        /// description : Execute a transaction
        /// </summary>
        /// <param name="strStmt"></param>
        /// <returns></returns>
        public SqlDataReader QueryDatabase(eConnCategory eConn, string strStmt)
        {
            // The query methods read the manager field directly, so they skip the connect-state
            // check and don't restart the access stopwatches, unlike CurrentConnection. Before
            // ReadyForConnection has created the manager for the category, or for an eConn outside
            // Main and LongTerm, conn is null and the call throws NullReferenceException.
            DBType.IDBControl conn = null;

            switch(eConn)
            {
                case eConnCategory.Main:
                    conn = MgrMainConnection;
                    break;
                case eConnCategory.LongTerm:
                    conn = MgrLongTermConnection;
                    break;
            }

            // With UTSI, LongTerm queries run on the main database's IDBControl.
            return conn.QueryDatabase(strStmt);
        }

        /// <summary>
        /// procedure name : [QueryDatabaseInTable], 
        /// description : return datatable
        /// </summary>
        /// <param name="strStmt"></param>
        /// <returns></returns>
        public DataTable QueryDatabaseInTable(eConnCategory eConn, string strStmt)
        {
            // Uses the same category selection and preconditions as QueryDatabase; the result
            // comes back as a DataTable from IDBControl.QueryDataTable.
            DBType.IDBControl conn = null;

            switch (eConn)
            {
                case eConnCategory.Main:
                    conn = MgrMainConnection;
                    break;
                case eConnCategory.LongTerm:
                    conn = MgrLongTermConnection;
                    break;
            }

            return conn.QueryDataTable(strStmt);
        }

        /// <summary>
        /// procedure name : [QueryDatabaseInSet], 
        /// description : return dataset
        /// </summary>
        /// <param name="strStmt"></param>
        /// <returns></returns>
        public DataSet QueryDatabaseInSet(eConnCategory eConn, string strStmt)
        {
            // Uses the same category selection and preconditions as QueryDatabase, and returns the
            // DataSet from IDBControl.QueryDataSet.
            DBType.IDBControl conn = null;

            switch (eConn)
            {
                case eConnCategory.Main:
                    conn = MgrMainConnection;
                    break;
                case eConnCategory.LongTerm:
                    conn = MgrLongTermConnection;
                    break;
            }

            return conn.QueryDataSet(strStmt);
        }
    }
}
