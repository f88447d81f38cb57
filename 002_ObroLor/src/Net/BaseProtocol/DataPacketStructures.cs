/*
 * Declares sixty fixed-size byte buffers for interop marshaling, with sizes rising in 1024-byte
 * steps from 47104 to 107520. Each struct holds one byte array marked ByValArray, with the
 * struct's size as SizeConst. With sequential layout and Pack = 1, Marshal.SizeOf of each struct
 * equals that constant, with no padding added. Marshal.PtrToStructure fills the field with a new
 * array of exactly that length, and Marshal.StructureToPtr writes that many bytes out. Data()
 * returns the field itself, so callers read and write the same array the struct holds.
 */
using System;
using System.Runtime.InteropServices;
namespace ObroLor.Net.BaseProtocol
{
    /// <summary>
    /// Smallest buffer, 47104 bytes, which is 46 × 1024. A default-initialised instance has a null
    /// field, so Data() returns null until the field is assigned or the struct is filled by
    /// marshaling.
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_47104 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 47104, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    /// <summary>
    /// 48128 bytes, or 47 × 1024, exactly one 1024-byte step above the previous struct; every
    /// struct below keeps that spacing. Copying this struct copies only the array reference, so
    /// both copies see writes made through either Data().
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_48128 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48128, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    /// <summary>
    /// 49152 bytes, or 48 × 1024. Pack = 1 means no padding is inserted, so the unmanaged image is
    /// exactly the 49152 array bytes and nothing else.
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_49152 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 49152, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_50176 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50176, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    /// <summary>
    /// 51200 bytes, or 50 × 1024. The SizeConst length is enforced only when the struct is
    /// marshaled; because the field is public, managed code can assign an array of any length, and
    /// Data() then returns that array as it is.
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_51200 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 51200, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_52224 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 52224, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    /// <summary>
    /// 53248 bytes, or 52 × 1024. Unmanaged memory passed to Marshal.StructureToPtr must hold at
    /// least Marshal.SizeOf of this type, here 53248 bytes, since the whole inline block is
    /// written.
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_53248 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 53248, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_54272 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 54272, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    /// <summary>
    /// 55296 bytes, or 54 × 1024. Reading with Marshal.PtrToStructure copies all 55296 bytes from
    /// the source pointer into a newly allocated managed array.
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_55296 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 55296, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_56320 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 56320, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    /// <summary>
    /// 57344 bytes, or 56 × 1024. ArraySubType U1 marshals each element as one unsigned byte, so
    /// the unmanaged block is a byte-for-byte image of the array.
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_57344 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 57344, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_58368 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 58368, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    /// <summary>
    /// 59392 bytes, or 58 × 1024. In managed memory the struct itself holds only a reference; the
    /// 59392 bytes live in a separate heap array.
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_59392 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 59392, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_60416 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 60416, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    /// <summary>
    /// 61440 bytes, or 60 × 1024, the point where the buffer sizes reach sixty kibibytes.
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_61440 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 61440, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_62464 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 62464, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    /// <summary>
    /// 63488 bytes, or 62 × 1024, two 1024-byte steps below 65536.
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_63488 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 63488, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_64512 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64512, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    /// <summary>
    /// 65536 bytes, or 64 × 1024 = 2^16. That is one more than the largest 16-bit unsigned value,
    /// so neither this length nor any larger one below fits in a ushort.
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_65536 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 65536, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    /// <summary>
    /// 66560 bytes, or 65 × 1024. [Serializable] lets runtime serializers store the array with its
    /// actual length; the MarshalAs size applies only to interop marshaling, not to serialization.
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_66560 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 66560, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_67584 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 67584, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_68608 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 68608, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_69632 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 69632, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_70656 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 70656, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    /// <summary>
    /// 71680 bytes, or 70 × 1024. This struct has the same single-field shape as its neighbours, so
    /// code choosing among these types can work from the size alone.
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_71680 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 71680, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_72704 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72704, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_73728 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 73728, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_74752 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 74752, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_75776 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 75776, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    /// <summary>
    /// 76800 bytes, or 75 × 1024.
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_76800 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 76800, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_77824 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 77824, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_78848 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 78848, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_79872 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 79872, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_80896 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 80896, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    /// <summary>
    /// 81920 bytes, or 80 × 1024.
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_81920 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 81920, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_82944 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 82944, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_83968 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 83968, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    /// <summary>
    /// 84992 bytes, or 83 × 1024. Adding the runtime's array header takes the object past the
    /// 85000-byte large object threshold, so the arrays for this struct and every larger one are
    /// allocated on the large object heap. The struct one step smaller, at 83968 bytes, stays below
    /// that threshold.
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_84992 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 84992, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_86016 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 86016, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    /// <summary>
    /// 87040 bytes, or 85 × 1024.
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_87040 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 87040, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_88064 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 88064, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_89088 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 89088, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_90112 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 90112, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_91136 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 91136, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    /// <summary>
    /// 92160 bytes, or 90 × 1024. Each marshaling round trip allocates a new array this large, so
    /// frequent reads add large object heap allocations.
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_92160 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 92160, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_93184 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 93184, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_94208 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 94208, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_95232 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 95232, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_96256 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 96256, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    /// <summary>
    /// 97280 bytes, or 95 × 1024.
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_97280 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 97280, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_98304 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 98304, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_99328 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 99328, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    /// <summary>
    /// 100352 bytes, or 98 × 1024, the first size above 100000 bytes.
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_100352 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100352, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_101376 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 101376, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    /// <summary>
    /// 102400 bytes, or 100 × 1024.
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_102400 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 102400, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_103424 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 103424, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_104448 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 104448, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    /// <summary>
    /// 105472 bytes, or 103 × 1024.
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_105472 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 105472, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_106496 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 106496, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
    /// <summary>
    /// Largest buffer, 107520 bytes, or 105 × 1024. Counting from 46 × 1024 up to 105 × 1024 in
    /// steps of 1024 gives the sixty structs declared here.
    /// </summary>
    [Serializable] [StructLayout(LayoutKind.Sequential, Pack = 1)] public struct DATA_PACKET_107520 { [MarshalAs(UnmanagedType.ByValArray, SizeConst = 107520, ArraySubType = UnmanagedType.U1)] public byte[] ucDataSetData; public byte[] Data() { return this.ucDataSetData; } }
}
