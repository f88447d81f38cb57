// Middleware stand-in (stubs/MiddlewareStandIn): the file codes on the stream link. A file comes as
// one FILE_TRANSFER frame (its deflated bytes, read back by PacketCalculate) or as RAW_SIZE chunks
// of its gzipped bytes (chunk uiSourDataNum of uiDestDataNum); name and extension are in the header,
// with a CP_PACKET for CP logs. The stand-in saves the whole file in its receive folder (setting
// ReceiveFolder), answers RAW_END once a chunked file is complete, and reports TRANSFER_RESULT
// (TRANSFER_PACKET) under label 0x7F, where an adaptor waiting for the result looks for it (one that
// does not wait has no such label reserved and drops it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObroLor.Common;
using ObroLor.Common.Archive;
using ObroLor.Net.BaseProtocol;
using ObroLor.Net.Schedule;

namespace ObroLor.Stubs.MiddlewareStandIn
{
    public partial class StandInServer
    {
        private readonly List<byte[]> lstRecvChunks = new List<byte[]>();

        [Handles(BASE_PROTOCOL.PROTOCOL_CODE.FILE_TRANSFER)]
        private void FileTransfer(StandInLink link, XData request)
        {
            SaveReceivedFile(link, request, request.objData as byte[]);
        }

        [Handles(BASE_PROTOCOL.PROTOCOL_CODE.RAW_SIZE)]
        private void RawSize(StandInLink link, XData request)
        {
            HEADER_PACKET xHeader = request.HeaderPacket;
            // Chunk 1 starts a file; any other chunk must be the next one of the file in progress.
            if (xHeader.uiSourDataNum == 1)
                lstRecvChunks.Clear();
            else if (lstRecvChunks.Count == 0 || xHeader.uiSourDataNum != lstRecvChunks.Count + 1)
            {
                link.Log("chunk " + xHeader.uiSourDataNum + " of " + xHeader.uiDestDataNum + " out of order: dropped");
                lstRecvChunks.Clear();
                SendRawEnd(link, false);
                return;
            }
            lstRecvChunks.Add(request.objData as byte[] ?? new byte[0]);
            if (lstRecvChunks.Count < xHeader.uiDestDataNum)
                return;
            byte[] ucWhole = lstRecvChunks.SelectMany(c => c).ToArray();
            lstRecvChunks.Clear();
            SendRawEnd(link, true);
            byte[] ucFile = null;
            try { ucFile = XDataArchive.DecompressGZipByteToByte(ucWhole); }
            catch (Exception ex) { link.Log("chunked file unreadable: " + ex.Message); }
            SaveReceivedFile(link, request, ucFile);
        }

        private static void SendRawEnd(StandInLink link, bool bResult)
        {
            link.Flow.InsertSendQueue(DateTime.Now, XCommons.SetSimpleResponsPacket(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.RAW_END), bResult), null, false, false, false);
        }

        /// <summary>
        /// Writes the file as &lt;ReceiveFolder&gt;/&lt;name&gt;&lt;extension&gt; and reports
        /// bRecvResult (the bytes arrived whole) and bProcessResult (the file was saved).
        /// </summary>
        private void SaveReceivedFile(StandInLink link, XData request, byte[] ucFile)
        {
            HEADER_PACKET xHeader = request.HeaderPacket;
            string strName = Path.GetFileName((xHeader.objOptionName[0].Data + xHeader.objOptionExtension[0].Data).Replace('\\', '/'));
            bool bSaved = false;
            if (ucFile != null && strName.Length > 0)
            {
                try
                {
                    Directory.CreateDirectory(Settings.ReceiveFolder);
                    File.WriteAllBytes(Path.Combine(Settings.ReceiveFolder, strName), ucFile);
                    bSaved = true;
                    CP_PACKET xCp = xHeader.objCP_Packet[0];
                    link.Log("saved " + strName + " (" + ucFile.Length + " bytes; station " + xCp.objStationName[0].Data + ", test list " + xCp.uiTestListNo + ")");
                }
                catch (Exception ex) { link.Log("saving " + strName + " failed: " + ex.Message); }
            }
            TRANSFER_PACKET xResult = new TRANSFER_PACKET { bRecvResult = ucFile != null, bProcessResult = bSaved };
            link.Send(XCommons.SpecialObjectToByteStream(new BASE_PROTOCOL(BASE_PROTOCOL.PROTOCOL_CODE.TRANSFER_RESULT), xResult), PacketFlowControl.TransferResultToken);
        }
    }
}
