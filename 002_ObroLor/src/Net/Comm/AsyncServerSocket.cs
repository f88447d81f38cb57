using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using ObroLor;
using ObroLor.Common;
using ObroLor.Net.Platform.Common.Util.LogMessage;

namespace ObroLor.Net.Comm
{
    /// <summary>
    /// SOCKET을 통한 비동기 통신 클래스(서버용)
    /// -2017/07/08 비동기 소켓 통신을 이용한 서버 소켓 기능.
    /// </summary>
    public class AsyncServerSocket : ObroLorSocket, IDisposable
    {
        private Socket ServerSock       = null;
        private IPAddress SetAddress    = null;
        private Socket ClientSock       = null;

        private const int MAX_CHECK_COUNT = 100;

        private const int USER_MAX_SIZE = 8192000;
        private const int MAXSIZE = 8192;
        private byte[] recvBuffer;
        private byte[] recvStoreBuffer;
        private int iStoreCnt;
        private int iCheckRetryCnt;

        private string m_strGetIp;
        private Int32 m_iGetPort;
        private bool m_bOpen;
        private bool m_bConnected;
        private string m_strGetText;
        private bool m_bGetRecv;
        // Taken while a client is taken over or dropped, so a drop is only ever of the client it
        // was found to be.
        private readonly object objClientLock = new object();


        public override event SocketCallEvent Comm_Connect_Event;
        public override event SocketCallEvent Socket_Error_Event;
        public override event SendRecvCallEvent Comm_Send_Event;
        public override event SendRecvCallEvent Comm_Recv_Event;

        public override event EventHandler<ScheduleEvent> AwaitSendEvent;
        public override event EventHandler<ScheduleEvent> AwaitRecvEvent;


        /// <summary>
        /// 서버 소켓 상태.(Open/Close)
        /// -2017/07/08 서버 소켓 상태.
        /// </summary>
        public bool STATE
        {
            get { return m_bOpen; }
        }


        /// <summary>
        /// 클라이언트가 붙어 있는지 여부 조회.(Online/Offline)
        /// -2017/07/08 서버 소켓 Client Connect 상태.
        /// </summary>
        public bool CLIENT_CONNECT
        {
            get { return m_bConnected; }
        }


        /// <summary>
        /// 받은 메세지.
        /// 데이터를 비 동기식으로 받음.
        /// 사이즈는 8192로 임시 지정.
        /// -5회 Message 변수를 Null로 만들어서, Message 데이터에 대해서 Clean을 하면 메세지 큐 처리 필요성이 떨어지지만,
        /// 귀찮고 코드 흐름이 아직은 폐쇄적인 부분이 많아서 Clean을 안 해줌.<2017/05/26>
        /// -서버는 메세지를 멤버 변수에 저장하고 있다. 이벤트 처리에 따른 메세지 Null 처리는 중요.(메세지 큐에 쌓아버리면, 데이터 오염의 가능성이 크므로.
        /// <2017/07/08>
        /// </summary>
        public string MSG
        {
            get
            {
                return m_strGetText;
            }
            set
            {
                m_strGetText = value;
            }
        }


        /// <summary>
        /// 메세지 받기 여부 검사용.(비동기이기 때문에 메세지를 옥석을 가려내야한다.)
        /// -2017/07/08 메세지 받기 여부 검사.
        /// </summary>
        public bool RECV_STATE
        {
            get { return m_bGetRecv; }
            set { m_bGetRecv = value; }
        }

