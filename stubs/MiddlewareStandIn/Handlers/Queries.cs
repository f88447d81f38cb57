// Middleware stand-in (stubs/MiddlewareStandIn): the query codes. SYSTEM_QUERY (the raw SQL of
// WaitUserQuery and WaitSystemQuery) runs on its database and is answered with DATASET_TRANSEFER
// under the same label; ETC (SetCustomPacket's USER_PACKET) writes a custom record.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using MySqlConnector;
using ObroLor.Common;
using ObroLor.Net.BaseProtocol;
using ObroLor.Net.Schedule;

namespace ObroLor.Stubs.MiddlewareStandIn
{
    public partial class StandInServer
    {
        /// <summary>
        /// The real server runs on SQL Server, and the adaptor's callers send T-SQL's leading
        /// "SELECT TOP n ...": it becomes MariaDB's trailing "LIMIT n". Nothing else is rewritten.
        /// </summary>
        internal static string TopToLimit(string strSql)
        {
            Match m = Regex.Match(strSql, @"^\s*SELECT\s+TOP\s*\(?\s*(\d+)\s*\)?\s+(.*?)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return m.Success ? "SELECT " + m.Groups[2].Value + " LIMIT " + m.Groups[1].Value : strSql;
        }

        [Handles(BASE_PROTOCOL.PROTOCOL_CODE.SYSTEM_QUERY)]
        private void SystemQuery(StandInLink link, XData request)
        {
            string strSql = TopToLimit(((QUERY_PACKET)request.objData).objQueryText[0].Data ?? string.Empty);
            int nAffected;
            DataSet ds = Query(strSql, out nAffected);
            link.Log("query [" + strSql + "]: " + (ds == null ? "failed" : ds.Tables[0].Rows.Count + " rows"));
            ReplyDataSet(link, request, ds);
        }

        /// <summary>
        /// The set a reply carries: an empty one for a failed query, and without the text columns'
        /// maximum lengths, which Mono's binary data-set serialisation can't write.
        /// </summary>
        internal static DataSet Sendable(DataSet ds)
        {
            if (ds == null)
            {
                ds = new DataSet();
                ds.Tables.Add(new DataTable());
            }
            foreach (DataColumn dc in ds.Tables.Cast<DataTable>().SelectMany(t => t.Columns.Cast<DataColumn>()))
                dc.MaxLength = -1;
            return ds;
        }

        /// <summary>
        /// DATASET_TRANSEFER under the request's label; the header's bResponsState says whether the
        /// query gave a result (it has columns), rows or not. The extras go to VarParam1..3.
        /// </summary>
        internal void ReplyDataSet(StandInLink link, XData request, DataSet ds, params string[] strParameters)
        {
            ds = Sendable(ds);
            link.Send(XCommons.ObjectToByteStream(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.DATASET_TRANSEFER), ds, null, 0, 0, ds.Tables[0].Columns.Count > 0, 0, strParameters), request.nLabel);
        }

        /// <summary>
        /// A custom record: for an INSERT command, the row goes into the named table. The table and
        /// column names must be the table's own, and the values go in as parameters.
        /// </summary>
        [Handles(BASE_PROTOCOL.PROTOCOL_CODE.ETC)]
        private void CustomRecord(StandInLink link, XData request)
        {
            USER_PACKET xUser = (USER_PACKET)request.objData;
            string strCommand = (xUser.objTableCommand[0].Data ?? string.Empty).Trim();
            string strTable = (xUser.objTableName[0].Data ?? string.Empty).Trim();
            string[] strNames = (xUser.objNames[0].Data ?? string.Empty).Split(',').Select(s => s.Trim()).ToArray();
            string[] strDatas = (xUser.objDatas[0].Data ?? string.Empty).Split(',');
            if (!strCommand.Equals("INSERT", StringComparison.OrdinalIgnoreCase))
            {
                link.Log("custom record: command " + strCommand + " is not handled");
                return;
            }
            int nAffected;
            DataSet dsColumns = Query("SELECT COLUMN_NAME FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = @Table",
                out nAffected, new MySqlParameter("@Table", strTable));
            List<string> lstColumns = dsColumns == null ? new List<string>() : dsColumns.Tables[0].Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToList();
            if (lstColumns.Count == 0 || strNames.Length != xUser.uiSubLength || strDatas.Length != xUser.uiSubLength
                || strNames.Any(n => !lstColumns.Contains(n, StringComparer.OrdinalIgnoreCase)))
            {
                link.Log("custom record refused: " + strTable + " (" + xUser.objNames[0].Data + ")");
                return;
            }
            string strSql = "INSERT INTO `" + strTable + "` (" + string.Join(",", strNames.Select(n => "`" + n + "`"))
                + ") VALUES (" + string.Join(",", strNames.Select((n, i) => "@p" + i)) + ")";
            Query(strSql, out nAffected, strDatas.Select((d, i) => new MySqlParameter("@p" + i, d)).ToArray());
            link.Log("custom record in " + strTable + ": " + nAffected + " row");
        }
    }
}
