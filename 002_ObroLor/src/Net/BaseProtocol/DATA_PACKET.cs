/*
 * Declares fixed-size byte buffers for native interop. Each struct holds one byte array that the
 * marshaller lays out inline as exactly SizeConst bytes, so Marshal.SizeOf, StructureToPtr and
 * PtrToStructure treat the struct as one flat block of that many bytes. The sizes are 1 byte, then
 * 1024 up to 46080 in steps of 1024. Every Data() hands back the array reference itself. A copied
 * struct value therefore shares its bytes with the original, and a default-constructed struct has
 * a null array.
 */
using System.Runtime.InteropServices;


namespace ObroLor.Net.BaseProtocol
{
    /// <summary>
    /// Smallest buffer: marshals as a single byte, so Marshal.SizeOf(typeof(DATA_PACKET)) is 1.
    /// Sequential layout with Pack = 1 leaves no padding around the array.
    /// </summary>
    [System.Serializable]
    [ StructLayout(LayoutKind.Sequential, Pack = 1) ]
    public struct DATA_PACKET
    {
        /// <summary>
        /// SizeConst only governs the native layout. In managed code the field is an ordinary array
        /// reference that starts out null and can hold any length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Returns the stored array, not a copy. Writes through the result change this struct's
        /// bytes and every struct copy that shares the array.
        /// </summary>
        public byte[] Data()
        {
            // Null when the struct was created with new or default and the field was never
            // assigned.
            return this.ucDataSetData;
        }
    }

    /// <summary>
    /// 1 × 1024 bytes. Marshal.SizeOf gives 1024, because the array is the only field and Pack = 1
    /// adds no padding.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_1024
    {
        /// <summary>
        /// PtrToStructure fills this field with a newly allocated array of SizeConst bytes read
        /// from native memory.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Same pattern as every struct here: the caller receives the live array reference.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 2 × 1024 = 2048 bytes inline.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_2048
    {
        /// <summary>
        /// [Serializable] affects runtime serialization, which stores the array at its actual
        /// length. SizeConst applies only to interop marshalling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2048, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 3 × 1024 = 3072 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_3072
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3072, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 4 × 1024 = 4096 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_4096
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4096, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Hands out the reference, so a caller that keeps it sees later writes made through this
        /// struct.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 5 × 1024 = 5120 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_5120
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5120, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 6 × 1024 = 6144 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_6144
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6144, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 7 × 1024 = 7168 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_7168
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7168, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 8 × 1024 = 8192 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_8192
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8192, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 9 × 1024 = 9216 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_9216
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9216, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 10 × 1024 = 10240 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_10240
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10240, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 11 × 1024 = 11264 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_11264
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11264, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 12 × 1024 = 12288 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_12288
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12288, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 13 × 1024 = 13312 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_13312
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13312, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 14 × 1024 = 14336 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_14336
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14336, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 15 × 1024 = 15360 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_15360
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15360, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 16 × 1024 = 16384 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_16384
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16384, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 17 × 1024 = 17408 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_17408
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17408, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 18 × 1024 = 18432 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_18432
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18432, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 19 × 1024 = 19456 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_19456
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 19456, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 20 × 1024 = 20480 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_20480
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20480, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 21 × 1024 = 21504 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_21504
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21504, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 22 × 1024 = 22528 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_22528
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 22528, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 23 × 1024 = 23552 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_23552
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 23552, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 24 × 1024 = 24576 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_24576
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24576, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 25 × 1024 = 25600 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_25600
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 25600, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 26 × 1024 = 26624 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_26624
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 26624, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 27 × 1024 = 27648 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_27648
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 27648, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 28 × 1024 = 28672 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_28672
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28672, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 29 × 1024 = 29696 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_29696
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 29696, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 30 × 1024 = 30720 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_30720
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30720, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 31 × 1024 = 31744 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_31744
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31744, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 32 × 1024 = 32768 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_32768
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32768, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 33 × 1024 = 33792 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_33792
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33792, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 34 × 1024 = 34816 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_34816
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 34816, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 35 × 1024 = 35840 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_35840
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 35840, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 36 × 1024 = 36864 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_36864
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 36864, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 37 × 1024 = 37888 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_37888
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 37888, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 38 × 1024 = 38912 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_38912
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38912, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 39 × 1024 = 39936 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_39936
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 39936, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 40 × 1024 = 40960 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_40960
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40960, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 41 × 1024 = 41984 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_41984
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 41984, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 42 × 1024 = 43008 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_43008
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 43008, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 43 × 1024 = 44032 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_44032
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 44032, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// 44 × 1024 = 45056 bytes.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_45056
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 45056, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
    /// <summary>
    /// Largest buffer: 45 × 1024 = 46080 bytes, so Marshal.SizeOf gives 46080.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_46080
    {
        /// <summary>
        /// As in the smaller structs, PtrToStructure allocates all 46080 bytes for this field on
        /// every read.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 46080, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Returns the shared reference, as the other Data() methods do.
        /// </summary>
        public byte[] Data()
        {
            return ucDataSetData;
        }
    }
}
