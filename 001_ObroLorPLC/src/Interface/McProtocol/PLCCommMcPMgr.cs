/*
 * Manages MC-protocol PLC communication through one module per read/write role, built from the
 * connection XML, and copies PLC device values into the address templates held by AddrMgr.
 * OpenPLCConnection first opens every module, waits for each to report IsOpened, subscribes to its
 * change events and registers every operation and data address as tags. Only after that does
 * StartPLCOperation start the Read module's scan, read every value once and set OperationStarted.
 * Change events come back through ReceivePLCEvent, which updates the matching template and raises
 * EventChangeUpdate. Reads go through the Read module, writes through the Write module, and writes
 * wait a bounded time for OperationStarted.
 */
using System.Collections.Generic;
using System;
using System.Diagnostics;
using System.Linq;
using ObroLor.PLC.Interface.McProtocol;
using ObroLor.Net.Platform.Common.Event;
using ObroLor.Net.Platform.Common.Util.LogMessage;
using ObroLor.Net.Platform.Common.Util;

namespace ObroLor.PLC.Interface.McProtocol
{
    public class PLCCommMcPMgr : PLCCommManager
    {
        /// <summary>
        /// Keyed by the RWType of each connection entry, so a second entry with the same type makes
        /// Add throw and there is at most one module per role. Reads look up the Read key and
        /// writes the Write key, and a missing key throws KeyNotFoundException at that lookup.
        /// </summary>
        public Dictionary<PLCCommDefinition.ePLCRWType, PLCModMxCMgr> PLCManagers { get; set; } = new Dictionary<PLCCommDefinition.ePLCRWType, PLCModMxCMgr>();

        /// <summary>
        /// The longest Timeout among all connection entries, in milliseconds; it bounds how long
        /// TryOpenPLCConnection waits for each module to open.
        /// </summary>
        private int TimeOut = 0;

        public PLCCommMcPMgr(string strPLCConnInfoXmlPath) : base(strPLCConnInfoXmlPath)
        {
            AddrMgr = new PLCAddressManager(strPLCConnInfoXmlPath);

            EventChangeUpdate = new FunctionEventHandler();

            TimeOut = 0;
            // Timeouts "3000" and "5000" give a TimeOut of 5000. int.Parse and Enum.Parse throw on
            // a value that is not numeric or not an ePLCRWType name, and construction then fails.
            foreach (var x in AddrMgr.ConnInfoDictionary.Values)
            {
                if (TimeOut < int.Parse(x.Timeout)) TimeOut = int.Parse(x.Timeout);
                PLCManagers.Add((PLCCommDefinition.ePLCRWType)Enum.Parse(typeof(PLCCommDefinition.ePLCRWType), x.RWType), new PLCModMxCMgr(x));
            }
        }

        #region PLC Connection

        /// <summary>
        /// PLC 연결 (Connect)
        /// </summary>
        public override bool OpenPLCConnection()
        {
            // Each step runs on its own task, but Result blocks the caller until that task
            // finishes, so the whole call is synchronous. StartPLCOperation runs only if every
            // module opened.
            var taskOpen = new System.Threading.Tasks.Task<bool>(() => TryOpenPLCConnection());
            taskOpen.Start();

            bool bPass = taskOpen.Result;
            if (bPass)
            {
                var openOperation = new System.Threading.Tasks.Task<bool>(() => StartPLCOperation());
                openOperation.Start();

                bPass = openOperation.Result;
            }

            return bPass;
        }

