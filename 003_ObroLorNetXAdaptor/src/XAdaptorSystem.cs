using ObroLor.Net.BaseProtocol;
using ObroLor.Net.Platform.Common.Util.LogMessage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ObroLor.Common;

namespace ObroLor.Net.XAdaptor
{
    /// <summary>
    /// 호스트 시스템의 호출 방식별로 기능을 처리하는 클래스를 운용하는 클래스
    /// </summary>
    public class XAdaptorSystem
    {
        protected ClientInfo LoadInfo;
        protected ClientInfoStore thisConnInfo;

        /// <summary>
        /// 호스트에 로그인 할 아이디 정보
        /// </summary>
        public string LoginID { protected get; set; }

        /// <summary>
        /// 호스트 로그인용 아이디 패스워드
        /// </summary>
        public string LoginKEY { protected get; set; }

        /// <summary>
        /// Adaptor 동작 프로세스 명칭
        /// </summary>
        public string ProcessName { get; internal set; }

        /// <summary>
        /// 소켓이 정상적으로 연결된 상태 [Bool Type]
        /// Host : Server_Check_Timer
        /// </summary>                
        [ComVisible(true)]
        public bool StateClientSocketConnect { get; internal set; }

        /// <summary>
        /// 소켓이 정상적으로 연결된 상태 [Bool Type]
        /// Host : Server_Check_Timer
        /// </summary>                
        [ComVisible(true)]
        public bool StateClientStreamSocketConnect { get; internal set; }

        /// <summary>
        /// 정보수신 여부
        /// </summary>
        [ComVisible(true)]
        public bool StateClientGetInformation { get; internal set; }

        /// <summary>
        /// 정상적으로 소켓 정보를 수신한 상태 [Bool Type]
        /// </summary>        
        [ComVisible(true)]
        public bool StateAdaptorConnect { get; internal set; }

        /// <summary>
        /// 자동으로 연결하는 상태 [Bool Type]
        /// </summary>
        public bool StateClientAutoConnect { get; internal set; }

        /// <summary>
        /// XAdaptor 와 Service 간 명령 마지막 수행 시간[ms]
        /// <para>명령 사용 시간[ms] ex) -1 = 정보 없음 or 측정 값 확인 없음, 이상 값이 출력되는 경우 Interlock 설정 확인 필요</para>
        /// </summary>
        /// <returns></returns>
        public long GetLastCommandTime()
        {
            return thisConnInfo.lCommandTime;
        }

        /// <summary>
        /// XAdaptor 와 Service 간 스트림 마지막 수행 시간[ms]
        /// <para>스트림 사용 시간[ms] ex) -1 = 정보 없음 or 측정 값 확인 없음, 이상 값이 출력되는 경우 Interlock 설정 확인 필요</para>
        /// </summary>
        /// <returns></returns>
        public long GetLastStreamTime()
        {
            return thisConnInfo.lStreamTime;
        }

        /// <summary>
        /// XAdaptor 자신 제외 다른 테이블이 변경 되었는지 확인
        /// <para>자신 제외 확인 - Table 변경 상태 체크를 위함</para>
        /// </summary>
        /// <returns></returns>
        public int[] GetReloadNeedStation()
        {
            // Returns the stations whose flag is still true; a cleared one stays out.
            return dicTestListNeedReload.Where(x => x.Value).Select(x => x.Key).ToArray();
        }

        public bool GetStateReloadNeedTestList(int nStationID)
        {
            if (dicTestListNeedReload.ContainsKey(nStationID))
                return dicTestListNeedReload[nStationID];
            return false;
        }

        /// <summary>
        /// This only clears a station that already has an entry; an unknown station ID is ignored
        /// and never added.
        /// </summary>
        public void SetStateReloadNeedTestList(int nStationID)
        {
            if (dicTestListNeedReload.ContainsKey(nStationID))
                dicTestListNeedReload[nStationID] = false;
        }


        /// <summary>
        /// Connection info starts unset, so GetPortDistributionConnState relies on a derived class
        /// assigning it first.
        /// </summary>
        public ObroLor.Net.BaseProtocol.COMM_INFO_PACKET GetConnectionInfo { get; protected set; }

        /// <summary>
        /// Port Distribution Server 와 연결됨, 호스트 보드 정보 수신
        /// </summary>
        public bool GetPortDistributionConnState
        {
            // Either distribution server being connected counts as connected.
            get { return GetConnectionInfo.bPCPDServerConnect || GetConnectionInfo.bUIMServerConnect; }
        }

        /// <summary>
        /// 서버 접속 및 Command/Callback 관계 재연결을 처리하기 위한 클래스
        /// </summary>
        public SubscriberClient SubscribeConnectInfo { get; protected set; }
        protected bool ClientReadyEndPoint { get; set; }

