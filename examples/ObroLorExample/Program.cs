/*
 * Checks three links in a fixed order: an FTP round trip, a log packet written to and read back
 * from shared memory, and a database query. Each check returns a bool and Main combines them with
 * &=, which does not short-circuit, so the later checks still run after an earlier one fails. The
 * exit code is 0 only when all three succeed. All six arguments are read by position, so a shorter
 * command line throws before any check starts.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using ObroLor.Net;
using ObroLor.Net.BaseProtocol;
using ObroLor.Net.Comm.IIS_FTP;
using ObroLor.Net.DB.DBType;
using ObroLor.Net.Platform.ObroLor.Common;

namespace ObroLorExample
{
    /// <summary>
    /// Uploads, lists and downloads a file through CtrlFTP, passes a log packet through LogSharedMemory
    /// and runs a query on MariaDB through MariaXDB.
    /// Usage: ObroLorExample.exe FTP_IP FTP_PORT FTP_USER FTP_PASSWORD MAP_LOG_OPTION_XML DB_CONNECTION_TEXT
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // IPAddress.Parse and int.Parse throw on malformed text instead of returning false.
            bool ok = Ftp(IPAddress.Parse(args[0]), int.Parse(args[1]), args[2], args[3]);
            ok &= SharedMemoryLog(args[4]);
            ok &= MariaDB(args[5]);
            Console.WriteLine(ok ? "ObroLorExample: all done" : "ObroLorExample: something failed");
            return ok ? 0 : 1;
        }

        static bool Ftp(IPAddress ip, int port, string user, string password)
        {
            // FTPConnState reports whether the constructor connected; when it did not, none of the
            // FTP steps run.
            var ftp = new CtrlFTP(true, ip, port, user, password);
            Console.WriteLine("FTP connected: " + ftp.FTPConnState);
            if (!ftp.FTPConnState) return false;

            string local = Path.Combine(Path.GetTempPath(), "obrolor-example");
            Directory.CreateDirectory(local);
            string result = Path.Combine(local, "result.txt");
            // The sortable timestamp makes the content differ on each run, so the final comparison
            // proves that this run's upload came back.
            File.WriteAllText(result, "EOL PASS " + DateTime.Now.ToString("s"));
            Console.WriteLine("upload result.txt: " + ftp.FileUpload(result));
            ftp.MakeDirectory("Lot01");
            Console.WriteLine("folders: " + string.Join(", ", ftp.PositionRootCheckList(true)));
            Console.WriteLine("files older than a minute: " + string.Join(", ", ftp.PositionRootCheckList()));
            Console.WriteLine("result.txt exists: " + ftp.FileExist("result.txt"));

            // The download target is given as a folder with a trailing separator.
            string down = Path.Combine(local, "down") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(down);
            // .Result blocks until the download task finishes.
            string got = ftp.FileDownload("result.txt", down).Result;
            Console.WriteLine("downloaded to " + got);
            // An empty path means nothing was downloaded; because && short-circuits, that case
            // returns false without opening a file.
            return got.Length > 0 && File.ReadAllText(got) == File.ReadAllText(result);
        }

        static bool SharedMemoryLog(string optionFile)
        {
            var option = new MapLogOption(optionFile);
            if (!option.Load()) return false;
            // Mono's MemoryMappedFile does not apply MONO_IOMAP, so the "\\"-rooted folder is given in "/" form there.
            string folder = Path.DirectorySeparatorChar == '/' ? option.strMapLogPath.Replace('\\', '/') : option.strMapLogPath;
            // Mutex names, folder, file name and map name all come from the option file, so writer
            // and reader open the same mapping.
            var map = new CMapParameter { strSetEnterMutexName = option.strMapLogEnterMutexName, strSetAccessMutexName = option.strMapLogAccessMutexName, strSetPath = folder, strSetFileName = option.strMapLogFileName, strSetMapName = option.strMapLogName };

            // The whole buffer goes into the packet; nLogDataSize records how many leading bytes
            // are real text, here 15.
            byte[] log = new byte[1024000];
            int length = Encoding.ASCII.GetBytes("STEP1 PASS 1.25", 0, 15, log, 0);
            // Every string-array field gets a one-element array so that no embedded array is null
            // or the wrong length when marshalled.
            var packet = new LogMappedPacket
            {
                bSectionUse = true, nStationID = 1, nLogDataSize = length, ucLogData = log,
                objLogType = S16(), objOptionFileExtension = S16(), objProdPNo = S16(), objProdCNo = S16(), objTestType = S16(),
                objTestCode = S16(), objVersion = S16(), objProdCode = S16(),
                objHost = S64("host-1"), objSection = S64(""), objOptionFileName = S64(""), objStationName = S64("EOL"),
                objResultTestListCntID = new[] { new STRING_256 { Data = "" } }
            };
            // The writer is disposed before the reader opens the same map, so the read sees a
            // finished write in slot 0.
            using (var writer = new LogSharedMemory(map))
                writer.Set(0, packet);
            using (var reader = new LogSharedMemory(map))
            {
                // Reads one packet from slot 0, sized by the marshalled packet size; null means
                // nothing could be read.
                LogMappedPacket? read = reader.Get(0, 1, out bool needsProcessing, Marshal.SizeOf(typeof(LogMappedPacket)));
                if (read == null) return false;
                Console.WriteLine("log packet of " + read.Value.objStationName[0].Data + ": " + Encoding.ASCII.GetString(read.Value.ucLogData, 0, read.Value.nLogDataSize) + " (to process: " + needsProcessing + ")");
                // Success is judged by the stored length only: 15 written must come back as 15.
                return read.Value.nLogDataSize == length;
            }
        }

        /// <summary>
        /// Blank one-element arrays for the 16-byte text fields the packet requires.
        /// </summary>
        static STRING_16[] S16() { return new[] { new STRING_16 { Data = "" } }; }
        static STRING_64[] S64(string text) { return new[] { new STRING_64 { Data = text } }; }

        static bool MariaDB(string connectionText)
        {
            var db = new MariaXDB(connectionText);
            if (!db.ConnectDatabase()) return false;
            // The connection is closed right after the query; the DataSet is read afterwards.
            DataSet ds = db.Query("SELECT VERSION() AS Version, DATABASE() AS Name", out int affected);
            db.ChkCloseConnect();
            if (ds == null) return false;
            // Tables[0] is read only when the query returned a DataSet; the SELECT yields one row
            // with the two named columns.
            foreach (DataRow row in ds.Tables[0].Rows)
                Console.WriteLine("MariaDB " + row["Version"] + ", database " + row["Name"]);
            Console.WriteLine("MariaDB rows: " + ds.Tables[0].Rows.Count);
            return true;
        }
    }
}
