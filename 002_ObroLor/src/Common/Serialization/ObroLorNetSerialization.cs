/*
 * Maps a payload byte count onto one struct in a fixed ladder of packet structs, and converts
 * between objects and bytes in two ways: by copying a struct's marshaled layout, or by
 * BinaryFormatter with a binder that limits which types can be rebuilt. SelectPacket turns a size
 * into a ladder index through GetPacketPos and builds the struct for that index through
 * CreatePacketObject. SelectPacketSize builds a struct from a PACKET_SIZE value and adds the
 * marshaled size of HEADER_PACKET to get a frame length. RawSerialize and RawDeSerialize pass
 * struct layouts through a temporary unmanaged buffer that each call frees before it returns. The
 * class keeps no mutable state, since every call creates its own formatter, stream or buffer.
 */
using ObroLor.Common.Archive;
using ObroLor.Net;
using ObroLor.Net.BaseProtocol;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;



namespace ObroLor.Common.Serialization
{
    public static class ObroLorNetSerialization
    {

        /// <summary>
        /// 1024 * 1000 / 4 is 256000, the top of the stepped range: sizes up to this value are
        /// rounded up to a multiple of 1024 and mapped to indexes 0 through 249.
        /// </summary>
        private const int MAX_STEP_PACKET_SIZE = 1024 * 1000 / 4;
        /// <summary>
        /// 1024 * 1000 / 2 is 512000: sizes above 256000 and up to this value all share the largest
        /// struct at index 250, and any larger size gets no struct.
        /// </summary>
        public const int MAX_PACKET_SIZE = 1024 * 1000 / 2;
        /// <summary>
        /// Indexes run from 0 to 250, and PACKET_NUM - 1 (250) is the index GetPacketPos gives for
        /// the upper range, so this count has to stay in step with the last case in
        /// CreatePacketObject.
        /// </summary>
        public const int PACKET_NUM = 251;

        // return Packet
        public static object SelectPacket(uint uiDataSize)
        {
            // Returns null when the size is 0 or above 512000, because GetPacketPos then gives -1
            // and the default case of CreatePacketObject yields null, so callers must check the
            // result. Example: 3000 bytes gives 3000 / 1024 = 2 with remainder 952, so index 2 and
            // a DATA_PACKET_3072.
            return CreatePacketObject(GetPacketPos(uiDataSize));
        }

        /// <summary>
        /// The enum's numeric value is used directly as the switch index, so each PACKET_SIZE
        /// member must carry the index of the struct it names. A value outside 0 to 250 gives no
        /// body, and the result is then the header size alone.
        /// </summary>
        public static int SelectPacketSize(PACKET_SIZE SET_SIZE)
        {
            object retObj = null;
            int retSize = 0;

            retObj = CreatePacketObject((int)SET_SIZE);

            // Marshal.SizeOf measures the unmanaged layout, which can differ from the managed size
            // of the type, and it is the layout that RawSerialize writes out.
            int iHeaderSize = Marshal.SizeOf(typeof(HEADER_PACKET));
            int iBodySize = 0;
            // retObj is null only when the switch found no case. Skipping SizeOf then keeps the
            // header-only result from throwing.
            if (retObj != null)
                iBodySize = Marshal.SizeOf(retObj);

            // The header is counted once and placed in front of the body, so the total is the
            // length of one full frame of this packet kind.
            retSize = iHeaderSize + iBodySize;

            return retSize;
        }