        /// <summary>
        /// iCreatePosition picks this server's row in the shared ConnectTokken table and must be
        /// 0..99. Any other value makes every token call throw IndexOutOfRangeException.
        /// </summary>
        public AsyncServerSocket(int iCreatePosition, IPEndPoint SetRemote) : base(SOCKET_TYPE.SERVER)
        {
            SetAddress = SetRemote.Address;
            iPos = iCreatePosition;
            m_strGetIp = SetRemote.Address.ToString();
            m_iGetPort = SetRemote.Port;
            
            ServerSock = null;
            ClientSock = null;

            //대용량 Queue 처리.
            recvStoreBuffer = new byte[USER_MAX_SIZE];
            iStoreCnt = 0;
            iCheckRetryCnt = 0;

            recvBuffer = new byte[MAXSIZE];
            m_bGetRecv = false;
            m_bOpen = false;
            m_bConnected = false;

            // This already gives AwaitSendEvent one handler; SendCallBack invokes each handler
            // on its own.
            AwaitSendEvent += SendCompleteEvent;

            // DoInit runs inside the constructor, so listening starts before any caller can
            // subscribe. A client accepted at once, or an open failure, raises its event with no
            // handlers attached.
            DoInit();
        }

        public AsyncServerSocket(int iCreatePosition, IPEndPoint SetRemote, DataTable dtHostInformation) : base(SOCKET_TYPE.SERVER)
        {
            SetAddress = SetRemote.Address;
            iPos = iCreatePosition;
            m_strGetIp = SetRemote.Address.ToString();
            m_iGetPort = SetRemote.Port;
            ServerSock = null;
            ClientSock = null;

            //대용량 Queue 처리.
            recvStoreBuffer = new byte[USER_MAX_SIZE];
            iStoreCnt = 0;
            iCheckRetryCnt = 0;
            recvBuffer = new byte[MAXSIZE];
            m_bGetRecv = false;
            m_bOpen = false;
            m_bConnected = false;
            
            AwaitSendEvent += SendCompleteEvent;

            DoInit();
        }

        ~AsyncServerSocket()
        {
            Dispose(false, true);
        }

        /// <summary>
        /// 클라이언트 연결을 해제한다. The listening socket is closed as well, so the port is
        /// given back and nothing connects after Dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true, true);
        }

        /// <summary>
        /// 이벤트 제거(Java의 Listener의 remove와 비슷.)
        /// - 2017/07/25 이벤트 제거
        /// </summary>
        public void ClearEventSendCall()
        {
            foreach(var d in Comm_Send_Event?.GetInvocationList() ?? Array.Empty<Delegate>())
                Comm_Send_Event -= (SendRecvCallEvent)d;
        }

        /// <summary>
        /// 이벤트 제거(Java의 Listener의 remove와 비슷.)
        /// - 2017/07/25 이벤트 제거
        /// </summary>
        public void ClearEventRecvCall()
        {
            foreach (var d in Comm_Recv_Event?.GetInvocationList() ?? Array.Empty<Delegate>())
                Comm_Recv_Event -= (SendRecvCallEvent)d;
        }

