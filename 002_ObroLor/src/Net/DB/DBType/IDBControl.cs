/*
 * Declares the contract for a SQL Server data component. It covers a connection string and a
 * connected flag, opening and closing a SqlConnection (optionally with host and user table names),
 * and collecting schema information as an XTableInfo or as a byte array. It also covers host and
 * user lists and SqlCommand execution in three variants. Queries can return a SqlDataReader,
 * DataTable or DataSet.
 */
using System.Data;
using System.Data.SqlClient;

using System.Net.Sockets;
using System.Net.NetworkInformation;


using System.IO.Ports;
using System.Windows.Forms;
using System.Data.SqlTypes;
using System.Runtime.Serialization.Formatters.Binary;

using ObroLor.Net.BaseProtocol;

namespace ObroLor.Net.DB.DBType
{
    public interface IDBControl
    {
        string ConnectionText
        {
            get;
            set;
        }
        bool IsConnected
        {
            get;
            set;
        }

        bool InitConnection();
        bool OpenConnection();
        bool OpenConnection(bool bUseHostInfo, string strHostTableName, string strUserTableName);
        bool CloseConnection();
        SqlConnection getConnection();

        string MakeTableInfoQuery(string strTableName);
        bool CollectSchemaInfomation();
        byte[] GetCollectSerializationSchemaInfo();
        XTableInfo GetCollectSchemaInfo();
        DataTable GetHostList(bool bDBQueryCheck = false);
        DataTable GetUserList(bool bDBQueryCheck = false);

        bool ExecuteNonQuery(SqlCommand cmd);
        bool ExecuteNonCommandQuery(SqlCommand cmd);
        bool ExecuteNonStreamQuery(SqlCommand cmd);
        SqlDataReader QueryDatabase(string strSQL);
        SqlDataReader QueryDatabaseSub(string strSQL);
        SqlDataReader QueryCommandDatabase(string strSQL);
        SqlDataReader QueryStreamDatabase(string strSQL);

        /// <summary>
        /// Each result shape has four overloads, adding nothing, a has-rows flag, an
        /// affected-records count, or both as out parameters.
        /// </summary>
        DataTable QueryDataTable(string strSQL);
        DataTable QueryDataTable(string strSQL, out bool bHasRows);
        DataTable QueryDataTable(string strSQL, out int iRecordsAffected);
        DataTable QueryDataTable(string strSQL, out bool bHasRows, out int iRecordsAffected);

        DataSet QueryDataSet(string strSQL);
        DataSet QueryDataSet(string strSQL, out bool bHasRows);
        DataSet QueryDataSet(string strSQL, out int iRecordsAffected);
        DataSet QueryDataSet(string strSQL, out bool bHasRows, out int iRecordsAffected);
    }
}