        /// <summary>
        /// Rounds the size up to the next multiple of 1024 and returns that multiple divided by
        /// 1024, minus one, which matches the CreatePacketObject case whose name carries that
        /// multiple. Traces: 1024 gives 1 with remainder 0, so 0; 1025 gives 1 with remainder 1, so
        /// 1; 256000 gives 250 with remainder 0, so 249; 300000 gives 250; 600000 gives -1.
        /// </summary>
        private static int GetPacketPos(uint uiDataSize)
        {
            // -1 survives only when the size is above MAX_PACKET_SIZE, and CreatePacketObject
            // turns it into null.
            int iSelect = -1;

            if (uiDataSize > MAX_STEP_PACKET_SIZE)
            {
                // Every size from 256001 to 512000 falls on the single index 250 instead of
                // continuing the 1024-byte steps.
                if (uiDataSize <= MAX_PACKET_SIZE)
                    iSelect = PACKET_NUM - 1;
            }
            else
            {
                // The int cast cannot overflow here because this branch only sees values up to
                // 256000. The quotient counts whole 1024-byte blocks.
                iSelect = (int)uiDataSize / 1024;
                // With a remainder, the rounded-up multiple is (quotient + 1) * 1024, whose index
                // is the quotient itself. Without one, the size is exactly quotient * 1024, so the
                // index is one lower.
                int iRemain = (int)uiDataSize % 1024;
                if (iSelect==0)
                { 
                    iSelect = 0;
                }
                // An empty payload gives quotient 0 and remainder 0, which decrements to -1, so a
                // zero size maps to no struct at all.
                if (iRemain == 0)
                 iSelect--;
            }
            return iSelect;
        }

        /// <summary>
        /// Cases 0 to 249 each build the struct whose name carries (index + 1) * 1024, for example
        /// case 62 builds DATA_PACKET_64512 because 63 * 1024 = 64512. The returned object goes
        /// straight to Marshal.SizeOf or StructureToPtr in callers.
        /// </summary>
        private static object CreatePacketObject(int iSelectPos)
        {
            object retObj = null;

