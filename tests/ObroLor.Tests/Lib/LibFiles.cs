using System;
using System.IO;

namespace ObroLor.Tests.Lib
{
    /// <summary>Repository files, and copies of the sample configs whose "\\tmp\obrolor\" folders point at a fresh temp folder.</summary>
    sealed class LibFiles : IDisposable
    {
        public readonly string Folder = "/tmp/obrolor-test-" + Guid.NewGuid().ToString("N");
        public string WinFolder => "\\" + Folder.Replace('/', '\\') + "\\";

        int copies;

        public LibFiles() { Directory.CreateDirectory(Folder); }

        internal static string Repo(string relative)
        {
            for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "stubs")))
                    return Path.Combine(d.FullName, relative);
            throw new DirectoryNotFoundException("repository root");
        }

        /// <summary>Writes 002_ObroLor/Configure/NAME into the temp folder, edited by change, and returns its path.</summary>
        public string Sample(string name, Func<string, string> change = null)
        {
            string text = File.ReadAllText(Repo("002_ObroLor/Configure/" + name)).Replace("\\\\tmp\\obrolor\\", WinFolder);
            string path = Path.Combine(Folder, ++copies + name);
            File.WriteAllText(path, change == null ? text : change(text));
            return path;
        }

        public void Dispose() { Directory.Delete(Folder, true); }
    }
}
