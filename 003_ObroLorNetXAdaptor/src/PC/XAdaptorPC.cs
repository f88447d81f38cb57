/*
 * Keeps a command link and a stream link to a server and runs queries, MAC address issuance,
 * test-list requests, time sync and file uploads over them. Socket callbacks acknowledge frames
 * and queue them in the link's PacketFlowControl. A watch loop per link handles at most one result
 * every 10 ms and wakes the link's WaitParameter through RecvWaitEvent. Blocking requests hold the
 * static objCommonWait lock, queue a packet under a reply label and, via WaitThreadJoin, poll that
 * label until QueryResult is filled or 20000 ms pass. Each constructor runs Initialize, which
 * loads settings, connects when asked and starts a one-second timer for reconnects, redirects and
 * session timeouts.
 */
namespace ObroLor.Net.XAdaptor.PC
{
    using global::ObroLor.Common;
    using global::ObroLor.Common.Archive;
    using global::ObroLor.Common.Serialization;
    using global::ObroLor.Net.BaseProtocol;
    using global::ObroLor.Net.Comm;
    using global::ObroLor.Net.Platform.Common.Util;
    using global::ObroLor.Net.Schedule;
    using global::ObroLor.Net.XAdaptor.PC.O2Sensor.NgCode;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Timer = System.Windows.Forms.Timer;
    using MessageOutput = global::ObroLor.Net.Platform.Common.Util.LogMessage.MessageOutput;
    using LogMessageLevel = global::ObroLor.Net.Platform.Common.Util.LogMessage.LogMessageLevel;

    /// <summary>
    /// Exposed to COM under this ProgId and Guid. With ClassInterfaceType.None no class interface
    /// is generated, so COM clients bind through the implemented interfaces, IComXPCAdaptor by
    /// default, and not through the class's own public members.
    /// </summary>
    [ComVisible(true)]
    [Guid("837C547C-E1EC-453E-BA98-2F5EEDFD6CF6")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("ObroLor.Net.XAdaptor.PC.XAdaptorPC")]
    [ComDefaultInterface(typeof(IComXPCAdaptor))]
    public class XAdaptorPC : XAdaptorSystem, IXPCAdaptor, IUIM, IComXPCAdaptor, IDisposable
    {
        public delegate string AsyncMethodCaller(int callDuration, out int threadId);

        /// <summary>
        /// Signature of RecvWaitEvent. The WaitParameter passed is the one whose waiter should be
        /// woken; each raise in this class passes null for the EventArgs.
        /// </summary>
        public delegate void RecvWaitEventHandler(WaitParameter sender, EventArgs e);

        /// <summary>
        /// Command-link endpoint. It comes from the constructor and is then kept for every
        /// reconnect, or from the configuration via SetEpCommandStream, or ClientCommandSet
        /// rebuilds it from LoadInfo and the requested port when no endpoint was given.
        /// </summary>
        private IPEndPoint ClientCommandEP;

        /// <summary>
        /// Stream-link endpoint, set the same ways as ClientCommandEP with STREAM_PORT in place of
        /// COMMAND_PORT.
        /// </summary>
        private IPEndPoint ClientStreamEP;

        /// <summary>
        /// Milliseconds to wait for a link's connect event in each connect path. ComClientTryConnet
        /// waits for the two links one after the other, so it can take up to 24000 ms.
        /// </summary>
        private const int CONNECT_TIME_OUT = 12000;

        /// <summary>
        /// Milliseconds a single reply wait polls its label before giving up, in ThreadWaitResult,
        /// TaskWaitResult and ComWaitResult. A blocking request therefore returns within about 20 s
        /// even when no reply comes.
        /// </summary>
        private const int COMMAND_TIME_OUT = 20000;

        /// <summary>
        /// Minimum milliseconds between log-folder scans in the stream loop, counted from the end
        /// of the previous scan.
        /// </summary>
        private const int FILE_SCAN_TIME = 250;

        /// <summary>
        /// Minimum milliseconds between device-folder scans in the stream loop.
        /// </summary>
        private const int DEVICE_SCAN_TIME = 250;

        /// <summary>
        /// Milliseconds between reconnect windows for each link in ReConnectTimer_Tick; connect and
        /// error events restart the window clocks.
        /// </summary>
        private const int RETRY_TIME = 5000;

        /// <summary>
        /// Milliseconds a failed login may stand before CommandQueueCheck aborts the adaptor; the
        /// failure log prints it as whole seconds, 3000 / 1000 = 3.
        /// </summary>
        private const int LOGIN_TIMEOUT = 3000;

        /// <summary>
        /// Command socket, replaced on each ClientCommandSet. ClearCommandClientInstance unhooks
        /// its four handlers, disposes it and sets it to null.
        /// </summary>
        private AsyncClientSocket ClientCommandSock;

        /// <summary>
        /// Stream socket, managed by ClientStreamSet and ClearStreamClientInstance the same way.
        /// </summary>
        private AsyncClientSocket ClientStreamSock;

        /// <summary>
        /// Signalled by ClientCommandConnectEvent and waited on by the connect paths. It is reset
        /// before each attempt and on each error, so an old signal cannot end a new wait. Being
        /// static, it is shared by all instances.
        /// </summary>
        private static AutoResetEvent ConnectCommandWaitEvent = new AutoResetEvent(false);

        /// <summary>
        /// Stream-link counterpart of ConnectCommandWaitEvent, signalled by
        /// ClientStreamConnectEvent.
        /// </summary>
        private static AutoResetEvent ConnectStreamWaitEvent = new AutoResetEvent(false);

        /// <summary>
        /// Static lock that serializes every blocking request, on either link, and file send across
        /// all instances, as they share QueryResult. Callers test Monitor.IsEntered first, so a
        /// nested call on the same thread returns a failure value instead of re-entering.
        /// </summary>
        private static readonly object objCommonWait = new object();

        /// <summary>
        /// Lock for the stream link's unwaited keep-alive pings, so the stream loop's keep-alive
        /// does not wait for objCommonWait.
        /// </summary>
        private static readonly object objStreamWait = new object();

        private static readonly object objUIMWait = new object();

        /// <summary>
        /// Task that starts WatchRecvCommandQueue. That method is async void, so the task completes
        /// at its first await; the loop itself is stopped by m_bTaskCommandBlock and CommandCT.
        /// </summary>
        private Task taskRecvCommandProcess = null;

        /// <summary>
        /// Exit flag for the command loop. ClearCommandWatchTask sets it, and SetCommandWatchTask
        /// clears it before a new loop starts.
        /// </summary>
        private bool m_bTaskCommandBlock = false;

        /// <summary>
        /// True while QueryRecvCommandQueue runs, so a loop pass skips the call instead of starting
        /// a second one. It is static, so a call in progress on any instance makes the others skip
        /// too.
        /// </summary>
        private static bool bTaskCommandWaitLock = false;

        /// <summary>
        /// Task that starts WatchRecvStreamQueue; like taskRecvCommandProcess, it completes at that
        /// method's first await.
        /// </summary>
        private Task taskRecvStreamProcess = null;

        /// <summary>
        /// Exit flag for the stream loop, handled like m_bTaskCommandBlock.
        /// </summary>
        private bool m_bTaskStreamBlock = false;

        /// <summary>
        /// Set while QueryRecvStreamQueue runs; static like bTaskCommandWaitLock.
        /// </summary>
        private static bool bTaskStreamWaitLock = false;

        /// <summary>
        /// Cancelled by ClearCommandWatchTask and replaced by SetCommandWatchTask, since a
        /// cancelled source cannot be reused.
        /// </summary>
        private CancellationTokenSource CommandCTS;

        /// <summary>
        /// Token of CommandCTS, checked at the top of each command-loop pass; it must be renewed
        /// together with CommandCTS.
        /// </summary>
        private CancellationToken CommandCT;

        /// <summary>
        /// Stream-link counterpart of CommandCTS, renewed by SetStreamWatchTask.
        /// </summary>
        private CancellationTokenSource StreamCTS;

        private CancellationToken StreamCT;

        /// <summary>
        /// Created and started only when SCAN_LOG_FOLDER is set; the stream loop reads it only
        /// under the same flag.
        /// </summary>
        private Stopwatch stLogFileScanTime;

        /// <summary>
        /// Created only when SCAN_DEVICE_FOLDER is set, and read only under that flag.
        /// </summary>
        private Stopwatch stDeviceFileScanTime;

        /// <summary>
        /// Command-link send and receive queues plus the reply-label table STM. It is null whenever
        /// no command socket exists, which is why the callbacks test it first.
        /// </summary>
        private PacketFlowControl FlowCommandControl;

        /// <summary>
        /// Stream-link counterpart of FlowCommandControl, holding the label table that file
        /// transfers, time sync and test lists wait on.
        /// </summary>
        private PacketFlowControl FlowStreamControl;

        /// <summary>
        /// Raised with BeginInvoke, so its handler RecvWaitEventCall runs on a thread-pool thread
        /// and sets nSignaled on the WaitParameter passed. Added in Initialize and removed in
        /// Dispose.
        /// </summary>
        private event RecvWaitEventHandler RecvWaitEvent;

        /// <summary>
        /// Wait state for replies that the command loop handles. It is reused by each such request,
        /// and the objCommonWait lock keeps them to one at a time.
        /// </summary>
        private WaitParameter waitCommandParam;

        /// <summary>
        /// Wait state signalled by the stream loop. It serves stream requests and also test-list
        /// requests, whose replies arrive on the stream link.
        /// </summary>
        private WaitParameter waitStreamParam;

        /// <summary>
        /// Server information from INITILALIZE_INFO: permission flags such as bFileTransferUse and
        /// bUserQuery, redirect flags and ports, and usNum and objProcessName, which name the
        /// backup folders.
        /// </summary>
        private COMM_INFO_PACKET ServerPortAccessInfo;

        /// <summary>
        /// Time since the command link last connected, failed or had a retry window.
        /// ReConnectTimer_Tick compares it with RETRY_TIME.
        /// </summary>
        private Stopwatch swCommandConnectWatch;

        /// <summary>
        /// Stream-link counterpart of swCommandConnectWatch.
        /// </summary>
        private Stopwatch swStreamConnectWatch;

        /// <summary>
        /// Reconnect attempt started by the timer. It is kept until a later window finds it
        /// completed, so at most one attempt per link runs.
        /// </summary>
        private Task tkReCommandConnect;

        /// <summary>
        /// Stream reconnect attempt, kept and released like tkReCommandConnect.
        /// </summary>
        private Task tkReStreamConnect;

        /// <summary>
        /// Windows Forms timer ticking every 1000 ms. Its Tick handler runs on the thread that
        /// created it, which needs a message loop for ticks to arrive.
        /// </summary>
        private Timer reConnectTimer;

        /// <summary>
        /// Two flags: index 0 for the command link and 1 for the stream link. Initialize sets one
        /// when that link connects, and the timer raises that link's connect alarm once and clears
        /// the flag.
        /// </summary>
        private bool[] START_EVENT_TRIGGER;

        /// <summary>
        /// Configuration path chosen by SetConfigureFile or ComSetConfigureFile. Empty means the
        /// default path built in CheckConfigFileBuildEndPoint.
        /// </summary>
        private string strSetConfigFilePos;

        /// <summary>
        /// Text of the latest CONNECT_STATE frame on the command link; null until the first one
        /// arrives.
        /// </summary>
        private string strCheckCommandMsg;

        /// <summary>
        /// Text of the latest CONNECT_STATE frame on the stream link; null until the first one
        /// arrives.
        /// </summary>
        private string strCheckStreamMsg;

        /// <summary>
        /// Created lazily by GetNgCodeMgr. Initialize and each command reconnect set it to null, so
        /// a new one is built for the new connection.
        /// </summary>
        private NGCodeMgr ngCodeMgr = null;

        /// <summary>
        /// Re-entry flags for timer handlers, indexed by TIMER_LOCK; a tick that finds its flag set
        /// skips its whole body.
        /// </summary>
        private bool[] m_bTimerLock;

        /// <summary>
        /// Names the slots of m_bTimerLock; only the reconnect timer has one.
        /// </summary>
        private enum TIMER_LOCK
        {
            RECONNECT_TIMER = 0
        }

        /// <summary>
        /// Wake-up state for one blocking wait. The receive loop sets nSignaled to 1 after handling
        /// a frame. The waiter then polls its label in fc.STM every millisecond until a result is
        /// stored or COMMAND_TIME_OUT passes.
        /// </summary>
        public class WaitParameter
        {
            /// <summary>
            /// 0 until RecvWaitEventCall sets it to 1. Only Init sets it back, so after the first
            /// signal the waiter checks the label on every pass.
            /// </summary>
            public int nSignaled;
            /// <summary>
            /// Set true when the awaited label held a result; Init clears it.
            /// </summary>
            public bool tResult;

            /// <summary>
            /// Flow control whose label table is polled; Init must set it before either wait method
            /// runs.
            /// </summary>
            private PacketFlowControl fc;

            public WaitParameter()
            {
                this.nSignaled = 0;
                this.tResult = false;
            }

            /// <summary>
            /// Resets the signal and the result and binds the flow control; WaitThreadJoin and
            /// WaitTaskJoin call it before each wait.
            /// </summary>
            public void Init(PacketFlowControl getFc)
            {
                this.nSignaled = 0;
                this.tResult = false;
                this.fc = getFc;
            }

            /// <summary>
            /// Blocks the calling thread for up to COMMAND_TIME_OUT. For a label at or beyond the
            /// table size it returns null at once. Otherwise it returns the stored reply, or on
            /// timeout the last CheckLabel result, which is null if no signal came.
            /// </summary>
            public XData ThreadWaitResult(byte nCheckLabel)
            {
                XData reData = null;
                bool bResult = false;
                if (nCheckLabel < 0 || nCheckLabel >= this.fc.STM.GetLabelSize())
                    return reData;
                Stopwatch wt = new Stopwatch();
                wt.Start();
                // The elapsed time is tested before each pass, so the loop runs for about 20000 ms
                // at most, sleeping 1 ms per pass.
                while (wt.ElapsedMilliseconds <= COMMAND_TIME_OUT)
                {
                    // A signal only means some frame was handled, and that frame may belong to
                    // another label. So the label itself is checked, and the loop goes on while
                    // CheckLabel reports no result.
                    if (this.nSignaled == 1)
                    {
                        reData = this.fc.STM.CheckLabel(nCheckLabel, ref bResult);
                        if (bResult)
                        {
                            this.tResult = true;
                            break;
                        }
                    }
                    Thread.Sleep(1);
                }
                return reData;
            }

            /// <summary>
            /// Same polling as ThreadWaitResult, but it awaits Task.Delay between passes, so no
            /// thread is held while it waits.
            /// </summary>
            public async Task<XData> TaskWaitResult(byte nCheckLabel)
            {
                XData reData = null;
                bool bResult = false;
                if (nCheckLabel < 0 || nCheckLabel >= this.fc.STM.GetLabelSize())
                    return reData;
                Stopwatch wt = new Stopwatch();
                wt.Start();
                while (wt.ElapsedMilliseconds <= COMMAND_TIME_OUT)
                {
                    if (this.nSignaled == 1)
                    {
                        reData = this.fc.STM.CheckLabel(nCheckLabel, ref bResult);
                        if (bResult)
                        {
                            this.tResult = true;
                            break;
                        }
                    }
                    await Task.Delay(1);
                }
                return reData;
            }
        }

        /// <summary>
        /// Result slot shared by every blocking request. WaitThreadJoin and WaitTaskJoin reset it
        /// before each wait, so it holds only the latest reply. Callers read it while still holding
        /// objCommonWait, or straight after.
        /// </summary>
        internal class QueryDataSetResult
        {
            /// <summary>
            /// Reply stored under the awaited label, or null after a timeout.
            /// </summary>
            public XData xData;

            /// <summary>
            /// The reply's bReplayResult; the query methods return their DataSet only when it is
            /// true.
            /// </summary>
            public bool bQueryResult;

            /// <summary>
            /// Reply payload as a DataSet when the wait asked for one. It is null for transfers,
            /// pings and time requests, or when the payload is of another type.
            /// </summary>
            public DataSet QueryDataSet;

            /// <summary>
            /// Header text that GetTableValue uses to pick the result column; empty when no reply
            /// came.
            /// </summary>
            public string strVarParam1;

            /// <summary>
            /// Header text that RequestMacAddressIssuance hands back as the server's message.
            /// </summary>
            public string strVarParam2;

            /// <summary>
            /// Header text that RequestMacAddressIssuance parses as the numeric result code.
            /// </summary>
            public string strVarParam3;

            /// <summary>
            /// bRecvResult of a TRANSFER_PACKET reply; false after a timeout.
            /// </summary>
            public bool bFileRecvResult;

            /// <summary>
            /// bProcessResult of a TRANSFER_PACKET reply; false after a timeout.
            /// </summary>
            public bool bFileProcessResult;

            /// <summary>
            /// Clears every field before a wait. Strings become empty rather than null, so readers
            /// can test their Length after a timed-out wait.
            /// </summary>
            public void Initialize()
            {
                this.xData = null;
                this.bQueryResult = false;
                this.QueryDataSet = null;
                this.strVarParam1 = string.Empty;
                this.strVarParam2 = string.Empty;
                this.strVarParam3 = string.Empty;
                this.bFileRecvResult = false;
                this.bFileProcessResult = false;
            }
        }

        /// <summary>
        /// Filled by WaitThreadJoin or WaitTaskJoin, and read by the request methods after their
        /// wait returns.
        /// </summary>
        private QueryDataSetResult QueryResult = new QueryDataSetResult();

        /// <summary>
        /// Default constructor. In COMMON.FIX_INFO_MODE it uses one fixed host, with command port
        /// 5124 and stream port 7124, and auto-connect off: nothing connects until
        /// ComClientTryConnet is called. Otherwise it reads the configuration file and connects.
        /// </summary>
        public XAdaptorPC()
        {
            // Starts as "OFF" until a MIDDLEWARE_MESSAGE frame on the stream link replaces it.
            GetMiddlewareMessage = "OFF";

            // The token sources must exist before Initialize. Starting a watch loop calls
            // ClearCommandWatchTask or ClearStreamWatchTask, which cancel the current source and
            // would fail on null.
            CommandCTS = new CancellationTokenSource();
            CommandCT = CommandCTS.Token;

            StreamCTS = new CancellationTokenSource();
            StreamCT = StreamCTS.Token;

            // The connect-window clocks start now, so the timer's first reconnect window opens
            // RETRY_TIME later unless a connect or error event restarts them.
            swCommandConnectWatch = new Stopwatch();
            swCommandConnectWatch.Start();

            swStreamConnectWatch = new Stopwatch();
            swStreamConnectWatch.Start();

            tkReCommandConnect = null;
            tkReStreamConnect = null;

            strSetConfigFilePos = "";

            // FIX_INFO_MODE also turns off the command link's 60000 ms keep-alive in
            // WatchRecvCommandQueue.
            if (COMMON.FIX_INFO_MODE)
            {
                IPEndPoint cep = null;
                IPEndPoint sep = null;

                cep = new IPEndPoint(IPAddress.Parse("203.0.113.48"), 5124);
                sep = new IPEndPoint(IPAddress.Parse("203.0.113.48"), 7124);

                Initialize(cep, sep, false);
            }
            else
            {
                Initialize();
            }
        }

        /// <summary>
        /// Uses the given endpoints only when both are non-null; otherwise the configuration file
        /// supplies them. With bAutoConnect false nothing connects, and the timer does not retry.
        /// </summary>
        public XAdaptorPC(IPEndPoint SetCommandEp = null, IPEndPoint SetStreamEp = null, bool bAutoConnect = true)
        {
            GetMiddlewareMessage = "OFF";

            CommandCTS = new CancellationTokenSource();
            CommandCT = CommandCTS.Token;

            StreamCTS = new CancellationTokenSource();
            StreamCT = StreamCTS.Token;

            swCommandConnectWatch = new Stopwatch();
            swCommandConnectWatch.Start();

            swStreamConnectWatch = new Stopwatch();
            swStreamConnectWatch.Start();

            tkReCommandConnect = null;
            tkReStreamConnect = null;

            strSetConfigFilePos = "";

            Initialize(SetCommandEp, SetStreamEp, bAutoConnect);
        }

        /// <summary>
        /// Configuration-file endpoints with optional connection at once. A call with no arguments
        /// binds to the parameterless constructor instead of this one.
        /// </summary>
        public XAdaptorPC(bool bAutoConnect = true)
        {
            GetMiddlewareMessage = "OFF";

            CommandCTS = new CancellationTokenSource();
            CommandCT = CommandCTS.Token;

            StreamCTS = new CancellationTokenSource();
            StreamCT = StreamCTS.Token;

            swCommandConnectWatch = new Stopwatch();
            swCommandConnectWatch.Start();

            swStreamConnectWatch = new Stopwatch();
            swStreamConnectWatch.Start();

            tkReCommandConnect = null;
            tkReStreamConnect = null;

            strSetConfigFilePos = "";

            Initialize(null, null, bAutoConnect);
        }

        /// <summary>
        /// Whether the command socket is connected, as set by the connect and error events and by
        /// AdaptorAbort.
        /// </summary>
        [ComVisible(true)]
        public bool ComGetClientSocketConnect()
        {
            return StateClientSocketConnect;
        }

        [ComVisible(true)]
        public bool ComGetClientStreamSocketConnect()
        {
            return StateClientStreamSocketConnect;
        }

        /// <summary>
        /// True once INITILALIZE_INFO has arrived on the command link; a command error or an abort
        /// clears it.
        /// </summary>
        [ComVisible(true)]
        public bool ComGetClientInfo()
        {
            return StateClientGetInformation;
        }

        /// <summary>
        /// False after a configuration or socket setup failure; while it is false the timer makes
        /// no reconnect attempts.
        /// </summary>
        [ComVisible(true)]
        public bool ComGetAdaptorConnectState()
        {
            return StateAdaptorConnect;
        }

        /// <summary>
        /// Returns the last CONNECT_STATE text, which may be null before any ping reply.
        /// </summary>
        [ComVisible(true)]
        public string ComGetCommandMessage()
        {
            return this.strCheckCommandMsg;
        }

