// Example station program: loads the adaptor as a station program does (XAdaptorManager), connects
// with a configuration file, waits for the login while pumping the adaptor's window messages, then
// runs the adaptor's jobs against the middleware server and prints each result.
// Usage: XAdaptorExample.exe [configuration file]  (default: Configure\ClientInformation.xml beside it)
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ObroLor.Net.XAdaptor;
using ObroLor.Net.XAdaptor.Manager;
using ObroLor.Net.XAdaptor.PC;
using ObroLor.Net.XAdaptor.PC.O2Sensor.NgCode;

namespace XAdaptorExample
{
    /// <summary>
    /// Every step runs on the main thread; waits go through Pump so the adaptor's window messages
    /// keep being dispatched while the program waits.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // With no argument, the configuration is taken from the Configure folder beside the
            // executable.
            string strConfig = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configure", "ClientInformation.xml");
            XAdaptorManager mgr = new XAdaptorManager();
            bool bLoginReply = false;
            // The handler sets the captured local, so Pump's condition sees the login reply once
            // the event fires.
            mgr.GetAdaptorHandler.LoginAlarmEvent += (s, e) => bLoginReply = true;

            Print("Connect(" + strConfig + ")", mgr.Connect(strConfig));
            // Waits up to 15 s for both the login reply and the client information; a timeout
            // raises no error, and the outcome is judged from LOGIN_RESULT on the next lines.
            Pump(() => bLoginReply && mgr.GetClientInfoState(), 15000);
            Print("Login", ClientConnInfo.LOGIN_RESULT + " " + ClientConnInfo.LOGIN_MESSAGE);
            // A failed login still disconnects before the program exits with 1.
            if (!ClientConnInfo.LOGIN_RESULT)
            {
                mgr.Disconnect();
                return 1;
            }
            Print("ProcessName", mgr.ProcessName);
            Print("IsConnect", mgr.IsConnect);

            // Server checks and time
            Print("CheckServerState", mgr.CheckServerState());
            Print("ComCheckConnectState", mgr.MgrComConn.ComCheckConnectState());
            Print("ComGetCommandMessage", mgr.MgrComConn.ComGetCommandMessage());
            Print("WaitSyncTimeServer(false)", mgr.MgrConn.WaitSyncTimeServer(false));
            Print("WaitSyncTimeServer(true)", mgr.MgrConn.WaitSyncTimeServer(true));

            // Server messages and test-list reload marks (sent by the server when it has them)
            string strNoMessage = mgr.GetAdaptorHandler.GetMiddlewareMessage;
            // The message text captured before the wait serves as the "nothing yet" value, so any
            // change means the server sent a message; after 10 s the program goes on either way.
            Pump(() => mgr.GetAdaptorHandler.GetMiddlewareMessage != strNoMessage, 10000);
            // A short wait, because the server sends reload marks only when it has them.
            Pump(() => mgr.GetAdaptorHandler.GetReloadNeedStation().Length > 0, 2000);
            Print("GetMiddlewareMessage", mgr.GetAdaptorHandler.GetMiddlewareMessage);
            // Each station with a reload mark is checked and then has its mark cleared, so the
            // same station is not reported again.
            foreach (int nStation in mgr.GetAdaptorHandler.GetReloadNeedStation())
            {
                Print("CheckStationTestListReload(" + nStation + ")", mgr.CheckStationTestListReload(nStation));
                mgr.SetStationTestListReloadStateOff(nStation);
            }

            // FilesAndScans runs last because its closing CheckServerState holds the program until
            // queued files are taken, just before Disconnect.
            QueriesAndTestLists(mgr);
            IssuanceAndNgCodes(mgr);
            FilesAndScans(mgr, strConfig);

