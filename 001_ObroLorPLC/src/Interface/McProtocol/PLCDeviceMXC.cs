/*
 * Wraps one MxConnection to a Melsec PLC. DevOpen builds and connects it over TCP or UDP,
 * AddDevices creates tags, and SingleScanStartAsync starts the data exchange loop. That loop's
 * tag-change events go to FuncEvtHndl as "name;value" strings. Direct reads and writes call the
 * connection's McProtocol methods, where a return code of 0 means success. DevOpen must run first,
 * because every other member uses the connection it creates.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Reflection;
using ObroLor.Net.Platform.Common.Event;
using ObroLor.Net.Platform.Common.Util.LogMessage;
using Dsu.PLC;
using Dsu.PLC.Common;
using Dsu.PLC.Melsec;

namespace ObroLor.PLC.Interface.McProtocol
{
    public class PLCDeviceMXC
    {
        public FunctionEventHandler FuncEvtHndl { get; set; }

        public string CPU_TYPE_STR { get; set; }
        public string PLC_IP_ADDR { get; set; }
        public int PLC_PORT_NUMBER { get; set; }
        public string CONNECTION_TYPE_STR { get; set; }
        public int TIMEOUT { get; set; }
        public bool READPORT { get; set; }


        public string DeviceID { get; set; }

        //  Tags
        private MxConnection _conn;

        /// <summary>
        /// Needs a prior DevOpen; until then the connection field is null.
        /// </summary>
        public bool DevClose()
        {
            return _conn.Disconnect();
        }

        public bool DevOpen()
        {
            try
            {
                // Any type other than "TCP", ignoring case, selects UDP. A port above 65535 makes
                // Convert.ToUInt16 throw, which is logged and gives false.
                TransportProtocol connType = CONNECTION_TYPE_STR.ToUpper() == "TCP" ? TransportProtocol.Tcp : TransportProtocol.Udp;

                _conn = new MxConnection(new MxConnectionParameters(PLC_IP_ADDR, Convert.ToUInt16(PLC_PORT_NUMBER), connType));
                return _conn.Connect();
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite(e.Message, ConsoleColor.Red, LogMessageLevel.Critical);
                return false;
            }
        }

        /// <summary>
        /// Returns true whenever CreateTag does not throw.
        /// </summary>
        public bool AddDevices(string deviceNames)
        {
            _conn.CreateTag(deviceNames);

            return true;
        }

        /// <summary>
        /// Contains no await, so it runs to completion on the caller's thread, wait loop included,
        /// before returning a finished task. readCount counts change events, not distinct tags. The
        /// wait therefore ends once as many events as tags have arrived, or after 5000 ms, and a
        /// timeout is only logged.
        /// </summary>
        public async Task SingleScanStartAsync()
        {
            if (_conn.Tags.Count == 0) return;

            var readCount = 0;
            // TIMEOUT from the connection settings is used as the delay between requests.
            _conn.PerRequestDelay = TIMEOUT;
            _conn.Subject.OfType<TagValueChangedEvent>().Subscribe(evt =>
            {
                readCount++;
                EventTag((Dsu.PLC.Melsec.MxTag) evt.Tag);
            });
            _conn.StartDataExchangeLoopAsync();

            var xSW = new Stopwatch();
            xSW.Start();

            var bSuccess = true;
            while (_conn.Tags.Count > readCount)
            {
                System.Threading.Thread.Sleep(50);
                if (xSW.ElapsedMilliseconds > 5000)
                {
                    bSuccess = false;
                    break;
                }
            }
            if (!bSuccess)
            {
                MessageOutput.ConsoleWrite("Trouble in Single Scan Start Async", ConsoleColor.White, LogMessageLevel.Critical);
            }
        }

        private void EventTag(MxTag tag)
        {
            // Bit tags are sent as 1 or 0 and word tags as their value, for example "M10;1" or
            // "D100;42". PLCModMxCMgr splits these strings on ';'.
            if (tag.IsBitDevice) FuncEvtHndl.DoReceive(this, tag.Name + ";" + (Convert.ToBoolean(tag.Value) ? 1 : 0).ToString());
            else FuncEvtHndl.DoReceive(this, tag.Name + ";" + (tag.Value).ToString());
        }

        public bool WriteBitDevice(string strDeviceWrite, int[] value)
        {
            return _conn.McProtocol.SetBitDevice(strDeviceWrite, 1, value) == 0;
        }

        public bool WriteDevice(string strDeviceWrite, int value)
        {
            return _conn.McProtocol.SetDevice(strDeviceWrite, value) == 0;
        }

        public bool WriteBlockDevice(string strDeviceWrite, int nLength, int[] nValues)
        {
            return _conn.McProtocol.WriteDeviceBlock(strDeviceWrite, nLength, nValues) == 0;
        }

        /// <summary>
        /// A read the PLC does not answer throws, so no value comes back for it.
        /// </summary>
        public int ReadDevice(string strDeviceRead)
        {
            int value;
            if (_conn.McProtocol.GetDevice(strDeviceRead, out value) != 0) throw new Exception("Cannot read " + strDeviceRead);

            return value;
        }

        /// <summary>
        /// Failures, including a non-zero return code, are logged and rethrown to the caller.
        /// </summary>
        public int[] ReadBlockDevice(string strDeviceRead, int nLength)
        {
            try
            {
                int[] readValue = new int[nLength];
                int returnValue = _conn.McProtocol.ReadDeviceBlock(strDeviceRead, nLength, readValue);
                if (returnValue != 0) throw new Exception("Cannot read " + strDeviceRead);

                return readValue;
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite(string.Format("Trouble in McComponent during ReadBlockDevice:{0} - {1}", strDeviceRead, nLength), ConsoleColor.White, LogMessageLevel.Critical);
                MessageOutput.ConsoleWrite("\t- Error Message " + e.Message, ConsoleColor.White, LogMessageLevel.Critical);

                throw;
            }
        }

        /// <summary>
        /// An assembly module named "Name.dll" gives "Name".
        /// </summary>
        public string GetModuleName()
        {
            return Assembly.GetExecutingAssembly().ManifestModule.Name.Replace(".dll", string.Empty);
        }
    }
}
