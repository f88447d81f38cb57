/*
 * Runs the iis_ftp.py script under Python as a child process, serving a fresh temporary folder on
 * a free port. All FtpTests share one instance through IClassFixture, so files one test leaves
 * behind stay visible to the others. The tests check CtrlFTP's listing, folder creation, existence
 * checks, deletion, upload and download, plus login failure. Put backdates what it writes so
 * listings include it, and UploadsAndDownloads starts a second server that opens transfers with
 * 150.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ObroLor.Net.Comm.IIS_FTP;
using ObroLor.Tests.Base;
using Xunit;

namespace ObroLor.Tests.Lib
{
    /// <summary>Starts the IIS FTP stand-in (stubs/IisFtpStandIn) on a free port over a fresh folder.</summary>
    public sealed class FtpServerFixture : IDisposable
    {
        public readonly int Port = FrameLinkTests.FreePort();
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "obrolor-ftp-" + Guid.NewGuid().ToString("N"));
        readonly Process server;

        public FtpServerFixture() : this(false) { }

        /// <summary>With opening150 a transfer opens with "150 Opening ...", as many FTP servers answer, in place of IIS's "125 Data connection already open".</summary>
        internal FtpServerFixture(bool opening150)
        {
            Directory.CreateDirectory(Folder);
            // Uses /usr/bin/python3 when it exists, and otherwise whatever python3 resolves to on
            // the PATH.
            string python = File.Exists("/usr/bin/python3") ? "/usr/bin/python3" : "python3";
            string reply150 = "-c \"import sys, runpy; from pyftpdlib.handlers import FTPHandler as H; r = H.respond; H.respond = lambda s, m, *a, **k: r(s, '150 Opening BINARY mode data connection.' if m.startswith('125') else m, *a, **k); sys.argv = sys.argv[1:]; runpy.run_path(sys.argv[0], run_name='__main__')\" ";
            // The script gets its path, port, user "station", password "secret" and folder. With
            // opening150 the -c prefix patches the reply first, then drops its own argv slot so
            // the script sees its usual arguments.
            server = Process.Start(new ProcessStartInfo(python, (opening150 ? reply150 : "") + $"\"{LibFiles.Repo("stubs/IisFtpStandIn/iis_ftp.py")}\" {Port} station secret \"{Folder}\"") { UseShellExecute = false });
            // Tries to connect up to 100 times, 100 ms apart, about 10 s in all, and returns at
            // the first success.
            for (int i = 0; i < 100; i++)
            {
                try { using (var c = new TcpClient("127.0.0.1", Port)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new TimeoutException("FTP stand-in did not start");
        }

        /// <summary>Puts a file or folder into the served folder with a write time old enough for CheckList.</summary>
        public string Put(string name, string text = null)
        {
            string path = Path.Combine(Folder, name);
            // A null text makes a folder, otherwise a file. Either way the write time is set five
            // minutes back.
            if (text == null) { Directory.CreateDirectory(path); Directory.SetLastWriteTime(path, DateTime.Now.AddMinutes(-5)); }
            else { File.WriteAllText(path, text); File.SetLastWriteTime(path, DateTime.Now.AddMinutes(-5)); }
            return path;
        }

        public void Dispose()
        {
            // Kill throws InvalidOperationException when the process has already exited; that is
            // ignored so the folder is still deleted.
            try { server.Kill(); server.WaitForExit(5000); } catch (InvalidOperationException) { }
            Directory.Delete(Folder, true);
        }
    }

    public class FtpTests : IClassFixture<FtpServerFixture>
    {
        readonly FtpServerFixture ftp;
        public FtpTests(FtpServerFixture ftp) { this.ftp = ftp; }

        /// <summary>
        /// Each call makes a new CtrlFTP logged in as the fixture's user, with the password given.
        /// </summary>
        CtrlFTP Client(string password = "secret") => new CtrlFTP(true, IPAddress.Loopback, ftp.Port, "station", password);

        [Fact]
        public void ConnectsAndListsFilesAndFolders()
        {
            ftp.Put("log 1.txt", "one");
            ftp.Put("Lot");
            ftp.Put(Path.Combine("Lot", "in lot.csv"), "x");
            // Written with the current time, so the root list leaves it out.
            File.WriteAllText(Path.Combine(ftp.Folder, "fresh.txt"), "new");
            CtrlFTP c = Client();
            Assert.True(c.FTPConnState, c.LastestCommandDebugInformation());

            var files = c.PositionRootCheckList();
            Assert.Contains("log 1.txt", files);
            Assert.DoesNotContain("fresh.txt", files);
            Assert.DoesNotContain("Lot", files);
            // The plain root list holds files only, while with true and "Lot" the list holds the
            // folder.
            Assert.Equal(new[] { "Lot" }, c.PositionRootCheckList(true, "Lot"));
            Assert.Equal(new[] { "in lot.csv" }, c.PositionSubCheckList("Lot"));
            // With true, the sub-list of Lot has no entries.
            Assert.Empty(c.PositionSubCheckList("Lot", true));
        }

        [Fact]
        public void MakesFolderChecksExistsAndDeletes()
        {
            CtrlFTP c = Client();
            Assert.True(c.MakeDirectory("Made"), c.LastestCommandDebugInformation());
            Assert.True(Directory.Exists(Path.Combine(ftp.Folder, "Made")));
            // Making a folder that already exists returns false.
            Assert.False(c.MakeDirectory("Made"));

            ftp.Put("gone.txt", "bye");
            Assert.True(c.FileExist("gone.txt"), c.LastestCommandDebugInformation());
            Assert.True(c.DeleteFile("gone.txt"), c.LastestCommandDebugInformation());
            Assert.False(File.Exists(Path.Combine(ftp.Folder, "gone.txt")));
            Assert.False(c.FileExist("gone.txt"));
            // Deleting a file that is no longer there returns false and leaves an exception to
            // read.
            Assert.False(c.DeleteFile("gone.txt"));
            Assert.NotNull(c.GetLastestException());
        }

        [Fact]
        public async System.Threading.Tasks.Task UploadsAndDownloads()
        {
            string local = Path.Combine(Path.GetTempPath(), "obrolor-up-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(local);
            try
            {
                string src = Path.Combine(local, "result.bin");
                var data = new byte[10000];
                new Random(3).NextBytes(data);
                File.WriteAllBytes(src, data);
                CtrlFTP c = Client();
                Assert.True(c.FileUpload(src), c.LastestCommandDebugInformation());
                Assert.Equal(data, File.ReadAllBytes(Path.Combine(ftp.Folder, "result.bin")));

                // The folder path ends with a separator because FileDownload returns the folder
                // followed by the file name.
                string down = Path.Combine(local, "down") + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(down);
                Assert.Equal(down + "result.bin", await c.FileDownload("result.bin", down));
                Assert.Equal(data, File.ReadAllBytes(down + "result.bin"));

                // A name with ".." and a missing file both give an empty string.
                Assert.Equal("", await c.FileDownload("../result.bin", down));
                Assert.Equal("", await c.FileDownload("missing.bin", down));

                // A server that opens the download with 150 and sends more than it can hand over at once.
                using (var other = new FtpServerFixture(true))
                {
                    // 4,000,000 bytes, served by a server that opens the transfer with 150.
                    var big = new byte[4000000];
                    new Random(4).NextBytes(big);
                    File.WriteAllBytes(Path.Combine(other.Folder, "big.bin"), big);
                    var o = new CtrlFTP(true, IPAddress.Loopback, other.Port, "station", "secret");
                    Assert.Equal(down + "big.bin", await o.FileDownload("big.bin", down));
                    Assert.Equal(big, File.ReadAllBytes(down + "big.bin"));
                }
            }
            finally { Directory.Delete(local, true); }
        }

        [Fact]
        public void WrongPasswordFailsConnect()
        {
            CtrlFTP c = Client("wrong");
            // A wrong password leaves the connection down, records a WebException, and makes the
            // root list come back empty.
            Assert.False(c.FTPConnState);
            Assert.IsType<WebException>(c.GetLastestException());
            Assert.Empty(c.PositionRootCheckList());
        }
    }
}
