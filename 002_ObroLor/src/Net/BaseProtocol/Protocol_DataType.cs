/*
 * Defines fixed-size byte buffers that the interop marshaler copies between managed code and
 * unmanaged memory. There is one struct per size, from 166 × 1024 up to 225 × 1024 bytes, in steps
 * of 1024. Each struct holds a single byte array marked ByValArray, with a SizeConst equal to the
 * number in the type name, so the marshaler treats the array as that many inline bytes rather than
 * as a pointer. Pack = 1 and the single byte field leave no padding, so Marshal.SizeOf on any of
 * these structs equals its SizeConst. Data() hands back the stored array itself, so callers read
 * and write the same buffer the struct holds.
 */
using System.Runtime.InteropServices;
using System;

namespace ObroLor.Net.BaseProtocol
{
	#region data packet 166KB
    /// <summary>
    /// Hive数据结构体
    /// </summary>

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_169984//166KB 166 * 1024
    {
        /// <summary>
        /// SizeConst 169984 is 166 × 1024. With one U1 element per byte and no padding, the
        /// marshaled struct is exactly 169984 bytes, and PtrToStructure fills an array of that
        /// length. Keep this value equal to the number in the type name when adding sizes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 169984, ArraySubType = UnmanagedType.U1)]
		public byte[] ucDataSetData;

        /// <summary>
        /// Returns the field's array reference, not a copy, so writes through the result change
        /// this struct's buffer. On default(DATA_PACKET_169984) the field is null, so the result is
        /// null too.
        /// </summary>
        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }


    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_171008//167KB 167 * 1024
    {
        /// <summary>
        /// 171008 = 167 × 1024, exactly 1024 bytes more than the previous struct. Every
        /// neighbouring pair in this ladder differs by that same step.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 171008, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Works like the other Data() methods: it returns the array reference itself, or null if
        /// the struct was never filled or assigned.
        /// </summary>
        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_172032//168KB 168 * 1024
    {
        /// <summary>
        /// 172032 = 168 × 1024. The marshaler copies this fixed count of inline bytes, not the
        /// managed array's own Length, so the array should hold exactly 172032 bytes before the
        /// struct is written to unmanaged memory.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 172032, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_173056//169KB 169 * 1024
    {
        /// <summary>
        /// 173056 = 169 × 1024 bytes, laid out as one flat run with no header or length prefix.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 173056, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Assigning this struct to another variable copies only the array reference, so both
        /// copies return the same buffer from Data().
        /// </summary>
        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_174080//170KB 170 * 1024
    {
        /// <summary>
        /// 174080 = 170 × 1024. This is also the value Marshal.SizeOf gives for the whole struct,
        /// since the array is its only field.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 174080, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_175104//171KB 171 * 1024
    {
        /// <summary>
        /// 175104 = 171 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 175104, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_176128//172KB 172 * 1024
    {
        /// <summary>
        /// 176128 = 172 × 1024. The MarshalAs attribute affects only interop marshaling; it does
        /// not limit the length of an array assigned to the field from managed code.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 176128, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_177152//173KB 173 * 1024
    {
        /// <summary>
        /// 177152 = 173 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 177152, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_178176//174KB 174 * 1024
    {
        /// <summary>
        /// 178176 = 174 × 1024. A buffer of 178000 bytes would need this struct, the smallest one
        /// at least that large.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 178176, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_179200//175KB 175 * 1024
    {
        /// <summary>
        /// 179200 = 175 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 179200, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_180224//176KB 176 * 1024
    {
        /// <summary>
        /// 180224 = 176 × 1024. Each element is marshaled as an unsigned 8-bit value, so bytes pass
        /// through unchanged.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 180224, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_181248//177KB 177 * 1024
    {
        /// <summary>
        /// 181248 = 177 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 181248, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_182272//178KB 178 * 1024
    {
        /// <summary>
        /// 182272 = 178 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 182272, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_183296//179KB 179 * 1024
    {
        /// <summary>
        /// 183296 = 179 × 1024, the largest size in the first group. The next struct starts the
        /// group from 180 × 1024.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 183296, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Returns the live buffer. Callers that keep the result see later changes made through
        /// this struct's field.
        /// </summary>
        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

	#endregion
	#region data packet lager 180KB
    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_184320
    {
        /// <summary>
        /// 184320 = 180 × 1024, the smallest size in the second group, 1024 bytes above the
        /// previous struct.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 184320, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Yields null for a default-initialized struct, because the array is only allocated when
        /// the marshaler or caller assigns it.
        /// </summary>
        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_185344
    {
        /// <summary>
        /// 185344 = 181 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 185344, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_186368
    {
        /// <summary>
        /// 186368 = 182 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 186368, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_187392
    {
        /// <summary>
        /// 187392 = 183 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 187392, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_188416
    {
        /// <summary>
        /// 188416 = 184 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 188416, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_189440
    {
        /// <summary>
        /// 189440 = 185 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 189440, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_190464
    {
        /// <summary>
        /// 190464 = 186 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 190464, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_191488
    {
        /// <summary>
        /// 191488 = 187 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 191488, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_192512
    {
        /// <summary>
        /// 192512 = 188 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 192512, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_193536
    {
        /// <summary>
        /// 193536 = 189 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 193536, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_194560
    {
        /// <summary>
        /// 194560 = 190 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 194560, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_195584
    {
        /// <summary>
        /// 195584 = 191 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 195584, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_196608
    {
        /// <summary>
        /// 196608 = 192 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 196608, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_197632
    {
        /// <summary>
        /// 197632 = 193 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 197632, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_198656
    {
        /// <summary>
        /// 198656 = 194 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 198656, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_199680
    {
        /// <summary>
        /// 199680 = 195 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 199680, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_200704
    {
        /// <summary>
        /// 200704 = 196 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 200704, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_201728
    {
        /// <summary>
        /// 201728 = 197 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 201728, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_202752
    {
        /// <summary>
        /// 202752 = 198 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 202752, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_203776
    {
        /// <summary>
        /// 203776 = 199 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 203776, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_204800
    {
        /// <summary>
        /// 204800 = 200 × 1024, so this struct marshals to exactly 200 KB.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 204800, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Returns the same array instance on every call, with no copying or trimming.
        /// </summary>
        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_205824
    {
        /// <summary>
        /// 205824 = 201 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 205824, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_206848
    {
        /// <summary>
        /// 206848 = 202 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 206848, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_207872
    {
        /// <summary>
        /// 207872 = 203 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 207872, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_208896
    {
        /// <summary>
        /// 208896 = 204 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 208896, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_209920
    {
        /// <summary>
        /// 209920 = 205 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 209920, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_210944
    {
        /// <summary>
        /// 210944 = 206 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 210944, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// Hive数据结构体
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_211968
    {
        /// <summary>
        /// 211968 = 207 × 1024, the largest size in the second group.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 211968, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

	#endregion
	#region data packt for lager 208KB
    /// <summary>
    /// Serializable affects managed serialization only, which writes the array at its actual
    /// length; SizeConst plays no part there.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_212992
    {
        /// <summary>
        /// 212992 = 208 × 1024, the smallest size in the third group.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 212992, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Hands out the stored buffer by reference, so callers should not assume they own a
        /// private copy.
        /// </summary>
        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_214016
    {
        /// <summary>
        /// 214016 = 209 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 214016, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_215040
    {
        /// <summary>
        /// 215040 = 210 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 215040, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_216064
    {
        /// <summary>
        /// 216064 = 211 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 216064, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_217088
    {
        /// <summary>
        /// 217088 = 212 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 217088, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
			return ucDataSetData;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_218112
    {
        /// <summary>
        /// 218112 = 213 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 218112, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_219136
    {
        /// <summary>
        /// 219136 = 214 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 219136, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_220160
    {
        /// <summary>
        /// 220160 = 215 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 220160, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_221184
    {
        /// <summary>
        /// 221184 = 216 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 221184, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_222208
    {
        /// <summary>
        /// 222208 = 217 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 222208, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_223232
    {
        /// <summary>
        /// 223232 = 218 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 223232, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_224256
    {
        /// <summary>
        /// 224256 = 219 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 224256, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_225280
    {
        /// <summary>
        /// 225280 = 220 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 225280, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_226304
    {
        /// <summary>
        /// 226304 = 221 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 226304, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_227328
    {
        /// <summary>
        /// 227328 = 222 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 227328, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_228352
    {
        /// <summary>
        /// 228352 = 223 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 228352, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_229376
    {
        /// <summary>
        /// 229376 = 224 × 1024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 229376, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

    /// <summary>
    /// The largest buffer in the ladder. A size above 230400 bytes has no matching struct here.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_230400
    {
        /// <summary>
        /// 230400 = 225 × 1024, the top of the third group and of the whole ladder.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 230400, ArraySubType = UnmanagedType.U1)]
        public byte[] ucDataSetData;

        /// <summary>
        /// Returns the array reference, or null when the struct was default-initialized.
        /// </summary>
        public Byte[] Data()
        {
            return ucDataSetData;
        }
    }

	#endregion
}
