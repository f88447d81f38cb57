/*
 * Manages one PLC link for callers by storing the connection settings and handlers, opening the
 * link in the background, and forwarding scans, reads and writes to a PLCDeviceMXC. OpenDevice
 * returns at once, after which a task pings the host until it answers and then runs ConnectToPLC,
 * which sets IsOpened. Every forwarding method checks IsOpened first and returns an empty or false
 * result while the link is not open. Templates must therefore be added only after the connection
 * completes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using System.Threading;

using ObroLor.Net.Platform.Common.Event;
using ObroLor.Net.Platform.Common.Util;
using ObroLor.Net.Platform.Common.Util.LogMessage;

namespace ObroLor.PLC.Interface.MxComponent
{
    public class PLCModMxCMgr
    {
        public PLCDeviceMXC plcMXCompDev;
        public PLCConnectionInfo PLCInfo;
        public FunctionEventHandler EventAlwaysUpdate { get; set; }
        public FunctionEventHandler EventChangeUpdate { get; set; }

        /// <summary>
        /// Set only by ConnectToPLC and CloseDevice, and it gates every forwarding method.
        /// </summary>
        public bool IsOpened { get; set; } = false;

        public PLCModMxCMgr(PLCConnectionInfo infoinput, FunctionEventHandler evtHndlAlways, FunctionEventHandler evtHndlChanges)
        {
            PLCInfo = infoinput;
            EventAlwaysUpdate = evtHndlAlways;
            EventChangeUpdate = evtHndlChanges;
        }

        public bool CloseDevice()
        {
            // If no device was ever created, closing counts as success and IsOpened is left
            // unchanged.
            if (plcMXCompDev == null)
                return true;

            bool bRes = plcMXCompDev.DevClose();

            // A failed close leaves IsOpened true and returns false.
            IsOpened = !bRes;
            return bRes;
        }
        
        public bool OpenDevice()
        {
            // An already open link returns true without reconnecting.
            if (IsOpened) return IsOpened;

            // A new device is created on every open, so templates registered before a reconnect
            // are lost and must be added again.
            plcMXCompDev = new PLCDeviceMXC();
            // Port carries the logical station number here, which DevOpen passes to the
            // connection.
            plcMXCompDev.STATION_ID = Convert.ToInt32(PLCInfo.Port);

            plcMXCompDev.EventAlwaysUpdate = this.EventAlwaysUpdate;
            plcMXCompDev.EventChangeUpdate = this.EventChangeUpdate;

            var task = new Task<bool>(() => PingToPLC());
            task.Start();
            // ContinueWith runs ConnectToPLC even if the ping task faulted, for example when
            // Ping.Send throws. Its result and exceptions are not observed by this method.
            task.ContinueWith((x) => ConnectToPLC());

            return true;
        }

        public bool PingToPLC()
        {
            try
            {
                Ping ping = new Ping();
                int nTryCount = 0;

                // Repeats once a second with no limit until a reply succeeds, so the open waits
                // for as long as the host is unreachable.
                while (true)
                {
                    PingReply reply = ping.Send(PLCInfo.IP);

                    if (reply.Status == IPStatus.Success)
                    {
                        break;
                    }
                    else
                    {
                        MessageOutput.ConsoleWrite($"PLC Connection Failed. Retry #{nTryCount} - IP:{PLCInfo.IP}, Station ID:{PLCInfo.Port}", ConsoleColor.Red, LogMessageLevel.Fatal);
                    }

                    Thread.Sleep(1000);
                    nTryCount++;
                }

                return true;
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite(" - PLC Connection error: " + PLCInfo.Name
                    + ", " + PLCInfo.IP + ":" + PLCInfo.Port + " - " + PLCInfo.ConnectionType, ConsoleColor.Blue);
                MessageOutput.ConsoleWrite("   -> Reason: " + e.Message, ConsoleColor.Blue);
                throw;
            }
        }

        public bool ConnectToPLC()
        {
            try
            {
                // DevOpen reports a failure as false rather than throwing.
                IsOpened = plcMXCompDev.DevOpen();
                // A failed open drops the device; the methods below check IsOpened first.
                if (IsOpened == false) this.plcMXCompDev = null;

                MessageOutput.ConsoleWrite("PLC Connection Success. - IP:" + PLCInfo.IP + ", Port:" + PLCInfo.Port + " ", ConsoleColor.Green);

                return this.IsOpened;
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite(" - PLC Connection error: " + PLCInfo.Name
                    + ", " + PLCInfo.IP + ":" + PLCInfo.Port + " - " + PLCInfo.ConnectionType, ConsoleColor.Blue);
                MessageOutput.ConsoleWrite("   -> Reason: " + e.Message, ConsoleColor.Blue);
                throw;
            }
        }

        public void SingleScanStartAsync()
        {
            if (!this.IsOpened) return;
            this.plcMXCompDev.SingleScanStartAsync();
        }

        public void NowScanDataArea()
        {
            if (!this.IsOpened) return;
            this.plcMXCompDev.NowDataAreaScan();
        }

        public void StartMonitor()
        {
            if (!this.IsOpened) return;
            this.plcMXCompDev.StartMonitor();
        }

        public void StopMonitor()
        {
            if (!this.IsOpened) return;
            this.plcMXCompDev.StopMonitor();
        }

        /// <summary>
        /// A duplicate PLCAddress makes the dictionary throw, which is logged and reported as
        /// false. A call made before the link opens also returns false.
        /// </summary>
        public bool AddDevices(PLCAddressTemplate deviceReg, bool bOperation)
        {
            try
            {
                if (!this.IsOpened) return false;

                if (bOperation) this.plcMXCompDev.AddOperationDevices(deviceReg);
                else this.plcMXCompDev.AddDataDevices(deviceReg);

                return true;
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite(" - PLC Connection AddDevices: " + PLCInfo.Name
                    + ", " + PLCInfo.IP + ":" + PLCInfo.Port + " - " + PLCInfo.ConnectionType, ConsoleColor.Blue);
                MessageOutput.ConsoleWrite("   -> Reason: " + e.Message, ConsoleColor.Blue);
                return false;
            }
        }

        /// <summary>
        /// Read results are ignored, and a failed read leaves that template unchanged.
        /// </summary>
        public void UpdateArea(List<PLCAddressTemplate> vTemplates, bool bRefineWrongChar)
        {
            if (!this.IsOpened) return;
            foreach (var x in vTemplates)
                this.plcMXCompDev.UpdateDevice(x, bRefineWrongChar);
        }

        public void UpdateSelectArea(PLCAddressTemplate keyTemplate, bool bRefineWrongChar)
        {
            if (!this.IsOpened) return;
            this.plcMXCompDev.UpdateDevice(keyTemplate, bRefineWrongChar);
        }


        /// <summary>
        /// Answers from cached values, so it reflects the last scan or read rather than the PLC's
        /// current state.
        /// </summary>
        public string GetDeviceValue(PLCAddressTemplate tmplt)
        {
            try
            {
                if (!this.IsOpened) return string.Empty;

                return this.plcMXCompDev.GetDeviceValue(tmplt);
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite("PLC Device Get Value Error: " + tmplt.PLCAddress, ConsoleColor.Red);
                MessageOutput.ConsoleWrite(" - Detail: " + e.Message, ConsoleColor.Red);
                throw;
            }
        }

        public string ReadDevice(PLCAddressTemplate tmplt, bool bAsciiReverse = false)
        {
            try
            {
                if (!this.IsOpened) return string.Empty;

                // A read that failed gives nothing, as a closed link does.
                if (this.plcMXCompDev.UpdateDevice(tmplt, true, bAsciiReverse) == null) return string.Empty;
                return tmplt.Value;
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite("PLC Device Reading Error: " + tmplt.PLCAddress, ConsoleColor.Red);
                MessageOutput.ConsoleWrite(" - Detail: " + e.Message, ConsoleColor.Red);
                throw;
            }
        }

        /// <summary>
        /// Format errors in the value are logged and rethrown; a write that fails without throwing
        /// returns false.
        /// </summary>
        public bool WriteDevice(PLCAddressTemplate tmplt, string value)
        {
            try
            {
                if (!this.IsOpened) return false;

                return this.plcMXCompDev.WriteDevice(tmplt, value);
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite("PLC Device Writting Error: " + tmplt.PLCAddress, ConsoleColor.Red);
                MessageOutput.ConsoleWrite(" - Detail: " + e.Message, ConsoleColor.Red);
                throw;
            }
        }
    }
}
