/*
 * Reads map-log settings from an XML file into public fields. Load expects ROOT/Configure with a
 * UseMapLog flag and ten string elements, then makes sure both log directories exist. A missing
 * element, an unparsable flag or a rejected path ends in a caught exception, a console message and
 * a false return, which bReadInfoState keeps for later checks. Fields read before a failure keep
 * their new values, so a false return can leave a partly filled object. The constructor only
 * stores the file path; nothing is read until Load is called.
 */
using System;
using System.IO;
using System.Xml.Linq;
using ObroLor.Net.Platform.Common.Util.LogMessage;

namespace ObroLor.Net
{
    /// <summary>
    /// MAP 관리 변수
    /// </summary>
    /// <remarks>
    /// 각 프로그램 별 MAP 파리미터 정보를 가진다.
    /// </remarks>
    public class MapLogOption
    {
        /// <summary>
        /// MAP 설정파일 경로
        /// </summary>
        private string strInfoFilePos = string.Empty;
        /// <summary>
        /// 시스템 LOG 사용 여부
        /// </summary>
        public bool bUseMapLog = false;
        /// <summary>
        /// LOG MAP ENETER MUTEX
        /// </summary>
        public string strMapLogEnterMutexName = string.Empty;
        /// <summary>
        /// LOG MAP ACCESS MUTEX
        /// </summary>
        public string strMapLogAccessMutexName = string.Empty;
        /// <summary>
        /// 경로
        /// </summary>
        public string strMapLogPath = string.Empty;
        /// <summary>
        /// 파일
        /// </summary>
        public string strMapLogFileName = string.Empty;
        /// <summary>
        /// 전체 이름
        /// </summary>
        public string strMapLogName = string.Empty;
        /// <summary>
        /// LOG INFO MAP ENETER MUTEX
        /// </summary>
        public string strMapInfoLogEnterMutexName = string.Empty;
        /// <summary>
        /// LOG INFO MAP ACCESS MUTEX
        /// </summary>
        public string strMapInfoLogAccessMutexName = string.Empty;
        /// <summary>
        /// LOG INFO 경로
        /// </summary>
        public string strMapInfoLogPath = string.Empty;
        /// <summary>
        /// LOG INFO 파일
        /// </summary>
        public string strMapInfoLogFileName = string.Empty;
        /// <summary>
        /// LOG INFO 전체 이름
        /// </summary>
        public string strMapInfoLogName = string.Empty;
        /// <summary>
        /// LOG MAP 파일 읽기 정보 상태
        /// </summary>
        public bool bReadInfoState { get; set; }

        public MapLogOption(string strGetInfoPath)
        {
            strInfoFilePos = strGetInfoPath;
        }

        /// <summary>
        /// bReadInfoState starts true, so a file without a ROOT element returns true with every
        /// field left at its default.
        /// </summary>
        public bool Load()
        {
            bReadInfoState = true;

            try
            {
                XDocument document = XDocument.Load(strInfoFilePos);

                XElement elementROOT = document.Element("ROOT");
                if (elementROOT != null)
                {
                    // 셋팅 정보(XML)    
                    XElement elementConfigure = elementROOT.Element("Configure");

                    // A missing or empty UseMapLog element means false. Any other text goes
                    // through Convert.ToBoolean, which accepts only "true" or "false" in any
                    // letter case and otherwise throws into the catch below. A missing Configure
                    // element also throws here.
                    XElement elementUseLog = elementConfigure.Element("UseMapLog");
                    if (elementUseLog?.IsEmpty == false)
                        this.bUseMapLog = Convert.ToBoolean(elementConfigure.Element("UseMapLog").Value);
                    else
                        this.bUseMapLog = false;

                    // Element(...).Value throws NullReferenceException when the element is
                    // missing, and the catch turns that into a false return; an empty element
                    // yields an empty string.
                    this.strMapLogEnterMutexName = elementConfigure.Element("MapLogEnterMutexName").Value;
                    this.strMapLogAccessMutexName = elementConfigure.Element("MapLogAccessMutexName").Value;
                    this.strMapLogPath = elementConfigure.Element("MapLogFilePath").Value;
                    this.strMapLogFileName = elementConfigure.Element("MapLogFileName").Value;
                    this.strMapLogName = elementConfigure.Element("MapLogName").Value;

                    this.strMapInfoLogEnterMutexName = elementConfigure.Element("MapInfoLogEnterMutexName").Value;
                    this.strMapInfoLogAccessMutexName = elementConfigure.Element("MapInfoLogAccessMutexName").Value;
                    this.strMapInfoLogPath = elementConfigure.Element("MapInfoLogFilePath").Value;
                    this.strMapInfoLogFileName = elementConfigure.Element("MapInfoLogFileName").Value;
                    this.strMapInfoLogName = elementConfigure.Element("MapInfoLogName").Value;

                    // Base.CheckPath decides whether the path is acceptable. An accepted path that
                    // does not exist is created. A rejected one logs its own message and throws,
                    // so the catch logs the failure a second time.
                    if (Base.CheckPath(this.strMapLogPath))
                    {
                        if (!Directory.Exists(this.strMapLogPath))
                            Directory.CreateDirectory(this.strMapLogPath);
                    }
                    else
                    {
                        MessageOutput.ConsoleWrite(
                          DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>")
                            + "MapLogOption read failed. (Map Log Path - Folder name error)[ObroLor.Common : ObroLor.Net.MapLogOption]",
                            ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                        throw new Exception();
                    }
                    if (Base.CheckPath(this.strMapInfoLogPath))
                    {
                        if (!Directory.Exists(this.strMapInfoLogPath))
                            Directory.CreateDirectory(this.strMapInfoLogPath);
                    }
                    else
                    {
                        MessageOutput.ConsoleWrite(
                          DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>")
                            + "MapLogOption read failed. (Map Info Log Path - Folder name error)[ObroLor.Common : ObroLor.Net.MapLogOption]",
                            ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                        throw new Exception();
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception, including one from Directory.CreateDirectory, ends here; the
                // method reports failure only through its return value and never rethrows.
                bReadInfoState = false;
                MessageOutput.ConsoleWrite(
                  DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>")
                    + "MapLogOption read failed. [ObroLor.Common : ObroLor.Net.MapLogOption]\\r\\n"
                    + ex.Message,
                    ConsoleColor.Yellow, LogMessageLevel.DEBUG);
            }

            return this.bReadInfoState;
        }
    }
}
