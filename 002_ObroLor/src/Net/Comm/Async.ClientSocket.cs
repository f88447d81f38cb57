/*
 * Keeps one IPv4 TCP connection to a fixed server endpoint and splits the incoming byte stream
 * into framed messages. The constructor records the endpoint, allocates the buffers and starts
 * socket setup and an asynchronous connect. When the connect completes, its callback starts a
 * receive loop: each read is appended to a large store buffer, the store is scanned for one
 * complete frame at a time, and the next read is started. Frames and send results reach
 * subscribers through handlers invoked one by one on pool threads, while errors are raised
 * synchronously and clear the connected flag. Nothing in the class reconnects, so a lost
 * connection needs a new instance.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using ObroLor.Common;
using System.Threading.Tasks;

namespace ObroLor.Net.Comm
{
    public class AsyncClientSocket : ObroLorSocket, IDisposable
    {
        #region ▶ comm field
        //----------------------------------------------------------------------
        // comm field
        //----------------------------------------------------------------------
        public override event SocketCallEvent Comm_Connect_Event;
        public override event SocketCallEvent Socket_Error_Event;
        public override event SendRecvCallEvent Comm_Send_Event;
        public override event SendRecvCallEvent Comm_Recv_Event;
        public override event EventHandler<ScheduleEvent> AwaitSendEvent;
        public override event EventHandler<ScheduleEvent> AwaitRecvEvent;
        /// <summary>
        /// Socket created by DoInit and the one that connects; Dispose disconnects and closes it
        /// only while it reports connected, and clears the field either way.
        /// </summary>
        private Socket ClientSock;
        /// <summary>
        /// Assigned the same socket once EndConnect succeeds and cleared by Dispose; every send and
        /// receive path checks it for null first, so all I/O is limited to the span between connect
        /// and Dispose.
        /// </summary>
        private Socket cbClientSock;
        /// <summary>
        /// Target of every read; its bytes are copied into recvStoreBuffer before the next read is
        /// started, so only one read uses it at a time.
        /// </summary>
        private byte[] recvBuffer;
        /// <summary>
        /// Bytes received but not yet handed on, always kept from index 0 up to iStoreCnt; taking
        /// or dropping a frame shifts the remainder to the front.
        /// </summary>
        private byte[] recvStoreBuffer;
        private int iStoreCnt;
        /// <summary>
        /// Survives across reads and is reset by a good frame, by a drop, or by a scan failure.
        /// </summary>
        private int iCheckRetryCnt;
        private const int MAX_CHECK_COUNT = 100;
        /// <summary>
        /// Store capacity; a read that would push the stored bytes past it makes Array.Copy throw,
        /// and the receive catch then empties the store.
        /// </summary>
        private const int USER_MAX_SIZE = 8192000;
        private const int MAXSIZE = 8192;

        private string m_strGetIp;  //접속 할 Server IP구하기
        private int m_iGetPort;     //접속 할 Server Port구하기
        private bool m_bConnected;  //접속 상태를 체크하는 필드

        private string m_strGetText;
        private bool m_bGetRecv;

        /// <summary>
        /// True from a successful connect until Dispose or any error passed through
        /// ErrorEventProcess.
        /// </summary>
        public bool CONNECT
        {
            get { return m_bConnected; }
        }

        /// <summary>
        /// A free text slot; nothing in this class reads or writes it.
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
        /// Turned true by each delivered frame and never set back here, so a caller polling it has
        /// to reset it.
        /// </summary>
        public bool RECV_STATE
        {
            get
            {
                return m_bGetRecv;
            }
            set
            {
                m_bGetRecv = value;
            }
        }

        #endregion

        #region ▶Constructor
        //----------------------------------------------------------------------
        // Constructor
        //----------------------------------------------------------------------
            
        /// <summary>
        /// Constructor - Set the information of Socket
        /// </summary>
        /// <param name="SetRemote"></param>
        public AsyncClientSocket(IPEndPoint SetRemote) : base(SOCKET_TYPE.CLIENT)
        {
            iPos = 50;
            m_strGetIp = SetRemote.Address.ToString();       //IP주소~
            m_iGetPort = SetRemote.Port;

            ClientSock = null;
            cbClientSock = null;

            recvStoreBuffer = new byte[USER_MAX_SIZE];
            iStoreCnt = 0;
            iCheckRetryCnt = 0;
            recvBuffer = new byte[MAXSIZE];
            m_bGetRecv = false;
            m_bConnected = false;
            // Gives AwaitSendEvent an empty handler for the life of the instance; Dispose removes
            // it.
            AwaitSendEvent += SendCompleteEvent;

            // Runs socket setup and starts the connect from inside the constructor; the connect
            // finishes later on a callback thread.
            DoInit();
        }

        /// <summary>
        /// Desctructor
        /// </summary>
        ~AsyncClientSocket()
        {
            // Finalizer path: with bDisposing false only the internal handler is detached and the
            // socket is not touched.
            Dispose(false);
        }

        private async void WatchSendQueue()
        {
            await Task.Delay(1);
        }

        #endregion


        #region ▶Dispose

        //----------------------------------------------------------------------
        // Dispose
        //----------------------------------------------------------------------
        /// <summary>
        /// Destroy Memory
        /// 1. Close Socket
        /// 2. Memory Release
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// GetInvocationList returns an array separate from the event, so removing handlers inside
        /// the loop does not disturb it; with no handlers the empty array makes this a no-op.
        /// </summary>
        public void ClearEventSendCall()
        {
            foreach (Delegate d in Comm_Send_Event?.GetInvocationList() ?? Array.Empty<Delegate>())
                Comm_Send_Event -= (SendRecvCallEvent)d;
        }

        /// <summary>
        /// Same removal for receive handlers; AwaitRecvEvent handlers stay attached.
        /// </summary>
        public void ClearEventRecvCall()
        {
            foreach (Delegate d in Comm_Recv_Event?.GetInvocationList() ?? Array.Empty<Delegate>())
                Comm_Recv_Event -= (SendRecvCallEvent)d;
        }

        /// <summary>
        /// free memory method
        /// </summary>
        /// <param name="bDisposing"></param>
        protected virtual void Dispose(bool bDisposing)
        {
            // Runs on both paths, so the finalizer also detaches the internal send handler.
            AwaitSendEvent -= SendCompleteEvent;

            try
            {
                if (bDisposing)
                {
                    // 1. Close Socket
                    if (ClientSock != null)
                    {
                        // A socket that never connected or has already dropped skips this block
                        // and is only cleared from the field.
                        if (ClientSock.Connected == true)
                        {
                            // Disconnect(false) leaves the socket unusable for a new connection,
                            // so a reconnect needs a new instance. It also leaves the socket not
                            // connected, so a Shutdown after it throws and skips Close; without
                            // Close a pending receive keeps the connection open under Mono.
                            ClientSock.Disconnect(false);

                            ClientSock.Close();

                            ClientSock = null;
                        }

                        ClientSock = null;
                    }
                    // With cbClientSock null, BeginSend returns false, SendCallBack stops early
                    // and Receive no longer re-arms.
                    cbClientSock = null;

                    m_bConnected = false;
                }
            }
            catch
            {
                // Even when closing throws, the instance ends up disconnected with both fields
                // cleared before the error is reported.
                cbClientSock = null;
                ClientSock = null;
                m_bConnected = false;
                ErrorEventProcess(new Exception("Dispose failed. [ObroLor.Net.Comm : AsyncClientSocket.Dispose]"));
            }

            // Called on every path, including the Dispose calls from OnReceiveCallBack, so after
            // the first Dispose the finalizer no longer runs.
            GC.SuppressFinalize(this);
        }
        #endregion

        #region ▶Utility Methods

        /// <summary>
        /// Excute exception event
        /// </summary>
        /// <param name="e"></param>
        private void ErrorEventProcess(Exception e, bool ConnectStateOff = false)
        {
            // Every error clears the connected flag unless true is passed; no caller here passes
            // it, so each reported error turns CONNECT false.
            m_bConnected = ConnectStateOff;
            var args = new ScheduleEvent(50, false, "Error", 0);
            // Raised synchronously on the thread that hit the error, with the exception as the
            // sender, unlike the other events, which go to pool threads.
            Socket_Error_Event?.Invoke(e, args);
        }

        /// <summary>
        /// Socket Initialization
        /// </summary>
        private void DoInit()
        {
            bool bResult = true;
            try
            {
                try
                {
                    // IPv4 only.
                    ClientSock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    // Close waits up to one second to send queued data before the socket is torn
                    // down.
                    LingerOption lo = new LingerOption(true, 1);
                    ClientSock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Linger, lo);

                    // Probes start after 53 seconds idle and repeat every 2 seconds; the times are
                    // given in milliseconds.
                    TcpKeepAlive alive = new TcpKeepAlive();
                    alive.OnOff = 0x01;
                    alive.KeepAliveTime = 53 * 1000;
                    alive.KeepAliveInterval = 2 * 1000;
                    int result = ClientSock.IOControl(IOControlCode.KeepAliveValues, alive.GetBytes(), null);
                }
                catch (Exception e)
                {
                    bResult = false;
                    // This runs inside the constructor, before any caller can subscribe, so the
                    // error reaches no handler and shows only as CONNECT staying false.
                    ErrorEventProcess(e);
                }
            }
            finally
            {
                // The connect is started only when every option was set without an exception.
                if (bResult == true)
                    BeginConnect();
            }
        }
        
        /// <summary>
        /// Connect with server
        /// </summary>
        private void BeginConnect()
        {
            try
            {
                // The socket travels as the async state so ConnectCallBack ends the connect on the
                // same object; a refused or unreachable server shows up there, through EndConnect,
                // rather than here.
                ClientSock.BeginConnect(m_strGetIp, m_iGetPort, new AsyncCallback(ConnectCallBack), ClientSock);
            }
            catch (Exception e)
            {
                ErrorEventProcess(e);
            }
        }

        /// <summary>
        /// callback connect method
        /// </summary>
        /// <param name="IAR"></param>
        private void ConnectCallBack(IAsyncResult IAR)
        {
            try
            {
                Socket socket = (Socket)IAR.AsyncState;
                IPEndPoint ServerEP = (IPEndPoint)socket.RemoteEndPoint;

                // EndConnect throws if the connect failed; the catch reports it and the instance
                // stays disconnected, since nothing retries.
                socket.EndConnect(IAR);
                cbClientSock = socket;

                // The first read is armed before CONNECT turns true and before any connect handler
                // runs.
                cbClientSock.BeginReceive(recvBuffer, 0, MAXSIZE, SocketFlags.None, new AsyncCallback(OnReceiveCallBack), ClientSock);

                m_bConnected = true;

                var args = new ScheduleEvent(50, true, "Connect", 0);
                // BeginInvoke runs each handler on a pool thread, away from the connect callback;
                // it takes a single target, so each handler is invoked on its own.
                foreach (SocketCallEvent d in Comm_Connect_Event?.GetInvocationList() ?? Array.Empty<Delegate>())
                    d.BeginInvoke(ClientSock, args, new AsyncCallback(InvokeCallback), null);
            }
            catch (Exception e)
            {
                ErrorEventProcess(e);
            }
        }
        
        /// <summary>
        /// Completion callback given to each connect handler's BeginInvoke; it ignores the result.
        /// </summary>
        private void InvokeCallback(object obj)
        {
        }
        #endregion

        #region ▶Send Methods

        //----------------------------------------------------------------------
        // Send Methods
        //----------------------------------------------------------------------

        /// <summary>
        /// Send Method using byte Array
        /// </summary>
        /// <param name="ucDatas"></param>
        /// <returns></returns>
        public override bool BeginSend(Byte[] ucDatas)
        {
            // Returns false before connect or after Dispose, or when BeginSend throws; the send
            // itself completes later in SendCallBack.
            bool bRetVal = true;
            if (cbClientSock == null)
                return false;

            try
            {
                if (cbClientSock.Connected)
                {
                    // The lambda reads cbClientSock when the send completes, so after Dispose it
                    // passes null and SendCallBack returns at its null check. The array is the
                    // async state that SendCallBack reads back.
                    cbClientSock.BeginSend(ucDatas, 0, ucDatas.Length, SocketFlags.None, new AsyncCallback(IAR => SendCallBack(IAR, cbClientSock)), ucDatas);
                }
            }
            catch (Exception e)
            {
                bRetVal = false;
                ErrorEventProcess(e);
            }

            return bRetVal;
        }

        public override bool BeginSend(Socket SetSock, Byte[] ucDatas)
        {
            // Sends on the given socket but is still gated by cbClientSock, so it returns false
            // until this instance has connected.
            bool bRetVal = true;
            if (cbClientSock == null)
                return false;

            try
            {
                if (SetSock.Connected)
                {
                    SetSock.BeginSend(ucDatas, 0, ucDatas.Length, SocketFlags.None, new AsyncCallback(IAR => SendCallBack(IAR, SetSock)), ucDatas);
                }
            }
            catch (Exception e)
            {
                bRetVal = false;
                ErrorEventProcess(e);
            }

            return bRetVal;
        }

        /// <summary>
        /// Send Method using string type
        /// </summary>
        /// <param name="strMessage"></param>
        /// <returns></returns>
        public override bool BeginSend(string strMessage)
        {
            // A null string makes GetBytes throw, which returns false and, through
            // ErrorEventProcess, clears CONNECT.
            bool bRetVal = true;
            if (cbClientSock == null)
                return false;

            try
            {
                if (cbClientSock.Connected)
                {
                    // unicode의 방식은 1byte가 아닌 2byte로 보냄. ascii는 1byte
                    // 그러나 surrogatepair 라는게 있으니 참고해라.
                    // 아스키방식으로 통신할거면 new AsciiEncoding().GetBytes(strMessage); 사용
                    byte[] Data = new System.Text.UnicodeEncoding().GetBytes(strMessage);
                    // The string is sent as UTF-16 little-endian, two bytes per char. The async
                    // state is the sent bytes, as for the byte overloads.
                    cbClientSock.BeginSend(Data, 0, Data.Length, SocketFlags.None, new AsyncCallback(IAR => SendCallBack(IAR, cbClientSock)), Data);
                }
            }
            catch (Exception e)
            {
                bRetVal = false;
                ErrorEventProcess(e);
            }

            return bRetVal;
        }

        //callback function
        private void SendCallBack(IAsyncResult IAR, Socket SendSock)
        {
            Byte[] baDatas = null;
            ScheduleEvent args = new ScheduleEvent(50, false, "Send Fail", 0);

            // After Dispose the callback ends here: no events fire and EndSend is not called.
            if (cbClientSock == null)
                return;

            bool bResult = true;
            try
            {
                // Success is judged only from the state being a non-null array, not from the byte
                // count sent.
                baDatas = (Byte[])IAR.AsyncState;

                if (baDatas != null)
                    args = new ScheduleEvent(50, true, "Send Success", 0);
                else
                    args = new ScheduleEvent(50, false, "Send Fail", 0);
            }
            catch (Exception e)
            {
                bResult = false;
                ErrorEventProcess(e);
            }
            finally
            {
                // Send handlers are raised before EndSend, so a 'Send Success' event does not mean
                // EndSend succeeded; an EndSend failure is reported afterwards only through the
                // error event.
                if (bResult == true)
                {
                    // Each handler gets the sent array itself, not a copy.
                    foreach (SendRecvCallEvent d in Comm_Send_Event?.GetInvocationList() ?? Array.Empty<Delegate>())
                        d.BeginInvoke(baDatas, args, null, null);
                    foreach (EventHandler<ScheduleEvent> d in AwaitSendEvent?.GetInvocationList() ?? Array.Empty<Delegate>())
                        d.BeginInvoke(baDatas, args, null, null);
                }
            }

            try
            {
                // The byte count returned is not compared with the array length.
                int iSendLen = SendSock.EndSend(IAR);
            }
            catch (Exception e)
            {
                bResult = false;
                ErrorEventProcess(e);
            }
            
        }
        
        /// <summary>
        /// Empty handler kept on AwaitSendEvent from construction until Dispose.
        /// </summary>
        private void SendCompleteEvent(object senderData, ScheduleEvent e)
        {
        }

        #endregion

        #region ▶Receive Methods
        //----------------------------------------------------------------------
        // Receive Methods
        //----------------------------------------------------------------------
        private void Receive()
        {
            // Re-arms the read after the store has been processed; it does nothing after Dispose,
            // and a socket reporting not connected stops the loop without an error event.
            if (cbClientSock == null)
                return;

            try
            {
                if(cbClientSock.Connected)
                    cbClientSock.BeginReceive(recvBuffer, 0, MAXSIZE, SocketFlags.None, new AsyncCallback(OnReceiveCallBack), cbClientSock);
            }
            catch (Exception e)
            {
                ErrorEventProcess(e);
            }
        }

        /// <summary>
        /// Receive data from server(will implement in Client Socket based on asynchronize mode)
        /// </summary>
        /// <param name="IAR"></param>
        private void OnReceiveCallBack(IAsyncResult IAR)
        {
            bool bResult = true;
            int iRecvLen = 0;
            Socket socket = null;

            try
            {
                // Both ConnectCallBack and Receive pass the connected socket as the state.
                socket = (Socket)IAR.AsyncState;
            }
            catch(Exception e)
            {
                Dispose(true);
                ErrorEventProcess(new CommonSocketException("Middleware server side connection lost.[ObroLor.Net.Comm : AsyncClientSocket|OnReceiveCallBack]"));
                return;
            }

            try
            {
                // A socket already marked disconnected counts as a failed read, and EndReceive is
                // not called.
                if (socket.Connected)
                    iRecvLen = socket.EndReceive(IAR);
                else
                    bResult = false;
            }
            catch (Exception e)
            {
                bResult = false;
            }

            if (bResult == true)
            {
                // A zero-byte read means the server closed the connection and takes the Dispose
                // branch below.
                if (iRecvLen != 0)
                {
                    byte[] baDatas = new byte[1];
                    byte[] baTemp;
                    int iLen = 0;
                    bool StxErr = false;
                    bool Checker = false;
                    byte cIdx = 0;

                // Re-entry point for frames already stored: iRecvLen is then 0, so the copy below
                // adds nothing and only the scan runs.
                TakeStoredFrame:
                    try
                    {
                        // Appends the new read after the bytes kept from earlier reads; past
                        // USER_MAX_SIZE this throws and the catch below empties the store.
                        Array.Copy(recvBuffer, 0, recvStoreBuffer, iStoreCnt, iRecvLen);
                        iStoreCnt += iRecvLen;


                        // A frame starts with 13, 2, a four-byte big-endian body length, then 8,
                        // 10, and the byte before it is an index, so a match at position 0 is
                        // never taken. Only the first header found is examined, since every
                        // matching branch ends in break.
                        for (int i = 0; i < iStoreCnt;i++)
                        {
                            // index / STX 3byte / Length 4byte = 8 bytes
                            if (i >= 1 && i + 7 < iStoreCnt &&
                                recvStoreBuffer[i] == 13 && recvStoreBuffer[i + 1] == 2 &&
                                recvStoreBuffer[i + 6] == 8 && recvStoreBuffer[i + 7] == 10)
                            {
                                // The index is passed in the event args and is not part of the
                                // frame handed on.
                                cIdx = recvStoreBuffer[i - 1];

                                //
                                // length를 Unit Type으로 Convert
                                //
                                UInt32 length = 0x00;
                                // Assembled big-endian: bytes 00 00 01 00 give a body length of
                                // 256.
                                length |= (uint)recvStoreBuffer[i + 2] << 24;
                                length |= (uint)recvStoreBuffer[i + 3] << 16;
                                length |= (uint)recvStoreBuffer[i + 4] << 8;
                                length |= (uint)recvStoreBuffer[i + 5];

                                //
                                // Length를 int 타입으로 Convert
                                //
                                Int32 nFrameLen = 0;
                                // A whole frame is the 8 header bytes, the body and a 4-byte tail
                                // 13, 2, 8, 10, hence body + 12; a 20-byte body at i = 1 needs at
                                // least 33 stored bytes. The long arithmetic keeps a length near
                                // uint.MaxValue from overflowing. While the frame is incomplete,
                                // nFrameLen stays 0 and the scan waits for more data.
                                if ((long)length + 12 <= (long)iStoreCnt - i)
                                {
                                    nFrameLen = (int)length;
                                    nFrameLen += 12;
                                }

                                // For a 20-byte body the tail is checked at i+28 through i+31.
                                if (nFrameLen > 0 &&
                                    recvStoreBuffer[i + nFrameLen - 4] == 13 &&
                                    recvStoreBuffer[i + nFrameLen - 3] == 2 &&
                                    recvStoreBuffer[i + nFrameLen - 2] == 8 && 
                                    recvStoreBuffer[i + nFrameLen - 1] == 10
                                    )
                                {
                                    // length check 후 정상 수신
                                    iLen = nFrameLen;
                                    Checker = true;
                                }
                                    
                                //
                                // 정상 수신이 되었다면 packet 분리후 loop 종료.
                                //
                                if (Checker == true)
                                {
                                    iCheckRetryCnt = 0;
                                    // The frame runs from the first header byte through the tail;
                                    // the index byte before it is left out.
                                    baDatas = new byte[iLen];
                                    baTemp = new byte[iLen + 1];
                                    Array.Clear(baTemp, 0, iLen + 1);
                                    Array.Copy(recvStoreBuffer, i, baDatas, 0, iLen);
                                    // Removes the frame with its leading index byte and any stray
                                    // bytes before it. For example, 40 stored bytes and a 32-byte
                                    // frame at index 1 leave 7.
                                    iStoreCnt -= i + iLen;
                                    Buffer.BlockCopy(baTemp, 0, recvStoreBuffer, 0, iLen + 1);
                                    // Moves the remaining bytes to index 0; the copy covers the
                                    // rest of the whole capacity, not only the bytes kept.
                                    Buffer.BlockCopy(recvStoreBuffer, i + iLen, recvStoreBuffer, 0, (USER_MAX_SIZE - (i + iLen)));
                                    // One frame per pass; a further frame already stored is
                                    // taken after this one is handed on.
                                    break;
                                }
                                else if (nFrameLen > 0)
                                {
                                    // retry 허용 횟수를 넘으면 refresh
                                    iCheckRetryCnt++;
                                    // Counts reads that end with a whole frame's length stored but
                                    // no valid tail; a frame still arriving is not counted. Once
                                    // MAX_CHECK_COUNT is exceeded, that frame and all before it
                                    // are dropped.
                                    if (iCheckRetryCnt > MAX_CHECK_COUNT)
                                    {
                                        iCheckRetryCnt = 0;
                                        // The drop removes everything up to the end of the claimed
                                        // frame, stray bytes and index byte included.
                                        iLen = i + nFrameLen;
                                        baTemp = new byte[iLen];
                                        Array.Clear(baTemp, 0, iLen);
                                        iStoreCnt -= iLen;
                                        Buffer.BlockCopy(baTemp, 0, recvStoreBuffer, 0, iLen);
                                        Buffer.BlockCopy(recvStoreBuffer, iLen, recvStoreBuffer, 0, (USER_MAX_SIZE - iLen));
                                    }
                                }
                                // An incomplete or rejected frame also ends the scan, so a later
                                // header in the store waits until this one completes or is
                                // dropped.
                                break;
                            }
                        }

                    }
                    catch (Exception)
                    {
                        // Any failure in the append or the scan discards every stored byte and the
                        // retry count; the read that caused it is lost as well.
                        Checker = false;
                        Array.Clear(recvStoreBuffer, 0, recvStoreBuffer.Count());
                        iStoreCnt = 0;
                        iCheckRetryCnt = 0;
                    }

                    if (Checker == true)
                    {
                        // If the copy fails, handlers still run, with args marked 'Recv Fail'.
                        bool bCopyOk = true;
                        byte[] baFrameCopy = null;
                        try
                        {
                            baFrameCopy = new byte[iLen];
                            Array.Copy(baDatas, baFrameCopy, iLen);
                        }
                        catch (Exception)
                        {
                            bCopyOk = false;
                        }
                        
                        // Set before the handlers run, so a caller polling RECV_STATE sees it as
                        // soon as a frame is taken.
                        m_bGetRecv = true;
                        ScheduleEvent args = null;

                        if (bCopyOk == true)
                        {
                            args = new ScheduleEvent(50, true, "Recv Success", cIdx);
                        }
                        else
                        {
                            args = new ScheduleEvent(50, false, "Recv Fail", cIdx);
                        }

                        // Handlers run on pool threads, so the handlers for two frames from one
                        // read can overlap and may finish in either order.
                        foreach (SendRecvCallEvent d in Comm_Recv_Event?.GetInvocationList() ?? Array.Empty<Delegate>())
                            d.BeginInvoke(baFrameCopy, args, null, null);
                        foreach (EventHandler<ScheduleEvent> d in AwaitRecvEvent?.GetInvocationList() ?? Array.Empty<Delegate>())
                            d.BeginInvoke(baFrameCopy, args, null, null);

                        // A read can carry more than one frame: take the next stored one before
                        // reading again.
                        if (iStoreCnt > 0)
                        {
                            // Zeroing iRecvLen keeps the re-entry from appending the same read
                            // again.
                            iRecvLen = 0;
                            Checker = false;
                            goto TakeStoredFrame;
                        }
                    }

                    // Reached once no complete frame is left, so the next read starts only after
                    // the store has been processed.
                    Receive();
                }
                else
                {
                    // Dispose runs before the error event, so handlers already see CONNECT false
                    // and sends returning false.
                    Dispose(true);
                    ErrorEventProcess(new CommonSocketException("Middleware server side connection lost.[ObroLor.Net.Comm : AsyncClientSocket|OnReceiveCallBack]"));
                }
            }
            else
            {
                // A failed EndReceive or a socket reporting disconnected ends the connection the
                // same way.
                Dispose(true);
                ErrorEventProcess(new CommonSocketException("Middleware server side connection lost.[ObroLor.Net.Comm : AsyncClientSocket|OnReceiveCallBack]"));
            }
        }

        #endregion


    }
}
