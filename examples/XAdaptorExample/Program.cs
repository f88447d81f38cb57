// Example station program: loads the adaptor as a station program does (XAdaptorManager), connects
// with a configuration file, waits for the login while pumping the adaptor's window messages, then
// runs the adaptor's jobs against the middleware server and prints each result.
// Usage: XAdaptorExample.exe [configuration file]  (default: Configure\ClientInformation.xml beside it)
using System;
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
    public static class Program
    {
        public static int Main(string[] args)
        {
            string strConfig = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configure", "ClientInformation.xml");
            XAdaptorManager mgr = new XAdaptorManager();
            bool bLoginReply = false;
            mgr.GetAdaptorHandler.LoginAlarmEvent += (s, e) => bLoginReply = true;

            Print("Connect(" + strConfig + ")", mgr.Connect(strConfig));
            Pump(() => bLoginReply && mgr.GetClientInfoState(), 15000);
            Print("Login", ClientConnInfo.LOGIN_RESULT + " " + ClientConnInfo.LOGIN_MESSAGE);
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
            Pump(() => mgr.GetAdaptorHandler.GetMiddlewareMessage != strNoMessage, 10000);
            Pump(() => mgr.GetAdaptorHandler.GetReloadNeedStation().Length > 0, 2000);
            Print("GetMiddlewareMessage", mgr.GetAdaptorHandler.GetMiddlewareMessage);
            foreach (int nStation in mgr.GetAdaptorHandler.GetReloadNeedStation())
            {
                Print("CheckStationTestListReload(" + nStation + ")", mgr.CheckStationTestListReload(nStation));
                mgr.SetStationTestListReloadStateOff(nStation);
            }

            // MAC address and product ID issuance (IUIM)
            IUIM uim = mgr.MgrUIMConn;
            Print("CheckIssuedID(SN2401-0001)", uim.CheckIssuedID("SN2401-0001"));
            Print("IsMacAddressForm(00:AA:BB:00:00:08)", uim.IsMacAddressForm("00:AA:BB:00:00:08"));
            Print("CheckListMacAddress(00:AA:BB:00:00:08)", uim.CheckListMacAddress("00:AA:BB:00:00:08"));
            Print("CheckIssuedMacAddress(00AABB000001)", uim.CheckIssuedMacAddress("00AABB000001"));
            Print("Addresses total/issued/remaining", uim.GetTotalAddressNumber() + "/" + uim.GetCurrentIssuedAddressNumber() + "/" + uim.GetRemainAddressNumber());
            Print("GetToBeIssuedMacAddress(Colon)", uim.GetToBeIssuedMacAddress(eMacAddressType.Colon));
            foreach (bool bReissuance in new[] { false, true })
            {
                ResultIssued issued = uim.IssuanceRequest("EXAMPLE-0001", bReissuance, eMacAddressType.Colon);
                Print("IssuanceRequest(EXAMPLE-0001, reissuance " + bReissuance + ")", issued.Result + " " + issued.DataString + " " + issued.Message);
            }
            Print("LookUpIDbyMacAddress(00-AA-BB-00-00-02)", uim.LookUpIDbyMacAddress("00-AA-BB-00-00-02"));
            string strID = "EXAMPLE";
            Print("LookUpMacAddressbyID(EXAMPLE, StartWith)", uim.LookUpMacAddressbyID(ref strID, eLookUpOption.StartWith, eMacAddressType.Hyphen) + " " + strID);

            // NG codes of a product on a pallet (NGCodeMgr)
            NGCodeMgr ng = ((XAdaptorPC)mgr.GetAdaptorHandler).GetNgCodeMgr();
            Print("GetNGCodeHistory(O2S-0001)", string.Join(",", ng.GetNGCodeHistory("O2S-0001")));
            Print("GetNGProcess(O2S-0001, PLT01)", ng.GetNGProcess("O2S-0001", "PLT01").Item1);
            Print("GetProcResult(first only)", string.Join(",", ng.GetProcResult("O2S-0001", "PLT01", true).Keys));
            foreach (var step in ng.GetProcResult("O2S-0001", "PLT01", false))
            {
                if (step.Value == null)
                    continue;
                string strCode = ng.GetNGCode(step.Key, step.Value);
                Print("GetNGCode(" + step.Key + ")", strCode + " " + ng.GetReworkType(strCode) + " " + string.Join(",", ng.GetNGCodeDictionary(step.Key, step.Value)));
            }

            Print("Disconnect", mgr.Disconnect());
            return 0;
        }

        private static void Pump(Func<bool> condition, int nTimeoutMs)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!condition() && sw.ElapsedMilliseconds < nTimeoutMs)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private static void Print(string strJob, object objResult)
        {
            Console.WriteLine("[example] " + strJob + ": " + objResult);
        }
    }
}
