// Part of the Dsu.PLC stand-in (see Common.cs): the 3E binary frame client (batch read 0401,
// batch write 1401, in word or bit units).
using System;
using System.IO;
using System.Net.Sockets;

namespace Dsu.PLC.Melsec
{
    /// <summary>
    /// Every call returns 0 on success, the PLC's end code when it refused the request, or -1
    /// when the link failed.
    /// </summary>
    public class McProtocol
    {
        private const int CmdBatchRead = 0x0401, CmdBatchWrite = 0x1401;
        private readonly MxConnection _conn;

        internal McProtocol(MxConnection conn) { _conn = conn; }

        public int SetBitDevice(string device, int size, int[] values)
        {
            byte[] data = new byte[(size + 1) / 2];
            // Two points a byte, the first in the high nibble.
            for (int i = 0; i < size; i++) if (values[i] != 0) data[i / 2] |= (byte)(i % 2 == 0 ? 0x10 : 0x01);
            byte[] answer;
            return Request(CmdBatchWrite, 1, MxDevice.Parse(device), size, data, out answer);
        }

        public int SetDevice(string device, int value)
        {
            MxDevice dev = MxDevice.Parse(device);
            if (dev.IsBit) return SetBitDevice(device, 1, new[] { value });
            return WriteDeviceBlock(device, 1, new[] { value });
        }

        public int GetDevice(string device, out int value)
        {
            value = 0;
            MxDevice dev = MxDevice.Parse(device);
            byte[] answer;
            int ret = Request(CmdBatchRead, dev.IsBit ? 1 : 0, dev, 1, new byte[0], out answer);
            if (ret != 0) return ret;

            value = dev.IsBit ? ((answer[0] & 0x10) != 0 ? 1 : 0) : BitConverter.ToInt16(answer, 0);
            return 0;
        }

        public int WriteDeviceBlock(string device, int size, int[] values)
        {
            byte[] data = new byte[size * 2];
            for (int i = 0; i < size; i++) { data[i * 2] = (byte)values[i]; data[i * 2 + 1] = (byte)(values[i] >> 8); }
            byte[] answer;
            return Request(CmdBatchWrite, 0, MxDevice.Parse(device), size, data, out answer);
        }

        public int ReadDeviceBlock(string device, int size, int[] values)
        {
            byte[] answer;
            int ret = Request(CmdBatchRead, 0, MxDevice.Parse(device), size, new byte[0], out answer);
            if (ret != 0) return ret;

            for (int i = 0; i < size; i++) values[i] = BitConverter.ToInt16(answer, i * 2);
            return 0;
        }

        private int Request(int command, int subcommand, MxDevice dev, int points, byte[] data, out byte[] answer)
        {
            answer = null;
            MemoryStream ms = new MemoryStream();
            // Subheader, network 0, PC FFh, module I/O 03FFh, station 0.
            ms.Write(new byte[] { 0x50, 0x00, 0x00, 0xFF, 0xFF, 0x03, 0x00 }, 0, 7);
            int length = 2 + 2 + 2 + 4 + 2 + data.Length;
            ms.Write(new byte[] { (byte)length, (byte)(length >> 8), 0x10, 0x00, (byte)command, (byte)(command >> 8),
                (byte)subcommand, (byte)(subcommand >> 8), (byte)dev.Number, (byte)(dev.Number >> 8), (byte)(dev.Number >> 16),
                dev.Code, (byte)points, (byte)(points >> 8) }, 0, 14);
            ms.Write(data, 0, data.Length);

            try
            {
                byte[] response = _conn.Exchange(ms.ToArray());
                if (response == null || response.Length < 11 || response[0] != 0xD0) return -1;

                int endCode = response[9] | (response[10] << 8);
                if (endCode != 0) return endCode;

                answer = new byte[response.Length - 11];
                Array.Copy(response, 11, answer, 0, answer.Length);
                return 0;
            }
            catch (Exception e) when (e is SocketException || e is IOException || e is ObjectDisposedException || e is InvalidOperationException || e is NullReferenceException)
            {
                return -1;
            }
        }
    }
}