        /// <summary>
        /// bDisposing 인자가 true인 경우 CLIENT 초기화, bClearServer 인자가 true인 경우 SERVER도 초기화.
        /// </summary>
        /// <param name="bDisposing"></param>
        /// <param name="bClearServer"></param>
        protected virtual void Dispose(bool bDisposing, bool bClearServer)
        {
            try
            {
                // Clears one set flag in this slot's row even when no client is attached.
                ConnectTokken.SetTokenState((ConnectTokken.Connect_Token)iPos, false);
                AwaitSendEvent -= SendCompleteEvent;

                if (bDisposing)
                {
                    ClientSock?.Close();
                    ClientSock = null;                    
                    if (bClearServer)
                    {
                        if (ServerSock != null)
                        {
                            // A listening socket has no connection to shut down (Shutdown would
                            // throw and skip Close), so it is only closed.
                            ServerSock.Close();
                            ServerSock = null;
                        }
                        m_bOpen = false;
                    }
                    m_bConnected = false;
                }
            }
            catch (Exception)
            {
                ClientSock = null;
                if (bClearServer)
                {
                    ServerSock = null;
                    m_bOpen = false;
                }
                m_bConnected = false;

                ErrorEventProcess(new Exception("Dispose failed. [ObroLor.Net.Comm : AsyncServerSocket.Dispose]"), false, false);
            }

            // Also runs on the client-only release from OnReceiveCallBack, so the finalizer never
            // runs for this object after a client disconnect.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 서버 소켓의 토큰을 초기화 시킨다.
        /// 연결 관련 토큰
        /// -10, 20 ,30 ... 100번 까지의 토큰 번호 중 해당 클라이언트의 토큰 Flag만 초기화.
        /// </summary>
        public void ServerSocketAllClearToken()
        {
            ConnectTokken.AllClearToken((ConnectTokken.Connect_Token)iPos);
        }

        /// <summary>
        /// 서버 소켓의 토큰 위치의 전체 상태 조회.
        /// 연결 관련 토큰
        /// -10, 20 ,30 ... 100번 까지의 토큰 번호 중 해당 클라이언트의 토큰 상태 조회.
        /// </summary>
        public bool ServerTokenPosCheck(int iGet)
        {
            // iGet is a column in this slot's row. Outside 0..99 the result is false.
            return ConnectTokken.GetTokenPosState((ConnectTokken.Connect_Token)iPos,iGet);
        }

        /// <summary>
        /// Frees one slot flag and closes the client socket. bCallEvent false suppresses the error
        /// event, which otherwise is raised with a null sender.
        /// </summary>
        public void ServerSocketUnknownError(bool bCallEvent = true)
        {
            ConnectTokken.SetTokenState((ConnectTokken.Connect_Token)iPos, false);

            try
            {
                if (ClientSock != null)
                {
                    if (ClientSock.Connected)
                    {
                        ClientSock.Shutdown(SocketShutdown.Both);
                        ClientSock.Close();
                        ClientSock = null;
                    }

                    ClientSock = null;
                }
            }
            catch (Exception e)
            {
                ClientSock = null;
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "Client socket release error.[ObroLor.Net.Net.Comm.AsyncServerSocket] " + e.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);

            }

            m_bConnected = false;

            if (bCallEvent) Socket_Error_Event?.Invoke(null, new ScheduleEvent(iPos, false, "Error",0));
        }

        /// <summary>
        /// 에러 이벤트 처리 및 토큰 상태 처리.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="ConnectStateOff"></param>
        /// <param name="bServerSock"></param>
        private void ErrorEventProcess(Exception e, bool ConnectStateOff = false, bool bServerSock = false)
        {
            // Every call frees one slot flag. ConnectStateOff is assigned as given, so false marks
            // the client as down, or the server when bServerSock is true.
            ConnectTokken.SetTokenState((ConnectTokken.Connect_Token)iPos, false);
            if (!bServerSock)
                m_bConnected = ConnectStateOff;
            else
                m_bOpen = ConnectStateOff;

            Socket_Error_Event?.Invoke(e, new ScheduleEvent(iPos, false, "Error",0));
        }

