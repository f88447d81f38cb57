/*
 * Defines fixed-size byte-buffer structs that carry raw payloads between managed code and native
 * memory through the interop marshaler. Each struct holds one byte array. With sequential layout,
 * 1-byte packing and ByValArray, that array is laid out inline as exactly SizeConst bytes, so
 * Marshal.SizeOf on a struct equals its SizeConst. The sizes run from 108544 to 168960 bytes. Each
 * size is a multiple of 1024 and is 1024 larger than the one before it. Data() hands back the
 * stored array reference; the structs share no state and need no call order.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroLor.Net.BaseProtocol
{
    #region
    //自动生成数据结构模板，数据包类型 108000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_108544//结构体名称
    {
        /// <summary>
        /// SizeConst 108544 is 106 × 1024 bytes. With ByValArray, the marshaler places all of them
        /// inline at offset 0, so Marshal.SizeOf for this struct returns 108544.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 108544, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Returns the stored array reference itself rather than a copy, so writes through the
        /// result change this struct's buffer. On a default-initialized struct the field is null,
        /// and so is the result.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 109000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_109568//结构体名称
    {
        /// <summary>
        /// Reading this struct with Marshal.PtrToStructure creates a fresh managed array of 109568
        /// elements (107 × 1024) and fills it from native memory.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 109568, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Callers get whatever array the public field currently holds. Nothing here checks its
        /// length against 109568.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 110000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_110592//结构体名称
    {
        /// <summary>
        /// When writing with Marshal.StructureToPtr, an array shorter than 110592 bytes (108 ×
        /// 1024) makes the marshaler throw, so allocate the buffer at full size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 110592, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 111000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_111616//结构体名称
    {
        /// <summary>
        /// ArraySubType U1 marshals each element as one unsigned byte, so the 111616 elements (109
        /// × 1024) are also 111616 bytes of native memory.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 111616, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// The struct is a value type, so copying it copies only the array reference, and both
        /// copies then return the same array here.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 112000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_112640//结构体名称
    {
        /// <summary>
        /// A managed array of 112640 bytes (110 × 1024) is over the 85000-byte threshold, so it is
        /// allocated on the large object heap.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 112640, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 113000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_113664//结构体名称
    {
        /// <summary>
        /// Pack = 1 and sequential layout leave no padding around this single field, so the native
        /// image is exactly 113664 bytes (111 × 1024).
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 113664, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Returns null when the struct was created with default or new and the field was never
        /// set.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 114000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_114688//结构体名称
    {
        /// <summary>
        /// CharSet.Ansi has no effect here because the only field is a byte array. The native size
        /// is 114688 bytes, 112 × 1024.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 114688, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 115000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_115712//结构体名称
    {
        /// <summary>
        /// Because of [Serializable], binary serialization of this struct includes the whole array:
        /// 115712 bytes (113 × 1024) when the array is full-sized.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 115712, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 116000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_116736//结构体名称
    {
        /// <summary>
        /// 116736 is 114 × 1024, which is 1024 bytes more than the previous struct's buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 116736, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Returns the same reference as ucDataSetData. Resizing means assigning a new array to the
        /// field, after which this returns the new one.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 117000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_117760//结构体名称
    {
        /// <summary>
        /// PtrToStructure into this type reads exactly 117760 bytes (115 × 1024) from the source
        /// pointer, so the native block needs at least that many bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 117760, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 118000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_118784//结构体名称
    {
        /// <summary>
        /// A native buffer for StructureToPtr needs at least 118784 bytes (116 × 1024), the value
        /// Marshal.SizeOf reports for this type.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 118784, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 119000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_119808//结构体名称
    {
        /// <summary>
        /// 119808 = 117 × 1024. Every element is one byte, so array index i maps to byte offset i
        /// of the native block.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 119808, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// No copy or bounds check happens here; the caller receives the field exactly as stored.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 120000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_120832//结构体名称
    {
        /// <summary>
        /// Before marshaling out, the field needs an array of 120832 bytes (118 × 1024), since a
        /// shorter one makes the marshaler throw.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 120832, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 121000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_121856//结构体名称
    {
        /// <summary>
        /// 121856 is 119 × 1024. Marshaling in builds a new array each time, so arrays already
        /// obtained from other instances are not touched.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 121856, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 122000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_122880//结构体名称
    {
        /// <summary>
        /// 122880 = 120 × 1024 bytes, all inline in the native layout with no header or length
        /// prefix before them.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 122880, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Two variables holding copies of this struct see each other's writes through the returned
        /// array, because they share the reference.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 123000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_123904//结构体名称
    {
        /// <summary>
        /// Sized 123904 bytes (121 × 1024), so allocating the managed array places it on the large
        /// object heap.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 123904, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 124000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_124928//结构体名称
    {
        /// <summary>
        /// SizeConst 124928 (122 × 1024) fixes the native size. Marshal.SizeOf on the type reports
        /// it whatever array is assigned at run time.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 124928, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 125000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_125952//结构体名称
    {
        /// <summary>
        /// 125952 = 123 × 1024 bytes, sitting at offset 0 of the struct's native form.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 125952, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Returns null until the field is assigned, for example by PtrToStructure or by the
        /// caller.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 126000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_126976//结构体名称
    {
        /// <summary>
        /// 126976 is 124 × 1024; PtrToStructure allocates this many elements before copying.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 126976, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 128000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_128000//结构体名称
    {
        /// <summary>
        /// 128000 is 125 × 1024, continuing the 1024-byte step from the 126976-byte struct above.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128000, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// The returned reference is live, so clearing or filling it changes what a later
        /// StructureToPtr on this struct would write.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 129000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_129024//结构体名称
    {
        /// <summary>
        /// 129024 = 126 × 1024 bytes. With U1 elements, the element count and the byte count agree.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 129024, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 130000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_130048//结构体名称
    {
        /// <summary>
        /// 130048 is 127 × 1024. Pack = 1 adds no alignment bytes, so Marshal.SizeOf gives 130048.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 130048, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 131000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_131072//结构体名称
    {
        /// <summary>
        /// 131072 = 128 × 1024 bytes, laid out inline from offset 0.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 131072, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Hands out the shared buffer: copies of the struct made by assignment or by passing by
        /// value return the same array.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 132000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_132096//结构体名称
    {
        /// <summary>
        /// 132096 is 129 × 1024. Writing this struct out needs an array of at least that many
        /// bytes, or the marshaler throws.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 132096, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 133000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_133120//结构体名称
    {
        /// <summary>
        /// 133120 = 130 × 1024 bytes, read from native memory into a new array by PtrToStructure.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 133120, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 134000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_134144//结构体名称
    {
        /// <summary>
        /// 134144 is 131 × 1024. The array is over 85000 bytes, so each allocation goes to the
        /// large object heap.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 134144, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// A null field, as in default(DATA_PACKET_134144), gives a null result here.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 135000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_135168//结构体名称
    {
        /// <summary>
        /// 135168 = 132 × 1024 bytes, the exact value Marshal.SizeOf returns for this type.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 135168, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 136000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_136192//结构体名称
    {
        /// <summary>
        /// 136192 is 133 × 1024. Sequential layout with a single field puts the buffer at offset 0.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 136192, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 137000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_137216//结构体名称
    {
        /// <summary>
        /// 137216 = 134 × 1024. CharSet.Ansi plays no part because there are no string fields.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 137216, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Gives direct access to the field without allocating, so repeated calls return the
        /// identical array.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 138000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_138240//结构体名称
    {
        /// <summary>
        /// 138240 is 135 × 1024 bytes. Under [Serializable], binary serialization writes the array
        /// contents along with the struct.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 138240, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 139000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_139264//结构体名称
    {
        /// <summary>
        /// 139264 = 136 × 1024. A native block passed to PtrToStructure needs at least this many
        /// readable bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 139264, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 140000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_140288//结构体名称
    {
        /// <summary>
        /// 140288 is 137 × 1024, which is 1024 more than the 139264-byte struct above.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 140288, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Replacing ucDataSetData with a new array changes what this returns, while holders of the
        /// old reference keep the old array.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 141000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_141312//结构体名称
    {
        /// <summary>
        /// 141312 = 138 × 1024 bytes inline with no length field, so the buffer length is fixed by
        /// the type alone.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 141312, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 142000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_142336//结构体名称
    {
        /// <summary>
        /// 142336 is 139 × 1024; an array shorter than this makes StructureToPtr throw.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 142336, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 143000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_143360//结构体名称
    {
        /// <summary>
        /// 143360 = 140 × 1024, and each U1 element is one byte in the native block.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 143360, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// No copy is made, so the result is the struct's own storage.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 144000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_144384//结构体名称
    {
        /// <summary>
        /// 144384 is 141 × 1024 bytes, allocated fresh by each PtrToStructure call.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 144384, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 145000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_145408//结构体名称
    {
        /// <summary>
        /// 145408 = 142 × 1024; Pack = 1 keeps the native size at exactly this value.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 145408, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 146000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_146432//结构体名称
    {
        /// <summary>
        /// 146432 is 143 × 1024, so this array lands on the large object heap when allocated.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 146432, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Returns null until the field is set, so the result of a default instance can be null.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 147000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_147456//结构体名称
    {
        /// <summary>
        /// 147456 = 144 × 1024. Marshal.SizeOf returns this value, which suits sizing a block from
        /// Marshal.AllocHGlobal.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 147456, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 148000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_148480//结构体名称
    {
        /// <summary>
        /// 148480 is 145 × 1024 bytes, placed inline with no padding before or after.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 148480, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 149000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_149504//结构体名称
    {
        /// <summary>
        /// 149504 = 146 × 1024. Struct copies share this array because only the reference is
        /// copied.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 149504, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Exposes the same reference as the public field, with no extra checks.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 150000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_150528//结构体名称
    {
        /// <summary>
        /// 150528 is 147 × 1024, and marshaling out needs an array at least this long.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 150528, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 151000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_151552//结构体名称
    {
        /// <summary>
        /// 151552 = 148 × 1024 bytes, read into a new array by PtrToStructure.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 151552, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 152000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_152576//结构体名称
    {
        /// <summary>
        /// 152576 is 149 × 1024, the next 1024-byte step after 151552.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 152576, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Changes made through the returned array are visible to every copy of this struct that
        /// shares it.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 153000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_153600//结构体名称
    {
        /// <summary>
        /// 153600 = 150 × 1024 bytes, and Marshal.SizeOf reports 153600.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 153600, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 154000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_154624//结构体名称
    {
        /// <summary>
        /// 154624 is 151 × 1024, so each allocation of this array is a large object heap
        /// allocation.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 154624, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 155000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_155648//结构体名称
    {
        /// <summary>
        /// 155648 = 152 × 1024. Only the single field exists, so it starts at offset 0.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 155648, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Returns null for an instance whose field was never assigned.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 156000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_156672//结构体名称
    {
        /// <summary>
        /// 156672 is 153 × 1024 bytes of U1 elements, one byte each.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 156672, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 157000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_157696//结构体名称
    {
        /// <summary>
        /// 157696 = 154 × 1024; [Serializable] lets binary serialization carry the full array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 157696, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 158000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_158720//结构体名称
    {
        /// <summary>
        /// 158720 is 155 × 1024, so a native source for PtrToStructure has to provide this many
        /// bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 158720, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// The caller gets no separate copy; the array stays shared with the struct field.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 159000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_159744//结构体名称
    {
        /// <summary>
        /// 159744 = 156 × 1024 bytes, fixed at compile time by SizeConst.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 159744, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 160000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_160768//结构体名称
    {
        /// <summary>
        /// 160768 is 157 × 1024; an array shorter than that makes StructureToPtr throw.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 160768, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 161000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_161792//结构体名称
    {
        /// <summary>
        /// 161792 = 158 × 1024 bytes, laid out inline with 1-byte packing.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 161792, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// No allocation or copy occurs, so repeated calls are cheap and return the same reference.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 162000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_162816//结构体名称
    {
        /// <summary>
        /// 162816 is 159 × 1024, and PtrToStructure allocates a fresh array of that length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 162816, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 163000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_163840//结构体名称
    {
        /// <summary>
        /// 163840 = 160 × 1024, the value Marshal.SizeOf gives for sizing a native buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 163840, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 164000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_164864//结构体名称
    {
        /// <summary>
        /// 164864 is 161 × 1024 bytes, so the managed array goes on the large object heap.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 164864, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Returns the field as it is, including null.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 165000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_165888//结构体名称
    {
        /// <summary>
        /// 165888 = 162 × 1024, and copies of the struct share this buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 165888, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 166000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_166912//结构体名称
    {
        /// <summary>
        /// 166912 is 163 × 1024 bytes, with no padding because of Pack = 1.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 166912, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 167000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_167936//结构体名称
    {
        /// <summary>
        /// 167936 = 164 × 1024. Write this struct out only with an array at least this long.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 167936, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Writes through the result change the data later marshaled from this struct.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };


    //自动生成数据结构模板，数据包类型 168000
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DATA_PACKET_168960//结构体名称
    {
        /// <summary>
        /// 168960 is 165 × 1024, the largest buffer in the sequence and 1024 more than 167936.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 168960, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// As with every Data() here, it hands back the field reference itself with no copy or
        /// check.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    };
    #endregion
}