            switch (iSelectPos)
            {
                case 0: retObj = new DATA_PACKET_1024(); break;
                case 1: retObj = new DATA_PACKET_2048(); break;
                case 2: retObj = new DATA_PACKET_3072(); break;
                case 3: retObj = new DATA_PACKET_4096(); break;
                case 4: retObj = new DATA_PACKET_5120(); break;
                case 5: retObj = new DATA_PACKET_6144(); break;
                case 6: retObj = new DATA_PACKET_7168(); break;
                case 7: retObj = new DATA_PACKET_8192(); break;
                case 8: retObj = new DATA_PACKET_9216(); break;
                case 9: retObj = new DATA_PACKET_10240(); break;

                case 10: retObj = new DATA_PACKET_11264(); break;
                case 11: retObj = new DATA_PACKET_12288(); break;
                case 12: retObj = new DATA_PACKET_13312(); break;
                case 13: retObj = new DATA_PACKET_14336(); break;
                case 14: retObj = new DATA_PACKET_15360(); break;
                case 15: retObj = new DATA_PACKET_16384(); break;
                case 16: retObj = new DATA_PACKET_17408(); break;
                case 17: retObj = new DATA_PACKET_18432(); break;
                case 18: retObj = new DATA_PACKET_19456(); break;
                case 19: retObj = new DATA_PACKET_20480(); break;

                case 20: retObj = new DATA_PACKET_21504(); break;
                case 21: retObj = new DATA_PACKET_22528(); break;
                case 22: retObj = new DATA_PACKET_23552(); break;
                case 23: retObj = new DATA_PACKET_24576(); break;
                case 24: retObj = new DATA_PACKET_25600(); break;
                case 25: retObj = new DATA_PACKET_26624(); break;
                case 26: retObj = new DATA_PACKET_27648(); break;
                case 27: retObj = new DATA_PACKET_28672(); break;
                case 28: retObj = new DATA_PACKET_29696(); break;
                case 29: retObj = new DATA_PACKET_30720(); break;

                case 30: retObj = new DATA_PACKET_31744(); break;
                case 31: retObj = new DATA_PACKET_32768(); break;
                case 32: retObj = new DATA_PACKET_33792(); break;
                case 33: retObj = new DATA_PACKET_34816(); break;
                case 34: retObj = new DATA_PACKET_35840(); break;
                case 35: retObj = new DATA_PACKET_36864(); break;
                case 36: retObj = new DATA_PACKET_37888(); break;
                case 37: retObj = new DATA_PACKET_38912(); break;
                case 38: retObj = new DATA_PACKET_39936(); break;
                case 39: retObj = new DATA_PACKET_40960(); break;

                case 40: retObj = new DATA_PACKET_41984(); break;
                case 41: retObj = new DATA_PACKET_43008(); break;
                case 42: retObj = new DATA_PACKET_44032(); break;
                case 43: retObj = new DATA_PACKET_45056(); break;
                case 44: retObj = new DATA_PACKET_46080(); break;
                case 45: retObj = new DATA_PACKET_47104(); break;
                case 46: retObj = new DATA_PACKET_48128(); break;
                case 47: retObj = new DATA_PACKET_49152(); break;
                case 48: retObj = new DATA_PACKET_50176(); break;
                case 49: retObj = new DATA_PACKET_51200(); break;

                case 50: retObj = new DATA_PACKET_52224(); break;
                case 51: retObj = new DATA_PACKET_53248(); break;
                case 52: retObj = new DATA_PACKET_54272(); break;
                case 53: retObj = new DATA_PACKET_55296(); break;
                case 54: retObj = new DATA_PACKET_56320(); break;
                case 55: retObj = new DATA_PACKET_57344(); break;
                case 56: retObj = new DATA_PACKET_58368(); break;
                case 57: retObj = new DATA_PACKET_59392(); break;
                case 58: retObj = new DATA_PACKET_60416(); break;
                case 59: retObj = new DATA_PACKET_61440(); break;

                case 60: retObj = new DATA_PACKET_62464(); break;
                case 61: retObj = new DATA_PACKET_63488(); break;
                case 62: retObj = new DATA_PACKET_64512(); break;
                case 63: retObj = new DATA_PACKET_65536(); break;

                case 64: retObj = new DATA_PACKET_66560(); break;
                case 65: retObj = new DATA_PACKET_67584(); break;
                case 66: retObj = new DATA_PACKET_68608(); break;
                case 67: retObj = new DATA_PACKET_69632(); break;
                case 68: retObj = new DATA_PACKET_70656(); break;
                case 69: retObj = new DATA_PACKET_71680(); break;
                case 70: retObj = new DATA_PACKET_72704(); break;
                case 71: retObj = new DATA_PACKET_73728(); break;
                case 72: retObj = new DATA_PACKET_74752(); break;
                case 73: retObj = new DATA_PACKET_75776(); break;

                case 74: retObj = new DATA_PACKET_76800(); break;
                case 75: retObj = new DATA_PACKET_77824(); break;
                case 76: retObj = new DATA_PACKET_78848(); break;
                case 77: retObj = new DATA_PACKET_79872(); break;
                case 78: retObj = new DATA_PACKET_80896(); break;
                case 79: retObj = new DATA_PACKET_81920(); break;
                case 80: retObj = new DATA_PACKET_82944(); break;
                case 81: retObj = new DATA_PACKET_83968(); break;
                case 82: retObj = new DATA_PACKET_84992(); break;
                case 83: retObj = new DATA_PACKET_86016(); break;

                case 84: retObj = new DATA_PACKET_87040(); break;
                case 85: retObj = new DATA_PACKET_88064(); break;
                case 86: retObj = new DATA_PACKET_89088(); break;
                case 87: retObj = new DATA_PACKET_90112(); break;
                case 88: retObj = new DATA_PACKET_91136(); break;
                case 89: retObj = new DATA_PACKET_92160(); break;
                case 90: retObj = new DATA_PACKET_93184(); break;
                case 91: retObj = new DATA_PACKET_94208(); break;
                case 92: retObj = new DATA_PACKET_95232(); break;
                case 93: retObj = new DATA_PACKET_96256(); break;

                case 94: retObj = new DATA_PACKET_97280(); break;
                case 95: retObj = new DATA_PACKET_98304(); break;
                case 96: retObj = new DATA_PACKET_99328(); break;
                case 97: retObj = new DATA_PACKET_100352(); break;
                case 98: retObj = new DATA_PACKET_101376(); break;
                case 99: retObj = new DATA_PACKET_102400(); break;
                case 100: retObj = new DATA_PACKET_103424(); break;
                case 101: retObj = new DATA_PACKET_104448(); break;
                case 102: retObj = new DATA_PACKET_105472(); break;
                case 103: retObj = new DATA_PACKET_106496(); break;

                case 104: retObj = new DATA_PACKET_107520(); break;
                case 105: retObj = new DATA_PACKET_108544(); break;
                case 106: retObj = new DATA_PACKET_109568(); break;
                case 107: retObj = new DATA_PACKET_110592(); break;
                case 108: retObj = new DATA_PACKET_111616(); break;
                case 109: retObj = new DATA_PACKET_112640(); break;
                case 110: retObj = new DATA_PACKET_113664(); break;
                case 111: retObj = new DATA_PACKET_114688(); break;
                case 112: retObj = new DATA_PACKET_115712(); break;
                case 113: retObj = new DATA_PACKET_116736(); break;

                case 114: retObj = new DATA_PACKET_117760(); break;
                case 115: retObj = new DATA_PACKET_118784(); break;
                case 116: retObj = new DATA_PACKET_119808(); break;
                case 117: retObj = new DATA_PACKET_120832(); break;
                case 118: retObj = new DATA_PACKET_121856(); break;
                case 119: retObj = new DATA_PACKET_122880(); break;
                case 120: retObj = new DATA_PACKET_123904(); break;
                case 121: retObj = new DATA_PACKET_124928(); break;
                case 122: retObj = new DATA_PACKET_125952(); break;
                case 123: retObj = new DATA_PACKET_126976(); break;

                case 124: retObj = new DATA_PACKET_128000(); break;
                case 125: retObj = new DATA_PACKET_129024(); break;
                case 126: retObj = new DATA_PACKET_130048(); break;
                case 127: retObj = new DATA_PACKET_131072(); break;
                case 128: retObj = new DATA_PACKET_132096(); break;
                case 129: retObj = new DATA_PACKET_133120(); break;
                case 130: retObj = new DATA_PACKET_134144(); break;
                case 131: retObj = new DATA_PACKET_135168(); break;
                case 132: retObj = new DATA_PACKET_136192(); break;
                case 133: retObj = new DATA_PACKET_137216(); break;

                case 134: retObj = new DATA_PACKET_138240(); break;
                case 135: retObj = new DATA_PACKET_139264(); break;
                case 136: retObj = new DATA_PACKET_140288(); break;
                case 137: retObj = new DATA_PACKET_141312(); break;
                case 138: retObj = new DATA_PACKET_142336(); break;
                case 139: retObj = new DATA_PACKET_143360(); break;
                case 140: retObj = new DATA_PACKET_144384(); break;
                case 141: retObj = new DATA_PACKET_145408(); break;
                case 142: retObj = new DATA_PACKET_146432(); break;
                case 143: retObj = new DATA_PACKET_147456(); break;

                case 144: retObj = new DATA_PACKET_148480(); break;
                case 145: retObj = new DATA_PACKET_149504(); break;
                case 146: retObj = new DATA_PACKET_150528(); break;
                case 147: retObj = new DATA_PACKET_151552(); break;
                case 148: retObj = new DATA_PACKET_152576(); break;
                case 149: retObj = new DATA_PACKET_153600(); break;
                case 150: retObj = new DATA_PACKET_154624(); break;
                case 151: retObj = new DATA_PACKET_155648(); break;
                case 152: retObj = new DATA_PACKET_156672(); break;
                case 153: retObj = new DATA_PACKET_157696(); break;

                case 154: retObj = new DATA_PACKET_158720(); break;
                case 155: retObj = new DATA_PACKET_159744(); break;
                case 156: retObj = new DATA_PACKET_160768(); break;
                case 157: retObj = new DATA_PACKET_161792(); break;
                case 158: retObj = new DATA_PACKET_162816(); break;
                case 159: retObj = new DATA_PACKET_163840(); break;
                case 160: retObj = new DATA_PACKET_164864(); break;
                case 161: retObj = new DATA_PACKET_165888(); break;
                case 162: retObj = new DATA_PACKET_166912(); break;
                case 163: retObj = new DATA_PACKET_167936(); break;

                case 164: retObj = new DATA_PACKET_168960(); break;
                case 165: retObj = new DATA_PACKET_169984(); break;
                case 166: retObj = new DATA_PACKET_171008(); break;
                case 167: retObj = new DATA_PACKET_172032(); break;
                case 168: retObj = new DATA_PACKET_173056(); break;
                case 169: retObj = new DATA_PACKET_174080(); break;
                case 170: retObj = new DATA_PACKET_175104(); break;
                case 171: retObj = new DATA_PACKET_176128(); break;
                case 172: retObj = new DATA_PACKET_177152(); break;
                case 173: retObj = new DATA_PACKET_178176(); break;

                case 174: retObj = new DATA_PACKET_179200(); break;
                case 175: retObj = new DATA_PACKET_180224(); break;
                case 176: retObj = new DATA_PACKET_181248(); break;
                case 177: retObj = new DATA_PACKET_182272(); break;
                case 178: retObj = new DATA_PACKET_183296(); break;
                case 179: retObj = new DATA_PACKET_184320(); break;
                case 180: retObj = new DATA_PACKET_185344(); break;
                case 181: retObj = new DATA_PACKET_186368(); break;
                case 182: retObj = new DATA_PACKET_187392(); break;
                case 183: retObj = new DATA_PACKET_188416(); break;

                case 184: retObj = new DATA_PACKET_189440(); break;
                case 185: retObj = new DATA_PACKET_190464(); break;
                case 186: retObj = new DATA_PACKET_191488(); break;
                case 187: retObj = new DATA_PACKET_192512(); break;
                case 188: retObj = new DATA_PACKET_193536(); break;
                case 189: retObj = new DATA_PACKET_194560(); break;
                case 190: retObj = new DATA_PACKET_195584(); break;
                case 191: retObj = new DATA_PACKET_196608(); break;
                case 192: retObj = new DATA_PACKET_197632(); break;
                case 193: retObj = new DATA_PACKET_198656(); break;

                case 194: retObj = new DATA_PACKET_199680(); break;
                case 195: retObj = new DATA_PACKET_200704(); break;
                case 196: retObj = new DATA_PACKET_201728(); break;
                case 197: retObj = new DATA_PACKET_202752(); break;
                case 198: retObj = new DATA_PACKET_203776(); break;
                case 199: retObj = new DATA_PACKET_204800(); break;
                case 200: retObj = new DATA_PACKET_205824(); break;
                case 201: retObj = new DATA_PACKET_206848(); break;
                case 202: retObj = new DATA_PACKET_207872(); break;
                case 203: retObj = new DATA_PACKET_208896(); break;

                case 204: retObj = new DATA_PACKET_209920(); break;
                case 205: retObj = new DATA_PACKET_210944(); break;
                case 206: retObj = new DATA_PACKET_211968(); break;
                case 207: retObj = new DATA_PACKET_212992(); break;
                case 208: retObj = new DATA_PACKET_214016(); break;
                case 209: retObj = new DATA_PACKET_215040(); break;
                case 210: retObj = new DATA_PACKET_216064(); break;
                case 211: retObj = new DATA_PACKET_217088(); break;
                case 212: retObj = new DATA_PACKET_218112(); break;
                case 213: retObj = new DATA_PACKET_219136(); break;

                case 214: retObj = new DATA_PACKET_220160(); break;
                case 215: retObj = new DATA_PACKET_221184(); break;
                case 216: retObj = new DATA_PACKET_222208(); break;
                case 217: retObj = new DATA_PACKET_223232(); break;
                case 218: retObj = new DATA_PACKET_224256(); break;
                case 219: retObj = new DATA_PACKET_225280(); break;
                case 220: retObj = new DATA_PACKET_226304(); break;
                case 221: retObj = new DATA_PACKET_227328(); break;
                case 222: retObj = new DATA_PACKET_228352(); break;
                case 223: retObj = new DATA_PACKET_229376(); break;

                case 224: retObj = new DATA_PACKET_230400(); break;
                case 225: retObj = new DATA_PACKET_231424(); break;
                case 226: retObj = new DATA_PACKET_232448(); break;
                case 227: retObj = new DATA_PACKET_233472(); break;
                case 228: retObj = new DATA_PACKET_234496(); break;
                case 229: retObj = new DATA_PACKET_235520(); break;
                case 230: retObj = new DATA_PACKET_236544(); break;
                case 231: retObj = new DATA_PACKET_237568(); break;
                case 232: retObj = new DATA_PACKET_238592(); break;
                case 233: retObj = new DATA_PACKET_239616(); break;

                case 234: retObj = new DATA_PACKET_240640(); break;
                case 235: retObj = new DATA_PACKET_241664(); break;
                case 236: retObj = new DATA_PACKET_242688(); break;
                case 237: retObj = new DATA_PACKET_243712(); break;
                case 238: retObj = new DATA_PACKET_244736(); break;
                case 239: retObj = new DATA_PACKET_245760(); break;
                case 240: retObj = new DATA_PACKET_246784(); break;
                case 241: retObj = new DATA_PACKET_247808(); break;
                case 242: retObj = new DATA_PACKET_248832(); break;
                case 243: retObj = new DATA_PACKET_249856(); break;

                case 244: retObj = new DATA_PACKET_250880(); break;
                case 245: retObj = new DATA_PACKET_251904(); break;
                case 246: retObj = new DATA_PACKET_252928(); break;
                case 247: retObj = new DATA_PACKET_253952(); break;
                case 248: retObj = new DATA_PACKET_254976(); break;
                case 249: retObj = new DATA_PACKET_256000(); break;
                // Case 250 is the only case that breaks the (index + 1) * 1024 pattern. It is the
                // index GetPacketPos gives for every size above 256000, so this one struct serves
                // that whole range.
                case 250: retObj = new DATA_PACKET_512000(); break;

                // Reached for -1 from GetPacketPos and for any enum value outside 0 to 250.
                default:
                    retObj = null;
                    break;
            }

