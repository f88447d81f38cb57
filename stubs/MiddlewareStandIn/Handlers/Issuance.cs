// Middleware stand-in (stubs/MiddlewareStandIn): MAC address issuance, PROCESS_QUERY with
// GET_ISSUANCE_MACADDRESS (PROCESS_PACKET objTestCode ISSUANCE or REISSUANCE, objProductID). ISSUANCE
// gives the product the next free address of the pool, REISSUANCE gives it its address again; each
// is recorded in HIST_MacIssuance (Sql/30_Issuance.sql). The answer is a DataSet with the address,
// objVarParam1 its column, objVarParam2 a message, objVarParam3 the code: 0 Success,
// -2 AlreadyIssued, -3 InformationWithoutIssuanceHistory, -1 failure.
using System.Data;
using MySqlConnector;
using ObroLor.Common;
using ObroLor.Net.BaseProtocol;
using ObroLor.Net.Schedule;

namespace ObroLor.Stubs.MiddlewareStandIn
{
    public partial class StandInServer
    {
        partial void OnIssuance(StandInLink link, XData xData)
        {
            PROCESS_PACKET xProcess = (PROCESS_PACKET)xData.objData;
            bool bReissuance = xProcess.objTestCode[0].Data == "REISSUANCE";
            MySqlParameter pID = new MySqlParameter("@ProductID", xProcess.objProductID[0].Data ?? string.Empty);
            int nAffected, nCode = 0;
            string strMessage;
            DataSet ds = Query(IssuedRows + "ProductID = @ProductID", out nAffected, pID);
            if (ds == null || pID.Value.ToString().Length == 0)
            {
                nCode = -1;
                strMessage = "No product ID.";
            }
            else if (bReissuance)
            {
                if (ds.isHasRow())
                    strMessage = "Reissued to " + pID.Value + ".";
                else
                {
                    nCode = -3;
                    strMessage = pID.Value + " has no issuance history.";
                }
            }
            else if (ds.isHasRow())
            {
                nCode = -2;
                strMessage = pID.Value + " already has an address.";
            }
            else
            {
                ds = Query("SELECT No, MacAddress, 'ISSUANCE' AS IssueType, NOW() AS UpdateDT, @ProductID AS ProductID FROM INFO_MacAddress WHERE MacAddress NOT IN (SELECT MacAddress FROM HIST_MacIssuance WHERE IssueType = 'ISSUANCE') ORDER BY No LIMIT 1",
                    out nAffected, pID.Clone());
                strMessage = ds.isHasRow() ? "Issued to " + pID.Value + "." : "No free address left in the pool.";
                if (!ds.isHasRow())
                    nCode = -1;
            }
            if (nCode == 0)
                Query("INSERT INTO HIST_MacIssuance (MacAddress, IssueType, ProductID) VALUES (@MacAddress, @IssueType, @ProductID)", out nAffected,
                    new MySqlParameter("@MacAddress", ds.Tables[0].Rows[0]["MacAddress"]), new MySqlParameter("@IssueType", bReissuance ? "REISSUANCE" : "ISSUANCE"), pID.Clone());
            link.Log((bReissuance ? "reissuance " : "issuance ") + pID.Value + ": " + nCode + " " + strMessage);
            ReplyDataSet(link, xData, ds, "MacAddress", strMessage, nCode.ToString());
        }
    }
}
