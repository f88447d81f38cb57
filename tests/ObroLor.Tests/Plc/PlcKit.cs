using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using ObroLor.Tests.Base;

namespace ObroLor.Tests.Plc
{
    /// <summary>
    /// Test helpers: the shipped sample files, the PLC stand-in on free ports, bounded waits.
    /// </summary>
    internal static class PlcKit
    {
        /// <summary>
        /// The links open and scan on pool threads while the tests block others: start enough.
        /// </summary>
        static PlcKit() { ThreadPool.SetMinThreads(64, 64); }

        internal static string RepoFile(string relative)
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "ObroLor.sln"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, relative);
        }

        /// <summary>
        /// Starts the stand-in on two free ports (TCP and UDP each).
        /// </summary>
        internal static PlcStandIn.PlcStandIn StartStandIn(out int port1, out int port2)
        {
            for (int i = 0; ; i++)
            {
                port1 = FrameLinkTests.FreePort();
                port2 = FrameLinkTests.FreePort();
                try { return new PlcStandIn.PlcStandIn(port1, port2); }
                catch (System.Net.Sockets.SocketException) when (i < 5) { }
            }
        }

        /// <summary>
        /// A copy of a sample config with its ports (or station numbers) replaced.
        /// </summary>
        internal static string Config(string sample, string readPort, string writePort)
        {
            string xml = File.ReadAllText(RepoFile("001_ObroLorPLC/" + sample));
            xml = Regex.Replace(xml, "(RWType=\"Read\" IP=\"[^\"]*\" Port=\")[^\"]*", "${1}" + readPort);
            xml = Regex.Replace(xml, "(RWType=\"Write\" IP=\"[^\"]*\" Port=\")[^\"]*", "${1}" + writePort);
            string path = Path.Combine(Path.GetTempPath(), "plc_" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, xml);
            return path;
        }

        internal static bool WaitFor(Func<bool> condition, int ms = 8000)
        {
            var sw = Stopwatch.StartNew();
            while (!condition()) { if (sw.ElapsedMilliseconds > ms) return false; Thread.Sleep(20); }
            return true;
        }

        /// <summary>
        /// ASCII text as PLC words, two characters a word, the first in the low byte.
        /// </summary>
        internal static void SetAscii(PlcStandIn.PlcStandIn plc, string area, int address, string text)
        {
            for (int i = 0; i < text.Length; i += 2)
                plc.Set(area + (address + i / 2), text[i] | (i + 1 < text.Length ? text[i + 1] << 8 : 0));
        }
    }
}
