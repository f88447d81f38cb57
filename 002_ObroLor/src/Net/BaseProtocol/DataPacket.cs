/*
 * Declares 26 fixed-size byte buffers for marshalling, one struct per size. Each struct holds a
 * single byte array whose marshalled length is set by SizeConst. With sequential layout and Pack =
 * 1, the unmanaged size of each struct equals that length with no padding. Sizes run from 226 ×
 * 1024 = 231424 bytes in 1024-byte steps up to 250 × 1024 = 256000, plus one struct of 500 × 1024
 * = 512000. In every struct, Data() returns the array reference the struct holds, without copying
 * or checking it.
 */
namespace ObroLor.Net.BaseProtocol
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The smallest buffer of the series, at 226 × 1024 = 231424 bytes; each later struct up to
    /// DATA_PACKET_256000 adds exactly one 1024-byte step.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_231424
    {

        /// <summary>
        /// ByValArray with SizeConst embeds the bytes inline in the unmanaged layout instead of as
        /// a pointer. The struct never creates the managed array itself, so a default instance
        /// holds null here.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 231424, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        /// <summary>
        /// Returns the field itself, not a copy, so writing through the result changes this
        /// struct's buffer.
        /// </summary>
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }


    /// <summary>
    /// 227 × 1024 = 232448 bytes, exactly 1024 more than the struct above, because Pack = 1 allows
    /// no padding around the single field.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_232448
    {

        /// <summary>
        /// ArraySubType U1 marshals each element as one unsigned byte, so the unmanaged byte count
        /// equals SizeConst.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 232448, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }


    /// <summary>
    /// 228 × 1024 = 233472 bytes. Assigning an instance to another variable copies only the array
    /// reference, so both copies then share one buffer.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_233472
    {

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 233472, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }

    /// <summary>
    /// 229 × 1024 = 234496 bytes; with sequential layout and a single field, the array sits at
    /// offset 0.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_234496
    {

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 234496, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }


    /// <summary>
    /// 230 × 1024 = 235520 bytes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_235520
    {

        /// <summary>
        /// Marshal.SizeOf on this struct type reports 235520, the SizeConst value, because the
        /// array is the only field.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 235520, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }

    /// <summary>
    /// 231 × 1024 = 236544 bytes; the Serializable attribute marks the struct for runtime
    /// serialization, which covers its one public array.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_236544
    {

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 236544, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }


    /// <summary>
    /// 232 × 1024 = 237568 bytes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_237568
    {

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 237568, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        /// <summary>
        /// A default-constructed instance has no array, so this returns null until a caller assigns
        /// ucDataSetData.
        /// </summary>
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }

    /// <summary>
    /// 233 × 1024 = 238592 bytes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_238592
    {

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 238592, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }


    /// <summary>
    /// 234 × 1024 = 239616 bytes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_239616
    {

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 239616, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }

    /// <summary>
    /// 235 × 1024 = 240640 bytes, nine 1024-byte steps above the base: 231424 + 9 × 1024 = 240640.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_240640
    {

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 240640, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }


    /// <summary>
    /// 236 × 1024 = 241664 bytes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_241664
    {

        /// <summary>
        /// The length of the managed array is not checked by the struct; SizeConst takes effect
        /// only when the struct is marshalled.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 241664, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }

    /// <summary>
    /// 237 × 1024 = 242688 bytes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_242688
    {

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 242688, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }

    /// <summary>
    /// 238 × 1024 = 243712 bytes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_243712
    {

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 243712, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }

    /// <summary>
    /// 239 × 1024 = 244736 bytes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_244736
    {

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 244736, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }


    /// <summary>
    /// 240 × 1024 = 245760 bytes, which is 240 KiB.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_245760
    {

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 245760, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }

    /// <summary>
    /// 241 × 1024 = 246784 bytes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_246784
    {

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 246784, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }

    /// <summary>
    /// 242 × 1024 = 247808 bytes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_247808
    {

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 247808, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }

    /// <summary>
    /// 243 × 1024 = 248832 bytes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_248832
    {

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 248832, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }


    /// <summary>
    /// 244 × 1024 = 249856 bytes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_249856
    {

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 249856, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }

    /// <summary>
    /// 245 × 1024 = 250880 bytes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_250880
    {

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 250880, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }


    /// <summary>
    /// 246 × 1024 = 251904 bytes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_251904
    {

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 251904, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }

    /// <summary>
    /// 247 × 1024 = 252928 bytes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_252928
    {

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 252928, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }


    /// <summary>
    /// 248 × 1024 = 253952 bytes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_253952
    {

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 253952, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }

    /// <summary>
    /// 249 × 1024 = 254976 bytes, one step below the largest struct of the series.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_254976
    {

        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 254976, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }


    /// <summary>
    /// 250 × 1024 = 256000 bytes, the largest of the 1024-byte series and exactly half of
    /// DATA_PACKET_512000.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_256000
    {
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 256000, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }

    /// <summary>
    /// 500 × 1024 = 512000 bytes. No struct here covers sizes strictly between 256000 and 512000,
    /// so this size stands alone beyond the series.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DATA_PACKET_512000
    {

        /// <summary>
        /// Marshal.StructureToPtr writes this struct into caller-provided unmanaged memory, so that
        /// block must hold at least 512000 bytes.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 512000, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
        public byte[] ucDataSetData;
        /// <summary>
        /// Hands back the struct's own array reference, so the caller and the struct share one
        /// buffer.
        /// </summary>
        public byte[] Data()
        {
            return this.ucDataSetData;
        }
    }
}
