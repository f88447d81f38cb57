/*
 * Ties one connection module to each configured PLC connection and uses them as a single PLC
 * interface. The constructor builds one module per entry in the address file, keyed by its
 * read/write type, so each type has at most one module. OpenPLCConnection opens every module,
 * waits for each to report IsOpened and registers the operation and data addresses with it, then
 * starts scanning and monitoring. Reads go to the Read module, or to the ReadWrite module when
 * there is no Read module. Writes go to the Write module, or to the ReadWrite module when there is
 * no Write module. Reads and writes first wait for OperationStarted, which only StartPLCOperation
 * sets to true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObroLor.Net.Platform.Common.Event;
using ObroLor.Net.Platform.Common.Util.LogMessage;
using ObroLor.Net.Platform.Common;

namespace ObroLor.PLC.Interface.MxComponent
{
    public class PLCCommMxCMgr : PLCCommManager
    {
        /// <summary>
        /// One module per read/write type; the constructor fills it and nothing else in this class
        /// adds or removes entries.
        /// </summary>
        public Dictionary<PLCCommDefinition.ePLCRWType, PLCModMxCMgr> PLCManagers { get; set; }
            = new Dictionary<PLCCommDefinition.ePLCRWType, PLCModMxCMgr>();
        public FunctionEventHandler EventAlwaysUpdate { get; set; }
        /// <summary>
        /// The largest Timeout of all connections, in milliseconds; TryOpenPLCConnection uses it as
        /// the wait limit for each module.
        /// </summary>
        private int TimeOut;

        public PLCCommMxCMgr(string strPLCConnInfoXmlPath)
            : base(strPLCConnInfoXmlPath)
        {
            AddrMgr = new PLCAddressManager(strPLCConnInfoXmlPath);
            EventAlwaysUpdate = new FunctionEventHandler();
            EventChangeUpdate = new FunctionEventHandler();
            TimeOut = 0;
            // Enum.Parse throws if RWType names no ePLCRWType member, and Dictionary.Add throws if
            // two connections share a RWType, so either case fails construction. TimeOut ends as
            // the maximum, for example 3000 and 5000 give 5000.
            foreach (var info in AddrMgr.ConnInfoDictionary.Values)
            {
                if (TimeOut < int.Parse(info.Timeout)) TimeOut = int.Parse(info.Timeout);
                PLCManagers.Add((PLCCommDefinition.ePLCRWType)Enum.Parse(typeof(PLCCommDefinition.ePLCRWType), info.RWType),
                    new PLCModMxCMgr(info, EventAlwaysUpdate, EventChangeUpdate));
            }
        }

        public override bool OpenPLCConnection()
        {
            // Both steps run as tasks, but reading Result blocks the caller until each finishes.
            // Operation starts only if every connection opened.
            var task1 = new Task<bool>(() => TryOpenPLCConnection());
            task1.Start();
            var bRet = task1.Result;

            if (bRet)
            {
                var task2 = new Task<bool>(() => StartPLCOperation());
                task2.Start();
                bRet = task2.Result;
            }
            return bRet;
        }

        public bool TryOpenPLCConnection()
        {
            try
            {

                // Modules are handled one after another, so the total wait can reach TimeOut per
                // module. The first failure returns false and leaves the later modules unopened.
                foreach (var mgr in PLCManagers.Values)
                {
                    if (!mgr.OpenDevice()) return false;
                    var stopwatch = new Stopwatch();
                    stopwatch.Start();
                    // Polls every 50 ms until the module reports IsOpened; after TimeOut ms
                    // without it the whole open fails.
                    while(true)
                    {
                        if (mgr.IsOpened) break;
                        if (stopwatch.ElapsedMilliseconds >= TimeOut)
                        {
                            MessageOutput.ConsoleWrite("PLC Connection Waiting TimeOut.", ConsoleColor.Red,LogMessageLevel.Err);
                            return false;
                        }
                        Thread.Sleep(50);
                    }
                    // Addresses are added only after the module is open. The same operation and
                    // data address sets go to every module, flagged true for operation and false
                    // for data.
                    SetAddress(mgr, AddrMgr.OperationDictionary, true);
                    SetAddress(mgr, AddrMgr.DataDictionary, false);
                }
                MessageOutput.ConsoleWrite("PLC Connection Waiting for Success.", ConsoleColor.Blue,LogMessageLevel.Debug);
                return true;
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite("PLC Connection Open Error.\n - Error Message: " + e.Message, ConsoleColor.Red,LogMessageLevel.Err);
                return false;
            }
        }

        private bool findType(PLCCommDefinition.ePLCRWType type)
        {
            // For a key that is missing, FirstOrDefault gives a default KeyValuePair whose Value
            // is null, which this reads as absent.
            if (PLCManagers.FirstOrDefault(t => t.Key == type).Value != null) return true;
            else return false;
        }
        
        /// <summary>
        /// Returns null when no module has this type, so callers check findType first.
        /// </summary>
        private PLCModMxCMgr findMgr(PLCCommDefinition.ePLCRWType type)
        {
            var foundPair = PLCManagers.FirstOrDefault(t => t.Key == type);
            if (foundPair.Value != null) return foundPair.Value;
            else return null;
        }

        public override bool StartPLCOperation()
        {
            try
            {
                // Set first so that reads and writes waiting in CheckConnectionState can go ahead
                // even while the scans are still starting.
                OperationStarted = true;
                // Only Read and ReadWrite modules are scanned and monitored; a Write module is
                // opened but gets neither.
                if (findType(PLCCommDefinition.ePLCRWType.Read))
                {
                    findMgr(PLCCommDefinition.ePLCRWType.Read).SingleScanStartAsync();
                    findMgr(PLCCommDefinition.ePLCRWType.Read).StartMonitor();
                }
                if (findType(PLCCommDefinition.ePLCRWType.ReadWrite))
                {
                    findMgr(PLCCommDefinition.ePLCRWType.ReadWrite).SingleScanStartAsync();
                    findMgr(PLCCommDefinition.ePLCRWType.ReadWrite).StartMonitor();
                }
                MessageOutput.ConsoleWrite("PLC Operation has been Started.", ConsoleColor.Blue, LogMessageLevel.Debug);
                return true;
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite("PLC Connection Open Error.\n - Error Message: " + e.Message, ConsoleColor.Red, LogMessageLevel.Err);
                return false;
            }
        }

        public override void NowScanDataArea()
        {
            // Triggers an immediate data-area scan on the Read and ReadWrite modules, whichever
            // exist.
            if (findType(PLCCommDefinition.ePLCRWType.Read)) findMgr(PLCCommDefinition.ePLCRWType.Read).NowScanDataArea();
            if (findType(PLCCommDefinition.ePLCRWType.ReadWrite)) findMgr(PLCCommDefinition.ePLCRWType.ReadWrite).NowScanDataArea();

        }

        public override bool StopPLCOperation()
        {
            try
            {
                // Cleared before monitoring stops, so new reads and writes start waiting in
                // CheckConnectionState from this point on.
                OperationStarted = false;
                if (findType(PLCCommDefinition.ePLCRWType.Read)) findMgr(PLCCommDefinition.ePLCRWType.Read).StopMonitor();
                if (findType(PLCCommDefinition.ePLCRWType.ReadWrite)) findMgr(PLCCommDefinition.ePLCRWType.ReadWrite).StopMonitor();
                MessageOutput.ConsoleWrite("PLC Operation has been Stopped.", ConsoleColor.Blue, LogMessageLevel.Debug);
                return true;
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite("PLC Connection Open Error.\n - Error Message: " + e.Message, ConsoleColor.Red, LogMessageLevel.Err);
                return false;
            }
        }

        public override bool ClosePLCConnection()
        {
            try
            {
                // The result of each CloseDevice is not checked. An exception stops the loop and
                // leaves OperationStarted unchanged.
                foreach (var mgr in PLCManagers.Values) mgr.CloseDevice();
                OperationStarted = false;
                return true;
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite("PLC Connection Close Error.\n - Error Message: " + e.Message, ConsoleColor.Red, LogMessageLevel.Err);
                return false;
            }
        }

        public void ReceivePLCEvent(PLCModMxCMgr sender, PLCAddressTemplate template)
        {
            // Only templates from this manager's operation or data dictionaries are forwarded, and
            // only the first element of RawValue is passed on.
            if (template == null) return;
            if (IsMySubscription(template))
            {
                ReceivePLCEvent(template.Address, template.RawValue[0]);
            }
        }
        /// <summary>
        /// Has no body in this class; overriding it is the way to act on forwarded PLC values.
        /// </summary>
        public override void ReceivePLCEvent(string address, int value)
        {
        }

        public bool IsMySubscription(PLCAddressTemplate template)
        {
            // ContainsValue scans every value in each dictionary, so each check is linear in the
            // number of addresses.
            if (AddrMgr.OperationDictionary.ContainsValue(template)) return true;
            if (AddrMgr.DataDictionary.ContainsValue(template)) return true;
            return false;
        }

        private void SetAddress(PLCModMxCMgr module, Dictionary<string, PLCAddressTemplate> addressInfo, bool bOperation)
        {
            foreach (var addr in addressInfo.Values)
                module.AddDevices(addr, bOperation);
        }

        #region Read Write Function

        /// <summary>
        /// Sends both the operation and the data address lists to every module, Write-only ones
        /// included.
        /// </summary>
        public override void UpdateAll(bool bRefineWrongChar)
        {
            foreach (var mgr in PLCManagers.Values)
            {
                mgr.UpdateArea(AddrMgr.OperationDictionary.Values.ToList(), bRefineWrongChar);
                mgr.UpdateArea(AddrMgr.DataDictionary.Values.ToList(), bRefineWrongChar);
            }
        }

        /// <summary>
        /// Operation and Data areas do the same thing: the single template goes to every module.
        /// Any other area type updates nothing.
        /// </summary>
        public override void SelectUpdate(PLCCommDefinition.ePLCAreaType pat, PLCAddressTemplate tmplt ,bool bRefineWrongChar)
        {
            if (pat == PLCCommDefinition.ePLCAreaType.Operation)
            {
                foreach (var mgr in PLCManagers.Values)
                {
                    mgr.UpdateSelectArea(tmplt, bRefineWrongChar);
                }
            }
            if (pat == PLCCommDefinition.ePLCAreaType.Data)
            {
                foreach (var mgr in PLCManagers.Values)
                {
                    mgr.UpdateSelectArea(tmplt, bRefineWrongChar);
                }
            }
        }

        public override string GetDeviceValue(PLCAddressTemplate tmplt)
        {
            try
            {
                // May block for about ten seconds waiting for operation to start. Failure, a
                // missing reader or an exception all give an empty string, so callers can't tell
                // these apart from an empty value.
                if (!CheckConnectionState(tmplt)) return string.Empty;
                string strRet = "";
                if (findType(PLCCommDefinition.ePLCRWType.Read)) strRet = findMgr(PLCCommDefinition.ePLCRWType.Read).GetDeviceValue(tmplt);
                else if (findType(PLCCommDefinition.ePLCRWType.ReadWrite)) strRet = findMgr(PLCCommDefinition.ePLCRWType.ReadWrite).GetDeviceValue(tmplt);

                return strRet;
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite("PLC Manager is failed to Get Device Value. The Address: " + tmplt.AddressKey +
                                           " has not been read by unidentified errors. ", ConsoleColor.Red, LogMessageLevel.Err);
                MessageOutput.ConsoleWrite(" - Error Message: " + e.Message, ConsoleColor.Red, LogMessageLevel.Err);
                return string.Empty;
            }
        }

        /// <summary>
        /// Same as the overload below with bAsciiReverse false.
        /// </summary>
        public override string ReadDevice(PLCAddressTemplate tmplt)
        {
            try
            {
                if (!CheckConnectionState(tmplt)) return string.Empty;
                string strRet = "";
                if (findType(PLCCommDefinition.ePLCRWType.Read)) strRet = findMgr(PLCCommDefinition.ePLCRWType.Read).ReadDevice(tmplt, false);
                else if (findType(PLCCommDefinition.ePLCRWType.ReadWrite)) strRet = findMgr(PLCCommDefinition.ePLCRWType.ReadWrite).ReadDevice(tmplt, false);

                return strRet;
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite("PLC Manager is failed to Read Device. The Address: " + tmplt.AddressKey +
                                           " has not been read by unidentified errors. ", ConsoleColor.Red, LogMessageLevel.Err);
                MessageOutput.ConsoleWrite(" - Error Message: " + e.Message, ConsoleColor.Red, LogMessageLevel.Err);
                return string.Empty;
            }
        }

        /// <summary>
        /// The Read module is preferred, then ReadWrite; bAsciiReverse is passed through to the
        /// module.
        /// </summary>
        public override string ReadDevice(PLCAddressTemplate tmplt, bool bAsciiReverse = false)
        {
            try
            {
                if (!CheckConnectionState(tmplt)) return string.Empty;
                string strRet = "";
                if (findType(PLCCommDefinition.ePLCRWType.Read)) strRet = findMgr(PLCCommDefinition.ePLCRWType.Read).ReadDevice(tmplt, bAsciiReverse);
                else if (findType(PLCCommDefinition.ePLCRWType.ReadWrite)) strRet = findMgr(PLCCommDefinition.ePLCRWType.ReadWrite).ReadDevice(tmplt, bAsciiReverse);

                return strRet;
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite("PLC Manager is failed to Read Device. The Address: " + tmplt.AddressKey +
                                           " has not been read by unidentified errors. ", ConsoleColor.Red, LogMessageLevel.Err);
                MessageOutput.ConsoleWrite(" - Error Message: " + e.Message, ConsoleColor.Red, LogMessageLevel.Err);
                return string.Empty;
            }
        }

        public override bool WriteDevice(PLCAddressTemplate tmplt, String strValue, bool bVerification = false)
        {
            try
            {
                if (!CheckConnectionState(tmplt)) return false;

                // Writes prefer the Write connection and fall back to ReadWrite; a write that
                // failed returns false. If neither exists, nothing is written, but true is still
                // returned unless verification fails.
                bool bWritten = true;
                if (findType(PLCCommDefinition.ePLCRWType.Write)) bWritten = findMgr(PLCCommDefinition.ePLCRWType.Write).WriteDevice(tmplt, strValue);
                else if (findType(PLCCommDefinition.ePLCRWType.ReadWrite)) bWritten = findMgr(PLCCommDefinition.ePLCRWType.ReadWrite).WriteDevice(tmplt, strValue);
                if (!bWritten) return false;

                if (bVerification)
                {
                    // The value the input gives the zero-padded template (for ASCII the text, not
                    // the hex input), as the write sent it.
                    tmplt.SetAssocationKeys();
                    tmplt.SetStringValue(strValue);
                    string strIntent = tmplt.Value;
                    string strRet = "";
                    // Reads back through the same Read-then-ReadWrite preference as ReadDevice.
                    // The read result is compared as a string with the value the template
                    // formatted.
                    if (findType(PLCCommDefinition.ePLCRWType.Read)) strRet = findMgr(PLCCommDefinition.ePLCRWType.Read).ReadDevice(tmplt, false);
                    else if (findType(PLCCommDefinition.ePLCRWType.ReadWrite)) strRet = findMgr(PLCCommDefinition.ePLCRWType.ReadWrite).ReadDevice(tmplt, false);

                    if (strRet != strIntent)
                    {
                        MessageOutput.ConsoleWrite("The Address: " + tmplt.PLCAddress + " has not been written #Intent:" + strIntent + " - #Actual:" + tmplt.Value +
                                                   " by unidentified errors. ", ConsoleColor.Red, LogMessageLevel.Debug);
                        return false;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite("PLC Manager is failed to Write Device. The Address: " + tmplt.AddressKey +
                                           " has not been written by unidentified errors. ", ConsoleColor.Red, LogMessageLevel.Err);
                MessageOutput.ConsoleWrite(" - Error Message: " + e.Message, ConsoleColor.Red, LogMessageLevel.Err);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Waits only when operation hasn't started. cnt starts at 0 and the loop gives up once cnt
        /// exceeds 100, which is after 101 sleeps of 100 ms, or about 10.1 seconds. The same check
        /// guards reads and writes.
        /// </summary>
        private bool CheckConnectionState(PLCAddressTemplate tmplt)
        {
            try
            {
                int cnt = 0;
                bool bFailed = false;
                if (!OperationStarted)
                {
                    while (true)
                    {
                        if (OperationStarted) break;
                        if (cnt > 100)
                        {
                            bFailed = true;
                            break;
                        }
                        cnt++;
                        Thread.Sleep(100);
                    }
                }
                if (bFailed)
                {
                    MessageOutput.ConsoleWrite("PLC Connection Trouble has been detected. ", ConsoleColor.Red, LogMessageLevel.Err);
                    MessageOutput.ConsoleWrite("The Address: " + tmplt.PLCAddress + " has not been written. ",
                        ConsoleColor.Red, LogMessageLevel.Err);
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
