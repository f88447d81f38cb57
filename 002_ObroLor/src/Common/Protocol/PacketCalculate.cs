/*
 * Turns a received XPacket into an XData record. Calculate reads the header protocol and header
 * packet through XCommons, picks a payload conversion by protocol code, and wraps the outcome,
 * header and label in XData whether or not parsing succeeded. CalculateAsync runs the same
 * Calculate on another thread in the style of BackgroundWorker: it captures an AsyncOperation and
 * starts WorkerThreadStart through startDelegate. The result is posted back to
 * SendOperationCompletedEvent, which clears IsBusy and raises PacketAnalyzerCompleted.
 * EventBaseAsyncPattern drives five such runs one after another.
 */
using ObroLor.Common;
using ObroLor.Net.BaseProtocol;
using ObroLor.Net.Platform.Common.Util.LogMessage;
using ObroLor.Net.Schedule;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;

namespace ObroLor.Common.Protocol
{
    /// <summary>
    /// [처리 담당 클래스] - 전송 받은 바이트 배열 파싱
    /// </summary>
    public class PacketCalculate
    {
        //BackgroundWorker Test - Member Create
        //프로퍼티 초기화
        public bool IsBusy { get; private set; }
        /// <summary>
        /// Set by CancelAsync and cleared at start and on completion; Calculate never reads it, so
        /// it only reaches the completed event's cancelled value.
        /// </summary>
        public bool CancellationPending { get; private set; }
        public bool WorkerReportsProgress { get; set; }
        /// <summary>
        /// When false, CancelAsync logs a debug line but still sets CancellationPending.
        /// </summary>
        public bool WorkerSupportsCancellation { get; set; }

        //BackgroundWorker Simulation
        private AsyncOperation asyncOperation;
        /// <summary>
        /// Both callbacks are made once in the constructor and handed to asyncOperation, which runs
        /// them on the context captured when CalculateAsync started.
        /// </summary>
        private SendOrPostCallback operationCompleted;
        private SendOrPostCallback progressReporter;
        readonly Action<object> startDelegate;

        public event EventHandler<PacketAnalyzerCompletedEventArgs> PacketAnalyzerCompleted;
        public event EventHandler<PacketProgressChangedEventArgs> ProgressChanged;

        public PacketCalculate()
        {
            startDelegate = new Action<object>(WorkerThreadStart);
            operationCompleted = new SendOrPostCallback(SendOperationCompletedEvent);
            progressReporter = new SendOrPostCallback(SendProgressChangedEvent);
        }

        /// <summary>
        /// The flags are cleared before the handler runs, so a PacketAnalyzerCompleted handler that
        /// calls CalculateAsync again sees IsBusy as false.
        /// </summary>
        private void SendOperationCompletedEvent(object arg)
        {
            IsBusy = false;
            CancellationPending = false;

            PacketAnalyzerCompletedEventArgs e = arg as PacketAnalyzerCompletedEventArgs;
            if (e == null) return;

            // Copying the event to a local keeps it from turning null between the check and the
            // call if a subscriber detaches on another thread.
            var handler = PacketAnalyzerCompleted;
            if (handler != null)
                handler(this, e);
        }

        private void SendProgressChangedEvent(object arg)
        {
            PacketProgressChangedEventArgs e = arg as PacketProgressChangedEventArgs;
            if (e == null) return;

            var handler = ProgressChanged;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Runs on the thread started by BeginInvoke. Any exception from Calculate, including a
        /// failed cast of the argument to XPacket, is caught and delivered as the error with a null
        /// result.
        /// </summary>
        private void WorkerThreadStart(object argument)
        {
            object result = null;
            Exception error = null;

            try
            {
                result = this.Calculate(argument, true);
            }
            catch (Exception ex)
            {
                error = ex;
            }

            // PostOperationCompleted marshals to the captured synchronization context and ends the
            // operation; with no context, as in a console host, the handler runs on a thread-pool
            // thread.
            this.asyncOperation.PostOperationCompleted(this.operationCompleted, new PacketAnalyzerCompletedEventArgs(result, error, CancellationPending, null));
        }

        private void ReportProgress(int percentProgress)
        {
            if (!WorkerReportsProgress)
                MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>")
                            + "BackgroundWorker_WorkerDoesntReportProgress." +
                        "[ObroLor.Common.AsyncEvent : PacketCalculate.ReportProgress]",
                        ConsoleColor.Yellow, LogMessageLevel.DEBUG
                    );

            var e = new PacketProgressChangedEventArgs(percentProgress, null);
            if (asyncOperation != null)
            {
                asyncOperation.Post(this.progressReporter, e);
            }
            else
            {
                progressReporter(e);
            }
        }

