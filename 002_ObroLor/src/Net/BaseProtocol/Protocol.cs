/*
 * Defines the numeric codes and fixed-layout packet structs that the network layer exchanges with
 * native code. The PACKET_SIZE and PROCESS_TYPE enums supply integer codes, and the structs use
 * sequential layout with Pack = 1 and ANSI characters. Because of Pack = 1, every field sits
 * directly after the previous one with no padding, so field order alone fixes the byte image. Each
 * text or nested field is a one-element array marked ByValArray, SizeConst = 1, which places that
 * element inline in the struct instead of behind a pointer. USER_PACKET nests PROCESS_PACKET this
 * way, so a change to PROCESS_PACKET also changes the layout of USER_PACKET.
 */
using System;
using System.Runtime.InteropServices;

using ObroLor.Net.Comm;

namespace ObroLor.Net.BaseProtocol
{
    /// <summary>
    /// Each code n stands for a block of (n + 1) * 1024 bytes. For example, SIZE_4096 = 3 gives (3
    /// + 1) * 1024 = 4096. The values run without gaps from 0 to 249, so a code can be turned into
    /// a byte count by arithmetic rather than a lookup. Any member added here must keep that
    /// formula, or such arithmetic gives the wrong size.
    /// </summary>
    public enum PACKET_SIZE : int
    {
        /// <summary>
        /// This is the only negative value, so it can never be taken for a real size by the (n + 1)
        /// * 1024 formula.
        /// </summary>
        NONE = -1,
        SIZE_1024 = 0,
        SIZE_2048 = 1,
        SIZE_3072 = 2,
        SIZE_4096 = 3,
        SIZE_5120 = 4,
        SIZE_6144 = 5,
        SIZE_7168 = 6,
        SIZE_8192 = 7,
        SIZE_9216 = 8,
        SIZE_10240 = 9,
        SIZE_11264 = 10,
        SIZE_12288 = 11,
        SIZE_13312 = 12,
        SIZE_14336 = 13,
        SIZE_15360 = 14,
        SIZE_16384 = 15,
        SIZE_17408 = 16,
        SIZE_18432 = 17,
        SIZE_19456 = 18,
        SIZE_20480 = 19,
        SIZE_21504 = 20,
        SIZE_22528 = 21,
        SIZE_23552 = 22,
        SIZE_24576 = 23,
        SIZE_25600 = 24,
        SIZE_26624 = 25,
        SIZE_27648 = 26,
        SIZE_28672 = 27,
        SIZE_29696 = 28,
        SIZE_30720 = 29,
        SIZE_31744 = 30,
        SIZE_32768 = 31,
        SIZE_33792 = 32,
        SIZE_34816 = 33,
        SIZE_35840 = 34,
        SIZE_36864 = 35,
        SIZE_37888 = 36,
        SIZE_38912 = 37,
        SIZE_39936 = 38,
        SIZE_40960 = 39,
        SIZE_41984 = 40,
        SIZE_43008 = 41,
        SIZE_44032 = 42,
        SIZE_45056 = 43,
        SIZE_46080 = 44,
        SIZE_47104 = 45,
        SIZE_48128 = 46,
        SIZE_49152 = 47,
        SIZE_50176 = 48,
        SIZE_51200 = 49,
        SIZE_52224 = 50,
        SIZE_53248 = 51,
        SIZE_54272 = 52,
        SIZE_55296 = 53,
        SIZE_56320 = 54,
        SIZE_57344 = 55,
        SIZE_58368 = 56,
        SIZE_59392 = 57,
        SIZE_60416 = 58,
        SIZE_61440 = 59,
        SIZE_62464 = 60,
        SIZE_63488 = 61,
        SIZE_64512 = 62,
        SIZE_65536 = 63,
        SIZE_66560 = 64,
        SIZE_67584 = 65,
        SIZE_68608 = 66,
        SIZE_69632 = 67,
        SIZE_70656 = 68,
        SIZE_71680 = 69,
        SIZE_72704 = 70,
        SIZE_73728 = 71,
        SIZE_74752 = 72,
        SIZE_75776 = 73,
        SIZE_76800 = 74,
        SIZE_77824 = 75,
        SIZE_78848 = 76,
        SIZE_79872 = 77,
        SIZE_80896 = 78,
        SIZE_81920 = 79,
        SIZE_82944 = 80,
        SIZE_83968 = 81,
        SIZE_84992 = 82,
        SIZE_86016 = 83,
        SIZE_87040 = 84,
        SIZE_88064 = 85,
        SIZE_89088 = 86,
        SIZE_90112 = 87,
        SIZE_91136 = 88,
        SIZE_92160 = 89,
        SIZE_93184 = 90,
        SIZE_94208 = 91,
        SIZE_95232 = 92,
        SIZE_96256 = 93,
        SIZE_97280 = 94,
        SIZE_98304 = 95,
        SIZE_99328 = 96,
        SIZE_100352 = 97,
        SIZE_101376 = 98,
        SIZE_102400 = 99,
        SIZE_103424 = 100,
        SIZE_104448 = 101,
        SIZE_105472 = 102,
        SIZE_106496 = 103,
        SIZE_107520 = 104,
        SIZE_108544 = 105,
        SIZE_109568 = 106,
        SIZE_110592 = 107,
        SIZE_111616 = 108,
        SIZE_112640 = 109,
        SIZE_113664 = 110,
        SIZE_114688 = 111,
        SIZE_115712 = 112,
        SIZE_116736 = 113,
        SIZE_117760 = 114,
        SIZE_118784 = 115,
        SIZE_119808 = 116,
        SIZE_120832 = 117,
        SIZE_121856 = 118,
        SIZE_122880 = 119,
        SIZE_123904 = 120,
        SIZE_124928 = 121,
        SIZE_125952 = 122,
        SIZE_126976 = 123,
        SIZE_128000 = 124,
        SIZE_129024 = 125,
        SIZE_130048 = 126,
        SIZE_131072 = 127,
        SIZE_132096 = 128,
        SIZE_133120 = 129,
        SIZE_134144 = 130,
        SIZE_135168 = 131,
        SIZE_136192 = 132,
        SIZE_137216 = 133,
        SIZE_138240 = 134,
        SIZE_139264 = 135,
        SIZE_140288 = 136,
        SIZE_141312 = 137,
        SIZE_142336 = 138,
        SIZE_143360 = 139,
        SIZE_144384 = 140,
        SIZE_145408 = 141,
        SIZE_146432 = 142,
        SIZE_147456 = 143,
        SIZE_148480 = 144,
        SIZE_149504 = 145,
        SIZE_150528 = 146,
        SIZE_151552 = 147,
        SIZE_152576 = 148,
        SIZE_153600 = 149,
        SIZE_154624 = 150,
        SIZE_155648 = 151,
        SIZE_156672 = 152,
        SIZE_157696 = 153,
        SIZE_158720 = 154,
        SIZE_159744 = 155,
        SIZE_160768 = 156,
        SIZE_161792 = 157,
        SIZE_162816 = 158,
        SIZE_163840 = 159,
        SIZE_164864 = 160,
        SIZE_165888 = 161,
        SIZE_166912 = 162,
        SIZE_167936 = 163,
        SIZE_168960 = 164,
        SIZE_169984 = 165,
        SIZE_171008 = 166,
        SIZE_172032 = 167,
        SIZE_173056 = 168,
        SIZE_174080 = 169,
        SIZE_175104 = 170,
        SIZE_176128 = 171,
        SIZE_177152 = 172,
        SIZE_178176 = 173,
        SIZE_179200 = 174,
        SIZE_180224 = 175,
        SIZE_181248 = 176,
        SIZE_182272 = 177,
        SIZE_183296 = 178,
        SIZE_184320 = 179,
        SIZE_185344 = 180,
        SIZE_186368 = 181,
        SIZE_187392 = 182,
        SIZE_188416 = 183,
        SIZE_189440 = 184,
        SIZE_190464 = 185,
        SIZE_191488 = 186,
        SIZE_192512 = 187,
        SIZE_193536 = 188,
        SIZE_194560 = 189,
        SIZE_195584 = 190,
        SIZE_196608 = 191,
        SIZE_197632 = 192,
        SIZE_198656 = 193,
        SIZE_199680 = 194,
        SIZE_200704 = 195,
        SIZE_201728 = 196,
        SIZE_202752 = 197,
        SIZE_203776 = 198,
        SIZE_204800 = 199,
        SIZE_205824 = 200,
        SIZE_206848 = 201,
        SIZE_207872 = 202,
        SIZE_208896 = 203,
        SIZE_209920 = 204,
        SIZE_210944 = 205,
        SIZE_211968 = 206,
        SIZE_212992 = 207,
        SIZE_214016 = 208,
        SIZE_215040 = 209,
        SIZE_216064 = 210,
        SIZE_217088 = 211,
        SIZE_218112 = 212,
        SIZE_219136 = 213,
        SIZE_220160 = 214,
        SIZE_221184 = 215,
        SIZE_222208 = 216,
        SIZE_223232 = 217,
        SIZE_224256 = 218,
        SIZE_225280 = 219,
        SIZE_226304 = 220,
        SIZE_227328 = 221,
        SIZE_228352 = 222,
        SIZE_229376 = 223,
        SIZE_230400 = 224,
        SIZE_231424 = 225,
        SIZE_232448 = 226,
        SIZE_233472 = 227,
        SIZE_234496 = 228,
        SIZE_235520 = 229,
        SIZE_236544 = 230,
        SIZE_237568 = 231,
        SIZE_238592 = 232,
        SIZE_239616 = 233,
        SIZE_240640 = 234,
        SIZE_241664 = 235,
        SIZE_242688 = 236,
        SIZE_243712 = 237,
        SIZE_244736 = 238,
        SIZE_245760 = 239,
        SIZE_246784 = 240,
        SIZE_247808 = 241,
        SIZE_248832 = 242,
        SIZE_249856 = 243,
        SIZE_250880 = 244,
        SIZE_251904 = 245,
        SIZE_252928 = 246,
        SIZE_253952 = 247,
        SIZE_254976 = 248,
        /// <summary>
        /// This is the largest size, 256000 bytes, which is (249 + 1) * 1024.
        /// </summary>
        SIZE_256000 = 249
    };