        [ComVisible(true)]
        public string ComGetStreamMessage()
        {
            return this.strCheckStreamMsg;
        }

        /// <summary>
        /// Send callback for the command link. It counts sends and, when the socket reports that
        /// the send failed, calls SendPacketCycle, the same call made when the peer answers
        /// SIMPLE_RESPONSE(false).
        /// </summary>
        private async void SendCommandEvent(Byte[] senderData, ScheduleEvent e)
        {
            try
            {
                // The counter wraps to 0 once it reaches int.MaxValue - 1, so the next increment
                // cannot overflow. The same rule guards the other counters and queue sizes in this
                // class.
                thisConnInfo.m_iSendCommandCnt++;
                if (thisConnInfo.m_iSendCommandCnt + 1 == int.MaxValue)
                    thisConnInfo.m_iSendCommandCnt = 0;

                // Null while the link is being torn down or rebuilt; the callback then does
                // nothing.
                if (this.FlowCommandControl != null)
                {
                    if (!e.PROCESS_RESULT)
                    {
                        this.FlowCommandControl.SendPacketCycle();
                    }
                    else
                    { ; }
                    { return; }
                }
                { return; }
            }
            catch (Exception einfo)
            {
                MessageOutput.ConsoleWrite(
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "General <SendCommandEvent> failed." + "[ObroLor.Net.XAdaptor.PC.XPCAdaptor : SendCommandEvent]" +
                    "\\r\\n" +
                    einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
            }
        }

        /// <summary>
        /// Receive callback for the command link; it runs the link-level acknowledgement. A frame
        /// that failed processing is answered with SIMPLE_RESPONSE(false), which asks the peer to send it
        /// again. A SIMPLE_RESPONSE from the peer means true, drop the sent packet (it was accepted), or
        /// false, resend it. A RAW_END ends a raw-store transfer whatever its flag. Any
        /// other frame is acknowledged with SIMPLE_RESPONSE(true) and queued for QueryRecvCommandQueue under
        /// its label.
        /// </summary>
        private async void RecvCommandEvent(Byte[] senderData, ScheduleEvent e)
        {
            try
            {
                // Counts each received frame, wrapping like the send counter.
                thisConnInfo.m_iRecvCommandCnt++;
                if (thisConnInfo.m_iRecvCommandCnt + 1 == int.MaxValue)
                    thisConnInfo.m_iRecvCommandCnt = 0;

                if (this.FlowCommandControl != null)
                {
                    int iStoreCnt = senderData.Count();
                    Byte[] recvStoreBuffer = senderData;

                    if (!e.PROCESS_RESULT)
                    {
                        // Failed frames are not queued. Only the negative response goes out, and
                        // it reserves no reply label.
                        this.FlowCommandControl.InsertSendQueue(DateTime.Now, XCommons.SetSimpleResponsPacket(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.SIMPLE_RESPONSE, BASE_PROTOCOL.OPTION_CODE.NONE), false), null, false, false, false);
                    }
                    else
                    {
                        // Only the header is read here, to route link-level frames; the loop gets
                        // the payload later from GetResultPacketData.
                        BASE_PROTOCOL GET_PROTOCOL = XCommons.GetHeaderProtocol(iStoreCnt, recvStoreBuffer);
                        BASE_PROTOCOL.PROTOCOL_CODE GET_CODE = GET_PROTOCOL.GET_CURRENT_PROTOCOL;
                        if (GET_CODE == BASE_PROTOCOL.PROTOCOL_CODE.SIMPLE_RESPONSE)
                        {
                            if (XCommons.GetSimpleResponsResult(iStoreCnt, recvStoreBuffer)) // RSP RESULT
                                this.FlowCommandControl.SetSendPacketDrop();
                            else // SNT SIMPLE_RESPONSE
                                this.FlowCommandControl.SendPacketCycle();
                        }
                        else if (GET_CODE == BASE_PROTOCOL.PROTOCOL_CODE.RAW_END)
                        {
                            if (XCommons.GetSimpleResponsResult(iStoreCnt, recvStoreBuffer)) // RSP RESULT
                                this.FlowCommandControl.RawStoreQueuePOP();
                            else // SNT SIMPLE_RESPONSE
                                this.FlowCommandControl.RawStoreQueuePOP();
                        }
                        else
                        {
                            // The acknowledgement is queued before the frame itself. The frame
                            // keeps the socket's label e.nLABEL so its reply can reach the
                            // matching waiter.
                            this.FlowCommandControl.InsertSendQueue(DateTime.Now, XCommons.SetSimpleResponsPacket(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.SIMPLE_RESPONSE, BASE_PROTOCOL.OPTION_CODE.NONE), true), null, false, false, false);
                            this.FlowCommandControl.InsertRecvQueue(senderData, null, e.nLABEL, true);
                        }
                    }
                    { return; }
                }
                { return; }
            }
            catch (Exception einfo)
            {
                MessageOutput.ConsoleWrite(
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "General <RecvCommandEvent> failed." + "[ObroLor.Net.XAdaptor.PC.XPCAdaptor : RecvCommandEvent]" +
                    "\\r\\n" +
                    einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
            }
        }

        /// <summary>
        /// Command watch loop. After a 250 ms start delay it restarts the command clocks. Then
        /// every 10 ms it checks cancellation, sends keep-alives and handles at most one queued
        /// result, until m_bTaskCommandBlock is set or CommandCT is cancelled.
        /// </summary>
        private async void WatchRecvCommandQueue()
        {
            await Task.Delay(250);

            thisConnInfo.OnCommandTime();
            thisConnInfo.OnCommandCheckTime();

            while (!m_bTaskCommandBlock)
            {
                try
                {
                    // Cancellation is noticed only here, between passes; a pass already running
                    // completes first.
                    CommandCT.ThrowIfCancellationRequested();
                }
                catch (OperationCanceledException CancelEx)
                {
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + " Work Canceled." + " [ObroLor.Net.XAdaptor.PC.XPCAdaptor : RecvProcessTask.WatchRecvCommandQueue]" +
                        "\\r\\n" +
                        CancelEx.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                    break;
                }
                try
                {
                    // Nothing is handled while the command socket is down.
                    if (StateClientSocketConnect)
                    {
                        if (!COMMON.FIX_INFO_MODE)
                        {
                            // Outside FIX_INFO_MODE, sends a keep-alive CONNECT_STATE without waiting when
                            // nothing has arrived on the command link for 60000 ms.
                            if (thisConnInfo.stCommandCheckTime.ElapsedMilliseconds >= 60000)
                            {
                                thisConnInfo.OnCommandCheckTime();
                                this.SendCommandConnectState(false);
                            }
                        }
                        // Skipped while an earlier call still has the static flag set, whichever
                        // instance set it.
                        if (!bTaskCommandWaitLock)
                        {
                            this.QueryRecvCommandQueue();
                        }
                    }
                }
                catch (Exception einfo)
                {
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "General Queue Process failed." + "[ObroLor.Net.XAdaptor.PC.XPCAdaptor : RecvProcessTask.WatchRecvCommandQueue]" +
                        "\\r\\n" +
                        einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                }
                await Task.Delay(10);
            }
        }