        /// <summary>
        /// The caller must wait until IsBusy is false before calling again, as Run does, because
        /// each call replaces asyncOperation, which WorkerThreadStart reads only when it finishes.
        /// </summary>
        public void CalculateAsync(object argument)
        {
            IsBusy = true;
            CancellationPending = false;

            //The following invocation of CreateOperation on AsyncOperationManager will make sure that we will start raising events 
            //related to the SynAsync asynchronous operation we are about to start in the right context (in this case in the right thread).
            asyncOperation = AsyncOperationManager.CreateOperation(null);
            // BeginInvoke returns at once and its IAsyncResult is dropped; the posted completion
            // event is the only signal that the work is done.
            startDelegate.BeginInvoke(argument, null, null);
        }

        /// <summary>
        /// Only raises a flag: the worker is not interrupted, and the value just travels into the
        /// completed event.
        /// </summary>
        public void CancelAsync()
        {
            if (!WorkerSupportsCancellation)
                MessageOutput.ConsoleWrite(
                      DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>")
                          + "General packet marshalling failed.[ObroLor.Common : COMMON.GetHeaderProtocol]",
                      ConsoleColor.Yellow, LogMessageLevel.DEBUG
                  );

            CancellationPending = true;
        }

        /// <summary>
        /// [통신 파서] - 응답 패킷 파싱(변환)
        /// </summary>
        /// <param name="objPacket">수신 패킷</param>
        /// <param name="isAsync">비동기 통신 여부</param>
        /// <returns></returns>
        public XData Calculate(object objPacket, bool isAsync = false)
        {
            // The result is built in finally, so every failure inside the try still returns an
            // XData, marked by bReplayResult false and protocol NONE.
            XData objData = null;

            // The cast and the byte read sit outside the try, so a non-XPacket argument or a null
            // packet throws out of Calculate instead of yielding an XData.
            XPacket receivePacket = (XPacket)objPacket;
            int nLen = receivePacket.ucPacketBytes.Count();
            byte[] ucData = receivePacket.ucPacketBytes;
            BASE_PROTOCOL baseProtocol = new BASE_PROTOCOL();
            // Placeholder until the header is read; hPacket likewise starts as an empty
            // HEADER_PACKET and stays so if GetHeaderPacket throws.
            BASE_PROTOCOL.PROTOCOL_CODE nPCode = BASE_PROTOCOL.PROTOCOL_CODE.FILE_TRANSFER;
            HEADER_PACKET hPacket = new HEADER_PACKET();

            byte bytLabel = receivePacket.nLabel;
            bool bResult = true;
            object objReceiveData = null;

            try
            {
                // The header is parsed first because the payload conversion below depends on the
                // protocol code it yields.
                baseProtocol = XCommons.GetHeaderProtocol(nLen, ucData);

                hPacket = XCommons.GetHeaderPacket(nLen, ucData);

                //데이터 연산
                nPCode = baseProtocol.GET_CURRENT_PROTOCOL;
                // Most codes map to their own packet struct. SYSTEM_QUERY and USER_QUERY share
                // QUERY_PACKET, and FILE_TRANSFER and RAW_SIZE both come back as raw byte arrays.
                if (nPCode == BASE_PROTOCOL.PROTOCOL_CODE.CONNECT_STATE)            //UDP 연결 상태 점검
                {
                    objReceiveData = XCommons.ByteStreamToSpecialObject<PING_PACKET>(nPCode, nLen, ucData);
                }
                else if (nPCode == BASE_PROTOCOL.PROTOCOL_CODE.MIDDLEWARE_MESSAGE)  //메신저 메시지
                {
                    objReceiveData = XCommons.ByteStreamToSpecialObject<MESSAGE_PACKET>(nPCode, nLen, ucData);
                }
                else if (nPCode == BASE_PROTOCOL.PROTOCOL_CODE.HOST_INFO_CHECK)     //호스트 정보 체크
                {
                    objReceiveData = XCommons.ByteStreamToSpecialObject<SYSTEM_HOST_PACKET>(nPCode, nLen, ucData);
                }
                else if (nPCode == BASE_PROTOCOL.PROTOCOL_CODE.SYNC_TIME_SERVER)    //시간 동기화
                {
                    objReceiveData = XCommons.ByteStreamToSpecialObject<TIME_PACKET>(nPCode, nLen, ucData);
                }
                else if (nPCode == BASE_PROTOCOL.PROTOCOL_CODE.FILE_TRANSFER)       //파일 전송
                {
                    objReceiveData = XCommons.ByteStreamToObject<byte[]>(nPCode, nLen, ucData);
                }
                else if (nPCode == BASE_PROTOCOL.PROTOCOL_CODE.DATASET_TRANSEFER)   //데이터셋 전송
                {
                    DataSet dsReceipt = XCommons.ByteStreamToObject<DataSet>(nPCode, nLen, ucData);
                    // Only the data set branch takes its result flag from the header's
                    // bResponsState; the other known codes leave bResult true.
                    bResult = hPacket.bResponsState;
                    objReceiveData = dsReceipt;
                }
                else if (nPCode == BASE_PROTOCOL.PROTOCOL_CODE.RAW_SIZE)            //일반적인 전송
                {
                    objReceiveData = XCommons.ByteStreamToObject<byte[]>(nPCode, nLen, ucData);
                }
                else if (nPCode == BASE_PROTOCOL.PROTOCOL_CODE.INITILALIZE_INFO)    //통신 초기화
                {
                    objReceiveData = XCommons.ByteStreamToSpecialObject<COMM_INFO_PACKET>(nPCode, nLen, ucData);
                }
                else if (nPCode == BASE_PROTOCOL.PROTOCOL_CODE.SYSTEM_QUERY)        //시스템 명령 전송
                {
                    objReceiveData = XCommons.ByteStreamToSpecialObject<QUERY_PACKET>(nPCode, nLen, ucData);
                }
                else if (nPCode == BASE_PROTOCOL.PROTOCOL_CODE.USER_QUERY)          //사용자 명령 전송
                {
                    objReceiveData = XCommons.ByteStreamToSpecialObject<QUERY_PACKET>(nPCode, nLen, ucData);
                }
                else if (nPCode == BASE_PROTOCOL.PROTOCOL_CODE.TRANSFER_RESULT)     //전송 완료 보고
                {
                    objReceiveData = XCommons.ByteStreamToSpecialObject<TRANSFER_PACKET>(nPCode, nLen, ucData);
                }
                else if (nPCode == BASE_PROTOCOL.PROTOCOL_CODE.ETC)                 //기타 명령 전송
                {
                    objReceiveData = XCommons.ByteStreamToSpecialObject<USER_PACKET>(nPCode, nLen, ucData);
                }
                else if (nPCode == BASE_PROTOCOL.PROTOCOL_CODE.PROCESS_QUERY)       //실행/종료 명령 전송
                {
                    objReceiveData = XCommons.ByteStreamToSpecialObject<PROCESS_PACKET>(nPCode, nLen, ucData);
                }
                else
                {
                    // An unknown code is reported like a failure: protocol and option NONE, result
                    // false and no payload, while hPacket keeps the header already parsed.
                    baseProtocol = new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.NONE, BASE_PROTOCOL.OPTION_CODE.NONE);
                    bResult = false;
                    objReceiveData = null;
                }
            }
            catch (Exception ex)
            {
                // The message goes only into a local, so callers learn of the failure just from
                // bResult false and the NONE codes.
                baseProtocol = new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.NONE, BASE_PROTOCOL.OPTION_CODE.NONE);
                bResult = false;
                objReceiveData = null;
                var exceptionMessage = ex.Message;
            }
            finally
            {
                // dtTime records when parsing finished, not when the packet arrived; nLabel is
                // copied unchanged from the incoming packet.
                objData = new XData
                {
                    dtTime = DateTime.Now                           //시간 갱신
                    ,
                    bReplayResult = bResult                         //응답 레이블
                    ,
                    BaseProtocol = baseProtocol                     //전송 프로토콜
                    ,
                    HeaderPacket = hPacket                          //헤더 정보
                    ,
                    objData = objReceiveData                        //수신 객체
                    ,
                    nLabel = bytLabel
                };
            }