        public bool TryOpenPLCConnection()
        {
            try
            {
                //  Device Oject Add Per Device(ModuleName)
                foreach (PLCModMxCMgr module in PLCManagers.Values)
                {
                    //  Open Device: Try to Open 
                    var bOpen = module.OpenDevice();
                    // OpenDevice only starts a background ping and connect and then returns true,
                    // so whether the module really opened is seen through IsOpened below. Modules
                    // opened before a failing one stay open.
                    if (!bOpen) return false;

                    Stopwatch timer = new Stopwatch();

                    timer.Start();
                    // Polls every 50 ms until TimeOut. With a TimeOut of 0 and a module not yet
                    // open, the first check sees an elapsed time >= 0 and fails at once. PingToPLC
                    // retries until it gets a reply, so for an unreachable PLC this bound is what
                    // ends the wait.
                    while (true)
                    {
                        if (module.IsOpened) break;
                        else if (timer.ElapsedMilliseconds >= TimeOut)
                        {
                            MessageOutput.ConsoleWrite("PLC Connection Waiting TimeOut.", ConsoleColor.Red, LogMessageLevel.Critical);
                            return false;
                        }
                        System.Threading.Thread.Sleep(50);
                    }

                    //  Event Handler Connect
                    module.EventPLC += ReceivePLCEvent;
                    // Every address from both dictionaries is registered on every module, the
                    // Write module included. This has to happen before the Read module's scan
                    // starts, because the scan only covers tags that already exist.
                    SetAddress(module, AddrMgr.OperationDictionary);
                    SetAddress(module, AddrMgr.DataDictionary);
                }

                MessageOutput.ConsoleWrite("PLC Connection Waiting for Success.", ConsoleColor.Blue, LogMessageLevel.Information);
                return true;
            }
            catch (Exception ex)
            {
                MessageOutput.ConsoleWrite("PLC Connection Open Error.\n - Error Message: " + ex.Message, ConsoleColor.Red, LogMessageLevel.Critical);
                return false;
            }
        }

        public override bool StartPLCOperation()
        {
            // The 300 ms pause comes before scanning. The scan and UpdateAll below need the Read
            // module open with its tags registered, which TryOpenPLCConnection ensures.
            try
            {
                //  Wait Until PLC Module is Loaded
                System.Threading.Thread.Sleep(300);

                // Throws KeyNotFoundException, caught below, when no Read entry was configured.
                // The device's scan method runs synchronously, so this call returns only after its
                // wait for first values, which can last up to 5 seconds.
                PLCManagers[PLCCommDefinition.ePLCRWType.Read].SingleScanStartAsync();

                // Reads every template once from the PLC, so values are current before
                // OperationStarted releases any writers waiting in WriteDevice.
                UpdateAll(false);

                OperationStarted = true;

                MessageOutput.ConsoleWrite("PLC Operation Started.", ConsoleColor.Blue, LogMessageLevel.Information);

                return true;
            }
            catch (Exception ex)
            {
                MessageOutput.ConsoleWrite("PLC Connection Open Error.\n - Error Message: " + ex.Message, ConsoleColor.Red, LogMessageLevel.Critical);
                return false;
            }
        }

        public override void NowScanDataArea()
        {
        }

        /// <summary>
        /// PLC 종료 Disconnect
        /// </summary>
        public override bool ClosePLCConnection()
        {
            try
            {
                // A module that never opened returns true from CloseDevice. The per-module results
                // are not checked, so this returns true unless a close throws.
                foreach (PLCModMxCMgr module in PLCManagers.Values) module.CloseDevice();

                OperationStarted = false;
                return true;
            }
            catch (Exception ex)
            {
                MessageOutput.ConsoleWrite("PLC Connection Close Error.\n - Error Message: " + ex.Message, ConsoleColor.Red, LogMessageLevel.Critical);
                return false;
            }
        }
        #endregion

        #region General
        /// <summary>
        /// Each module's EventPLC calls this with an address and value parsed from a change event.
        /// An address with no matching template is dropped here without a log.
        /// </summary>
        public override void ReceivePLCEvent(string address, int value)
        {
            var myAddress = SearchMySubscription(address);
            if (myAddress == null) return;

            UpdateDevice(myAddress, address, value);

            EventChangeUpdate.DoReceive(this, address);
        }

        /// <summary>
        /// Searches both dictionaries by associated key address; an operation match wins over a
        /// data match, and the result is null when neither holds the address.
        /// </summary>
        public PLCAddressTemplate SearchMySubscription(string strAddress)
        {
            var opAddress = AddrMgr.FindPLCAddressElementByAssociatedKeyAddress(strAddress, AddrMgr.OperationDictionary);
            var dataAddress = AddrMgr.FindPLCAddressElementByAssociatedKeyAddress(strAddress, AddrMgr.DataDictionary);

            if (opAddress != null) return opAddress;
            else return dataAddress;
        }

