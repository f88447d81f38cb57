/*
 * Tests files the adaptor sends over the stream link to a StandInSession, which saves them in a
 * receive folder under a temporary root unique to each test instance. Each test opens a logged-in
 * session with its own settings and writes seeded random files. It then checks that byte-identical
 * copies arrive, or that CPLogFileTransfer and SendCustomFile return a specific
 * eFileSendRecvResult. The scan test points the log and device scans at folders under the root and
 * checks both the sending and the dated backup of the log file. The class sits in the XAdaptor
 * collection, so xUnit does not run it in parallel with other classes of that collection.
 */
using System;
using System.IO;
using System.Linq;
using ObroLor.Net.XAdaptor;
using ObroLor.Tests.Middleware;
using Xunit;

namespace ObroLor.Tests.Files
{
    /// <summary>
    /// Job 25: files the adaptor sends to the middleware stand-in (stream link), and the folder scans.
    /// </summary>
    [Collection("XAdaptor")]
    public class FileTransferTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own root folder.
        /// </summary>
        private readonly string strRoot = Path.Combine(Path.GetTempPath(), "obrolor_files_" + Guid.NewGuid().ToString("N"));
        private string Received { get { return Path.Combine(strRoot, "received"); } }

        public void Dispose()
        {
            // DirectoryNotFoundException derives from IOException, so a test that never created
            // the root, or a failed cleanup, does not fail the test.
            try { Directory.Delete(strRoot, true); } catch (IOException) { }
        }

        /// <summary>
        /// Passes the receive folder and the FileTransferUse switch as settings, connects, and
        /// asserts the login; the caller disposes the session.
        /// </summary>
        private StandInSession Session(Action<System.Xml.Linq.XElement> changeConfig = null, bool bFileTransferUse = true)
        {
            var s = new StandInSession(changeConfig, "ReceiveFolder=" + Received, "FileTransferUse=" + bFileTransferUse);
            s.ConnectAndLogin();
            Assert.True(ClientConnInfo.LOGIN_RESULT);
            return s;
        }

        /// <summary>
        /// The generator is seeded with the size, so two files of the same size have the same
        /// content.
        /// </summary>
        private string MakeFile(string strName, int nSize)
        {
            byte[] ucData = new byte[nSize];
            new Random(nSize).NextBytes(ucData);
            Directory.CreateDirectory(strRoot);
            string strPath = Path.Combine(strRoot, strName);
            File.WriteAllBytes(strPath, ucData);
            return strPath;
        }

        /// <summary>The file arrives whole in the stand-in's receive folder.</summary>
        private void AssertReceived(string strSent, string strName = null)
        {
            string strSaved = Path.Combine(Received, strName ?? Path.GetFileName(strSent));
            // Waits for the saved file to reach the full length before the bytes are compared,
            // since it can be seen while still being written.
            Assert.True(StandInSession.WaitFor(() => File.Exists(strSaved) && new FileInfo(strSaved).Length == new FileInfo(strSent).Length), strSaved + " not received");
            Assert.True(File.ReadAllBytes(strSent).SequenceEqual(File.ReadAllBytes(strSaved)));
        }

        [Fact]
        public void CpLogGoesInOneFrameOrInChunksWithAndWithoutWaiting()
        {
            using (var s = Session())
            {
                // The two transfers differ in size, 3000 against 600000 bytes, and in the last
                // argument.
                string strSmall = MakeFile("small.CpLog", 3000);
                Assert.Equal(eFileSendRecvResult.SendSuccess, s.Mgr.MgrConn.CPLogFileTransfer(strSmall, "ST01", 7, "P-1", "C-1", "FT", "T01", "1.0", "PC01", false));
                AssertReceived(strSmall);

                string strBig = MakeFile("big.CpLog", 600000);
                Assert.Equal(eFileSendRecvResult.SendSuccess, s.Mgr.MgrConn.CPLogFileTransfer(strBig, "ST01", 7, "P-1", "C-1", "FT", "T01", "1.0", "PC01", true));
                AssertReceived(strBig);
            }
        }