            return retObj;
        }

        /// <summary>
        /// Copies the marshaled layout of a structure into a new managed array of exactly
        /// irsStructSize bytes. irsStructSize must be at least the marshaled size of the object,
        /// because StructureToPtr writes the full layout into the block. Any larger size leaves the
        /// tail of the array holding whatever the unmanaged block contained, since AllocHGlobal
        /// does not zero memory.
        /// </summary>
        public static byte[] RawSerialize(object ShmStruct, int irsStructSize)
        {
            IntPtr ptr = Marshal.AllocHGlobal(irsStructSize);
            // false is passed because the block is newly allocated and holds no earlier structure
            // whose owned memory would need releasing first.
            Marshal.StructureToPtr(ShmStruct, ptr, false);

            byte[] rawdata = new byte[irsStructSize];
            // The copy into the managed array comes before the free, so the returned array does
            // not depend on the unmanaged block afterwards.
            Marshal.Copy(ptr, rawdata, 0, irsStructSize);

            Marshal.FreeHGlobal(ptr);

            return rawdata;
        }

        /// <summary>
        /// Rebuilds an instance of typeData from the leading bytes of RawData. With iOption 0 it
        /// reads Marshal.SizeOf(typeData) bytes, and any other value sets the byte count directly.
        /// Trailing bytes past that count are ignored, so a header type can be read from the front
        /// of a whole frame. A null RawData throws NullReferenceException when Length is read.
        /// </summary>
        public static object RawDeSerialize(byte[] RawData, Type typeData, int iOption=0)
        {
            int ibuffsize = 0;
            if (iOption == 0)
                ibuffsize = Marshal.SizeOf(typeData);
            else
                ibuffsize = iOption;

