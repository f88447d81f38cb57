using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Text;
using ObroLor;
using ObroLor.Common;

namespace ObroLor.Net.Comm
{
    /// <summary>
    /// Socket 기본 확장형 Class에서 파생 class를 정의.
    /// Exception을 Call Event로 보낼 수 있음.
    /// </summary>
    public class CommonSocketException : Exception
    {
        public CommonSocketException() : base() { }
        public CommonSocketException(string message) : base(message) { }
        public CommonSocketException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// ObroLor의 Socket 껍데기를 만들기 위한 Base 클래스 설계.
    /// - 2017/07/08 Socket의 껍데기 만들기 시작.
    /// </summary>
    public class ObroLorSocket
    {
        public int iPos;       

        public virtual event SocketCallEvent Comm_Connect_Event;
        public virtual event SocketCallEvent Socket_Error_Event;
        public virtual event SendRecvCallEvent Comm_Send_Event;
        public virtual event SendRecvCallEvent Comm_Recv_Event;

        public virtual event EventHandler<ScheduleEvent> AwaitSendEvent;
        public virtual event EventHandler<ScheduleEvent> AwaitRecvEvent;

        public SOCKET_TYPE SOCK_TYPE { get; set; }

        public ObroLorSocket(SOCKET_TYPE GET_SOCK_TYPE)
        {
            SOCK_TYPE = GET_SOCK_TYPE;
        }

        ~ObroLorSocket() 
        {
            string strConnect = Comm_Connect_Event?.ToString();
            string strError = Socket_Error_Event?.ToString();
            string strSend = Comm_Send_Event?.ToString();
            string strRecv = Comm_Recv_Event?.ToString();
            string strAwaitSend = AwaitSendEvent?.ToString();
            string strAwaitRecv = AwaitRecvEvent?.ToString();
        }

        /// <summary>
        /// The base versions send nothing and report true. AsyncServerSocket overrides them.
        /// </summary>
        public virtual bool BeginSend(byte[] ucDatas) { return true; }
        public virtual bool BeginSend(Socket SetSock, byte[] ucDatas) { return true; }
        public virtual bool BeginSend(string strMessage) { return true; }        
    }

    /// <summary>
    /// ASYNC을 위한 Object 생성 클래스
    /// -2017/07/08 Async을 위한 Object 생성 클래스
    /// </summary>
    public class AsyncSocketObject
    {
        public byte[] recvBuffer;
        public Socket WorkSocket;
        public readonly int iBufferSize;

        /// <summary>
        /// The buffer size is fixed at construction, and ClearBuffer zeroes exactly that many
        /// bytes.
        /// </summary>
        public AsyncSocketObject(int ibufferSize)
        {
            iBufferSize = ibufferSize;
            recvBuffer = new byte[iBufferSize];
        }

        public void ClearBuffer()
        {
            Array.Clear(recvBuffer, 0, iBufferSize);
        }
    }

    /// <summary>
    /// TCP PING TEST를 위한 Class
    /// </summary>
    public class TcpKeepAlive
    {
        /// <summary>
        /// unsigned integer to turn keep-alive on (1) or off(0)
        /// </summary>
        public uint OnOff { get; set; }

        /// <summary>
        /// unsigned integer to specify the timeout with no activity until the first keep-alive packet is sent
        /// </summary>
        public uint KeepAliveTime { get; set; }

        /// <summary>
        /// unsigned integer to specify the interval between when successive keep-alive packets are sent if no acknowledgement is received
        /// </summary>
        public uint KeepAliveInterval { get; set; }

        /// <summary>
        /// byte[] 타입으로 리턴
        /// </summary>
        /// <returns>byte[]</returns>
        public byte[] GetBytes()
        {
            // Gives 12 bytes: three uint values of 4 bytes each, in machine byte order. On a
            // little-endian machine OnOff 1 becomes 01 00 00 00.
            return BitConverter.GetBytes(this.OnOff).Concat(BitConverter.GetBytes(this.KeepAliveTime)).Concat(BitConverter.GetBytes(this.KeepAliveInterval)).ToArray();
        }
    }

