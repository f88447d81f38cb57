// Middleware stand-in (stubs/MiddlewareStandIn): PROCESS_QUERY. A test-list request
// (QUERY_TESTLIST, or CHECK_VAILD_TESTLIST without the file) is built by 002's LANLENOR
// CustomProtocol_.QueryFindTestList, run on its database and answered the way the adaptor
// reassembles a test list: the DataSet compressed by XDataArchive, as RAW_SIZE chunks
// (XCommons.ObjectToByteStreamList, pallet index 65535) on the stream link under label 0x7E.
// The issuance option goes to OnIssuance.
using System.Data;
using ObroLor.Common;
using ObroLor.Common.Protocol.LANLENOR;
using ObroLor.Net.BaseProtocol;
using ObroLor.Net.Schedule;

namespace ObroLor.Stubs.MiddlewareStandIn
{
    public partial class StandInServer
    {
        partial void OnIssuance(StandInLink link, XData xData);

        [Handles(BASE_PROTOCOL.PROTOCOL_CODE.PROCESS_QUERY)]
        private void ProcessQuery(StandInLink link, XData request)
        {
            BASE_PROTOCOL.OPTION_CODE option = (BASE_PROTOCOL.OPTION_CODE)request.HeaderPacket.uiOptionCommand;
            if (option == BASE_PROTOCOL.OPTION_CODE.GET_ISSUANCE_MACADDRESS)
            {
                OnIssuance(link, request);
                return;
            }
            if (option != BASE_PROTOCOL.OPTION_CODE.QUERY_TESTLIST && option != BASE_PROTOCOL.OPTION_CODE.CHECK_VAILD_TESTLIST)
            {
                link.Log("process query option " + option + " is not handled");
                return;
            }
            PROCESS_PACKET xProcess = (PROCESS_PACKET)request.objData;
            string strSql = new CustomProtocol_().QueryFindTestList(xProcess, option == BASE_PROTOCOL.OPTION_CODE.CHECK_VAILD_TESTLIST);
            int nAffected;
            DataSet ds = Sendable(Query(strSql, out nAffected));
            link.Log("test list " + option + " for " + xProcess.objProdNo_C[0].Data + ": " + ds.Tables[0].Rows.Count + " rows");
            foreach (byte[] ucChunk in XCommons.ObjectToByteStreamList(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.RAW_SIZE), ds))
                Stream.Send(ucChunk, PacketFlowControl.TestListResultToken);
        }
    }
}