        /// <summary>
        /// CreateConnector 에서 비동기식으로 호출해 주는 AcceptCallback.
        /// 메소드에서 새로운 스케쥴을 생성한다.
        /// Connected 사이의 혹시모를 위험성을 제거하기 위해 try catch문 사용.(Connector 통합 전에는 Connected 여부 검사 뿐만 아니라, Receive도 받을 수 없음.)
        /// - 2017/07/13 AcceptCallback 비동기 스케쥴 생성
        /// </summary>
        /// <param name="ar"></param>
        private void AcceptCallback(IAsyncResult ar)
        {
            try
            {
                // Once m_bOpen is false no new accept is posted, so accepting stops after this
                // callback.
                if (m_bOpen)
                {
                    Socket sSock = null;
                    sSock = (Socket)ar?.AsyncState;

                    if (sSock != null)
                    {
                        IPEndPoint localEP = (IPEndPoint)sSock.LocalEndPoint;

                        // GetTokenState is true only when all 100 flags in this slot's row are
                        // set. While at least one flag is free, the connection is taken and one
                        // flag is marked. ClientSock is replaced by the newest accepted socket.
                        if (!ConnectTokken.GetTokenState((ConnectTokken.Connect_Token)iPos))
                        {
                            ConnectTokken.SetTokenState((ConnectTokken.Connect_Token)iPos, true);

                            Socket handler = sSock.EndAccept(ar);
                            // One buffer and store serve one client: a client still attached is
                            // dropped (its flag freed) once the new one has taken its place, so
                            // its late receive is not taken for the new one's, and what it left
                            // stored goes with it.
                            lock (objClientLock)
                            {
                                Socket previous = ClientSock;
                                ClientSock = handler;
                                iStoreCnt = 0;
                                m_bConnected = true;
                                if (previous != null)
                                {
                                    ConnectTokken.SetTokenState((ConnectTokken.Connect_Token)iPos, false);
                                    previous.Close();
                                }

                                handler.BeginReceive(recvBuffer, 0, MAXSIZE, SocketFlags.None, OnReceiveCallBack, handler);
                            }
                            // A delegate's BeginInvoke takes a single target, so each handler is
                            // invoked on its own.
                            foreach (SocketCallEvent d in Comm_Connect_Event?.GetInvocationList() ?? Array.Empty<Delegate>())
                                d.BeginInvoke(ClientSock, new ScheduleEvent(iPos, true, "Connect", 0), InvokeCallback, null);
                        }
                        // Re-posted after every callback, including when the row was full, so the
                        // listener keeps waiting for the next client.
                        sSock.BeginAccept(AcceptCallback, sSock);
                    }
                }
            }
            catch (Exception)
            {
                ErrorEventProcess(new CommonSocketException("Middleware server side connection lost.[ObroLor.Net.Comm : AsyncServerSocket|AcceptCallback]"), false, false);
            }
        }

        private void InvokeCallback(object obj) { }