        [Fact]
        public void CpLogErrorPaths()
        {
            using (var s = Session(null, false))
            {
                // With FileTransferUse false, the transfer is refused before the file is sent.
                Assert.Equal(eFileSendRecvResult.NoFileTransferPermission, s.Mgr.MgrConn.CPLogFileTransfer(MakeFile("a.CpLog", 10), "ST01", 7, "P", "C", "FT", "T01", "1.0", "PC", true));
            }
            using (var s = Session())
            {
                // A path that does not exist gives FileAccessError.
                Assert.Equal(eFileSendRecvResult.FileAccessError, s.Mgr.MgrConn.CPLogFileTransfer(Path.Combine(strRoot, "missing.CpLog"), "ST01", 7, "P", "C", "FT", "T01", "1.0", "PC", true));
                s.Mgr.Disconnect();
                // The stream link must be seen as down before the next call, or the result would
                // not be StreamSocketNoConnect.
                Assert.True(StandInSession.WaitFor(() => !s.Mgr.StreamSocketConn));
                Assert.Equal(eFileSendRecvResult.StreamSocketNoConnect, s.Mgr.MgrConn.CPLogFileTransfer(MakeFile("b.CpLog", 10), "ST01", 7, "P", "C", "FT", "T01", "1.0", "PC", false));
            }
        }

        [Fact]
        public void SendCustomFileArrives()
        {
            using (var s = Session())
            {
                string strFile = MakeFile("custom.bin", 5000);
                Assert.Equal(eFileSendRecvResult.SendSuccess, s.Mgr.MgrConn.SendCustomFile(strFile));
                AssertReceived(strFile);
                // waiting, a file that can't be read keeps its error
                Assert.Equal(eFileSendRecvResult.FileAccessError, s.Mgr.MgrConn.SendCustomFile(Path.Combine(strRoot, "missing.bin"), true));
            }
        }

        [Fact]
        public void LogAndDeviceFolderScansSendTheirFilesAndBackThemUp()
        {
            string strLogDir = Path.Combine(strRoot, "CpLog"), strDeviceDir = Path.Combine(strRoot, "DeviceLog");
            // The scan folders exist before the session loads the scan settings.
            Directory.CreateDirectory(strLogDir);
            Directory.CreateDirectory(strDeviceDir);
            using (var s = Session(c =>
            {
                // Rooted Windows-style paths that Base.CheckPath accepts (a drive or a leading \\);
                // MONO_IOMAP maps them to this machine's folders.
                c.Element("LogFileScan").Value = "True";
                c.Element("LogFileScanPos").Value = "\\" + strLogDir.Replace('/', '\\');
                c.Element("DeviceFileScan").Value = "True";
                c.Element("DeviceFileScanPos").Value = "\\" + strDeviceDir.Replace('/', '\\');
            }))
            {
                string strLog = MakeFile("scan.CpLog", 2000), strDevice = MakeFile("device.dat", 1000);
                byte[] ucLog = File.ReadAllBytes(strLog);
                // The device file is copied so the original stays for comparison. The log file is
                // moved, so its bytes are read beforehand.
                File.Copy(strDevice, Path.Combine(strDeviceDir, "device.dat"));
                File.Move(strLog, Path.Combine(strLogDir, "scan.CpLog"));

                AssertReceived(strDevice);
                // The backup path is built as Backup Folder, then LogFileSave_Port01_ plus the
                // process name, then year, month and day folders.
                string strBackup = Path.Combine(strLogDir, "Backup Folder", "LogFileSave_Port01_" + s.Mgr.ProcessName, DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("MM"), DateTime.Now.ToString("dd"), "scan.CpLog");
                // A log file counts as handled only once its backup exists and the scanned copy
                // has left the scan folder.
                Assert.True(StandInSession.WaitFor(() => File.Exists(strBackup) && !File.Exists(Path.Combine(strLogDir, "scan.CpLog"))), "log file not backed up");
                Assert.True(ucLog.SequenceEqual(File.ReadAllBytes(Path.Combine(Received, "scan.CpLog"))));
            }
        }
    }
}