            // An array that is too short gives null instead of an exception, so callers must test
            // the result before they cast it.
            if (ibuffsize > RawData.Length)
                return null;

            // PtrToStructure reads from a pointer, not from a managed array, so the bytes are
            // copied into unmanaged memory first.
            IntPtr buff = Marshal.AllocHGlobal(ibuffsize);
            Marshal.Copy(RawData, 0, buff, ibuffsize);
            object retobj = Marshal.PtrToStructure(buff, typeData);

            // The returned object is built before this free, so releasing the buffer does not
            // affect it.
            Marshal.FreeHGlobal(buff);

            return retobj;
        }

        /// <summary>
        /// A null object gives null instead of throwing. No binder is set when writing, so any
        /// serializable graph is written out, but the ByteArrayToObject methods below can read back
        /// only the types LibraryTypesBinder admits. A type not marked serializable makes Serialize
        /// throw SerializationException.
        /// </summary>
        public static byte[] ObjectToByteArray(Object obj)
        {
            if (obj == null)
                return null;
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, obj);
            // ToArray returns only the bytes written, not the stream's spare capacity.
            return ms.ToArray();
        }

        /// <summary>
        /// A null array gives null. Every type named in the stream is resolved through
        /// LibraryTypesBinder, so a payload that names any other type ends in a
        /// SerializationException and no object is returned.
        /// </summary>
        public static Object ByteArrayToObject(byte[] byteArr)
        {
            if (byteArr == null)
                return null;
            MemoryStream memStream = new MemoryStream();
            BinaryFormatter binForm = new BinaryFormatter();
            binForm.Binder = new LibraryTypesBinder();
            memStream.Write(byteArr, 0, byteArr.Length);
            // Write leaves the position at the end of the stream. Without rewinding, Deserialize
            // would start reading at the end, find no data and throw.
            memStream.Seek(0, SeekOrigin.Begin);
            return binForm.Deserialize(memStream);
        }

