/*
 * Holds client connection and folder-scan settings read from an XML file whose path is given to
 * the constructor. Load sets defaults for the optional settings, then fills the public fields from
 * ROOT/Configure, records success in READ_INFO_STATE and returns it. Every failure lands in the
 * one catch, which clears READ_INFO_STATE and writes a console message. Such failures include an
 * unreadable file, a missing required element, a bad conversion and a rejected scan folder. Fields
 * assigned before the failure keep their new values.
 */
using System;
using System.IO;
using System.Xml.Linq;

using ObroLor.Net.Platform.Common.Util.LogMessage;


namespace ObroLor.Net
{
    public class ClientInfo
    {
        /// <summary>
        /// Path handed to XDocument.Load. It is set only by the constructors, so Load can be called
        /// again to re-read the same file.
        /// </summary>
        private string strInfoFilePos;

        public string CONNECT_IP;
        public int COMMAND_PORT;
        public int STREAM_PORT;
        public bool LOOP_BACK;

        public string HOST_ID;
        public string SECTION;

        public string TEST_CODE;
        public bool SCAN_LOG_FOLDER;
        public string SCAN_LOG_FOLDER_POS;
        public bool SCAN_DEVICE_FOLDER;
        public string SCAN_DEVICE_FOLDER_TYPE;
        public string SCAN_DEVICE_FOLDER_POS;
        public bool SIMPLE_LOOKUP_OPTION;

        /// <summary>
        /// Load resets this to 3000 and replaces it only when IssueWorkerWaitTime_ms parses as a
        /// double.
        /// </summary>
        public double ISSUE_WORKER_WAIT_TIME_ms;

        /// <summary>
        /// Load resets this to 300 and replaces it only when SessionTimeout_s parses as a double.
        /// </summary>
        public double SESSION_TIMEOUT_TIME_S;

        /// <summary>
        /// Stays false, the bool default, until Load runs. After that it reflects the latest Load.
        /// </summary>
        public bool READ_INFO_STATE { get; set; }

        public ClientInfo()
        {
            strInfoFilePos = "";
        }

        public ClientInfo(string strGetInfoPath)
        {
            strInfoFilePos = strGetInfoPath;
        }

