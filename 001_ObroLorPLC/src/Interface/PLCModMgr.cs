/*
 * Wraps one PLC device connection described by a PLCConnectionInfo. OpenDevice builds a fresh
 * PLCDevice, copies the connection settings into it and returns at once, while a background task
 * pings the PLC until it answers and then opens the device. IsOpened becomes true only when that
 * open succeeds, and until then every read, write and scan call returns early. Strings the device
 * sends through its event handler are split into an address and a value and raised as EventPLC.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using ObroLor.Net.Platform.Common.Event;
using ObroLor.Net.Platform.Common.Util.LogMessage;

namespace ObroLor.PLC.Interface
{
    public class PLCModMgr
    {
        public bool IsOpened { get; set; } = false;
        public FunctionEventHandler FuncEvtHndl;
        public PLCDevice plcDev;
        public PLCConnectionInfo PLCInfo;
        public event PLCCommDefinition.EventPLCHandler EventPLC;

        public PLCModMgr(PLCConnectionInfo infoinput)
        {
            PLCInfo = infoinput;
        }

        /// <summary>
        /// IsOpened becomes false only when DevClose reports success, and the method returns that
        /// result; with no device there is nothing to close.
        /// </summary>
        public bool CloseDevice()
        {
            // If no device was ever built, or a failed open dropped it, there is nothing to close,
            // so success is reported.
            if (plcDev == null)
                return true;

            var bret = plcDev.DevClose();
            IsOpened = !bret;
            return bret;
        }

        public bool OpenDevice()
        {
            // Returns true at once when already open, so a second call neither rebuilds the device
            // nor adds a second handler.
            if (IsOpened)
                return IsOpened;

            plcDev = new PLCDevice();
            FuncEvtHndl = new FunctionEventHandler();
            plcDev.FuncEvtHndl = FuncEvtHndl;
            // Each open creates a new handler and a new device; received data is cast to String
            // before parsing.
            FuncEvtHndl.OnReceive += (sender, data) => FuncEvtHndl_OnPLCReceive(sender, (String)data);

            plcDev.DeviceID = PLCInfo.Name;
            plcDev.CPU_TYPE_STR = PLCInfo.CPUType;
            plcDev.PLC_IP_ADDR = PLCInfo.IP;
            plcDev.PLC_PORT_NUMBER = Convert.ToInt32(PLCInfo.Port);
            // Any ConnectionType other than exactly "UDP", including null or lower-case "udp",
            // gives TCP.
            plcDev.CONNECTION_TYPE_STR = PLCInfo.ConnectionType == "UDP" ? "UDP" : "TCP";
            // READPORT is true only when RWType is exactly the text "Read"; a ReadWrite or Write
            // connection gets false.
            plcDev.READPORT = PLCInfo.RWType == PLCCommDefinition.ePLCRWType.Read.ToString();
            plcDev.TIMEOUT = Convert.ToInt32(PLCInfo.Timeout);

            var task1 = new Task<bool>(() => PingToPLC());
            task1.Start();
            // The default ContinueWith runs ConnectToPLC even if the ping task ended with an
            // exception. The method returns true before either step finishes, so callers have to
            // watch IsOpened.
            var task2 = task1.ContinueWith(x => ConnectToPLC());

            return true;
        }

        public bool PingToPLC()
        {
            try
            {
                var ping = new Ping();
                int n = 0;
                // Retries once a second with no limit and logs the count of failed attempts, so
                // this task ends only on a successful reply or an exception from Send.
                while (true)
                {
                    var reply = ping.Send(PLCInfo.IP);

                    // share cable일 경우 32초 path가 끊어지므로 여기서 연결이 되더라도 device접속에 실패하는 경우가 발생한다.
                    if (reply.Status == IPStatus.Success) break;
                    MessageOutput.ConsoleWrite($"PLC Connection Failed. Retry #{n} - IP:{PLCInfo.IP}, Port:{PLCInfo.Port}", ConsoleColor.Red, LogMessageLevel.Err);
                    Thread.Sleep(1000);
                    n++;
                }
                return true;
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite(" - PLC Connection error: " + PLCInfo.Name + ", " + PLCInfo.IP + ":" + PLCInfo.Port + " - " + PLCInfo.ConnectionType, ConsoleColor.Blue,LogMessageLevel.Debug);
                MessageOutput.ConsoleWrite("   -> Reason: " + e.Message, ConsoleColor.Blue,LogMessageLevel.Debug);
                throw;
            }
        }

        public bool ConnectToPLC()
        {
            try
            {
                // A failed open drops the device reference. The next OpenDevice call builds a
                // fresh one; until then CloseDevice has nothing to close.
                IsOpened = plcDev.DevOpen();
                if (!IsOpened)
                    plcDev = null;
                MessageOutput.ConsoleWrite("PLC Connection Success. - IP:" + PLCInfo.IP + ", Port:" + PLCInfo.Port + " ",
                    ConsoleColor.Green,LogMessageLevel.Debug);
                return IsOpened;
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite(" - PLC Connection error: " + PLCInfo.Name + ", " + PLCInfo.IP + ":" + PLCInfo.Port + " - " + PLCInfo.ConnectionType, ConsoleColor.Blue,LogMessageLevel.Debug);
                MessageOutput.ConsoleWrite("   -> Reason: " + e.Message, ConsoleColor.Blue,LogMessageLevel.Debug);
                throw;
            }
        }

        private void FuncEvtHndl_OnPLCReceive(Object sender, String data)
        {
            // Messages without ';' are ignored. Only the first two fields are used: "D100;5"
            // raises EventPLC("D100", 5), and a second field that isn't a number makes
            // Convert.ToInt32 throw.
            if (!data.Contains(";")) return;
            var addr = data.Split(';')[0];
            var value = Convert.ToInt32(data.Split(';')[1]);
            EventPLC?.Invoke(addr, value);
        }

        public async Task SingleScanStartAsync()
        {
            if (!IsOpened) return;
            await plcDev.SingleScanStartAsync();
        }

        public bool AddDevices(string deviceNames)
        {
            if (!IsOpened) return false;
            return plcDev.AddDevices(deviceNames);
        }

        /// <summary>
        /// Returns -1 when not opened, so callers can't tell this from a device value of -1.
        /// </summary>
        public int ReadDevice(string deviceName)
        {
            try
            {
                if (!IsOpened) return -1;
                return plcDev.ReadDevice(deviceName);
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite("PLC Device Reading Error: " + deviceName, ConsoleColor.Red,LogMessageLevel.Debug);
                MessageOutput.ConsoleWrite(" - Detail: " + e.Message, ConsoleColor.Red,LogMessageLevel.Debug);
                throw;
            }
        }

        public bool WriteDevice(string deviceName, int value)
        {
            if (!IsOpened) return false;
            return plcDev.WriteDevice(deviceName, value);
        }

        public bool WriteBitDevice(string deviceName, int[] value)
        {
            if (!IsOpened) return false;
            return plcDev.WriteBitDevice(deviceName, value);
        }
    }
}