    #region Process Type Constants
    /// <summary>
    /// Only NONE has an explicit value. The other members count up implicitly from 0: SYSTEM 0, PLC
    /// 1, PC 2, DEVICE 3, UIM 4, UIM_SERVER 5, PC_PORT_SERVER 6. Inserting or reordering a member
    /// therefore renumbers every member after it and changes the integers already stored or sent.
    /// </summary>
    [Serializable]
    public enum PROCESS_TYPE
    {
        /// <summary>
        /// This -1 only fixes NONE itself. SYSTEM still starts at 0 because it follows the implicit
        /// numbering.
        /// </summary>
        NONE = -1,
        SYSTEM,
        PLC,
        PC,
        DEVICE,
        UIM,
        UIM_SERVER,
        PC_PORT_SERVER
    };
    #endregion

    #region Process Information Packet
    /// <summary>
    /// The fields are laid out back to back in declaration order. Structure marshaling expects each
    /// array field to hold exactly one element, matching its SizeConst.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    [Serializable]
    public struct PROCESS_PACKET
    {
        /// <summary>
        /// The station ID is marshaled as an unsigned 4-byte integer at the very start of the
        /// struct.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 nStationID; //돌아오는 Station ID
        /// <summary>
        /// The single STRING_16 element is embedded inline at this position and does not go through
        /// a separate buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_16[] objProdNo_C;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_8[] objTestType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_16[] objTestCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_4[] objTestListFileVersion;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_4[] objProductionCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_64[] objProductID;
    };
    #endregion

