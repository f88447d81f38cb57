// Stand-in for ActUtlTypeLib.ActUtlType, the MX Component control (COM) that talks to a
// Mitsubishi PLC through a logical station: only the members ObroLor.PLC calls. A logical
// station resolves to a PLC address through the environment variable ACTUTL_STATION_<number>
// ("ip:port", as the vendor's utility assigns stations), e.g. ACTUTL_STATION_1=127.0.0.1:5010;
// the link is the MC protocol 3E client of the Dsu.PLC stand-in over TCP. Every call returns 0
// for success and an error code otherwise.
using System;
using Dsu.PLC;
using Dsu.PLC.Melsec;

namespace ActUtlTypeLib
{
    public class ActUtlType
    {
        /// <summary>
        /// Returned when the station has no address, the link failed or the device is unknown.
        /// </summary>
        private const int ErrNoStation = 0x01809001, ErrNotOpen = 0x01808001, ErrDevice = 0x01808009;

        private MxConnection _conn;

        public int ActLogicalStationNumber { get; set; }

        public int Open()
        {
            string address = Environment.GetEnvironmentVariable("ACTUTL_STATION_" + ActLogicalStationNumber);
            string[] parts = (address ?? string.Empty).Split(':');
            ushort port;
            if (parts.Length != 2 || !ushort.TryParse(parts[1], out port)) return ErrNoStation;

            _conn = new MxConnection(new MxConnectionParameters(parts[0], port, TransportProtocol.Tcp));
            if (_conn.Connect()) return 0;

            _conn = null;
            return ErrNotOpen;
        }

        public int Close()
        {
            _conn?.Disconnect();
            _conn = null;
            return 0;
        }

        /// <summary>
        /// devices: names separated by '\n'; one value each into size consecutive shorts from first.
        /// </summary>
        public unsafe int ReadDeviceRandom2(string devices, int size, out short first)
        {
            first = 0;
            string[] names = devices.Split('\n');
            fixed (short* p = &first)
                for (int i = 0; i < size && i < names.Length; i++)
                {
                    int value = 0;
                    int ret = Call(mc => mc.GetDevice(names[i], out value));
                    if (ret != 0) return ret;
                    p[i] = (short)value;
                }
            return 0;
        }

        /// <summary>
        /// Reads size consecutive words from device into size consecutive shorts from first.
        /// </summary>
        public unsafe int ReadDeviceBlock2(string device, int size, out short first)
        {
            first = 0;
            int[] values = new int[size];
            int ret = Call(mc => mc.ReadDeviceBlock(device, size, values));
            if (ret != 0) return ret;

            fixed (short* p = &first) for (int i = 0; i < size; i++) p[i] = (short)values[i];
            return 0;
        }

        public unsafe int WriteDeviceRandom2(string devices, int size, ref short first)
        {
            string[] names = devices.Split('\n');
            fixed (short* p = &first)
                for (int i = 0; i < size && i < names.Length; i++)
                {
                    int value = p[i];
                    int ret = Call(mc => mc.SetDevice(names[i], value));
                    if (ret != 0) return ret;
                }
            return 0;
        }

        public unsafe int WriteDeviceBlock2(string device, int size, ref short first)
        {
            int[] values = new int[size];
            fixed (short* p = &first) for (int i = 0; i < size; i++) values[i] = p[i];

            return Call(mc => mc.WriteDeviceBlock(device, size, values));
        }

        /// <summary>
        /// Takes the link once, so a Close on another thread never leaves a call half-way.
        /// </summary>
        private int Call(Func<McProtocol, int> call)
        {
            MxConnection conn = _conn;
            if (conn == null) return ErrNotOpen;
            try { return call(conn.McProtocol) == 0 ? 0 : ErrNotOpen; }
            catch (ArgumentException) { return ErrDevice; }
        }
    }
}