        /// <summary>
        /// Gate for each command pass: false when the socket is absent or down or the flow control
        /// is gone. It also enforces the login timeout. bHostLoginState starts true in
        /// ClientCommandSet and turns false only on a HOST_INFO_CHECK reply without [SUCCESS]; 3000
        /// ms after such a reply the adaptor is aborted.
        /// </summary>
        private bool CommandQueueCheck()
        {
            if (ClientCommandSock == null)
                return false;
            if (ClientCommandSock != null)
            {
                if (ClientCommandSock.CONNECT == false)
                    return false;
            }
            if (FlowCommandControl == null)
                return false;

            if (!thisConnInfo.bHostLoginState)
            {
                if (thisConnInfo.stLoginTimeOut.ElapsedMilliseconds >= LOGIN_TIMEOUT)
                {
                    this.AdaptorAbort();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Handles one decoded command-link result per call, according to its protocol code, then
        /// wakes the command waiter. Returns false when nothing was handled or an exception was
        /// caught.
        /// </summary>
        private bool QueryRecvCommandQueue()
        {
            bool bReVal = true;
            try
            {
                if (!this.CommandQueueCheck())
                    return false;

                // Set before any early return; the finally block clears it on every path.
                bTaskCommandWaitLock = true;

                // While the flow control still has a receive packet in progress, this pass takes
                // no result.
                XPacket xCurrentRecvPacket = FlowCommandControl.GetCurrentRecvProcessData();
                if (xCurrentRecvPacket != null)
                {
                    return false;
                }

                // Queue sizes are copied into thisConnInfo, with the same wrap-to-0 rule as the
                // counters.
                thisConnInfo.m_iSendCommandQueueSize = FlowCommandControl.GetSendQueueSize();
                thisConnInfo.m_iRecvCommandQueueSize = FlowCommandControl.GetRecvQueueSize();
                if (thisConnInfo.m_iSendCommandQueueSize + 1 == int.MaxValue)
                    thisConnInfo.m_iSendCommandQueueSize = 0;
                if (thisConnInfo.m_iRecvCommandQueueSize + 1 == int.MaxValue)
                    thisConnInfo.m_iRecvCommandQueueSize = 0;

                // Null when no finished result is waiting; the pass then ends without waking
                // anyone.
                XData xReceiveData = FlowCommandControl.GetResultPacketData();
                if (xReceiveData == null)
                    return false;

                BASE_PROTOCOL bpRecv = xReceiveData.BaseProtocol;
                HEADER_PACKET xRecvHeader = xReceiveData.HeaderPacket;
                object tRecvPacket = xReceiveData.objData;

                // Any handled frame counts as traffic, so the 60000 ms keep-alive clock restarts.
                thisConnInfo.OnCommandCheckTime();

                switch (bpRecv.GET_CURRENT_PROTOCOL)
                {
                    // Ping reply or server notice. A text containing TLRL with ;n after it marks
                    // test list n for reload: "TLRL;12" sets dicTestListNeedReload[12] to true,
                    // adding the key if it is absent. A non-numeric second field throws, and the
                    // catch below then skips the wake-up.
                    case BASE_PROTOCOL.PROTOCOL_CODE.CONNECT_STATE:
                        {
                            PING_PACKET pkPING = (PING_PACKET)tRecvPacket;
                            strCheckCommandMsg = pkPING.objCheckMsg[0].Data;
                            if (strCheckCommandMsg.IndexOf("TLRL") >= 0)
                            {
                                string[] strData = strCheckCommandMsg.Split(new char[] { ';' });
                                if (strData.Length >= 2)
                                {
                                    int tlNo = Convert.ToInt32(strData[1]);
                                    if (dicTestListNeedReload.ContainsKey(tlNo))
                                    {
                                        if (!dicTestListNeedReload[tlNo])
                                            dicTestListNeedReload[tlNo] = true;
                                    }
                                    else
                                        dicTestListNeedReload.Add(tlNo, true);

                                }
                            }
                        }
                        break;
                    case BASE_PROTOCOL.PROTOCOL_CODE.NONE:
                        {
                            ;
                        }
                        break;
                    // Login reply. The login clock restarts, and the state stays false unless the
                    // message contains [SUCCESS], so a failed reply starts the LOGIN_TIMEOUT
                    // countdown in CommandQueueCheck.
                    case BASE_PROTOCOL.PROTOCOL_CODE.HOST_INFO_CHECK:
                        {
                            thisConnInfo.stLoginTimeOut.Restart();
                            thisConnInfo.bHostLoginState = false;
                            SYSTEM_HOST_PACKET pkHOST_LOGIN = (SYSTEM_HOST_PACKET)tRecvPacket;
                            string strHostID = pkHOST_LOGIN.objHostID[0].Data;
                            string strSection = pkHOST_LOGIN.objSection[0].Data;
                            string strTestCode = pkHOST_LOGIN.objTestCode[0].Data;
                            string strMessage = pkHOST_LOGIN.objMessage[0].Data;
                            bool bLoginAlarm = true;

                            if (strMessage.IndexOf("[SUCCESS]") >= 0)
                            {
                                thisConnInfo.bHostLoginState = true;
                                this.SubscribeConnectInfo.bSubscriberClientResult = true;
                                // When the server flags a redirect (bUIMServerConnect, or else
                                // bPCPDServerConnect), the returned ports are stored.
                                // bSetChangeConnect then makes the timer abort this connection and
                                // connect to those ports.
                                if (this.ServerPortAccessInfo.bUIMServerConnect)
                                {
                                    this.SubscribeConnectInfo.nChangeCommandPort = this.ServerPortAccessInfo.usPortCommandNumber;
                                    this.SubscribeConnectInfo.nChangeStreamPort = this.ServerPortAccessInfo.usPortStreamNumber;
                                    this.SubscribeConnectInfo.bSetChangeConnect = true;
                                    this.SubscribeConnectInfo.bReqConnectAbort = false;
                                    bLoginAlarm = false;
                                }
                                else if (this.ServerPortAccessInfo.bPCPDServerConnect)
                                {
                                    this.SubscribeConnectInfo.nChangeCommandPort = this.ServerPortAccessInfo.usPortCommandNumber;
                                    this.SubscribeConnectInfo.nChangeStreamPort = this.ServerPortAccessInfo.usPortStreamNumber;
                                    this.SubscribeConnectInfo.bSetChangeConnect = true;
                                    this.SubscribeConnectInfo.bReqConnectAbort = false;
                                    bLoginAlarm = false;
                                }
                                // Starts the session clock that ReConnectTimer_Tick compares with
                                // SESSION_TIMEOUT_TIME_S.
                                if (this.ServerPortAccessInfo.bUIMClientConnect)
                                {
                                    this.SubscribeConnectInfo.SessionTimeSet();
                                    this.SubscribeConnectInfo.bSessionStarted = true;
                                }
                            }

                            // A redirecting login raises no login alarm and logs nothing for this
                            // connection.
                            if (!bLoginAlarm)
                            {
                                break;
                            }

                            // The result and message are stored before the alarm, so its handlers
                            // can read them.
                            ClientConnInfo.LoginResult = thisConnInfo.bHostLoginState;
                            ClientConnInfo.LoginMessage = strMessage;
                            this.OnLoginAlarm(null, null);
                            if (thisConnInfo.bHostLoginState)
                                MessageOutput.ConsoleWrite(
                                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Middleware login reply infomation : " + strMessage, ConsoleColor.Green, LogMessageLevel.Error);
                            else
                            {
                                // Failed login: the connection is closed later by
                                // CommandQueueCheck, not here.
                                MessageOutput.ConsoleWrite(
                                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "The middleware connection will be closed after " + (LOGIN_TIMEOUT / 1000).ToString() + " seconds. ", ConsoleColor.Red, LogMessageLevel.Error);
                                MessageOutput.ConsoleWrite(
                                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Middleware login reply infomation : " + strMessage, ConsoleColor.Red, LogMessageLevel.Error);
                            }
                        }
                        break;
                    // Query replies need no handling here; the waiter reads the reply from its
                    // label in the flow control's table after the wake-up at the end.
                    case BASE_PROTOCOL.PROTOCOL_CODE.SYSTEM_QUERY:
                        {
                            QUERY_PACKET pkQUERY = (QUERY_PACKET)tRecvPacket;
                            string strQuery = pkQUERY.objQueryText[0].Data;
                        }
                        break;
                    case BASE_PROTOCOL.PROTOCOL_CODE.USER_QUERY:
                        {
                            ;
                        }
                        break;
                    case BASE_PROTOCOL.PROTOCOL_CODE.RAW_SIZE:
                        {
                            ;
                        }
                        break;
                    case BASE_PROTOCOL.PROTOCOL_CODE.ETC:
                        {
                            ;
                        }
                        break;
                    // First information from the server after connecting. It is stored and marks
                    // information as received. Unless it redirects, OnConnectionInfoRecv fires and
                    // InitialInfoState is set, which most request methods require. Then the login
                    // packet is queued.
                    case BASE_PROTOCOL.PROTOCOL_CODE.INITILALIZE_INFO:
                        {
                            ServerPortAccessInfo = (COMM_INFO_PACKET)tRecvPacket;
                            base.GetConnectionInfo = this.ServerPortAccessInfo;
                            base.ProcessName = this.ServerPortAccessInfo.objProcessName[0].Data;
                            this.StateClientGetInformation = true;
                            if (!ServerPortAccessInfo.bUIMServerConnect && !ServerPortAccessInfo.bPCPDServerConnect)
                            {
                                this.OnConnectionInfoRecv(null, null);
                                thisConnInfo.InitialInfoState = true;
                            }
                            this.SubscribeConnectInfo.Initialize();
                            // UIM distribution is on when this server redirects to UIM or this
                            // client is a UIM client. It selects LoginID and LoginKEY as
                            // credentials instead of the configured HOST_ID, SECTION and
                            // TEST_CODE.
                            if (ServerPortAccessInfo.bUIMServerConnect || ServerPortAccessInfo.bUIMClientConnect)
                                SubscribeConnectInfo.bUIMDistributionState = true;

                            string strHostID = string.Empty;
                            string strSection = string.Empty;
                            string strTestCode = string.Empty;
                            if (SubscribeConnectInfo.bUIMDistributionState)
                            {
                                strHostID = this.LoginID;
                                strSection = this.LoginKEY;
                                strTestCode = string.Empty;
                            }
                            else
                            {
                                strHostID = base.LoadInfo.HOST_ID;
                                strSection = base.LoadInfo.SECTION;
                                strTestCode = base.LoadInfo.TEST_CODE;
                            }

                            // Login only queues the packet. False means the link was down or this
                            // thread already held objCommonWait, and the adaptor is then aborted.
                            if (!Login(strHostID, strSection, strTestCode, SubscribeConnectInfo.bUIMDistributionState, base.LoadInfo.SIMPLE_LOOKUP_OPTION))
                            {
                                AdaptorAbort();
                                MessageOutput.ConsoleWrite(
                                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "ObroLor.Net.XAdaptor.PC Login Unknown Error." + " [ObroLor.Net.PCAdaptor : XPCAdaptor.QueryRecvCommandQueue]", System.ConsoleColor.Red, LogMessageLevel.Error);
                            }
                        }
                        break;
                    case BASE_PROTOCOL.PROTOCOL_CODE.SIMPLE_RESPONSE:
                        {
                            ;
                        }
                        break;
                    case BASE_PROTOCOL.PROTOCOL_CODE.RAW_END:
                        {
                            ;
                        }
                        break;
                    case BASE_PROTOCOL.PROTOCOL_CODE.PROCESS_QUERY:
                        {
                            ;
                        }
                        break;
                }
                // Closes the command timing that OnCommandTime opened when the request started.
                thisConnInfo.OffCommandTime();
                // Each frame that gets through the switch without throwing wakes the command
                // waiter, whatever its code. The waiter still checks its own label, so an
                // unrelated frame only makes it poll sooner. RecvWaitEnd is the completion
                // callback.
                this.RecvWaitEvent?.BeginInvoke(this.waitCommandParam, null, RecvWaitEnd, null);
            }
            catch (Exception einfo)
            {
                MessageOutput.ConsoleWrite(
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + " General Queue Process <Command> failed." + "[ObroLor.Net.XAdaptor.PC.XPCAdaptor : RecvProcessTask.QueryRecvCommandQueue]" +
                    "\\r\\n" +
                    einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                bReVal = false;
            }
            finally
            {
                bTaskCommandWaitLock = false;
            }
            return bReVal;
        }

        /// <summary>
        /// Empty IDs are rejected before any query; otherwise any row from ID_IsIssued means the ID
        /// is already issued.
        /// </summary>
        public eResultCheck CheckIssuedID(string strProductID)
        {
            if (strProductID.Length <= 0)
            {
                return eResultCheck.InvalidFormat;
            }

            DataSet ds = this.WaitCallQuery("ID_IsIssued", new string[] { strProductID });
            if (ds.isHasRow())
            {
                return eResultCheck.AlreadyIssued;
            }
            else
            {
                return eResultCheck.NotIssued;
            }
        }

        /// <summary>
        /// frmCheck accepts 12 hex digits with at most one separator from :.- after each of the
        /// first five pairs, and the specific patterns then name the separator. "00:1A:2B:3C:4D:5E"
        /// gives Colon and "001A2B3C4D5E" gives Normal. Mixed separators, as in
        /// "00:1A-2B:3C:4D:5E", pass frmCheck but no specific pattern, so they also give Normal.
        /// </summary>
        public eMacAddressType IsMacAddressForm(string strMacAddress)
        {
            Regex noSeparator = new Regex(@"^([0-9a-fA-F]{2}){5}[0-9a-fA-F]{2}$");
            Regex colon = new Regex(@"^([0-9a-fA-F]{2}[:]+){5}[0-9a-fA-F]{2}$");
            Regex hyphen = new Regex(@"^([0-9a-fA-F]{2}[-]+){5}[0-9a-fA-F]{2}$");
            Regex dot = new Regex(@"^([0-9a-fA-F]{2}[.]+){5}[0-9a-fA-F]{2}$");
            Regex frmCheck = new Regex(@"^([0-9a-fA-F]{2}[:.-]?){5}[0-9a-fA-F]{2}$");

            bool bResNoSeparator = noSeparator.Match(strMacAddress).Success;
            bool bResColon = colon.Match(strMacAddress).Success;
            bool bResHyphen = hyphen.Match(strMacAddress).Success;
            bool bResDot = dot.Match(strMacAddress).Success;
            bool bResFrm = frmCheck.Match(strMacAddress).Success;

            eMacAddressType eType = eMacAddressType.Normal;

            // Doubled separators such as "00::1A" fail frmCheck, even though the specific patterns
            // allow repeats, so they are rejected here first.
            if (!bResFrm)
                return eMacAddressType.InvalidMacAddressFormat;

            if (bResColon)
                eType = eMacAddressType.Colon;
            else if (bResHyphen)
                eType = eMacAddressType.Hyphen;
            else if (bResDot)
                eType = eMacAddressType.Dot;

            return eType;
        }

        /// <summary>
        /// Keeps only letters and digits, giving the bare form sent to the server:
        /// "00-1A-2B-3C-4D-5E" becomes "001A2B3C4D5E".
        /// </summary>
        private string MacAddressFormatRecalculation(string strMacAddress)
        {
            string strBareAddress = string.Empty;
            string strTemp = strMacAddress;
            for (int d = 0; d < strTemp.Length; ++d)
            {
                char c = strTemp[d];
                if (char.IsLetterOrDigit(c))
                    strBareAddress += c.ToString();
            }
            return strBareAddress;

        }

        /// <summary>
        /// Puts the chosen separator between each pair of characters of a bare address:
        /// "001A2B3C4D5E" with Colon becomes "00:1A:2B:3C:4D:5E". Normal adds nothing. numCnt
        /// counts every input character, kept or not.
        /// </summary>
        private string MacAddressFormatChange(string strText, eMacAddressType type)
        {
            string strTemp = string.Empty;
            int numCnt = 0;
            string strGetString = strText;
            for (int d = 0; d < strGetString.Length; ++d)
            {
                char c = strGetString[d];

                // numCnt / 2 == 1 holds when numCnt reaches 2, so a separator goes in front of
                // each pair after the first and never after the last character.
                if (numCnt / 2 == 1)
                {
                    switch (type)
                    {
                        case eMacAddressType.Colon:
                            strTemp += ":";
                            break;
                        case eMacAddressType.Hyphen:
                            strTemp += "-";
                            break;
                        case eMacAddressType.Dot:
                            strTemp += ".";
                            break;
                    }
                    numCnt = 0;
                }

                if (char.IsLetterOrDigit(c))
                    strTemp += c.ToString();

                ++numCnt;
            }
            return strTemp;
        }

        /// <summary>
        /// False for a malformed address; otherwise true when MacAddress_Check returns a row for
        /// the bare form.
        /// </summary>
        public bool CheckListMacAddress(string strMacAddress)
        {
            if (this.IsMacAddressForm(strMacAddress) == eMacAddressType.InvalidMacAddressFormat)
                return false;
            string strAddress = MacAddressFormatRecalculation(strMacAddress);
            DataSet ds = this.WaitCallQuery("MacAddress_Check", new[] { strAddress });
            if (ds.isHasRow())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// InvalidMacAddressFormat for a malformed address. Otherwise MacAddress_IsIssued decides,
        /// and a row means the address is already issued.
        /// </summary>
        public eResultCheck CheckIssuedMacAddress(string strMacAddress)
        {
            if (this.IsMacAddressForm(strMacAddress) == eMacAddressType.InvalidMacAddressFormat)
                return eResultCheck.InvalidMacAddressFormat;
            string strAddress = MacAddressFormatRecalculation(strMacAddress);
            DataSet ds = this.WaitCallQuery("MacAddress_IsIssued", new[] { strAddress });
            if (ds.isHasRow())
            {
                return eResultCheck.AlreadyIssued;
            }
            else
            {
                return eResultCheck.NotIssued;
            }
        }

        /// <summary>
        /// Reads column 0 of the first row of Check_Mac_Quantity, the count that
        /// GetCurrentIssuedAddressNumber also reports. No row, a non-numeric value or any exception
        /// gives int.MinValue, which GetToBeIssuedMacAddress treats as failure.
        /// </summary>
        private int GetCurrentQuantity()
        {
            int reInt = int.MaxValue;

            DataSet ds = this.WaitCallQuery("Check_Mac_Quantity");
            try
            {
                if (ds.isHasRow())
                {
                    if (!int.TryParse(ds.Tables[0].Rows[0][0].ToString(), out reInt))
                        throw new Exception();
                }
                else
                {
                    reInt = int.MinValue;
                }
            }
            catch
            {
                reInt = int.MinValue;
            }
            return reInt;
        }

        /// <summary>
        /// Passes the current count to MacAddress_ToBeIssuedCheck and returns column 1 of its first
        /// row, formatted with the chosen separator. The result is empty when the count or the
        /// address is unavailable.
        /// </summary>
        public string GetToBeIssuedMacAddress(eMacAddressType type = eMacAddressType.Normal)
        {
            int reInt = this.GetCurrentQuantity();
            if (reInt == int.MaxValue || reInt == int.MinValue)
                return "";

            DataSet ds = this.WaitCallQuery("MacAddress_ToBeIssuedCheck", new[] { reInt.ToString() });
            string strReMacText = string.Empty;
            if (ds.isHasRow())
            {
                strReMacText = ds.Tables[0].Rows[0][1].ToString();
                strReMacText = MacAddressFormatChange(strReMacText, type);
            }

            return strReMacText;
        }

        /// <summary>
        /// Column 1 of Check_Mac_Quantity: 0 when there is no row, -1 when the value is not a
        /// number.
        /// </summary>
        public int GetTotalAddressNumber()
        {
            DataSet ds = this.WaitCallQuery("Check_Mac_Quantity");
            int reInt = 0;
            if (ds.isHasRow())
            {
                if (!int.TryParse(ds.Tables[0].Rows[0][1].ToString(), out reInt))
                    reInt = -1;
            }
            return reInt;
        }

        /// <summary>
        /// Column 0 of Check_Mac_Quantity, with the same 0 and -1 results.
        /// </summary>
        public int GetCurrentIssuedAddressNumber()
        {
            DataSet ds = this.WaitCallQuery("Check_Mac_Quantity");
            int reInt = 0;
            if (ds.isHasRow())
            {
                if (!int.TryParse(ds.Tables[0].Rows[0][0].ToString(), out reInt))
                    reInt = -1;
            }
            return reInt;
        }

        /// <summary>
        /// Total (column 1) minus issued (column 0): 1000 and 250 give 750. Either value being
        /// non-numeric gives -1; no row gives 0.
        /// </summary>
        public int GetRemainAddressNumber()
        {
            DataSet ds = this.WaitCallQuery("Check_Mac_Quantity");
            int nIssuedCnt = 0, nTotalCnt = 0, nRemainCnt = 0;
            if (ds.isHasRow())
            {
                if (!int.TryParse(ds.Tables[0].Rows[0][0].ToString(), out nIssuedCnt))
                    nIssuedCnt = -1;
                if (!int.TryParse(ds.Tables[0].Rows[0][1].ToString(), out nTotalCnt))
                    nTotalCnt = -1;
                if (nIssuedCnt == -1 || nTotalCnt == -1)
                    nRemainCnt = -1;
                else
                    nRemainCnt = nTotalCnt - nIssuedCnt;
            }
            return nRemainCnt;
        }

        /// <summary>
        /// Reads the first row's cell chosen by strParam1. A number picks a column index ("3" picks
        /// column 3), other text picks a column by name, and empty text picks column 0.
        /// </summary>
        protected string GetTableValue(DataSet ds, string strParam1)
        {
            string r = string.Empty;
            if (strParam1.Length > 0)
            {
                int number = int.MaxValue;
                if (int.TryParse(strParam1, out number))
                    r = ds.Tables[0].Rows[0][number].ToString();
                else
                    r = ds.Tables[0].Rows[0][strParam1].ToString();
            }
            else
                r = ds.Tables[0].Rows[0][0].ToString();

            return r;
        }

        /// <summary>
        /// Runs through WaitCallQueryLookUp, so it also works in simple lookup mode. Returns the
        /// text "InvalidMacAddressFormat" for a malformed address, empty text when there is no row,
        /// and otherwise the cell named by the reply header.
        /// </summary>
        public string LookUpIDbyMacAddress(string strMacAddress)
        {
            if (this.IsMacAddressForm(strMacAddress) == eMacAddressType.InvalidMacAddressFormat)
                return "InvalidMacAddressFormat";
            string strAddress = MacAddressFormatRecalculation(strMacAddress);
            DataSet ds = this.WaitCallQueryLookUp("LookUpID_ByMacAddress", new[] { strAddress });
            string strReId = string.Empty;
            if (ds.isHasRow())
                strReId = this.GetTableValue(ds, QueryResult.strVarParam1);
            return strReId;
        }

        /// <summary>
        /// The lookup option builds a LIKE pattern: for "AB", StartWith sends "AB%", EndWith "%AB"
        /// and ContainWith "%AB%", while CompareToSame sends the ID as is to LookUpMacAddress_ByID.
        /// On a row, strProductID is replaced with column 4 of that row and the address is
        /// reformatted.
        /// </summary>
        public string LookUpMacAddressbyID(ref string strProductID, eLookUpOption SetLookUpOption = eLookUpOption.CompareToSame, eMacAddressType type = eMacAddressType.Normal)
        {
            DataSet ds = null;
            if (SetLookUpOption == eLookUpOption.StartWith)
                ds = this.WaitCallQueryLookUp("LookUpMacAddress_ByLikeID", new[] { strProductID + "%" });
            else if (SetLookUpOption == eLookUpOption.EndWith)
                ds = this.WaitCallQueryLookUp("LookUpMacAddress_ByLikeID", new[] { "%" + strProductID });
            else if (SetLookUpOption == eLookUpOption.ContainWith)
                ds = this.WaitCallQueryLookUp("LookUpMacAddress_ByLikeID", new[] { "%" + strProductID + "%" });
            else
                ds = this.WaitCallQueryLookUp("LookUpMacAddress_ByID", new[] { strProductID });

            string strRemac = string.Empty;
            string strRe = string.Empty;
            if (ds.isHasRow())
            {
                strRe = this.GetTableValue(ds, QueryResult.strVarParam1);
                strRe = MacAddressFormatChange(strRe, type);
                strProductID = ds.Tables[0].Rows[0][4].ToString();
            }
            return strRe;
        }

        /// <summary>
        /// Sends an ISSUANCE or REISSUANCE PROCESS_QUERY packet and blocks for the reply. nErrCode stays
        /// int.MinValue when no numeric code comes back.
        /// </summary>
        private string RequestMacAddressIssuance(string strProductID, ref string strReturnMessage, out int nErrCode, bool bReissuance = false)
        {
            // Stays int.MinValue when the reply carries no numeric code or the request never ran.
            nErrCode = int.MinValue;
            strReturnMessage = string.Empty;
            string strReVal = string.Empty;

            // Precondition failures return an "[Error]" or "[Monitor]" text, which IssuanceRequest
            // passes on unformatted because it is not an address.
            if (!this.thisConnInfo.ConnectCommandState)
                return "[Error] Need connect command socket.";
            if (!this.thisConnInfo.InitialInfoState)
                return "[Error] Need InitialInfoState information.";
            if (base.LoadInfo.SIMPLE_LOOKUP_OPTION)
                return "[Error] Cannot do this in simple lookup mode.";

            // Only the current thread is checked. A nested call returns at once, while a hold by
            // another thread makes Monitor.Enter below wait.
            if (Monitor.IsEntered(objCommonWait))
                return "[Monitor] Already Entered.";

            bool bLockToken = false;

            try
            {
                Monitor.Enter(objCommonWait, ref bLockToken);
                thisConnInfo.OnCommandTime();
                try
                {
                    PROCESS_PACKET xProcess = new PROCESS_PACKET();
                    // Deserialising a zero-filled buffer of the struct's marshalled size yields a
                    // blank packet whose array fields exist and can be indexed below.
                    int iSize = Marshal.SizeOf(xProcess);
                    byte[] ucPacketBuffer = new byte[iSize];
                    xProcess = (PROCESS_PACKET)ObroLorNetSerialization.RawDeSerialize(ucPacketBuffer, xProcess.GetType(), 0);
                    xProcess.nStationID = 0;
                    xProcess.objProdNo_C[0].Data = "";
                    xProcess.objTestType[0].Data = "";
                    // Both requests use the same packet and option; only this field tells issuance
                    // from reissuance.
                    xProcess.objTestCode[0].Data = (!bReissuance) ? ("ISSUANCE") : ("REISSUANCE");
                    xProcess.objTestListFileVersion[0].Data = "";
                    xProcess.objProductionCode[0].Data = "";
                    xProcess.objProductID[0].Data = strProductID;

                    Byte[] ucSender = XCommons.SpecialObjectToByteStream(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.PROCESS_QUERY, BASE_PROTOCOL.OPTION_CODE.GET_ISSUANCE_MACADDRESS), xProcess);
                    Byte iSendLabel = this.FlowCommandControl.InsertSendQueue(DateTime.Now, ucSender, null, true);
                    // Waits on the command link for a DataSet reply; a timeout leaves QueryResult
                    // cleared.
                    this.WaitThreadJoin(this.waitCommandParam, this.FlowCommandControl, iSendLabel);
                    // The reply header names the column that holds the address.
                    if (this.QueryResult.QueryDataSet.isHasRow())
                        strReVal = this.GetTableValue(this.QueryResult.QueryDataSet, QueryResult.strVarParam1);
                    // The result code comes as text in the third header field; "-2" becomes -2.
                    if (!int.TryParse(QueryResult.strVarParam3, out nErrCode))
                        nErrCode = int.MinValue;
                    strReturnMessage = QueryResult.strVarParam2;
                }
                catch (Exception einfo)
                {
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "MacAddress issuance request error." + " [ObroLor.Net.XAdaptor.PC - IXPCAdaptor : RequestMacAddressIssuance]" +
                        "\\r\\n" +
                        einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                }
                finally { ; }
            }
            finally
            {
                if (bLockToken)
                    Monitor.Exit(objCommonWait);
            }

            return strReVal;
        }

        /// <summary>
        /// Maps the server code: 0 is Success, -2 AlreadyIssued, -3
        /// InformationWithoutIssuanceHistory, and anything else, including the int.MinValue of a
        /// missing code, is Failed. The address is reformatted only when it parses as one, so error
        /// texts reach the caller unchanged.
        /// </summary>
        public ResultIssued IssuanceRequest(string strProductID, bool bReissuance = false, eMacAddressType type = eMacAddressType.Normal)
        {
            int nReCode = 0;
            string strReturnMessage = string.Empty;
            string strRe = string.Empty;

            if (strProductID.Length <= 0)
            {
                return new ResultIssued(eResultIssued.InvalidFormat);
            }

            strRe = this.RequestMacAddressIssuance(strProductID, ref strReturnMessage, out nReCode, bReissuance);
            if (this.IsMacAddressForm(strRe) != eMacAddressType.InvalidMacAddressFormat)
                strRe = this.MacAddressFormatChange(strRe, type);

            eResultIssued eResult = eResultIssued.None;
            switch (nReCode)
            {
                case 0: eResult = eResultIssued.Success; break;
                case -2: eResult = eResultIssued.AlreadyIssued; break;
                case -3: eResult = eResultIssued.InformationWithoutIssuanceHistory; break;
                default: eResult = eResultIssued.Failed; break;
            }
            return new ResultIssued(eResult, strRe, strReturnMessage);
        }

        /// <summary>
        /// Queues the login packet without waiting. The reply is handled by the HOST_INFO_CHECK
        /// case in QueryRecvCommandQueue.
        /// </summary>
        private bool Login(string strHostID, string strSection, string strTestCode, bool bUseUIM = false, bool bSimpleLookupOption = false)
        {
            // Requires the command link but not InitialInfoState, because login runs from the
            // INITILALIZE_INFO handler.
            if (!this.thisConnInfo.ConnectCommandState)
                return false;

            // A nested call on the same thread returns false; a hold by another thread makes the
            // caller wait.
            if (Monitor.IsEntered(objCommonWait))
                return false;

            bool bLockToken = false;
            try
            {
                Monitor.Enter(objCommonWait, ref bLockToken);
                thisConnInfo.OnCommandTime();
                try
                {
                    SYSTEM_HOST_PACKET xSystem = new SYSTEM_HOST_PACKET();
                    int iSize = Marshal.SizeOf(xSystem);
                    byte[] ucPacketBuffer = new byte[iSize];
                    xSystem = (SYSTEM_HOST_PACKET)ObroLorNetSerialization.RawDeSerialize(ucPacketBuffer, xSystem.GetType(), 0);
                    // Tells the server whether the credentials are UIM ones and whether simple
                    // lookup mode is on.
                    xSystem.bUseUIM = bUseUIM;
                    xSystem.bUseSimpleLookupOption = bSimpleLookupOption;
                    xSystem.objHostID[0].Data = strHostID;
                    xSystem.objSection[0].Data = strSection;
                    xSystem.objTestCode[0].Data = strTestCode;

                    Byte[] ucSender = XCommons.SpecialObjectToByteStream(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.HOST_INFO_CHECK, BASE_PROTOCOL.OPTION_CODE.NONE), xSystem);
                    // No reply label is reserved; the reply is handled as an incoming frame, not
                    // awaited.
                    this.FlowCommandControl.InsertSendQueue(DateTime.Now, ucSender, null, false);
                }
                catch (Exception einfo)
                {
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Login process fail." + "[ObroLor.Net.XAdaptor.PC - IXPCAdaptor : Login(HOST_ID,SECTION)]" +
                        "\\r\\n" +
                        einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                }
                finally { ; }
            }
            finally
            {
                if (bLockToken)
                    Monitor.Exit(objCommonWait);
            }
            return true;
        }

        /// <summary>
        /// Asks the server for its time over the stream link and, when bAutoApplyWinTime is set,
        /// applies it as local time with COMMON.SetLocalTime. Returns true only when a positive
        /// reply arrived and, if the time was applied, the set succeeded.
        /// </summary>
        public bool WaitSyncTimeServer(bool bAutoApplyWinTime = true)
        {
            if (!this.thisConnInfo.ConnectStreamState)
                return false;
            if (Monitor.IsEntered(objCommonWait))
                return false;

            bool bLockToken = false;
            bool bReToken = false;

            try
            {
                Monitor.Enter(objCommonWait, ref bLockToken);
                if (!bLockToken)
                    throw new Exception("WaitSyncTimeServer - Monitor.TryEnter failed.");
                thisConnInfo.OnStreamTime();
                try
                {
                    TIME_PACKET xTime = new TIME_PACKET();
                    int iSize = Marshal.SizeOf(xTime);
                    byte[] ucPacketBuffer = new byte[iSize];
                    xTime = (TIME_PACKET)ObroLorNetSerialization.RawDeSerialize(ucPacketBuffer, xTime.GetType(), 0);
                    xTime.objMsg[0].Data = "SyncTimeRequest";

                    Byte[] ucSender = XCommons.SpecialObjectToByteStream(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.SYNC_TIME_SERVER, BASE_PROTOCOL.OPTION_CODE.NONE), xTime);
                    Byte iSendLabel = this.FlowStreamControl.InsertSendQueue(DateTime.Now, ucSender, null, true);

                    // Restarts the stream keep-alive clock, since this request is itself traffic.
                    thisConnInfo.OnStreamCheckTime();
                    // No DataSet here: the TIME_PACKET is read from QueryResult.xData.
                    this.WaitThreadJoin(this.waitStreamParam, this.FlowStreamControl, iSendLabel, false);
                    if (this.QueryResult.bQueryResult)
                    {
                        if (bAutoApplyWinTime)
                        {
                            TIME_PACKET xRecvTime = (TIME_PACKET)this.QueryResult.xData.objData;
                            bool rep = COMMON.SetLocalTime(ref xRecvTime.objTime[0]);
                            if (!rep)
                            {
                                // A failed set throws with the Win32 error code as its message;
                                // the catch logs it and the method returns false.
                                throw new Exception(Marshal.GetLastWin32Error().ToString());
                            }
                        }
                        bReToken = true;
                    }
                }
                catch (Exception einfo)
                {
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Stream Socket Sync time-server request error." + " [ObroLor.Net.XAdaptor.PC : XPCAdaptor.WaitSyncTimeServer]" +
                        "\\r\\n" +
                        einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                }
                finally { ; }
            }
            finally
            {
                if (bLockToken)
                    Monitor.Exit(objCommonWait);
            }
            return bReToken;
        }

        /// <summary>
        /// The command ping goes first. Because of &amp;&amp;, the stream ping is sent only if the
        /// command ping was answered.
        /// </summary>
        public bool WaitCheckServerState()
        {
            return (this.SendCommandConnectState(true) && this.SendStreamConnectState(true));
        }

        /// <summary>
        /// Queues a user packet for a table operation without waiting. strSetInfo must hold five
        /// items: table command, table name, item count (at least 6), comma-separated names and
        /// comma-separated values, and each list must have exactly that count. Count "6" with
        /// "a,b,c,d,e,f" and "1,2,3,4,5,6" passes; "6" with five names fails.
        /// </summary>
        public bool SetCustomPacket(params string[] strSetInfo)
        {
            if (!this.thisConnInfo.ConnectCommandState)
                return false;
            if (!this.thisConnInfo.InitialInfoState)
                return false;
            if (base.LoadInfo.SIMPLE_LOOKUP_OPTION)
                return false;

            // A wrong number of items returns false without logging.
            if (strSetInfo.Length != 5)
                return false;
            if (Monitor.IsEntered(objCommonWait))
                return false;
            bool bReToken = true;
            bool bLockToken = false;
            try
            {
                Monitor.Enter(objCommonWait, ref bLockToken);
                try
                {
                    USER_PACKET xUserPacket = new USER_PACKET();
                    int iSize = Marshal.SizeOf(xUserPacket);
                    byte[] ucPacketBuffer = new byte[iSize];
                    xUserPacket = (USER_PACKET)ObroLorNetSerialization.RawDeSerialize(ucPacketBuffer, xUserPacket.GetType(), 0);

                    string strTableCommand = strSetInfo[0];
                    string strTableName = strSetInfo[1];
                    int nSubLength = 0;
                    int.TryParse(strSetInfo[2], out nSubLength);
                    // A non-numeric count leaves 0 and, like any count below 6, throws; the catch
                    // logs it and returns false.
                    if (nSubLength == 0)
                        throw new Exception();

                    if (nSubLength < 6)
                        throw new Exception();

                    string strNames = strSetInfo[3];
                    string strDatas = strSetInfo[4];

                    // Split keeps empty entries, so a trailing comma adds one: "a,b," counts 3.
                    if (strNames.Split(new[] { ',' }).Count() != nSubLength || strDatas.Split(new[] { ',' }).Count() != nSubLength)
                        throw new Exception();

                    // The process fields are sent blank; the user packet carries only table data.
                    xUserPacket.objProcessInfo[0].objProdNo_C[0].Data = "";
                    xUserPacket.objProcessInfo[0].objTestType[0].Data = "";
                    xUserPacket.objProcessInfo[0].objTestCode[0].Data = "";
                    xUserPacket.objProcessInfo[0].objTestListFileVersion[0].Data = "";
                    xUserPacket.objProcessInfo[0].objProductionCode[0].Data = "";
                    xUserPacket.objProcessInfo[0].objProductID[0].Data = "";

                    xUserPacket.objTableCommand[0].Data = strTableCommand;
                    xUserPacket.objTableName[0].Data = strTableName;

                    xUserPacket.uiSubLength = (uint)nSubLength;

                    xUserPacket.objNames[0].Data = strNames;
                    xUserPacket.objDatas[0].Data = strDatas;
                    xUserPacket.objCommandResult[0].Data = "-";
                    ucPacketBuffer = XCommons.SpecialObjectToByteStream(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.ETC, BASE_PROTOCOL.OPTION_CODE.NONE), xUserPacket);
                    // Returns true once the packet is queued. No reply label is kept, so the
                    // server's answer is not reported here.
                    this.FlowCommandControl.InsertSendQueue(DateTime.Now, ucPacketBuffer, null, false);
                }
                catch (Exception einfo)
                {
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Send SetCustomPacket packet failed [" + einfo.Message + "]" + "[ObroLor.Net.XAdaptor.PC : XPCAdaptor.SetCustomPacket]" + "\r\n", ConsoleColor.Yellow, LogMessageLevel.Error);
                    bReToken = false;
                }
                finally { ; }
            }
            finally
            {
                if (bLockToken)
                    Monitor.Exit(objCommonWait);
            }
            return bReToken;
        }

        /// <summary>
        /// Reserves the TestListResultToken label for the reply. The test list itself comes back on
        /// the stream link as a RAW_SIZE with pallet index 65535.
        /// </summary>
        private Byte SendTestListPacket(BASE_PROTOCOL bp, uint nStationID, string strProdNo_C, string strTestType, string strTestCode, string strTestListVersion, string strProductionCode)
        {
            PROCESS_PACKET xProcess = new PROCESS_PACKET();
            int iSize = Marshal.SizeOf(xProcess);
            byte[] ucPacketBuffer = new byte[iSize];
            xProcess = (PROCESS_PACKET)ObroLorNetSerialization.RawDeSerialize(ucPacketBuffer, xProcess.GetType(), 0);
            xProcess.nStationID = nStationID;
            xProcess.objProdNo_C[0].Data = strProdNo_C;
            xProcess.objTestType[0].Data = strTestType;
            xProcess.objTestCode[0].Data = strTestCode;
            xProcess.objTestListFileVersion[0].Data = strTestListVersion;
            xProcess.objProductionCode[0].Data = strProductionCode;
            xProcess.objProductID[0].Data = "";
            byte[] ucSender = XCommons.SpecialObjectToByteStream(bp, xProcess);
            return this.FlowCommandControl.InsertSendQueue(DateTime.Now, ucSender, null, PacketFlowControl.TestListResultToken);
        }

        /// <summary>
        /// CHECK_VAILD_TESTLIST option. It waits on the stream link's parameter because the test-list reply is
        /// completed by the stream receive loop. Returns true only if the stored test list has
        /// rows.
        /// </summary>
        public bool WaitCheckTestList(uint nStationID, string strProdNo_C, string strTestType, string strTestCode, string strTestListVersion, string strProductionCode)
        {
            if (!this.thisConnInfo.ConnectCommandState)
                return false;
            if (!this.thisConnInfo.InitialInfoState)
                return false;
            if (base.LoadInfo.SIMPLE_LOOKUP_OPTION)
                return false;
            if (Monitor.IsEntered(objCommonWait))
                return false;

            bool bLockToken = false;
            bool bReToken = false;
            try
            {
                Monitor.Enter(objCommonWait, ref bLockToken);
                thisConnInfo.OnCommandTime();
                try
                {
                    Byte iSendLabel = this.SendTestListPacket(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.PROCESS_QUERY, BASE_PROTOCOL.OPTION_CODE.CHECK_VAILD_TESTLIST), nStationID, strProdNo_C, strTestType, strTestCode, strTestListVersion, strProductionCode);
                    // The label is looked up in the stream link's table. The RAW_SIZE branch of
                    // QueryRecvStreamQueue stores the reply there once the whole list is
                    // assembled.
                    this.WaitThreadJoin(this.waitStreamParam, this.FlowStreamControl, iSendLabel);
                    // A positive reply is not enough: the current test list must also contain
                    // rows.
                    if (this.QueryResult.bQueryResult)
                    {
                        if (this.CurrentTestList().getTestListDataSet().isHasRow())
                            bReToken = true;
                    }
                }
                catch (Exception einfo)
                {
                    bReToken = false;
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Wait TestList - Release List Lookup Attempt Error." + " [ObroLor.Net.XAdaptor.PC - IXPCAdaptor : WaitQueryTestList]" +
                        "\\r\\n" +
                        einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                }
                finally { ; }
            }
            finally
            {
                if (bLockToken)
                    Monitor.Exit(objCommonWait);
            }
            return bReToken;
        }

        public async Task<bool> AsyncWaitCheckTestList(uint nStationID, string strProdNo_C, string strTestType, string strTestCode, string strTestListVersion, string strProductionCode)
        {
            if (!this.thisConnInfo.ConnectCommandState)
                return false;
            if (!this.thisConnInfo.InitialInfoState)
                return false;
            if (base.LoadInfo.SIMPLE_LOOKUP_OPTION)
                return false;
            if (Monitor.IsEntered(objCommonWait))
                return false;

            // A monitor is left on the thread that entered it, and an await may resume on another
            // one: the locked request runs whole as WaitCheckTestList on a worker thread.
            return await Task.Run(() => this.WaitCheckTestList(nStationID, strProdNo_C, strTestType, strTestCode, strTestListVersion, strProductionCode));
        }

        /// <summary>
        /// QUERY_TESTLIST request without waiting. The return value says only whether the
        /// preconditions passed, not whether a list arrived.
        /// </summary>
        public bool QueryTestList(uint nStationID, string strProdNo_C, string strTestType, string strTestCode, string strTestListVersion, string strProductionCode)
        {
            if (!this.thisConnInfo.ConnectCommandState)
                return false;
            if (!this.thisConnInfo.InitialInfoState)
                return false;
            if (base.LoadInfo.SIMPLE_LOOKUP_OPTION)
                return false;
            if (Monitor.IsEntered(objCommonWait))
                return false;

            bool bLockToken = false;

            try
            {
                Monitor.Enter(objCommonWait, ref bLockToken);
                thisConnInfo.OnCommandTime();
                try
                {
                    this.SendTestListPacket(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.PROCESS_QUERY, BASE_PROTOCOL.OPTION_CODE.QUERY_TESTLIST), nStationID, strProdNo_C, strTestType, strTestCode, strTestListVersion, strProductionCode);
                }
                catch (Exception einfo)
                {
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "TestList - Release List Lookup Attempt Error." + " [ObroLor.Net.XAdaptor.PC - IXPCAdaptor : QueryTestList]" +
                        "\\r\\n" +
                        einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                }
                finally { ; }
            }
            finally
            {
                if (bLockToken)
                    Monitor.Exit(objCommonWait);
            }

            return true; // On lookup trigger, false is may be changed.
        }

        /// <summary>
        /// QUERY_TESTLIST form of WaitCheckTestList, with the same preconditions, the same
        /// stream-side wait and the same row check.
        /// </summary>
        public bool WaitQueryTestList(uint nStationID, string strProdNo_C, string strTestType, string strTestCode, string strTestListVersion, string strProductionCode)
        {
            if (!this.thisConnInfo.ConnectCommandState)
                return false;
            if (!this.thisConnInfo.InitialInfoState)
                return false;
            if (base.LoadInfo.SIMPLE_LOOKUP_OPTION)
                return false;
            if (Monitor.IsEntered(objCommonWait))
                return false;

            bool bLockToken = false;

            bool bReToken = false;
            try
            {
                Monitor.Enter(objCommonWait, ref bLockToken);
                thisConnInfo.OnCommandTime();
                try
                {
                    Byte iSendLabel = this.SendTestListPacket(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.PROCESS_QUERY, BASE_PROTOCOL.OPTION_CODE.QUERY_TESTLIST), nStationID, strProdNo_C, strTestType, strTestCode, strTestListVersion, strProductionCode);
                    this.WaitThreadJoin(this.waitStreamParam, this.FlowStreamControl, iSendLabel);
                    if (this.QueryResult.bQueryResult)
                    {
                        if (this.CurrentTestList().getTestListDataSet().isHasRow())
                            bReToken = true;
                    }
                }
                catch (Exception einfo)
                {
                    bReToken = false;
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Wait TestList - Release List Lookup Attempt Error." + " [ObroLor.Net.XAdaptor.PC - IXPCAdaptor : WaitQueryTestList]" +
                        "\\r\\n" +
                        einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                }
                finally { ; }
            }
            finally
            {
                if (bLockToken)
                    Monitor.Exit(objCommonWait);
            }
            return bReToken;
        }

