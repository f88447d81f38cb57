using System;
using System.Data;
using System.Data.Common;
using ObroLor.Net.Platform.Common.Util.LogMessage;

namespace ObroLor.Net.DB.DBType
{
    /// <summary>
    /// Holds only a connection string and a connected flag. No database connection object is ever
    /// created here.
    /// </summary>
    public class MariaXDB
    {
        #region Member Variable Area
        private DataSet sqlDataSet;
        private DataTable sqlDataTable;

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
        /// Only resets the flag. There is no connection to release.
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
            }
        }
        #endregion

        /// <summary>
        /// Always sets the flag and returns true. The connection text is never used to contact a
        /// server.
        /// </summary>
        public bool ConnectDatabase()
        {
            ChkCloseConnect();

            try
            {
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
        /// Returns a DataSet holding one empty table, and iRecordsAffect is always 0. The command
        /// text is used only in the error log.
        /// </summary>
        public DataSet Query(string strSetCommand, out int iRecordsAffect)
        {
            iRecordsAffect = 0;
            sqlDataSet = null;

            try
            {
                sqlDataTable = new DataTable();

                sqlDataSet = new DataSet();
                sqlDataSet.Tables.Add(sqlDataTable);
            }
            catch (System.Exception ex)
            {
                string strReturnValue = ex.Message;

                string strDatetimeNow = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>");

                MessageOutput.ConsoleWrite(strDatetimeNow + "! Message [" + strReturnValue + "] Query failed. [ObroLor.Net.DB.DBType : MariaXDB.Query]", ConsoleColor.Red, LogMessageLevel.DEBUG);
                MessageOutput.ConsoleWrite(strDatetimeNow + "! Command [" + strSetCommand + "] Query failed. [ObroLor.Net.DB.DBType : MariaXDB.Query]", ConsoleColor.Red, LogMessageLevel.DEBUG);
            }

            return sqlDataSet;
        }
    }
}