        /// <summary>
        /// A null array gives default(T), so for a value type T the caller gets that type's default
        /// value instead of an exception. Binding follows the same rules as the non-generic
        /// overload. The final cast throws InvalidCastException if the root object is not a T.
        /// </summary>
        public static T ByteArrayToObject<T>(byte[] byteArr)
        {
            if (byteArr == null)
                return default(T);
            MemoryStream memStream = new MemoryStream();
            BinaryFormatter binForm = new BinaryFormatter();
            binForm.Binder = new LibraryTypesBinder();
            memStream.Write(byteArr, 0, byteArr.Length);
            memStream.Seek(0, SeekOrigin.Begin);
            return (T)binForm.Deserialize(memStream);
        }

        /// <summary>
        /// Restricts deserialization to this library's own types, lists of admitted types, the
        /// column types an XTable holds, and the simple values the data set binder of XDataArchive
        /// admits. No System.Data type is admitted: neither caller's object holds one, and a data
        /// set builds its tables with a formatter of its own that this binder does not reach.
        /// </summary>
        private sealed class LibraryTypesBinder : SerializationBinder
        {
            /// <summary>
            /// The formatter calls this for each type named in the stream. Joining the type name
            /// and assembly name forms an assembly-qualified name for Type.GetType. Because
            /// throwOnError is false, a name that cannot be resolved gives null and reaches the
            /// same exception as a type that is not admitted, so both failures look alike to the
            /// caller.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type != null && IsAllowed(type))
                    return type;
                throw new SerializationException("Type not allowed: " + typeName);
            }

            /// <summary>
            /// Arrays and List&lt;T&gt; are judged by their element type, recursively, so int[][]
            /// or List&lt;List&lt;X&gt;&gt; comes down to the innermost type. Any other generic
            /// type, such as a dictionary, is judged as a whole type by the last rule.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    return IsAllowed(type.GetGenericArguments()[0]);
                // && binds tighter than ||. Any type from this class's own assembly is admitted
                // outright. Any other type must come from an assembly other than the one holding
                // DataSet and must also pass XDataArchive.DataSetOnlyBinder.IsAllowed, so a
                // System.Data type is refused here whatever that check would say.
                return type.Assembly == typeof(ObroLorNetSerialization).Assembly
                    || type.Assembly != typeof(System.Data.DataSet).Assembly && XDataArchive.DataSetOnlyBinder.IsAllowed(type);
            }
        }
    }
}