        public async Task<bool> AsyncWaitQueryTestList(uint nStationID, string strProdNo_C, string strTestType, string strTestCode, string strTestListVersion, string strProductionCode)
        {
            if (!this.thisConnInfo.ConnectCommandState)
                return false;
            if (!this.thisConnInfo.InitialInfoState)
                return false;
            if (base.LoadInfo.SIMPLE_LOOKUP_OPTION)
                return false;
            if (Monitor.IsEntered(objCommonWait))
                return false;

            // A monitor is left on the thread that entered it, and an await may resume on another
            // one: the locked request runs whole as WaitQueryTestList on a worker thread.
            return await Task.Run(() => this.WaitQueryTestList(nStationID, strProdNo_C, strTestType, strTestCode, strTestListVersion, strProductionCode));
        }

        /// <summary>
        /// Uploads one file on the stream link. It checks that the file can be opened, reserves
        /// TransferResultToken when waiting, queues the data, waits for TRANSFER_RESULT and
        /// releases the token; the two result flags then pick the outcome. Returns None when the
        /// calling thread already holds objCommonWait.
        /// </summary>
        eFileSendRecvResult CPLogFileTransfer(string strFilePos, bool bResultWait = true, ushort usPalletIndex = 0)
        {
            if (!this.thisConnInfo.ConnectStreamState)
                return eFileSendRecvResult.StreamSocketNoConnect;
            if (!this.thisConnInfo.InitialInfoState)
                return eFileSendRecvResult.ConnectInitializeFail;
            if (base.LoadInfo.SIMPLE_LOOKUP_OPTION)
                return eFileSendRecvResult.ConnectInitializeFail;
            if (!this.ServerPortAccessInfo.bFileTransferUse)
                return eFileSendRecvResult.NoFileTransferPermission; // 통신 포트 권한 문제


            if (Monitor.IsEntered(objCommonWait))
                return eFileSendRecvResult.None;

            eFileSendRecvResult retSendRecv = eFileSendRecvResult.None;
            bool bLockToken = false;
            try
            {
                Monitor.Enter(objCommonWait, ref bLockToken);
                thisConnInfo.OnStreamTime();
                FileStream fs = null;
                try
                {
                    // Opening for read fails when the file is absent or another process holds it
                    // open for writing, and the send step is then skipped.
                    fs = new FileStream(strFilePos, FileMode.Open, FileAccess.Read);
                    if (fs != null)
                    {
                        fs.Close();
                        fs = null;
                    }
                }
                catch (Exception einfo)
                {
                    if (fs != null)
                    {
                        fs.Close();
                        fs = null;
                    }
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Send file access check fail." + strFilePos + " [ObroLor.Net.XAdaptor.PC : XPCAdaptor.CPLogFileTransfer]" +
                        "\r\n" +
                        einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                    retSendRecv = eFileSendRecvResult.FileAccessError;
                }
                finally
                {
                    // The send runs in the finally of the access check, but only when that check
                    // left the result at None.
                    if (retSendRecv == eFileSendRecvResult.None)
                    {
                        try
                        {
                            // Reserves the fixed label before anything is queued, so a reply that
                            // arrives quickly has a label to land in.
                            if (bResultWait)
                                this.FlowStreamControl.STM.GetLabel(PacketFlowControl.TransferResultToken);
                            int filesize = File.ReadAllBytes(strFilePos).Length;
                            Byte[] ucSender = null;
                            // Files over 512000 bytes are split into RAW_SIZE chunks that
                            // share one timestamp and are queued in order. Smaller files go as a
                            // single FILE_TRANSFER packet.
                            if (filesize > 512000)
                            {
                                List<byte[]> lstByte = XCommons.ObjectToByteStreamList(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.RAW_SIZE, BASE_PROTOCOL.OPTION_CODE.NONE), strFilePos);
                                if (lstByte.Count() > 0)
                                {
                                    DateTime refTime = DateTime.Now;
                                    for (int d = 0; d < lstByte.Count(); d++)
                                    {
                                        // CommonErrCode from any insert aborts the send as
                                        // SendFailed.
                                        if (this.FlowStreamControl.InsertSendQueue(refTime, lstByte.ElementAt(d), null, false, true, true) == PacketFlowControl.CommonErrCode)
                                            throw new Exception();
                                    }
                                }
                            }
                            else
                            {
                                ucSender = XCommons.ObjectToByteStream(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.FILE_TRANSFER, BASE_PROTOCOL.OPTION_CODE.NONE), strFilePos, null, 0, 1);
                                if (this.FlowStreamControl.InsertSendQueue(DateTime.Now, ucSender, null, false) == PacketFlowControl.CommonErrCode)
                                    throw new Exception();
                            }
                            // Waits without a DataSet, so the TRANSFER_PACKET flags are copied
                            // into QueryResult.
                            if (bResultWait)
                                this.WaitThreadJoin(this.waitStreamParam, this.FlowStreamControl, PacketFlowControl.TransferResultToken, false);

                        }
                        catch (Exception einfo)
                        {
                            MessageOutput.ConsoleWrite(
                                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Send file read and queue control insert fail." + strFilePos + " [ObroLor.Net.XAdaptor.PC : XPCAdaptor.CPLogFileTransfer]" +
                                "\r\n" +
                                einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                            retSendRecv = eFileSendRecvResult.SendFailed;
                        }
                        finally { ; }
                    }
                }
            }
            finally
            {
                // The label is released while the lock is still held, whether the send succeeded
                // or threw.
                if (bResultWait)
                    this.FlowStreamControl.STM.ClearLabel(PacketFlowControl.TransferResultToken);

                if (bLockToken)
                    Monitor.Exit(objCommonWait);
            }
            // With waiting, a false receive flag gives OppoentRecvNG, and so does a timeout, since
            // both flags are then cleared. Received but not processed gives OppoentRecvOKProcNG,
            // and both true gives SendSuccess. Without waiting, a queued file counts as
            // SendSuccess.
            if (bResultWait && retSendRecv == eFileSendRecvResult.None)
            {
                if (!this.QueryResult.bFileRecvResult)
                    retSendRecv = eFileSendRecvResult.OppoentRecvNG;
                else
                {
                    if (!this.QueryResult.bFileProcessResult)
                        retSendRecv = eFileSendRecvResult.OppoentRecvOKProcNG;
                    else
                        retSendRecv = eFileSendRecvResult.SendSuccess;
                }
            }
            else
            {
                if (retSendRecv == eFileSendRecvResult.None)
                    retSendRecv = eFileSendRecvResult.SendSuccess;
            }
            return retSendRecv;
        }

        /// <summary>
        /// Same upload with a CP_PACKET naming the target station, test list and product, sent with
        /// the file data in the single packet or in the chunks. By default it does not wait for the
        /// result.
        /// </summary>
        public eFileSendRecvResult CPLogFileTransfer(string strFilePos, string targetStationName, int targetTestListNo, string targetProdNo_P, string targetProdNo_C, string targetTestType, string targetTestCode, string targetVersion, string targetProdCode, bool bResultWait = false)
        {
            if (!thisConnInfo.ConnectStreamState)
                return eFileSendRecvResult.StreamSocketNoConnect;
            if (!thisConnInfo.InitialInfoState)
                return eFileSendRecvResult.ConnectInitializeFail;
            if (LoadInfo.SIMPLE_LOOKUP_OPTION)
                return eFileSendRecvResult.ConnectInitializeFail;
            if (!this.ServerPortAccessInfo.bFileTransferUse)
                return eFileSendRecvResult.NoFileTransferPermission; // 통신 포트 권한 문제

            if (Monitor.IsEntered(objCommonWait))
                return eFileSendRecvResult.None;

            eFileSendRecvResult retSendRecv = eFileSendRecvResult.None;
            bool bLockToken = false;
            try
            {
                Monitor.Enter(objCommonWait, ref bLockToken);
                thisConnInfo.OnStreamTime();
                FileStream fileAccessCheckStream = null;
                try
                {
                    fileAccessCheckStream = new FileStream(strFilePos, FileMode.Open, FileAccess.Read);
                    if (fileAccessCheckStream != null)
                    {
                        fileAccessCheckStream.Close();
                        fileAccessCheckStream = null;
                    }
                }
                catch (Exception einfo)
                {
                    if (fileAccessCheckStream != null)
                    {
                        fileAccessCheckStream.Close();
                        fileAccessCheckStream = null;
                    }
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Send file access check fail." + strFilePos + " [ObroLor.Net.XAdaptor.PC : XPCAdaptor.CPLogFileTransfer]" +
                        "\r\n" +
                        einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                    retSendRecv = eFileSendRecvResult.FileAccessError;
                }
                finally
                {
                    if (retSendRecv == eFileSendRecvResult.None)
                    {
                        try
                        {
                            if (bResultWait)
                                FlowStreamControl.STM.GetLabel(PacketFlowControl.TransferResultToken);

                            CP_PACKET xCpPacket = new CP_PACKET();
                            int iSize = Marshal.SizeOf(xCpPacket);
                            byte[] ucPacketBuffer = new byte[iSize];
                            xCpPacket = (CP_PACKET)ObroLorNetSerialization.RawDeSerialize(ucPacketBuffer, xCpPacket.GetType(), 0);
                            xCpPacket.objStationName[0].Data = targetStationName;
                            xCpPacket.objProdNo_P[0].Data = targetProdNo_P;
                            xCpPacket.objProdNo_C[0].Data = targetProdNo_C;
                            xCpPacket.objTestType[0].Data = targetTestType;
                            xCpPacket.objTestCode[0].Data = targetTestCode;
                            xCpPacket.objVersion[0].Data = targetVersion;
                            xCpPacket.objProdCode[0].Data = targetProdCode;
                            xCpPacket.uiTestListNo = (uint)targetTestListNo;

                            int filesize = File.ReadAllBytes(strFilePos).Length;
                            Byte[] ucSender = null;
                            if (filesize > 512000)
                            {
                                List<byte[]> lstByte = XCommons.ObjectToByteStreamList(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.RAW_SIZE, BASE_PROTOCOL.OPTION_CODE.NONE), strFilePos, xCpPacket);
                                if (lstByte.Count() > 0)
                                {
                                    DateTime refTime = DateTime.Now;
                                    for (int d = 0; d < lstByte.Count(); d++)
                                    {
                                        if (FlowStreamControl.InsertSendQueue(refTime, lstByte.ElementAt(d), null, false, true, true) == PacketFlowControl.CommonErrCode)
                                            throw new Exception();
                                    }
                                }
                            }
                            else
                            {
                                ucSender = XCommons.ObjectToByteStream(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.FILE_TRANSFER, BASE_PROTOCOL.OPTION_CODE.NONE), strFilePos, xCpPacket, 0, 1);
                                if (FlowStreamControl.InsertSendQueue(DateTime.Now, ucSender, null, false) == PacketFlowControl.CommonErrCode)
                                    throw new Exception();
                            }
                            if (bResultWait)
                                this.WaitThreadJoin(this.waitStreamParam, this.FlowStreamControl, PacketFlowControl.TransferResultToken, false);

                        }
                        catch (Exception einfo)
                        {
                            MessageOutput.ConsoleWrite(
                                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Send file read and queue control insert fail." + strFilePos + " [ObroLor.Net.XAdaptor.PC : XPCAdaptor.CPLogFileTransfer]" +
                                "\r\n" +
                                einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                            retSendRecv = eFileSendRecvResult.SendFailed;
                        }
                        finally { ; }
                    }
                }
            }
            finally
            {
                if (bResultWait)
                    FlowStreamControl.STM.ClearLabel(PacketFlowControl.TransferResultToken);

                if (bLockToken)
                    Monitor.Exit(objCommonWait);
            }
            // A send that failed before the wait keeps its error (QueryResult then holds an older reply).
            if (bResultWait && retSendRecv == eFileSendRecvResult.None)
            {
                if (!QueryResult.bFileRecvResult)
                    retSendRecv = eFileSendRecvResult.OppoentRecvNG;
                else
                {
                    if (!QueryResult.bFileProcessResult)
                        retSendRecv = eFileSendRecvResult.OppoentRecvOKProcNG;
                    else
                        retSendRecv = eFileSendRecvResult.SendSuccess;
                }
            }
            else
            {
                if (retSendRecv == eFileSendRecvResult.None)
                    retSendRecv = eFileSendRecvResult.SendSuccess;
            }

