/*
 * Manages one PLC connection entry. OpenDevice creates a PLCDeviceMXC, copies the entry's settings
 * into it and connects in the background after pinging until the host answers. IsOpened reports
 * the outcome and gates every read, write and tag registration, which give false, -1 or null while
 * the connection is not open. Tag-change strings from the device come back through
 * FuncEvtHndl_OnPLCReceive and are raised again as EventPLC with a parsed address and integer
 * value.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using ObroLor.Net.Platform.Common.Event;
using ObroLor.Net.Platform.Common.Util.LogMessage;

namespace ObroLor.PLC.Interface.McProtocol
{
    public class PLCModMxCMgr
    {
        /// <summary>
        /// Null until OpenDevice runs, and set back to null when the connect fails.
        /// </summary>
        public PLCDeviceMXC    plcDev;
        public string          CPU_TYPE_STR { get; set; }
        public string          PLC_IP_ADDR { get; set; }
        public int             PLC_PORT_NUMBER { get; set; }
        public string          CONNECTION_TYPE_STR { get; set; }
        public int             TIMEOUT { get; set; }
        /// <summary>
        /// Set by the background connect, so callers poll it after OpenDevice.
        /// </summary>
        public bool            IsOpened { get; set; } = false;

        public event PLCCommDefinition.EventPLCHandler EventPLC;
        public FunctionEventHandler EventAlwaysUpdate { get; set; }
        public FunctionEventHandler EventChangeUpdate { get; set; }

        private PLCConnectionInfo   PLCInfo;

        public PLCModMxCMgr(PLCConnectionInfo infoinput)
        {
            this.PLCInfo = infoinput;
        }

        /// <summary>
        /// PLC 종료
        /// </summary>
        public bool CloseDevice()
        {
            // A device that was never created counts as closed.
            if (plcDev == null)
                return true;

            //  PLC 장비 연결 종료  
            var res = plcDev.DevClose();
            // IsOpened becomes false only when Disconnect reports success, and the method returns
            // that result.
            IsOpened = !res;

            return res;
        }

        /// <summary>
        /// PLC 장비 연결
        /// </summary>
        public bool OpenDevice()
        {
            // An open connection is kept and true is returned. While an earlier connect is still
            // pending, IsOpened is false, so a new device replaces the old one.
            if (IsOpened) return IsOpened;

            //  PLC 장비 새로 생성
            plcDev = new PLCDeviceMXC();

            //  Event Handler 생성
            EventChangeUpdate = new FunctionEventHandler();
            // The device reports tag changes through this handler, which is wired to
            // FuncEvtHndl_OnPLCReceive below.
            plcDev.FuncEvtHndl = EventChangeUpdate;

            plcDev.DeviceID = PLCInfo.Name;
            plcDev.CPU_TYPE_STR = PLCInfo.CPUType;
            plcDev.PLC_IP_ADDR = PLCInfo.IP;
            plcDev.PLC_PORT_NUMBER = Convert.ToInt32(PLCInfo.Port);
            // Only the exact string "UDP" selects UDP; anything else, including lowercase "udp",
            // becomes TCP.
            plcDev.CONNECTION_TYPE_STR = (PLCInfo.ConnectionType != "UDP") ? "TCP" : "UDP";
            // True only for the Read role.
            plcDev.READPORT = (PLCInfo.RWType == PLCCommDefinition.ePLCRWType.Read.ToString()) ? true : false;
            plcDev.TIMEOUT = Convert.ToInt32(PLCInfo.Timeout);
            EventChangeUpdate.OnReceive += FuncEvtHndl_OnPLCReceive;

            var taskPing = new System.Threading.Tasks.Task<bool>(() => PingToPLC());
            taskPing.Start();

            // ContinueWith with default options runs ConnectToPLC after the ping task ends,
            // whether the ping succeeded or threw.
            var taskConnect = taskPing.ContinueWith((x) => ConnectToPLC());

            // Returns true before the connect has finished.
            return true;
        }

        /// <summary>
        /// Ping
        /// </summary>
        public bool PingToPLC()
        {
            // Retries once a second with no limit until a ping succeeds. It ends only on success
            // or on an exception from Ping, which is logged and rethrown. The retry number in the
            // log starts at 0.
            try
            {
                Ping ping = new Ping();

                var nCount = 0;
                while (true)
                {
                    PingReply reply = ping.Send(plcDev.PLC_IP_ADDR);
                    if (reply.Status == IPStatus.Success) break;
                    else MessageOutput.ConsoleWrite(string.Format("PLC Connection Failed. Retry #{0} - IP:{1}, Port:{2}", nCount, plcDev.PLC_IP_ADDR, plcDev.PLC_PORT_NUMBER), ConsoleColor.Red, LogMessageLevel.Critical);

                    System.Threading.Thread.Sleep(1000);
                    nCount++;
                }

                return true;
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite(" - PLC Connection error: " + PLCInfo.Name + ", " + PLCInfo.IP + ":" + PLCInfo.Port + " - " + PLCInfo.ConnectionType, ConsoleColor.Blue, LogMessageLevel.Information);
                MessageOutput.ConsoleWrite("   -> Reason: " + e.Message, ConsoleColor.Blue, LogMessageLevel.Information);
                throw;
            }
        }

        public bool ConnectToPLC()
        {
            try
            {
                IsOpened = plcDev.DevOpen();
                if (!IsOpened)
                {
                    // With the device dropped, CloseDevice later reports true without
                    // disconnecting.
                    plcDev = null;
                    return false;
                }

                MessageOutput.ConsoleWrite(string.Format("PLC Connection Success. - IP:{0}, Port:{1} ", plcDev.PLC_IP_ADDR, plcDev.PLC_PORT_NUMBER), ConsoleColor.Green, LogMessageLevel.Information);
                return IsOpened;
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite(" - PLC Connection error: " + PLCInfo.Name + ", " + PLCInfo.IP + ":" + PLCInfo.Port + " - " + PLCInfo.ConnectionType, ConsoleColor.Blue, LogMessageLevel.Information);
                MessageOutput.ConsoleWrite("   -> Reason: " + e.Message, ConsoleColor.Blue, LogMessageLevel.Information);
                throw;
            }
        }

        /// <summary>
        /// Expects "address;value": "D100;42" raises EventPLC with "D100" and 42. Strings without
        /// ';' are ignored, and a value that is not an integer makes Convert.ToInt32 throw.
        /// </summary>
        private void FuncEvtHndl_OnPLCReceive(object sender, object objdata)
        {
            var data = objdata as string;
            if (data == null) return;

            if (data.Contains(";"))
            {
                var address = data.Split(new[] { ';' })[0];
                var value = Convert.ToInt32(data.Split(new[] { ';' })[1]);
                
                EventPLC?.Invoke(address, value);
            }
        }
        
        public async Task SingleScanStartAsync()
        {
            // When not open, returns without starting a scan, so no change events are raised.
            if (!IsOpened) return; 
            await plcDev.SingleScanStartAsync();
        }

        public bool AddDevices(string deviceNames)
        {
            return (IsOpened) ? plcDev.AddDevices(deviceNames) : false;
        }
        
        public int ReadDevice(string deviceName)
        {
            try
            {
                // Gives -1 when not open; device read failures are logged and rethrown.
                return (IsOpened) ? plcDev.ReadDevice(deviceName) : -1;
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite(@"PLC Device Reading Error in PLCModMxCMgr: " + deviceName, ConsoleColor.Red, LogMessageLevel.Information);
                MessageOutput.ConsoleWrite(@" - Detail: " + e.Message, ConsoleColor.Red, LogMessageLevel.Information);
                throw;       
            }
        }

        public int[] ReadBlockDevice(string deviceName, int nLength)
        {
            try
            {
                // Gives null when not open, which GetReadValues in PLCCommMcPMgr treats as no
                // values.
                return (IsOpened) ? plcDev.ReadBlockDevice(deviceName, nLength) : null;
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite(@"PLC Device Reading Error in PLCModMxCMgr: " + deviceName, ConsoleColor.Red, LogMessageLevel.Information);
                MessageOutput.ConsoleWrite(@" - Detail: " + e.Message, ConsoleColor.Red, LogMessageLevel.Information);
                throw;
            }
        }

        /// <summary>
        /// Writes report false when the connection is not open.
        /// </summary>
        public bool WriteDevice(string deviceName, int value)
        {
            return (IsOpened) ? plcDev.WriteDevice(deviceName, value) : false;
        }

        public bool WriteBlockDevice(string deviceName, int nLength, int[] aValues)
        {
            return (IsOpened) ? plcDev.WriteBlockDevice(deviceName, nLength, aValues) : false;
        }

        public bool WriteBitDevice(string deviceName, int[] value)
        {
            return (IsOpened) ? plcDev.WriteBitDevice(deviceName, value) : false;
        }
    }
}