        public bool Load()
        {
            // Set to true first so that only the catch block can clear it; a missing ROOT element
            // ends there too.
            READ_INFO_STATE = true;

            // Defaults are set before parsing, so a missing, empty or unparsable optional element
            // leaves them in place.
            SIMPLE_LOOKUP_OPTION = false;
            ISSUE_WORKER_WAIT_TIME_ms = 3000;
            SESSION_TIMEOUT_TIME_S = 300;
            TEST_CODE = string.Empty;
            
            try
            {
                XDocument xDocCfg = XDocument.Load(strInfoFilePos);
                XElement xRoot = xDocCfg.Element("ROOT");
                if (xRoot != null)
                {
                    // Configure is required: if it is absent, the next line throws
                    // NullReferenceException into the catch and Load returns false.
                    XElement xConfig = xRoot.Element("Configure");

                    CONNECT_IP = xConfig.Element("UseIP").Value;
                    // A port value containing '-' becomes 0, so "-1" gives 0 and "5000" gives
                    // 5000. Non-numeric text throws FormatException.
                    COMMAND_PORT = Convert.ToInt32(xConfig.Element("CommandPort").Value.IndexOf("-") < 0 ? xConfig.Element("CommandPort").Value : "0");
                    STREAM_PORT = Convert.ToInt32(xConfig.Element("StreamPort").Value.IndexOf("-") < 0 ? xConfig.Element("StreamPort").Value : "0");
                    // Convert.ToBoolean accepts "true" or "false" in any letter case. Any other
                    // text throws and fails the load.
                    LOOP_BACK = Convert.ToBoolean(xConfig.Element("Loopback").Value);

                    HOST_ID = xConfig.Element("HostID").Value;
                    SECTION = xConfig.Element("Section").Value;
                    // TestCode is optional. When it is absent or self-closing, TEST_CODE keeps
                    // string.Empty.
                    XElement _xe = xConfig.Element("TestCode");
                    if ((_xe != null) && !_xe.IsEmpty)
                        TEST_CODE = xConfig.Element("TestCode").Value;

                    SCAN_LOG_FOLDER = Convert.ToBoolean(xConfig.Element("LogFileScan").Value);
                    SCAN_LOG_FOLDER_POS = xConfig.Element("LogFileScanPos").Value;

                    // The folder is validated only when scanning is enabled. A false
                    // Base.CheckPath result or a missing directory is logged and then rethrown
                    // into the catch, which fails the load.
                    if (SCAN_LOG_FOLDER)
                    {
                        if (Base.CheckPath(SCAN_LOG_FOLDER_POS))
                        {
                            if (!Directory.Exists(SCAN_LOG_FOLDER_POS))
                            {
                                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "ClientInfo read failed.(Scan log folder not exist)[ObroLor.Common : ObroLor.Net.ClientInfo]", ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                                throw new Exception();
                            }
                        }
                        else
                        {
                            MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "ClientInfo read failed.(Scan log folder name error)[ObroLor.Common : ObroLor.Net.ClientInfo]", ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                            throw new Exception();
                        }
                    }

                    // Applies the same rules to the device folder. DeviceFileScanType is read but
                    // not checked here.
                    SCAN_DEVICE_FOLDER = Convert.ToBoolean(xConfig.Element("DeviceFileScan").Value);
                    SCAN_DEVICE_FOLDER_TYPE = xConfig.Element("DeviceFileScanType").Value;
                    SCAN_DEVICE_FOLDER_POS = xConfig.Element("DeviceFileScanPos").Value;

                    if (SCAN_DEVICE_FOLDER)
                    {
                        if (Base.CheckPath(SCAN_DEVICE_FOLDER_POS))
                        {
                            if (!Directory.Exists(SCAN_DEVICE_FOLDER_POS))
                            {
                                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "ClientInfo read failed.(Scan device folder not exist)[ObroLor.Common : ObroLor.Net.ClientInfo]", ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                                throw new Exception();
                            }
                        }
                        else
                        {
                            MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "ClientInfo read failed.(Scan device folder name error)[ObroLor.Common : ObroLor.Net.ClientInfo]", ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                            throw new Exception();
                        }
                    }

                    _xe = xConfig.Element("SimpleLookUpOption");
                    Boolean _b = false;
                    if (_xe != null)
                    {
                        if (!_xe.IsEmpty)
                        {
                            // TryParse acts as a gate, so bad text keeps the false default instead
                            // of throwing. Convert then parses the same text again.
                            if(Boolean.TryParse(_xe.Value, out _b))
                                SIMPLE_LOOKUP_OPTION = Convert.ToBoolean(_xe.Value);
                        }
                    }

                    _xe = xConfig.Element("IssueWorkerWaitTime_ms");
                    Double _d = Double.NaN;
                    if (_xe != null)
                    {
                        if (!_xe.IsEmpty)
                        {
                            // For example, "1500" gives 1500, while "abc" keeps 3000.
                            if (Double.TryParse(_xe.Value, out _d))
                                ISSUE_WORKER_WAIT_TIME_ms = Convert.ToDouble(_xe.Value);
                        }
                    }

                    _xe = xConfig.Element("SessionTimeout_s");
                    // Follows the same tolerant pattern: "abc" keeps the 300 default.
                    if (xConfig.Element("SessionTimeout_s") != null)
                    {
                        if (!xConfig.Element("SessionTimeout_s").IsEmpty)
                        {
                            _d = Double.NaN;
                            if (Double.TryParse(_xe.Value, out _d))
                                SESSION_TIMEOUT_TIME_S = Convert.ToDouble(_xe.Value);
                        }
                    }
                }
                else
                    throw new Exception("No ROOT element.");
            }
            catch( Exception exception )
            {
                // This is the only place that sets failure, and it runs for every exception raised
                // above.
                READ_INFO_STATE = false;
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "ClientInfo read failed.[ObroLor.Common : ObroLor.Net.ClientInfo]\r\n" + exception.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
            }

            // Returns the same flag that callers can read later from READ_INFO_STATE.
            return READ_INFO_STATE;
        }
    }
}
