/*
 * Wraps FtpWebRequest into a small FTP client that checks a connection, lists directories, creates
 * folders, tests for, deletes, uploads and downloads files on one server. ManagerInfoFTP holds the
 * address, port and account, plus the status description, status code and exception of the most
 * recent command. CtrlFTP fills that state in each operation and returns a bool, a list or a path.
 * Every operation builds its own URL from the stored address and port and opens a fresh
 * non-persistent passive connection. So calls do not depend on each other except through the
 * shared last-command state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace ObroLor.Net.Comm.IIS_FTP
{
    /// <summary>
    /// Base type holding connection settings and last-command state; its virtual getters return
    /// empty defaults until a subclass overrides them.
    /// </summary>
    public class ManagerInfoFTP
    {
        /// <summary>
        /// Plain holder for the values passed to the constructor; the credentials are later turned
        /// into a NetworkCredential for every request.
        /// </summary>
        public sealed class ConnectFTPInformation
        {
            public bool UseFTPService { get; set; }
            public IPAddress InfoIPAddress { get; set; }
            public int InfoPort { get; set; }
            public string InfoUseUserAccount { get; set; }
            public string InfoUseUserPassword { get; set; }
        }

        /// <summary>
        /// Set once in the constructor and read by every request to build the URL and credentials.
        /// </summary>
        protected ConnectFTPInformation UseInfo { get; set; }
        /// <summary>
        /// These three record the outcome of the latest command; an operation clears only the
        /// exception at its start, so after a failure the description and code still hold the
        /// values of the previous successful reply.
        /// </summary>
        protected string LastestCommandStatusDescription { get; set; }
        protected FtpStatusCode LastestCommandStatusCode { get; set; }
        protected Exception LastestCommandException { get; set; }

        // FTP 서비스 시 업로드 모드 시에 해당 시간 지난 파일만 처리
        protected static double dDiffScanCheckFileTime = 60;

        /// <summary>
        /// 마지막 명령 처리 상태 텍스트
        /// </summary>
        /// <returns></returns>
        public virtual string GetLastestCommandStatusDescriptionText()
        {
            // Default for the base type; CtrlFTP overrides this to return the stored description.
            return string.Empty;
        }

        /// <summary>
        /// 마지막 명령 처리 상태 값
        /// </summary>
        /// <returns></returns>
        public virtual FtpStatusCode GetLastestCommandStatusCodeText()
        {
            return FtpStatusCode.Undefined;
        }

        /// <summary>
        /// 마지막 명령 처리예외 발생 시 메세지
        /// </summary>
        /// <returns></returns>
        public virtual string GetLastestExceptionText()
        {
            return string.Empty;
        }

        /// <summary>
        /// 마지막 명령 처리예외 발생 시 예외
        /// </summary>
        /// <returns></returns>
        public virtual Exception GetLastestException()
        {
            return null;
        }

        /// <summary>
        /// 마지막 명령 디버그 문자열 전달
        /// </summary>
        /// <returns></returns>
        public string LastestCommandDebugInformation()
        {
            // Joins description and code with "@", then appends the exception message if there is
            // one, e.g. a reply "226 Transfer complete" with code ClosingData yields "226 Transfer
            // complete@ClosingData".
            string strDebugMessage = string.Format("{0}@{1}", LastestCommandStatusDescription, LastestCommandStatusCode.ToString());
            if (LastestCommandException != null)
                strDebugMessage += "@" + LastestCommandException.Message;
            return strDebugMessage;
        }

        /// <summary>
        /// FTP 서비스 정보
        /// </summary>
        /// <param name="bUseService">FTP 서비스(다운로드) 혹은 업로드 모드</param>
        /// <param name="SetIpAddress">FTP 아이피</param>
        /// <param name="nSetPort">FTP 포트</param>
        /// <param name="strSetUserName">FTP 계정</param>
        /// <param name="strSetUserPassword">FTP 패스워드</param>
        public ManagerInfoFTP(bool bUseService, IPAddress SetIpAddress, int nSetPort, string strSetUserName, string strSetUserPassword)
        {
            // Values are stored as given with no validation; a null address surfaces only later,
            // when a request formats the URL.
            UseInfo = new ConnectFTPInformation()
            {
                UseFTPService = bUseService,
                InfoIPAddress = SetIpAddress,
                InfoPort = nSetPort,
                InfoUseUserAccount = strSetUserName,
                InfoUseUserPassword = strSetUserPassword
            };
        }

        /// <summary>
        /// 연결 상태
        /// </summary>
        public bool FTPConnState { get; set; }
    }

    /// <summary>
    /// Concrete client; each public operation follows the same pattern of clearing the exception,
    /// sending one request, recording the reply and closing the response in finally.
    /// </summary>
    public class CtrlFTP : ManagerInfoFTP
    {
        #region Common Constructor Approach Public Function
        /// <summary>
        /// FTP 서비스 정보
        /// </summary>
        /// <param name="bUseService">FTP 서비스(다운로드) 혹은 업로드 모드</param>
        /// <param name="SetIpAddress">FTP 아이피</param>
        /// <param name="nSetPort">FTP 포트</param>
        /// <param name="strSetUserName">FTP 계정</param>
        /// <param name="strSetUserPassword">FTP 패스워드</param>
        public CtrlFTP(bool bUseService, IPAddress SetIpAddress, int nSetPort, string strSetUserName, string strSetUserPassword)
            : base(bUseService, SetIpAddress, nSetPort, strSetUserName, strSetUserPassword)
        {
            // The constructor performs a real network round trip, so creating an instance blocks
            // until the listing succeeds or fails; FTPConnState records that single result and is
            // not refreshed by later calls.
            if (Connect())
                FTPConnState = true;
            else
                FTPConnState = false;

            // 테스트 정보 점검
            string strCheckDebugMessage = LastestCommandDebugInformation();
        }

        /// <summary>
        /// 마지막 명령 처리 상태 텍스트
        /// </summary>
        /// <returns></returns>
        public override string GetLastestCommandStatusDescriptionText()
        {
            // Returns whatever the last reply set, which may be null if no request has succeeded
            // yet.
            return LastestCommandStatusDescription;
        }

        /// <summary>
        /// 마지막 명령 처리 상태 값
        /// </summary>
        /// <returns></returns>
        public override FtpStatusCode GetLastestCommandStatusCodeText()
        {
            return LastestCommandStatusCode;
        }

        /// <summary>
        /// 마지막 명령 처리예외 발생 시 메세지
        /// </summary>
        /// <returns></returns>
        public override string GetLastestExceptionText()
        {
            // Falls back to an empty string when the last command raised no exception.
            return LastestCommandException?.Message ?? string.Empty;
        }

        /// <summary>
        /// 마지막 명령 처리예외 발생 시 예외
        /// </summary>
        /// <returns></returns>
        public override Exception GetLastestException()
        {
            return LastestCommandException;
        }
        #endregion Common Approach Public Function

        #region Common Work With Protected Function
        /// <summary>
        /// Tests reachability and login by asking for a plain listing of the root; true means the
        /// server replied without an exception, false stores the exception.
        /// </summary>
        public bool Connect()
        {
            LastestCommandException = null;
            bool bCommandResult = true;

            // FTP 서버
            string strUrl = string.Format("FTP://{0}:{1}/", UseInfo.InfoIPAddress.ToString(), UseInfo.InfoPort.ToString());
            FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(strUrl);
            // KeepAlive false closes the control connection after this request, so each call logs
            // in again independently.
            ftpRequest.KeepAlive = false;
            ftpRequest.UsePassive = true;
            ftpRequest.Method = WebRequestMethods.Ftp.ListDirectory;
            ftpRequest.Credentials = new NetworkCredential(UseInfo.InfoUseUserAccount, UseInfo.InfoUseUserPassword);

            StringBuilder sbCommandOutput = new StringBuilder();
            FtpWebResponse ftpResponse = null;
            try
            {
                // FtpWebRequest raises a WebException for error replies, so a failing login or
                // refused connection reaches the catch block rather than this body.
                using (ftpResponse = (FtpWebResponse)ftpRequest.GetResponse())
                {
                    LastestCommandStatusDescription = ftpResponse.StatusDescription;
                    LastestCommandStatusCode = ftpResponse.StatusCode;
                }
            }
            catch (Exception FtpException)
            {
                // Any exception, network or protocol, is reported as a failed connection.
                bCommandResult = false;
                LastestCommandException = FtpException;
            }
            finally
            {
                // The using block has already disposed the response; the extra Close is harmless
                // and also covers the case where the using block was left by an exception.
                if (ftpResponse != null)
                {
                    ftpResponse.Close();
                    ftpResponse = null;
                }
            }
            return bCommandResult;
        }
        /// <summary>
        /// Parses a DOS-style detailed listing into names. Each line is "date time
        /// size-or-&lt;DIR&gt; name". Folder mode returns directory names, either all of them or
        /// only the one matching strFolderPath. File mode returns file names whose timestamp is at
        /// least dDiffScanCheckFileTime seconds old. The file list is capped at 2048 entries.
        /// </summary>
        private List<string> CheckList(StringBuilder sb, bool bFolderCheck = false, string strFolderPath = "")
        {
            List<string> listCheckFile = new List<string>();

            // FTP listing lines end in "\r\n" whatever the local newline is.
            string[] strTokSplit = { "\r\n" };
            // Blank lines produced by consecutive separators are dropped before parsing.
            string[] strSplitData = sb.ToString().Split(strTokSplit, StringSplitOptions.RemoveEmptyEntries);
            foreach (string strProcessData in strSplitData)
            {
                string[] strData = new string[4];
                int[] nLocationFind = new int[3];
                string strParsingData = strProcessData;
                // Takes three space-delimited tokens from the front of the line; whatever remains
                // becomes the name, so names containing spaces stay whole.
                for (int nStep = 0; nStep < 3; ++nStep)
                {
                    int nPos = 0;
                    nPos = strParsingData.IndexOf(' ');
                    int nBasePos = nPos;
                    int nCnt = 0;
                    // Skips the whole run of padding spaces so the next token starts at a
                    // non-space character; nCnt counts how many were removed.
                    while (strParsingData[nPos] == ' ')
                    { ++nPos; ++nCnt; }
                    string strExtractData = strParsingData.Substring(0, nBasePos);
                    strParsingData = strParsingData.Remove(0, nBasePos + nCnt);
                    strData[nStep] = strExtractData;
                }
                // For "03-04-24  09:30AM       1234 a b.txt" the tokens are "03-04-24", "09:30AM",
                // "1234" and the name "a b.txt".
                strData[3] = strParsingData;

                if (strData.Length == 4)
                {
                    // In folder mode only entries whose third token is exactly "<DIR>" are
                    // considered.
                    if (bFolderCheck)// 폴더 점검
                    {
                        // 디렉토리 유무 체크
                        if (strData[2] != "<DIR>")
                            continue;

                        // 정확한 폴더를 가져오고 싶다, 특정 요청 폴더만 가져오기
                        if (strFolderPath.Length == 0)
                            listCheckFile.Add(strData[3]);
                        else
                            if (strFolderPath.CompareTo(strData[3]) == 0)
                        {
                            // An exact match is added and the loop stops, so a filtered folder
                            // check returns at most one name.
                            listCheckFile.Add(strData[3]);
                            break;
                        }
                    }
                    else // 파일 점검
                    {
                        // 디렉토리 유무 체크
                        if (strData[2] == "<DIR>")
                            continue;

                        // In file mode directories are skipped and the date and time tokens are
                        // rejoined for parsing.
                        DateTime dt = new DateTime();
                        // The en-US culture reads "03-04-24 09:30AM" month first as March 4 at
                        // 09:30; lines whose timestamp does not parse are skipped silently.
                        if (DateTime.TryParse(strData[0] + " " + strData[1], System.Globalization.CultureInfo.GetCultureInfo("en-US"), System.Globalization.DateTimeStyles.None, out dt))
                        {
                            // FTP 서버의 파일 최종 수정시간이 일정 시간 이상 됐을 경우 그때 다운로드 처리
                            if ((DateTime.Now - dt).TotalSeconds >= dDiffScanCheckFileTime)
                                listCheckFile.Add(strData[3]);

                            // Once 2048 names are collected the scan stops and later lines are
                            // ignored.
                            if (listCheckFile.Count >= 1024 * 2)
                                break;
                        }
                        else
                            continue;
                    }
                }
            }

            return listCheckFile;
        }
        /// <summary>
        /// Lists the server root in detail and filters it with CheckList; on any request failure it
        /// returns an empty list with the exception stored, which callers cannot tell apart from an
        /// empty directory except by checking GetLastestException.
        /// </summary>
        public List<string> PositionRootCheckList(bool bFolderCheck = false, string strFolderPath = "")
        {
            LastestCommandException = null;
            bool bCommandResult = true;

            List<string> listFilePath = new List<string>();

            string strUrl = string.Format("FTP://{0}:{1}/", UseInfo.InfoIPAddress.ToString(), UseInfo.InfoPort.ToString());
            FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(strUrl);
            ftpRequest.KeepAlive = false;
            ftpRequest.UsePassive = true;
            // ListDirectoryDetails returns the full listing format that CheckList expects, unlike
            // the names-only listing Connect uses.
            ftpRequest.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
            ftpRequest.Credentials = new NetworkCredential(UseInfo.InfoUseUserAccount, UseInfo.InfoUseUserPassword);

            StringBuilder sbCommandOutput = new StringBuilder();
            FtpWebResponse ftpResponse = null;
            try
            {
                using (ftpResponse = (FtpWebResponse)ftpRequest.GetResponse())
                {
                    LastestCommandStatusDescription = ftpResponse.StatusDescription;
                    LastestCommandStatusCode = ftpResponse.StatusCode;

                    // The listing is decoded with Encoding.Default, so non-ASCII file names read
                    // correctly only if that encoding matches what the server sends.
                    StreamReader srGetData = new StreamReader(ftpResponse.GetResponseStream(),
                            System.Text.Encoding.Default);
                    sbCommandOutput.Append(srGetData.ReadToEnd());
                }
            }
            catch (Exception FtpException)
            {
                LastestCommandException = FtpException;
                bCommandResult = false;
            }
            finally
            {
                if (ftpResponse != null)
                {
                    ftpResponse.Close();
                    ftpResponse = null;
                }
            }

            // Parsing runs only on a successful transfer; otherwise the empty list created above
            // is returned.
            if (bCommandResult)
                listFilePath = CheckList(sbCommandOutput, bFolderCheck, strFolderPath);
            return listFilePath;
        }
        /// <summary>
        /// Same as PositionRootCheckList but for a subfolder of the root, with identical filtering
        /// and failure behaviour.
        /// </summary>
        public List<string> PositionSubCheckList(string strSubPath, bool bFolderCheck = false, string strFolderPath = "")
        {
            LastestCommandException = null;
            bool bCommandResult = true;

            List<string> listFilePath = new List<string>();

            string strUrl = string.Format("FTP://{0}:{1}/" + strSubPath + "/", UseInfo.InfoIPAddress.ToString(), UseInfo.InfoPort.ToString());
            FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(strUrl);
            ftpRequest.KeepAlive = false;
            ftpRequest.UsePassive = true;
            ftpRequest.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
            ftpRequest.Credentials = new NetworkCredential(UseInfo.InfoUseUserAccount, UseInfo.InfoUseUserPassword);

            StringBuilder sbCommandOutput = new StringBuilder();
            FtpWebResponse ftpResponse = null;
            try
            {
                using (ftpResponse = (FtpWebResponse)ftpRequest.GetResponse())
                {
                    LastestCommandStatusDescription = ftpResponse.StatusDescription;
                    LastestCommandStatusCode = ftpResponse.StatusCode;

                    StreamReader srGetData = new StreamReader(ftpResponse.GetResponseStream(),
                            Encoding.Default);
                    sbCommandOutput.Append(srGetData.ReadToEnd());
                }
            }
            catch (Exception FtpException)
            {
                LastestCommandException = FtpException;
                bCommandResult = false;
            }
            finally
            {
                if (ftpResponse != null)
                {
                    ftpResponse.Close();
                    ftpResponse = null;
                }
            }

            if (bCommandResult)
                listFilePath = CheckList(sbCommandOutput, bFolderCheck, strFolderPath);
            return listFilePath;
        }
        /// <summary>
        /// Creates one directory under the root; success requires both no exception and the reply
        /// code PathnameCreated (257).
        /// </summary>
        public bool MakeDirectory(string strDirectoryPath)
        {
            LastestCommandException = null;
            bool bCommandResult = true;

            // FTP 서버
            string strUrl = string.Format("FTP://{0}:{1}/" + strDirectoryPath + "/", UseInfo.InfoIPAddress.ToString(), UseInfo.InfoPort.ToString());
            FtpWebRequest ftpRequest = null;
            FtpWebResponse ftpResponse = null;
            try
            {
                ftpRequest = (FtpWebRequest)WebRequest.Create(strUrl);
                ftpRequest.KeepAlive = false;
                ftpRequest.UsePassive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.MakeDirectory;
                ftpRequest.Credentials = new NetworkCredential(UseInfo.InfoUseUserAccount, UseInfo.InfoUseUserPassword);

                StringBuilder sbCommandOutput = new StringBuilder();
                using (ftpResponse = (FtpWebResponse)ftpRequest.GetResponse())
                {
                    LastestCommandStatusDescription = ftpResponse.StatusDescription;
                    LastestCommandStatusCode = ftpResponse.StatusCode;

                    // Any other completed reply, even one without an exception, counts as failure.
                    if (LastestCommandStatusCode != FtpStatusCode.PathnameCreated)
                        bCommandResult = false;
                }
            }
            catch (Exception FtpException)
            {
                LastestCommandException = FtpException;
                bCommandResult = false;
            }
            finally
            {
                if (ftpResponse != null)
                {
                    ftpResponse.Close();
                    ftpResponse = null;
                }
            }

            return bCommandResult;
        }

        /// <summary>
        /// Tests for a file by asking the server for its size; success means the SIZE request
        /// completed.
        /// </summary>
        public bool FileExist(string strFileName)
        {
            LastestCommandException = null;
            bool bCommandResult = true;

            // FTP 서버
            string strUrl = string.Format("FTP://{0}:{1}/" + strFileName, UseInfo.InfoIPAddress.ToString(), UseInfo.InfoPort.ToString());
            FtpWebRequest ftpRequest = null;
            FtpWebResponse ftpResponse = null;
            try
            {
                ftpRequest = (FtpWebRequest)WebRequest.Create(strUrl);
                ftpRequest.KeepAlive = false;
                ftpRequest.UsePassive = true;
                // GetFileSize is used only to provoke a reply about the path; the size itself is
                // never read.
                ftpRequest.Method = WebRequestMethods.Ftp.GetFileSize;
                ftpRequest.Credentials = new NetworkCredential(UseInfo.InfoUseUserAccount, UseInfo.InfoUseUserPassword);

                StringBuilder sbCommandOutput = new StringBuilder();
                using (ftpResponse = (FtpWebResponse)ftpRequest.GetResponse())
                {
                    LastestCommandStatusDescription = ftpResponse.StatusDescription;
                    LastestCommandStatusCode = ftpResponse.StatusCode;

                    // A missing file normally raises a WebException and returns false through the
                    // catch; this check covers a 550 reply that arrives without one.
                    if (LastestCommandStatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
                        bCommandResult = false;
                }
            }
            catch (Exception FtpException)
            {
                LastestCommandException = FtpException;
                bCommandResult = false;
            }
            finally
            {
                if (ftpResponse != null)
                {
                    ftpResponse.Close();
                    ftpResponse = null;
                }
            }

            return bCommandResult;
        }

        /// <summary>
        /// Deletes one file relative to the root; it reports success only when both the code and
        /// the reply text confirm it.
        /// </summary>
        public bool DeleteFile(string strFileName)
        {
            LastestCommandException = null;
            bool bCommandResult = true;

            // FTP 서버
            string strUrl = string.Format("FTP://{0}:{1}/" + strFileName, UseInfo.InfoIPAddress.ToString(), UseInfo.InfoPort.ToString());
            FtpWebRequest ftpRequest = null;
            FtpWebResponse ftpResponse = null;
            try
            {
                ftpRequest = (FtpWebRequest)WebRequest.Create(strUrl);
                ftpRequest.KeepAlive = false;
                ftpRequest.UsePassive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.DeleteFile;
                ftpRequest.Credentials = new NetworkCredential(UseInfo.InfoUseUserAccount, UseInfo.InfoUseUserPassword);

                StringBuilder sbCommandOutput = new StringBuilder();
                using (ftpResponse = (FtpWebResponse)ftpRequest.GetResponse())
                {
                    LastestCommandStatusDescription = ftpResponse.StatusDescription;
                    LastestCommandStatusCode = ftpResponse.StatusCode;

                    // Requires FileActionOK (250), and then also the literal text "DELE command
                    // successful" in the description.
                    if (LastestCommandStatusCode != FtpStatusCode.FileActionOK)
                        bCommandResult = false;
                    else
                    {
                        // The text match is case-sensitive, so a server that phrases its 250 reply
                        // differently is reported as a failure.
                        if (LastestCommandStatusDescription.IndexOf("DELE command successful") < 0)
                            bCommandResult = false;
                    }
                }
            }
            catch (Exception FtpException)
            {
                LastestCommandException = FtpException;
                bCommandResult = false;
            }
            finally
            {
                if (ftpResponse != null)
                {
                    ftpResponse.Close();
                    ftpResponse = null;
                }
            }

            return bCommandResult;
        }
        /// <summary>
        /// Uploads a local file to the server root under its bare file name, so any local directory
        /// part is dropped; the result is false only when an exception occurred.
        /// </summary>
        public bool FileUpload(string strFilePos)
        {
            // 파일명
            string strFileName = Path.GetFileName(strFilePos);
            // Binary mode is set below so the bytes arrive unchanged regardless of file type.
            string strMethod = WebRequestMethods.Ftp.UploadFile;

            // FTP 서버
            string url = string.Format("FTP://{0}:{1}/" + strFileName, UseInfo.InfoIPAddress.ToString(), UseInfo.InfoPort.ToString());

            LastestCommandException = null;
            bool bCommandResult = true;

            FtpWebRequest ftpRequest = null;
            FtpWebResponse ftpResponse = null;
            try
            {
                // FTP 업로드
                ftpRequest = (FtpWebRequest)WebRequest.Create(url);
                ftpRequest.KeepAlive = false;
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.Method = strMethod;
                ftpRequest.Credentials = new NetworkCredential(UseInfo.InfoUseUserAccount, UseInfo.InfoUseUserPassword);

                // 파일 읽는다
                byte[] SendUploadData;
                // The whole file is loaded into memory before sending, so memory use grows with
                // file size.
                using (FileStream fs = new FileStream(strFilePos, FileMode.Open, FileAccess.Read))
                {
                    SendUploadData = new byte[fs.Length];
                    fs.Read(SendUploadData, 0, (int)fs.Length);
                }

                // 읽은 파일을 FTP로 업로드한다.
                ftpRequest.ContentLength = SendUploadData.Length;
                // The request stream must be written and closed before GetResponse, because the
                // server's final reply comes only after the data connection ends.
                using (Stream rs = ftpRequest.GetRequestStream())
                {
                    rs.Write(SendUploadData, 0, SendUploadData.Length);
                }

                // FTP서버의 응답
                using (ftpResponse = (FtpWebResponse)ftpRequest.GetResponse())
                {
                    LastestCommandStatusDescription = ftpResponse.StatusDescription;
                    LastestCommandStatusCode = ftpResponse.StatusCode;

                    // Only sets true, which is already the value, so the reply text has no effect
                    // on the returned result.
                    if (LastestCommandStatusDescription.IndexOf("Transfer complete") >= 0)
                        bCommandResult = true;
                }
            }
            catch (Exception FtpException)
            {
                LastestCommandException = FtpException;
                bCommandResult = false;
            }
            finally
            {
                if (ftpResponse != null)
                {
                    ftpResponse.Close();
                    ftpResponse = null;
                }
            }

            return bCommandResult;
        }
        /// <summary>
        /// Downloads one server file into a local folder and returns the local path, or an empty
        /// string on any failure with the exception kept in LastestCommandException.
        /// </summary>
        public async Task<string> FileDownload(string strDownloadFileName, string strCreateFilePath)
        {
            // FTP 서버
            string url = string.Format("FTP://{0}:{1}/" + strDownloadFileName, UseInfo.InfoIPAddress.ToString(), UseInfo.InfoPort.ToString());

            LastestCommandException = null;
            bool bCommandResult = true;

            FtpWebResponse wr = null;
            try
            {
                // The name is checked before any request is sent; a rejected name throws here and
                // ends in the catch block with an empty result.
                if (!IsRelativeFileName(strDownloadFileName))
                    throw new ArgumentException("Invalid download file name: " + strDownloadFileName);

                //FTP 다운로드
                FtpWebRequest fwr = (FtpWebRequest)FtpWebRequest.Create(url);
                fwr.KeepAlive = false;
                fwr.UseBinary = true;
                fwr.UsePassive = true;
                fwr.Method = WebRequestMethods.Ftp.DownloadFile;
                fwr.Credentials = new NetworkCredential(UseInfo.InfoUseUserAccount, UseInfo.InfoUseUserPassword);

                // GetResponseAsync is waited on synchronously, so the caller's thread blocks until
                // the server answers.
                using (wr = (FtpWebResponse)fwr.GetResponseAsync().ConfigureAwait(false).GetAwaiter().GetResult())
                {
                    LastestCommandStatusDescription = wr.StatusDescription;
                    LastestCommandStatusCode = wr.StatusCode;

                    // 파일 다운로드 대기
                    System.Diagnostics.Stopwatch stWaitTime = new System.Diagnostics.Stopwatch();
                    stWaitTime.Start();
                    // Re-reads the status until it is 150, 125 or 226, i.e. the data connection is
                    // open or already finished, before reading any bytes.
                    while (true)
                    {
                        LastestCommandStatusDescription = wr.StatusDescription;
                        LastestCommandStatusCode = wr.StatusCode;
                        // Gives the reply up to 10 s to reach 150, 125 or 226; past that the
                        // download is treated as failed.
                        if (stWaitTime.ElapsedMilliseconds >= 10000)
                            throw new Exception("Can't FtpStatusCode.OpeningData|FtpStatusCode.DataAlreadyOpen|FtpStatusCode.ClosingData");

                        if ((LastestCommandStatusCode == FtpStatusCode.OpeningData)
                          || (LastestCommandStatusCode == FtpStatusCode.DataAlreadyOpen)
                          || (LastestCommandStatusCode == FtpStatusCode.ClosingData))
                            break;
                        // Task.Delay(0) returns an already completed task, so this await does not
                        // yield and the loop keeps polling until a status matches or the 10 s
                        // limit throws.
                        await Task.Delay(0);
                    }

                    Stream stream = wr.GetResponseStream();
                    // The local path is plain concatenation, so strCreateFilePath needs its own
                    // trailing separator; FileMode.Create overwrites an existing file of that
                    // name.
                    FileStream fileStream = new FileStream(strCreateFilePath + strDownloadFileName, FileMode.Create);
                    byte[] ucBuffer = new byte[4096];

                    // Copies in 4096-byte chunks until Read returns 0, which marks the end of the
                    // data stream.
                    while (true)
                    {
                        int nBytesRead = stream.Read(ucBuffer, 0, ucBuffer.Length);
                        if (nBytesRead == 0)
                            break;
                        fileStream.Write(ucBuffer, 0, nBytesRead);
                    }
                    fileStream.Close();
                }
            }
            catch (Exception FtpException)
            {
                LastestCommandException = FtpException;
                bCommandResult = false;
            }
            finally
            {
                if (wr != null)
                {
                    wr.Close();
                }
            }

            // The returned path is the same concatenation used to create the file.
            if (bCommandResult)
                return strCreateFilePath + strDownloadFileName;
            else
                return string.Empty;
        }
        /// <summary>
        /// Accepts only a non-empty relative name without a drive or colon and without any ".."
        /// segment, so the download cannot be written outside strCreateFilePath.
        /// </summary>
        private static bool IsRelativeFileName(string strFileName)
        {
            // Rooted paths such as "\\x" or "/x" and names such as "C:x" fail here before the
            // segment check.
            if (string.IsNullOrEmpty(strFileName) || Path.IsPathRooted(strFileName) || strFileName.IndexOf(':') >= 0)
                return false;

            // Both slash kinds are split on, so "a/../b" and "a\\..\\b" are rejected while
            // "sub/data.csv" passes.
            foreach (string strSegment in strFileName.Split('/', '\\'))
            {
                if (strSegment == "..")
                    return false;
            }
            return true;
        }
        #endregion Common Work With Protected Function
    }
}
