/*
 * Runs a per-socket packet scheduler. Outgoing packets wait in queues, get a one-byte label in
 * front and go to the socket one at a time; incoming packets go one at a time to an asynchronous
 * calculator, whose results are queued for callers. The constructor starts two background loops
 * that pause 10 ms between passes: the send loop calls QuerySendFirstDetect, and the receive loop
 * calls QueryRecvFirstDetect and then RecvCaculationRun. LastSendInfo and LastRecvInfo mark the
 * packet in progress on each side and hold back the next one until a drop or cycle method, or the
 * 20100 ms send timeout, clears them. Send and receive packets stay at the head of their queue
 * while in progress, and the queues can be saved to and rebuilt from a compressed restore file.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Reflection;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;

using System.IO;
using ObroLor.Net.Comm;
using ObroLor.Common;
using ObroLor.Common.Serialization;
using ObroLor.Common.Archive;
using ObroLor.Common.Protocol;

namespace ObroLor.Net.Schedule
{
    /// <summary>
    /// Disposing cancels the shared token, stops both watcher loops and empties the raw-set queue.
    /// The finalizer path only cancels and empties.
    /// </summary>
    public class PacketFlowControl : IDisposable
    {
        /// <summary>
        /// Retry limit that SendPacketCycle and RecvPacketCycle compare with a packet's retry
        /// count. At 0 a packet with retry count 0 is never requeued, since 0 &lt; 0 is false.
        /// </summary>
        private const int m_iLmtCnt = 0;

		/// <summary>
		/// Returned by InsertSendQueue in place of the label when queuing throws.
		/// </summary>
		public static readonly byte CommonErrCode = 0x80;
		public static readonly byte TransferResultToken = 0x7F;
		public static readonly byte TestListResultToken = 0x7E;
		/// <summary>
		/// Restore directory: the running assembly's folder plus Restore\&lt;flow control
		/// type&gt;\, ending in a backslash. It is also the root of the dated error folders.
		/// </summary>
		private string m_strLoadPos;
        /// <summary>
        /// Restore file for this socket, named by its position in two digits; position 7 gives
        /// 07.QRC.
        /// </summary>
        private string m_strFilePos;
        //스케쥴처리블럭 쓰레드
        private Task taskSendQueue;
        /// <summary>
        /// Set by Dispose so WatchSendQueue's while condition fails at its next check; the receive
        /// flag below does the same for WatchRecvQueue.
        /// </summary>
        private bool m_bThreadSendBlock;
        private Task taskRecvQueue;
        private bool m_bThreadRecvBlock;

        /// <summary>
        /// Live queues shared by the watcher loops and by the public insert, peek, drop and cycle
        /// methods.
        /// </summary>
        private XSchedule xSchedule;
        /// <summary>
        /// Serializable snapshot holding only the byte payloads of each queue, built by
        /// WriteRestore and read by ReadRestore.
        /// </summary>
        private XDataSchedule xDataSchedule;
        /// <summary>
        /// Socket that every frame is handed to through BeginSend; its iPos numbers this instance.
        /// </summary>
        private ObroLorSocket refControlSocket;

        #region Queue Type
        private enum QUEUE_TYPE
        {
            SEND,
            RECEIVE
        }
        #endregion

        /// <summary>
        /// Packet sent and awaiting its reply. While it is set, QuerySendFirstDetect sends nothing
        /// new from SendQueue.
        /// </summary>
        XPacket LastSendInfo;
        /// <summary>
        /// Receive packet handed to the calculator. While it is set, QueryRecvFirstDetect hands out
        /// nothing.
        /// </summary>
        XPacket LastRecvInfo;

        /// <summary>
        /// In this class the flow control type only names the restore subfolder.
        /// </summary>
        FlowControlType _fct;

        /// <summary>
        /// Time LastSendInfo was set, measured against the 20100 ms timeout.
        /// </summary>
        DateTime LastDT;
        Byte[] LastByte;
        int nLastLabel;
        /// <summary>
        /// Socket position, used in the restore and error file names.
        /// </summary>
        int m_iNumber;

        #region Thread Cancelation Token
        /// <summary>
        /// Cancelled first thing in Dispose; both watcher loops check its token on every pass.
        /// </summary>
        System.Threading.CancellationTokenSource CTS;
        CancellationToken CT;
        #endregion

        #region Labeling
        /// <summary>
        /// Label manager: labels are taken from it when packets are queued, and calculated results
        /// are stored into it by label.
        /// </summary>
        public ScheduleLabelManage STM;
        #endregion

        #region Constructor

        public PacketFlowControl(FlowControlType fct, ObroLorSocket refSocket)
        {
            #region Labeling
            // The token has to exist before the two tasks below are created with it.
            CTS = new CancellationTokenSource();
            CT = CTS.Token;

            #region Label
            STM = new ScheduleLabelManage();
            STM.SetManageLabel();
            #endregion

            #endregion

            #region Init
            _fct = fct;
            refControlSocket = refSocket;
            m_iNumber = refControlSocket.iPos;
            // The restore path is built from the executable's folder, and the directory is created
            // if missing so later file access finds it.
            m_strLoadPos = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName;
            m_strLoadPos += "\\Restore\\" + fct.ToString() + "\\";

            if (!Directory.Exists(m_strLoadPos))
                Directory.CreateDirectory(m_strLoadPos);

            // The file name comes from the socket position, so two instances with the same type
            // and position share one restore file.
            m_strFilePos = m_strLoadPos + m_iNumber.ToString("D2") + ".QRC";
            taskSendQueue = null;
            m_bThreadSendBlock = false;
            taskRecvQueue = null;
            m_bThreadRecvBlock = false;
            xSchedule = new XSchedule();
			#endregion

			// The loops start last, once the queues, socket and paths are set, and each waits a
			// further 250 ms before its first pass.
			taskSendQueue = new Task(() => WatchSendQueue(), CT);
            taskSendQueue.Start();
            taskRecvQueue = new Task(() => WatchRecvQueue(), CT);
            taskRecvQueue.Start();
		
            LastSendInfo = null;
            LastRecvInfo = null;
        }
        #endregion

        #region Destructor

        /// <summary>
        /// Reached only when Dispose was not called, because Dispose(bool) suppresses finalization.
        /// It cancels the token and empties the raw-set queue, but does not touch the tasks.
        /// </summary>
        ~PacketFlowControl()
        {
            Dispose(false);
        }

        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        #region Dispose Thread

        /// <summary>
        /// Cancels the loops. On explicit disposal it also sets both block flags and waits on both
        /// tasks. It then empties SendRawSetQueue; the other queues and the restore file are left
        /// as they are.
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {
            #region Thread Cancel
            // Cancelling first lets each loop break at its next token check even when bDisposing
            // is false.
            CTS.Cancel();
            #endregion

            if (bDisposing)
            {
                #region Normal Schedule
                if (taskSendQueue != null)
                {
                    m_bThreadSendBlock = true;
                    taskSendQueue.Wait();

					// The end message is logged by a continuation attached after Wait returns.
					taskSendQueue.ContinueWith((t) =>
					{
						Platform.Common.Util.LogMessage.MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "taskSendQueue " + m_iNumber.ToString("D2") + " END. [Obrolor.Net.Schedule : PacketFlowControl.Dispose(TRUE)]", ConsoleColor.White, Platform.Common.Util.LogMessage.LogMessageLevel.DEBUG);
					});
				}
                
                if (taskRecvQueue != null)
                {
                    m_bThreadRecvBlock = true;
                    taskRecvQueue.Wait();
					taskRecvQueue.ContinueWith((t) =>
					{
						Platform.Common.Util.LogMessage.MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "taskRecvQueue " + m_iNumber.ToString("D2") + " END. [Obrolor.Net.Schedule : PacketFlowControl.Dispose(TRUE)]", ConsoleColor.White, Platform.Common.Util.LogMessage.LogMessageLevel.DEBUG);
					});
				}
                #endregion
            }

            #region Additional Schedule
            // Runs on both the Dispose and the finalizer path.
            RawStoreQueueClear();
            #endregion

            GC.SuppressFinalize(this);
        }

        #endregion

        #region Restore File

        /// <summary>
        /// Rebuilds the live queues from the restore file and then deletes the file, so the same
        /// snapshot is not loaded twice. Each restored packet gets the current time, retry count 0
        /// and no callback, and no label is assigned here.
        /// </summary>
        private void ReadRestore()
        {
            xDataSchedule = new XDataSchedule();

            // OpenOrCreate turns a missing file into an empty one. The read then returns 0 and the
            // freshly constructed snapshot is used as it is.
            using (FileStream fs = new FileStream(m_strFilePos, FileMode.OpenOrCreate, FileAccess.Read))
            {
                fs.Seek(0, SeekOrigin.Begin);
                byte[] lpBuffer = new byte[fs.Length];
                int iRtn = fs.Read(lpBuffer, 0, (int)fs.Length);
                if (iRtn > 0)
                {
                    // The content is a Deflate-compressed serialized XDataSchedule, the reverse of
                    // what WriteRestore writes.
                    byte[] XD = XDataArchive.DecompressDeflateByteToByte(lpBuffer);
                    xDataSchedule = ObroLorNetSerialization.ByteArrayToObject<XDataSchedule>(XD);
                }
            }

            File.Delete(m_strFilePos);

            // SendQueue entries come back expecting replies, so once sent they are held in flight
            // again.
            foreach (byte[] bt in xDataSchedule.SendQueue)
            {
                XPacket xPacket = new XPacket();

                xPacket.dtPacketTime = DateTime.Now;
                xPacket.iRetryNum = 0;
                xPacket.bReplayPacket = true;
                xPacket.ucPacketBytes = bt;
                xPacket.deleCallEvt = null;

                xSchedule.SendQueue.Enqueue(xPacket);
            }

            // Reply entries come back with bReplayPacket false, matching InsertSendQueue called
            // with bResponseCall false.
            foreach (byte[] bt in xDataSchedule.ReplySendQueue)
            {
                XPacket xPacket = new XPacket();

                xPacket.dtPacketTime = DateTime.Now;
                xPacket.iRetryNum = 0;
                xPacket.bReplayPacket = false;
                xPacket.ucPacketBytes = bt;
                xPacket.deleCallEvt = null;

                xSchedule.ReplySendQueue.Enqueue(xPacket);
            }

            // A raw set packet still to be sent is in the SendQueue snapshot too (the same byte
            // array), so SendRawSetQueue takes the packet restored there as the same object,
            // matching InsertSendQueue with bRawData set. The others were sent already and only
            // wait for RawStoreQueuePOP, so they are not queued to be sent again.
            foreach (byte[] bt in xDataSchedule.SendRawSetQueue)
            {
                XPacket xPacket = new XPacket();

                xPacket.dtPacketTime = DateTime.Now;
                xPacket.iRetryNum = 0;
                xPacket.bReplayPacket = false;
                xPacket.ucPacketBytes = bt;
                xPacket.deleCallEvt = null;

                xSchedule.SendRawSetQueue.Enqueue(xSchedule.SendQueue.FirstOrDefault(p => p.ucPacketBytes == bt) ?? xPacket);
            }

            // Receive entries go back to RecvQueue, where WatchRecvQueue calculates them again one
            // at a time.
            foreach (byte[] bt in xDataSchedule.RecvQueue)
            {
                XPacket xPacket = new XPacket();

                xPacket.dtPacketTime = DateTime.Now;
                xPacket.iRetryNum = 0;
                xPacket.bReplayPacket = true;
                xPacket.ucPacketBytes = bt;
                xPacket.deleCallEvt = null;

                xSchedule.RecvQueue.Enqueue(xPacket);
            }
        }

        /// <summary>
        /// Snapshots the four live queues into xDataSchedule and keeps only each packet's bytes;
        /// labels, times, retry counts and callbacks are not saved. The snapshot is then written
        /// Deflate-compressed over the restore file from offset 0.
        /// </summary>
        private void WriteRestore()
        {
            xDataSchedule = new XDataSchedule();

            xDataSchedule.SendQueue.Clear();
            xDataSchedule.ReplySendQueue.Clear();
            xDataSchedule.SendRawSetQueue.Clear();
            xDataSchedule.RecvQueue.Clear();

            // ToList copies each queue as it is at that moment, so packets queued during the write
            // are not in the snapshot.
            foreach (XPacket item in xSchedule.SendQueue.ToList())
            {
                xDataSchedule.SendQueue.Add(item.ucPacketBytes);
            }
            foreach (XPacket item in xSchedule.ReplySendQueue.ToList())
            {
                xDataSchedule.ReplySendQueue.Add(item.ucPacketBytes);
            }
            foreach (XPacket item in xSchedule.SendRawSetQueue.ToList())
            {
                xDataSchedule.SendRawSetQueue.Add(item.ucPacketBytes);
            }
            foreach (XPacket item in xSchedule.RecvQueue.ToList())
            {
                xDataSchedule.RecvQueue.Add(item.ucPacketBytes);
            }

            using (FileStream fs = new FileStream(m_strFilePos, FileMode.OpenOrCreate, FileAccess.Write))
            {
                byte[] XD = ObroLorNetSerialization.ObjectToByteArray(xDataSchedule);
                byte[] WD = XDataArchive.CompressDeflateByteToByte(XD);
                fs.Seek(0, SeekOrigin.Begin);
                fs.Write(WD, 0, WD.Length);
            }
        }

        /// <summary>
        /// Writes one packet, serialized and Deflate-compressed, to the given path.
        /// </summary>
        private void WriteRestore(string strFilePos, XPacket GetPacket)
        {
            using (FileStream fs = new FileStream(strFilePos, FileMode.OpenOrCreate, FileAccess.Write))
            {
                byte[] XD = ObroLorNetSerialization.ObjectToByteArray(GetPacket);
                byte[] WD = XDataArchive.CompressDeflateByteToByte(XD);
                fs.Seek(0, SeekOrigin.Begin);
                fs.Write(WD, 0, WD.Length);
            }
        }
		#endregion

		#region Scheduler

		#region Queue Schedule

		//큐 스케줄 감시
		private async void WatchSendQueue()
        {
            // Send loop: calls QuerySendFirstDetect on each pass, with a 10 ms pause, until the
            // block flag is set or the token is cancelled.
            await Task.Delay(250);

			//모니터링 루프
			while (!m_bThreadSendBlock)
            {
                #region Thread Cancelation
                // Cancellation is checked by throwing and catching, so the loop breaks with a log
                // line.
                try
                {
                    CT.ThrowIfCancellationRequested();
                }
                catch (OperationCanceledException CancelEx)
                {
                    Platform.Common.Util.LogMessage.MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + " Work Canceled. [Obrolor.Net.Schedule : PacketFlowControl.WatchSendQueue]\\r\\n" + CancelEx.Message, ConsoleColor.Yellow, Platform.Common.Util.LogMessage.LogMessageLevel.DEBUG);
                    break;
                }
                #endregion

                // A failed pass is logged and the loop goes on to the next pass.
                try
                {
                    QuerySendFirstDetect();
                }
                catch (Exception e)
                {
                    Platform.Common.Util.LogMessage.MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "General Queue Schedule failed.[Obrolor.Net.Schedule : PacketFlowControl.WatchSendQueue]\\r\\n" + e.Message, ConsoleColor.Yellow, Platform.Common.Util.LogMessage.LogMessageLevel.DEBUG);
                }

                await Task.Delay(10);
            }
        }

        //큐 스케줄 감시
		private async void WatchRecvQueue()
        {
            // Receive loop, with the same start delay, pause and stop conditions as the send loop.
            await Task.Delay(250);

            while (!m_bThreadRecvBlock)
            {
                #region Thread Cancelation
                try
                {
                    CT.ThrowIfCancellationRequested();
                }
                catch (OperationCanceledException CancelEx)
                {
                    Platform.Common.Util.LogMessage.MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + " Work Canceled. [Obrolor.Net.Schedule : PacketFlowControl.WatchRecvQueue]\\r\\n" + CancelEx.Message, ConsoleColor.Yellow, Platform.Common.Util.LogMessage.LogMessageLevel.DEBUG);
                    break;
                }
                #endregion

                try
                {
                    // QueryRecvFirstDetect returns a packet only when none is in progress, so each
                    // head starts one calculation. The next one waits until the completion handler
                    // clears LastRecvInfo.
                    XPacket getPacket = QueryRecvFirstDetect();
					//패킷 계산을 수행합니다.
					if (getPacket != null)
						RecvCaculationRun(getPacket);
                }
                catch (Exception e)
                {
                    Platform.Common.Util.LogMessage.MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "General Queue Schedule failed.[Obrolor.Net.Schedule : PacketFlowControl.WatchRecvQueue]\\r\\n" + e.Message, ConsoleColor.Yellow, Platform.Common.Util.LogMessage.LogMessageLevel.DEBUG);
                }

                await Task.Delay(10);
            }
        }
		#endregion
		#endregion

		#region Packet Calculate Thread

		#region Recv Packet Calculate
		/// <summary>
		/// Starts an asynchronous calculation of one packet with a new PacketCalculate for each
		/// call. The result comes back through calculatorPacket_CalculateCompleted.
		/// </summary>
		public void RecvCaculationRun(XPacket Packet)
        {
            if (Packet != null)
            {
                ObroLor.Common.Protocol.PacketCalculate calculatorPacket = new ObroLor.Common.Protocol.PacketCalculate();
                calculatorPacket.WorkerReportsProgress = true;
				calculatorPacket.WorkerSupportsCancellation = true;
                calculatorPacket.PacketAnalyzerCompleted += new EventHandler<PacketAnalyzerCompletedEventArgs>(calculatorPacket_CalculateCompleted);

                calculatorPacket.CalculateAsync(Packet);
            }
        }
        #endregion

        #region Event Handler
        private void calculatorPacket_ProgressChanged(object sender, PacketProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// On cancellation or error the head goes through RecvPacketCycle. On success the XData is
        /// queued for GetResultPacketData, stored under its label, and the head is dropped. Both
        /// paths dequeue the head and clear LastRecvInfo (RecvPacketCycle only when the head is
        /// that packet), which lets the next packet be calculated.
        /// </summary>
        private void calculatorPacket_CalculateCompleted(object sender, PacketAnalyzerCompletedEventArgs e)
        {

            if (e.Cancelled)
            {
                RecvPacketCycle();
            }
            else if (e.Error != null)
            {
                RecvPacketCycle();
            }
            else
            {
                XData xData = (XData)e.Result;
                byte bLabel = xData.nLabel;
                xSchedule.RecvResultData.Enqueue(xData);
                // Only labels below GetLabelSize are stored in STM; the result has been queued in
                // either case.
                if (xData.nLabel >= 0 && xData.nLabel < STM.GetLabelSize())
                    STM.SetLabel(bLabel, xData);

                SetRecvPacketDrop();
            }
        }
        #endregion
        #endregion

        #region Additional Method

        #region Queue Query

        /// <summary>
        /// Pulls one calculated result, or returns null when none is ready or the dequeue fails.
        /// </summary>
        public XData GetResultPacketData()
        {
            XData xData = null;

            if (!xSchedule.RecvResultData.IsEmpty)
            {
                if (!xSchedule.RecvResultData.TryDequeue(out xData))
                    xData = null;
            }

            return xData;
        }

        /// <summary>
        /// Returns the packet awaiting its reply, or null when nothing is in flight.
        /// </summary>
        public XPacket GetCurrentSendProcessData()
        {
            if (LastSendInfo != null)
                return LastSendInfo;
            else
                return null;
        }

        public XPacket GetCurrentRecvProcessData()
        {
            if (LastRecvInfo != null)
                return LastRecvInfo;
            else
                return null;
        }

        public int GetSendQueueSize()
        {
            return xSchedule.SendQueue.Count();
        }

        public int GetRecvQueueSize()
        {
            return xSchedule.RecvQueue.Count();
        }

        #endregion

        #region Retry Dequeue

        /// <summary>
        /// Tries TryDequeue up to five times and returns the packet, or null if all five fail.
        /// </summary>
        XPacket RetryDequeue(ConcurrentQueue<XPacket> cq)
        {
            XPacket xP = null;

            for (int i = 0; i < 5; ++i)
            {
                if (cq.TryDequeue(out xP))
                    break;
                else
                    xP = null;
            }

            return xP;
        }

        /// <summary>
        /// Reports whether a head exists after up to five TryPeek attempts; the packet itself is
        /// not passed back.
        /// </summary>
        bool RetryPeek(ConcurrentQueue<XPacket> cq)
        {
            XPacket xP = null;
            bool bRt = true;

            for (int i = 0; i < 5; ++i)
            {
                if (cq.TryPeek(out xP))
                {
                    bRt = true;
                    break;
                }
                else
                {
                    bRt = false;
                    xP = null;
                }
            }

            return bRt;
        }

        #endregion

        #region Raw Data Queue Method

        /// <summary>
        /// Dequeues and discards every packet in SendRawSetQueue until it is empty. Packets that
        /// were also queued in SendQueue stay there.
        /// </summary>
        private void RawStoreQueueClear()
        {
            while (true)
            {
                if (xSchedule.SendRawSetQueue.IsEmpty)
                    return;

                XPacket xP;

                if (xSchedule.SendRawSetQueue.TryDequeue(out xP))
                {
                   
                }
                else
                {
                    xP = RetryDequeue(xSchedule.SendRawSetQueue);
                    if (xP != null)
                    {

                    }
                }
            }
        }

        public int getRawQueueCnt()
        {
            return xSchedule.SendRawSetQueue.Count;
        }

        /// <summary>
        /// Removes the leading group of raw packets whose timestamp equals the head's exactly, then
        /// any following packets stamped earlier than that group. With ticks [5,5,5,3,2,7] the
        /// group has three; after they are popped the head 3 is older than 5, so 3 and 2 are
        /// dropped and 7 stays.
        /// </summary>
        public void RawStoreQueuePOP()
        {
            XPacket xP;
            int _iqueCnt = 0;
            int _iPOP = 0;

            if (!xSchedule.SendRawSetQueue.IsEmpty)
            {
                // ElementAt enumerates the queue from the start on every call.
                xP = xSchedule.SendRawSetQueue.ElementAt(0);
                DateTime _dtTimeStamp = xP.dtPacketTime;

                // The count covers the leading run with the same Ticks; the scan stops at the
                // first different stamp.
                for (int i = 0; i < xSchedule.SendRawSetQueue.Count; ++i)
                {
                    xP = xSchedule.SendRawSetQueue.ElementAt(i);
                    if (_dtTimeStamp.Ticks == xP.dtPacketTime.Ticks)
                        _iqueCnt++;
                    else
                        break;
                }

                // Pops until the group count is reached or the queue is empty. A failed dequeue
                // does not count, so the loop tries again.
                while (true)
                {
                    if (xSchedule.SendRawSetQueue.IsEmpty)
                        break;

                    if (xSchedule.SendRawSetQueue.TryDequeue(out xP))
                        _iPOP++;
                    else
                    {
                        xP = RetryDequeue(xSchedule.SendRawSetQueue);
                        if (xP != null)
                            _iPOP++;
                    }

                    if (_iPOP >= _iqueCnt)
                        break;


                }

                if (!xSchedule.SendRawSetQueue.IsEmpty)
                {
                    xP = xSchedule.SendRawSetQueue.ElementAt(0);
                    // Older packets are dropped only when the new head is earlier than the popped
                    // group; a later head leaves the queue alone.
                    if (_dtTimeStamp.Ticks > xP.dtPacketTime.Ticks)
                    {
                        while (true)
                        {
                            if (xSchedule.SendRawSetQueue.IsEmpty)
                                break;

                            if (xSchedule.SendRawSetQueue.TryPeek(out xP))
                            {
                                if (_dtTimeStamp.Ticks > xP.dtPacketTime.Ticks)
                                {
                                    if (!xSchedule.SendRawSetQueue.TryDequeue(out xP))
                                        RetryDequeue(xSchedule.SendRawSetQueue);
                                }
                                else
                                    break;
                            }
                            else
                            {
                                if (RetryPeek(xSchedule.SendRawSetQueue))
                                {
                                    if (_dtTimeStamp.Ticks > xP.dtPacketTime.Ticks)
                                    {
                                        if (!xSchedule.SendRawSetQueue.TryDequeue(out xP))
                                            RetryDequeue(xSchedule.SendRawSetQueue);
                                    }
                                    else
                                        break;
                                }
                           
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region InsertSendQueue Method
        //큐 넣기
        public byte InsertSendQueue(DateTime dtPacket, byte[] ucData, SendRecvCallEvent CallProcess, byte ucSetSendLabel )
        {
            // Queues a reply-expecting packet on SendQueue with the caller's own label; no label
            // is taken from STM. Returns that label, or CommonErrCode if queuing threw. A byte
            // label argument picks this overload over the int one.
            bool bCommon = true;
            byte bLabelNo = ucSetSendLabel;
            try
            {
                XPacket xPacket = new XPacket();
                bool fg = false;
                xPacket.dtPacketTime = dtPacket;
                xPacket.iRetryNum = 0;
                xPacket.bReplayPacket = true;
                xPacket.ucPacketBytes = ucData;
                xPacket.deleCallEvt = CallProcess;

                xPacket.nLabel = bLabelNo;

                xSchedule.SendQueue.Enqueue(xPacket);
            }
            catch (Exception e)
            {
                bCommon = false;
                Platform.Common.Util.LogMessage.MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "Data packet queue insert fail. [Obrolor.Net.Schedule : PacketFlowControl.InsertSendQueue]\\r\\n" + e.Message, ConsoleColor.Red, Platform.Common.Util.LogMessage.LogMessageLevel.DEBUG);
            }
            finally
            {
                if (bCommon == false)
                    bLabelNo = CommonErrCode;
              
            }

            return bLabelNo;
        }
        //큐 넣기
        public byte InsertSendQueue(DateTime dtPacket, byte[] ucData, SendRecvCallEvent CallProcess, bool bUseLabel = false, bool bResponseCall = true, bool bRawData = false )
        {
            // The only overload that accepts just three arguments. The label is STM.GetLabel(-1)
            // when bUseLabel is set, else 0. With bResponseCall the packet waits for a reply in
            // SendQueue, and bRawData adds the same object to SendRawSetQueue for
            // RawStoreQueuePOP. Without it the packet goes to ReplySendQueue and is sent without
            // waiting. Returns the label or CommonErrCode.
            bool bCommon = true;
            byte bLabelNo = 0;
            try
            {
                if (bUseLabel)
                    bLabelNo = STM.GetLabel(-1);

                XPacket xPacket = new XPacket();
                bool fg = false;
                xPacket.dtPacketTime = dtPacket;
                xPacket.iRetryNum = 0; 
                xPacket.bReplayPacket = bResponseCall;
                xPacket.ucPacketBytes = ucData;
                xPacket.deleCallEvt = CallProcess;

                xPacket.nLabel = bLabelNo;

                if (bResponseCall)
                {
                    xSchedule.SendQueue.Enqueue(xPacket);
                    if(bRawData)
                        xSchedule.SendRawSetQueue.Enqueue(xPacket);
                }
                else
                    xSchedule.ReplySendQueue.Enqueue(xPacket);
            }
            catch (Exception e)
            {
                bCommon = false;
                Platform.Common.Util.LogMessage.MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "Data packet queue insert fail. [Obrolor.Net.Schedule : PacketFlowControl.InsertSendQueue]\\r\\n" + e.Message, ConsoleColor.Red, Platform.Common.Util.LogMessage.LogMessageLevel.DEBUG);
            }
            finally
            {
                if (bCommon == false)
                    bLabelNo = CommonErrCode;

            }

            return bLabelNo;
        }
        //큐 넣기
        public byte InsertSendQueue(DateTime dtPacket, byte[] ucData, SendRecvCallEvent CallProcess, int nSelectSendLabel, bool bResponseCall = true, bool bRawData = false)
        {
            // Routes packets the same way as the overload above, but takes the label from
            // STM.GetLabel with the caller's selector. Returns that label or CommonErrCode.
            bool bCommon = true;
            byte bLabelNo = 0;
            try
            {
                bLabelNo = STM.GetLabel(nSelectSendLabel);

                XPacket xPacket = new XPacket();
                bool fg = false;
                xPacket.dtPacketTime = dtPacket;
                xPacket.iRetryNum = 0;
                xPacket.bReplayPacket = bResponseCall;
                xPacket.ucPacketBytes = ucData;
                xPacket.deleCallEvt = CallProcess;

                xPacket.nLabel = bLabelNo;

                if (bResponseCall)
                {
                    xSchedule.SendQueue.Enqueue(xPacket);
                    if (bRawData)
                        xSchedule.SendRawSetQueue.Enqueue(xPacket);
                }
                else
                    xSchedule.ReplySendQueue.Enqueue(xPacket);
            }
            catch (Exception e)
            {
                bCommon = false;
                Platform.Common.Util.LogMessage.MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "Data packet queue insert fail. [Obrolor.Net.Schedule : PacketFlowControl.InsertSendQueue]\\r\\n" + e.Message, ConsoleColor.Red, Platform.Common.Util.LogMessage.LogMessageLevel.DEBUG);
            }
            finally
            {
                if (bCommon == false)
                    bLabelNo = CommonErrCode;

            }

            return bLabelNo;
        }
        #endregion

        #region InsertRecvQueue Method
        //큐 넣기
        public void InsertRecvQueue( byte[] ucData, SendRecvCallEvent CallProcess, byte nLabel, bool bResponseCall = true)
        {
            // Queues a received payload stamped with the current time, for WatchRecvQueue to
            // calculate in arrival order, one at a time.
            XPacket xPacket = new XPacket();
            xPacket.dtPacketTime = DateTime.Now;
            xPacket.iRetryNum = 0;
            xPacket.bReplayPacket = bResponseCall;
            xPacket.ucPacketBytes = ucData;
            xPacket.deleCallEvt = CallProcess;
            xPacket.nLabel = nLabel;

            xSchedule.RecvQueue.Enqueue(xPacket);
        }
        #endregion

        #region Dequeue Method

        //큐 처리
        public XPacket QuerySendFirstDetect()
        {
            // One send pass. When SendQueue has packets and nothing is in flight, the head is
            // peeked rather than dequeued, framed and sent, and it stays until SetSendPacketDrop
            // or SendPacketCycle removes it. Otherwise the in-flight mark is timed out and one
            // ReplySendQueue packet is sent. Returns the packet peeked in whichever branch ran, or
            // null.
            XPacket xPacket = null;


            //일반 통신 처리
            if (!xSchedule.SendQueue.IsEmpty && LastSendInfo == null)
            {
                if (xSchedule.SendQueue.TryPeek(out xPacket))
                {
                    try
                    {
                        // The frame is the label byte followed by the payload: label 3 with
                        // payload {0xAA,0xBB} becomes {3,0xAA,0xBB}.
                        byte[] byteS = new byte[xPacket.ucPacketBytes.Count() + 1];
                        byteS[0] = xPacket.nLabel;
                        Array.Copy(xPacket.ucPacketBytes, 0, byteS, 1, xPacket.ucPacketBytes.Count());

                        #region 개별처리
                        // Only packets expecting a reply are recorded as in flight. That
                        // record is what holds back the next SendQueue packet. It is made before
                        // the send, since the acknowledgement can come back before BeginSend returns.
                        if (xPacket.bReplayPacket)
                        {
                            LastSendInfo = xPacket;
                            LastDT = DateTime.Now;
                            LastByte = LastSendInfo.ucPacketBytes;
                            nLastLabel = LastSendInfo.nLabel;
                        }
                        #endregion

                        // A failed send clears the in-flight mark, so the next pass sends the same
                        // head again.
                        if (!refControlSocket.BeginSend(byteS))
                            LastSendInfo = null;
                        
                    }
                    catch (Exception e)
                    {
                        Platform.Common.Util.LogMessage.MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "SendQueue control failed.[Obrolor.Net.Schedule : PacketFlowControl.QuerySendFirstDetect]\\r\\n" + e.Message, ConsoleColor.Red, Platform.Common.Util.LogMessage.LogMessageLevel.FATAL);
                    }
                }
            }
            else
            {
                // Replies are sent only in this branch, that is while SendQueue is empty or a
                // packet awaits its reply, and at most one goes per pass.
                try
                {
                    if (LastSendInfo != null)
                    {
                        // Once 20100 ms pass without the packet being dropped, the mark is cleared
                        // and the next pass sends the head again. A packet sent at 0 ms is cleared
                        // on the first pass at or after 20100 ms.
                        double dElapsedMs = (DateTime.Now - LastDT).TotalMilliseconds;
                        if (dElapsedMs >= 20100)
                            LastSendInfo = null;
                    }
                }
                catch(Exception e)
                {
                    Platform.Common.Util.LogMessage.MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "LastSendInfo control failed.[Obrolor.Net.Schedule : PacketFlowControl.QuerySendFirstDetect]\\r\\n" + e.Message, ConsoleColor.Red, Platform.Common.Util.LogMessage.LogMessageLevel.FATAL);
                }

				if (!xSchedule.ReplySendQueue.IsEmpty)
				{
					if (xSchedule.ReplySendQueue.TryPeek(out xPacket))
					{
						try
						{
							byte[] byteS = new byte[xPacket.ucPacketBytes.Count() + 1];
							byteS[0] = xPacket.nLabel;
							Array.Copy(xPacket.ucPacketBytes, 0, byteS, 1, xPacket.ucPacketBytes.Count());

							// The reply is dequeued only after a successful send; a failed send
							// leaves it at the head for the next pass.
							if (refControlSocket.BeginSend(byteS))
							{
								if (!xSchedule.ReplySendQueue.TryDequeue(out xPacket))
									RetryDequeue(xSchedule.ReplySendQueue);
							}
						}
						catch (Exception e)
						{
							Platform.Common.Util.LogMessage.MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "ReplySendQueue control failed.[Obrolor.Net.Schedule : PacketFlowControl.QuerySendFirstDetect]\\r\\n" + e.Message, ConsoleColor.Red, Platform.Common.Util.LogMessage.LogMessageLevel.FATAL);
						}
					}
				}
			}

			return xPacket;
        }

        /// <summary>
        /// When nothing is in progress, marks the RecvQueue head as in progress and returns it;
        /// otherwise returns null. The packet stays queued until the completion handler removes it.
        /// </summary>
        public XPacket QueryRecvFirstDetect()
        {
            XPacket xPacket = null;

            if (!xSchedule.RecvQueue.IsEmpty && LastRecvInfo == null)
            {
				if (xSchedule.RecvQueue.TryPeek(out xPacket))
				{
					LastRecvInfo = xPacket;
				}
            }

            return xPacket;
        }

        /// <summary>
        /// Returns the SendQueue head without marking or removing it.
        /// </summary>
        public XPacket GetSendPacketPeek()
        {
            if (!xSchedule.SendQueue.IsEmpty)
            {
                XPacket xPacket = null;
                if (xSchedule.SendQueue.TryPeek(out xPacket))
                    return xPacket;
                
            }

            return null;
        }

        /// <summary>
        /// Unlike GetSendPacketPeek, this also sets LastRecvInfo, so WatchRecvQueue does not hand
        /// out a new head until LastRecvInfo is cleared.
        /// </summary>
        public XPacket GetRecvPacketPeek()
        {
            if (!xSchedule.RecvQueue.IsEmpty)
            {
                XPacket xPacket = null;
                if (xSchedule.RecvQueue.TryPeek(out xPacket))
                    LastRecvInfo = xPacket;

                return xPacket;
            }
            else
                return null;
        }

        /// <summary>
        /// Removes the SendQueue head and clears LastSendInfo, which lets QuerySendFirstDetect send
        /// the next packet. A failed dequeue retries by recursion, and an empty queue only clears
        /// the mark.
        /// </summary>
        public XPacket SetSendPacketDrop()
        {
            XPacket xPacket = null;

            if (!xSchedule.SendQueue.IsEmpty)
            {
                if (xSchedule.SendQueue.TryDequeue(out xPacket))
                    LastSendInfo = null;
                else
                    SetSendPacketDrop();
            }
            else
                LastSendInfo = null;


            return xPacket;
        }

        /// <summary>
        /// Receive counterpart of SetSendPacketDrop; the completion handler calls it after a
        /// successful calculation.
        /// </summary>
        public XPacket SetRecvPacketDrop()
        {
            XPacket xPacket = null;

            if (!xSchedule.RecvQueue.IsEmpty)
            {
                if (xSchedule.RecvQueue.TryDequeue(out xPacket))
                    LastRecvInfo = null;
                else
                    SetRecvPacketDrop();
            }
            else
                LastRecvInfo = null;


            return xPacket;
        }



        #endregion

        #region Packet Retry
        /// <summary>
        /// Closes the in-flight send when the dequeued head is that packet. While its retry count
        /// is below m_iLmtCnt, a copy with the count plus one is queued at the tail; otherwise a
        /// dated error folder is created under the restore directory. LastSendInfo is then cleared.
        /// </summary>
        public void SendPacketCycle()
        {
            if (LastSendInfo != null)
            {
                XPacket xPacket = null;
                if (xSchedule.SendQueue.TryDequeue(out xPacket))
                {
                    if (LastSendInfo == xPacket)
                    {
                        DateTime xPacketTime = xPacket.dtPacketTime;
                        int iRetryN = xPacket.iRetryNum;
                        bool bReplayPack = xPacket.bReplayPacket;
                        Byte[] bucPackBytes = xPacket.ucPacketBytes;
                        SendRecvCallEvent deleSrcEvt = xPacket.deleCallEvt;
                        byte ucLabel = xPacket.nLabel;

                        //재시도 횟수체크
                        if (iRetryN < m_iLmtCnt)
                        {
                            iRetryN++;
                            XPacket xPacketRetry = new XPacket();
                            xPacketRetry.dtPacketTime = xPacketTime;
                            xPacketRetry.iRetryNum = iRetryN;
                            xPacketRetry.bReplayPacket = bReplayPack;
                            xPacketRetry.ucPacketBytes = bucPackBytes;
                            xPacketRetry.deleCallEvt = deleSrcEvt;
                            xPacketRetry.nLabel = ucLabel;

                            xSchedule.SendQueue.Enqueue(xPacketRetry);
                        }
                        else
                        {
                            // Builds a per-day folder path under the restore directory and a file
                            // name from the current time and the socket number.
                            string strPathYear = DateTime.Now.ToString("\\\\yyyy\\\\MM\\\\dd\\\\");
                            string strErrorPath = m_strLoadPos + strPathYear;
                            Directory.CreateDirectory(strErrorPath);
                             strErrorPath += "SendProcessErrorPacket_" + System.DateTime.Now.ToString("yyMMddHHmmssfff") + "_" + m_iNumber.ToString("D2") + ".EPH";
                        }

                        // Clearing the mark lets QuerySendFirstDetect send the next head.
                        LastSendInfo = null;
                    }
                }
            }
        }

        /// <summary>
        /// Receive counterpart of SendPacketCycle, called when a calculation is cancelled or fails.
        /// It dequeues the head and, when that is the packet in progress, requeues a copy while
        /// under the limit or creates the dated error folder, then clears LastRecvInfo.
        /// </summary>
        void RecvPacketCycle()
        {
            if (LastRecvInfo != null)
            {
                XPacket xPacket = null;
                if (xSchedule.RecvQueue.TryDequeue(out xPacket))
                {
                    if (LastRecvInfo == xPacket)
                    {
                        DateTime xPacketTime = xPacket.dtPacketTime;
                        int iRetryN = xPacket.iRetryNum;
                        bool bReplayPack = xPacket.bReplayPacket;
                        Byte[] bucPackBytes = xPacket.ucPacketBytes;
                        SendRecvCallEvent deleSrcEvt = xPacket.deleCallEvt;
                        byte ucLabel = xPacket.nLabel;

                        iRetryN++;
                        //재시도 횟수체크
                        if (iRetryN < m_iLmtCnt)
                        {
                            iRetryN++;
                            XPacket xPacketRetry = new XPacket();
                            xPacketRetry.dtPacketTime = xPacketTime;
                            xPacketRetry.iRetryNum = iRetryN;
                            xPacketRetry.bReplayPacket = bReplayPack;
                            xPacketRetry.ucPacketBytes = bucPackBytes;
                            xPacketRetry.deleCallEvt = deleSrcEvt;
                            xPacketRetry.nLabel = ucLabel;

                            xSchedule.RecvQueue.Enqueue(xPacketRetry);
                        }
                        else
                        {
                            string strPathYear = DateTime.Now.ToString("\\\\yyyy\\\\MM\\\\dd\\\\");
                            string strErrorPath = m_strLoadPos + strPathYear;
                            Directory.CreateDirectory(strErrorPath);
                            strErrorPath += "RecvProcessErrorPacket_" + System.DateTime.Now.ToString("yyMMddHHmmssfff") + "_" + m_iNumber.ToString("D2") + ".EPH";
                        }

                        // Clearing the mark lets QueryRecvFirstDetect hand the next head to the
                        // calculator.
                        LastRecvInfo = null;
                    }
                }
            }
        }
        #endregion

        #endregion
    }
}
