using ObroLor.Net.BaseProtocol;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ObroLor.Net.XAdaptor
{
    /// <summary>
    /// 커멘드 / 스트림 소켓으로 연결된 서버와 본 서비스에 대한 설정 정보를 관리하기 위한 클래스이다.
    /// 주요 기능으로는 다음과 같다.
    /// 서버 연결시 : 설정 로딩 및 DB 접속 및 호스트 보드의 인터페이스 정보 수신 및 테스트 리스트 정보 수신
    /// </summary>
    public class ClientInfoStore
    {
        public bool ConnectCommandState { get; set; } = false;
        public bool ConnectStreamState { get; set; } = false;
        public bool InitialInfoState { get; set; } = false;
        public System.Diagnostics.Stopwatch stCommandProcessTime;
        public long lCommandTime;
        public System.Diagnostics.Stopwatch stStreamProcessTime;
        public long lStreamTime;

        public System.Diagnostics.Stopwatch stCommandCheckTime;
        public System.Diagnostics.Stopwatch stStreamCheckTime;

        /// <summary>
        /// 연결된 상태에서 명령 코드 보낼 개수
        /// </summary>
        public int m_iSendCommandCnt { get; set; } = 0;

        /// <summary>
        /// 연결된 상태에서 명령 코드 받을 개수
        /// </summary>
        public int m_iRecvCommandCnt { get; set; } = 0;

        /// <summary>
        /// 연결된 상태에서 명령 코드 보낼 개수
        /// </summary>
        public int m_iSendStreamCnt { get; set; } = 0;

        /// <summary>
        /// 연결된 상태에서 명령 코드 받을 개수
        /// </summary>
        public int m_iRecvStreamCnt { get; set; } = 0;

        /// <summary>
        /// 연결된 상태에서 현재 쌓여 있는 송신 명령 개수
        /// </summary>
        public int m_iSendCommandQueueSize { get; set; } = 0;

        /// <summary>
        /// 연결된 상태에서 현재 쌓여 있는 수신 명령 개수
        /// </summary>
        public int m_iRecvCommandQueueSize { get; set; } = 0;

        /// <summary>
        /// 연결된 상태에서 현재 쌓여 있는 송신 명령 개수
        /// </summary>
        public int m_iSendStreamQueueSize { get; set; } = 0;

        /// <summary>
        /// 연결된 상태에서 현재 쌓여 있는 수신 명령 개수
        /// </summary>
        public int m_iRecvStreamQueueSize { get; set; } = 0;

        /// <summary>
        /// 수신한 파일 바이트 리스트
        /// </summary>
        public List<Tuple<int, byte[]>> lstRecvFileBytes { get; set; } = new List<Tuple<int, byte[]>>();

        /// <summary>
        /// 수신한 파일 바이트 포지션
        /// </summary>
        public int nFileRecvPos { get; set; } = 0;

        /// <summary>
        /// 수신한 파일 바이트 포지션
        /// </summary>
        public int nFileRecvEndPos { get; set; } = 0;
        /// <summary>
        /// 수신해서 재구성하는 파일 이름
        /// </summary>
        public string strRecvFileName { get; set; } = string.Empty;

        /// <summary>
        /// 수신해서 재구성하는 확장자
        /// </summary>
        public string strRecvExtension { get; set; } = string.Empty;

        /// <summary>
        /// 보드에서 호스트로 로그인 요구되었는지 확인하는 플래그
        /// </summary>
        public bool bHostLoginState = false;
        /// <summary>
        /// 로그인 과정에서 설정 적용이 제대로 되지 않는 경우 리세팅하기 시작하는 시간으로 로그인 과정 완료 이후 초기화함
        /// </summary>
        public Stopwatch stLoginTimeOut = null;

        /// <summary>
        /// The command and stream stopwatches run from construction, so an Off call made without a
        /// matching On call measures time since construction or since the previous restart.
        /// </summary>
        public void OnCommandTime()
        {
            stCommandProcessTime.Restart();
        }
        public void OffCommandTime()
        {
            // The result is in milliseconds and is overwritten on every call; only the last
            // measurement is kept.
            lCommandTime = stCommandProcessTime.ElapsedMilliseconds;
        }

        public void OnStreamTime()
        {
            stStreamProcessTime.Restart();
        }
        public void OffStreamTime()
        {
            lStreamTime = stStreamProcessTime.ElapsedMilliseconds;
        }

        public void OnCommandCheckTime()
        {
            stCommandCheckTime.Restart();
        }
        public void OnStreamCheckTime()
        {
            stStreamCheckTime.Restart();
        }

        public ClientInfoStore()
        {
            ConnectCommandState = false;
            ConnectStreamState = false;

            InitialInfoState = false;
            m_iSendCommandCnt = 0;
            m_iRecvCommandCnt = 0;
            m_iSendStreamCnt = 0;
            m_iRecvStreamCnt = 0;
            m_iSendCommandQueueSize = 0;
            m_iRecvCommandQueueSize = 0;
            m_iSendStreamQueueSize = 0;
            m_iRecvStreamQueueSize = 0;

            lstRecvFileBytes = new List<Tuple<int, byte[]>>();
            nFileRecvPos = 0;
            nFileRecvEndPos = 0;
            strRecvFileName = string.Empty;
            strRecvExtension = string.Empty;

            // Every stopwatch is created here, so the On and Off methods must not be called on an
            // instance built any other way.
            stCommandProcessTime = new System.Diagnostics.Stopwatch();
            stCommandProcessTime.Start();
            lCommandTime = 0;

            stStreamProcessTime = new System.Diagnostics.Stopwatch();
            stStreamProcessTime.Start();
            lStreamTime = 0;

            stCommandCheckTime = new System.Diagnostics.Stopwatch();
            stCommandCheckTime.Start();

            stStreamCheckTime = new System.Diagnostics.Stopwatch();
            stStreamCheckTime.Start();

            // Starts as true with the login timeout already running, so the timeout counts from
            // construction until the login step resets it.
            bHostLoginState = true;
            stLoginTimeOut = new Stopwatch();
            stLoginTimeOut.Start();
        }
    }
}
