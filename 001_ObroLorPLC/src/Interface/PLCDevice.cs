/*
 * Wraps one MELSEC connection from the Dsu.PLC library: DevOpen builds the connection from the
 * string and number properties, AddDevices registers tags on it, and SingleScanStartAsync starts
 * the exchange loop and waits until the count of value-change events reaches the tag count. Each
 * change is passed to FuncEvtHndl as "name;value" text. Writes and reads go straight through the
 * connection's McProtocol. DevOpen must run before the other connection members, since they all
 * use the connection it creates.
 */
using ObroLor.Net.Platform.Common.Event;
using ObroLor.Net.Platform.Common.Util.LogMessage;
using Dsu.PLC.Common;
using Dsu.PLC.Melsec;
using System;
using System.Diagnostics;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading;

namespace ObroLor.PLC.Interface
{
    public class PLCDevice
    {
        private MxConnection _conn;

        #region Property

        public FunctionEventHandler FuncEvtHndl { get; set; }

        public string CPU_TYPE_STR { get; set; }

        public string PLC_IP_ADDR { get; set; }

        public int PLC_PORT_NUMBER { get; set; }

        public string CONNECTION_TYPE_STR { get; set; }

        public int TIMEOUT { get; set; }

        public bool READPORT { get; set; }

        public string DeviceID { get; set; }
        #endregion

        public bool DevClose()
        {
            return this._conn.Disconnect();
        }

        public bool DevOpen()
        {
            try
            {
                // Only "TCP", in any case, selects TCP; any other text, such as "UDP" or a
                // misspelling, selects UDP, and a null string throws and makes DevOpen return
                // false.
                Dsu.PLC.TransportProtocol protocol = this.CONNECTION_TYPE_STR.ToUpper() == "TCP" ? Dsu.PLC.TransportProtocol.Tcp : Dsu.PLC.TransportProtocol.Udp;

                // Convert.ToUInt16 throws for ports outside 0 to 65535, and the catch below turns
                // that into false.
                this._conn = new MxConnection(new MxConnectionParameters(this.PLC_IP_ADDR, System.Convert.ToUInt16(this.PLC_PORT_NUMBER), protocol));

                return this._conn.Connect();
            }
            catch (Exception ex)
            {
                ObroLor.Net.Platform.Common.Util.LogMessage.MessageOutput.ConsoleWrite(ex.Message, ConsoleColor.Red, LogMessageLevel.Exception);

                return false;
            }
        }

        public bool AddDevices(string deviceNames)
        {
            this._conn.CreateTag(deviceNames);
            return true;
        }

        public async System.Threading.Tasks.Task SingleScanStartAsync()
        {
            // With no tags no change event can arrive, so returning here avoids waiting out the
            // full timeout.
            if (this._conn.Tags.Count == 0) return;

            int readCount = 0;
            this._conn.PerRequestDelay = this.TIMEOUT;
            // readCount counts change events, so the wait below ends once the number of events
            // reaches the number of tags.
            this._conn.Subject.OfType<TagValueChangedEvent>().Subscribe(delegate (TagValueChangedEvent evt)
            {
                readCount++;
                this.EventTag((MxTag)evt.Tag);
            });

            // The returned task is not awaited, so the method goes on to the wait while the loop
            // runs.
            this._conn.StartDataExchangeLoopAsync();

            Stopwatch xSW = new Stopwatch();
            xSW.Start();

            bool bSuccess = true;
            while (true)
            {
                if (!(this._conn.Tags.Count > readCount)) break;

                // Polls every 50 ms; for example, with 10 tags and only 7 events after 5 seconds,
                // the loop stops and the trouble message is logged.
                Thread.Sleep(50);

                if (xSW.ElapsedMilliseconds > 5 * 1000/* 5 seconds*/)
                {
                    bSuccess = false;
                    break;
                }
            }

            if (!bSuccess)
            {
                ObroLor.Net.Platform.Common.Util.LogMessage.MessageOutput.ConsoleWrite("Trouble in Single Scan Start Async", ConsoleColor.Red, LogMessageLevel.Exception);
            }
        }

        /// <summary>
        /// event on tag value change
        /// </summary>
        /// <param name="tag"></param>
        private void EventTag(MxTag tag)
        {
            // A bit device is sent as 1 or 0, as in "name;1"; any other device sends the
            // ToString() of its value.
            if (tag.IsBitDevice) this.FuncEvtHndl.DoReceive(this, tag.Name + ";" + (Convert.ToBoolean(tag.Value) ? 1 : 0).ToString());
            else this.FuncEvtHndl.DoReceive(this, tag.Name + ";" + tag.Value.ToString());
        }

        /// <summary>
        /// Writes a single bit; only a return code of 0 maps to true.
        /// </summary>
        public bool WriteBitDevice(string strDeviceWrite, int[] value)
        {
            // address, size, values
            return this._conn.McProtocol.SetBitDevice(strDeviceWrite, 1, value) == 0;
        }

        public bool WriteDevice(string strDeviceWrite, int value)
        {
            return this._conn.McProtocol.SetDevice(strDeviceWrite, value) == 0;
        }

        /// <summary>
        /// A read the PLC does not answer throws, so no value comes back for it.
        /// </summary>
        public int ReadDevice(string strDeviceRead)
        {
            int value;
            // A nonzero return code throws with the device name instead of returning a value.
            if (this._conn.McProtocol.GetDevice(strDeviceRead, out value) != 0) throw new Exception("Cannot read " + strDeviceRead);
            return value;
        }

        public string GetModuleName()
        {
            // Strips ".dll" from the executing assembly's module file name, so "X.dll" becomes
            // "X".
            return Assembly.GetExecutingAssembly().ManifestModule.Name.Replace(".dll", string.Empty);
        }
    }
}
