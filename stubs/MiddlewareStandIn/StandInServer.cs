// Middleware stand-in (stubs/MiddlewareStandIn): plays the middleware server's side of the
// adaptor's protocol (../shared/protocol.md) on a command and a stream port, keeping its data in
// MariaDB (MySqlConnector; Query binds the values as parameters itself). The real server is not in
// this tree. Each protocol code gets its handler in one place: a method of this partial class
// marked [Handles(code)], one file per group under Handlers/; Dispatch finds it in the table built
// from those marks.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using MySqlConnector;
using ObroLor.Net.BaseProtocol;
using ObroLor.Net.Schedule;

namespace ObroLor.Stubs.MiddlewareStandIn
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class HandlesAttribute : Attribute
    {
        public BASE_PROTOCOL.PROTOCOL_CODE Code { get; private set; }
        public HandlesAttribute(BASE_PROTOCOL.PROTOCOL_CODE code) { Code = code; }
    }

    public partial class StandInServer : IDisposable
    {
        private readonly Dictionary<BASE_PROTOCOL.PROTOCOL_CODE, Action<StandInLink, XData>> dicHandlers = new Dictionary<BASE_PROTOCOL.PROTOCOL_CODE, Action<StandInLink, XData>>();
        private readonly object objDbLock = new object();
        private MySqlConnection db;

        public StandInSettings Settings { get; private set; }
        public StandInLink Command { get; private set; }
        public StandInLink Stream { get; private set; }
        public Action<string> LogOutput = Console.WriteLine;

        public StandInServer(StandInSettings settings)
        {
            Settings = settings;
            foreach (MethodInfo mi in GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                foreach (HandlesAttribute ha in mi.GetCustomAttributes<HandlesAttribute>())
                    dicHandlers.Add(ha.Code, (Action<StandInLink, XData>)Delegate.CreateDelegate(typeof(Action<StandInLink, XData>), this, mi));
        }

        /// <summary>
        /// Opens the database and runs the schema and seed files (when a connection text is set),
        /// then listens on the command and stream ports.
        /// </summary>
        public void Start()
        {
            if (Settings.Database.Length > 0)
            {
                db = new MySqlConnection(Settings.Database);
                try { db.Open(); }
                catch (Exception ex) { throw new InvalidOperationException("Database connection failed: " + Settings.Database, ex); }
                if (Directory.Exists(Settings.SqlFolder))
                {
                    foreach (string strFile in Directory.GetFiles(Settings.SqlFolder, "*.sql").OrderBy(f => f))
                    {
                        foreach (string strSql in Regex.Split(File.ReadAllText(strFile), @";\s*(\r?\n|$)"))
                        {
                            int nAffected;
                            if (strSql.Trim().Length > 0 && Query(strSql, out nAffected) == null)
                                throw new InvalidOperationException("Schema file failed: " + strFile);
                        }
                    }
                }
            }
            Command = new StandInLink(this, FlowControlType.Commnad, Settings.CommandPort);
            Stream = new StandInLink(this, FlowControlType.Stream, Settings.StreamPort);
            if (!Command.Socket.STATE || !Stream.Socket.STATE)
                throw new InvalidOperationException("Can't listen on port " + Settings.CommandPort + " or " + Settings.StreamPort);
            Log("listening on command port " + Settings.CommandPort + ", stream port " + Settings.StreamPort);
        }

        /// <summary>
        /// Runs a command on the stand-in's database (one at a time: both links share it), binding
        /// the values given as its parameters (@name in the command text). Gives one table with the
        /// rows read and, in nAffected, the rows changed; null (logged) when the command fails.
        /// </summary>
        public DataSet Query(string strSql, out int nAffected, params MySqlParameter[] parameters)
        {
            nAffected = 0;
            lock (objDbLock)
            {
                try
                {
                    using (MySqlCommand cmd = new MySqlCommand(strSql, db))
                    {
                        cmd.Parameters.AddRange(parameters);
                        using (MySqlDataReader reader = cmd.ExecuteReader())
                        {
                            DataSet ds = new DataSet();
                            ds.Tables.Add().Load(reader);
                            nAffected = reader.RecordsAffected;
                            return ds;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log("query failed: " + ex.Message + " [" + strSql + "]");
                    return null;
                }
            }
        }

        internal void Dispatch(StandInLink link, XData xData)
        {
            Action<StandInLink, XData> handler;
            if (dicHandlers.TryGetValue(xData.BaseProtocol.GET_CURRENT_PROTOCOL, out handler))
                handler(link, xData);
            else
                link.Log("no handler for " + xData.BaseProtocol.GET_CURRENT_PROTOCOL);
        }

        public void Log(string strText)
        {
            LogOutput?.Invoke(DateTime.Now.ToString("HH:mm:ss.fff") + " [stand-in] " + strText);
        }

        /// <summary>
        /// Builds a packet struct with its fixed-size text fields in place (all zero), as the
        /// adaptor does before filling one.
        /// </summary>
        public static T NewPacket<T>() where T : struct
        {
            return (T)ObroLor.Common.Serialization.ObroLorNetSerialization.RawDeSerialize(new byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(T))], typeof(T), 0);
        }

        public void Dispose()
        {
            Command?.Dispose();
            Stream?.Dispose();
            db?.Close();
        }
    }
}
