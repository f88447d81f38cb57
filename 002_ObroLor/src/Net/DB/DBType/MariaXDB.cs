using System;
using System.Data;
using System.Data.Common;
using MySqlConnector;
using ObroLor.Net.Platform.Common.Util.LogMessage;

namespace ObroLor.Net.DB.DBType
{
    /// <summary>
    /// One MariaDB (MySQL) connection opened from a connection text (MySqlConnector); Query runs a
    /// command on it and returns the rows it read.
    /// </summary>
    public class MariaXDB
    {
        #region Member Variable Area
        private DataSet sqlDataSet;
        private DataTable sqlDataTable;

        private MySqlConnection dbConnection;

        private string m_strConnectionText;             // 데이터베이스 연결 정보 문자열

        private bool m_bConnect;
        #endregion

        #region Property
        public bool CONNECT { get { return m_bConnect; } }
        #endregion

        #region Constructor Destructor
        public MariaXDB(string strSetConnectionInfo)
        {
            sqlDataSet = null;
            sqlDataTable = null;

            m_strConnectionText = strSetConnectionInfo;
            m_bConnect = false;
        }

        /// <summary>
        /// Closes the connection if it is still open.
        /// </summary>
        ~MariaXDB()
        {
            ChkCloseConnect();
        }

        public void ChkCloseConnect()
        {
            if (m_bConnect == true)
            {
                m_bConnect = false;

                try
                {
                    dbConnection.Close();
                }
                catch (System.Exception)
                {
                }
            }
        }
        #endregion

        /// <summary>
        /// Closes any open connection, opens a new one from the connection text and returns whether
        /// it opened; a failure is logged.
        /// </summary>
        public bool ConnectDatabase()
        {
            ChkCloseConnect();

            try
            {
                dbConnection = new MySqlConnection(m_strConnectionText);
                dbConnection.Open();

                m_bConnect = true;
            }
            catch (System.Exception ex)
            {
                m_bConnect = false;

                string strMessageText = string.Empty;

                strMessageText = ex.Message;

                string strDatetimeNow = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>");

                MessageOutput.ConsoleWrite(strDatetimeNow + "! Message [" + strMessageText + "] ConnectDatabase failed. [ObroLor.Net.DB.DBType : MariaXDB.ConnectDatabase]", ConsoleColor.Red, LogMessageLevel.DEBUG);
            }

            return m_bConnect;
        }

        /// <summary>
        /// Runs the command on the open connection and returns a DataSet holding one table with the
        /// rows it read (empty for a command that reads none); iRecordsAffect is the number of rows
        /// the command inserted, changed or deleted. Returns null when the command fails.
        /// </summary>
        public DataSet Query(string strSetCommand, out int iRecordsAffect)
        {
            iRecordsAffect = 0;
            sqlDataSet = null;

            try
            {
                using (MySqlCommand dbCommand = new MySqlCommand(strSetCommand, dbConnection))
                {
                    using (MySqlDataReader dbReader = dbCommand.ExecuteReader())
                    {
                        sqlDataTable = new DataTable();
                        sqlDataTable.Load(dbReader);

                        sqlDataSet = new DataSet();
                        sqlDataSet.Tables.Add(sqlDataTable);

                        iRecordsAffect = dbReader.RecordsAffected;
                    }
                }
            }
            catch (System.Exception ex)
            {
                string strMessageText = ex.Message;

                string strDatetimeNow = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>");

                MessageOutput.ConsoleWrite(strDatetimeNow + "! Message [" + strMessageText + "] Query failed. [ObroLor.Net.DB.DBType : MariaXDB.Query]", ConsoleColor.Red, LogMessageLevel.DEBUG);
                MessageOutput.ConsoleWrite(strDatetimeNow + "! Command [" + strSetCommand + "] Query failed. [ObroLor.Net.DB.DBType : MariaXDB.Query]", ConsoleColor.Red, LogMessageLevel.DEBUG);
            }

            return sqlDataSet;
        }
    }
}
