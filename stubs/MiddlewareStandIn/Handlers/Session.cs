// Middleware stand-in (stubs/MiddlewareStandIn): the session codes. On a new command link it sends
// INITILALIZE_INFO (COMM_INFO_PACKET from its settings); it answers the login (HOST_INFO_CHECK)
// from its registered hosts, the connection check (CONNECT_STATE) and the time request
// (SYNC_TIME_SERVER), and sends server messages (MIDDLEWARE_MESSAGE) and test-list reload marks.
using System;
using ObroLor.Common;
using ObroLor.Net.BaseProtocol;
using ObroLor.Net.Schedule;
using MySqlConnector;

namespace ObroLor.Stubs.MiddlewareStandIn
{
    public partial class StandInServer
    {
        internal void OnConnect(StandInLink link)
        {
            if (link != Command)
                return;
            COMM_INFO_PACKET xInfo = NewPacket<COMM_INFO_PACKET>();
            xInfo.objProcessName[0].Data = Settings.ProcessName;
            xInfo.ProcessType = (PROCESS_TYPE)Enum.Parse(typeof(PROCESS_TYPE), Settings.Text("ProcessType", "PC"), true);
            xInfo.bUseState = true;
            xInfo.bUserQuery = Settings.Flag("UserQuery", true);
            xInfo.bFileTransferUse = Settings.Flag("FileTransferUse", true);
            xInfo.usPortCommandNumber = (ushort)Settings.CommandPort;
            xInfo.usPortStreamNumber = (ushort)Settings.StreamPort;
            if (Settings.Flag("PortDistribution", false))
            {
                xInfo.bPCPDServerConnect = true;
                xInfo.usPortCommandNumber = (ushort)Settings.Number("FinalCommandPort", 0);
                xInfo.usPortStreamNumber = (ushort)Settings.Number("FinalStreamPort", 0);
            }
            link.Send(XCommons.SpecialObjectToByteStream(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.INITILALIZE_INFO), xInfo));
        }

        [Handles(BASE_PROTOCOL.PROTOCOL_CODE.HOST_INFO_CHECK)]
        private void HostInfoCheck(StandInLink link, XData request)
        {
            SYSTEM_HOST_PACKET xHost = (SYSTEM_HOST_PACKET)request.objData;
            string strHostID = xHost.objHostID[0].Data ?? string.Empty;
            string strSection = xHost.objSection[0].Data ?? string.Empty;
            int nAffected;
            bool bRegistered = XCommons.isHasRow(Query("SELECT HostID FROM INFO_Host WHERE HostID = @HostID AND Section = @Section",
                out nAffected, new MySqlParameter("@HostID", strHostID), new MySqlParameter("@Section", strSection)));
            xHost.objMessage[0].Data = bRegistered
                ? "[SUCCESS] Host " + strHostID + " logged in to " + Settings.ProcessName + "."
                : "[FAIL] Host " + strHostID + " in section " + strSection + " is not registered.";
            link.Log("login " + strHostID + "/" + strSection + ": " + xHost.objMessage[0].Data);
            link.Reply(request, BASE_PROTOCOL.PROTOCOL_CODE.HOST_INFO_CHECK, xHost);
        }

        [Handles(BASE_PROTOCOL.PROTOCOL_CODE.CONNECT_STATE)]
        private void ConnectState(StandInLink link, XData request)
        {
            link.Reply(request, BASE_PROTOCOL.PROTOCOL_CODE.CONNECT_STATE, Ping(Settings.ProcessName));
        }

        [Handles(BASE_PROTOCOL.PROTOCOL_CODE.SYNC_TIME_SERVER)]
        private void SyncTimeServer(StandInLink link, XData request)
        {
            DateTime dtNow = DateTime.Now;
            TIME_PACKET xTime = NewPacket<TIME_PACKET>();
            xTime.objMsg[0].Data = "SyncTimeReply";
            xTime.objTime[0] = new SYSTEMTIME
            {
                wYear = (ushort)dtNow.Year, wMonth = (ushort)dtNow.Month, wDayOfWeek = (ushort)dtNow.DayOfWeek, wDay = (ushort)dtNow.Day,
                wHour = (ushort)dtNow.Hour, wMinute = (ushort)dtNow.Minute, wSecond = (ushort)dtNow.Second, wMilliseconds = (ushort)dtNow.Millisecond
            };
            link.Reply(request, BASE_PROTOCOL.PROTOCOL_CODE.SYNC_TIME_SERVER, xTime);
        }

        /// <summary>
        /// Sends a server message to the adaptor on the stream link (GetMiddlewareMessage).
        /// </summary>
        public void SendMiddlewareMessage(string strText)
        {
            MESSAGE_PACKET xMessage = NewPacket<MESSAGE_PACKET>();
            xMessage.objMessage[0].Data = strText;
            Stream.Send(XCommons.SpecialObjectToByteStream(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.MIDDLEWARE_MESSAGE), xMessage));
        }

        /// <summary>
        /// Marks test list n for reload on the adaptor: CONNECT_STATE "TLRL;n" on the command link.
        /// </summary>
        public void SendTestListReload(int nTestListNo)
        {
            Command.Send(XCommons.SpecialObjectToByteStream(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.CONNECT_STATE), Ping("TLRL;" + nTestListNo)));
        }

        private static PING_PACKET Ping(string strText)
        {
            PING_PACKET xPing = NewPacket<PING_PACKET>();
            xPing.objCheckMsg[0].Data = strText;
            return xPing;
        }
    }
}
