/*
 * Loads two XML configuration files into public fields. ServerInfo.Load reads the server settings,
 * checks or creates the log and MES folders, and fills one InfoConnect per port slot and one
 * InfoProcess per process block. PLCBaseInfo.Load fills one PLCDeviceBaseConfig per device slot.
 * In each class the constructor sizes the arrays, and Load must run before the fields are read.
 * Both Load methods set READ_INFO_STATE to true and let any missing element, missing attribute or
 * bad value throw; one catch block logs the error, sets the flag to false and returns it, and
 * fields assigned before the failure keep their values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using System.Diagnostics;
using ObroLor.Net.Platform.Common.Util;
using ObroLor.Net.BaseProtocol;
using MessageOutput = ObroLor.Net.Platform.Common.Util.LogMessage.MessageOutput;
using LogMessageLevel = ObroLor.Net.Platform.Common.Util.LogMessage.LogMessageLevel;

namespace ObroLor.Net
{
    /// <summary>
    /// Connection settings for one port slot; ServerInfo.Load sets nNum to the zero-based slot
    /// index, so ConnectInfo[i].nNum is i.
    /// </summary>
    public class InfoConnect
    {
        public int nNum;
        public int nCommandPort;
        public int nStreamPort;
        public int nUnused;
        public bool bUse;

        public int nProcessCode;
        public string strTestID;
        public PROCESS_TYPE ProcessType;
        public string strProcessName;
        public bool bUserQuery;
    }
    /// <summary>
    /// Settings from one non-COMMON Server element; nNum holds that element's PortConfig attribute,
    /// which need not equal the array index.
    /// </summary>
    public class InfoProcess
    {
        public int nNum;

        public bool bFileTransferUse;

        public bool bParameterInfoUse;
        public string strParameterInfoTableName;

        public bool bModelInfoUse;
        public string strModelInfoTableName;

        public bool bPreviousProcessInquiryUse;
        public string strPreviousProcessInquiryTableName;

        public bool bDataSaveUse;
        public string strDataSaveTableName;
        public bool bRefInfoUse;
        public bool bWithDeviceUse;

        public string strWithDeviceType;
    }

    /// <summary>
    /// One device slot filled by PLCBaseInfo.Load from a Device element; nNum is the zero-based
    /// slot index.
    /// </summary>
    public class PLCDeviceBaseConfig
    {
        public int nNum;

        public int nCommandPort;
        public int nStreamPort;
        public bool bUse;

        public int nProcessCode;
        public string strTestID;        //ID, CH
        public string strProcessName;       //NAME

        public string strPLCCOnfilgFileName;
        public string strPLCUseType;

    }

    /// <summary>
    /// Entry kept per slot in the UIM and PC client dictionaries; a new instance starts with bUse
    /// false and a Stopwatch that is created but not started.
    /// </summary>
    public class CPortDistribution
    {
        public bool       bUse;
        public Stopwatch  stConnWaitTime;

        public CPortDistribution()
        {
            bUse = false;
            stConnWaitTime = new Stopwatch();
        }
    }

    public class ServerInfo
    {
        private string strInfoFilePos;
        /// <summary>
        /// Sizes ConnectInfo and ProcessInfo and sets how many Port elements Load reads from the
        /// COMMON element.
        /// </summary>
        private int MAX_PROCESS_NUM;

        //for read common
        public string SERVER_IP;

        public bool LOOP_BACK;
        public string TITLE;

        public string SERVER_SAVE_POS;
        public string MES_SAVE_POS;

        public bool USE_HOST_INFO;
        public string HOST_TABLE_NAME;
        public string USER_TABLE_NAME;

        public bool USE_LOG_PROCESS;

        public string DISK_MONITOR_POS1;
        public string DISK_MONITOR_POS2;

        //TimeServer Information
        public string SyncTimeServerAddress;
        /// <summary>
        /// Int32.MinValue after Load when the SyncTimePort Port attribute is not an integer.
        /// </summary>
        public int SyncTimeServerPort;
        /// <summary>
        /// Hour falls back to 24 when the H attribute does not parse; minute and second fall back
        /// to 0.
        /// </summary>
        public int TimeServerSyncTimeHour;
        public int TimeServerSyncTimeMinute;
        public int TimeServerSyncTimeSecond;        

        /// <summary>
        /// 개별 설비 접속정보 - 인덱스는 설비별 INDEX 임
        /// </summary>
        public InfoConnect[] ConnectInfo;

        //for read process info - index별로 개별 설비 index 임
        public InfoProcess[] ProcessInfo;

        //for read UIM_SERVER info
        public bool bHasUIMServerInfo;
        public bool bUseUIMServer;
        public int nUIMServerCommandPort;
        public int nUIMServerStreamPort;
        /// <summary>
        /// Keys are the slot indices whose ProcessType parsed as UIM; Load is the only code here
        /// that adds to it.
        /// </summary>
        public Dictionary<int,CPortDistribution> dicUIMClientPos;

        /// <summary>
        /// Becomes true once a PC_PORT_SERVER slot is read; the use flag and ports below then hold
        /// that slot's values.
        /// </summary>
        public bool bHasPCServerInfo;
        public bool bUsePCServer;
        public int nPCServerCommandPort;
        public int nPCServerStreamPort;
        public Dictionary<int,CPortDistribution> dicPCTypeClientPos;

        //for Config Info
        public bool READ_INFO_STATE { get; set; }

        /// <summary>
        /// Only sizes the arrays and creates empty dictionaries; every array slot stays null until
        /// Load fills it.
        /// </summary>
        public ServerInfo(string strGetInfoPath, int iMaxProcessNum)
        {
            strInfoFilePos = strGetInfoPath;
            MAX_PROCESS_NUM = iMaxProcessNum;

            // The array length equals MAX_PROCESS_NUM, the count of Port elements Load expects in
            // the COMMON element.
            ConnectInfo = new InfoConnect[(MAX_PROCESS_NUM)];
            ProcessInfo = new InfoProcess[(MAX_PROCESS_NUM)];

            bHasUIMServerInfo = false;
            bUseUIMServer = false;
            dicUIMClientPos = new Dictionary<int,CPortDistribution>();

            bHasPCServerInfo = false;
            bUsePCServer = false;
            dicPCTypeClientPos = new Dictionary<int, CPortDistribution> ();
        }

        /// <summary>
        /// Returns the same value it stores in READ_INFO_STATE, which is true only when every step
        /// below completes.
        /// </summary>
        public bool Load()
        {
            // Set before the try so that success leaves it true; the catch block is the only place
            // that clears it.
            this.READ_INFO_STATE = true;
            try
            {
                // XDocument.Load throws for a missing or malformed file, and the catch turns that
                // into a false result.
                XDocument XmlDoc = XDocument.Load(strInfoFilePos);
                XElement root = XmlDoc.Element("ROOT");

                

                // The Port value becomes 0 when it contains '-', so "-1" gives 0 and "8000" gives
                // 8000; any other non-number throws and fails the load.
                int Port = 0;

                if (root != null)
                {
                    // Configure must exist, along with each child read below; Element returns null
                    // for a missing child, and reading Value on null throws, which ends the load
                    // as failed.
                    XElement ConfigureNode = root.Element("Configure");

                    //Server IP
                    this.SERVER_IP = ConfigureNode.Element("UseIP").Value;

                    //Main Custom Port
                    Port = Convert.ToInt32(ConfigureNode.Element("Port").Value.IndexOf("-") >= 0 ? "0" : ConfigureNode.Element("Port").Value);

                    //Loop Back or Current IP address [true : loop back] [false : current ip address]
                    this.LOOP_BACK = Convert.ToBoolean(ConfigureNode.Element("Loopback").Value);

                    //Server Title
                    this.TITLE = ConfigureNode.Element("Title").Value;

                    //Server Save Pos : Log File, and Data Save
                    this.SERVER_SAVE_POS = ConfigureNode.Element("LogFileSavePos").Value;

                    //MES File Save Position
                    this.MES_SAVE_POS = ConfigureNode.Element("MESFileSavePos").Value;

                    //Server Implement User, Host UI Information
                    this.USE_HOST_INFO = Convert.ToBoolean(ConfigureNode.Element("UseHostInfo").Value);
                    this.HOST_TABLE_NAME = ConfigureNode.Element("HostInfoTableName").Value;
                    this.USER_TABLE_NAME = ConfigureNode.Element("UserInfoTableName").Value;

                    //Use Log Process from Server
                    this.USE_LOG_PROCESS = Convert.ToBoolean(ConfigureNode.Element("UseLogProcess").Value);

                    //Disk Monitoring
                    this.DISK_MONITOR_POS1 = ConfigureNode.Element("DiskMonitor1").Value;
                    this.DISK_MONITOR_POS2 = ConfigureNode.Element("DiskMonitor2").Value;

                    // An empty DiskMonitor value falls back to a fixed drive root; a missing
                    // element has already thrown above.
                    if (!(DISK_MONITOR_POS1.Length > 0))
                        DISK_MONITOR_POS1 = "C:\\";
                    if (!(DISK_MONITOR_POS2.Length > 0))
                        DISK_MONITOR_POS2 = "D:\\";

                    //for time server
                    this.SyncTimeServerAddress = ConfigureNode.Element("SyncTimeServerAddress").Attribute("Address").Value;
                    // TryParse writes 0 to its out argument when it fails, so the sentinel has to
                    // be set again afterwards; this first assignment is overwritten either way.
                    this.SyncTimeServerPort = Int32.MinValue;

                    if (!Int32.TryParse(ConfigureNode.Element("SyncTimePort").Attribute("Port").Value, out this.SyncTimeServerPort))
                        this.SyncTimeServerPort = Int32.MinValue;

                    // These presets are overwritten by the TryParse calls below. Only the hour
                    // needs its fallback restored, because 0 is both what TryParse leaves on
                    // failure and the minute and second default. A missing TimeServer-SyncTime
                    // element or H, M or S attribute still throws.
                    this.TimeServerSyncTimeHour = 24;
                    this.TimeServerSyncTimeMinute = 0;
                    this.TimeServerSyncTimeSecond = 0;

                    if (!Int32.TryParse(ConfigureNode.Element("TimeServer-SyncTime").Attribute("H").Value, out this.TimeServerSyncTimeHour))
                        this.TimeServerSyncTimeHour = 24;
                    if (!Int32.TryParse(ConfigureNode.Element("TimeServer-SyncTime").Attribute("M").Value, out this.TimeServerSyncTimeMinute))
                        this.TimeServerSyncTimeMinute = 0;
                    if (!Int32.TryParse(ConfigureNode.Element("TimeServer-SyncTime").Attribute("S").Value, out this.TimeServerSyncTimeSecond))
                        this.TimeServerSyncTimeSecond = 0;


                    //Directory Create
                    if (Base.CheckPath(SERVER_SAVE_POS))
                    {
                        // The folder is created only for a path accepted by Base.CheckPath;
                        // CreateDirectory also creates any missing parent folders.
                        if (!Directory.Exists(SERVER_SAVE_POS))
                            Directory.CreateDirectory(SERVER_SAVE_POS);
                    }
                    else
                    {
                        //바른경로가 아니면 경고메시지 출력
                        MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "ServerInfo read failed.(SERVER SAVE POS - Folder name error)[ObroLor.Common : ObroLor.Net.ServerInfo]",
                                                    ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                        // The empty exception only sends control to the catch block, which logs a
                        // second, generic line and returns false; the folder-specific reason is in
                        // the console line above.
                        throw new Exception();
                    }

                    if (Base.CheckPath(MES_SAVE_POS))
                    {
                        if (!Directory.Exists(MES_SAVE_POS))
                        {
                            Directory.CreateDirectory(MES_SAVE_POS);
                        }
                    }
                    else
                    {
                        //바른경로가 아니면 경고메시지 출력
                        MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "ServerInfo read failed.(MES SAVE POS - Folder name error)[ObroLor.Common : ObroLor.Net.ServerInfo]",
                                                    ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                        // Same handling as the save folder: a rejected MES path logs its own line
                        // and then fails the whole load.
                        throw new Exception();
                    }

                    //for Server Connect info
                    List<XElement> ConnElements = new List<XElement>(root.Elements("Server"));

                    // Counts the non-COMMON Server elements that carry PortConfig and gives the
                    // next free ProcessInfo slot, so blocks fill the slots in document order.
                    int nIndex = 0;
                    // A Server element whose INFO is COMMON describes all port slots. Because of
                    // ?., a missing INFO attribute yields null, null == 0 is false, and the
                    // element goes to the else branch.
                    foreach (XElement Conelement in ConnElements)
                    {
                        //for COMMON INFORMATION
                        if (Conelement.Attribute("INFO")?.Value.CompareTo("COMMON") == 0)
                        {
                            //for tcp port information
                            for (int nCnt = 0; nCnt < MAX_PROCESS_NUM; nCnt++)
                            {
                                // Slot nCnt reads element Port{nCnt+1}, so slot 0 uses Port1 and
                                // slot 2 uses Port3; each one up to MAX_PROCESS_NUM must exist
                                // with a ProcessType attribute.
                                PROCESS_TYPE pt = PROCESS_TYPE.NONE;
                                var strProcessType = Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("ProcessType").Value;

                                //변환 실패 시 기본값 NONE으로 할당.
                                pt = PROCESS_TYPE.NONE;
                                // The Boolean result is not checked; when parsing fails,
                                // Enum.TryParse sets pt to the enum's default value, and that
                                // value picks the branch below.
                                Enum.TryParse<PROCESS_TYPE>(strProcessType, out pt); // FALSE = ERROR VALUE, other value = normal                                

                                // A fresh object per slot, so each pass over a COMMON element
                                // replaces every earlier InfoConnect entry.
                                this.ConnectInfo[nCnt] = new InfoConnect();

                                // The three server-style branches set a fixed process name,
                                // Int32.MaxValue as the process code and an empty test ID, and do
                                // not read the ProcessCode, TestID, ProcessName or UseUserQuery
                                // attributes.
                                if (pt == PROCESS_TYPE.UIM)
                                {
                                    this.ConnectInfo[nCnt].nNum = nCnt;
                                    this.ConnectInfo[nCnt].nCommandPort = Convert.ToInt32(Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("Command_PortNumber").Value);
                                    this.ConnectInfo[nCnt].nStreamPort = Convert.ToInt32(Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("Stream_PortNumber").Value);
                                    this.ConnectInfo[nCnt].nUnused = 0;
                                    this.ConnectInfo[nCnt].bUse = Convert.ToBoolean(Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("Use").Value);

                                    this.ConnectInfo[nCnt].strProcessName = "UIM";
                                    this.ConnectInfo[nCnt].nProcessCode = Int32.MaxValue;
                                    this.ConnectInfo[nCnt].strTestID = "";
                                    this.ConnectInfo[nCnt].ProcessType = pt;
                                    this.ConnectInfo[nCnt].bUserQuery = false;

                                    // Dictionary.Add throws on an existing key, so a second COMMON
                                    // element, or a second Load on the same instance, fails here
                                    // at the first UIM slot.
                                    dicUIMClientPos.Add(nCnt, new CPortDistribution());
                                }
                                else if (pt == PROCESS_TYPE.UIM_SERVER)
                                {
                                    // Each UIM_SERVER slot overwrites these instance fields, so
                                    // with several such slots the last one read wins.
                                    bHasUIMServerInfo = true;
                                    bUseUIMServer = Convert.ToBoolean(Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("Use").Value);
                                    nUIMServerCommandPort = Convert.ToInt32(Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("Command_PortNumber").Value);
                                    nUIMServerStreamPort = Convert.ToInt32(Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("Stream_PortNumber").Value);

                                    this.ConnectInfo[nCnt].nNum = nCnt;
                                    this.ConnectInfo[nCnt].nCommandPort = Convert.ToInt32(Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("Command_PortNumber").Value);
                                    this.ConnectInfo[nCnt].nStreamPort = Convert.ToInt32(Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("Stream_PortNumber").Value);
                                    this.ConnectInfo[nCnt].nUnused = 0;
                                    this.ConnectInfo[nCnt].bUse = Convert.ToBoolean(Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("Use").Value);

                                    this.ConnectInfo[nCnt].strProcessName = "UIM-SERVER";
                                    this.ConnectInfo[nCnt].nProcessCode = Int32.MaxValue;
                                    this.ConnectInfo[nCnt].strTestID = "";
                                    this.ConnectInfo[nCnt].ProcessType = pt;
                                    this.ConnectInfo[nCnt].bUserQuery = false;
                                }
                                else if (pt == PROCESS_TYPE.PC_PORT_SERVER)
                                {
                                    // Same pattern as UIM_SERVER: the PC server fields end up
                                    // holding the values of the last PC_PORT_SERVER slot.
                                    bHasPCServerInfo = true;
                                    bUsePCServer = Convert.ToBoolean(Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("Use").Value);
                                    nPCServerCommandPort = Convert.ToInt32(Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("Command_PortNumber").Value);
                                    nPCServerStreamPort = Convert.ToInt32(Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("Stream_PortNumber").Value);

                                    this.ConnectInfo[nCnt].nNum = nCnt;
                                    this.ConnectInfo[nCnt].nCommandPort = Convert.ToInt32(Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("Command_PortNumber").Value);
                                    this.ConnectInfo[nCnt].nStreamPort = Convert.ToInt32(Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("Stream_PortNumber").Value);
                                    this.ConnectInfo[nCnt].nUnused = 0;
                                    this.ConnectInfo[nCnt].bUse = Convert.ToBoolean(Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("Use").Value);

                                    this.ConnectInfo[nCnt].strProcessName = "PC-PORT-SERVER";
                                    this.ConnectInfo[nCnt].nProcessCode = Int32.MaxValue;
                                    this.ConnectInfo[nCnt].strTestID = "";
                                    this.ConnectInfo[nCnt].ProcessType = pt;
                                    this.ConnectInfo[nCnt].bUserQuery = false;
                                }
                                else
                                {
                                    // This branch covers PC, NONE and every other type. Only PC
                                    // slots are also recorded for client distribution, and all of
                                    // them need ProcessCode, TestID, ProcessName and UseUserQuery
                                    // attributes.
                                    if (pt == PROCESS_TYPE.PC) dicPCTypeClientPos.Add(nCnt, new CPortDistribution());

                                    this.ConnectInfo[nCnt].nNum = nCnt;
                                    this.ConnectInfo[nCnt].nCommandPort = Convert.ToInt32(Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("Command_PortNumber").Value);
                                    this.ConnectInfo[nCnt].nStreamPort = Convert.ToInt32(Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("Stream_PortNumber").Value);
                                    this.ConnectInfo[nCnt].nUnused = 0;
                                    this.ConnectInfo[nCnt].bUse = Convert.ToBoolean(Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("Use").Value);
                                    this.ConnectInfo[nCnt].nProcessCode = Convert.ToInt32(Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("ProcessCode").Value);
                                    this.ConnectInfo[nCnt].strTestID = Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("TestID").Value;

                                    this.ConnectInfo[nCnt].ProcessType = pt;
                                    this.ConnectInfo[nCnt].strProcessName = Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("ProcessName").Value;
                                    this.ConnectInfo[nCnt].bUserQuery = Convert.ToBoolean(Conelement.Element("Port" + (nCnt + 1).ToString()).Attribute("UseUserQuery").Value);
                                }
                            }
                        }
                        else
                        {
                            // Non-COMMON elements without PortConfig are skipped and take no
                            // ProcessInfo slot.
                            if (Conelement.Attribute("PortConfig") != null)
                            {
                                // Post-increment: the first such element gets slot 0 and the
                                // second slot 1; more than MAX_PROCESS_NUM of them index past the
                                // array and fail the load.
                                int nPortConfig = nIndex++;

                                this.ProcessInfo[nPortConfig] = new InfoProcess();

                                // PortConfig must be an integer; it is stored as is and is not
                                // checked against the slot index or the port slots.
                                this.ProcessInfo[nPortConfig].nNum = Convert.ToInt32(Conelement.Attribute("PortConfig").Value);

                                // Each child below must exist with the named attribute, and the
                                // PERMISSION and USE values must be text that Convert.ToBoolean
                                // accepts, such as true or false.
                                this.ProcessInfo[nPortConfig].bFileTransferUse = Convert.ToBoolean(Conelement.Element("FileTransfer").Attribute("PERMISSION").Value);

                                this.ProcessInfo[nPortConfig].bParameterInfoUse = Convert.ToBoolean(Conelement.Element("UsageTable_ParameterInfo").Attribute("USE").Value);
                                this.ProcessInfo[nPortConfig].strParameterInfoTableName = Conelement.Element("UsageTable_ParameterInfo").Attribute("Name").Value;

                                this.ProcessInfo[nPortConfig].bModelInfoUse = Convert.ToBoolean(Conelement.Element("UsageTable_ModelInfo").Attribute("USE").Value);
                                this.ProcessInfo[nPortConfig].strModelInfoTableName = Conelement.Element("UsageTable_ModelInfo").Attribute("Name").Value;

                                this.ProcessInfo[nPortConfig].bPreviousProcessInquiryUse = Convert.ToBoolean(Conelement.Element("UsageTable_PreviousProcessInquiry").Attribute("USE").Value);
                                this.ProcessInfo[nPortConfig].strPreviousProcessInquiryTableName = Conelement.Element("UsageTable_PreviousProcessInquiry").Attribute("Name").Value;

                                this.ProcessInfo[nPortConfig].bDataSaveUse = Convert.ToBoolean(Conelement.Element("UsageTable_DataSave").Attribute("USE").Value);
                                this.ProcessInfo[nPortConfig].strDataSaveTableName = Conelement.Element("UsageTable_DataSave").Attribute("Name").Value;

                                this.ProcessInfo[nPortConfig].bRefInfoUse = Convert.ToBoolean(Conelement.Element("UsageTable_REF").Attribute("USE").Value);

                                this.ProcessInfo[nPortConfig].bWithDeviceUse = Convert.ToBoolean(Conelement.Element("WithDevice").Attribute("USE").Value);
                                this.ProcessInfo[nPortConfig].strWithDeviceType = Conelement.Element("WithDevice").Attribute("Type").Value;
                            }
                        }
                    }

                    // Only the COMMON branch fills ConnectInfo, and it fills every slot, so a null
                    // entry means no COMMON element was read; ProcessInfo slots left null are not
                    // checked.
                    if (this.ConnectInfo.Contains(null))
                        throw new Exception("No Server element marked COMMON.");
                }
                else
                    throw new Exception("No ROOT element.");
            }
            catch (Exception SubEx)
            {
                // Errors from anywhere in the try end here, including the file load and the checks
                // thrown above, and their message is appended to the log line.
                this.READ_INFO_STATE = false;
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "ServerInfo read failed.[ObroLor.Common : ObroLor.Net.ServerInfo]\r\n" + SubEx.Message,
                                            ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                return READ_INFO_STATE;

            }
            return READ_INFO_STATE;
        }
    }


    //PLC Device DataDoc Info
    public class PLCBaseInfo
    {
        private string strInfoFilePos;
        private int MAX_DEVICE_NUM;

        //for read common
        public string SERVER_IP;
        public bool LOOP_BACK;

        /// <summary>
        /// 개별 설비 접속정보 - 인덱스는 설비별 INDEX 임
        /// </summary>
        public PLCDeviceBaseConfig[] BaseInfo;

        //for Config Info
        public bool READ_INFO_STATE { get; set; }

        /// <summary>
        /// Only sizes BaseInfo; its slots stay null until Load runs.
        /// </summary>
        public PLCBaseInfo(string strGetInfoPath, int iMaxDeviceNum)
        {
            strInfoFilePos = strGetInfoPath;
            MAX_DEVICE_NUM = iMaxDeviceNum;

            BaseInfo = new PLCDeviceBaseConfig[(MAX_DEVICE_NUM)];
        }

        /// <summary>
        /// Follows the same contract as ServerInfo.Load, but reads only UseIP, Loopback and the
        /// MiddlewareConnect elements, and checks or creates no folders.
        /// </summary>
        public bool Load()
        {
            this.READ_INFO_STATE = true;
            try
            {
                XDocument XmlDoc = XDocument.Load(strInfoFilePos);
                XElement root = XmlDoc.Element("ROOT");

                int Port = 0;

                if (root != null)
                {
                    XElement ConfigureNode = root.Element("Configure");

                    //Server IP
                    this.SERVER_IP = ConfigureNode.Element("UseIP").Value;

                    //Loop Back or Current IP address [true : loop back] [false : current ip address]
                    this.LOOP_BACK = Convert.ToBoolean(ConfigureNode.Element("Loopback").Value);

                    //for Server Connect info
                    List<XElement> ConnElements = new List<XElement>(root.Elements("MiddlewareConnect"));
                    // Only MiddlewareConnect elements whose INFO equals COMMON are used and the
                    // rest are ignored; a later COMMON element overwrites the slots of an earlier
                    // one.
                    foreach (XElement Conelement in ConnElements)
                    {
                        //for COMMON INFORMATION
                        if (Conelement.Attribute("INFO")?.Value.CompareTo("COMMON") == 0)
                        {
                            //for tcp port information
                            for (int nCnt = 0; nCnt < MAX_DEVICE_NUM; nCnt++)
                            {
                                // Slot nCnt reads Device{nCnt+1}, so slot 0 comes from Device1.
                                // Every listed attribute must exist, and the port, Use and
                                // ProcessCode values must parse.
                                this.BaseInfo[nCnt] = new PLCDeviceBaseConfig();

                                this.BaseInfo[nCnt].nNum = nCnt;
                                this.BaseInfo[nCnt].nCommandPort = Convert.ToInt32(Conelement.Element("Device" + (nCnt + 1).ToString()).Attribute("Command_PortNumber").Value);
                                this.BaseInfo[nCnt].nStreamPort = Convert.ToInt32(Conelement.Element("Device" + (nCnt + 1).ToString()).Attribute("Stream_PortNumber").Value);
                                this.BaseInfo[nCnt].bUse = Convert.ToBoolean(Conelement.Element("Device" + (nCnt + 1).ToString()).Attribute("Use").Value);
                                this.BaseInfo[nCnt].nProcessCode = Convert.ToInt32(Conelement.Element("Device" + (nCnt + 1).ToString()).Attribute("ProcessCode").Value);
                                this.BaseInfo[nCnt].strTestID = Conelement.Element("Device" + (nCnt + 1).ToString()).Attribute("TestID").Value;
                                this.BaseInfo[nCnt].strProcessName = Conelement.Element("Device" + (nCnt + 1).ToString()).Attribute("ProcessName").Value;
                                this.BaseInfo[nCnt].strPLCCOnfilgFileName = Conelement.Element("Device" + (nCnt + 1).ToString()).Attribute("PLCConfigFileName").Value;
                                this.BaseInfo[nCnt].strPLCUseType = Conelement.Element("Device" + (nCnt + 1).ToString()).Attribute("PLCUseType").Value;
                            }
                        }
                    }

                    // A null slot means no COMMON element was found, because the loop above fills
                    // every slot once it runs.
                    if (this.BaseInfo.Contains(null))
                        throw new Exception("No MiddlewareConnect element marked COMMON.");
                }
                else
                    throw new Exception("No ROOT element.");
            }
            catch (Exception SubEx)
            {
                // Any error in the try lands here, including a missing file, element or attribute
                // and the null check above, and the method returns false.
                this.READ_INFO_STATE = false;
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "PLCBaseInfo read failed.[ObroLor.Common : ObroLor.Net.PLCBaseInfo]\r\n" + SubEx.Message,
                                            ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                return READ_INFO_STATE;
            }
            return READ_INFO_STATE;
        }
    }
}