    //토큰을 관리하는 구조.
    /// <summary>
    /// Token 관리
    /// - 2017/07/08 : Connect_Token 관리
    /// </summary>
    public static class ConnectTokken
    {
        /// <summary>
        /// The underlying values run from 0 to 99 (T010 is 0, T1000 is 99) and are used directly as
        /// row indexes into m_bTokenUseState. The number in a name is not the index.
        /// </summary>
        public enum Connect_Token
        {
            T010,
            T020,
            T030,
            T040,
            T050,
            T060,
            T070,
            T080,
            T090,
            T100,
            T110,
            T120,
            T130,
            T140,
            T150,
            T160,
            T170,
            T180,
            T190,
            T200,
            T210,
            T220,
            T230,
            T240,
            T250,
            T260,
            T270,
            T280,
            T290,
            T300,
            T310,
            T320,
            T330,
            T340,
            T350,
            T360,
            T370,
            T380,
            T390,
            T400,
            T410,
            T420,
            T430,
            T440,
            T450,
            T460,
            T470,
            T480,
            T490,
            T500,
            T510,
            T520,
            T530,
            T540,
            T550,
            T560,
            T570,
            T580,
            T590,
            T600,
            T610,
            T620,
            T630,
            T640,
            T650,
            T660,
            T670,
            T680,
            T690,
            T700,
            T710,
            T720,
            T730,
            T740,
            T750,
            T760,
            T770,
            T780,
            T790,
            T800,
            T810,
            T820,
            T830,
            T840,
            T850,
            T860,
            T870,
            T880,
            T890,
            T900,
            T910,
            T920,
            T930,
            T940,
            T950,
            T960,
            T970,
            T980,
            T990,
            T1000
        }

        public const int MAX_PROCESS_NUM = 100;
        public const int MAX_TOKEN_NUM = 100;

        public static int GET_MAX_PROCESS
        {
            get { return MAX_PROCESS_NUM; }
        }

        // Flag를 2차원 배열로 관리.
        // 가로 세로 전역변수 배열로, 관리. 파라매터로 벡터 숫자 전달하도록. 이해하기 힘들 수 있음
        // TokenState[20,100] -> TokenState, [20번 : Client와의 연결 Token ,0~100번 : 메시지 Token].
        public static bool[,] m_bTokenUseState = new bool[MAX_TOKEN_NUM, MAX_PROCESS_NUM];

        //Token 번호
        private static Object objWait = new Object();

        //https://msdn.microsoft.com/ko-kr/library/h23x482h(v=vs.80).aspx
        //https://msdn.microsoft.com/ko-KR/library/2a723cdk(v=vs.110).aspx
        //테스트 잘 한 결과 ; Any Token False -> False return.

        /// <summary>
        /// Connect_Token의 TokenValue 값을 bValue로 설정.
        /// - 2017/07/09 bValue = True이면, 노는 토큰 1개 찾아서 True로 바꿔줌.
        /// - bValue = False이면, 체크중인 토큰 1개 찾아서 해제.
        /// </summary>
        /// <param name="thisToken"></param>
        /// <param name="bValue"></param>
        public static void SetTokenState(Connect_Token thisToken, bool bValue)
        {
            // True marks the first free flag and false clears the first set flag. When no flag
            // matches, the row is left unchanged. Example: a row T T F ... set with true becomes T
            // T T ...
            lock (objWait)
            {
                for (int i = 0; i < MAX_PROCESS_NUM; i++)
    {
        if (m_bTokenUseState[(int)thisToken, i] == !bValue)
        {
            m_bTokenUseState[(int)thisToken, i] = bValue;
            break;
        }
    }
}
        }

        /// <summary>
        /// TokenState에서 Token의 값을 읽어옴.
        /// - 2017/07/09 Token 상태 반환
        /// - TokenState[?,100]에서 만약 가로줄에서 사용하지 않는 Token이 하나라도 존재하면, False를 반환한다
        /// - 즉, 가로줄 Token 상태 전체가 True이면 True를 반환한다.
        /// </summary>
        /// <param name="thisToken"></param>
        /// <returns></returns>
        public static bool GetTokenState(Connect_Token thisToken)
        {
            // True only when all 100 flags in the row are set. A single free flag gives false.
            for (int i = 0; i < MAX_PROCESS_NUM; i++)
            {
                if (!m_bTokenUseState[(int)thisToken, i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 서버 소켓의 토큰을 초기화 시킨다.
        /// 각각의 연결 관련 소켓은 서로 다른 연결.
        /// 전체 토큰을 초기화 시킨다.(해당 서버소켓의)
        /// </summary>
        public static void AllClearToken(Connect_Token thisToken)
        {
            // Takes the same lock as SetTokenState so a clear cannot interleave with a set on the
            // same row.
            lock (objWait)
            {
                for (int i = 0; i < MAX_PROCESS_NUM; i++)
                    m_bTokenUseState[(int)thisToken, i] = false;
            }
        }

        /// <summary>
        /// 서버 소켓의 토큰 위치의 상태 조회.
        /// </summary>
        public static bool GetTokenPosState(Connect_Token thisToken, int iPos)
        {
            bool bRev = false;

            // An out-of-range column returns false instead of throwing.
            if (iPos >= 0 && iPos < MAX_PROCESS_NUM)
                bRev = m_bTokenUseState[(int)thisToken, iPos];

            return bRev;
        }
    }
}
