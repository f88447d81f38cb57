/*
 * Defines LogMappedPacket, a struct marshalled byte for byte (Sequential, Pack = 1), and
 * CMapParameter, a holder for five strings naming two mutexes, a path, a file and a map. The
 * struct mixes 4-byte Win32 BOOL flags, 4-byte ints, fixed-width STRING_n records each wrapped in
 * a one-element array, and an inline 1,024,000-byte buffer, so that buffer accounts for most of
 * its unmanaged size. Field order and widths are the layout: reordering or resizing any field
 * shifts every later offset.
 */
using System.Runtime.InteropServices;

namespace ObroLor.Net.Platform.ObroLor.Common
{
    /// <summary>
    /// Log Map Packet
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LogMappedPacket
    {
        // Common
        [MarshalAs(UnmanagedType.Bool)]
        public bool bSectionUse;
        /// <summary>
        /// ByValArray with SizeConst = 1 embeds one STRING_16 record inline rather than a pointer
        /// to it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public global::ObroLor.Net.BaseProtocol.STRING_16[] objLogType;


        [MarshalAs(UnmanagedType.Bool)]
        public bool bLogFileReadComplete;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bLogFileProcessComplete;
        [MarshalAs(UnmanagedType.I4)]
        public int nNumber;

        [MarshalAs(UnmanagedType.Bool)]
        public bool bShowCpLogProcessTime;
        [MarshalAs(UnmanagedType.I4)]
        public int nCommandPort;
        [MarshalAs(UnmanagedType.I4)]
        public int nStreamPort;

        [MarshalAs(UnmanagedType.I4)]
        public int nStationID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public global::ObroLor.Net.BaseProtocol.STRING_64[] objHost;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public global::ObroLor.Net.BaseProtocol.STRING_64[] objSection;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public global::ObroLor.Net.BaseProtocol.STRING_64[] objOptionFileName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public global::ObroLor.Net.BaseProtocol.STRING_16[] objOptionFileExtension;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public global::ObroLor.Net.BaseProtocol.STRING_64[] objStationName;


        //Data-Header
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public global::ObroLor.Net.BaseProtocol.STRING_16[] objProdPNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public global::ObroLor.Net.BaseProtocol.STRING_16[] objProdCNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public global::ObroLor.Net.BaseProtocol.STRING_16[] objTestType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public global::ObroLor.Net.BaseProtocol.STRING_16[] objTestCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public global::ObroLor.Net.BaseProtocol.STRING_16[] objVersion;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public global::ObroLor.Net.BaseProtocol.STRING_16[] objProdCode;
        [MarshalAs(UnmanagedType.I4)]
        public int nTestListVariantNo;    //시험항목리스트의 Variant NO

        //Data-Control
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public global::ObroLor.Net.BaseProtocol.STRING_256[] objResultTestListCntID;  //시험 결과 시험항목의 연결번호 Array
        [MarshalAs(UnmanagedType.I4)]
        public int nLogDataSize;
        /// <summary>
        /// The 1,024,000 bytes are held inline; with Pack = 1 they start right after nLogDataSize
        /// with no padding.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024000, ArraySubType = UnmanagedType.U1)]
        public byte[] ucLogData;

        /// <summary>
        /// Returns the ucLogData array itself, not a copy, so writes through the result change this
        /// struct's buffer.
        /// </summary>
        public byte[] Data()
        {
            return ucLogData;
        }
    }

    /// <summary>
    /// Plain holder whose five strings all start empty.
    /// </summary>
    public class CMapParameter
    {
        public string strSetEnterMutexName = string.Empty;
        public string strSetAccessMutexName = string.Empty;
        public string strSetPath = string.Empty;
        public string strSetFileName = string.Empty;
        public string strSetMapName = string.Empty;
    }
}