        /// <summary>
        /// 서버 소켓 초기화.
        /// Ackcept 이벤트 등록.
        /// </summary>
        private void DoInit()
        {
            try
            {
                ServerSock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);
                // With linger on for 1 second, Close waits up to one second for unsent data before
                // the socket is torn down.
                LingerOption lingerOption = new LingerOption(true, 1);
                ServerSock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Linger, lingerOption);
                // Times are in milliseconds. The first keep-alive probe goes out after 53 s
                // without traffic, then every 2 s until acknowledged.
                TcpKeepAlive keepAlive = new TcpKeepAlive { OnOff = 1, KeepAliveTime = 53000, KeepAliveInterval = 2000 };
                // KeepAliveValues takes three 32-bit values in the order on/off, idle time,
                // interval, which is the 12-byte block GetBytes builds.
                int iControlResult = ServerSock.IOControl(IOControlCode.KeepAliveValues, keepAlive.GetBytes(), null);
                var localEndPoint = new IPEndPoint(SetAddress, m_iGetPort);
                ServerSock.Bind(localEndPoint);
                // Up to 1024 pending connections can queue before AcceptCallback takes them.
                ServerSock.Listen(1024);
                ServerSock.BeginAccept(AcceptCallback, ServerSock);
                // Set only after bind, listen and the first accept succeed. Any failure leaves
                // STATE false through ErrorEventProcess with bServerSock true.
                m_bOpen = true;
            }
            catch(Exception)
            {
                ErrorEventProcess(new CommonSocketException("Server socket open fail.[ObroLor.Net.Comm : AsyncServerSocket|DoInit]"), false, true);
            }
        }

        /// <summary>
        /// 클라이언트로 비 동기식으로 byte[]를 보냄.
        /// -2017/07/13 클라이언트로 byte[] 데이터 송신
        /// </summary>
        /// <param name="ucDatas"></param>
        /// <returns></returns>
        public override bool BeginSend(byte[] ucDatas)
        {
            // Returns true also when the socket is not connected and nothing is sent. It returns
            // false only for a null socket or when BeginSend throws.
            bool bRev = true;

            if (ClientSock == null)
                return false;

            try
            {
                if (ClientSock.Connected)
                {
                    ClientSock.BeginSend(ucDatas, 0, ucDatas.Length, SocketFlags.None, IAR => SendCallBack(IAR, ClientSock), ucDatas);
                }
            }
            catch (Exception e)
            {                
                bRev = false;
                ErrorEventProcess(e, false, false);
            }

            return bRev;

        }

        /// <summary>
        /// 특정 클라이언트로 비 동기식으로 byte[]를 보냄.
        /// -2017/07/13 특정 클라이언트로 byte[] 데이터 송신
        /// </summary>
        /// <param name="ucDatas"></param>
        /// <returns></returns>
        public override bool BeginSend(Socket SetSock, byte[] ucDatas)
        {
            bool bRev = true;

            if (SetSock == null)
                return false;

            try
            {
                if (SetSock.Connected)
                {
                    SetSock.BeginSend(ucDatas, 0, ucDatas.Length, SocketFlags.None, IAR => SendCallBack(IAR, SetSock), ucDatas);
                }
            }
            catch (Exception e)
            {
                bRev = false;
                ErrorEventProcess(e, false, false);
            }

            return bRev;
        }

        /// <summary>
        /// 클라이언트로 비 동기식으로 String을 보냄.
        /// -2017/07/14 클라이언트로 String 데이터 송신
        /// </summary>
        /// <param name="strMessage"></param>
        /// <returns></returns>
        public override bool BeginSend(string strMessage)
        {
            bool bRev = true;

            if (ClientSock == null)
                return false;

            try
            {
                if (ClientSock.Connected)
                {
                    // UnicodeEncoding produces UTF-16 little-endian without a byte-order mark, so
                    // "AB" becomes 4 bytes: 41 00 42 00.
                    byte[] byteDataLine = new UnicodeEncoding().GetBytes(strMessage);

                    ClientSock.BeginSend(byteDataLine, 0, byteDataLine.Length, SocketFlags.None, IAR => SendCallBack(IAR, ClientSock), byteDataLine);
                }
            }
            catch (Exception e)
            {
                bRev = false;
                ErrorEventProcess(e, false, false);
            }

            return bRev;
        }
        
        /// <summary>
        /// 서버 소켓의 Send.
        /// 비동기적으로 파라매터에 따른 SOCKET_STATE에 맞춰 비 동기식으로 Send를 한다.
        /// -2016/09/13
        /// -2017/07/02 스케쥴 이벤트 확장 및 이벤트 수정
        /// </summary>
        private void SendCallBack(IAsyncResult IAR, Socket SendSock)
        {
            byte[] SetDatas = null;
            ScheduleEvent eSchedule = new ScheduleEvent(iPos, false, "Send Fail");

            if (ClientSock == null) return;

            bool bEvent = true;

            try
            {
                try
                {
                    // Success is judged from the state object, the sent array, not from EndSend.
                    // Both events fire before EndSend runs, so a send that fails there is reported
                    // as a success first and then as an error.
                    SetDatas = (byte[])IAR.AsyncState;

                    if (SetDatas != null)
                        eSchedule = new ScheduleEvent(iPos, true, "Send Success");
                    else
                        eSchedule = new ScheduleEvent(iPos, false, "Send Fail");
                }
                catch (Exception e)
                {
                    bEvent = false;
                    ErrorEventProcess(e, false, false);
                }
            }
            finally
            {
                if (bEvent)
                {                    
                    foreach (SendRecvCallEvent d in Comm_Send_Event?.GetInvocationList() ?? Array.Empty<Delegate>())
                        d.BeginInvoke(SetDatas, eSchedule, null, null);
                    foreach (EventHandler<ScheduleEvent> d in AwaitSendEvent?.GetInvocationList() ?? Array.Empty<Delegate>())
                        d.BeginInvoke(SetDatas, eSchedule, null, null);
                }
            }

            try
            {
                int iAsyncSendByteSize = SendSock.EndSend(IAR);
            }
            catch (Exception e)
            {               
                bEvent = false;
                ErrorEventProcess(e, false, false);
            }
        }

        /// <summary>
        /// 비 동기 이벤트 발생 시 데이터 Send 해주는 Method. 추후 서버용 이벤트 만들어 줘야해서 만들어둔 Method.
        /// 현재는 실제로 사용치 않기 때문에 생성된 이벤트 해제.
        /// - 2017/07/13 Send 완료 이벤트
        /// </summary>
        private void SendCompleteEvent(object senderData, ScheduleEvent e) { }

        /// <summary>
        /// Client 연결된 뒤에 하는 receive.
        /// -메소드에서 새로운 스케쥴을 생성한다. 따라서 메모리의 누수를 방지하기 위해 스케쥴 종료에 대한 이벤트 처리를 할 필요성이 있다.
        /// - 2017/07/13 받은 데이터 수신
        /// </summary>
        private void Receive()
        {
            if (ClientSock == null) return;

            try
            {
                if (ClientSock.Connected)
                {
                    ClientSock.BeginReceive(recvBuffer, 0, MAXSIZE, SocketFlags.None, OnReceiveCallBack, ClientSock);
                }
            }
            catch(Exception e)
            {
                ErrorEventProcess(e, false, false);
            }
        }

        /// <summary>
        /// 매개변수에 따른 Connect또는 Accept기능의 소켓에서 OnReceive.
        /// OnReceive에서 Exception은 받아서 뿌려준다. 변경이 있음을 인지해야한다.
        /// ExceptionHandler로 처리 -> 캐스팅 오류 등의 원인을 찾는 과정에 무리가 가고, 처리가 세밀하지 못함.->Try Catch로 세부 처리.
        /// -2017/07/13 BeginReceive하면서 받은 데이터 체크
        /// </summary>
        private void OnReceiveCallBack(IAsyncResult IAR)
        {
            bool bRev = true;
            int iRecvValue = 0;
            Socket handleRecvSock = null;

            try
            {
                handleRecvSock = (Socket)IAR.AsyncState;
            }
            catch (Exception)
            {
                Dispose(true, false);
                ErrorEventProcess(new CommonSocketException("Middleware server side connection lost.[ObroLor.Net.Comm : AsyncServerSocket|OnReceiveCallBack]"), false, false);
                return;
            }

            try
            {
                // A socket already reported as disconnected skips EndReceive and is handled below
                // like a closed peer.
                if (handleRecvSock.Connected) iRecvValue = handleRecvSock.EndReceive(IAR);
                else bRev = false;
            }
            catch (Exception)
            {
                bRev = false;
            }

            if (bRev)
            {
                if (iRecvValue != 0)
                {
                    byte[] baFrame = new byte[1];
                    byte[] clear_Buffer;
                    
                    int packet_size = 0;
                    
                    bool bSuccess = false;
                    bool bMessage = false;

                    byte iEventNum = 0;

                TakeStoredFrame:
                    try
                    {
                        //소켓으로부터 받은 데이터는 최대 8192byte.(소켓)
                        // 실제 옮겨질 내용을 제외한 나머지 데이터 제거
                        if (iStoreCnt < 0 || iRecvValue > USER_MAX_SIZE - iStoreCnt)
                        {
                            Array.Clear(recvStoreBuffer, 0, recvStoreBuffer.Length);
                            iStoreCnt = 0;
                        }

                        Array.Copy(recvBuffer, 0, recvStoreBuffer, iStoreCnt, iRecvValue);
                        iStoreCnt += iRecvValue;
			            
                        // Scans for a frame header. It is one event byte, then 0D 02, then a
                        // 4-byte big-endian payload length, then 08 0A. Starting at 1 keeps the
                        // event byte at i - 1 inside the buffer. The test i + 8 <= iStoreCnt keeps
                        // all eight header bytes inside the stored data. The scan stops at the
                        // first header match, whether or not its frame is complete.
                        for (int i = 1; i + 8 <= iStoreCnt; i++)
                        {
                            if (recvStoreBuffer[i] == 0x0D && recvStoreBuffer[i + 1] == 0x02 && recvStoreBuffer[i + 6] == 0x08 && recvStoreBuffer[i + 7] == 0x0A)
                            {
                                iEventNum = recvStoreBuffer[i - 1];

                                uint data_length = 0;
                                // Example: bytes 00 00 01 00 at i + 2..i + 5 give data_length 256.
                                // That makes packet_len 268: 8 header bytes, 256 payload bytes and
                                // the 4-byte trailer 0D 02 08 0A.
                                data_length |= ((uint)recvStoreBuffer[i + 2]) << 24;
                                data_length |= ((uint)recvStoreBuffer[i + 3]) << 16;
                                data_length |= ((uint)recvStoreBuffer[i + 4]) << 8;
                                data_length |= (uint)recvStoreBuffer[i + 5];

                                int packet_len = 0;

                                // Bounds the length before the int cast. A larger value leaves
                                // packet_len at 0, which fails the >= 12 test below, so the frame
                                // counts as incomplete.
                                if (data_length <= (uint)(USER_MAX_SIZE - 12))
                                    packet_len = (int)data_length + 12;

                                // A frame is accepted only when all packet_len bytes from i have
                                // arrived and end in the trailer. Otherwise the stored bytes are
                                // kept and the next receive appends to them.
                                if (packet_len >= 12 && packet_len <= iStoreCnt - i &&
                                    recvStoreBuffer[i + packet_len - 4] == 0x0D && recvStoreBuffer[i + packet_len - 3] == 0x02 && recvStoreBuffer[i + packet_len - 2] == 0x08 && recvStoreBuffer[i + packet_len - 1] == 0x0A)
                                {
                                    packet_size = packet_len;
                                    bSuccess = true;
                                }

                                if (bSuccess)
                                {
                                    iCheckRetryCnt = 0;
                                    //*전체 패킷*//
                                    baFrame = new byte[packet_size];
                                    clear_Buffer = new byte[packet_size + 1];

                                    // 해당 버퍼 비우기
                                    Array.Clear(clear_Buffer, 0, packet_size + 1);

                                    Array.Copy(recvStoreBuffer, i, baFrame, 0, packet_size);
                                    // Removes i + packet_size bytes from the front of the store:
                                    // the frame, its event byte and any stray bytes before them.
                                    iStoreCnt -= i + packet_size;
                                    // -> 패킷에서 미리 카운팅 된 공간을 0으로 지우자.
                                    Buffer.BlockCopy(clear_Buffer, 0, recvStoreBuffer, 0, packet_size + 1);
                                    // 남은 데이터 옮기기.
                                    Buffer.BlockCopy(recvStoreBuffer, i + packet_size, recvStoreBuffer, 0, USER_MAX_SIZE - (i + packet_size));
                                    bMessage = true;
                                    // One frame per pass; a further frame already stored is
                                    // taken after this one is handed on.
                                    break;
                                }

                                // Counts frames whose whole length is stored but whose trailer is
                                // wrong, across receives; a frame still arriving is not counted.
                                // It restarts at 0 on every accepted frame.
                                if (packet_len >= 12 && packet_len <= iStoreCnt - i) iCheckRetryCnt++;
                                //판단 불가능한 변질된 데이터                            
                                if (iCheckRetryCnt > MAX_CHECK_COUNT)
                                {
                                    iCheckRetryCnt = 0;
                                    packet_size = i + packet_len;
                                    clear_Buffer = new byte[packet_size];
                                    // 해당 버퍼 비우기
                                    Array.Clear(clear_Buffer, 0, packet_size);
                                    iStoreCnt -= packet_size;

                                    // -> 패킷에서 미리 카운팅 된 공간을 0으로 지우자.
                                    Buffer.BlockCopy(clear_Buffer, 0, recvStoreBuffer, 0, packet_size);
                                    // 남은 데이터 옮기기.
                                    Buffer.BlockCopy(recvStoreBuffer, packet_size, recvStoreBuffer, 0, USER_MAX_SIZE - packet_size);
                                }
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure while parsing discards the whole store, so parsing starts
                        // again from empty on the next chunk.
                        bMessage=false;
                        Array.Clear(recvStoreBuffer, 0, recvStoreBuffer.Count());
                        iStoreCnt = 0;
                    }

                    if (bMessage)
                    {
                        bool bCopyOk = true;
                        byte[] CpPacket = null;

                        // 고립 데이터로 전체 데이터 발송.
                        // -> 데이터를 복사하여 이벤트로 전달한다.
                        try
                        {
                            CpPacket = new byte[packet_size];
                            Array.Copy(baFrame, CpPacket, packet_size);
                        }
                        catch (Exception) { bCopyOk = false; }

                        ScheduleEvent eEventData = null;

                        // Set before the events fire, and nothing here clears it. A caller polling
                        // RECV_STATE has to reset it.
                        m_bGetRecv = true;

                        if (bCopyOk)
                        {
                            eEventData = new ScheduleEvent(iPos, true, "Recv Success", iEventNum);
                        }
                        else
                        {
                            eEventData = new ScheduleEvent(iPos, false, "Recv Fail", iEventNum);
                        }

                        // Delegate BeginInvoke runs a handler on a thread-pool thread and takes a
                        // single target, so each handler is invoked on its own.
                        // CpPacket is null when the copy failed.
                        foreach (SendRecvCallEvent d in Comm_Recv_Event?.GetInvocationList() ?? Array.Empty<Delegate>())
                            d.BeginInvoke(CpPacket, eEventData, null, null);
                        foreach (EventHandler<ScheduleEvent> d in AwaitRecvEvent?.GetInvocationList() ?? Array.Empty<Delegate>())
                            d.BeginInvoke(CpPacket, eEventData, null, null);

                        // A read can carry more than one frame: take the next stored one before
                        // reading again.
                        if (iStoreCnt > 0)
                        {
                            iRecvValue = 0;
                            bSuccess = false;
                            bMessage = false;
                            goto TakeStoredFrame;
                        }
                    }

                    // The next receive on this socket is armed only after the chunk has been
                    // copied out of recvBuffer, and not for a client taken over meanwhile.
                    lock (objClientLock)
                    {
                        if (handleRecvSock == ClientSock) Receive();
                    }
                }
                else
                {
                    // Zero bytes means the peer closed its side. Dispose(true, false) drops the
                    // client and frees one slot flag, and the listening socket stays open.
                    // ErrorEventProcess then clears one more set flag in the row. A client taken
                    // over meanwhile stays.
                    lock (objClientLock)
                    {
                        if (handleRecvSock == ClientSock)
                        {
                            Dispose(true, false);
                            ErrorEventProcess(new Exception("Middleware server side connection lost.[ObroLor.Net.Comm : AsyncServerSocket.OnReceiveCallBack]"), false, false);
                        }
                    }
                }    
            }
            else
            {
                lock (objClientLock)
                {
                    if (handleRecvSock == ClientSock)
                    {
                        Dispose(true, false);
                        ErrorEventProcess(new Exception("Middleware server side connection lost.[ObroLor.Net.Comm : AsyncServerSocket.OnReceiveCallBack]"), false, false);
                    }
                }
            }
                      
        }
    }
}
