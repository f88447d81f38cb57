/*
 * Checks the memory-mapped log map and info-flag map by opening two instances on the same names in
 * a temporary folder, writing through one and reading through the other. Names come from the
 * sample MapLogOption.xml copied by LibFiles. Access mutex names get the folder's hash appended,
 * so runs with different folders use different mutexes.
 */
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ObroLor.Net;
using ObroLor.Net.BaseProtocol;
using ObroLor.Net.Platform.ObroLor.Common;
using Xunit;

namespace ObroLor.Tests.Lib
{
    public class SharedMemoryTests
    {
        /// <summary>
        /// Builds one station's log packet around a fixed 1,024,000-byte buffer; the ASCII log text
        /// fills the first n bytes and nLogDataSize records n, so readers can cut the text back
        /// out.
        /// </summary>
        internal static LogMappedPacket Packet(int station, string host, string log)
        {
            STRING_16[] s16() => new[] { new STRING_16 { Data = "" } };
            STRING_64[] s64(string v) => new[] { new STRING_64 { Data = v } };
            var data = new byte[1024000];
            int n = Encoding.ASCII.GetBytes(log, 0, log.Length, data, 0);
            return new LogMappedPacket
            {
                bSectionUse = true, objLogType = s16(), nStationID = station, objHost = s64(host), objSection = s64(""),
                objOptionFileName = s64(""), objOptionFileExtension = s16(), objStationName = s64("EOL"), objProdPNo = s16(),
                objProdCNo = s16(), objTestType = s16(), objTestCode = s16(), objVersion = s16(), objProdCode = s16(),
                objResultTestListCntID = new[] { new STRING_256 { Data = "" } }, nLogDataSize = n, ucLogData = data
            };
        }

        /// <summary>The log map's names from MapLogOption; its folder as a native path, since Mono's MemoryMappedFile ignores MONO_IOMAP.</summary>
        internal static CMapParameter Log(MapLogOption o, string folder) => new CMapParameter { strSetEnterMutexName = o.strMapLogEnterMutexName, strSetAccessMutexName = o.strMapLogAccessMutexName + folder.GetHashCode(), strSetPath = folder + "/map/", strSetFileName = o.strMapLogFileName, strSetMapName = o.strMapLogName };

        [Fact]
        public void LogPacketSetByOneInstanceIsReadByAnother()
        {
            using (var files = new LibFiles())
            {
                var option = new MapLogOption(files.Sample("MapLogOption.xml"));
                Assert.True(option.Load());
                using (var writer = new LogSharedMemory(Log(option, files.Folder)))
                using (var reader = new LogSharedMemory(Log(option, files.Folder)))
                {
                    // Before any Set, slot 2 has no file and Get returns null.
                    Assert.False(reader.CheckFile(2));
                    Assert.Null(reader.Get(2, 0, out bool none, 1000));
                    // Writes slot 2 with station 3; afterwards slot 2 exists while slot 1 still
                    // does not.
                    writer.Set(2, Packet(3, "host-3", "PASS 1.25"));
                    Assert.True(reader.CheckFile(2));
                    Assert.False(reader.CheckFile(1));

                    int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(LogMappedPacket));
                    // Reading slot 2 with station 3 and the full struct size returns the packet
                    // and reports needed as true.
                    LogMappedPacket got = reader.Get(2, 3, out bool needed, size).Value;
                    Assert.True(needed);
                    Assert.Equal(3, got.nStationID);
                    Assert.Equal("host-3", got.objHost[0].Data);
                    Assert.Equal("PASS 1.25", Encoding.ASCII.GetString(got.ucLogData, 0, got.nLogDataSize));
                    Assert.False(reader.Get(2, 0, out bool empty).HasValue && empty);

                    // Two threads writing other positions at once each take and release their own position's mutex.
                    Thread[] writers = new[] { 4, 5 }.Select(n => new Thread(() => { var p = Packet(n, "host", "PASS"); for (int i = 0; i < 50; i++) writer.Set(n, p); }) { IsBackground = true }).ToArray();
                    foreach (Thread t in writers) t.Start();
                    // Join timeouts catch a writer stuck on a mutex.
                    Assert.True(writers.All(t => t.Join(60000)));
                    // The reads run on a pool thread with their own 10 s limit, so a blocked Get
                    // fails the test instead of hanging it; each slot must hold a packet.
                    var read = Task.Run(() => reader.Get(4, 4, out _, size).HasValue && reader.Get(5, 5, out _, size).HasValue);
                    Assert.True(read.Wait(10000) && read.Result);
                }
            }
        }

        [Fact]
        public void InfoFlagsSetByOneInstanceAreReadByAnother()
        {
            using (var files = new LibFiles())
            {
                var option = new MapLogOption(files.Sample("MapLogOption.xml"));
                Assert.True(option.Load());
                // The info map uses its own access mutex, file and map names from the option, and
                // sets no enter mutex.
                var map = new CMapParameter { strSetAccessMutexName = option.strMapInfoLogAccessMutexName + files.Folder.GetHashCode(), strSetPath = files.Folder + "/map/", strSetFileName = option.strMapInfoLogFileName, strSetMapName = option.strMapInfoLogName };
                using (var writer = new InfoLogSharedMemory(map))
                using (var reader = new InfoLogSharedMemory(map))
                {
                    Assert.False(reader.CheckExistsInfoFile());
                    Assert.False(reader.ForceCheckFile());
                    // Before any write, found is false but Get still returns a 1024-element array
                    // for a 1024 * 4 byte read.
                    bool[] none = reader.Get(out bool found, 1024 * 4);
                    Assert.False(found);
                    Assert.Equal(1024, none.Length);

                    var flags = new bool[1024];
                    flags[0] = flags[700] = true;
                    writer.Set(flags);
                    Assert.True(reader.CheckExistsInfoFile() && reader.CheckFile() && reader.ForceCheckFile());
                    // ElementAt used as a predicate keeps the indices whose flag is true, so
                    // exactly 0 and 700 come back.
                    Assert.Equal(new[] { 0, 700 }, Enumerable.Range(0, 1024).Where(reader.Get(out found, 1024 * 4).ElementAt).ToArray());
                    Assert.True(found);

                    // Writing all-false flags replaces what the previous Set stored.
                    writer.Set(new InfoLogMappedPacket { bLogDataReady = new bool[1024] });
                    Assert.DoesNotContain(true, reader.Get(out found, 1024 * 4));
                }
            }
        }
    }
}