    #region Packet for real-time updating of system or process time in Hosts.
    /// <summary>
    /// The message element comes first and the time element follows it, with no gap between them
    /// because of Pack = 1.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    [Serializable]
    public struct TIME_PACKET
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_32[] objMsg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public SYSTEMTIME[] objTime;
    };
    #endregion

    #region Packet includes true or false information of host/user table.(DBLibrary.h)
    /// <summary>
    /// The two flags are followed by three STRING_64 fields and one STRING_512 field, in that
    /// order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    [Serializable]
    public struct SYSTEM_HOST_PACKET
    {
        /// <summary>
        /// UnmanagedType.Bool marshals this field as a 4-byte Win32 BOOL, not a single byte. Both
        /// flags together therefore take 8 bytes ahead of the strings.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool bUseUIM;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bUseSimpleLookupOption;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_64[] objHostID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_64[] objSection;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_64[] objTestCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_512[] objMessage;
    };
    #endregion

    #region Packet to be used to execute query.(DBLibrary.h)
    /// <summary>
    /// The query text comes first, followed by three parameters whose embedded types grow from
    /// STRING_64 to STRING_128 to STRING_256.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    [Serializable]
    public struct QUERY_PACKET
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public QUERY_STRING[] objQueryText;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_64[] objVarParam1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_128[] objVarParam2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_256[] objVarParam3;
    };
    #endregion

    #region Packet to be used for common user query.(UIManager.h)
    /// <summary>
    /// This struct holds a whole PROCESS_PACKET inline as its first field, so the rest of its
    /// fields start only after the full PROCESS_PACKET image.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    [Serializable]
    public struct USER_PACKET
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public PROCESS_PACKET[] objProcessInfo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_16[] objTableCommand;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_64[] objTableName;
        /// <summary>
        /// This field is an unsigned 4-byte integer placed between the table name and the names
        /// field.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uiSubLength;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_512[] objNames;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_512[] objDatas;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_16[] objCommandResult;
    };
    #endregion
}
