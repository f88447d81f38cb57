// Middleware stand-in (stubs/MiddlewareStandIn): its settings, "Key=Value" lines of a settings file
// (--settings <file>) and then "--Key Value" or "Key=Value" arguments, which win. Keys:
// CommandPort, StreamPort, Database (MariaDB connection text; default: the OBROLOR_DB variable),
// SqlFolder (schema and seed files run at start; default: Sql beside the program), ProcessName,
// ProcessType, UserQuery, FileTransferUse (COMM_INFO flags), PortDistribution with FinalCommandPort
// and FinalStreamPort (a port-distribution server handing the adaptor over to a final server),
// ReceiveFolder (where files the adaptor sends are saved; default: Received beside the program).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace ObroLor.Stubs.MiddlewareStandIn
{
    public class StandInSettings
    {
        private readonly Dictionary<string, string> dicValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public StandInSettings(params string[] strArgs)
        {
            for (int i = 0; i < strArgs.Length; i++)
            {
                if (strArgs[i].Equals("--settings", StringComparison.OrdinalIgnoreCase) && i + 1 < strArgs.Length)
                {
                    foreach (string strLine in File.ReadAllLines(strArgs[++i]))
                    {
                        if (!strLine.TrimStart().StartsWith("#"))
                            SetPair(strLine);
                    }
                }
                else if (strArgs[i].StartsWith("--") && i + 1 < strArgs.Length)
                    dicValues[strArgs[i].Substring(2)] = strArgs[++i];
                else
                    SetPair(strArgs[i]);
            }
        }

        private void SetPair(string strPair)
        {
            int nPos = strPair.IndexOf('=');
            if (nPos > 0)
                dicValues[strPair.Substring(0, nPos).Trim()] = strPair.Substring(nPos + 1).Trim();
        }

        public void Set(string strKey, object objValue)
        {
            dicValues[strKey] = Convert.ToString(objValue);
        }

        public string Text(string strKey, string strDefault)
        {
            string strValue;
            return dicValues.TryGetValue(strKey, out strValue) ? strValue : strDefault;
        }

        public int Number(string strKey, int nDefault)
        {
            return Convert.ToInt32(Text(strKey, nDefault.ToString()));
        }

        public bool Flag(string strKey, bool bDefault)
        {
            return Convert.ToBoolean(Text(strKey, bDefault.ToString()));
        }

        public int CommandPort { get { return Number("CommandPort", 20001); } }
        public int StreamPort { get { return Number("StreamPort", 20002); } }
        public string Database { get { return Text("Database", Environment.GetEnvironmentVariable("OBROLOR_DB") ?? string.Empty); } }
        public string SqlFolder { get { return Text("SqlFolder", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sql")); } }
        public string ProcessName { get { return Text("ProcessName", "MiddlewareStandIn"); } }
        public string ReceiveFolder { get { return Text("ReceiveFolder", Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Received")); } }
    }
}