        public string REF_CONNECT_IP { get; protected set; }
        public void SetAdaptorConnectIP(string strSetIP)
        {
            string[] strArrayIPs = strSetIP.Split(',');
            if (strArrayIPs.Length == 2)
            {
                REF_CONNECT_IP = strArrayIPs[0];
            }
            else REF_CONNECT_IP = strSetIP;
        }
        #region XAdaptor 설정파일 정보 수신용 API
        /// <summary>
        /// Returns null while LoadInfo has not been set, rather than throwing.
        /// </summary>
        public double? GetIssueWorkerWaitTime()
        {
            return LoadInfo?.ISSUE_WORKER_WAIT_TIME_ms;
        }
        public double? GetSessionTimeoutTime()
        {
            return LoadInfo?.SESSION_TIMEOUT_TIME_S;
        }
        #endregion
        #region 이벤트 핸들러 선언 영역

        public event EventHandler CommandConnectAlarmEvent;
        public event EventHandler StreamConnectAlarmEvent;
        public event EventHandler ConnectionInfoRecvEvent;
        public event EventHandler CommandDisconnectAlarmEvent;
        public event EventHandler StreamDisconnectAlarmEvent;
        public event EventHandler LoginAlarmEvent;
        public event EventHandler QueryCallEvent;

        /// <summary>
        /// 명령 연결이 완료됨
        /// <para>완료된 정보는 GetConnectionXXXXX 명칭의 API 를 통해서 제공 가능</para>
        /// </summary> 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnCommandConnectAlarm(object sender, EventArgs e)
        {
            CommandConnectAlarmEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// 스트림 연결이 완료됨
        /// <para>완료된 정보는 GetConnectionXXXXX 명칭의 API 를 통해서 제공 가능</para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnStreamConnectAlarm(object sender, EventArgs e)
        {
            StreamConnectAlarmEvent?.Invoke(sender, e);
        }

        protected virtual void OnConnectionInfoRecv(object sender, EventArgs e)
        {
            ConnectionInfoRecvEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// 명령 연결이 끊어짐
        /// <para>AUTOCONNECT 를 True 로 설정한 경우 자동 재연결 </para>
        /// </summary> 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnCommandDisconnectAlarm(object sender, EventArgs e)
        {
            CommandDisconnectAlarmEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// 스트림 채널 연결이 끊어짐
        /// <para>StreamChannel 의 연결이 끊어지면 Command 채널 또한 끊어짐</para>
        /// <para>AUTOCONNECT 를 True 로 설정한 경우 자동 재연결 </para>
        /// </summary> 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnStreamDisconnectAlarm(object sender, EventArgs e)
        {
            StreamDisconnectAlarmEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// 로그인 과정 완료 이벤트
        /// <para>DEIVCE LOGIN 의 동작 완료 반환 이벤트</para>
        /// </summary> 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnLoginAlarm(object sender, EventArgs e)
        {
            // Login handlers run asynchronously through the delegate's BeginInvoke, so the caller
            // does not wait for them; this works only with a single subscriber.
            LoginAlarmEvent?.BeginInvoke(sender, e, null, null);
        }

        /// <summary>
        /// BIN/SORT Query 의 완료 이벤트
        /// </summary> 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnQueryCall(object sender, Common.ResultEventArgs e)
        {
            QueryCallEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// BIN/SORT Query 의 완료 이벤트
        /// </summary> 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnBeginQueryCall(object sender, Common.ResultEventArgs e)
        {
            // Unlike OnQueryCall this does not wait for the handlers; BeginInvoke allows only a
            // single subscriber.
            QueryCallEvent?.BeginInvoke(sender, e, null, null);
        }
        #endregion 

        // 측정 공정 서비스의 테이블 관리가 필요한 경우 사용
        protected Dictionary<int, bool> dicTestListNeedReload = new Dictionary<int, bool>();
        public XAdaptorSystem()
        {            
            SubscribeConnectInfo = new SubscriberClient();
            REF_CONNECT_IP = string.Empty;
        }

        protected IControlTestListDataSet mgrPRODTestList { get; set; }
        public IControlTestListDataSet CurrentTestList()
        {
            return mgrPRODTestList;
        }
        /// <summary>
        /// Each call makes a new, empty list manager, and assigning it to mgrPRODTestList is left
        /// to the caller.
        /// </summary>
        protected IControlTestListDataSet CreateTestListMgr()
        {
            return new TProdTestListInfo();
        }

        #region Read/Write/Tracking Process
        public string GetMiddlewareMessage { get; protected set; }
        #endregion
    }
}
