// Middleware stand-in (stubs/MiddlewareStandIn): the registered queries (USER_QUERY). The adaptor
// sends "UserQueryCall;<query id>;p1;p2…"; the stand-in runs its own SQL registered under that id
// with p1… bound as @p1…, and answers DATASET_TRANSEFER under the same label, the header's
// objVarParam1 naming the column the adaptor reads. Tables: Sql/30_Issuance.sql.
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MySqlConnector;
using ObroLor.Common;
using ObroLor.Net.BaseProtocol;
using ObroLor.Net.Schedule;

namespace ObroLor.Stubs.MiddlewareStandIn
{
    public partial class StandInServer
    {
        private const string IssuedRows = "SELECT No, MacAddress, IssueType, UpdateDT, ProductID FROM HIST_MacIssuance WHERE IssueType = 'ISSUANCE' AND ";

        /// <summary>
        /// Query id → (SQL, the column the adaptor reads from the first row).
        /// </summary>
        private static readonly Dictionary<string, string[]> dicUserQueries = new Dictionary<string, string[]>
        {
            { "ID_IsIssued", new[] { IssuedRows + "ProductID = @p1", "MacAddress" } },
            { "MacAddress_Check", new[] { "SELECT No, MacAddress FROM INFO_MacAddress WHERE MacAddress = @p1", "MacAddress" } },
            { "MacAddress_IsIssued", new[] { IssuedRows + "MacAddress = @p1", "ProductID" } },
            { "Check_Mac_Quantity", new[] { "SELECT (SELECT COUNT(*) FROM HIST_MacIssuance WHERE IssueType = 'ISSUANCE') AS Issued, (SELECT COUNT(*) FROM INFO_MacAddress) AS Total", "" } },
            // The pool is issued in No order, so the next address is the one after the issued count.
            { "MacAddress_ToBeIssuedCheck", new[] { "SELECT Seq, MacAddress FROM (SELECT ROW_NUMBER() OVER (ORDER BY No) AS Seq, MacAddress FROM INFO_MacAddress) p WHERE Seq = @p1 + 1", "MacAddress" } },
            { "LookUpID_ByMacAddress", new[] { IssuedRows + "MacAddress = @p1", "ProductID" } },
            { "LookUpMacAddress_ByID", new[] { IssuedRows + "ProductID = @p1", "MacAddress" } },
            { "LookUpMacAddress_ByLikeID", new[] { IssuedRows + "ProductID LIKE @p1 ORDER BY No", "MacAddress" } },
        };

        [Handles(BASE_PROTOCOL.PROTOCOL_CODE.USER_QUERY)]
        private void UserQuery(StandInLink link, XData request)
        {
            string[] strCall = ((QUERY_PACKET)request.objData).objQueryText[0].Data.Split(';');
            string[] strQuery = null;
            DataSet ds = null;
            if (strCall.Length > 1 && strCall[0] == "UserQueryCall" && dicUserQueries.TryGetValue(strCall[1], out strQuery))
            {
                int nAffected;
                ds = Query(strQuery[0], out nAffected, strCall.Skip(2).Select((p, i) => new MySqlParameter("@p" + (i + 1), p)).ToArray());
            }
            link.Log("user query " + string.Join(";", strCall.Skip(1)) + ": " + (ds == null ? "refused" : ds.Tables[0].Rows.Count + " rows"));
            ReplyDataSet(link, request, ds, ds == null ? "" : strQuery[1]);
        }
    }
}
