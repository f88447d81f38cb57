using System.Data;
using ObroLor.Net.XAdaptor;
using ObroLor.Net.XAdaptor.PC;

namespace ObroLor.Net.XAdaptor.Manager
{
    /// <summary>
    /// XAdapttor 프로세스가 실행시킬 PC_Adaptor Receive모드에 사용할 객체 모듈
    /// </summary>
    public class XAdaptorManager
    {
        /// <summary>
        /// Created in the constructor, so every member can assume it is not null.
        /// </summary>
        private XAdaptorPC xAdaptor;


        public XAdaptorManager()
        {
            Create(); 
        }


        /// <summary>
        /// XadaptorPC객체 생성
        /// </summary>
        public void Create()
        {
            xAdaptor = new XAdaptorPC(false);
        }


        public IXPCAdaptor MgrConn
        {
            get { return xAdaptor; }
        }

        public IUIM MgrUIMConn
        {
            get { return xAdaptor; }
        }

        public IComXPCAdaptor MgrComConn
        {
            get { return xAdaptor; }
        }

        /// <summary>
        /// Dispose를 진행할 수 있는 객체를 받는다.
        /// </summary>
        public XAdaptorSystem GetAdaptorHandler
        {
            get { return xAdaptor; }
        }
        /// <summary>
        /// PC_Adaptor 서버로 부터 완료된 정보가 도착했는지 확인
        /// </summary>
        /// <returns>참이면 정보 수신 완료, 거짓이면 미수신 상태 또는 정보 요청이 안됨</returns>
        public bool GetClientInfoState()
        {
            // True only once the server's information has arrived; false if it has not arrived or
            // was never requested.
            return xAdaptor.StateClientGetInformation;
        }

        /// <summary>
        /// Milliseconds from the start of the last command request to the handling of the last frame
        /// received on the command socket: the request's time once its reply is handled. 0 until then.
        /// </summary>
        /// <returns>milliseconds</returns>
        public long GetLastCommandTime()
        {
            return xAdaptor.GetLastCommandTime(); 
        }

        /// <summary>
        /// Milliseconds from the start of the last stream request to the handling of the last frame
        /// received on the stream socket: the request's time once its reply is handled. 0 until then.
        /// </summary>
        /// <returns>milliseconds</returns>
        public long GetLastStreamTime()
        {
            return xAdaptor.GetLastStreamTime();
        }

        /// <summary>
        /// 두개의 커맨드, 스트림 소켓 접속상태를 받는다.
        /// </summary>
        public bool IsConnect
        {
            // True only when both the command socket and the stream socket are connected.
            get { return xAdaptor.StateClientSocketConnect && xAdaptor.StateClientStreamSocketConnect; }
        }

        /// <summary>
        /// 커맨드 소켓에 대한 접속상태
        /// </summary>
        public bool CommandSocketConn
        {
            get { return xAdaptor.StateClientSocketConnect; }
        }

        /// <summary>
        /// 스트림 소켓에 대한 접속상태
        /// </summary>
        public bool StreamSocketConn
        {
            get { return xAdaptor.StateClientStreamSocketConnect; }
        }

        public string ProcessName
        {
            get
            {
                if (xAdaptor != null)
                    return xAdaptor.ProcessName;
                return "";
            }
        }

        /// <summary>
        /// ReloadNeedTestList에 NeedReloadTestList요청
        /// </summary>
        /// <param name="nStationID">Reload 하고자하는 Station ID</param>
        public bool CheckStationTestListReload(int nStationID)
        {
            bool bRet = false;
            int[] needReloadList = xAdaptor.GetReloadNeedStation();
            foreach (int item in needReloadList)
            {
                
                if (item == nStationID)
                {
                    if (xAdaptor.GetStateReloadNeedTestList(item))
                        bRet = true;
                    break;
                }
            }
            return bRet;
        }

        private int[] NeedTestListReloadList()
        {
            return xAdaptor.GetReloadNeedStation();
        }

        private bool GetStationTestListReload(int nStationID)
        {
            return xAdaptor.GetStateReloadNeedTestList(nStationID);
        }

        /// <summary>
        /// 테스트 리스트 리로드 끝남을 알림
        /// </summary>
        public void SetStationTestListReloadStateOff(int nStationID)
        {
            xAdaptor.SetStateReloadNeedTestList(nStationID);
        }

        /// <summary>
        /// 테스트리스트 정보가 어댑터 내부에 저장된 리스트 정보를 인터페이스 형태로 반환함
        /// </summary>
        public IControlTestListDataSet GetTestListContainer()
        {
            return xAdaptor.CurrentTestList();
        }

        /// <summary>
        /// 테스트리스트 정보가 어댑터 내부에 저장된 리스트 정보를 DataSet 형태로 반환함
        /// </summary>
        public DataSet GetTestListDataSet()
        {
            return xAdaptor.CurrentTestList().getTestListDataSet(); 
        }

        public eSetConfigFileResult SetConfigureFilePos(string strConfigFilePos = "")
        {
            return xAdaptor.SetConfigureFile(strConfigFilePos);
        }

        public bool CheckServerState()
        {
            return MgrConn.WaitCheckServerState();
        }

        /// <summary>
        /// Connecting is never tried when loading the configuration file fails. An empty path is
        /// passed on to the adaptor as is.
        /// </summary>
        public bool Connect(string strConfigFilePos = "")
        {
            if (SetConfigureFilePos(strConfigFilePos) == ObroLor.Net.XAdaptor.eSetConfigFileResult.SetConfigFail)
                return false;

            return xAdaptor.ComClientTryConnet();
        }

        public bool Disconnect()
        {
            return xAdaptor.ComClientTryDisconnect();
        }
    }
}