            return retSendRecv;
        }

        /// <summary>
        /// Upload without a CP header, used for device-folder files. Unlike CPLogFileTransfer, it
        /// reads the file before reserving the label.
        /// </summary>
        public eFileSendRecvResult SendCustomFile(string strFilePos, bool bResultWait = false, ushort usPalletIndex = 0)
        {
            if (!thisConnInfo.ConnectStreamState)
                return eFileSendRecvResult.StreamSocketNoConnect;
            if (!thisConnInfo.InitialInfoState)
                return eFileSendRecvResult.ConnectInitializeFail;
            if (LoadInfo.SIMPLE_LOOKUP_OPTION)
                return eFileSendRecvResult.ConnectInitializeFail;
            if (!this.ServerPortAccessInfo.bFileTransferUse)
                return eFileSendRecvResult.NoFileTransferPermission; // 통신 포트 권한 문제


            if (Monitor.IsEntered(objCommonWait))
                return eFileSendRecvResult.None;

            eFileSendRecvResult retSendRecv = eFileSendRecvResult.None;
            bool bLockToken = false;
            try
            {
                Monitor.Enter(objCommonWait, ref bLockToken);
                thisConnInfo.OnStreamTime();
                FileStream fs = null;
                try
                {
                    fs = new FileStream(strFilePos, FileMode.Open, FileAccess.Read);
                    if (fs != null)
                    {
                        fs.Close();
                        fs = null;
                    }
                }
                catch (Exception)
                {
                    if (fs != null)
                    {
                        fs.Close();
                        fs = null;
                    }
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Send file access check fail." + strFilePos + " [ObroLor.Net.XAdaptor.PC : XPCAdaptor.SendCustomFile]", ConsoleColor.Yellow, LogMessageLevel.Error);
                    retSendRecv = eFileSendRecvResult.FileAccessError;
                }
                finally
                {
                    if (retSendRecv == eFileSendRecvResult.None)
                    {
                        try
                        {
                            int filesize = File.ReadAllBytes(strFilePos).Length;
                            Byte[] ucSender = null;
                            if (bResultWait)
                                this.FlowStreamControl.STM.GetLabel(PacketFlowControl.TransferResultToken);
                            if (filesize > 512000)
                            {
                                List<byte[]> lstByte = XCommons.ObjectToByteStreamList(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.RAW_SIZE, BASE_PROTOCOL.OPTION_CODE.NONE), strFilePos);
                                if (lstByte.Count() > 0)
                                {
                                    DateTime refTime = DateTime.Now;
                                    for (int d = 0; d < lstByte.Count(); d++)
                                    {
                                        if (this.FlowStreamControl.InsertSendQueue(refTime, lstByte.ElementAt(d), null, false, true, true) == PacketFlowControl.CommonErrCode)
                                            throw new Exception();
                                    }
                                }
                            }
                            else
                            {
                                ucSender = XCommons.ObjectToByteStream(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.FILE_TRANSFER, BASE_PROTOCOL.OPTION_CODE.NONE), strFilePos, null, 0, 1);
                                if (this.FlowStreamControl.InsertSendQueue(DateTime.Now, ucSender, null, false) == PacketFlowControl.CommonErrCode)
                                    throw new Exception();
                            }
                            if (bResultWait)
                                this.WaitThreadJoin(this.waitStreamParam, this.FlowStreamControl, PacketFlowControl.TransferResultToken, false);

                        }
                        catch (Exception einfo)
                        {
                            MessageOutput.ConsoleWrite(
                                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Send file read and queue control insert fail." + strFilePos + " [ObroLor.Net.XAdaptor.PC : XPCAdaptor.SendCustomFile]" +
                                "\r\n" +
                                einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                            retSendRecv = eFileSendRecvResult.SendFailed;
                        }
                        finally { ; }
                    }
                }
            }
            finally
            {
                if (bResultWait)
                    this.FlowStreamControl.STM.ClearLabel(PacketFlowControl.TransferResultToken);

                if (bLockToken)
                    Monitor.Exit(objCommonWait);
            }
            if (bResultWait && retSendRecv == eFileSendRecvResult.None)
            {
                if (!this.QueryResult.bFileRecvResult)
                    retSendRecv = eFileSendRecvResult.OppoentRecvNG;
                else
                {
                    if (!this.QueryResult.bFileProcessResult)
                        retSendRecv = eFileSendRecvResult.OppoentRecvOKProcNG;
                    else
                        retSendRecv = eFileSendRecvResult.SendSuccess;
                }
            }
            else
            {
                if (retSendRecv == eFileSendRecvResult.None)
                    retSendRecv = eFileSendRecvResult.SendSuccess;
            }
            return retSendRecv;
        }

        /// <summary>
        /// Sets the configuration path and reloads the settings; an empty path becomes
        /// Configure\ClientInformation.xml under the current directory. It does not reconnect: the
        /// loaded values are used by the next connect.
        /// </summary>
        public eSetConfigFileResult SetConfigureFile(string strFilePos)
        {
            if (strFilePos.Length <= 0)
                strFilePos = Directory.GetCurrentDirectory() + "\\Configure\\ClientInformation.xml";
            if (File.Exists(strFilePos))
            {
                this.strSetConfigFilePos = strFilePos;
                if (this.CheckConfigFileBuildEndPoint())
                {
                    return eSetConfigFileResult.SetConfigSuccess;
                }
                else
                    return eSetConfigFileResult.SetConfigFail;
            }
            else
                return eSetConfigFileResult.SetConfigFail;
        }

        /// <summary>
        /// COM form of SetConfigureFile without the default path: returns the path on success and
        /// empty text otherwise.
        /// </summary>
        [ComVisible(true)]
        public string ComSetConfigureFile(string strFilePos)
        {
            if (File.Exists(strFilePos))
            {
                this.strSetConfigFilePos = strFilePos;
                if (this.CheckConfigFileBuildEndPoint())
                {
                    return strFilePos;
                }
                else
                    return "";
            }
            else
                return "";
        }

        /// <summary>
        /// Connects both links; int.MaxValue means the configured port. Each link gets up to
        /// CONNECT_TIME_OUT in turn. The first link that fails ends the attempt with false, and
        /// links not yet waited for get no watch loop. The timer also calls this to move to
        /// redirected ports.
        /// </summary>
        [ComVisible(true)]
        public bool ComClientTryConnet(int nCommandPortNum = int.MaxValue, int nStreamPortNum = int.MaxValue)
        {
            bool bReToken = true;
            // Set to true here, so an earlier setup failure does not block this attempt; each Set
            // result is then ANDed into it.
            this.StateAdaptorConnect = true;
            try
            {
                ConnectCommandWaitEvent.Reset();
                ConnectStreamWaitEvent.Reset();
                this.StateAdaptorConnect &= this.ClientCommandSet(nCommandPortNum);
                this.StateAdaptorConnect &= this.ClientStreamSet(nStreamPortNum);

                // Clearing the triggers keeps the timer from raising connect alarms again for this
                // attempt.
                this.START_EVENT_TRIGGER[0] = false;
                this.START_EVENT_TRIGGER[1] = false;
                if (ConnectCommandWaitEvent.WaitOne(CONNECT_TIME_OUT))
                    this.SetCommandWatchTask();
                else
                {
                    bReToken = false;
                    throw new Exception("Can not connect Command Socket.");
                }
                if (ConnectStreamWaitEvent.WaitOne(CONNECT_TIME_OUT))
                    this.SetStreamWatchTask();
                else
                {
                    bReToken = false;
                    throw new Exception("Can not connect Stream Socket.");
                }
            }
            catch (Exception einfo)
            {
                bReToken = false;
                MessageOutput.ConsoleWrite(
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Client Connection Attempt Error." + " [ObroLor.Net.XAdaptor.PC - IComXPCAdaptor : XPCAdaptor.ComClientTryConnet]" +
                    "\\r\\n" +
                    einfo.Message, ConsoleColor.Red, LogMessageLevel.Error);
            }
            finally { ; }

            return bReToken;
        }

        /// <summary>
        /// Disconnects on request. Auto-connect is turned off first so the timer does not
        /// reconnect, and the loops stop before their sockets are disposed. The error handlers are
        /// then called directly, because the unhooked sockets raise no events, to reset state and
        /// raise the disconnect alarms.
        /// </summary>
        [ComVisible(true)]
        public bool ComClientTryDisconnect()
        {
            bool bReToken = true;

            try
            {
                this.StateClientAutoConnect = false;
                this.ClearCommonVar();
                this.ClearCommandWatchTask();
                this.ClearStreamWatchTask();
                this.ClearCommandClientInstance();
                this.ClearStreamClientInstance();

                this.ClientCommandErrorEvent(null, null);
                this.ClientStreamErrorEvent(null, null);
            }
            catch (Exception einfo)
            {
                bReToken = false;
                MessageOutput.ConsoleWrite(
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Client Disconnect Attempt Error." + " [ObroLor.Net.XAdaptor.PC - IComXPCAdaptor : XPCAdaptor.ComClientTryDisconnect]" +
                    "\\r\\n" +
                    einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
            }

            return bReToken;
        }

        /// <summary>
        /// Command ping for COM callers. It polls with ComWaitResult, which pumps Windows messages
        /// while waiting and needs no signal. On timeout the label is freed.
        /// </summary>
        [ComVisible(true)]
        public bool ComCheckConnectState()
        {
            if (Monitor.IsEntered(objCommonWait))
                return false;

            bool bReToken = false;
            bool bLockToken = false;
            try
            {
                Monitor.Enter(objCommonWait, ref bLockToken);
                if (!bLockToken)
                    throw new Exception("ComCheckConnectState - Monitor.TryEnter failed.");
                thisConnInfo.OnCommandTime();
                try
                {
                    PING_PACKET xSend = new PING_PACKET();
                    int iSize = Marshal.SizeOf(xSend);
                    byte[] ucPacketBuffer = new byte[iSize];
                    xSend = (PING_PACKET)ObroLorNetSerialization.RawDeSerialize(ucPacketBuffer, xSend.GetType(), 0);
                    xSend.objCheckMsg[0].Data = "Who?";
                    Byte[] ucSender = XCommons.SpecialObjectToByteStream(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.CONNECT_STATE, BASE_PROTOCOL.OPTION_CODE.NONE), xSend);
                    Byte ucGetLabel = this.FlowCommandControl.InsertSendQueue(DateTime.Now, ucSender, null, true);

                    XData tPackData = this.ComWaitResult(ucGetLabel);
                    if (tPackData == null)
                    {
                        this.FlowCommandControl.STM.ClearLabel(ucGetLabel);
                    }
                    else
                        bReToken = true;
                }
                catch (Exception einfo)
                {
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Command Socket ping check error." + " [ObroLor.Net.XAdaptor.PC - IComXPCAdaptor : XPCAdaptor.ComCheckConnectState]" +
                        "\\r\\n" +
                        einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                }
                finally { ; }
            }
            finally
            {
                if (bLockToken)
                    Monitor.Exit(objCommonWait);
            }
            return bReToken;
        }

        /// <summary>
        /// Waits for the ping's reply as SendStreamConnectState(true) does; false when none comes.
        /// </summary>
        [ComVisible(true)]
        public bool ComCheckConnectStreamState()
        {
            if (Monitor.IsEntered(objCommonWait))
                return false;

            bool bLockToken = false;
            bool bReToken = false;
            try
            {
                Monitor.Enter(objCommonWait, ref bLockToken);
                if (!bLockToken)
                    throw new Exception("ComCheckConnectStreamState - Monitor.TryEnter failed.");
                thisConnInfo.OnStreamTime();
                try
                {
                    PING_PACKET xSend = new PING_PACKET();
                    int iSize = Marshal.SizeOf(xSend);
                    byte[] ucPacketBuffer = new byte[iSize];
                    xSend = (PING_PACKET)ObroLorNetSerialization.RawDeSerialize(ucPacketBuffer, xSend.GetType(), 0);
                    xSend.objCheckMsg[0].Data = "Who?";
                    Byte[] ucSender = XCommons.SpecialObjectToByteStream(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.CONNECT_STATE, BASE_PROTOCOL.OPTION_CODE.NONE), xSend);
                    Byte iSendLabel = this.FlowStreamControl.InsertSendQueue(DateTime.Now, ucSender, null, true);
                    this.WaitThreadJoin(this.waitStreamParam, this.FlowStreamControl, iSendLabel, false);
                    if (this.QueryResult.bQueryResult)
                        bReToken = true;
                }
                catch (Exception einfo)
                {
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Stream Socket ping check error." + " [ObroLor.Net.XAdaptor.PC - IComXPCAdaptor: XPCAdaptor.ComCheckConnectStreamState]" +
                        "\\r\\n" +
                        einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                }
                finally { ; }
            }
            finally
            {
                if (bLockToken)
                    Monitor.Exit(objCommonWait);
            }
            return bReToken;
        }

        /// <summary>
        /// Builds the registered-query text and queues it as USER_QUERY with a reply label.
        /// ("MacAddress_Check", "001A2B3C4D5E") gives
        /// "UserQueryCall;MacAddress_Check;001A2B3C4D5E", and a call with no parameters, such as
        /// Check_Mac_Quantity, gives "UserQueryCall;Check_Mac_Quantity".
        /// </summary>
        private byte SendCallQuery(string strQueryCallID, params string[] strParameterValues)
        {
            QUERY_PACKET xQuery = new QUERY_PACKET();
            int iSize = Marshal.SizeOf(xQuery);
            byte[] ucPacketBuffer = new byte[iSize];
            xQuery = (QUERY_PACKET)ObroLorNetSerialization.RawDeSerialize(ucPacketBuffer, xQuery.GetType(), 0);

            string strQuery = string.Empty;
            strQuery = "UserQueryCall;";
            if (strParameterValues.Length != 0)
            {
                strQuery += strQueryCallID + ";";
                foreach (string p in strParameterValues)
                {
                    strQuery += p + ";";
                }
                // Drops the ';' left after the last parameter.
                strQuery = strQuery.Remove(strQuery.Length - 1, 1);
            }
            else
                strQuery += strQueryCallID;

            xQuery.objQueryText[0].Data = strQuery;
            ucPacketBuffer = XCommons.SpecialObjectToByteStream(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.USER_QUERY, BASE_PROTOCOL.OPTION_CODE.NONE), xQuery);
            return this.FlowCommandControl.InsertSendQueue(DateTime.Now, ucPacketBuffer, null, true);
        }

        /// <summary>
        /// Registered query for lookups. It works like WaitCallQuery but has no
        /// SIMPLE_LOOKUP_OPTION check, so it also runs in simple lookup mode. Returns the DataSet
        /// only for a positive reply, and null for failed preconditions, a nested call, a timeout
        /// or a negative reply.
        /// </summary>
        DataSet WaitCallQueryLookUp(string strQueryCallID, params string[] strParameterValues)
        {
            if (!this.thisConnInfo.ConnectCommandState)
                return null;
            if (!this.thisConnInfo.InitialInfoState)
                return null;
            if (Monitor.IsEntered(objCommonWait))
                return null;

            bool bLockToken = false;
            DataSet reDataSet = null;
            try
            {
                Monitor.Enter(objCommonWait, ref bLockToken);
                if (!bLockToken)
                    throw new Exception("WaitCallQuery - Monitor.TryEnter failed.");
                thisConnInfo.OnCommandTime();
                try
                {
                    Byte iSendLabel = this.SendCallQuery(strQueryCallID, strParameterValues);
                    this.WaitThreadJoin(this.waitCommandParam, this.FlowCommandControl, iSendLabel);
                    if (this.QueryResult.QueryDataSet != null)
                    {
                        if (this.QueryResult.bQueryResult)
                            reDataSet = this.QueryResult.QueryDataSet;
                        else
                            reDataSet = null;
                    }
                }
                catch (Exception einfo)
                {
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Registered query call error." + " [" + strQueryCallID + "][ObroLor.Net.XAdaptor.PC - IXPCAdaptor : XPCAdaptor.WaitCallQuery]" +
                        "\r\n" +
                        einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                }
                finally { ; }
            }
            finally
            {
                if (bLockToken)
                    Monitor.Exit(objCommonWait);
            }
            return reDataSet;
        }

        /// <summary>
        /// Registered query for the MAC and ID methods. It is refused in simple lookup mode and
        /// otherwise works like WaitCallQueryLookUp.
        /// </summary>
        DataSet WaitCallQuery(string strQueryCallID, params string[] strParameterValues)
        {
            if (!thisConnInfo.ConnectCommandState)
                return null;
            if (!thisConnInfo.InitialInfoState)
                return null;
            if (LoadInfo.SIMPLE_LOOKUP_OPTION)
                return null;
            if (Monitor.IsEntered(objCommonWait))
                return null;

            bool bLockToken = false;
            DataSet reDataSet = null;
            try
            {
                Monitor.Enter(objCommonWait, ref bLockToken);
                if (!bLockToken)
                    throw new Exception("WaitCallQuery - Monitor.TryEnter failed.");
                thisConnInfo.OnCommandTime();
                try
                {
                    Byte iSendLabel = this.SendCallQuery(strQueryCallID, strParameterValues);
                    this.WaitThreadJoin(this.waitCommandParam, this.FlowCommandControl, iSendLabel);
                    if (this.QueryResult.QueryDataSet != null)
                    {
                        if (this.QueryResult.bQueryResult)
                            reDataSet = this.QueryResult.QueryDataSet;
                        else
                            reDataSet = null;
                    }
                }
                catch (Exception einfo)
                {
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Registered query call error." + " [" + strQueryCallID + "][ObroLor.Net.XAdaptor.PC - IXPCAdaptor : XPCAdaptor.WaitCallQuery]" +
                        "\r\n" +
                        einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                }
                finally { ; }
            }
            finally
            {
                if (bLockToken)
                    Monitor.Exit(objCommonWait);
            }
            return reDataSet;
        }

        /// <summary>
        /// Free SQL text from the user program, sent as SYSTEM_QUERY. Processes other than PC need
        /// the bUserQuery permission. A space-separated word equal to INSERT, UPDATE or DELETE, in
        /// any case, shows an error box and returns null: "delete from t" is refused, while "select
        /// 'delete'" passes, since its word is 'DELETE' with the quotes.
        /// </summary>
        public DataSet WaitUserQuery(string strQuery)
        {
            if (!thisConnInfo.ConnectCommandState)
                return null;
            if (!thisConnInfo.InitialInfoState)
                return null;
            if (LoadInfo.SIMPLE_LOOKUP_OPTION)
                return null;

            if (ServerPortAccessInfo.ProcessType != PROCESS_TYPE.PC)
            {
                if (!ServerPortAccessInfo.bUserQuery)
                    return null;
            }

            string[] strSplit = strQuery.Split(new char[] { ' ' });
            string strCheck = string.Empty;
            foreach (string p in strSplit)
            {
                strCheck = p.ToUpper();
                if (strCheck.CompareTo("INSERT") == 0 || strCheck.CompareTo("UPDATE") == 0 || strCheck.CompareTo("DELETE") == 0)
                {
                    // MessageBox.Show is modal, so the calling thread waits until the box is
                    // closed.
                    MessageBox.Show("SQL control syntax other than SELECT syntax is not supported.", "XAdaptor", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }
            }
            strCheck = strQuery.ToUpper();

            if (Monitor.IsEntered(objCommonWait))
                return null;

            bool bLockToken = false;
            DataSet reDataSet = null;
            try
            {
                Monitor.Enter(objCommonWait, ref bLockToken);
                if (!bLockToken)
                    throw new Exception("WaitUserQuery - Monitor.TryEnter failed.");
                thisConnInfo.OnCommandTime();
                try
                {
                    QUERY_PACKET xQuery = new QUERY_PACKET();
                    int iSize = Marshal.SizeOf(xQuery);
                    byte[] ucPacketBuffer = new byte[iSize];
                    xQuery = (QUERY_PACKET)ObroLorNetSerialization.RawDeSerialize(ucPacketBuffer, xQuery.GetType(), 0);
                    xQuery.objQueryText[0].Data = strQuery;
                    ucPacketBuffer = XCommons.SpecialObjectToByteStream(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.SYSTEM_QUERY, BASE_PROTOCOL.OPTION_CODE.NONE), xQuery);
                    Byte iSendLabel = this.FlowCommandControl.InsertSendQueue(DateTime.Now, ucPacketBuffer, null, true);
                    this.WaitThreadJoin(this.waitCommandParam, this.FlowCommandControl, iSendLabel);
                    if (this.QueryResult.QueryDataSet != null)
                    {
                        if (this.QueryResult.bQueryResult)
                            reDataSet = this.QueryResult.QueryDataSet;
                        else
                            reDataSet = null;
                    }
                }
                catch (Exception einfo)
                {
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "User program query call error." + " [" + strQuery + "][ObroLor.Net.XAdaptor.PC - IXPCAdaptor : XPCAdaptor.WaitUserQuery]" +
                        "\r\n" +
                        einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                }
                finally { ; }
            }
            finally
            {
                if (bLockToken)
                    Monitor.Exit(objCommonWait);
            }
            return reDataSet;
        }
        /// <summary>
        /// Query for internal use, sent as SYSTEM_QUERY like WaitUserQuery but without the
        /// permission check or the word filter.
        /// </summary>
        public DataSet WaitSystemQuery(string strQuery)
        {
            if (!thisConnInfo.ConnectCommandState)
                return null;
            if (!thisConnInfo.InitialInfoState)
                return null;
            if (base.LoadInfo.SIMPLE_LOOKUP_OPTION)
                return null;

            if (Monitor.IsEntered(objCommonWait))
                return null;

            bool bLockToken = false;
            DataSet reDataSet = null;
            try
            {
                Monitor.Enter(objCommonWait, ref bLockToken);
                if (!bLockToken)
                    throw new Exception("WaitSystemQuery - Monitor.TryEnter failed.");
                thisConnInfo.OnCommandTime();
                try
                {
                    QUERY_PACKET xQuery = new QUERY_PACKET();
                    int iSize = Marshal.SizeOf(xQuery);
                    byte[] ucPacketBuffer = new byte[iSize];
                    xQuery = (QUERY_PACKET)ObroLorNetSerialization.RawDeSerialize(ucPacketBuffer, xQuery.GetType(), 0);
                    xQuery.objQueryText[0].Data = strQuery;
                    ucPacketBuffer = XCommons.SpecialObjectToByteStream(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.SYSTEM_QUERY, BASE_PROTOCOL.OPTION_CODE.NONE), xQuery);
                    Byte iSendLabel = this.FlowCommandControl.InsertSendQueue(DateTime.Now, ucPacketBuffer, null, true);
                    this.WaitThreadJoin(this.waitCommandParam, this.FlowCommandControl, iSendLabel);
                    if (this.QueryResult.QueryDataSet != null)
                    {
                        if (this.QueryResult.bQueryResult)
                            reDataSet = this.QueryResult.QueryDataSet;
                        else
                            reDataSet = null;
                    }
                }
                catch (Exception einfo)
                {
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Internal use program query failure." + " [" + strQuery + "][ObroLor.Net.XAdaptor.PC - IXPCAdaptor : XPCAdaptor.WaitSystemQuery]" +
                        "\r\n" +
                        einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                }
                finally { ; }
            }
            finally
            {
                if (bLockToken)
                    Monitor.Exit(objCommonWait);
            }
            return reDataSet;
        }

        /// <summary>
        /// The alarm overrides only forward to the base class implementation.
        /// </summary>
        protected override void OnCommandConnectAlarm(object sender, EventArgs e)
        {
            base.OnCommandConnectAlarm(sender, e);
        }

        protected override void OnStreamConnectAlarm(object sender, EventArgs e)
        {
            base.OnStreamConnectAlarm(sender, e);
        }

        protected override void OnConnectionInfoRecv(object sender, EventArgs e)
        {
            base.OnConnectionInfoRecv(sender, e);
        }

        protected override void OnCommandDisconnectAlarm(object sender, EventArgs e)
        {
            base.OnCommandDisconnectAlarm(sender, e);
        }

        protected override void OnStreamDisconnectAlarm(object sender, EventArgs e)
        {
            base.OnStreamDisconnectAlarm(sender, e);
        }

        protected override void OnLoginAlarm(object sender, EventArgs e)
        {
            base.OnLoginAlarm(sender, e);
        }

        protected override void OnQueryCall(object sender, ResultEventArgs e)
        {
            base.OnQueryCall(sender, e);
        }

        protected override void OnBeginQueryCall(object sender, ResultEventArgs e)
        {
            base.OnBeginQueryCall(sender, e);
        }

        /// <summary>
        /// Connect callback, also called directly by ClientCommandSet. The state is set before the
        /// wait event, so a thread woken by it sees ConnectCommandState true; the alarm comes last.
        /// </summary>
        private void ClientCommandConnectEvent(object sender, ScheduleEvent e)
        {
            this.swCommandConnectWatch.Restart();
            thisConnInfo.ConnectCommandState = true;
            ConnectCommandWaitEvent.Set();
            thisConnInfo.OnCommandTime();
            thisConnInfo.OnCommandCheckTime();
            this.StateClientSocketConnect = true;
            this.OnCommandConnectAlarm(null, null);
        }

        /// <summary>
        /// Error callback. It stops the command loop and restarts the retry window, so the next
        /// attempt comes at least RETRY_TIME later. It resets the wait event so a stale signal
        /// cannot end the next connect wait, and it clears connection, information and subscription
        /// state before the disconnect alarm.
        /// </summary>
        private void ClientCommandErrorEvent(object sender, ScheduleEvent e)
        {
            this.ClearCommandWatchTask();
            this.swCommandConnectWatch.Restart();
            thisConnInfo.ConnectCommandState = false;
            ConnectCommandWaitEvent.Reset();
            this.StateClientSocketConnect = false;
            this.StateClientGetInformation = false;
            this.SubscribeConnectInfo.Initialize();
            this.OnCommandDisconnectAlarm(null, null);
        }

        /// <summary>
        /// Stream counterpart of ClientCommandConnectEvent.
        /// </summary>
        private void ClientStreamConnectEvent(object sender, ScheduleEvent e)
        {
            this.swStreamConnectWatch.Restart();
            thisConnInfo.ConnectStreamState = true;
            ConnectStreamWaitEvent.Set();
            thisConnInfo.OnStreamTime();
            thisConnInfo.OnStreamCheckTime();
            this.StateClientStreamSocketConnect = true;
            this.OnStreamConnectAlarm(null, null);
        }

        /// <summary>
        /// Stream counterpart of ClientCommandErrorEvent. It leaves StateClientGetInformation
        /// alone, as that comes from the command link.
        /// </summary>
        private void ClientStreamErrorEvent(object sender, ScheduleEvent e)
        {
            this.ClearStreamWatchTask();
            this.swStreamConnectWatch.Restart();
            thisConnInfo.ConnectStreamState = false;
            ConnectStreamWaitEvent.Reset();
            this.StateClientStreamSocketConnect = false;
            this.SubscribeConnectInfo.Initialize();
            this.OnStreamDisconnectAlarm(null, null);
        }

        /// <summary>
        /// With bWaitResponse false the ping is only queued and the method returns false. Only a
        /// waited ping reports the link state.
        /// </summary>
        private bool SendCommandConnectState(bool bWaitResponse = false)
        {
            if (!this.thisConnInfo.ConnectCommandState)
                return false;
            if (Monitor.IsEntered(objCommonWait))
                return false;

            bool bLockToken = false;
            bool bReToken = false;
            try
            {
                Monitor.Enter(objCommonWait, ref bLockToken);
                if (!bLockToken)
                    throw new Exception("SendCommandConnectState - Monitor.TryEnter failed.");
                thisConnInfo.OnCommandTime();
                try
                {
                    PING_PACKET xPing = new PING_PACKET();
                    int iSize = Marshal.SizeOf(xPing);
                    byte[] ucPacketBuffer = new byte[iSize];
                    xPing = (PING_PACKET)ObroLorNetSerialization.RawDeSerialize(ucPacketBuffer, xPing.GetType(), 0);
                    xPing.objCheckMsg[0].Data = "Who?";
                    Byte[] ucSender = XCommons.SpecialObjectToByteStream(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.CONNECT_STATE, BASE_PROTOCOL.OPTION_CODE.NONE), xPing);
                    // A reply label is reserved only for a waited ping.
                    Byte iSendLabel = this.FlowCommandControl.InsertSendQueue(DateTime.Now, ucSender, null, bWaitResponse);
                    if (bWaitResponse)
                    {
                        // Waits without a DataSet; only the reply flag is used.
                        thisConnInfo.OnCommandCheckTime();
                        this.WaitThreadJoin(this.waitCommandParam, this.FlowCommandControl, iSendLabel, false);
                        if (this.QueryResult.bQueryResult)
                            bReToken = true;
                    }
                }
                catch (Exception einfo)
                {
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Command Socket ping check error." + " [ObroLor.Net.XAdaptor.PC : XPCAdaptor.SendCommandConnectState]" +
                        "\\r\\n" +
                        einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                }
                finally { ; }
            }
            finally
            {
                if (bLockToken)
                    Monitor.Exit(objCommonWait);
            }
            return bReToken;
        }

        /// <summary>
        /// Stream ping. The loop sends the unwaited kind after 60000 ms of silence. Holding
        /// objStreamWait for it keeps the loop from blocking behind a request that holds
        /// objCommonWait while it waits on this loop.
        /// </summary>
        private bool SendStreamConnectState(bool bWaitResponse = false)
        {
            if(!this.thisConnInfo.ConnectStreamState)
                return false;
            // A waited ping shares QueryResult with every blocking request; a queued one does not.
            object objWait = bWaitResponse ? objCommonWait : objStreamWait;
            if (Monitor.IsEntered(objWait))
                return false;

            bool bLockToken = false;
            bool bReToken = false;
            try
            {
                Monitor.Enter(objWait, ref bLockToken);
                if (!bLockToken)
                    throw new Exception("SendStreamConnectState - Monitor.TryEnter failed.");
                thisConnInfo.OnStreamTime();
                try
                {
                    PING_PACKET xPing = new PING_PACKET();
                    int iSize = Marshal.SizeOf(xPing);
                    byte[] ucPacketBuffer = new byte[iSize];
                    xPing = (PING_PACKET)ObroLorNetSerialization.RawDeSerialize(ucPacketBuffer, xPing.GetType(), 0);
                    xPing.objCheckMsg[0].Data = "Who?";
                    Byte[] ucSender = XCommons.SpecialObjectToByteStream(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.CONNECT_STATE, BASE_PROTOCOL.OPTION_CODE.NONE), xPing);
                    Byte iSendLabel = this.FlowStreamControl.InsertSendQueue(DateTime.Now, ucSender, null, bWaitResponse);
                    if (bWaitResponse)
                    {
                        thisConnInfo.OnStreamCheckTime();
                        this.WaitThreadJoin(this.waitStreamParam, this.FlowStreamControl, iSendLabel, false);
                        if (this.QueryResult.bQueryResult)
                            bReToken = true;
                    }
                }
                catch (Exception einfo)
                {
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Stream Socket ping check error." + " [ObroLor.Net.XAdaptor.PC : XPCAdaptor.SendStreamConnectState]" +
                        "\\r\\n" +
                        einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                }
                finally { ; }
            }
            finally
            {
                if (bLockToken)
                    Monitor.Exit(objWait);
            }
            return bReToken;
        }

        /// <summary>
        /// Handler for RecvWaitEvent, run on a thread-pool thread; its finally sets the signal
        /// whatever happens.
        /// </summary>
        private void RecvWaitEventCall(WaitParameter sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception einfo)
            {
                MessageOutput.ConsoleWrite(
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "RecvWaitEventCall failed." + " [ObroLor.Net.XAdaptor.PC.XPCAdaptor : XPCAdaptor.EventCall()]" +
                    "\\r\\n" +
                    einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
            }
            finally
            {
                sender.nSignaled = 1;
            }
        }

        private void RecvWaitEnd(IAsyncResult ar)
        {
        }

        /// <summary>
        /// Runs the label wait on a new thread and joins it, so the caller blocks for the whole
        /// wait. QueryResult is cleared first, then filled from the reply: its flag, its DataSet or
        /// transfer flags, and the three header strings. On timeout the label is freed for reuse.
        /// </summary>
        private void WaitThreadJoin(WaitParameter wp, PacketFlowControl getPF, Byte ucGetLabel, bool bUseDataSet = true)
        {
            wp.Init(getPF);
            Thread t = new Thread(() =>
            {
                QueryResult.Initialize();
                QueryResult.xData = wp.ThreadWaitResult(ucGetLabel);
                if (QueryResult.xData != null)
                {
                    // A reply with a negative flag is still stored; WaitCallQuery and the other
                    // query methods then return null.
                    QueryResult.bQueryResult = QueryResult.xData.bReplayResult;
                    if (bUseDataSet)
                        QueryResult.QueryDataSet = QueryResult.xData.objData as DataSet;
                    else
                    {
                        QueryResult.QueryDataSet = null;
                        // Only a TRANSFER_PACKET payload sets the file flags; other payloads leave
                        // them false.
                        if (QueryResult.xData.objData is TRANSFER_PACKET)
                        {
                            TRANSFER_PACKET TransferResult = (TRANSFER_PACKET)QueryResult.xData.objData;
                            Byte ucCheckLabel = QueryResult.xData.nLabel;
                            QueryResult.bFileRecvResult = TransferResult.bRecvResult;
                            QueryResult.bFileProcessResult = TransferResult.bProcessResult;
                        }
                    }

                    QueryResult.strVarParam1 = QueryResult.xData.HeaderPacket.objVarParam1[0].Data;
                    QueryResult.strVarParam2 = QueryResult.xData.HeaderPacket.objVarParam2[0].Data;
                    QueryResult.strVarParam3 = QueryResult.xData.HeaderPacket.objVarParam3[0].Data;
                }
                else
                    getPF.STM.ClearLabel(ucGetLabel);
            });
            t.Start();
            t.Join();
        }

        /// <summary>
        /// Task-based twin of WaitThreadJoin that awaits TaskWaitResult. It returns true when a
        /// reply was stored, and false after freeing the label on timeout.
        /// </summary>
        private async Task<bool> WaitTaskJoin(WaitParameter wp, PacketFlowControl getPF, Byte ucGetLabel, bool bUseDataSet = true)
        {
            wp.Init(getPF);
            QueryResult.Initialize();
            QueryResult.xData = await wp.TaskWaitResult(ucGetLabel);
            if (QueryResult.xData != null)
            {
                QueryResult.bQueryResult = QueryResult.xData.bReplayResult;
                if (bUseDataSet)
                    QueryResult.QueryDataSet = QueryResult.xData.objData as DataSet;
                else
                {
                    QueryResult.QueryDataSet = null;
                    if (QueryResult.xData.objData is TRANSFER_PACKET)
                    {
                        TRANSFER_PACKET TransferResult = (TRANSFER_PACKET)QueryResult.xData.objData;
                        Byte ucCheckLabel = QueryResult.xData.nLabel;
                        QueryResult.bFileRecvResult = TransferResult.bRecvResult;
                        QueryResult.bFileProcessResult = TransferResult.bProcessResult;
                    }
                }

                QueryResult.strVarParam1 = QueryResult.xData.HeaderPacket.objVarParam1[0].Data;
                QueryResult.strVarParam2 = QueryResult.xData.HeaderPacket.objVarParam2[0].Data;
                QueryResult.strVarParam3 = QueryResult.xData.HeaderPacket.objVarParam3[0].Data;
                return true;
            }
            getPF.STM.ClearLabel(ucGetLabel);
            return false;
        }

        /// <summary>
        /// Polls a command label for up to COMMAND_TIME_OUT without waiting for a signal, calling
        /// Application.DoEvents on each pass so a COM caller on the UI thread keeps handling
        /// messages. On timeout it returns the last CheckLabel result, which the caller treats as
        /// failure when null.
        /// </summary>
        private XData ComWaitResult(Byte nCheckLabel)
        {
            XData retXData = null;
            bool bResult = false;
            if (nCheckLabel < 0 || nCheckLabel >= this.FlowCommandControl.STM.GetLabelSize())
                return retXData;
            Stopwatch wt = new Stopwatch();
            wt.Start();
            while (wt.ElapsedMilliseconds <= COMMAND_TIME_OUT)
            {
                Application.DoEvents();
                retXData = this.FlowCommandControl.STM.CheckLabel(nCheckLabel, ref bResult);
                if (bResult)
                {
                    break;
                }
                Thread.Sleep(1);
            }
            return retXData;
        }

        /// <summary>
        /// Like CommandQueueCheck, but with no login timeout.
        /// </summary>
        private bool StreamQueueCheck()
        {
            if (ClientStreamSock == null)
                return false;
            if (ClientStreamSock != null)
            {
                if (ClientStreamSock.CONNECT == false)
                    return false;
            }
            if (FlowStreamControl == null)
                return false;

            return true;
        }
        /// <summary>
        /// Stream counterpart of QueryRecvCommandQueue. It also rebuilds chunked RAW_SIZE
        /// payloads.
        /// </summary>
        private bool QueryRecvStreamQueue()
        {
            bool bReVal = true;
            try
            {
                if (!this.StreamQueueCheck())
                    return false;

                // Set before any early return and cleared in the finally block.
                bTaskStreamWaitLock = true;

                // No result is taken while a receive packet is still in progress.
                XPacket xCurrentRecvPacket = FlowStreamControl.GetCurrentRecvProcessData();
                if (xCurrentRecvPacket != null)
                {
                    return false;
                }

                thisConnInfo.m_iSendStreamQueueSize = FlowStreamControl.GetSendQueueSize();
                thisConnInfo.m_iRecvStreamQueueSize = FlowStreamControl.GetRecvQueueSize();
                if (thisConnInfo.m_iSendStreamQueueSize + 1 == int.MaxValue)
                    thisConnInfo.m_iSendStreamQueueSize = 0;
                if (thisConnInfo.m_iRecvStreamQueueSize + 1 == int.MaxValue)
                    thisConnInfo.m_iRecvStreamQueueSize = 0;

                XData xReceiveData = FlowStreamControl.GetResultPacketData();
                if (xReceiveData == null)
                    return false;

                BASE_PROTOCOL bpRecv = xReceiveData.BaseProtocol;
                HEADER_PACKET xRecvHeader = xReceiveData.HeaderPacket;
                object tRecvPacket = xReceiveData.objData;

                // Any handled frame restarts the stream keep-alive clock.
                thisConnInfo.OnStreamCheckTime();

                switch (bpRecv.GET_CURRENT_PROTOCOL)
                {
                    // Unlike the command loop, the stream loop wakes its waiter only for
                    // CONNECT_STATE, SYNC_TIME_SERVER, TRANSFER_RESULT and a completed test list.
                    case BASE_PROTOCOL.PROTOCOL_CODE.CONNECT_STATE:
                        {
                            PING_PACKET pkPING = (PING_PACKET)tRecvPacket;
                            strCheckStreamMsg = pkPING.objCheckMsg[0].Data;
                            RecvWaitEvent?.BeginInvoke(this.waitStreamParam, null, RecvWaitEnd, null);
                        }
                        break;
                    case BASE_PROTOCOL.PROTOCOL_CODE.SYNC_TIME_SERVER:
                        {
                            TIME_PACKET pkTIME = (TIME_PACKET)tRecvPacket;
                            string strGetTime = pkTIME.objMsg[0].Data;
                            RecvWaitEvent?.BeginInvoke(this.waitStreamParam, null, RecvWaitEnd, null);
                        }
                        break;
                    // Server message text, exposed through GetMiddlewareMessage; no waiter is
                    // woken.
                    case BASE_PROTOCOL.PROTOCOL_CODE.MIDDLEWARE_MESSAGE:
                        {
                            MESSAGE_PACKET pkMESSAGE = (MESSAGE_PACKET)tRecvPacket;
                            this.GetMiddlewareMessage = pkMESSAGE.objMessage[0].Data;
                        }
                        break;
                    case BASE_PROTOCOL.PROTOCOL_CODE.FILE_TRANSFER:
                        {
                            byte[] ucOtherBuffer = tRecvPacket as byte[];
                        }
                        break;
                    case BASE_PROTOCOL.PROTOCOL_CODE.TRANSFER_RESULT:
                        {
                            RecvWaitEvent?.BeginInvoke(this.waitStreamParam, null, RecvWaitEnd, null);
                        }
                        break;
                    case BASE_PROTOCOL.PROTOCOL_CODE.RAW_SIZE:
                        {
                            // uiSourDataNum is the 1-based chunk index and uiDestDataNum the
                            // total. A chunk that is not the next expected one discards the
                            // partial file and replies RAW_END(false).
                            if (xRecvHeader.uiSourDataNum > 1)
                            {
                                // Checked only while a transfer is under way. A chunk other than
                                // position + 1, or an unrecorded total, resets the state: after
                                // chunk 3 of 5, chunk 5 gives 3 + 1 != 5.
                                if (thisConnInfo.nFileRecvPos > 0)
                                {
                                    if ((thisConnInfo.nFileRecvPos + 1 != xRecvHeader.uiSourDataNum) || thisConnInfo.nFileRecvEndPos == 0)
                                    {
                                        thisConnInfo.nFileRecvPos = 0;
                                        thisConnInfo.nFileRecvEndPos = 0;
                                        this.FlowStreamControl.InsertSendQueue(DateTime.Now, XCommons.SetSimpleResponsPacket(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.RAW_END, BASE_PROTOCOL.OPTION_CODE.NONE), false), null, false, false, false);
                                        break;
                                    }
                                }
                            }
                            // Chunk 1 starts a new list and records the total, the file name and
                            // the extension, even if an older transfer was incomplete.
                            if (xRecvHeader.uiSourDataNum == 1) //최초
                            {
                                thisConnInfo.lstRecvFileBytes = new List<Tuple<int, byte[]>>();
                                thisConnInfo.lstRecvFileBytes.Clear();
                                thisConnInfo.lstRecvFileBytes.Add(new Tuple<int, byte[]>((int)xRecvHeader.uiSourDataNum, tRecvPacket as byte[]));
                                thisConnInfo.nFileRecvPos = (int)xRecvHeader.uiSourDataNum;
                                thisConnInfo.nFileRecvEndPos = (int)xRecvHeader.uiDestDataNum;
                                thisConnInfo.strRecvFileName = xRecvHeader.objOptionName[0].Data;
                                thisConnInfo.strRecvExtension = xRecvHeader.objOptionExtension[0].Data;
                            }
                            else
                            {
                                thisConnInfo.lstRecvFileBytes.Add(new Tuple<int, byte[]>((int)xRecvHeader.uiSourDataNum, tRecvPacket as byte[]));
                                thisConnInfo.nFileRecvPos++;
                            }

                            // The transfer is complete when the position reaches the total: with
                            // total 3, chunks 1, 2 and 3 bring it to 3. A one-chunk transfer
                            // completes on chunk 1.
                            if (thisConnInfo.nFileRecvPos >= thisConnInfo.nFileRecvEndPos)
                            {
                                // Sizes are summed first so the buffer is allocated once. Chunks
                                // are copied in arrival order, which the sequence check makes
                                // equal to chunk order.
                                int nSumSize = 0;
                                foreach (var d in thisConnInfo.lstRecvFileBytes)
                                    nSumSize += d.Item2.Count();

                                byte[] reBuf = new byte[nSumSize];
                                int nSetSize = 0;

                                foreach (var d in thisConnInfo.lstRecvFileBytes)
                                {
                                    Array.Copy(d.Item2, 0, reBuf, nSetSize, d.Item2.Count());
                                    nSetSize += d.Item2.Count();
                                }
                                // Pallet index 65535 marks a test list, which is decoded and
                                // stored. The reply is placed under its label only when that label
                                // was reserved, and the stream waiter is then woken.
                                if (xRecvHeader.usPalletIndex == 65535)
                                {
                                    QueryTestListProcess(reBuf);
                                    if (FlowStreamControl.STM.GetLabel(xReceiveData.nLabel) == xReceiveData.nLabel)
                                    {
                                        FlowStreamControl.STM.SetLabel(xReceiveData.nLabel, xReceiveData);
                                        RecvWaitEvent?.BeginInvoke(this.waitStreamParam, null, RecvWaitEnd, null);
                                    }
                                }
                                // Whatever the pallet index, the state is reset and RAW_END(true)
                                // acknowledges the whole transfer.
                                thisConnInfo.nFileRecvPos = 0;
                                thisConnInfo.nFileRecvEndPos = 0;
                                this.FlowStreamControl.InsertSendQueue(DateTime.Now, XCommons.SetSimpleResponsPacket(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.RAW_END, BASE_PROTOCOL.OPTION_CODE.NONE), true), null, false, false, false);
                            }
                        }
                        break;
                }
                // Records the stream processing time from thisConnInfo's stopwatch.
                thisConnInfo.lStreamTime = thisConnInfo.stStreamProcessTime.ElapsedMilliseconds;
            }
            catch (Exception einfo)
            {
                MessageOutput.ConsoleWrite(
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + " General Queue Process <Stream> failed." + "[ObroLor.Net.XAdaptor.PC.XPCAdaptor : PCAdaptor.QueryRecvStreamQueue]" +
                    "\\r\\n" +
                    einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                bReVal = false;
            }
            finally
            {
                bTaskStreamWaitLock = false;
            }
            return bReVal;
        }

        /// <summary>
        /// Stream watch loop. It waits until the command link reports server information and starts
        /// the scan clocks. Then every 10 ms it sends keep-alives, handles one queued result and
        /// runs any folder scans that are due.
        /// </summary>
        private async void WatchRecvStreamQueue()
        {
            await Task.Delay(500);

            // Polls every 10 ms with no time limit, so the loop runs no pass until information has
            // come over the command link.
            while (!StateClientGetInformation)
                await Task.Delay(10);

            thisConnInfo.OnStreamTime();
            thisConnInfo.OnStreamCheckTime();
            if (base.LoadInfo.SCAN_LOG_FOLDER)
            {
                this.stLogFileScanTime = new Stopwatch();
                this.stLogFileScanTime.Start();
            }
            if (base.LoadInfo.SCAN_DEVICE_FOLDER)
            {
                this.stDeviceFileScanTime = new Stopwatch();
                this.stDeviceFileScanTime.Start();
            }
            while (!m_bTaskStreamBlock)
            {
                try
                {
                    StreamCT.ThrowIfCancellationRequested();
                }
                catch (OperationCanceledException CancelEx)
                {
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + " Work Canceled." + " [ObroLor.Net.XAdaptor.PC.XPCAdaptor : RecvProcessTask.WatchRecvStreamQueue]" +
                        "\\r\\n" +
                        CancelEx.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                    break;
                }
                try
                {
                    if (this.StateClientStreamSocketConnect)
                    {
                        // Sends a keep-alive CONNECT_STATE without waiting when nothing has arrived on the
                        // stream link for 60000 ms.
                        if (thisConnInfo.stStreamCheckTime.ElapsedMilliseconds >= 60000)
                        {
                            thisConnInfo.OnStreamCheckTime();
                            // Unwaited and under objStreamWait, so the loop is not held up by a
                            // blocking request.
                            this.SendStreamConnectState(false);
                        }
                        if (!bTaskStreamWaitLock)
                        {
                            this.QueryRecvStreamQueue();
                        }
                        if (base.LoadInfo.SCAN_DEVICE_FOLDER)
                        {
                            if (this.stDeviceFileScanTime.ElapsedMilliseconds >= DEVICE_SCAN_TIME)
                            {
                                // This scan can be awaited because device files are sent without
                                // waiting for TRANSFER_RESULT.
                                await this.WatchDeviceFolderScan();
                                this.stDeviceFileScanTime.Restart();
                            }
                        }
                        if (base.LoadInfo.SCAN_LOG_FOLDER)
                        {
                            if (this.stLogFileScanTime.ElapsedMilliseconds >= FILE_SCAN_TIME)
                            {
                                // Not awaited: its transfer waits for TRANSFER_RESULT, which only this
                                // loop's QueryRecvStreamQueue hands on. The clock stands still until
                                // the scan ends, so scans do not overlap.
                                this.stLogFileScanTime.Reset();
                                this.WatchLogFolderScan().ContinueWith(t => this.stLogFileScanTime.Restart());
                            }
                        }
                    }
                }
                catch (Exception einfo)
                {
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "General Queue Process failed." + "[ObroLor.Net.XAdaptor.PC.XPCAdaptor : RecvProcessTask.WatchRecvStreamQueue]" +
                        "\\r\\n" +
                        einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                }
                await Task.Delay(10);
            }
        }

        /// <summary>
        /// Opens the file for reading twice, 100 ms apart, and returns false on the first failure.
        /// A file held open for writing at either moment fails.
        /// </summary>
        private async Task<bool> CheckFileAccess(string strFilePos)
        {
            bool bAccessResult = true;
            FileStream fs = null;
            try
            {
                for (int d = 0; d < 2; d++)
                {
                    fs = new FileStream(strFilePos, FileMode.Open, FileAccess.Read);
                    if (fs != null)
                    {
                        fs.Close();
                        fs = null;
                    }
                    await Task.Delay(100);
                }

            }
            catch (Exception einfo)
            {
                if (fs != null)
                {
                    fs.Close();
                }
                bAccessResult = false;
                MessageOutput.ConsoleWrite(
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Send file access check fail." + strFilePos + " [ObroLor.Net.XAdaptor.PC : XPCAdaptor.WatchLogFolderScan]" +
                    "\r\n" +
                    einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
            }
            return bAccessResult;
        }

        /// <summary>
        /// Sends at most one file per call, from the top of strSetPath only, matching
        /// *.fileExtension. It stops when the first file cannot be opened or a chunked transfer is
        /// still queued. A sent file is moved into strCreateName, replacing a file of the same
        /// name. Any exception is swallowed, and 0 is returned.
        /// </summary>
        private async Task<int> DirFileSearch(string strCreateName, string strSetPath, string fileExtension, bool bCpLogFileSend)
        {
            try
            {
                string[] dirs = Directory.GetDirectories(strSetPath);
                string[] files = Directory.GetFiles(strSetPath, "*." + fileExtension);
                if (files.Length != 0)
                {
                    foreach (var f in files)
                    {
                        if (!await this.CheckFileAccess(f))
                        {
                            break;
                        }

                        if (this.FlowStreamControl.getRawQueueCnt() > 0)
                        {
                            break;
                        }

                        if (bCpLogFileSend)
                        {
                            // Waits for TRANSFER_RESULT. Only SendSuccess moves the file, so a
                            // rejected or unanswered file is tried again on a later scan.
                            if (this.CPLogFileTransfer(f, true, 0) == eFileSendRecvResult.SendSuccess)
                            {
                                Random randNumber = new Random();
                                string getFileName = Path.GetFileName(f);

                                if (File.Exists(strCreateName + getFileName))
                                {
                                    File.Delete(strCreateName + getFileName);
                                    File.Move(f, strCreateName + getFileName);
                                }
                                else
                                    File.Move(f, strCreateName + getFileName);
                            }
                        }
                        else
                        {
                            // Not waited: a queued file counts as sent and is moved at once.
                            if (this.SendCustomFile(f, false, 0) == eFileSendRecvResult.SendSuccess)
                            {
                                Random randNumber = new Random();
                                string getFileName = Path.GetFileName(f);

                                if (File.Exists(strCreateName + getFileName))
                                {
                                    File.Delete(strCreateName + getFileName);
                                    File.Move(f, strCreateName + getFileName);
                                }
                                else
                                    File.Move(f, strCreateName + getFileName);
                            }
                        }
                        break;
                    }
                }

            }
            catch (Exception einfo) { }

            await Task.Delay(1);

            return 0;
        }

        /// <summary>
        /// Builds the backup folder &lt;scan folder&gt;\Backup
        /// Folder\LogFileSave_PortNN_&lt;process name&gt;\ with year, month and day folders under
        /// it. NN is usNum + 1 in two digits, so usNum 0 gives 01. It then sends one *.CpLog file.
        /// </summary>
        private async Task<int> WatchLogFolderScan()
        {
            // In the format, each escaped backslash becomes a literal folder separator between the
            // year, month and day parts.
            string strMakeDate = DateTime.Now.ToString("yyyy\\\\MM\\\\dd\\\\");
            string strCreateName = base.LoadInfo.SCAN_LOG_FOLDER_POS + "\\Backup Folder\\";
            strCreateName = strCreateName + "LogFileSave_Port" + (this.ServerPortAccessInfo.usNum + 1).ToString("D2") + "_" + this.ServerPortAccessInfo.objProcessName[0].Data + "\\";
            strCreateName += strMakeDate;
            if (!Directory.Exists(strCreateName))
                Directory.CreateDirectory(strCreateName);

            await DirFileSearch(strCreateName, base.LoadInfo.SCAN_LOG_FOLDER_POS, "CpLog", true);

            return 0;
        }

        /// <summary>
        /// Device-folder twin of WatchLogFolderScan: it uses a DeviceFileSave_PortNN backup folder,
        /// takes any file extension and sends with SendCustomFile.
        /// </summary>
        private async Task<int> WatchDeviceFolderScan()
        {
            string strMakeDate = DateTime.Now.ToString("yyyy\\\\MM\\\\dd\\\\");
            string strCreateName = base.LoadInfo.SCAN_DEVICE_FOLDER_POS + "\\Backup Folder\\";
            strCreateName = strCreateName + "DeviceFileSave_Port" + (this.ServerPortAccessInfo.usNum + 1).ToString("D2") + "_" + this.ServerPortAccessInfo.objProcessName[0].Data + "\\";
            strCreateName += strMakeDate;
            if (!Directory.Exists(strCreateName))
                Directory.CreateDirectory(strCreateName);

            await DirFileSearch(strCreateName, base.LoadInfo.SCAN_DEVICE_FOLDER_POS, "*", false);

            return 0;
        }

        /// <summary>
        /// Turns the first table of a DataSet into text: "000@" and the column names, then one
        /// "nnn@" entry per row with trimmed values, each entry ending in ';'. Columns A and B with
        /// rows (1, x) and (2, y) give "000@A,B;001@1,x;002@2,y;". Null, no table, no rows or an
        /// exception give empty text.
        /// </summary>
        private string MakeDataSetToText(DataSet ds)
        {
            string retStr = string.Empty;
            string strProtocol = "000@";
            string[] recvList = null;
            try
            {
                if (ds != null)
                {
                    foreach (DataTable tbl in ds.Tables) // Table은 1개만 가지고 있을 것으로 보임.
                    {
                        recvList = new string[tbl.Rows.Count];
                        foreach (DataColumn col in tbl.Columns)
                            strProtocol += col.ColumnName + ",";
                        strProtocol = strProtocol.Remove(strProtocol.Length - 1, 1);
                        strProtocol += ";";
                        retStr = strProtocol;
                        int cnt = 0;
                        foreach (DataRow row in tbl.Rows)
                        {
                            string[] strRows = new string[row.ItemArray.Count()];
                            for (int d = 0; d < row.ItemArray.Count(); d++)
                                strRows[d] = row.ItemArray[d].ToString().Trim();
                            recvList[cnt] = string.Join(",", strRows);
                            recvList[cnt] = recvList[cnt].Trim();
                            retStr = retStr + (cnt + 1).ToString("D3") + "@" + recvList[cnt] + ";";
                            cnt++;
                        }
                        break;
                    }
                }
                if (recvList == null) retStr = "";
                else if (recvList.Count() <= 0) retStr = "";
            }
            catch (Exception einfo)
            {
                retStr = "";
                MessageOutput.ConsoleWrite(
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Dataset to text process fail." + " [ObroLor.Net.XAdaptor.PC : XPCAdaptor.MakeDataSetToText]" +
                    "\\r\\n" +
                    einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
            }

            return retStr;
        }

        /// <summary>
        /// Decodes the compressed test-list bytes into a DataSet, stores it in mgrPRODTestList and
        /// hides the TestListData column from XML output. OnBeginQueryCall is raised with the set
        /// and whether it has rows; an exception skips the event and returns false.
        /// </summary>
        private bool QueryTestListProcess(Byte[] ucGetDatas)
        {
            bool reBool = false;
            try
            {
                DataSet getDataSet = null;
                try
                {
                    getDataSet = XDataArchive.DecompressByteToDataset(ucGetDatas); // Handled.
                    (this.mgrPRODTestList as TProdTestListInfo).SetTestListDataSet(getDataSet);

                    if (this.mgrPRODTestList.getTestListDataSet().isHasRow())
                    {
                        if (this.mgrPRODTestList.getTestListDataSet().Tables[0].Columns.Contains("TestListData"))
                        {
                            int p = this.mgrPRODTestList.getTestListDataSet().Tables[0].Columns.IndexOf("TestListData");
                            this.mgrPRODTestList.getTestListDataSet().Tables[0].Columns[p].ColumnMapping = MappingType.Hidden;
                        }
                        if (this.mgrPRODTestList.getTestListDataSet().Tables[0].Columns.Contains("FileName"))
                        {
                            int fileNm = this.mgrPRODTestList.getTestListDataSet().Tables[0].Columns.IndexOf("FileName");
                        }
                        reBool = true;
                    }
                    this.OnBeginQueryCall(this.mgrPRODTestList.getTestListDataSet(), new ResultEventArgs(reBool));
                }
                catch { reBool = false; }
                finally { ; }
            }
            finally
            {
                ;
            }
            return reBool;
        }

        /// <summary>
        /// Finalizer path: disposes only the sockets and flow controls, not the timer or the watch
        /// loops.
        /// </summary>
        ~XAdaptorPC()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Public dispose, which also stops the reconnect timer and both watch loops.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Watch tasks and the reconnect timer are cleared only from Dispose(), not from the
        /// finalizer.
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {
            // Removes the handler added in Initialize; from then on, raising RecvWaitEvent wakes
            // no waiter.
            this.RecvWaitEvent -= new RecvWaitEventHandler(RecvWaitEventCall);
            if (bDisposing)
            {
                this.reConnectTimer.Stop();
                this.reConnectTimer.Dispose();
                this.ClearCommandWatchTask();
                this.ClearStreamWatchTask();
            }
            this.ClearCommandClientInstance();
            this.ClearStreamClientInstance();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Reconnect attempt run by the timer's task. Its only await is on the last line, so the
        /// task stays incomplete through the blocking WaitOne and the timer starts no second
        /// attempt meanwhile. A failed socket setup clears StateAdaptorConnect, which stops further
        /// timer retries.
        /// </summary>
        private async void ClientCommandConnect()
        {
            // A new connection gets a new NG code manager, which GetNgCodeMgr builds again.
            this.ngCodeMgr = null;
            ConnectCommandWaitEvent.Reset();
            this.StateAdaptorConnect &= this.ClientCommandSet();
            if (ConnectCommandWaitEvent.WaitOne(CONNECT_TIME_OUT))
                this.SetCommandWatchTask();
            else
                MessageOutput.ConsoleWrite(
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "ObroLor.Net.XAdaptor.PC Command Connect Error." + "[ObroLor.Net.PCAdaptor : XPCAdaptor.XPCAdaptor]", ConsoleColor.Red, LogMessageLevel.Error);

            await Task.Delay(1);
        }

        /// <summary>
        /// Stream twin of ClientCommandConnect.
        /// </summary>
        private async void ClientStreamConnect()
        {
            ConnectStreamWaitEvent.Reset();
            this.StateAdaptorConnect &= this.ClientStreamSet();
            if (ConnectStreamWaitEvent.WaitOne(CONNECT_TIME_OUT))
                this.SetStreamWatchTask();
            else
                MessageOutput.ConsoleWrite(
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "ObroLor.Net.XAdaptor.PC Stream Connect Error." + "[ObroLor.Net.PCAdaptor : XPCAdaptor.XPCAdaptor]", ConsoleColor.Red, LogMessageLevel.Error);

            await Task.Delay(1);
        }

        /// <summary>
        /// Disposes the flow control before the socket it wraps, and unhooks the handlers before
        /// the socket is disposed, so teardown raises no callbacks here. Parts that are already
        /// null are skipped.
        /// </summary>
        private void ClearCommandClientInstance()
        {
            if (this.FlowCommandControl != null)
            {
                this.FlowCommandControl.Dispose();
                this.FlowCommandControl = null;
            }

            if (this.ClientCommandSock != null)
            {
                this.ClientCommandSock.Comm_Connect_Event -= new SocketCallEvent(this.ClientCommandConnectEvent);
                this.ClientCommandSock.Socket_Error_Event -= new SocketCallEvent(this.ClientCommandErrorEvent);
                this.ClientCommandSock.Comm_Send_Event -= new SendRecvCallEvent(this.SendCommandEvent);
                this.ClientCommandSock.Comm_Recv_Event -= new SendRecvCallEvent(this.RecvCommandEvent);
                this.ClientCommandSock.Dispose();
                this.ClientCommandSock = null;
            }
        }

        private void ClearStreamClientInstance()
        {
            if (this.FlowStreamControl != null)
            {
                this.FlowStreamControl.Dispose();
                this.FlowStreamControl = null;
            }
            if (this.ClientStreamSock != null)
            {
                this.ClientStreamSock.Comm_Connect_Event -= new SocketCallEvent(this.ClientStreamConnectEvent);
                this.ClientStreamSock.Socket_Error_Event -= new SocketCallEvent(this.ClientStreamErrorEvent);
                this.ClientStreamSock.Comm_Send_Event -= new SendRecvCallEvent(this.SendStreamEvent);
                this.ClientStreamSock.Comm_Recv_Event -= new SendRecvCallEvent(this.RecvStreamEvent);
                this.ClientStreamSock.Dispose();
                this.ClientStreamSock = null;
            }

        }

        /// <summary>
        /// Loopback when LOOP_BACK is set; otherwise REF_CONNECT_IP when it is non-empty, else the
        /// configured CONNECT_IP. A malformed address throws from IPAddress.Parse, and the Set
        /// methods catch it.
        /// </summary>
        private IPAddress GetConnectIPAddress()
        {
            IPAddress sendIP = null;

            if (LoadInfo.LOOP_BACK)
                sendIP = IPAddress.Loopback;
            else
            {
                if (REF_CONNECT_IP.Length > 0)
                    sendIP = IPAddress.Parse(REF_CONNECT_IP);
                else
                    sendIP = IPAddress.Parse(LoadInfo.CONNECT_IP);
            }

            return sendIP;
        }

        /// <summary>
        /// Builds a new command socket with its handlers and flow control; int.MaxValue selects the
        /// configured port. When the constructor gave endpoints, they are kept and the port
        /// argument has no effect.
        /// </summary>
        private bool ClientCommandSet(int nSetPortNumber = int.MaxValue)
        {
            // Set true before connecting, so the login timeout in CommandQueueCheck cannot fire
            // before a login reply arrives.
            this.thisConnInfo.bHostLoginState = true;
            bool bReToken = true;
            int nGetPortNumber = int.MaxValue;
            if (nSetPortNumber == int.MaxValue)
                nGetPortNumber = LoadInfo.COMMAND_PORT;
            else
                nGetPortNumber = nSetPortNumber;
            try
            {
                if (!ClientReadyEndPoint)
                {
                    if (LoadInfo.LOOP_BACK)
                        ClientCommandEP = new IPEndPoint(GetConnectIPAddress(), nGetPortNumber);
                    else
                        ClientCommandEP = new IPEndPoint(GetConnectIPAddress(), nGetPortNumber);
                }
                // The old socket is torn down first, so its events stop before the new one starts.
                ClearCommandClientInstance();
                this.ClientCommandSock = new AsyncClientSocket(this.ClientCommandEP);
                this.ClientCommandSock.Comm_Connect_Event += new SocketCallEvent(this.ClientCommandConnectEvent);
                this.ClientCommandSock.Socket_Error_Event += new SocketCallEvent(this.ClientCommandErrorEvent);
                this.ClientCommandSock.Comm_Send_Event += new SendRecvCallEvent(this.SendCommandEvent);
                this.ClientCommandSock.Comm_Recv_Event += new SendRecvCallEvent(this.RecvCommandEvent);
                this.FlowCommandControl = new PacketFlowControl(FlowControlType.Commnad, this.ClientCommandSock);
                // The socket connects from its constructor, so on a fast link the connect can come
                // before the handler above is hooked and raise no event: take it up here.
                if (this.ClientCommandSock.CONNECT && !thisConnInfo.ConnectCommandState)
                    this.ClientCommandConnectEvent(null, null);
            }
            catch (Exception einfo)
            {
                bReToken = false;
                MessageOutput.ConsoleWrite(
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Client Command connect set failed." + "[ObroLor.Net.XAdaptor.PC.XPCAdaptor : XPCAdaptor.ClientCommandSet()]" +
                    "\\r\\n" +
                    einfo.Message, ConsoleColor.Red, LogMessageLevel.Error);
            }

            return bReToken;
        }

        /// <summary>
        /// Stream counterpart of ClientCommandSet; it does not touch the login state.
        /// </summary>
        private bool ClientStreamSet(int nSetPortNumber = int.MaxValue)
        {
            bool bReToken = true;
            int nGetPortNumber = int.MaxValue;
            if (nSetPortNumber == int.MaxValue)
                nGetPortNumber = LoadInfo.STREAM_PORT;
            else
                nGetPortNumber = nSetPortNumber;
            try
            {
                if (!ClientReadyEndPoint)
                {
                    if (LoadInfo.LOOP_BACK)
                        ClientStreamEP = new IPEndPoint(GetConnectIPAddress(), nGetPortNumber);
                    else
                        ClientStreamEP = new IPEndPoint(GetConnectIPAddress(), nGetPortNumber);
                }
                ClearStreamClientInstance();
                this.ClientStreamSock = new AsyncClientSocket(this.ClientStreamEP);
                this.ClientStreamSock.Comm_Connect_Event += new SocketCallEvent(this.ClientStreamConnectEvent);
                this.ClientStreamSock.Socket_Error_Event += new SocketCallEvent(this.ClientStreamErrorEvent);
                this.ClientStreamSock.Comm_Send_Event += new SendRecvCallEvent(this.SendStreamEvent);
                this.ClientStreamSock.Comm_Recv_Event += new SendRecvCallEvent(this.RecvStreamEvent);
                this.FlowStreamControl = new PacketFlowControl(FlowControlType.Stream, this.ClientStreamSock);
                // The socket connects from its constructor, so on a fast link the connect can come
                // before the handler above is hooked and raise no event: take it up here.
                if (this.ClientStreamSock.CONNECT && !thisConnInfo.ConnectStreamState)
                    this.ClientStreamConnectEvent(null, null);
            }
            catch (Exception einfo)
            {
                bReToken = false;
                MessageOutput.ConsoleWrite(
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "Client Stream connect set failed." + "[ObroLor.Net.XAdaptor.PC.XPCAdaptor : XPCAdaptor.ClientStreamSet()]" +
                    "\\r\\n" +
                    einfo.Message, ConsoleColor.Red, LogMessageLevel.Error);
            }

            return bReToken;
        }

        /// <summary>
        /// Ends the UIM session, so the timer's session-timeout check no longer applies.
        /// </summary>
        private void ClearCommonVar() // 초기화 시
        {
            this.SubscribeConnectInfo.bSessionStarted = false;
        }

        /// <summary>
        /// Stops the command loop. It cancels the token, sets the exit flag, waits for the wrapping
        /// task, which completed at the loop's first await, logs its end and drops it. When no loop
        /// exists, it only cancels.
        /// </summary>
        private void ClearCommandWatchTask()
        {
            this.CommandCTS.Cancel();
            if (this.taskRecvCommandProcess != null)
            {
                this.m_bTaskCommandBlock = true;
                this.taskRecvCommandProcess.Wait();
                this.taskRecvCommandProcess.ContinueWith(ant =>
                {
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "taskRecvCommandProcess END." + " [ObroLor.Net.XAdaptor.PC : XPCAdaptor.ClearWatchTask - Command]"
                        , ConsoleColor.White, LogMessageLevel.Error);
                });
                this.taskRecvCommandProcess = null;
            }
        }

        private void ClearStreamWatchTask()
        {
            this.StreamCTS.Cancel();
            if (this.taskRecvStreamProcess != null)
            {
                this.m_bTaskStreamBlock = true;
                this.taskRecvStreamProcess.Wait();
                this.taskRecvStreamProcess.ContinueWith(ant =>
                {
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "taskRecvStreamProcess END." + " [ObroLor.Net.XAdaptor.PC : XPCAdaptor.ClearWatchTask - Stream]"
                        , ConsoleColor.White, LogMessageLevel.Error);
                });
                this.taskRecvStreamProcess = null;
            }
        }

        /// <summary>
        /// Starts a fresh command loop, but only while StateAdaptorConnect holds. The old loop is
        /// cleared first so a link never has two, and a new token source replaces the cancelled
        /// one.
        /// </summary>
        private void SetCommandWatchTask()
        {
            if (!this.StateAdaptorConnect)
                return;

            this.ClearCommandWatchTask(); // Create Task before, must clear.
            this.taskRecvCommandProcess = null;
            this.m_bTaskCommandBlock = false;
            this.CommandCTS = new CancellationTokenSource();
            this.CommandCT = this.CommandCTS.Token;
            this.taskRecvCommandProcess = new Task(this.WatchRecvCommandQueue, CommandCT);
            this.taskRecvCommandProcess.Start();
        }

        /// <summary>
        /// Stream counterpart of SetCommandWatchTask.
        /// </summary>
        private void SetStreamWatchTask()
        {
            if (!this.StateAdaptorConnect)
                return;

            this.ClearStreamWatchTask(); // Create Task before, must clear.
            this.taskRecvStreamProcess = null;
            this.m_bTaskStreamBlock = false;
            this.StreamCTS = new CancellationTokenSource();
            this.StreamCT = this.StreamCTS.Token;
            this.taskRecvStreamProcess = new Task(this.WatchRecvStreamQueue, StreamCT);
            this.taskRecvStreamProcess.Start();
        }

        /// <summary>
        /// Send callback for the stream link, handled like SendCommandEvent.
        /// </summary>
        private async void SendStreamEvent(Byte[] senderData, ScheduleEvent e)
        {
            try
            {
                thisConnInfo.m_iSendStreamCnt++;
                if (thisConnInfo.m_iSendStreamCnt + 1 == int.MaxValue)
                    thisConnInfo.m_iSendStreamCnt = 0;

                if (this.FlowStreamControl != null)
                {
                    if (!e.PROCESS_RESULT)
                    {
                        this.FlowStreamControl.SendPacketCycle();
                    }
                    else
                    { ; }
                    { return; }
                }
                { return; }
            }
            catch (Exception einfo)
            {
                MessageOutput.ConsoleWrite(
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "General <SendStreamEvent> failed." + "[ObroLor.Net.XAdaptor.PC.XPCAdaptor : SendStreamEvent]" +
                    "\\r\\n" +
                    einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
            }
        }

        /// <summary>
        /// Receive callback for the stream link. It follows the acknowledgement rules of
        /// RecvCommandEvent, and each handled frame also closes the stream timing with
        /// OffStreamTime.
        /// </summary>
        private async void RecvStreamEvent(Byte[] senderData, ScheduleEvent e)
        {
            try
            {
                thisConnInfo.m_iRecvStreamCnt++;
                if (thisConnInfo.m_iRecvStreamCnt + 1 == int.MaxValue)
                    thisConnInfo.m_iRecvStreamCnt = 0;

                if (this.FlowStreamControl != null)
                {
                    int iStoreCnt = senderData.Count();
                    Byte[] recvStoreBuffer = senderData;

                    if (!e.PROCESS_RESULT)
                    {
                        this.FlowStreamControl.InsertSendQueue(DateTime.Now, XCommons.SetSimpleResponsPacket(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.SIMPLE_RESPONSE, BASE_PROTOCOL.OPTION_CODE.NONE), false), null, false, false, false);
                    }
                    else
                    {
                        BASE_PROTOCOL GET_PROTOCOL = XCommons.GetHeaderProtocol(iStoreCnt, recvStoreBuffer);
                        BASE_PROTOCOL.PROTOCOL_CODE GET_CODE = GET_PROTOCOL.GET_CURRENT_PROTOCOL;
                        if (GET_CODE == BASE_PROTOCOL.PROTOCOL_CODE.SIMPLE_RESPONSE)
                        {
                            if (XCommons.GetSimpleResponsResult(iStoreCnt, recvStoreBuffer)) // RSP RESULT
                                this.FlowStreamControl.SetSendPacketDrop();
                            else // SNT SIMPLE_RESPONSE
                                this.FlowStreamControl.SendPacketCycle();
                            thisConnInfo.OffStreamTime();
                        }
                        else if (GET_CODE == BASE_PROTOCOL.PROTOCOL_CODE.RAW_END)
                        {
                            if (XCommons.GetSimpleResponsResult(iStoreCnt, recvStoreBuffer)) // RSP RESULT
                                this.FlowStreamControl.RawStoreQueuePOP();
                            else // SNT SIMPLE_RESPONSE
                                this.FlowStreamControl.RawStoreQueuePOP();
                            thisConnInfo.OffStreamTime();
                        }
                        else
                        {
                            this.FlowStreamControl.InsertSendQueue(DateTime.Now, XCommons.SetSimpleResponsPacket(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.SIMPLE_RESPONSE, BASE_PROTOCOL.OPTION_CODE.NONE), true), null, false, false, false);
                            this.FlowStreamControl.InsertRecvQueue(senderData, null, e.nLABEL, true);
                            thisConnInfo.OffStreamTime();
                        }
                    }
                    { return; }
                }
                { return; }
            }
            catch (Exception einfo)
            {
                MessageOutput.ConsoleWrite(
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "General <RecvStreamEvent> failed." + "[ObroLor.Net.XAdaptor.PC.XPCAdaptor : RecvStreamEvent]" +
                    "\\r\\n" +
                    einfo.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
            }
        }

        /// <summary>
        /// Creates the one-second reconnect timer; Initialize calls it once, at its end.
        /// </summary>
        private void SetRetryTimer()
        {
            this.reConnectTimer = new System.Windows.Forms.Timer();
            this.reConnectTimer.Enabled = false;
            this.reConnectTimer.Interval = 1000;
            this.reConnectTimer.Tick += ReConnectTimer_Tick;
            this.reConnectTimer.Start();
            this.reConnectTimer.Enabled = true;
        }

        /// <summary>
        /// Loads the configuration from strSetConfigFilePos, or from
        /// Configure\ClientInformation.xml under the current directory when that is empty, and
        /// copies its connection values into ClientConnInfo. The result becomes
        /// StateAdaptorConnect, so an absent or unreadable file blocks connecting and timer
        /// retries.
        /// </summary>
        private bool CheckConfigFileBuildEndPoint()
        {
            bool bReToken = true;
            string strConfigFilePos = "";
            if (this.strSetConfigFilePos.Length <= 0)
                strConfigFilePos = Directory.GetCurrentDirectory() + "\\Configure\\ClientInformation.xml";
            else
                strConfigFilePos = this.strSetConfigFilePos;

            if (!File.Exists(strConfigFilePos))
            {
                MessageOutput.ConsoleWrite(
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "ObroLor.Net.XAdaptor.PC Configuration file does not exist." + " [ObroLor.Net.XAdaptor.PC : XPCAdaptor.CheckConfigFileBuildEndPoint]", ConsoleColor.Yellow, LogMessageLevel.Error);
                bReToken = false;
            }
            else
            {
                LoadInfo = new ClientInfo(strConfigFilePos);
                if (!LoadInfo.Load())
                {
                    bReToken = false;
                    MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "ObroLor.Net.XAdaptor.PC Configuration file loading Error." + " [ObroLor.Net.XAdaptor.PC : XPCAdaptor.CheckConfigFileBuildEndPoint]", ConsoleColor.Yellow, LogMessageLevel.Error);
                }
                else
                {
                    ClientConnInfo.ConnectIP = LoadInfo.CONNECT_IP;
                    ClientConnInfo.Section = LoadInfo.SECTION;
                    ClientConnInfo.HostID = LoadInfo.HOST_ID;
                    ClientConnInfo.TestCode = LoadInfo.TEST_CODE;
                    ClientConnInfo.CommandPort = LoadInfo.COMMAND_PORT;
                    ClientConnInfo.StreamPort = LoadInfo.STREAM_PORT;
                    ClientConnInfo.LoginMessage = string.Empty;
                }
            }

            this.StateAdaptorConnect = bReToken;
            // Only constructor endpoints are rebuilt here from the configuration; without them,
            // ClientCommandSet and ClientStreamSet build the endpoints on each connect.
            if (this.ClientReadyEndPoint && bReToken)
                this.SetEpCommandStream();

            return bReToken;
        }

        /// <summary>
        /// Settings for constructor endpoints. The address and ports come from those endpoints,
        /// loopback and folder scans are off, and the other settings keep the ClientInfo defaults.
        /// </summary>
        private void SetDefaultConfig()
        {
            LoadInfo = new ClientInfo();
            LoadInfo.LOOP_BACK = false;
            LoadInfo.CONNECT_IP = this.ClientCommandEP.Address.ToString();
            LoadInfo.COMMAND_PORT = this.ClientCommandEP.Port;
            LoadInfo.STREAM_PORT = this.ClientStreamEP.Port;
            LoadInfo.SCAN_LOG_FOLDER = false;
            LoadInfo.SCAN_DEVICE_FOLDER = false;
            LoadInfo.READ_INFO_STATE = true;
            this.StateAdaptorConnect = true;
        }

        /// <summary>
        /// Both endpoints share one address, loopback or CONNECT_IP, with the configured ports.
        /// </summary>
        private void SetEpCommandStream()
        {
            if (LoadInfo.LOOP_BACK)
            {
                this.ClientCommandEP = new IPEndPoint(IPAddress.Loopback, LoadInfo.COMMAND_PORT);
                this.ClientStreamEP = new IPEndPoint(IPAddress.Loopback, LoadInfo.STREAM_PORT);
            }
            else
            {
                this.ClientCommandEP = new IPEndPoint(IPAddress.Parse(LoadInfo.CONNECT_IP), LoadInfo.COMMAND_PORT);
                this.ClientStreamEP = new IPEndPoint(IPAddress.Parse(LoadInfo.CONNECT_IP), LoadInfo.STREAM_PORT);
            }
        }

        /// <summary>
        /// Closes both links after a login timeout, a failed login send, a redirect or a session
        /// timeout. Auto-connect is turned off so the timer does not retry. The loops stop, the
        /// states clear and the disconnect alarms fire before the sockets are disposed.
        /// </summary>
        private void AdaptorAbort()
        {
            this.StateClientAutoConnect = false;
            this.ClearCommonVar();
            this.ClearCommandWatchTask();
            this.ClearStreamWatchTask();
            thisConnInfo.ConnectCommandState = false;
            thisConnInfo.ConnectStreamState = false;
            this.StateClientSocketConnect = false;
            this.StateClientStreamSocketConnect = false;
            this.StateClientGetInformation = false;
            this.OnCommandDisconnectAlarm(null, null);
            this.OnStreamDisconnectAlarm(null, null);
            this.ClearCommandClientInstance();
            this.ClearStreamClientInstance();
        }

        /// <summary>
        /// Runs each second: redirect handling, session timeout, deferred connect alarms and
        /// reconnect windows, in that order.
        /// </summary>
        private void ReConnectTimer_Tick(object sender, EventArgs e)
        {
            if (!m_bTimerLock[(int)TIMER_LOCK.RECONNECT_TIMER])
            {
                m_bTimerLock[(int)TIMER_LOCK.RECONNECT_TIMER] = true;

                // A redirect takes two ticks: the first aborts the current connection and sets
                // bReqConnectAbort, and the next connects to the new ports. bSetChangeConnect is
                // cleared only on success, so a failed connect is tried again on later ticks.
                if (this.SubscribeConnectInfo.bSetChangeConnect)
                {
                    if (!this.SubscribeConnectInfo.bReqConnectAbort)
                    {
                        this.AdaptorAbort();
                        this.SubscribeConnectInfo.bReqConnectAbort = true;
                    }
                    else
                    {
                        if (this.ComClientTryConnet(this.SubscribeConnectInfo.nChangeCommandPort, this.SubscribeConnectInfo.nChangeStreamPort))
                            this.SubscribeConnectInfo.bSetChangeConnect = false;
                    }
                }
                // A SESSION_TIMEOUT_TIME_S of 0 or less turns the check off. With 600, the adaptor
                // is aborted once 600 s have passed since the session started.
                if (ServerPortAccessInfo.bUIMClientConnect && SubscribeConnectInfo.bSessionStarted)
                {
                    if (base.LoadInfo.SESSION_TIMEOUT_TIME_S > 0)
                    {
                        if (SubscribeConnectInfo.GetSessionTime().TotalSeconds >= base.LoadInfo.SESSION_TIMEOUT_TIME_S)
                        {
                            // Session TIMEOUT
                            AdaptorAbort();
                        }
                    }
                }
                // Connect alarms for links that Initialize found are raised here once, on the
                // timer's thread.
                if (START_EVENT_TRIGGER[0])
                {
                    START_EVENT_TRIGGER[0] = false;
                    this.OnCommandConnectAlarm(null, null);
                }
                if (START_EVENT_TRIGGER[1])
                {
                    START_EVENT_TRIGGER[1] = false;
                    this.OnStreamConnectAlarm(null, null);
                }
                // Reconnects only while auto-connect is on and setup has not failed. A finished
                // attempt is disposed in one window and a new one starts in the next, so a link
                // that keeps failing is tried about every 10000 ms: start at 5 s, clear at 10 s,
                // start at 15 s.
                if (this.StateClientAutoConnect && this.StateAdaptorConnect)
                {
                    if (this.swCommandConnectWatch.ElapsedMilliseconds >= RETRY_TIME)
                    {
                        if (!this.StateClientSocketConnect)
                        {
                            if(this.tkReCommandConnect == null)
                            {
                                this.tkReCommandConnect = new Task(this.ClientCommandConnect);
                                this.tkReCommandConnect.Start();
                            }
                            else
                            {
                                if(this.tkReCommandConnect.IsCompleted)
                                {
                                    this.tkReCommandConnect.Dispose();
                                    this.tkReCommandConnect = null;
                                }
                            }
                        }
                        this.swCommandConnectWatch.Restart();
                    }
                    if (this.swStreamConnectWatch.ElapsedMilliseconds >= RETRY_TIME)
                    {
                        if (!this.StateClientStreamSocketConnect)
                        {
                            if(this.tkReStreamConnect == null)
                            {
                                this.tkReStreamConnect = new Task(this.ClientStreamConnect);
                                this.tkReStreamConnect.Start();
                            }
                            else
                            {
                                if(this.tkReStreamConnect.IsCompleted)
                                {
                                    this.tkReStreamConnect.Dispose();
                                    this.tkReStreamConnect = null;
                                }
                            }
                        }
                        this.swStreamConnectWatch.Restart();
                    }
                }

                // Releases the re-entry flag at the end of the body.
                m_bTimerLock[(int)TIMER_LOCK.RECONNECT_TIMER] = false;
            }
        }

        /// <summary>
        /// Made on the first call once the server's connection information has arrived, when it
        /// can answer the manager's first query (INFO_NGCode); a reconnect drops it.
        /// </summary>
        public NGCodeMgr GetNgCodeMgr()
        {
            if (ngCodeMgr == null && thisConnInfo.InitialInfoState)
                ngCodeMgr = new NGCodeMgr(this);
            if (ngCodeMgr != null)
                return ngCodeMgr;
            else
                return null;
        }

        /// <summary>
        /// Sets up the instance: wait parameters, test-list manager, endpoints, state flags, the
        /// wait handler and thisConnInfo, then the configuration, the optional connect and the
        /// retry timer. thisConnInfo must exist before ClientCommandSet runs, because that method
        /// writes its login state.
        /// </summary>
        private void Initialize(IPEndPoint SetCommandEp = null, IPEndPoint SetStreamEp = null, bool bAutoConnect = true)
        {
            this.waitCommandParam = new WaitParameter();
            this.waitStreamParam = new WaitParameter();

            mgrPRODTestList = this.CreateTestListMgr();
            ngCodeMgr = null;

            base.ProcessName = "";

            this.ClientReadyEndPoint = false;
            // Both endpoints must be given; with only one, it is ignored and the configuration
            // file is used.
            if (SetCommandEp != null && SetStreamEp != null)
            {
                this.ClientCommandEP = SetCommandEp;
                this.ClientStreamEP = SetStreamEp;
                this.ClientReadyEndPoint = true;
            }

            // Sets the log level on the MessageOutput type, so it applies to every user of that
            // logger, not only to this instance.
            MessageOutput.PrintLogLevel = LogMessageLevel.ALL;

            this.StateClientAutoConnect = bAutoConnect;
            this.StateAdaptorConnect = true;
            this.StateClientSocketConnect = false;
            this.StateClientStreamSocketConnect = false;
            this.StateClientGetInformation = false;

            this.ClientCommandSock = null;
            this.ClientStreamSock = null;
            this.FlowCommandControl = null;
            this.FlowStreamControl = null;
            this.RecvWaitEvent += new RecvWaitEventHandler(RecvWaitEventCall);

            thisConnInfo = new ClientInfoStore();

            // Ten flags, of which this class uses only index 0.
            m_bTimerLock = new bool[10];
            Array.Clear(m_bTimerLock, 0, 10);

            // Constructor endpoints use default settings. Otherwise the configuration file
            // decides, and a failure there leaves StateAdaptorConnect false, so nothing connects.
            if (!this.ClientReadyEndPoint)
                this.CheckConfigFileBuildEndPoint();
            else
                this.SetDefaultConfig();

            this.START_EVENT_TRIGGER = new bool[2];
            Array.Clear(this.START_EVENT_TRIGGER, 0, this.START_EVENT_TRIGGER.Length);
            if (this.StateAdaptorConnect)
            {
                if (this.StateClientAutoConnect)
                {
                    ConnectCommandWaitEvent.Reset();
                    ConnectStreamWaitEvent.Reset();
                    this.StateAdaptorConnect &= this.ClientCommandSet();
                    this.StateAdaptorConnect &= this.ClientStreamSet();

                    this.START_EVENT_TRIGGER[0] = false;
                    this.START_EVENT_TRIGGER[1] = false;
                    Stopwatch setTime = new Stopwatch();
                    setTime.Start();
                    // Pumps Windows messages and polls each connect event for 1 ms per pass. It
                    // starts each link's loop as that link connects, and ends when both are up or
                    // CONNECT_TIME_OUT has passed overall, logging an error in the second case.
                    while (true)
                    {
                        Application.DoEvents();
                        if (!this.START_EVENT_TRIGGER[0])
                        {
                            if (ConnectCommandWaitEvent.WaitOne(1))
                            {
                                this.SetCommandWatchTask();
                                this.START_EVENT_TRIGGER[0] = true;
                            }
                        }
                        if (!this.START_EVENT_TRIGGER[1])
                        {
                            if (ConnectStreamWaitEvent.WaitOne(1))
                            {
                                this.SetStreamWatchTask();
                                this.START_EVENT_TRIGGER[1] = true;
                            }
                        }
                        if (this.START_EVENT_TRIGGER[0] && this.START_EVENT_TRIGGER[1])
                        {
                            MessageOutput.ConsoleWrite(
                                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "ObroLor.Net.XAdaptor.PC Connect Success." + " [ObroLor.Net.XAdaptor.PC : XPCAdaptor.Initialize]", ConsoleColor.Blue, LogMessageLevel.Error);
                            break;
                        }
                        if (setTime.ElapsedMilliseconds >= CONNECT_TIME_OUT)
                        {
                            MessageOutput.ConsoleWrite(
                                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">>" + "ObroLor.Net.XAdaptor.PC Connect Error." + " [ObroLor.Net.XAdaptor.PC : XPCAdaptor.Initialize]", ConsoleColor.Red, LogMessageLevel.Error);
                            break;
                        }
                    }
                }
            }
            // The clocks restart here, so timing and keep-alive checks count from the end of
            // construction.
            thisConnInfo.OnCommandTime();
            thisConnInfo.OnCommandCheckTime();
            thisConnInfo.OnStreamTime();
            thisConnInfo.OnStreamCheckTime();
            // The retry timer starts last, once the connection attempt has finished.
            this.SetRetryTimer();
        }

    }
}