        /// <summary>
        /// Expands each template into Length consecutive word devices: Area "D", Address "100" and
        /// Length 3 register D100, D101 and D102. A Length of 0 registers nothing, and a
        /// non-numeric Length or Address throws. AddDevices returns false for a module that is not
        /// yet open, and that result is ignored.
        /// </summary>
        private void SetAddress(PLCModMxCMgr module, Dictionary<string, PLCAddressTemplate> addressInfo)
        {
            foreach (PLCAddressTemplate tmplt in addressInfo.Values)
            {
                int nLength = Convert.ToInt32(tmplt.Length);
                int nPLCAdd = Convert.ToInt32(tmplt.Address);

                for (int i = 0; i < nLength; i++)
                {
                    int nDeviceAddr = nPLCAdd + i;
                    module.AddDevices(tmplt.Area + nDeviceAddr.ToString());
                }
            }
        }

        //  Update Value
        public PLCAddressTemplate UpdateDevice(PLCAddressTemplate tmplt, string strDevice, int nValue)
        {
            // A null template is logged and gives null, so callers can pass a lookup result
            // straight in.
            if (tmplt == null)
            {
                MessageOutput.ConsoleWrite("Cannot Find a Corresponding Data. Device: " + strDevice, ConsoleColor.White, LogMessageLevel.Warning);
                return null;
            }

            tmplt.UpdateValue(strDevice, nValue);

            return tmplt;
        }

        /// <summary>
        /// Looks the template up by key and refreshes it with a fresh read from the PLC. Read
        /// exceptions from the module pass through to the caller.
        /// </summary>
        public PLCAddressTemplate UpdateDevice(string strDevice)
        {
            var tmplt = AddrMgr.FindPLCAddressElement(strDevice);
            if (tmplt == null)
            {
                MessageOutput.ConsoleWrite("Cannot Find a Corresponding Data. Device: " + strDevice, ConsoleColor.White, LogMessageLevel.Warning);
                return null;
            }

            UpdateValue(tmplt);

            return tmplt;
        }

        private void UpdateValue(PLCAddressTemplate tmplt)
        {
            // The ints read from the PLC go to SetAssociatedValues as returned: one per word, or
            // none when nothing was read.
            var valInt = GetReadValues(tmplt);

            // Enum.Parse throws when DataType is not an eDataType name, which aborts the update
            // before SetAssociatedValues runs.
            var originDataType = (PLCCommDefinition.eDataType)Enum.Parse(typeof(PLCCommDefinition.eDataType), tmplt.DataType);

            tmplt.SetAssociatedValues(valInt);
        }
        #endregion

        #region ReadDevice
        public override string ReadDevice(string strDevice, bool bRefineWrongChar = true)
        {
            // Returns an empty string when the key has no template; a failing PLC read throws out
            // of this overload.
            var tmplt = UpdateDevice(strDevice);
            return tmplt != null ? tmplt.Value : string.Empty;
        }

        public override string ReadDevice(PLCAddressTemplate tmplt)
        {
            try
            {
                // Looks the template up again by its AddressKey and returns the value of the
                // template found there. Any failure is logged and becomes an empty string.
                tmplt = UpdateDevice(tmplt.AddressKey);
                return tmplt != null ? tmplt.Value : string.Empty;
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite(@"PLC Manager is failed to Read Device. The Address: " + tmplt?.AddressKey + " has not been read by unidentified errors. ", ConsoleColor.Red, LogMessageLevel.Critical);
                MessageOutput.ConsoleWrite(" - Error Message: " + e.Message, ConsoleColor.Red, LogMessageLevel.Critical);
                return string.Empty;
            }
        }
        #endregion
        /// <summary>
        /// 전체 요소에 대한 데이터를 수집하는 메서드.
        /// </summary>
        public override void UpdateAll(bool bRefineWrongChar = false)
        {
            // Keys are copied to lists first. Operation addresses are refreshed before data
            // addresses, with one PLC read per template, and the first read exception stops the
            // rest.
            UpdateArea(AddrMgr.OperationDictionary.Keys.ToList());
            UpdateArea(AddrMgr.DataDictionary.Keys.ToList());
        }