            // The exit code is 0 whatever the individual jobs printed; only a failed login returns
            // 1.
            Print("Disconnect", mgr.Disconnect());
            return 0;
        }

        /// <summary>
        /// User and system queries, a custom record and the test lists of product C-100 (the
        /// stand-in's seed rows).
        /// </summary>
        private static void QueriesAndTestLists(XAdaptorManager mgr)
        {
            // A non-null result is assumed to hold at least one table.
            DataSet ds = mgr.MgrConn.WaitUserQuery("SELECT ProdNo_P, TestType, Version FROM PROD_TestList");
            Print("WaitUserQuery", ds == null ? "null" : ds.Tables[0].Rows.Count + " rows");
            // The cast reaches WaitSystemQuery through the concrete class; Rows[0] throws when the
            // query returns no row.
            ds = ((XAdaptorPC)mgr.MgrConn).WaitSystemQuery("SELECT TOP 1 FileName FROM PROD_TestList ORDER BY UpdateDT DESC");
            Print("WaitSystemQuery", ds == null ? "null" : ds.Tables[0].Rows[0]["FileName"]);
            // The third argument, "6", matches the six comma-separated columns and the six values.
            Print("SetCustomPacket", mgr.MgrConn.SetCustomPacket("INSERT", "HIST_CustomRecord", "6",
                "StationName,ProdNo_C,ProductID,TestCode,Result,Value", "ST01,C-100,EXAMPLE-0001,T01,OK,4.98"));

            // Empty strings leave the last four criteria unset, so only station 1 and product
            // C-100 filter the check.
            Print("WaitCheckTestList", mgr.MgrConn.WaitCheckTestList(1, "C-100", "", "", "", ""));
            var tCheck = mgr.MgrConn.AsyncWaitCheckTestList(1, "C-100", "FCT", "", "", "");
            Pump(() => tCheck.IsCompleted, 25000);
            // && short-circuits, so Result is read only after the task has completed and never
            // blocks the pumping thread.
            Print("AsyncWaitCheckTestList", tCheck.IsCompleted && tCheck.Result);
            Print("WaitQueryTestList", mgr.MgrConn.WaitQueryTestList(1, "C-100", "", "", "", ""));
            Print("GetTestListDataSet", mgr.GetTestListDataSet().Tables[0].Rows.Count + " rows");
            IControlTestListDataSet list = mgr.GetTestListContainer();
            // The FCT rows of P-100 and C-100 are selected from the list loaded by the preceding
            // queries.
            Print("GetPRODTestList(FCT)", list.GetPRODTestList("P-100", "C-100", "FCT", "", "", "").Length + " rows");
            Print("getTestListFileBytes", list.getTestListFileBytes().Length + " bytes");
            // A Windows folder; under Mono MONO_IOMAP maps \\tmp\TestLists\ to /tmp/TestLists/.
            Print("MakeTestListFile", list.MakeTestListFile(Environment.OSVersion.Platform == PlatformID.Unix ? @"\\tmp\TestLists\" : @"C:\TestLists\"));
            // The same async pattern as above, this time for the EOL lists; the file name printed
            // afterwards is read after the task has finished.
            var tQuery = mgr.MgrConn.AsyncWaitQueryTestList(1, "C-100", "EOL", "", "", "");
            Pump(() => tQuery.IsCompleted, 25000);
            Print("AsyncWaitQueryTestList", (tQuery.IsCompleted && tQuery.Result) + " " + list.getTestListFileFullName());
            // C-999 is a product with no test list, so this shows the result for a missing list.
            Print("WaitQueryTestList(no list)", mgr.MgrConn.WaitQueryTestList(1, "C-999", "", "", "", ""));
            Print("QueryTestList", mgr.MgrConn.QueryTestList(1, "C-100", "FCT", "", "", ""));
        }

        /// <summary>
        /// A CP log with and without waiting for the server's result, a custom file, and the folder
        /// scans when the configuration turns them on (a file put in the folder is sent and moved to
        /// the folder's "Backup Folder").
        /// </summary>
        private static void FilesAndScans(XAdaptorManager mgr, string strConfig)
        {
            string strLog = Path.Combine(Path.GetTempPath(), "XAdaptorExample.CpLog");
            // Two CRLF-separated lines, a header and one step, serve as the log that every send
            // below uses.
            File.WriteAllText(strLog, "STEP,ITEM,VALUE,RESULT\r\n1,VOLTAGE,4.98,OK\r\n");
            // The last argument true makes the call wait for the server's result; false only
            // queues the file.
            Print("CPLogFileTransfer(wait)", mgr.MgrConn.CPLogFileTransfer(strLog, "ST01", 1, "P-100", "C-100", "FCT", "T01", "1.0", "PC01", true));
            Print("CPLogFileTransfer", mgr.MgrConn.CPLogFileTransfer(strLog, "ST01", 1, "P-100", "C-100", "FCT", "T01", "1.0", "PC01", false));
            Print("SendCustomFile", mgr.MgrConn.SendCustomFile(strLog));
            // The configuration is loaded a second time to read the scan folders and their on/off
            // switches.
            ObroLor.Net.ClientInfo info = new ObroLor.Net.ClientInfo(strConfig);
            info.Load();
            foreach (var scan in new[] { Tuple.Create("LogFileScan", info.SCAN_LOG_FOLDER, info.SCAN_LOG_FOLDER_POS, "XAdaptorExampleScan.CpLog"),
                                         Tuple.Create("DeviceFileScan", info.SCAN_DEVICE_FOLDER, info.SCAN_DEVICE_FOLDER_POS, "XAdaptorExampleScan.dat") })
            {
                // Item2 is the switch; a scan turned off in the configuration is skipped.
                if (!scan.Item2)
                    continue;
                string strPut = Path.Combine(scan.Item3, scan.Item4);
                // The copy overwrites a file left behind by an earlier run.
                File.Copy(strLog, strPut, true);
                // The scanner removes the file when it moves it to the backup folder, so the file
                // disappearing is the sign of a send; after 10 s the result prints false.
                Pump(() => !File.Exists(strPut), 10000);
                Print(scan.Item1 + " sent and backed up", !File.Exists(strPut));
            }
            // A send without waiting only queues, and Disconnect drops the queue: the stream link's
            // check is answered after the server has taken every file queued before it.
            Print("CheckServerState", mgr.CheckServerState());
        }

        /// <summary>
        /// MAC address and product ID issuance (IUIM), then the NG codes of a product on a pallet
        /// (NGCodeMgr).
        /// </summary>
        private static void IssuanceAndNgCodes(XAdaptorManager mgr)
        {
            IUIM uim = mgr.MgrUIMConn;
            Print("CheckIssuedID(SN2401-0001)", uim.CheckIssuedID("SN2401-0001"));
            Print("IsMacAddressForm(00:AA:BB:00:00:08)", uim.IsMacAddressForm("00:AA:BB:00:00:08"));
            Print("CheckListMacAddress(00:AA:BB:00:00:08)", uim.CheckListMacAddress("00:AA:BB:00:00:08"));
            Print("CheckIssuedMacAddress(00AABB000001)", uim.CheckIssuedMacAddress("00AABB000001"));
            // Printed as total/issued/remaining.
            Print("Addresses total/issued/remaining", uim.GetTotalAddressNumber() + "/" + uim.GetCurrentIssuedAddressNumber() + "/" + uim.GetRemainAddressNumber());
            Print("GetToBeIssuedMacAddress(Colon)", uim.GetToBeIssuedMacAddress(eMacAddressType.Colon));
            // The same ID is requested first without and then with reissuance, showing both
            // answers.
            foreach (bool bReissuance in new[] { false, true })
            {
                ResultIssued issued = uim.IssuanceRequest("EXAMPLE-0001", bReissuance, eMacAddressType.Colon);
                Print("IssuanceRequest(EXAMPLE-0001, reissuance " + bReissuance + ")", issued.Result + " " + issued.DataString + " " + issued.Message);
            }
            Print("LookUpIDbyMacAddress(00-AA-BB-00-00-02)", uim.LookUpIDbyMacAddress("00-AA-BB-00-00-02"));
            string strID = "EXAMPLE";
            // The concatenation evaluates the call before it reads strID, so the printed ID is the
            // value the call left in the ref argument.
            Print("LookUpMacAddressbyID(EXAMPLE, StartWith)", uim.LookUpMacAddressbyID(ref strID, eLookUpOption.StartWith, eMacAddressType.Hyphen) + " " + strID);

            // The NG code manager is reached through the concrete XAdaptorPC class; another
            // handler type makes this cast throw.
            NGCodeMgr ng = ((XAdaptorPC)mgr.GetAdaptorHandler).GetNgCodeMgr();
            Print("GetNGCodeHistory(O2S-0001)", string.Join(",", ng.GetNGCodeHistory("O2S-0001")));
            Print("GetNGProcess(O2S-0001, PLT01)", ng.GetNGProcess("O2S-0001", "PLT01").Item1);
            // true limits the result to the first process, so only its keys are printed.
            Print("GetProcResult(first only)", string.Join(",", ng.GetProcResult("O2S-0001", "PLT01", true).Keys));
            foreach (var step in ng.GetProcResult("O2S-0001", "PLT01", false))
            {
                // Steps without a result value are skipped, so GetNGCode gets only filled pairs.
                if (step.Value == null)
                    continue;
                string strCode = ng.GetNGCode(step.Key, step.Value);
                Print("GetNGCode(" + step.Key + ")", strCode + " " + ng.GetReworkType(strCode) + " " + string.Join(",", ng.GetNGCodeDictionary(step.Key, step.Value)));
            }
        }

        /// <summary>
        /// Returns at once when the condition already holds; otherwise it polls every 10 ms until
        /// the condition holds or nTimeoutMs passes, and throws nothing on timeout, so callers
        /// check the state again afterwards.
        /// </summary>
        private static void Pump(Func<bool> condition, int nTimeoutMs)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!condition() && sw.ElapsedMilliseconds < nTimeoutMs)
            {
                // Dispatches the window messages queued on this thread, so the adaptor's callbacks
                // can run and change what the condition reads.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private static void Print(string strJob, object objResult)
        {
            // Results are turned to text by string concatenation, so a null result prints as an
            // empty value.
            Console.WriteLine("[example] " + strJob + ": " + objResult);
        }
    }
}
