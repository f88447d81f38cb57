using System.Collections.Generic;
using ObroLor.Net.Platform.Common.Util.LogMessage;
using ObroLor.Net.Platform.Common.Event;

namespace ObroLor.PLC.Interface.McProtocol
{
    /// <summary>
    /// Base for PLC links: holds the address tables, the change event, and the operation-started
    /// flag that writes wait on.
    /// </summary>
    public abstract class PLCCommManager
    {
        public List<string> PLCSubscriptions { get; set; } = new List<string>();

        public PLCAddressManager AddrMgr { get; set; }

        public FunctionEventHandler EventChangeUpdate { get; set; }

        /// <summary>
        /// Set true by StartPLCOperation and false by ClosePLCConnection.
        /// </summary>
        public bool OperationStarted { get; set; } = false;

        public PLCCommManager(string strPLCConnInfoXmlPath)
        {
            AddrMgr = new PLCAddressManager(strPLCConnInfoXmlPath);

            EventChangeUpdate = new FunctionEventHandler();
        }

        #region PLC Connection

        /// <summary>
        /// PLC 연결 (Connect)
        /// </summary>
        public abstract bool OpenPLCConnection();

        public abstract bool StartPLCOperation(); 

        public abstract void NowScanDataArea();

        /// <summary>
        /// PLC 종료 Disconnect
        /// </summary>
        public abstract bool ClosePLCConnection();
        #endregion

        #region General
        public abstract void ReceivePLCEvent(string address, int value);
        #endregion

        /// <summary>
        /// PLC Input 하나의 장치에 대한 Value를 Read함
        /// </summary>
        /// <param name="strDevice">디바이스명</param>
        public abstract string ReadDevice(string strDevice, bool bRefineWrongChar = true);

        public abstract string ReadDevice(PLCAddressTemplate tmplt);

        /// <summary>
        /// PLC Input 요소에 대한 데이터를 Update
        /// </summary>
        public abstract void UpdateAll(bool bRefineWrongChar = false);

        /// <summary>
        /// PLC 장치에 Value를 Write함
        /// </summary>
        /// <param name="tmplt">입력 하는 Device의 이름</param>
        /// <param name="strValue">Write할 Value(입력 값은 String)</param>
        /// <param name="bVerification">Write 후 Device의 Value 값 확인</param>
        public abstract bool WriteDevice(PLCAddressTemplate tmplt, string strValue, bool bVerification = false);
    }
}
