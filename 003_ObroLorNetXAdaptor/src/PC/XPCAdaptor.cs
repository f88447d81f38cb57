/*
 * Declares contracts only, plus one small value type, with no behavior of their own. ResultIssued
 * is the value an ID issuance request returns, carrying an outcome, a data string and a message.
 * The issuance interface ties product IDs to MAC addresses in both directions and reports address
 * counts. The COM-visible interface exposes connection and messaging control to COM clients. The
 * main adaptor interface covers database queries, time sync, test-list checks and file transfer.
 * Test-list checks come in a plain, a blocking Wait and a Task-returning Async form with identical
 * parameters.
 */
using System;
using System.Data;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;
using ObroLor.Net.Platform.Common.Util.LogMessage;
using ObroLor.Net.XAdaptor.PC.O2Sensor.NgCode;

namespace ObroLor.Net.XAdaptor.PC
{
    public interface IDataSaveTable
    {
        string GetTableName(); // Table의 이름을 확인함
    }

    /// <summary>
    /// Result defaults to None, DataString and Message to an empty string when the constructor is used
    /// without arguments.
    /// </summary>
    public struct ResultIssued
    {
        /// <summary>
        /// Calling new ResultIssued() with no arguments uses the struct's implicit parameterless
        /// initialization, not the constructor below. The fields then hold their type defaults,
        /// with null strings. The listed defaults apply only when at least one argument is passed.
        /// </summary>
        public eResultIssued Result;
        public string DataString;
        public string Message;

        public ResultIssued(eResultIssued Result = eResultIssued.None, string DataString = "", string Message = "")
        {
            this.Result = Result;
            this.DataString = DataString;
            this.Message = Message;
        }
    }

    public interface IUIM
    {
        eResultCheck CheckIssuedID(string strProductID);

        eMacAddressType IsMacAddressForm(string strMacAddress);

        bool CheckListMacAddress(string strMacAddress);

        eResultCheck CheckIssuedMacAddress(string strMacAddress);

        string GetToBeIssuedMacAddress(eMacAddressType type = eMacAddressType.Normal);

        int GetTotalAddressNumber();

        int GetCurrentIssuedAddressNumber();

        int GetRemainAddressNumber();

        string LookUpIDbyMacAddress(string strMacAddress);

        /// <summary>
        /// strProductID is passed by ref, so an implementation can replace the caller's variable as
        /// well as read it.
        /// </summary>
        string LookUpMacAddressbyID(ref string strProductID, eLookUpOption SetLookUpOption = eLookUpOption.CompareToSame, eMacAddressType type = eMacAddressType.Normal);

        ResultIssued IssuanceRequest(string strProductID, bool bReissuance = false, eMacAddressType type = eMacAddressType.Normal);

    }

    /// <summary>
    /// The fixed GUID is this interface's COM identity. As a dual interface, it is reachable both
    /// by IDispatch late binding and by vtable. Changing the GUID or the order of its members
    /// alters what registered COM clients bind to.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("EF4648F0-5CAB-42CE-A184-F59D646FC1E3")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IComXPCAdaptor
    {
        bool ComGetClientSocketConnect();

        bool ComGetClientStreamSocketConnect();

        bool ComGetClientInfo();

        bool ComGetAdaptorConnectState(); // 로컬에서 서버 연결

        string ComGetCommandMessage(); // Remote Command

        string ComGetStreamMessage(); // Remote Stream

        /// <summary>
        /// Both port numbers default to int.MaxValue when omitted.
        /// </summary>
        bool ComClientTryConnet(int nCommandPortNum = int.MaxValue, int nStreamPortNum = int.MaxValue);

        bool ComClientTryDisconnect();

        bool ComCheckConnectState();

        bool ComCheckConnectStreamState();

        string ComSetConfigureFile(string strFilePos);
    }

    public interface IXPCAdaptor
    {
        /// <summary>
        /// 사용하는 DataBase의 구조를 읽어 와서(커넥션 오픈) 쿼리 후 결과를 반환한다
        /// </summary>
        DataSet WaitUserQuery(string strQuery);


        /// <summary>
        /// 해당 스테이션의 Tick 카운트와 PC의 Windows Tick를 동기화한다
        /// </summary>
        /// <param name="bAutoApplyWinTime">
        /// Default : true, 윈도우 시간을 변경하지 않고 스테이션이 사용할 주시간을 반환함    <br />
        /// False인 경우 => 윈도우 시간 자체가 바뀜!!, trurn인경우 에러가 발생한 경우이다
        ///</param>
        /// <returns>bAutoApplyWinTime이 False이고 에러가 발생하는 경우 True를 반환함</returns>
        bool WaitSyncTimeServer(bool bAutoApplyWinTime = true);

        bool WaitCheckServerState();

        bool SetCustomPacket(params string[] strSetInfo);

        bool WaitCheckTestList(uint nStationID, string strProdNo_C, string strTestType, string strTestCode, string strTestListVersion, string strProductionCode);

        /// <summary>
        /// Same inputs as WaitCheckTestList, but the boolean result arrives through the returned
        /// Task.
        /// </summary>
        Task<bool> AsyncWaitCheckTestList(uint nStationID, string strProdNo_C, string strTestType, string strTestCode, string strTestListVersion, string strProductionCode);

        bool QueryTestList(uint nStationID, string strProdNo_C, string strTestType, string strTestCode, string strTestListVersion, string strProductionCode);

        bool WaitQueryTestList(uint nStationID, string strProdNo_C, string strTestType, string strTestCode, string strTestListVersion, string strProductionCode);

        Task<bool> AsyncWaitQueryTestList(uint nStationID, string strProdNo_C, string strTestType, string strTestCode, string strTestListVersion, string strProductionCode);

        eFileSendRecvResult CPLogFileTransfer(string strFilePos, string targetStationName, int targetTestListNo, string targetProdNo_P, string targetProdNo_C, string targetTestType, string targetTestCode, string targetVersion, string targetProdCode, bool bRecvResultWait = false);

        /// <summary>
        /// By default it does not wait for a receive result and uses pallet index 0.
        /// </summary>
        eFileSendRecvResult SendCustomFile(string strFilePos, bool bRecvResultWait = false, ushort usPalletIndex = 0);

        eSetConfigFileResult SetConfigureFile(string strFilePos);

    }
}
