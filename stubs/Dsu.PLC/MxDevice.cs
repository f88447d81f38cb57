// Part of the Dsu.PLC stand-in (see Common.cs): MELSEC device names and their 3E binary codes.
using System;
using System.Collections.Generic;

namespace Dsu.PLC.Melsec
{
    /// <summary>
    /// A device address such as "D100", "M20" or "X1F" (X, Y, B and W are numbered in hex).
    /// </summary>
    public class MxDevice
    {
        private static readonly Dictionary<string, Tuple<byte, bool, bool>> Codes = new Dictionary<string, Tuple<byte, bool, bool>>
        {
            // name: device code, bit device, hex numbering
            { "X", Tuple.Create((byte)0x9C, true, true) }, { "Y", Tuple.Create((byte)0x9D, true, true) },
            { "M", Tuple.Create((byte)0x90, true, false) }, { "L", Tuple.Create((byte)0x92, true, false) },
            { "F", Tuple.Create((byte)0x93, true, false) }, { "B", Tuple.Create((byte)0xA0, true, true) },
            { "SM", Tuple.Create((byte)0x91, true, false) }, { "D", Tuple.Create((byte)0xA8, false, false) },
            { "W", Tuple.Create((byte)0xB4, false, true) }, { "R", Tuple.Create((byte)0xAF, false, false) },
            { "ZR", Tuple.Create((byte)0xB0, false, false) }, { "SD", Tuple.Create((byte)0xA9, false, false) },
        };

        public byte Code { get; private set; }
        public int Number { get; private set; }
        public bool IsBit { get; private set; }

        /// <summary>
        /// Throws ArgumentException for a name that is no known device.
        /// </summary>
        public static MxDevice Parse(string name)
        {
            string text = (name ?? string.Empty).Trim().ToUpperInvariant();
            for (int n = Math.Min(2, text.Length - 1); n >= 1; n--)
            {
                Tuple<byte, bool, bool> code;
                if (!Codes.TryGetValue(text.Substring(0, n), out code)) continue;
                try
                {
                    return new MxDevice { Code = code.Item1, IsBit = code.Item2, Number = Convert.ToInt32(text.Substring(n), code.Item3 ? 16 : 10) };
                }
                catch (FormatException) { }
            }
            throw new ArgumentException("Unknown PLC device: " + name);
        }

        public static bool IsBitCode(byte code)
        {
            foreach (var x in Codes.Values) if (x.Item1 == code) return x.Item2;
            return false;
        }
    }
}