        public virtual void SelectUpdate(PLCAddressTemplate tmplt, bool bRefineWrongChar) { }

        private void UpdateArea(List<string> strKeys)
        {
            foreach (var k in strKeys) UpdateDevice(k);
        }

        #region Writes
        /// <summary>
        /// With verification the device is read back and its Value compared with the Value the
        /// input gave the template (for ASCII the text, not the hex input).
        /// </summary>
        public override bool WriteDevice(PLCAddressTemplate tmplt, string strValue, bool bVerification = false)
        {
            try
            {
                // Keys are set before the value is applied. strIntent takes Value right after
                // SetStringValue, before the write or any read-back can refresh the template.
                tmplt.SetAssocationKeys();
                tmplt.SetStringValue(strValue);
                var strIntent = tmplt.Value;

                if (!WriteDevice(tmplt)) return false;
                if (bVerification)
                {
                    // The read-back uses the normal read path with PLCAddress as the lookup key,
                    // refreshing the stored template from the PLC before the text is compared.
                    var rdValue = ReadDevice(tmplt.PLCAddress, true);

                    if (rdValue != strIntent)
                    {
                        MessageOutput.ConsoleWrite("The Address: " + tmplt.PLCAddress + " has not been written #Intent:" + strIntent + " - #Actual:" + tmplt.Value + " by unidentified errors. ", ConsoleColor.Red, LogMessageLevel.Information);
                        return false;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite(@"PLC Manager is failed to Write Device. The Address: " + tmplt?.AddressKey + " has not been written by unidentified errors. ", ConsoleColor.Red, LogMessageLevel.Critical);
                MessageOutput.ConsoleWrite(" - Error Message: " + e.Message, ConsoleColor.Red, LogMessageLevel.Critical  );
                return false;
            }
        }

        /// <summary>
        /// Waits for OperationStarted for up to 101 polls of 100 ms, about 10.1 s, then writes
        /// anyway. The write's result is discarded. A key with no template reaches WriteDevice as
        /// null, where it is logged and false is returned.
        /// </summary>
        public void WriteDevice(string strDevice)
        {
            int i = 0;
            if (!OperationStarted)
            {
                while (true)
                {
                    if (OperationStarted || i > 100) break;
                    i++;
                    System.Threading.Thread.Sleep(100);
                }
            }

            var tmplt = AddrMgr.FindPLCAddressElement(strDevice);
            WriteDevice(tmplt);
        }

        /// <summary>
        /// Lengths over 1 go out as one block write; a length of 1 or less goes word by word. The
        /// result of either write is returned.
        /// </summary>
        public bool WriteDevice(PLCAddressTemplate tmplt)
        {
            try
            {
                int i = 0;
                // Same bounded wait as the string overload: if operation never starts, the write
                // still goes ahead after about 10 s.
                if (!OperationStarted)
                {
                    while (true)
                    {
                        if (OperationStarted || i > 100) break;
                        i++;
                        System.Threading.Thread.Sleep(100);
                    }
                }

                int nLength = Convert.ToInt32(tmplt.Length);

                // The raw int list is what goes to the PLC, not the string Value.
                if (nLength > 1) return WriteBlockDevice(tmplt, nLength, tmplt.RawValue);
                else return WriteDeviceSequence(tmplt, nLength, tmplt.RawValue);
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite(@"PLC Manager is failed to Write Device. The Address: " + tmplt?.AddressKey + " has not been written by unidentified errors. ", ConsoleColor.Red, LogMessageLevel.Critical);
                MessageOutput.ConsoleWrite(" - Error Message: " + e.Message, ConsoleColor.Red, LogMessageLevel.Critical);
                return false;
            }
        }

        /// <summary>
        /// The address is rebuilt from Area and the integer form of Address, so Address "0100" in
        /// area "D" becomes "D100". The count sent is the number of raw values, not nLength.
        /// </summary>
        private bool WriteBlockDevice(PLCAddressTemplate tmplt, int nLength, List<int> vnValues)
        {
            try
            {
                //  Prepare Data Values
                var deviceAddr = tmplt.Area + Convert.ToInt32(tmplt.Address).ToString();
                return PLCManagers[PLCCommDefinition.ePLCRWType.Write].WriteBlockDevice(deviceAddr, vnValues.Count, vnValues.ToArray());
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite(@"During: WriteBlockDevice, PLC Manager is failed to Write Device. The Address: " + tmplt.AddressKey + " has not been written by unidentified errors. ", ConsoleColor.Red, LogMessageLevel.Critical);
                MessageOutput.ConsoleWrite(" - Error Message: " + e.Message, ConsoleColor.Red, LogMessageLevel.Critical);
                return false;
            }
        }

        /// <summary>
        /// The return inside the loop ends it after the first word, which covers the one word this
        /// path is called for. With an nLength of 0 or less, nothing is written and true is
        /// returned.
        /// </summary>
        private bool WriteDeviceSequence(PLCAddressTemplate tmplt, int nLength, List<int> vnValues)
        {
            try
            {
                //  Write
                for (int i = 0; i < nLength; i++)
                {
                    var deviceAddr = tmplt.Area + (Convert.ToInt32(tmplt.Address) + i).ToString();
                    return PLCManagers[PLCCommDefinition.ePLCRWType.Write].WriteDevice(deviceAddr, vnValues[i]);
                }
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite(@"During: WriteDeviceSequence, PLC Manager is failed to Write Device. The Address: " + tmplt.AddressKey + " has not been written by unidentified errors. ", ConsoleColor.Red, LogMessageLevel.Critical);
                MessageOutput.ConsoleWrite(" - Error Message: " + e.Message, ConsoleColor.Red, LogMessageLevel.Critical);
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// ASCII values are decoded from a hex string into one int per byte. DECIMAL gives a single
        /// int, with a blank value read as 0. Any other type gives an empty list.
        /// </summary>
        private List<int> GetWriteValues(PLCAddressTemplate tmplt)
        {
            var valInt = new List<int>();

            var nLength = Convert.ToInt32(tmplt.Length);
            var originDataType = (PLCCommDefinition.eDataType)Enum.Parse(typeof(PLCCommDefinition.eDataType), tmplt.DataType);
            if (originDataType == PLCCommDefinition.eDataType.ASCII) valInt = CommonUtil.HexStringToBytes(tmplt.Value).Select(value => Convert.ToInt32(value)).ToList();
            else if (originDataType == PLCCommDefinition.eDataType.DECIMAL)
            {
                valInt.Add(string.IsNullOrWhiteSpace(tmplt.Value) ? 0 : Convert.ToInt32(tmplt.Value));
            }

            return valInt;
        }

        /// <summary>
        /// A Length over 1 is one block read at PLCAddress; a null result, which the module returns
        /// when not open, leaves the list empty. A Length of 1 reads Area plus Address as one word,
        /// which is -1 if the module is not open. A Length of 0 returns an empty list. Read
        /// exceptions pass through.
        /// </summary>
        private List<int> GetReadValues(PLCAddressTemplate tmplt)
        {
            var valInt = new List<int>();

            var nLength = Convert.ToInt32(tmplt.Length);

            if (nLength > 1)
            {
                var res = PLCManagers[PLCCommDefinition.ePLCRWType.Read].ReadBlockDevice(tmplt.PLCAddress, nLength);
                if (res != null) valInt = res.ToList();
            }
            else
            {
                for (int i = 0; i < nLength; i++)
                {
                    var pos = Convert.ToInt32(tmplt.Address) + i;
                    var retval = PLCManagers[PLCCommDefinition.ePLCRWType.Read].ReadDevice(tmplt.Area + pos.ToString());
                    valInt.Add(retval);
                }
            }

            return valInt;
        }
    }
}