            return objData;
        }
    }

    public class EventBaseAsyncPattern
    {
        public void Run(int p)
        {
            // With both flags on, neither the progress message nor the cancellation debug message
            // is written.
            PacketCalculate packetCalc = new PacketCalculate() { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            packetCalc.PacketAnalyzerCompleted += new EventHandler<PacketAnalyzerCompletedEventArgs>(this.calculatorPacket_CalculateCompleted);
            packetCalc.ProgressChanged += new EventHandler<PacketProgressChangedEventArgs>(this.calculatorPacket_ProgressChanged);

            //Execute Calc.
            for (int i = 0; i < 5; i++)
            {
                // Spins until SendOperationCompletedEvent clears IsBusy, so the five runs never
                // overlap or replace asyncOperation mid-run.
                while (packetCalc.IsBusy)
                {
                }

                // The arguments run from p to p + 4; with p = 10 the runs get 10, 11, 12, 13 and
                // 14.
                packetCalc.CalculateAsync(p + i);
            }

            return;
        }

        private void calculatorPacket_ProgressChanged(object sender, PacketProgressChangedEventArgs e)
        {
            return;
        }

        private void calculatorPacket_CalculateCompleted(object sender, PacketAnalyzerCompletedEventArgs e)
        {
            return;
        }
    }
}
