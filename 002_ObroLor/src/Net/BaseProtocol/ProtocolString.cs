/*
 * Fixed-layout value types that the interop marshaller turns into packet bytes: text blocks of a
 * set size, the Win32 SYSTEMTIME record, a connection-check packet and a file-transfer result
 * packet. Pack = 1 removes padding, so each struct's unmanaged size is the sum of its fields, and
 * field order is the byte order on the wire. Packet structs embed the text blocks as one-element
 * arrays. Changing a SizeConst, a field order or a field type changes the packet size and breaks
 * any peer that reads the same layout.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroLor.Net.BaseProtocol
{
    #region Fixed-size ANSI text blocks used inside the marshalled packets
    /// <summary>
    /// Takes a 4-byte field in unmanaged form; with ByValTStr the last byte holds the terminating
    /// zero, so at most 3 single-byte characters fit and longer text is cut.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    [Serializable]
    public struct STRING_4
    {
        /// <summary>
        /// When marshalled back, the text is read up to the first zero byte, so a shorter string
        /// comes back without padding.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
        public string Data;
    };
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    [Serializable]
    public struct STRING_8
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
        public string Data;
    };
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    [Serializable]
    public struct STRING_16
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string Data;
    };
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    [Serializable]
    public struct STRING_32
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string Data;
    };
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    [Serializable]
    public struct STRING_64
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string Data;
    };
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    [Serializable]
    public struct STRING_128
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string Data;
    };
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    [Serializable]
    public struct STRING_256
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string Data;
    };
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    [Serializable]
    public struct STRING_512
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string Data;
    };
    /// <summary>
    /// SQL text of QUERY_PACKET.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    [Serializable]
    public struct QUERY_STRING
    {
        /// <summary>
        /// Marshals to a 4096-byte field, so SQL text of 4096 characters or more is cut to fit with
        /// its terminating zero.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4096)]
        public string Data;
    };
    #endregion

    #region Win32 SYSTEMTIME (kernel32 SetLocalTime)
    /// <summary>
    /// Eight 16-bit fields make 16 bytes; Pack = 1 changes nothing here because every field is 2
    /// bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public struct SYSTEMTIME
    {
        /// <summary>
        /// The order year, month, day of week, day, hour, minute, second, milliseconds follows the
        /// Win32 record; swapping any two shifts every later value.
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 wYear;
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 wMonth;
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 wDayOfWeek;
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 wDay;
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 wHour;
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 wMinute;
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 wSecond;
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 wMilliseconds;
    };
    #endregion

    #region Packet for checking the connection ("Who?", "TLRL;n")
    /// <summary>
    /// Marshals to 64 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    [Serializable]
    public struct PING_PACKET
    {
        /// <summary>
        /// The array's length has to match SizeConst when the struct is marshalled, so callers fill
        /// it with exactly one element.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_64[] objCheckMsg;
    };
    #endregion

    #region Packet for the result of a file transfer
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    [Serializable]
    public struct TRANSFER_PACKET
    {
        /// <summary>
        /// UnmanagedType.Bool is the 4-byte Win32 BOOL, so the packet is 8 bytes; any nonzero value
        /// reads back as true.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool bRecvResult;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bProcessResult;
    };
    #endregion
}
