/*
 * Polls PLC device values through a PLCMxComponent connection and keeps them in PLCAddressTemplate
 * entries held in two maps keyed by PLC address. Operation entries are scanned in a loop and
 * reported through two events, while data entries are read only on demand. DevOpen must run first;
 * until it does, reads return null and entries keep their values. Every scan takes one static
 * lock, so scans of all instances run one at a time. UpdateDevice reads a value into a template,
 * GetDeviceValue returns the cached value, and WriteDevice writes a value given as a string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Threading;

using ObroLor.Net.Platform.Common.Util;
using ObroLor.Net.Platform.Common.Util.LogMessage;
using ObroLor.Net.Platform.Common.Event;

namespace ObroLor.PLC.Interface.MxComponent
{
    public class PLCDeviceMXC
    {
        /// <summary>
        /// Created anew on each DevOpen call and kept even when its Open returns false.
        /// </summary>
        PLCMxComponent _conn;

        /// <summary>
        /// Raised for every operation entry on every scan, whether or not its read succeeded.
        /// </summary>
        public FunctionEventHandler EventAlwaysUpdate { get; set; }
        /// <summary>
        /// Raised when an operation entry's value differs from its value before the scan, and also
        /// for every entry on a single scan.
        /// </summary>
        public FunctionEventHandler EventChangeUpdate { get; set; }

        /// <summary>
        /// Logical station number, handed to the connection's Open as a string.
        /// </summary>
        public int STATION_ID { get; set; }
        /// <summary>
        /// Delay in milliseconds between monitor scans, so each period is this delay plus the scan
        /// time.
        /// </summary>
        int ScanningIntervalOperation = 100;
        int ScanningIntervalDataTime = 500;
        Stopwatch stReadTimeCheck;
        bool MonitorExe = true;
        /// <summary>
        /// Keyed by PLCAddress, so an address can be registered once per map, though the same
        /// address may sit in both maps.
        /// </summary>
        private Dictionary<string, PLCAddressTemplate> DicOperationAddresses = new Dictionary<string, PLCAddressTemplate>();
        private Dictionary<string, PLCAddressTemplate> DicDataAddresses = new Dictionary<string, PLCAddressTemplate>();
        private Stopwatch xSwDiag = new Stopwatch();

        public PLCDeviceMXC()
        {
            stReadTimeCheck = new Stopwatch();
            stReadTimeCheck.Start();
        }

        public bool DevClose()
        {
            if (_conn != null)
            {
                this.StopMonitor();
                return _conn.Close();
            }
            return true;
        }

        public bool DevOpen()
        {
            try
            {
                _conn = new PLCMxComponent();
                _conn.Initialize();
                return _conn.Open(STATION_ID.ToString());
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite("Error during PLC Open : " + e.Message, ConsoleColor.Red, LogMessageLevel.Fatal);
                return false;
            }
            
        }

        public bool AddOperationDevices(PLCAddressTemplate deviceReg)
        {
            // Dictionary.Add throws ArgumentException on a duplicate address, so true is the only
            // value returned.
            DicOperationAddresses.Add(deviceReg.PLCAddress, deviceReg);
            return true;
        }

        public bool AddDataDevices(PLCAddressTemplate deviceReg)
        {
            DicDataAddresses.Add(deviceReg.PLCAddress, deviceReg);
            return true;
        }

        /// <summary>
        /// Static, so it serializes scans across every PLCDeviceMXC instance, not just this one.
        /// </summary>
        private static object objLock = new object();
        /// <summary>
        /// Runs synchronously despite its name: it reads the data entries first, then the operation
        /// entries, reporting every operation entry as changed.
        /// </summary>
        public void SingleScanStartAsync()
        {
            lock (objLock)
            {
                this.ScanDataArea();
                this.ScanOperationArea(true);
            }
        }

        public void NowDataAreaScan()
        {
            lock (objLock)
            {
                this.ScanDataArea();
            }
        }

        public void StartMonitor()
        {
            MonitorExe = true;
            // The task holds a thread-pool thread on ExecuteMonitor's result for as long as the
            // loop runs.
            var task = new Task<int>(() => ExecuteMonitor().Result);
            task.Start();
        }

        public void StopMonitor()
        {
            // A scan in progress finishes, and the loop exits after its next delay, up to about
            // 100 ms later.
            MonitorExe = false;
        }

        private async Task<int> ExecuteMonitor()
        {
            stReadTimeCheck.Restart();
            while (MonitorExe)
            {
                lock (objLock)
                {
                    // The lock is released before the delay, so NowDataAreaScan and
                    // SingleScanStartAsync can run between scans.
                    this.ScanOperationArea();
                }

                await Task.Delay(ScanningIntervalOperation);
            }

            return 0;
        }

        private void ScanDataArea()
        {
            foreach (var x in DicDataAddresses.Values)
                UpdateDevice(x, true);
        }

        /// <summary>
        /// Compares each entry's cached string before and after the read; a failed read leaves the
        /// value as it was, so it raises no change event.
        /// </summary>
        private void ScanOperationArea(bool bSingleScan = false)
        {
            foreach (var x in DicOperationAddresses.Values)
            {
                string strPrevValue = x.Value;
                this.UpdateDevice(x, true);

                this.EventAlwaysUpdate.DoReceive(this, x);

                if (x.Value != strPrevValue)
                    EventChangeUpdate.DoReceive(this, x);

                if (bSingleScan)
                    this.EventChangeUpdate.DoReceive(this, x);
            }
        }

        public string GetModuleName()
        {
            // Strips ".dll" from the file name of this assembly's manifest module, so a module
            // named Sample.dll gives Sample.
            return System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name.Replace(".dll", string.Empty);
        }

        private short[] ReadPLCData(PLCAddressTemplate template)
        {
            // Before a successful open, and when the read fails, this returns null.
            if (_conn == null) return null;

            // Length sets both the point count passed to the read and the buffer size, which the
            // connection fills from its first element.
            int nSize = Convert.ToInt32(template.Length);
            short[] readbuf = new short[nSize];

            // A BIT entry reads its own point: a block read on a bit device covers 16 points.
            bool bRead;
            if (template.DataType == PLCCommDefinition.eDataType.BIT.ToString())
                bRead = _conn.ReadData(template.PLCAddress, nSize, ref readbuf);
            else
                bRead = _conn.BlockReadData(template.PLCAddress, nSize, ref readbuf);

            return bRead ? readbuf : null;
        }

        private bool WritePLCData(PLCAddressTemplate template, short[] arnWriteData)
        {
            if (_conn == null) return false;

            int nSize = Convert.ToInt32(template.Length);
            // A BIT entry writes only its own point, as it reads.
            Func<string, int, short[], bool> write = template.DataType == PLCCommDefinition.eDataType.BIT.ToString() ? _conn.WriteData : (Func<string, int, short[], bool>)_conn.BlockWriteData;
            bool bRes = write(template.PLCAddress, nSize, arnWriteData);

            // On failure the write is tried once more, and its result is returned.
            if (!bRes)
            {
                bRes = write(template.PLCAddress, nSize, arnWriteData);
                // Each try is followed by a 30 ms pause, so a failed first try costs 60 ms in all.
                Thread.Sleep(30);
            }

            Thread.Sleep(30);

            return bRes;
        }

        private List<int> GetReadValues(PLCAddressTemplate tmplt)
        {
            int nSize = Convert.ToInt32(tmplt.Length);

            // Each signed 16-bit word widens to int and keeps its sign, so 0xFFFF becomes -1; when
            // the read fails, null passes through.
            return ReadPLCData(tmplt)?.Select(value => Convert.ToInt32(value)).ToList();
        }

        private List<short> GetWriteValues(PLCAddressTemplate tmplt, string strValue)
        {
            List<short> rtnVal = new List<short>();
            int nSize = Convert.ToInt32(tmplt.Length);

            // Enum.Parse throws ArgumentException when DataType names no eDataType member.
            var eType = (PLCCommDefinition.eDataType)Enum.Parse(typeof(PLCCommDefinition.eDataType), tmplt.DataType);
            
            if (eType == PLCCommDefinition.eDataType.ASCII)
            {
                // The ASCII input is taken as a hex string, and each resulting byte becomes one
                // short.
                rtnVal = CommonUtil.HexStringToBytes(strValue).Select(value => Convert.ToInt16(value)).ToList();
            }
            else if (eType == PLCCommDefinition.eDataType.DECIMAL || eType == PLCCommDefinition.eDataType.BIT)
            {
                // A blank value writes 0. Convert.ToInt16 throws on non-numeric text or on values
                // outside -32768 to 32767, such as "40000".
                var iData = !string.IsNullOrWhiteSpace(strValue) ? Convert.ToInt16(strValue) : 0;
                rtnVal.Add(Convert.ToInt16(iData));
            }

            // Any other data type gives an empty list.
            return rtnVal;
        }

        /// <summary>
        /// BIT and DECIMAL keep only the first word, as a decimal string, so a DECIMAL word of
        /// 0xFFFF is stored as "-1".
        /// </summary>
        private bool UpdateValue(PLCAddressTemplate tmplt, bool bRefineWrongChar, bool bAsciiReverseBit = false)
        {
            List<int> vReadValues = GetReadValues(tmplt);
            // A failed read leaves the template as it was.
            if (vReadValues == null) return false;

            var eType = (PLCCommDefinition.eDataType)Enum.Parse(typeof(PLCCommDefinition.eDataType), tmplt.DataType);

            string strReadValue = string.Empty;
            // With bAsciiReverseBit, a word such as 0x1234 is stored as 0x3412.
            if (eType == PLCCommDefinition.eDataType.ASCII)
                strReadValue = CommonUtil.GetStringFromASCII(vReadValues.ToArray(), bAsciiReverseBit);
            else if (eType == PLCCommDefinition.eDataType.BIT)
                strReadValue = vReadValues[0].ToString();
            else if (eType == PLCCommDefinition.eDataType.DECIMAL)
                strReadValue = vReadValues[0].ToString();

            // ASCII words are stored as read, their byte pairs swapped when reversed, because
            // SetStringValue takes ASCII input as hex.
            if (eType == PLCCommDefinition.eDataType.ASCII)
                tmplt.SetAssociatedValues(bAsciiReverseBit ? vReadValues.Select(w => ((w & 0xFF) << 8) | ((w >> 8) & 0xFF)).ToList() : vReadValues);
            else
                tmplt.SetStringValue(strReadValue);
            return true;
        }

        private string RefineInvalidChars(string strSource)
        {
            string strVal = strSource.Trim(PLCCommDefinition.InvalidChars);
            // Keeps only the characters of strSource whose codes lie from 48 to 95, so "ab 12X"
            // gives "12X".
            strVal = new string(strSource.ToCharArray().Where(cCode => 48 <= Convert.ToInt32(cCode) && Convert.ToInt32(cCode) <= 0x5f).ToArray());

            return strVal;
        }

        public string GetDeviceValue(PLCAddressTemplate tmplt)
        {
            // Matches by DataName rather than address, and returns the Value cached by the last
            // read without contacting the PLC. Operation entries win over data entries, and within
            // a map the first match wins.
            List<PLCAddressTemplate> lstOperation = DicOperationAddresses.Values.Where(x => x.DataName == tmplt.DataName).ToList();
            List<PLCAddressTemplate> lstData = DicDataAddresses.Values.Where(x => x.DataName == tmplt.DataName).ToList();

            if (lstOperation.Count > 0) return lstOperation.First().Value;
            else if (lstData.Count > 0) return lstData.First().Value;
            else return string.Empty;
        }

        /// <summary>
        /// On success it returns the same template instance, now updated, so callers can read its
        /// Value directly.
        /// </summary>
        public PLCAddressTemplate UpdateDevice(PLCAddressTemplate tmplt, bool bRefineWrongChar, bool bAsciiReverse = false)
        {
            if (tmplt == null)
            {
                MessageOutput.ConsoleWrite("Cannot Find a Corresponding Data.", ConsoleColor.White, Net.Platform.Common.Util.LogMessage.LogMessageLevel.Error);
                return null;
            }

            // Null as well when the read failed.
            return UpdateValue(tmplt, bRefineWrongChar, bAsciiReverse) ? tmplt : null;
        }

        public bool WriteDevice(PLCAddressTemplate tmplt, string strValue)
        {
            // The string is converted according to the entry's DataType first, so a bad value
            // throws here before anything is written.
            return WritePLCData(tmplt, GetWriteValues(tmplt, strValue).ToArray());
        }
    }
}
