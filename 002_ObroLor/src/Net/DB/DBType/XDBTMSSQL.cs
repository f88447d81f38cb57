/*
 * Wraps one SQL Server connection. OpenConnection builds it from ConnectionText and reads the
 * column layout of every table into an XTableInfo and its serialized bytes. The other overload can
 * also cache two lookup tables. Query helpers run SQL text on the shared connection: the reader
 * methods hand an open SqlDataReader to the caller, and the DataTable and DataSet methods load the
 * reader into memory, which closes it. Schema and list loading reuse one SqlCommand in sequence,
 * loading each reader before the next command runs. Set ConnectionText, open, then query;
 * ChkCloseConnect, CloseConnection or Dispose drop the connection. Most failures are logged and
 * returned as false or null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using ObroLor.Common.Serialization;
using ObroLor.Net.Platform.Common.Util.LogMessage;


namespace ObroLor.Net.DB.DBType
{
    /// <summary>
    /// Holds one live SqlConnection at a time, plus the schema and list data read at the last open;
    /// that data survives a close.
    /// </summary>
    public class XDBTMSSQL : IDBControl, IDisposable
    {
        #region Member Variable Area
        /// <summary>
        /// Created by each open, then closed, disposed and set to null by ChkCloseConnect; every
        /// method that builds its own SqlCommand runs on it.
        /// </summary>
        private SqlConnection dbConnection;
        /// <summary>
        /// Bound to dbConnection by OpenConnection; schema collection and list loading set its
        /// CommandText and run it one command after another.
        /// </summary>
        private SqlCommand dbCommand;
        /// <summary>
        /// The reader last opened by dbCommand; each one is loaded into a DataTable right away,
        /// which closes it so the next ExecuteReader can run.
        /// </summary>
        private SqlDataReader queryDataReader;
        /// <summary>
        /// The last set returned by QueryDataSet; each call builds a new instance, so a set handed
        /// out earlier is not changed by later queries.
        /// </summary>
        private DataSet queryDataSet;
        private DataTable queryDataTable;

        /// <summary>
        /// XSchemaTables serialized with ObroLorNetSerialization; stays null until a schema
        /// collection reaches its end.
        /// </summary>
        private byte[] ucCollectSerializationSchema;
        /// <summary>
        /// One XTable per table name found at the last successful collection; earlier values stay
        /// if a later collection fails before it is rebuilt.
        /// </summary>
        private XTableInfo XSchemaTables;

        /// <summary>
        /// Null before the first load and after a failed load, even if an earlier load had
        /// succeeded.
        /// </summary>
        private DataTable HostList;
        private DataTable UserList;

        /// <summary>
        /// Saved by OpenConnection(bool, ...) for reloads through GetHostList(true); it is null
        /// before that overload runs and empty when bUseHostInfo was false.
        /// </summary>
        private string strSetHostTableName;
        private string strSetUserTableName;
        #endregion

        #region Query Method Section
        /// <summary>
        /// Returns true only when the command reports more than zero affected rows. An UPDATE
        /// matching 3 rows gives true; one matching none gives false, and so do statements that
        /// report -1, such as CREATE TABLE, even when they succeed.
        /// </summary>
        public bool ExecuteNonQuery(SqlCommand cmd)
        {
            bool bResult = true;
            int iReturnValue = 0;

            if (cmd == null) return false;

            try
            {
                // Only a command with no connection is bound here, so a command already built for
                // another connection runs there.
                if (cmd.Connection == null)
                    cmd.Connection = dbConnection;

                iReturnValue = cmd.ExecuteNonQuery();
            }
            catch (System.Exception ex)
            {
                iReturnValue = 0;
                bResult = false;

                string strMessageText = ex.Message;
                string strDatetimeNow = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>");

                MessageOutput.ConsoleWrite(strDatetimeNow + "! Message [" + strMessageText + "] ExecuteNonQuery command failed. [ObroLor.Net.DB.DBType : XDBTMSSQL.ExecuteNonQuery]", ConsoleColor.Red, LogMessageLevel.DEBUG);
                MessageOutput.ConsoleWrite(strDatetimeNow + "! Command [" + cmd.CommandText + "] ExecuteNonQuery command failed. [ObroLor.Net.DB.DBType : XDBTMSSQL.ExecuteNonQuery]", ConsoleColor.Red, LogMessageLevel.DEBUG);
            }

            if (iReturnValue > 0)
                bResult = true;
            else
                bResult = false;

            return bResult;
        }

        /// <summary>
        /// Same steps, result rule and log text as ExecuteNonQuery.
        /// </summary>
        public bool ExecuteNonCommandQuery(SqlCommand cmd)
        {
            bool bResult = true;
            int iReturnValue = 0;

            if (cmd == null) return false;

            try
            {
                if (cmd.Connection == null)
                    cmd.Connection = dbConnection;
                iReturnValue = cmd.ExecuteNonQuery();
            }
            catch (System.Exception ex)
            {
                string strMessageText = ex.Message;
                iReturnValue = 0;
                bResult = false;

                string strDatetimeNow = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>");

                MessageOutput.ConsoleWrite(strDatetimeNow + "! Message [" + strMessageText + "] ExecuteNonQuery command failed. [ObroLor.Net.DB.DBType : XDBTMSSQL.ExecuteNonQuery]", ConsoleColor.Red, LogMessageLevel.DEBUG);
                MessageOutput.ConsoleWrite(strDatetimeNow + "! Command [" + cmd.CommandText + "] ExecuteNonQuery command failed. [ObroLor.Net.DB.DBType : XDBTMSSQL.ExecuteNonQuery]", ConsoleColor.Red, LogMessageLevel.DEBUG);
            }

            if (iReturnValue > 0)
                bResult = true;
            else
                bResult = false;

            return bResult;
        }

        /// <summary>
        /// Same steps, result rule and log text as ExecuteNonQuery.
        /// </summary>
        public bool ExecuteNonStreamQuery(SqlCommand cmd)
        {
            bool bResult = true;
            int iReturnValue = 0;

            if (cmd == null) return false;

            try
            {
                if (cmd.Connection == null)
                    cmd.Connection = dbConnection;
                iReturnValue = cmd.ExecuteNonQuery();
            }
            catch (System.Exception ex)
            {
                string strMessageText = ex.Message;
                iReturnValue = 0;
                bResult = false;

                string strDatetimeNow = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>");

                MessageOutput.ConsoleWrite(strDatetimeNow + "! Message [" + strMessageText + "] ExecuteNonQuery command failed. [ObroLor.Net.DB.DBType : XDBTMSSQL.ExecuteNonQuery]", ConsoleColor.Red, LogMessageLevel.DEBUG);
                MessageOutput.ConsoleWrite(strDatetimeNow + "! Command [" + cmd.CommandText + "] ExecuteNonQuery command failed. [ObroLor.Net.DB.DBType : XDBTMSSQL.ExecuteNonQuery]", ConsoleColor.Red, LogMessageLevel.DEBUG);
            }

            if (iReturnValue > 0)
                bResult = true;
            else
                bResult = false;

            return bResult;
        }

        /// <summary>
        /// Hands over an open reader, or null on failure; the caller must read and close it.
        /// </summary>
        public SqlDataReader QueryDatabase(string strSQL)
        {
            bool bHasRows = false;
            int iRecordsAffected = 0;

            return QueryDatabase(strSQL, out bHasRows, out iRecordsAffected);
        }

        /// <summary>
        /// QueryDatabase that also gives whether rows came back and the affected-row count.
        /// </summary>
        public SqlDataReader QueryDatabase(string strSQL, out bool bHasRows, out int iRecordsAffected)
        {
            bHasRows = false;
            iRecordsAffected = 0;

            SqlDataReader dbReader = null;

            try
            {
                // The reader outlives this using block and goes to the caller. Until it is closed,
                // the connection cannot run another command unless MARS is enabled in the
                // connection text.
                using (SqlCommand command = new SqlCommand(strSQL, dbConnection))
                {
                    dbReader = command.ExecuteReader();
                }
            }
            catch (System.Exception ex)
            {
                dbReader = null;

                string strMessageText = ex.Message;
                string strDatetimeNow = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>");

                MessageOutput.ConsoleWrite(strDatetimeNow + "! Message [" + strMessageText + "] QueryDatabase failed. [ObroLor.Net.DB.DBType : XDBTMSSQL.ExecuteNonQuery]", ConsoleColor.Red, LogMessageLevel.DEBUG);
                MessageOutput.ConsoleWrite(strDatetimeNow + "! Command [" + strSQL + "] QueryDatabase failed. [ObroLor.Net.DB.DBType : XDBTMSSQL.ExecuteNonQuery]", ConsoleColor.Red, LogMessageLevel.DEBUG);
            }

            // Both values are read before any row is consumed; RecordsAffected is -1 for a plain
            // SELECT.
            if (dbReader != null)
            {
                bHasRows = dbReader.HasRows;
                iRecordsAffected = dbReader.RecordsAffected;
            }

            return dbReader;
        }

        /// <summary>
        /// Runs the same path as QueryDatabase with its own log text; only the reader, or null,
        /// reaches the caller.
        /// </summary>
        public SqlDataReader QueryDatabaseSub(string strSQL)
        {
            bool bHasRows = false;
            int iRecordsAffected = 0;

            SqlDataReader dbReader = null;

            try
            {
                using (SqlCommand command = new SqlCommand(strSQL, dbConnection))
                {
                    dbReader = command.ExecuteReader();
                }
            }
            catch (System.Exception ex)
            {
                dbReader = null;

                string strMessageText = ex.Message;
                string strDatetimeNow = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>");

                MessageOutput.ConsoleWrite(strDatetimeNow + "! Message [" + strMessageText + "] QueryDatabaseSub failed. [ObroLor.Net.DB.DBType : XDBTMSSQL.ExecuteNonQuery]", ConsoleColor.Red, LogMessageLevel.DEBUG);
                MessageOutput.ConsoleWrite(strDatetimeNow + "! Command [" + strSQL + "] QueryDatabaseSub failed. [ObroLor.Net.DB.DBType : XDBTMSSQL.ExecuteNonQuery]", ConsoleColor.Red, LogMessageLevel.DEBUG);
            }

            if (dbReader != null)
            {
                bHasRows = dbReader.HasRows;
                iRecordsAffected = dbReader.RecordsAffected;
            }

            return dbReader;
        }

        /// <summary>
        /// Runs the same path as QueryDatabase with its own log text; the caller owns and must
        /// close the returned reader.
        /// </summary>
        public SqlDataReader QueryStreamDatabase(string strSQL)
        {
            bool bHasRows = false;
            int iRecordsAffected = 0;

            SqlDataReader dbReader = null;

            try
            {
                using (SqlCommand command = new SqlCommand(strSQL, dbConnection))
                {
                    dbReader = command.ExecuteReader();
                }
            }
            catch (System.Exception ex)
            {
                dbReader = null;

                string strMessageText = ex.Message;
                string strDatetimeNow = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>");

                MessageOutput.ConsoleWrite(strDatetimeNow + "! Message [" + strMessageText + "] QueryStreamDatabase failed. [ObroLor.Net.DB.DBType : XDBTMSSQL.ExecuteNonQuery]", ConsoleColor.Red, LogMessageLevel.DEBUG);
                MessageOutput.ConsoleWrite(strDatetimeNow + "! Command [" + strSQL + "] QueryStreamDatabase failed. [ObroLor.Net.DB.DBType : XDBTMSSQL.ExecuteNonQuery]", ConsoleColor.Red, LogMessageLevel.DEBUG);
            }

            if (dbReader != null)
            {
                bHasRows = dbReader.HasRows;
                iRecordsAffected = dbReader.RecordsAffected;
            }

            return dbReader;
        }

        /// <summary>
        /// Runs the same path as QueryDatabase with its own log text; the caller owns and must
        /// close the returned reader.
        /// </summary>
        public SqlDataReader QueryCommandDatabase(string strSQL)
        {
            bool bHasRows = false;
            int iRecordsAffected = 0;

            SqlDataReader dbReader = null;

            try
            {
                using (SqlCommand command = new SqlCommand(strSQL, dbConnection))
                {
                    dbReader = command.ExecuteReader();
                }
            }
            catch (System.Exception ex)
            {
                dbReader = null;

                string strMessageText = ex.Message;
                string strDatetimeNow = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>");

                MessageOutput.ConsoleWrite(strDatetimeNow + "! Message [" + strMessageText + "] QueryCommandDatabase failed. [ObroLor.Net.DB.DBType : XDBTMSSQL.ExecuteNonQuery]", ConsoleColor.Red, LogMessageLevel.DEBUG);
                MessageOutput.ConsoleWrite(strDatetimeNow + "! Command [" + strSQL + "] QueryCommandDatabase failed. [ObroLor.Net.DB.DBType : XDBTMSSQL.ExecuteNonQuery]", ConsoleColor.Red, LogMessageLevel.DEBUG);
            }

            if (dbReader != null)
            {
                bHasRows = dbReader.HasRows;
                iRecordsAffected = dbReader.RecordsAffected;
            }

            return dbReader;
        }

        /// <summary>
        /// DataTable.Load consumes the reader and closes it, which frees the connection for the
        /// next command; a failed query (null reader) gives an empty table. The table is also kept
        /// in queryDataTable until the next query replaces it.
        /// </summary>
        public DataTable QueryDataTable(string strSQL)
        {
            SqlDataReader dbReader = QueryDatabase(strSQL);

            queryDataTable = new DataTable();
            if (dbReader != null) queryDataTable.Load(dbReader);

            return queryDataTable;
        }

        public DataTable QueryDataTable(string strSQL, out bool bHasRows)
        {
            int iRecordsAffected = 0;
            return QueryDataTable(strSQL, out bHasRows, out iRecordsAffected);
        }

        public DataTable QueryDataTable(string strSQL, out int iRecordsAffected)
        {
            bool bHasRows = false;
            return QueryDataTable(strSQL, out bHasRows, out iRecordsAffected);
        }

        /// <summary>
        /// The out values come from QueryDatabase; a failed query gives an empty table, bHasRows
        /// false and a count of 0.
        /// </summary>
        public DataTable QueryDataTable(string strSQL, out bool bHasRows, out int iRecordsAffected)
        {
            SqlDataReader dbReader = QueryDatabase(strSQL, out bHasRows, out iRecordsAffected);

            queryDataTable = new DataTable();
            if (dbReader != null) queryDataTable.Load(dbReader);

            return queryDataTable;
        }

        /// <summary>
        /// Even a failed query returns a DataSet holding one empty table, never null.
        /// </summary>
        public DataSet QueryDataSet(string strSQL)
        {
            SqlDataReader dbReader = QueryDatabase(strSQL);

            queryDataTable = new DataTable();
            if (dbReader != null) queryDataTable.Load(dbReader);

            queryDataSet = new DataSet();
            queryDataSet.Tables.Add(queryDataTable);

            return queryDataSet;
        }

        public DataSet QueryDataSet(string strSQL, out bool bHasRows)
        {
            int iRecordsAffected = 0;
            return QueryDataSet(strSQL, out bHasRows, out iRecordsAffected);
        }

        public DataSet QueryDataSet(string strSQL, out int iRecordsAffected)
        {
            bool bHasRows = false;
            return QueryDataSet(strSQL, out bHasRows, out iRecordsAffected);
        }

        /// <summary>
        /// Goes through QueryDataTable, so queryDataTable also ends up holding the table placed in
        /// this set.
        /// </summary>
        public DataSet QueryDataSet(string strSQL, out bool bHasRows, out int iRecordsAffected)
        {
            queryDataSet = new DataSet();
            queryDataSet.Tables.Add(QueryDataTable(strSQL, out bHasRows, out iRecordsAffected));

            return queryDataSet;
        }

        #endregion

        #region Property Field
        /// <summary>
        /// Read by both OpenConnection overloads each time they run; a change takes effect at the
        /// next open.
        /// </summary>
        public string ConnectionText { get; set; }
        /// <summary>
        /// Set true only by an open whose later steps all succeed; ChkCloseConnect and
        /// InitConnection set it false.
        /// </summary>
        public bool IsConnected { get; set; }
        #endregion

        #region PublicMethod
        /// <summary>
        /// Returns the bytes from the last collection that reached its end, or null before one has.
        /// </summary>
        public byte[] GetCollectSerializationSchemaInfo()
        {
            return ucCollectSerializationSchema;
        }

        public XTableInfo GetCollectSchemaInfo()
        {
            return XSchemaTables;
        }

        /// <summary>
        /// With false it returns the cached table, which may be null. With true it reloads through
        /// dbCommand using the saved name and returns null when that fails, for example after
        /// OpenConnection() alone, where the saved name is still null.
        /// </summary>
        public DataTable GetHostList(bool bDBQueryCheck = false)
        {
            if (bDBQueryCheck == false)
                return HostList;

            if (QueryHostList(strSetHostTableName) == true)
                return HostList;

            return null;
        }

        /// <summary>
        /// Same as GetHostList but for the user table and its saved name.
        /// </summary>
        public DataTable GetUserList(bool bDBQueryCheck = false)
        {
            if (bDBQueryCheck == false)
                return UserList;

            if (QueryUserList(strSetUserTableName) == true)
                return UserList;

            return null;
        }
        #endregion
        
        #region Constructor Destructor
        /// <summary>
        /// Takes no connection data, so ConnectionText must be set before OpenConnection.
        /// </summary>
        public XDBTMSSQL()
        {
            HostList = null;
        }

        /// <summary>
        /// The finalizer passes false, so it does not close the connection here.
        /// </summary>
        ~XDBTMSSQL()
        {
            Dispose(false);
        }

        /// <summary>
        /// Unmanaged 리소스와 Managed 리소스를 해제한다
        /// </ summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        #region protected methods
        /// <summary>
        /// GC가 가비지를 수집하기 전에 리소스를 해제하는데 사용한다.
        /// GC는 어떤 객체가 참조되고 있는 경우, 그 객체를 수집하지 않으며, 
        /// 이펙티브 C#에서는 IDisposable 인터페이스 구현을 추천하므로 
        /// Dispose()에서 GC.SuppressFinalize를 호출해서 가비지 수집 여부를 전달
        /// 비관리 리소스 반환, 참조 리소스 종료 시 Dispose()가 호출되도록 작성
        /// </ summary>
        protected virtual void Dispose(bool bDisposing)
        {
            // Only an explicit Dispose closes the connection; GC.SuppressFinalize runs on both
            // paths.
            if (bDisposing == true)
            {
                ChkCloseConnect();
            }

            GC.SuppressFinalize(this);
        }
        #endregion

        #region Common Method
        /// <summary>
        /// Returns false only when closing throws.
        /// </summary>
        public bool InitConnection()
        {
            try
            {
                ChkCloseConnect();

                // Dropping dbCommand means schema and list reloads fail until the next open.
                // HostList, UserList and the schema data are kept.
                dbConnection = null;
                dbCommand = null;
                queryDataReader = null;
                queryDataSet = null;
                queryDataTable = null;

                IsConnected = false;
            }
            catch (System.Exception ex)
            {
                Console.WriteLine("ObroLor Database Initialization is Failed. Error: " + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Acts while IsConnected is true or a connection is left from an open that failed after
        /// it was made. The connection is closed, disposed and cleared, so a later open always
        /// creates a new SqlConnection.
        /// </summary>
        public void ChkCloseConnect()
        {
            if (IsConnected == true || dbConnection != null)
            {
                if (dbConnection != null)
                {
                    dbConnection.Close();
                    dbConnection.Dispose();
                    dbConnection = null;
                }

                IsConnected = false;
            }
        }

        public bool OpenConnection()
        {
            // Replaces any earlier connection, so each open builds a new SqlConnection. The saved
            // host and user table names are left as they were.
            ChkCloseConnect();

            try
            {
                // The command must be bound to the opened connection before
                // CollectSchemaInfomation, which runs only through dbCommand.
                dbCommand = new SqlCommand();

                dbConnection = new SqlConnection(ConnectionText);
                dbConnection.Open();

                dbCommand.Connection = dbConnection;

                // If collection fails, the connection stays open with IsConnected false; the next
                // ChkCloseConnect still closes it because dbConnection is not null.
                if (CollectSchemaInfomation() == true)
                {
                    IsConnected = true;
                }
                else
                {
                    Console.WriteLine("ObroLor Database CollectSchemaInfomation() is Failed.");
                }
            }
            catch (SqlException ex)
            {
                // Both catch blocks log and leave IsConnected false, so the method returns false
                // rather than throwing.
                Console.WriteLine("ObroLor Database Connection Open is Failed. Error: " + ex.Message);
                IsConnected = false;
            }
            catch (System.Exception ex)
            {
                Console.WriteLine("ObroLor Database Connection Open is Failed. Error: " + ex.Message);
                IsConnected = false;
            }

            return IsConnected;
        }

        /// <summary>
        /// With bUseHostInfo true, both lists must load for the open to succeed.
        /// </summary>
        public bool OpenConnection(bool bUseHostInfo, string strHostTableName, string strUserTableName)
        {
            ChkCloseConnect();

            // Names are cleared before the open, so a failed open leaves GetHostList(true) and
            // GetUserList(true) with empty names.
            strSetHostTableName = string.Empty;
            strSetUserTableName = string.Empty;

            try
            {
                dbCommand = new SqlCommand();

                dbConnection = new SqlConnection(ConnectionText);
                dbConnection.Open();

                dbCommand.Connection = dbConnection;

                if (CollectSchemaInfomation() == true)
                {
                    if (bUseHostInfo == true)
                    {
                        // The && short-circuits. If the host table fails, the user table is not
                        // queried, and the same QueryHostList message is logged either way.
                        // Example: the host table loads but the user table is missing, so HostList
                        // is filled, UserList is null and IsConnected stays false.
                        strSetHostTableName = strHostTableName;
                        strSetUserTableName = strUserTableName;

                        // DB 연결 성공후 RAS HostList 정보 로드
                        if (QueryHostList(strSetHostTableName) == true
                            && QueryUserList(strSetUserTableName) == true)
                        {
                            IsConnected = true;
                        }
                        else
                        {
                            Console.WriteLine("ObroLor Database QueryHostList() is Failed.");
                        }
                    }
                    else
                        IsConnected = true;
                }
                else
                {
                    Console.WriteLine("ObroLor Database CollectSchemaInfomation() is Failed.");
                }
            }
            catch (SqlException ex)
            {
                Console.WriteLine("ObroLor Database Connection Open is Failed. Error: " + ex.Message);
                IsConnected = false;
            }
            catch (System.Exception ex)
            {
                Console.WriteLine("ObroLor Database Connection Open is Failed. Error: " + ex.Message);
                IsConnected = false;
            }

            return IsConnected;
        }

        /// <summary>
        /// Unlike the other methods, it logs and rethrows any exception from closing; otherwise it
        /// returns true.
        /// </summary>
        public bool CloseConnection()
        {
            try
            {
                ChkCloseConnect();
            }
            catch (SqlException ex)
            {
                Console.WriteLine("ObroLor Database Connection Open is Failed. Error: " + ex.Message);
                throw;
            }
            catch (System.Exception ex)
            {
                Console.WriteLine("ObroLor Database Connection Open is Failed. Error: " + ex.Message);
                throw;
            }

            return true;
        }

        /// <summary>
        /// The returned connection stays owned by this object: the next ChkCloseConnect disposes
        /// it, and after that this returns null.
        /// </summary>
        public SqlConnection getConnection()
        {
            return dbConnection;
        }

        /// <summary>
        /// Builds one row per column of the named table, in ORDINAL_POSITION order; a column in
        /// several key constraints (a primary key that is also a foreign key) shows the least
        /// constraint name. Single quotes in the name are doubled, so O'Brien becomes O''Brien,
        /// and a null name matches the empty string.
        /// </summary>
        public string MakeTableInfoQuery(string strTableName)
        {
            // In SQL Server, ISNULL of an int column with '' yields 0, so CHARACTER_LENGTH is 0
            // for non-character columns and -1 for nvarchar(max). AUTO is 'Identity' when
            // syscolumns marks the column with COLSTAT bit 1, otherwise ''. The WHERE clause
            // filters only on TABLE_NAME, so same-named tables in different schemas give one
            // combined result.
            string strQuery =
                "SELECT A.TABLE_CATALOG, " +
                       "A.TABLE_NAME, " +
                       "A.ORDINAL_POSITION, " +
                       "A.COLUMN_NAME, " +
                       "A.DATA_TYPE, " +
                       "ISNULL(A.CHARACTER_MAXIMUM_LENGTH, '') CHARACTER_LENGTH, " +
                       "ISNULL(A.NUMERIC_PRECISION, '') NUMBERIC_LENGTH, " +
                       "A.IS_NULLABLE, " +
                       "ISNULL(A.COLUMN_DEFAULT, ''), " +
                       "ISNULL(B.CONSTRAINT_NAME, ''), " +
                       "ISNULL(A.CHARACTER_SET_NAME, ''), " +
                       "ISNULL(A.COLLATION_NAME, ''), " +
                       "CASE WHEN ISNULL(C.NAME, '') = '' THEN '' ELSE 'Identity' END AUTO " +
                  "FROM INFORMATION_SCHEMA.COLUMNS A " +
                  "LEFT OUTER JOIN (SELECT TABLE_SCHEMA, TABLE_NAME, COLUMN_NAME, MIN(CONSTRAINT_NAME) CONSTRAINT_NAME FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE GROUP BY TABLE_SCHEMA, TABLE_NAME, COLUMN_NAME) B " +
                  "ON A.TABLE_SCHEMA = B.TABLE_SCHEMA AND A.TABLE_NAME = B.TABLE_NAME AND A.COLUMN_NAME = B.COLUMN_NAME " +
                  "LEFT OUTER JOIN syscolumns C ON C.ID = object_id(A.TABLE_NAME) AND A.COLUMN_NAME = C.NAME AND C.COLSTAT & 1 = 1 " +
                 "WHERE A.TABLE_NAME = '" + (strTableName ?? string.Empty).Replace("'", "''") + "' " +
                 "ORDER BY A.ORDINAL_POSITION";

            return strQuery;
        }

        /// <summary>
        /// Runs in two passes on dbCommand: first it lists the table names, then it runs
        /// MakeTableInfoQuery once per name. Any exception fails the whole collection and returns
        /// false.
        /// </summary>
        public bool CollectSchemaInfomation()
        {
            bool bRet = true;

            try
            {
                // INFORMATION_SCHEMA.TABLES 의 Table 정보 수집 
                dbCommand.CommandText = "SELECT * FROM INFORMATION_SCHEMA.TABLES A ORDER BY A.TABLE_NAME;";

                // INFORMATION_SCHEMA.TABLES also lists views, so views are collected alongside
                // tables.
                queryDataReader = dbCommand.ExecuteReader();

                DataTable objDataTable = new DataTable();
                objDataTable.Load(queryDataReader);

                List<string> listTableNames = new List<string>();

                if (objDataTable.Columns.Contains("TABLE_NAME") == true)
                {
                    int idx = objDataTable.Columns.IndexOf("TABLE_NAME");

                    // Columns[0].Table is objDataTable itself, so this loops over every row of the
                    // table list.
                    for (int i = 0; i < objDataTable.Columns[0].Table.Rows.Count; i++)
                    {
                        object[] data = objDataTable.Columns[0].Table.Rows[i].ItemArray;
                        string str = data[idx] as string;

                        // Drops any name containing "sysdiagrams" as a substring.
                        if (str.IndexOf("sysdiagrams") < 0)
                            listTableNames.Add(data[idx] as string);
                    }
                }

                // Each slot starts at 0 and keeps its value from the previous table when a column
                // is missing, so a missing column is read from another column's position.
                int slotCOLUMN_NAME = 0;
                int slotDATA_TYPE = 0;
                int slotCHARACTER_LENGTH = 0;
                int slotNUMBERIC_LENGTH = 0;
                int slotIS_NULLABLE = 0;
                int slotAUTO = 0;

                int index = 0;
                // Sized from the filtered names, so each name fills exactly one entry in list
                // order.
                XTable[] XTable_Array = new XTable[listTableNames.Count];

                foreach (string tablename in listTableNames)
                {
                    dbCommand.CommandText = MakeTableInfoQuery(tablename);

                    // Load below closes this reader, which lets the next table's ExecuteReader run
                    // on the same connection.
                    queryDataReader = dbCommand.ExecuteReader();

                    objDataTable = new DataTable();
                    objDataTable.Load(queryDataReader);

                    if (objDataTable.Columns.Contains("COLUMN_NAME") == true)
                        slotCOLUMN_NAME = objDataTable.Columns.IndexOf("COLUMN_NAME");

                    if (objDataTable.Columns.Contains("DATA_TYPE") == true)
                        slotDATA_TYPE = objDataTable.Columns.IndexOf("DATA_TYPE");

                    if (objDataTable.Columns.Contains("CHARACTER_LENGTH") == true)
                        slotCHARACTER_LENGTH = objDataTable.Columns.IndexOf("CHARACTER_LENGTH");

                    if (objDataTable.Columns.Contains("NUMBERIC_LENGTH") == true)
                        slotNUMBERIC_LENGTH = objDataTable.Columns.IndexOf("NUMBERIC_LENGTH");

                    if (objDataTable.Columns.Contains("IS_NULLABLE") == true)
                        slotIS_NULLABLE = objDataTable.Columns.IndexOf("IS_NULLABLE");

                    if (objDataTable.Columns.Contains("AUTO") == true)
                        slotAUTO = objDataTable.Columns.IndexOf("AUTO");

                    XTable_Array[index] = new XTable(tablename);

                    // TableName 별 Column 정보 수집
                    for (int i = 0; i < objDataTable.Rows[0].Table.Rows.Count; i++)
                    {
                        // The row index i is also the column index passed to XTableAdd, so columns
                        // are numbered from 0 in ORDINAL_POSITION order.
                        object[] data = objDataTable.Columns[0].Table.Rows[i].ItemArray;

                        string strCOLUMN_NAME = data[slotCOLUMN_NAME] as string;
                        string strDATA_TYPE = data[slotDATA_TYPE] as string;
                        // Relies on the query's ISNULL: for example, nvarchar(50) gives 50, an int
                        // column gives 0 and nvarchar(max) gives -1.
                        int iCHARACTER_LENGTH = Convert.ToInt32(data[slotCHARACTER_LENGTH]);
                        int iNUMBERIC_LENGTH = Convert.ToInt32(data[slotNUMBERIC_LENGTH]);
                        string strIS_NULLABLE = data[slotIS_NULLABLE] as string;
                        string strAUTO = data[slotAUTO] as string;
                        bool bIS_NULLABLE = false;

                        // A value containing "YES" marks the column nullable; any other value
                        // leaves it not nullable.
                        if (strIS_NULLABLE.IndexOf("YES") >= 0)
                            bIS_NULLABLE = true;
                        else if (strIS_NULLABLE.IndexOf("NO") >= 0)
                            bIS_NULLABLE = false;

                        Type ColumnType = null;

                        // Only the eight listed type names map to a .NET type. Any other type,
                        // such as varchar, smallint or decimal, leaves ColumnType null in the
                        // XTable.
                        switch (strDATA_TYPE)
                        {
                            case "bit": ColumnType = typeof(bool); break;
                            case "tinyint": ColumnType = typeof(byte); break;
                            case "int": ColumnType = typeof(int); break;
                            case "bigint": ColumnType = typeof(long); break;
                            case "float": ColumnType = typeof(double); break;
                            case "nvarchar": ColumnType = typeof(string); break;
                            case "nchar": ColumnType = typeof(string); break;
                            case "datetime": ColumnType = typeof(DateTime); break;
                        }

                        XTable_Array[index].XTableAdd(i, strCOLUMN_NAME, ColumnType, iCHARACTER_LENGTH, bIS_NULLABLE);
                    }

                    index++;
                }

                // Reached only after every table was read, so the schema and its bytes are
                // replaced only by a collection that got this far.
                XSchemaTables = new XTableInfo(XTable_Array);
                ucCollectSerializationSchema = ObroLorNetSerialization.ObjectToByteArray(XSchemaTables);

                XTableInfo xRoundTrip = (XTableInfo)ObroLorNetSerialization.ByteArrayToObject(ucCollectSerializationSchema);
            }
            catch (System.Exception ex)
            {
                // The failure is logged and returned as false; no exception leaves this method.
                bRet = false;
                MessageOutput.ConsoleWrite((DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "Collect Schema infomation fail![ObroLor.Net.DB.DBType : XDBTMSSQL.CollectSchemaInfomation]" + "\\r\\n" + ex.Message)
                , ConsoleColor.Yellow, LogMessageLevel.DEBUG);
            }

            return bRet;
        }

        /// <summary>
        /// The name is inserted as is, without quoting, and the table must have a NO column for the
        /// ORDER BY. WITH(NOLOCK) reads without taking shared locks, so rows from uncommitted
        /// transactions can appear.
        /// </summary>
        public bool QueryHostList(string strTableName)
        {
            try
            {
                dbCommand.CommandText = "SELECT * FROM " + strTableName + " WITH(NOLOCK) ORDER BY NO ASC;";

                queryDataReader = dbCommand.ExecuteReader();

                HostList = new DataTable();
                HostList.Load(queryDataReader);
            }
            catch
            {
                // Any error clears the cache, so GetHostList(false) then returns null.
                HostList = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same steps as QueryHostList, filling UserList instead and setting it to null on any
        /// error.
        /// </summary>
        public bool QueryUserList(string strTableName)
        {
            try
            {
                dbCommand.CommandText = "SELECT * FROM " + strTableName + " WITH(NOLOCK) ORDER BY NO ASC;";

                queryDataReader = dbCommand.ExecuteReader();

                UserList = new DataTable();
                UserList.Load(queryDataReader);
            }
            catch
            {
                UserList = null;
                return false;
            }

            return true;
        }
        #endregion
    }
}
