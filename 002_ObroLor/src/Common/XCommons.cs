/*
 * Builds and parses framed binary packets: each frame is an 8-byte prefix with a big-endian
 * length, a marshaled HEADER_PACKET, a payload container struct chosen by
 * ObroLorNetSerialization.SelectPacket from the data length, and a 4-byte trailer. The sending
 * methods fill a header, copy compressed or raw bytes into the container's Data array, and pass
 * both serialized buffers to HeadTailMake. The receiving methods strip the 12 frame bytes and
 * deserialize the header. They then read the container and trim its Data to the header's
 * uiDataLength before decompressing or converting it. Exceptions inside the packet methods' try
 * blocks are logged through MessageOutput rather than thrown, and the caller gets a placeholder: a
 * default value, false, a one-byte array or a partial list. No state is shared between calls; the
 * class holds only constants.
 */
using ObroLor.Common.Archive;
using ObroLor.Common.Serialization;
using ObroLor.Net.BaseProtocol;
using ObroLor.Net.Platform.Common.Util.LogMessage;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace ObroLor.Common
{
    /// <summary>
    /// 통신에 사용되는 공통 기능 제공
    /// </summary>
    public static class XCommons
    {
        /// <summary>
        /// Total frame overhead around header and body: the 8-byte prefix plus the 4-byte trailer
        /// written by HeadTailMake. A received frame of iSize bytes therefore carries iSize - 12
        /// bytes of header and payload.
        /// </summary>
        public const int PAD_SIZE = 12;

        /// <summary>
        /// Bytes before the header in a frame: two marker bytes, four length bytes and two more
        /// marker bytes. Receivers start copying at this offset.
        /// </summary>
        private const int HEAD_SIZE = 8;
        /// <summary>
        /// Length of the four marker bytes HeadTailMake writes at the end of every frame; PAD_SIZE
        /// is HEAD_SIZE plus this value, 8 + 4 = 12.
        /// </summary>
        private const int TAIL_SIZE = 4;

        /// <summary>
        /// Binds to the C runtime memcmp with the cdecl convention; the byte arrays are passed as
        /// pointers and count is the number of bytes compared.
        /// </summary>
        [DllImport("msvcrt.dll", EntryPoint = "memcmp", CallingConvention = CallingConvention.Cdecl)]
        private static extern int memcmp(byte[] b1, byte[] b2, long count);
        /// <summary>
        /// 수신 Byte Array Parenet Bypte Array Data 와 비교
        /// </summary>
        public static bool ByteArrayCompare(byte[] ucArr1, byte[] ucArr2)
        {
            // Either array null, including both null, gives false, so two null references never
            // compare equal.
            if (ucArr1 == null || ucArr2 == null)
                return false;
            // Lengths must match before memcmp runs, because memcmp reads ucArr1.Length bytes from
            // both arrays and would read past the end of a shorter second array.
            if (ucArr1.Length != ucArr2.Length)
                return false;
            // memcmp returns 0 only when every byte matches; two empty arrays pass with a count of
            // 0 and compare equal.
            return memcmp(ucArr1, ucArr2, ucArr1.Length) == 0;
        }
        /// <summary>
        /// 입력한 데이터셋이 존재하는지 여부
        /// true : 해당 인덱스 데이터셋 Row 가 1개이상 존재
        /// false : 해당 인덱수 데이터셋 Row 가 없음.
        /// </summary>
        /// <param name="ds">검토할 데이터셋</param>
        public static bool isHasRow(this DataSet ds)
        {
            // Extension method: true when at least one table in the set has a row. A null set, a
            // set with no tables, or a set with only empty tables gives false; Any stops at the
            // first non-empty table.
            return ds != null ? ds.Tables.Cast<DataTable>().Any(table => table.Rows.Count != 0) : false;
        }

        /// <summary>
        /// 입력한 데이터셋이 존재하는지 여부
        /// true : 해당 인덱스 데이터셋 Row 가 1개이상 존재
        /// false : 해당 인덱수 데이터셋 Row 가 없음.
        /// </summary>
        /// <param name="dt">검토할 데이터테이블</param>
        public static bool isHasRow(DataTable dt)
        {
            // Unlike the DataSet overload this is not an extension method and must be called as
            // XCommons.isHasRow(table); null gives false.
            return dt != null ? dt.Rows.Count > 0 : false;
        }
        /// <summary>
        /// 수신한 Byte Stream 을 패킷 프로토콜 헤더 패킷을 기준으로 Unmarshaling 하고
        /// Application 계층을 직관적으로 재구성함
        /// </summary>
        /// <returns>디시리얼라이징 된 HEADER_PACKET 중 BASE_PROTOCOL 에 해당하는 커멘드만 추출하여 리턴함.</returns>
        public static BASE_PROTOCOL GetHeaderProtocol(int iSize, byte[] CompressMarshalByteStream)
        {
            // Allocated before the try, so an iSize below PAD_SIZE makes the length negative and
            // the resulting OverflowException reaches the caller instead of being logged.
            byte[] DataPacket = new byte[iSize - PAD_SIZE];
            // Returned unchanged if any step in the try fails, so callers get a
            // default-constructed BASE_PROTOCOL rather than an exception.
            BASE_PROTOCOL HeaderProtocol = new BASE_PROTOCOL();
            try
            {
                // Strips the frame: for iSize 1000 it copies 988 bytes starting at index 8,
                // leaving out the prefix at 0-7 and the trailer at 996-999.
                Array.Copy(CompressMarshalByteStream, HEAD_SIZE, DataPacket, 0, (iSize - PAD_SIZE));
                HEADER_PACKET HP = default(HEADER_PACKET);
                // Marshal.SizeOf measures the unmanaged layout of the boxed struct, which is the
                // number of header bytes at the front of the unframed data.
                int iHeaderPacketSize = Marshal.SizeOf(HP);
                byte[] bufHP = new byte[iHeaderPacketSize];
                // This header is read from a zeroed buffer and is replaced a few lines below by
                // the header read from the received bytes.
                HP = (HEADER_PACKET)ObroLorNetSerialization.RawDeSerialize(bufHP, HP.GetType(), 0);
                byte[] ucHeaderBytes = new byte[iHeaderPacketSize];
                // The header occupies the first iHeaderPacketSize bytes of the unframed data; a
                // frame too short to hold it makes Array.Copy throw, and the default BASE_PROTOCOL
                // is returned.
                Array.Copy(DataPacket, 0, ucHeaderBytes, 0, iHeaderPacketSize);
                HP = (HEADER_PACKET)ObroLorNetSerialization.RawDeSerialize(ucHeaderBytes, HP.GetType(), 0);
                // Only the three command fields are kept; lengths, response state and the other
                // header fields are discarded.
                HeaderProtocol = new BASE_PROTOCOL(HP.usCommand, HP.usSubCommand, HP.uiOptionCommand);
            }
            catch (Exception ex)
            {
                // Logs with a timestamp prefix at DEBUG level in yellow; the exception is not
                // rethrown.
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>")
                    + "General packet marshalling failed.[ObroLor.Common : ObroLorNetCommons.GetHeaderProtocol]\\r\\n"
                    + ex.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
            }
            finally
            {

            }
            return HeaderProtocol;
        }
        /// <summary>
        /// 수신한 Byte Stream 을 패킷 프로토콜 헤더 패킷을 기준으로 Unmarshaling 하고
        /// Application 계층을 직관적으로 재구성함
        /// </summary>
        /// <returns>디시리얼라이징 된 HEADER_PACKET</returns>
        public static HEADER_PACKET GetHeaderPacket(int iSize, byte[] CompressMarshalByteStream)
        {
            // Allocated outside the try, so an iSize smaller than PAD_SIZE throws to the caller.
            byte[] DataPacket = new byte[iSize - PAD_SIZE];
            // Returned as-is if the try fails before the header is assigned.
            HEADER_PACKET HP = default(HEADER_PACKET);
            try
            {
                // Removes the 8-byte prefix and 4-byte trailer, keeping header and payload.
                Array.Copy(CompressMarshalByteStream, HEAD_SIZE, DataPacket, 0, (iSize - PAD_SIZE));
                HP = default(HEADER_PACKET);
                int iHeaderPacketSize = Marshal.SizeOf(HP);
                byte[] bufHP = new byte[iHeaderPacketSize];
                HP = (HEADER_PACKET)ObroLorNetSerialization.RawDeSerialize(bufHP, HP.GetType(), 0);
                byte[] ucHeaderBytes = new byte[iHeaderPacketSize];
                Array.Copy(DataPacket, 0, ucHeaderBytes, 0, iHeaderPacketSize);
                // On success HP holds every header field from the received bytes; if an earlier
                // step throws, HP keeps the value it held at that point, either the default or the
                // result of reading the zeroed buffer.
                HP = (HEADER_PACKET)ObroLorNetSerialization.RawDeSerialize(ucHeaderBytes, HP.GetType(), 0);
            }
            catch (Exception ex)
            {
                // Failures are logged and the partly filled header is returned.
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>")
                    + "General packet marshalling failed.[ObroLor.Common : ObroLorNetCommons.GetHeaderPacket]\\r\\n"
                    + ex.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
            }
            finally
            {

            }
            return HP;
        }
        /// <summary>
        /// 시스템 X 고유 Byte Stream 생성 메서드 - HEADER 와 BODY 를 붙여서 생산함
        /// </summary>
        /// <param name="uiPacketSize">패킷 길이</param>
        /// <param name="HeadBuff">HEADER BUFFER</param>
        /// <param name="BodyBuff">BODY BUFFER</param>
        /// <returns></returns>
        private static Byte[] HeadTailMake(UInt32 uiPacketSize, Byte[] HeadBuff, Byte[] BodyBuff)
        {
            // The frame is uiPacketSize plus 12 bytes; for a 100-byte header and a 1024-byte body,
            // uiPacketSize is 1124 and Data is 1136 bytes.
            Byte[] Data = new Byte[uiPacketSize + PAD_SIZE];
            // 시스템 X 패킷 구조체 시작부
            Data[0] = 0x0D;
            Data[1] = 0x02;
            // Bytes 2-5 hold uiPacketSize with the most significant byte first; 1124 (0x00000464)
            // is written as 00 00 04 64. The value excludes the 12 framing bytes.
            Data[2] = (Byte)(uiPacketSize >> 24);
            Data[3] = (Byte)(uiPacketSize >> 16);
            Data[4] = (Byte)(uiPacketSize >> 8);
            Data[5] = (Byte)(uiPacketSize);
            Data[6] = 0x08;
            Data[7] = 0x0a;
            // The header starts at offset 8, right after the prefix; Count() is the LINQ count,
            // equal to the array length.
            Array.Copy(HeadBuff, 0, Data, 8, HeadBuff.Count());
            // The body follows the header directly. The senders set uiPacketSize to the header
            // size plus the container size, so the two copies end where the trailer begins when
            // the serialized buffers have those sizes.
            Array.Copy(BodyBuff, 0, Data, HeadBuff.Count() + 8, BodyBuff.Count());
            // 시스템 X 패킷 구조체 시작부 끝
            
            // 시스템 X 패킷 구조체 끝부
            Data[Data.Length - 4] = 0x0D;
            Data[Data.Length - 3] = 0x02;
            Data[Data.Length - 2] = 0x08;
            Data[Data.Length - 1] = 0x0a;
            return Data;
        }
        /// <summary>
        /// 수신한 byte[] 을 해당 타입의 오브젝트로 역직렬화 후 리턴
        /// </summary>
        /// <param name="GET_CODE">BASE_PROTOCOL의 GET_PROTOCOL</param>
        /// <param name="iSize">수신한 바이트배열의 길이</param>
        /// <param name="MarshalByteStream">수신한 바이트배열</param>
        /// <returns></returns>
        public static T ByteStreamToSpecialObject<T>(BASE_PROTOCOL.PROTOCOL_CODE GET_CODE, int iSize, byte[] MarshalByteStream)
        {
            // Replaced once the payload length from the header is known.
            byte[] ucPayload = new byte[1];
            // Allocated outside the try, so an iSize below PAD_SIZE throws to the caller.
            byte[] DataPacket = new byte[iSize - PAD_SIZE];
            object Convert_Object = null;
            try
            {
                // Unframes the stream: skips the 8-byte prefix and drops the 4-byte trailer.
                Array.Copy(MarshalByteStream, HEAD_SIZE, DataPacket, 0, (iSize - PAD_SIZE));
                HEADER_PACKET HP = default(HEADER_PACKET);
                int iHeaderPacketSize = Marshal.SizeOf(HP);
                byte[] bufHP = new byte[iHeaderPacketSize];
                // Here the header is read straight from the received bytes.
                Array.Copy(DataPacket, 0, bufHP, 0, iHeaderPacketSize);
                HP = (HEADER_PACKET)ObroLorNetSerialization.RawDeSerialize(bufHP, HP.GetType(), 0);
                // The container type is chosen from uiDataLength, the same value the sender passed
                // to SelectPacket. A null result means no container fits that length, and the
                // method logs and returns null.
                var BP_Buff = ObroLorNetSerialization.SelectPacket(HP.uiDataLength);
                if (BP_Buff == null)
                    throw new Exception("ObroLorNetSerialization.SelectPacket Failed.");
                // The container's marshaled size is the number of bytes following the header; the
                // sender stored this value in uiBodyLength.
                int iPayloadLength = Marshal.SizeOf(BP_Buff);
                byte[] BP_BuffSer = new byte[iPayloadLength];
                // Copies the container bytes that follow the header; a frame shorter than header
                // plus container makes this throw.
                Array.Copy(DataPacket, iHeaderPacketSize, BP_BuffSer, 0, iPayloadLength);
                BP_Buff = Convert.ChangeType(ObroLorNetSerialization.RawDeSerialize(BP_BuffSer, BP_Buff.GetType(), 0), BP_Buff.GetType());
                BP_Buff = ObroLorNetSerialization.RawDeSerialize(BP_BuffSer, BP_Buff.GetType(), 0);
                // The container type's Data method is found by reflection and returns the payload
                // array. A container type without a Data method makes GetMethod return null and
                // Invoke throw.
                byte[] PayloadData = (byte[])BP_Buff.GetType().GetMethod("Data").Invoke(BP_Buff, null);
                // Data may be longer than the data it carries: uiDataLength says how many leading
                // bytes are real. A value above the array length is treated as a malformed packet.
                if (PayloadData == null || HP.uiDataLength > PayloadData.Length)
                    throw new Exception("Packet data length exceeds payload size.");
                // For uiDataLength 300 and a 512-byte Data array, ucPayload receives bytes 0-299
                // and the rest is dropped.
                ucPayload = new byte[HP.uiDataLength];
                Array.Copy(PayloadData, ucPayload, HP.uiDataLength);
                // SpecialObjectToByteStream deflate-compresses every special packet, so the
                // payload is inflated before being read as a struct.
                byte[] DecompressMarshalByteStream = XDataArchive.DecompressDeflateByteToByte(ucPayload);
                // GET_CODE comes from the caller, not from the received header, so it must name
                // the struct the sender serialized. SYSTEM_QUERY and USER_QUERY both decode as
                // QUERY_PACKET.
                if (GET_CODE == BASE_PROTOCOL.PROTOCOL_CODE.CONNECT_STATE)
                {
                    var PP = new PING_PACKET();
                    PP = (PING_PACKET)Convert.ChangeType(ObroLorNetSerialization.RawDeSerialize(DecompressMarshalByteStream, PP.GetType(), 0), PP.GetType());
                    PP = (PING_PACKET)ObroLorNetSerialization.RawDeSerialize(DecompressMarshalByteStream, PP.GetType(), 0);
                    Convert_Object = PP;
                }
                else if (GET_CODE == BASE_PROTOCOL.PROTOCOL_CODE.MIDDLEWARE_MESSAGE)
                {
                    var MP = new MESSAGE_PACKET();
                    MP = (MESSAGE_PACKET)Convert.ChangeType(ObroLorNetSerialization.RawDeSerialize(DecompressMarshalByteStream, MP.GetType(), 0), MP.GetType());
                    MP = (MESSAGE_PACKET)ObroLorNetSerialization.RawDeSerialize(DecompressMarshalByteStream, MP.GetType(), 0);
                    Convert_Object = MP;
                }
                else if (GET_CODE == BASE_PROTOCOL.PROTOCOL_CODE.HOST_INFO_CHECK)
                {
                    var SP = new SYSTEM_HOST_PACKET();
                    SP = (SYSTEM_HOST_PACKET)Convert.ChangeType(ObroLorNetSerialization.RawDeSerialize(DecompressMarshalByteStream, SP.GetType(), 0), SP.GetType());
                    SP = (SYSTEM_HOST_PACKET)ObroLorNetSerialization.RawDeSerialize(DecompressMarshalByteStream, SP.GetType(), 0);
                    Convert_Object = SP;
                }
                else if (GET_CODE == BASE_PROTOCOL.PROTOCOL_CODE.SYNC_TIME_SERVER)
                {
                    var TP = new TIME_PACKET();
                    TP = (TIME_PACKET)Convert.ChangeType(ObroLorNetSerialization.RawDeSerialize(DecompressMarshalByteStream, TP.GetType(), 0), TP.GetType());
                    TP = (TIME_PACKET)ObroLorNetSerialization.RawDeSerialize(DecompressMarshalByteStream, TP.GetType(), 0);
                    Convert_Object = TP;
                }
                else if (GET_CODE == BASE_PROTOCOL.PROTOCOL_CODE.ETC)
                {
                    var UP = new USER_PACKET();
                    UP = (USER_PACKET)Convert.ChangeType(ObroLorNetSerialization.RawDeSerialize(DecompressMarshalByteStream, UP.GetType(), 0), UP.GetType());
                    UP = (USER_PACKET)ObroLorNetSerialization.RawDeSerialize(DecompressMarshalByteStream, UP.GetType(), 0);
                    Convert_Object = UP;
                }
                else if (GET_CODE == BASE_PROTOCOL.PROTOCOL_CODE.PROCESS_QUERY)
                {
                    var PP = new PROCESS_PACKET();
                    PP = (PROCESS_PACKET)Convert.ChangeType(ObroLorNetSerialization.RawDeSerialize(DecompressMarshalByteStream, PP.GetType(), 0), PP.GetType());
                    PP = (PROCESS_PACKET)ObroLorNetSerialization.RawDeSerialize(DecompressMarshalByteStream, PP.GetType(), 0);
                    Convert_Object = PP;
                }
                else if (GET_CODE == BASE_PROTOCOL.PROTOCOL_CODE.SYSTEM_QUERY)
                {
                    var QP = new QUERY_PACKET();
                    QP = (QUERY_PACKET)Convert.ChangeType(ObroLorNetSerialization.RawDeSerialize(DecompressMarshalByteStream, QP.GetType(), 0), QP.GetType());
                    QP = (QUERY_PACKET)ObroLorNetSerialization.RawDeSerialize(DecompressMarshalByteStream, QP.GetType(), 0);
                    Convert_Object = QP;
                }
                else if (GET_CODE == BASE_PROTOCOL.PROTOCOL_CODE.USER_QUERY)
                {
                    var QP = new QUERY_PACKET();
                    QP = (QUERY_PACKET)Convert.ChangeType(ObroLorNetSerialization.RawDeSerialize(DecompressMarshalByteStream, QP.GetType(), 0), QP.GetType());
                    QP = (QUERY_PACKET)ObroLorNetSerialization.RawDeSerialize(DecompressMarshalByteStream, QP.GetType(), 0);
                    Convert_Object = QP;
                }
                else if (GET_CODE == BASE_PROTOCOL.PROTOCOL_CODE.TRANSFER_RESULT)
                {
                    var TP = new TRANSFER_PACKET();
                    TP = (TRANSFER_PACKET)Convert.ChangeType(ObroLorNetSerialization.RawDeSerialize(DecompressMarshalByteStream, TP.GetType(), 0), TP.GetType());
                    TP = (TRANSFER_PACKET)ObroLorNetSerialization.RawDeSerialize(DecompressMarshalByteStream, TP.GetType(), 0);
                    Convert_Object = TP;
                }
                else if (GET_CODE == BASE_PROTOCOL.PROTOCOL_CODE.INITILALIZE_INFO)
                {
                    var CP = new COMM_INFO_PACKET();
                    CP = (COMM_INFO_PACKET)Convert.ChangeType(ObroLorNetSerialization.RawDeSerialize(DecompressMarshalByteStream, CP.GetType(), 0), CP.GetType());
                    CP = (COMM_INFO_PACKET)ObroLorNetSerialization.RawDeSerialize(DecompressMarshalByteStream, CP.GetType(), 0);
                    Convert_Object = CP;
                }
                else
                {
                    // An unrecognized code leaves null; the final conversion below then returns
                    // null for a reference-type T and throws for a value-type T.
                    Convert_Object = null;
                }
            }
            catch (Exception ex)
            {
                // Any failure in the try leaves Convert_Object null.
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>")
                    + "General packet marshalling failed.[ObroLor.Common : ObroLorNetCommons.ByteStreamToUserObject]\\r\\n"
                    + ex.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);

            }
            finally
            {

            }
            // Outside the try. Structs are not IConvertible, so Convert.ChangeType returns the
            // value only when T is exactly its runtime type; any other T, even object, throws
            // InvalidCastException. Null with a value-type T also throws, and null with a
            // reference-type T returns null.
            return (T)Convert.ChangeType(Convert_Object, typeof(T));
        }
        /// <summary>
        /// Reads the response flag from a frame built by SetSimpleResponsPacket. The header's
        /// bResponsState is returned only after the container is read and its length check passes,
        /// so any malformed frame gives false.
        /// </summary>
        public static bool GetSimpleResponsResult(int iSize, byte[] CompressMarshalByteStream)
        {
            byte[] ucPayload = new byte[1];
            // Allocated outside the try, so an iSize below PAD_SIZE throws to the caller.
            byte[] DataPacket = new byte[iSize - PAD_SIZE];
            bool bState = false;
            try
            {
                // Strips the 8-byte prefix and 4-byte trailer.
                Array.Copy(CompressMarshalByteStream, HEAD_SIZE, DataPacket, 0, (iSize - PAD_SIZE));
                HEADER_PACKET HP = default(HEADER_PACKET);
                int iHeaderPacketSize = Marshal.SizeOf(HP);
                byte[] bufHP = new byte[iHeaderPacketSize];
                HP = (HEADER_PACKET)ObroLorNetSerialization.RawDeSerialize(bufHP, HP.GetType(), 0);
                byte[] ucHeaderBytes = new byte[iHeaderPacketSize];
                Array.Copy(DataPacket, 0, ucHeaderBytes, 0, iHeaderPacketSize);
                // The header is read from the bytes right after the prefix.
                HP = (HEADER_PACKET)ObroLorNetSerialization.RawDeSerialize(ucHeaderBytes, HP.GetType(), 0);
                // Same container selection as the other readers, driven by the header's data
                // length.
                var BP_Buff = ObroLorNetSerialization.SelectPacket(HP.uiDataLength);
                if (BP_Buff == null)
                    throw new Exception("ObroLorNetSerialization.SelectPacket Failed.");
                int iPayloadLength = Marshal.SizeOf(BP_Buff);
                byte[] BP_BuffSer = new byte[iPayloadLength];
                Array.Copy(DataPacket, iHeaderPacketSize, BP_BuffSer, 0, iPayloadLength);
                BP_Buff = Convert.ChangeType(ObroLorNetSerialization.RawDeSerialize(BP_BuffSer, BP_Buff.GetType(), 0), BP_Buff.GetType());
                BP_Buff = ObroLorNetSerialization.RawDeSerialize(BP_BuffSer, BP_Buff.GetType(), 0);
                byte[] PayloadData = (byte[])BP_Buff.GetType().GetMethod("Data").Invoke(BP_Buff, null);
                // For frames from SetSimpleResponsPacket uiDataLength is 512, so the result is
                // true only if the Data array of the container SelectPacket returns for 512 holds
                // at least 512 bytes.
                if (PayloadData == null || HP.uiDataLength > PayloadData.Length)
                    throw new Exception("Packet data length exceeds payload size.");
                ucPayload = new byte[HP.uiDataLength];
                Array.Copy(PayloadData, ucPayload, HP.uiDataLength);
                // The flag comes from the header, not from the payload.
                bState = HP.bResponsState;
            }
            catch (Exception ex)
            {
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>")
                    + "General packet marshalling failed.[ObroLor.Common : ObroLorNetCommons.ByteStreamToObject]\\r\\n"
                    + ex.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
            }
            finally
            {
            }
            // false for any failure, and for a header whose flag is false.
            return bState;
        }
        /// <summary>
        /// 수신한 byte[] 을 해당 타입의 오브젝트로 역직렬화 후 리턴
        /// </summary>
        /// <param name="GET_CODE">BASE_PROTOCOL의 GET_PROTOCOL</param>
        /// <param name="iSize">수신한 바이트배열의 길이</param>
        /// <param name="CompressMarshalByteStream">수신한 바이트배열</param>
        /// <returns></returns>
        public static T ByteStreamToObject<T>(BASE_PROTOCOL.PROTOCOL_CODE GET_CODE, int iSize, byte[] CompressMarshalByteStream)
        {
            byte[] ucPayload = new byte[1];
            // Allocated outside the try, so an iSize below PAD_SIZE throws to the caller.
            byte[] DataPacket = new byte[iSize - PAD_SIZE];
            object Convert_Object = null;
            try
            {
                // Strips the frame bytes, as in the other readers.
                Array.Copy(CompressMarshalByteStream, HEAD_SIZE, DataPacket, 0, (iSize - PAD_SIZE));
                HEADER_PACKET HP = default(HEADER_PACKET);
                int iHeaderPacketSize = Marshal.SizeOf(HP);
                byte[] bufHP = new byte[iHeaderPacketSize];
                HP = (HEADER_PACKET)ObroLorNetSerialization.RawDeSerialize(bufHP, HP.GetType(), 0);
                byte[] ucHeaderBytes = new byte[iHeaderPacketSize];
                Array.Copy(DataPacket, 0, ucHeaderBytes, 0, iHeaderPacketSize);
                HP = (HEADER_PACKET)ObroLorNetSerialization.RawDeSerialize(ucHeaderBytes, HP.GetType(), 0);
                // The container is chosen from the header's data length, as on the sending side.
                var BP_Buff = ObroLorNetSerialization.SelectPacket(HP.uiDataLength);
                if (BP_Buff == null)
                    throw new Exception("ObroLorNetSerialization.SelectPacket Failed.");
                int iPayloadLength = Marshal.SizeOf(BP_Buff);
                byte[] BP_BuffSer = new byte[iPayloadLength];
                Array.Copy(DataPacket, iHeaderPacketSize, BP_BuffSer, 0, iPayloadLength);
                BP_Buff = Convert.ChangeType(ObroLorNetSerialization.RawDeSerialize(BP_BuffSer, BP_Buff.GetType(), 0), BP_Buff.GetType());
                BP_Buff = ObroLorNetSerialization.RawDeSerialize(BP_BuffSer, BP_Buff.GetType(), 0);
                byte[] PayloadData = (byte[])BP_Buff.GetType().GetMethod("Data").Invoke(BP_Buff, null);
                // Rejects a header that claims more data than the container's Data array holds.
                if (PayloadData == null || HP.uiDataLength > PayloadData.Length)
                    throw new Exception("Packet data length exceeds payload size.");
                ucPayload = new byte[HP.uiDataLength];
                Array.Copy(PayloadData, ucPayload, HP.uiDataLength);
                // Unlike ByteStreamToSpecialObject, nothing is inflated up front; each code treats
                // the trimmed payload the way ObjectToByteStream built it.
                if (GET_CODE == BASE_PROTOCOL.PROTOCOL_CODE.FILE_TRANSFER)
                {
                    // File bytes were deflate-compressed by ObjectToByteStream, so this returns
                    // the original file bytes.
                    Convert_Object = XDataArchive.DecompressDeflateByteToByte(ucPayload);
                }
                else if (GET_CODE == BASE_PROTOCOL.PROTOCOL_CODE.DATASET_TRANSEFER)
                {
                    // Dataset payloads are the bytes from XDataArchive.CompressDatasetToByte, sent
                    // without further compression, so they are turned straight back into a
                    // DataSet.
                    Convert_Object = XDataArchive.DecompressByteToDataset(ucPayload);
                    
                }else if (GET_CODE == BASE_PROTOCOL.PROTOCOL_CODE.RAW_SIZE)
                {
                    // The trimmed payload is returned as received.
                    Convert_Object = ucPayload;
                }
                else
                {
                    // Any other code gives null.
                    Convert_Object = null;
                }
            }
            catch (Exception ex)
            {
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>")
                    + "General packet marshalling failed.[ObroLor.Common : COMMON.ByteStreamToObject]\\r\\n"
                    + ex.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
            }
            finally
            {
            }


            // Outside the try: byte[] and DataSet are not IConvertible, so T must be exactly
            // byte[] or DataSet to match the result. Any other T, even object, throws
            // InvalidCastException to the caller; a null result gives null for reference types.
            return (T)Convert.ChangeType(Convert_Object, typeof(T));
        }
        /// <summary>
        /// Object 배열를 받아서 BASE_PROTOCOL의 SET_PROTOCOL 에 따라 byte[] 을 리턴
        /// BASE_PROTOCOL.PROTOCOL_CODE.CR_PAT 일 경우 object string 이어야 함
        /// BASE_PROTOCOL.PROTOCOL_CODE.CR_DATA 일 경우 object HEADER_PACKET[] 이어야 함.
        /// BASE_PROTOCOL.PROTOCOL_CODE.TRANSFER_RESULT 일 경우 object TRANSFER_PACKET[] 이어야 함.
        /// BASE_PROTOCOL.PROTOCOL_CODE.ETC 일 경우 object USER_PACKET[] 이어야 함.
        /// BASE_PROTOCOL.PROTOCOL_CODE.MIDDLEWARE_MESSAGE 일 경우 object MESSAGE_PACKET[] 이어야 함.
        /// BASE_PROTOCOL.PROTOCOL_CODE.CONNECT_STATE 일 경우 object PING 이어야 함.
        /// BASE_PROTOCOL.PROTOCOL_CODE.SYNC_TIME_SERVER 일 경우 object null 이어야 함.
        /// BASE_PROTOCOL.PROTOCOL_CODE.SYSTEM_QUERY 일 경우 object string[100], string[100] 이어야 함.
        /// BASE_PROTOCOL.PROTOCOL_CODE.USER_QUERY 일 경우 object string[100], string[100] 이어야 함.
        /// BASE_PROTOCOL.PROTOCOL_CODE.PROCESS_QUERY 일 경우 object string[100], string[100], string[100], string[100], string[100], string[600], string[100], string[100], string[100], string[100],  이어야 함.
        /// BASE_PROTOCOL.PROTOCOL_CODE.INITILALIZE_INFO 일 경우 object string[100], string[100], string[100], string[100], , , string[100], string[100], string[100],  이어야 함.
        /// </summary>
        /// <returns>MARSHAL 임시 리턴값</returns>
        public static byte[] SpecialObjectToByteStream(BASE_PROTOCOL SET_PROTOCOL, object refObj)
        {
            // Returned when any step fails. A real frame is never shorter than 12 bytes, so this
            // length marks a failure.
            byte[] ucFramedPacket = new Byte[1];
            try
            {

                // refObj must be a boxed marshalable struct, such as the packet types
                // ByteStreamToSpecialObject reads back; Marshal.SizeOf gives its unmanaged size. A
                // null refObj makes SizeOf throw, which ends in the one-byte result.
                byte[] _buff = ObroLorNetSerialization.RawSerialize(refObj, Marshal.SizeOf(refObj));

                // ByteStreamToSpecialObject reverses this deflate compression before reading the
                // struct.
                byte[] ucCompressedData = XDataArchive.CompressDeflateByteToByte(_buff);
                int iDataLength = ucCompressedData.Count();
                HEADER_PACKET HP = default(HEADER_PACKET);
                int iHeaderPacketSize = Marshal.SizeOf(HP);
                byte[] bufHP = new byte[iHeaderPacketSize];
                // Starts from a header deserialized from a zeroed buffer, so every field not set
                // below keeps that initial value.
                HP = (HEADER_PACKET)ObroLorNetSerialization.RawDeSerialize(bufHP, HP.GetType(), 0);
                HP.usCommand = SET_PROTOCOL.COMMAND;
                HP.usSubCommand = SET_PROTOCOL.SUB_COMMAND;
                HP.uiOptionCommand = SET_PROTOCOL.OPTION_COMMAND;

                HP.uiHeaderLength = (uint)iHeaderPacketSize;
                // The compressed length; receivers use it to pick the same container type and to
                // trim its Data array.
                HP.uiDataLength = (uint)iDataLength;

                // These fields are arrays of structs, so writing element 0 changes the header's
                // copy in place; a dash is used where no file name applies.
                HP.objOptionName[0].Data = "-";
                HP.objOptionExtension[0].Data = "-";

                HP.uiSourDataNum = 0;
                HP.uiDestDataNum = 0;

                // The container type is chosen from the compressed length. A null result aborts
                // the build with the one-byte result.
                var BP_Buff = ObroLorNetSerialization.SelectPacket(HP.uiDataLength);
                if (BP_Buff == null)
                    throw new Exception("ObroLorNetSerialization.SelectPacket Failed.");
                int iPayloadLength = Marshal.SizeOf(BP_Buff);
                byte[] BP_BuffSer = new byte[iPayloadLength];
                // A fresh container read from a zeroed buffer; its Data array is filled next.
                BP_Buff = Convert.ChangeType(ObroLorNetSerialization.RawDeSerialize(BP_BuffSer, BP_Buff.GetType(), 0), BP_Buff.GetType());
                // Copies the compressed bytes into the array returned by the container's Data
                // method, starting at index 0. Data longer than that array makes Array.Copy throw.
                Array.Copy(ucCompressedData, (byte[])BP_Buff.GetType().GetMethod("Data").Invoke(BP_Buff, null), ucCompressedData.Count());
                // The full container size, not the data length: receivers copy this many bytes
                // after the header.
                HP.uiBodyLength = (uint)iPayloadLength;
                // HeadTailMake writes this value into the length field and sizes the frame from
                // it.
                HP.uiPacketLength = (uint)(iHeaderPacketSize + iPayloadLength);
                // Serialized only after every header field is set, since later changes to HP would
                // not reach these bytes.
                byte[] bufHP2 = ObroLorNetSerialization.RawSerialize(HP, Marshal.SizeOf(HP));
                byte[] bufPayloadSer = ObroLorNetSerialization.RawSerialize(BP_Buff, Marshal.SizeOf(BP_Buff));
                ucFramedPacket = HeadTailMake(HP.uiPacketLength, bufHP2, bufPayloadSer);

            }
            catch (Exception ex)
            {
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>")
                    + "General packet marshalling failed.[ObroLor.Common : ObroLorNetCommons.UserObjectToByteStream]\\r\\n"
                    + ex.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
            }
            finally
            {
            }
            return ucFramedPacket;
        }

        /// <summary>
        /// Object 반환값 패킷을 파싱 후 BASE_PROTOCOL의 SET_PROTOCOL 에 따라 byte[] 을 리턴
        /// </summary>
        /// <returns>MARSHAL 임시 리턴값</returns>
        public static byte[] SetSimpleResponsPacket(BASE_PROTOCOL SET_PROTOCOL, bool bState)
        {
            Byte[] ucFramedPacket = new Byte[1];
            try
            {
                if (SET_PROTOCOL.GET_CURRENT_PROTOCOL != BASE_PROTOCOL.PROTOCOL_CODE.SIMPLE_RESPONSE
                     && SET_PROTOCOL.GET_CURRENT_PROTOCOL != BASE_PROTOCOL.PROTOCOL_CODE.RAW_END)
                {
                    // Any other protocol code returns null, unlike failures inside the try, which
                    // return the one-byte array.
                    return null;
                }

                HEADER_PACKET HP = default(HEADER_PACKET);
                int iHeaderPacketSize = Marshal.SizeOf(HP);
                byte[] bufHP = new byte[iHeaderPacketSize];
                HP = (HEADER_PACKET)ObroLorNetSerialization.RawDeSerialize(bufHP, HP.GetType(), 0);
                HP.usCommand = SET_PROTOCOL.COMMAND;
                HP.usSubCommand = SET_PROTOCOL.SUB_COMMAND;
                HP.uiOptionCommand = SET_PROTOCOL.OPTION_COMMAND;
                // The response state is the only information this frame carries; the container
                // stays zeroed.
                HP.bResponsState = bState;
                // Only this builder sets usHeader; the other builders leave it at its initial
                // value.
                HP.usHeader = 1;
                HP.uiHeaderLength = (uint)iHeaderPacketSize;
                // A fixed data length of 512 is stored and also passed to SelectPacket below, so
                // every simple response uses the same container type.
                HP.uiDataLength = 512;

                HP.objOptionName[0].Data = "-";
                HP.objOptionExtension[0].Data = "-";

                HP.uiSourDataNum = 0;
                HP.uiDestDataNum = 0;

                var BP_Buff = ObroLorNetSerialization.SelectPacket(512);
                if (BP_Buff == null)
                    throw new Exception("ObroLorNetSerialization.SelectPacket Failed.");
                int iPayloadLength = Marshal.SizeOf(BP_Buff);
                byte[] BP_BuffSer = new byte[iPayloadLength];
                // The container is read from a zeroed buffer and nothing is copied into it.
                BP_Buff = Convert.ChangeType(ObroLorNetSerialization.RawDeSerialize(BP_BuffSer, BP_Buff.GetType(), 0), BP_Buff.GetType());

                // The body length is the container size even though no data is copied.
                HP.uiBodyLength = (uint)iPayloadLength;
                HP.uiPacketLength = (uint)(iHeaderPacketSize + iPayloadLength);

                byte[] bufHP2 = ObroLorNetSerialization.RawSerialize(HP, Marshal.SizeOf(HP));

                byte[] bufPayloadSer = ObroLorNetSerialization.RawSerialize(BP_Buff, Marshal.SizeOf(BP_Buff));

                // Frames the header and empty container with the prefix and trailer.
                ucFramedPacket = HeadTailMake(HP.uiPacketLength, bufHP2, bufPayloadSer);

            }
            catch (Exception ex)
            {
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>")
                    + "General packet marshalling failed.[ObroLor.Common : ObroLorNetCommons.SimpleObjectToByteStream]\\r\\n"
                    + ex.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
            }
            finally
            {
            }
            return ucFramedPacket;
        }
        /// <summary>
        /// Object 파라메터 값을 받아서 BASE_PROTOCOL의 SET_PROTOCOL 에 따라 byte[] 을 리턴
        /// BASE_PROTOCOL.PROTOCOL_CODE.TRANSFER_RESULT 일 경우 object TRANSFER_PACKET[] 이어야 함.
        /// BASE_PROTOCOL.PROTOCOL_CODE.ETC 일 경우 object USER_PACKET[] 이어야 함.
        /// BASE_PROTOCOL.PROTOCOL_CODE.MIDDLEWARE_MESSAGE 일 경우 object MESSAGE_PACKET[] 이어야 함.
        /// BASE_PROTOCOL.PROTOCOL_CODE.CONNECT_STATE 일 경우 object PING 이어야 함.
        /// BASE_PROTOCOL.PROTOCOL_CODE.SYNC_TIME_SERVER 일 경우 object null 이어야 함.
        /// BASE_PROTOCOL.PROTOCOL_CODE.SYSTEM_QUERY 일 경우 object string[100], string[100] 이어야 함.
        /// BASE_PROTOCOL.PROTOCOL_CODE.USER_QUERY 일 경우 object string[100], string[100] 이어야 함.
        /// BASE_PROTOCOL.PROTOCOL_CODE.PROCESS_QUERY 일 경우 object string[100], string[100], string[100], string[100], string[100], string[600], string[100], string[100], string[100], string[100],  이어야 함.
        /// BASE_PROTOCOL.PROTOCOL_CODE.INITILALIZE_INFO 일 경우 object string[100], string[100], string[100], string[100], , , string[100], string[100], string[100],  이어야 함.
        /// </summary>
        /// <returns>MARSHAL 임시 리턴값</returns>
        public static byte[] ObjectToByteStream(BASE_PROTOCOL SET_PROTOCOL, object refObj, CP_PACKET? getCPPacket = null, ushort usPalletIndex = 0, int iRecordsAffected = 1, bool bHasRows = true, int iFieldCount = 1, params string[] strParameters)
        {
            // Returned when the input is missing or any step fails.
            Byte[] ucFramedPacket = new Byte[1];
            
            try
            {
                string filefullpath = string.Empty;
                string filename = string.Empty;
                string fileExtension = string.Empty;
                MemoryStream refMemoryStream = null;
                SqlDataReader sqlDataReader = null;
                // An empty DataSet is the default payload source, so a DATASET_TRANSEFER call
                // whose refObj is none of the handled types still sends an empty DataSet.
                DataSet refDataset = new DataSet { };
                DataTable refDataTable = new DataTable {  };
                // Set to false when the file or stream is missing; then no frame is built and the
                // one-byte result is returned.
                bool bExist = true;
                // Becomes HP.bResponsState. It stays true except where the reader, table or set
                // branches below recompute it.
                bool bHasRow = true;
                if (SET_PROTOCOL.GET_CURRENT_PROTOCOL == BASE_PROTOCOL.PROTOCOL_CODE.FILE_TRANSFER)
                {
                    // The is test is false for null, so a null refObj takes the path branch below.
                    if (refObj is MemoryStream)
                    {
                        refMemoryStream = (MemoryStream)refObj;
                        if (refMemoryStream == null)
                        {
                            bExist = false;
                            MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>")
                                + "MemoryStream not initialize."
                                + filefullpath + " [ObroLor.Common : ObroLorNetCommons.ObjectToByteStream]", ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                        }
                    }
                    else
                    {
                        // Any refObj that is neither a MemoryStream nor a string makes this cast
                        // throw, ending in the one-byte result. A null refObj gives a null path,
                        // which File.Exists reports as missing.
                        filefullpath = (string)refObj;
                        if (!File.Exists(filefullpath))
                        {
                            bExist = false;
                            MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>")
                                + "The file cannot be found."
                                + filefullpath + " [ObroLor.Common : ObroLorNetCommons.ObjectToByteStream]", ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                        }
                        else
                        {
                            // Keeps the name without its extension and the extension with its
                            // leading dot; for example "report.csv" gives "report" and ".csv".
                            filename = Path.GetFileNameWithoutExtension(filefullpath);
                            fileExtension = Path.GetExtension(filefullpath);
                        }
                    }

                }
                else if (SET_PROTOCOL.GET_CURRENT_PROTOCOL == BASE_PROTOCOL.PROTOCOL_CODE.DATASET_TRANSEFER)
                {
                    // For a reader, the flag comes from the reader itself: a positive
                    // RecordsAffected, any rows, or any columns make it true. It is computed
                    // before Load consumes the rows.
                    if (refObj is SqlDataReader)
                    {
                        sqlDataReader = (SqlDataReader)refObj;
                        bHasRow = false;
                        if (sqlDataReader != null)
                        {
                            if (sqlDataReader.RecordsAffected > 0)
                                bHasRow = true;
                            else if (sqlDataReader.HasRows)
                                bHasRow = true;
                            else if (sqlDataReader.FieldCount > 0)
                                bHasRow = true;
                            else
                                bHasRow = false;
                            // Loads the reader's current result set into the table, which is then
                            // wrapped in the DataSet.
                            refDataTable.Load(sqlDataReader);
                            refDataset.Tables.Add(refDataTable);
                        }
                    }
                    else if (refObj is DataTable)
                    {
                        // A table offers no reader to inspect, so the flag comes from the caller's
                        // iRecordsAffected, bHasRows and iFieldCount. With their defaults (1,
                        // true, 1) it is true.
                        refDataTable = (DataTable)refObj;
                        bHasRow = false;
                        if (refDataTable != null)
                        {
                            if (iRecordsAffected > 0)
                                bHasRow = true;
                            else if (bHasRows)
                                bHasRow = true;
                            else if (iFieldCount > 0)
                                bHasRow = true;
                            else
                                bHasRow = false;
                            // Tables.Add throws ArgumentException when the table already belongs
                            // to another DataSet, which ends in the one-byte result.
                            refDataset.Tables.Add(refDataTable);
                        }
                    }
                    else if (refObj is DataSet)
                    {
                        // The caller's DataSet is sent as it is, with the same caller-driven flag
                        // rules as a DataTable.
                        refDataset = (DataSet)refObj;
                        bHasRow = false;
                        if (refDataset != null)
                        {
                            if (iRecordsAffected > 0)
                                bHasRow = true;
                            else if (bHasRows)
                                bHasRow = true;
                            else if (iFieldCount > 0)
                                bHasRow = true;
                            else
                                bHasRow = false;
                        }
                    }else
                    {

                    }
                    
                }

                if (bExist)
                {
                    // For protocols other than file and dataset transfer, bytes and the payload
                    // keep their one-byte arrays, so a frame with a single zero data byte is sent.
                    byte[] bytes = new byte[1];
                    if (SET_PROTOCOL.GET_CURRENT_PROTOCOL == BASE_PROTOCOL.PROTOCOL_CODE.FILE_TRANSFER)
                    {
                        // A MemoryStream takes precedence over the path; ToArray copies its whole
                        // contents regardless of the current Position.
                        if (refMemoryStream != null)
                            bytes = refMemoryStream.ToArray();
                        else
                            bytes = File.ReadAllBytes(filefullpath);
                    }
                    else if (SET_PROTOCOL.GET_CURRENT_PROTOCOL == BASE_PROTOCOL.PROTOCOL_CODE.DATASET_TRANSEFER)
                         bytes = XDataArchive.CompressDatasetToByte(refDataset);
                    MemoryStream msRawData = new MemoryStream(bytes);

                    byte[] ucRawData = msRawData.ToArray();

                    byte[] ucPayload = new byte[1];
                    if (SET_PROTOCOL.GET_CURRENT_PROTOCOL == BASE_PROTOCOL.PROTOCOL_CODE.FILE_TRANSFER)
                        ucPayload = XDataArchive.CompressDeflateByteToByte(ucRawData);
                    else if (SET_PROTOCOL.GET_CURRENT_PROTOCOL == BASE_PROTOCOL.PROTOCOL_CODE.DATASET_TRANSEFER)
                        ucPayload = msRawData.ToArray();

                    HEADER_PACKET HP = default(HEADER_PACKET);
                    int iHeaderPacketSize = Marshal.SizeOf(HP);
                    byte[] bufHP = new byte[iHeaderPacketSize];
                    HP = (HEADER_PACKET)ObroLorNetSerialization.RawDeSerialize(bufHP, HP.GetType(), 0);
                    // Gives the same value as the first SizeOf, because the struct type has not
                    // changed.
                    iHeaderPacketSize = Marshal.SizeOf(HP);
                    
                    int iParamIndex = 0;
                    // Up to three strParameters go into objVarParam1 to objVarParam3 in order, and
                    // further values are ignored. With no parameters those fields keep their
                    // initial values; a null array passed explicitly makes foreach throw.
                    foreach (var item in strParameters)
                    {
                        switch (iParamIndex)
                        {
                            case 0:
                                HP.objVarParam1[0].Data = item;
                                break;

                            case 1:
                                HP.objVarParam2[0].Data = item;
                                break;

                            case 2:
                                HP.objVarParam3[0].Data = item;
                                break;

                            default:

                                break;
                        }
                        ++iParamIndex;
                    }

                    // True for file transfers; for datasets it follows the row rules above.
                    HP.bResponsState = bHasRow;
                    HP.usPalletIndex = usPalletIndex;
                    HP.usCommand = SET_PROTOCOL.COMMAND;
                    HP.usSubCommand = SET_PROTOCOL.SUB_COMMAND;
                    HP.uiOptionCommand = SET_PROTOCOL.OPTION_COMMAND;

                    HP.uiHeaderLength = (uint)iHeaderPacketSize;
                    // The payload length after compression, which also selects the container
                    // below.
                    HP.uiDataLength = (uint)ucPayload.Count();

                    HP.objOptionName[0].Data = "-";
                    HP.objOptionExtension[0].Data = "-";
                    // Without a CP_PACKET every text field becomes a dash and uiTestListNo becomes
                    // 0. With one, its first-element strings and test list number are copied.
                    if (!getCPPacket.HasValue)
                    {
                        HP.objCP_Packet[0].objStationName[0].Data = "-";
                        HP.objCP_Packet[0].objProdNo_P[0].Data = "-";
                        HP.objCP_Packet[0].objProdNo_C[0].Data = "-";
                        HP.objCP_Packet[0].objTestType[0].Data = "-";
                        HP.objCP_Packet[0].objTestCode[0].Data = "-";
                        HP.objCP_Packet[0].objVersion[0].Data = "-";
                        HP.objCP_Packet[0].objProdCode[0].Data = "-";
                        HP.objCP_Packet[0].uiTestListNo = 0;
                    }
                    else
                    {
                        HP.objCP_Packet[0].objStationName[0].Data = getCPPacket.Value.objStationName[0].Data;
                        HP.objCP_Packet[0].objProdNo_P[0].Data = getCPPacket.Value.objProdNo_P[0].Data;
                        HP.objCP_Packet[0].objProdNo_C[0].Data = getCPPacket.Value.objProdNo_C[0].Data;
                        HP.objCP_Packet[0].objTestType[0].Data = getCPPacket.Value.objTestType[0].Data;
                        HP.objCP_Packet[0].objTestCode[0].Data = getCPPacket.Value.objTestCode[0].Data;
                        HP.objCP_Packet[0].objVersion[0].Data = getCPPacket.Value.objVersion[0].Data;
                        HP.objCP_Packet[0].objProdCode[0].Data = getCPPacket.Value.objProdCode[0].Data;
                        HP.objCP_Packet[0].uiTestListNo = getCPPacket.Value.uiTestListNo;
                    }

                    if (SET_PROTOCOL.GET_CURRENT_PROTOCOL == BASE_PROTOCOL.PROTOCOL_CODE.FILE_TRANSFER)
                    {
                        // Only a path-based transfer sets filename, so a MemoryStream transfer
                        // keeps the dashes.
                        if (filename != string.Empty)
                        {
                            HP.objOptionName[0].Data = filename;
                            HP.objOptionExtension[0].Data = fileExtension;
                        }
                    }

                    HP.uiSourDataNum = 0;
                    HP.uiDestDataNum = 0;

                    // The container type is chosen from the payload length; a null result aborts
                    // with the one-byte result.
                    var BP_Buff = ObroLorNetSerialization.SelectPacket(HP.uiDataLength);
                    if (BP_Buff == null)
                        throw new Exception("ObroLorNetSerialization.SelectPacket Failed.");
                    int iPayloadLength = Marshal.SizeOf(BP_Buff);
                    byte[] BP_BuffSer = new byte[iPayloadLength];
                    BP_Buff = Convert.ChangeType(ObroLorNetSerialization.RawDeSerialize(BP_BuffSer, BP_Buff.GetType(), 0), BP_Buff.GetType());
                    // Payloads longer than the container's Data array make Array.Copy throw;
                    // ObjectToByteStreamList splits data into MAX_PACKET_SIZE pieces instead.
                    Array.Copy(ucPayload, (byte[])BP_Buff.GetType().GetMethod("Data").Invoke(BP_Buff, null), ucPayload.Count());

                    HP.uiBodyLength = (uint)iPayloadLength;
                    // Frame length without the 12 framing bytes: header size plus container size.
                    HP.uiPacketLength = (uint)(iHeaderPacketSize + iPayloadLength);

                    byte[] bufHP2 = ObroLorNetSerialization.RawSerialize(HP, Marshal.SizeOf(HP));

                    byte[] bufPayloadSer = ObroLorNetSerialization.RawSerialize(BP_Buff, Marshal.SizeOf(BP_Buff));

                    // Adds the prefix with the length and the trailer around the serialized header
                    // and container.
                    ucFramedPacket = HeadTailMake(HP.uiPacketLength, bufHP2, bufPayloadSer);

                }

            }
            catch (Exception ex)
            {
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>")
                    + "General packet marshalling failed.[ObroLor.Common : ObroLorNetCommons.ObjectToByteStream]\\r\\n"
                    + ex.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
            }
            finally
            {
            }
            return ucFramedPacket;
        }

        /// <summary>
        /// Splits a file or DataSet into MAX_PACKET_SIZE pieces and frames each one with its own
        /// header. The list order is the chunk order, and each header records its chunk number in
        /// uiSourDataNum and the total in uiDestDataNum.
        /// </summary>
        public static List<byte[]> ObjectToByteStreamList(BASE_PROTOCOL SET_PROTOCOL, object refObj, CP_PACKET? getCPPacket = null, ushort usPalletIdx = 0)
        {
            // Returned as-is on failure, so it may hold only the frames built before an exception;
            // unsupported or missing inputs give an empty list.
            List<byte[]> byteArrList = new List<byte[]>();
            Byte[] ucFramedPacket = new Byte[1];
            try
            {
                string filefullpath = string.Empty;
                string filename = string.Empty;
                string fileExtension = string.Empty;
                bool bExist = true;
                // 1 means a file path and 2 a DataSet; 0 never reaches the building step, because
                // bExist is false in that case.
                int iDataType = 0;
                if (refObj is string)
                {
                    filefullpath = (string)refObj;
                    if (!File.Exists(filefullpath))
                    {
                        bExist = false;
                        MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>")
                            + "The file cannot be found. "
                            + filefullpath + " [ObroLor.Common : ObroLorNetCommons.ObjectToByteStreamList]", ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                    }
                    else
                    {
                        filename = Path.GetFileNameWithoutExtension(filefullpath);
                        fileExtension = Path.GetExtension(filefullpath);
                        iDataType = 1;
                    }
                }else if (refObj is DataSet)
                {
                    // DataSets use empty strings, not dashes, as name and extension.
                    filename = "";
                    fileExtension = "";
                    iDataType = 2;
                }
                else
                {
                    // Any other refObj, including null, produces an empty list.
                    bExist = false;
                }
                
                if (bExist)
                {
                    byte[] bytes = new byte[1] ;
                    switch (iDataType)
                    {
                        case 1:

                            bytes = File.ReadAllBytes(filefullpath);
                            break;
                        case 2:
                            // The DataSet is converted to bytes by the archive helper and split as
                            // returned.
                            bytes = XDataArchive.CompressDatasetToByte(refObj as DataSet);
                            break;

                    }
                    MemoryStream msPayload = new MemoryStream(bytes);

                    int iTotalLength, iRemaining, iSentBytes;
                    uint uiChunkCount;

                    // Files are GZip-compressed as a whole before splitting, while
                    // ObjectToByteStream uses deflate; DataSet bytes are not compressed again
                    // here.
                    if (iDataType == 1)
                    {
                        byte[] tempBytes = XDataArchive.CompressGZipByteToByte(msPayload.ToArray());
                        msPayload = new MemoryStream(tempBytes);
                    }
                    
                    // Rewinds so the chunk reads start at the first byte of the stream.
                    msPayload.Seek(0, SeekOrigin.Begin);
                    iTotalLength = (int)msPayload.Length;
                    iRemaining = (int)msPayload.Length;
                    // Divides in double so the fraction is kept: if MAX_PACKET_SIZE is 4096 and
                    // the data is 10000 bytes, 10000/4096 is about 2.44 and Ceiling gives 3. Zero
                    // bytes give 0 chunks and an empty list.
                    uiChunkCount = (uint)Math.Ceiling(iTotalLength / (double)ObroLorNetSerialization.MAX_PACKET_SIZE);
                    iSentBytes = 0;

                    for (uint i = 0; i < uiChunkCount; i++)
                    {
                        byte[] _buff = null;

                        // A chunk is full-sized whenever at least MAX_PACKET_SIZE bytes remain, so
                        // only the last chunk can be shorter; in the example above the chunks are
                        // 4096, 4096 and 1808 bytes.
                        if (!(iRemaining < ObroLorNetSerialization.MAX_PACKET_SIZE))
                        {
                            _buff = new Byte[ObroLorNetSerialization.MAX_PACKET_SIZE];
                            // Read advances the stream position, so each chunk continues where the
                            // previous one ended.
                            msPayload.Read(_buff, 0, ObroLorNetSerialization.MAX_PACKET_SIZE);
                            iSentBytes += ObroLorNetSerialization.MAX_PACKET_SIZE;
                            iRemaining -= ObroLorNetSerialization.MAX_PACKET_SIZE;
                        }
                        else
                        {
                            // The last partial chunk takes exactly the remaining bytes, which
                            // leaves iRemaining at 0.
                            _buff = new byte[iRemaining];
                            msPayload.Read(_buff, 0, iRemaining);
                            iSentBytes += iRemaining;
                            iRemaining -= iRemaining;
                        }

                        HEADER_PACKET HP = default(HEADER_PACKET);
                        int iHeaderPacketSize = Marshal.SizeOf(HP);
                        byte[] bufHP = new byte[iHeaderPacketSize];
                        HP = (HEADER_PACKET)ObroLorNetSerialization.RawDeSerialize(bufHP, HP.GetType(), 0);
                        iHeaderPacketSize = Marshal.SizeOf(HP);

                        // File chunks carry the caller's pallet index; DataSet chunks carry
                        // ushort.MaxValue, 65535.
                        if (iDataType == 1)
                            HP.usPalletIndex = usPalletIdx;
                        else if (iDataType == 2)
                            HP.usPalletIndex = ushort.MaxValue;

                        HP.usCommand = SET_PROTOCOL.COMMAND;
                        HP.usSubCommand = SET_PROTOCOL.SUB_COMMAND;
                        HP.uiOptionCommand = SET_PROTOCOL.OPTION_COMMAND;

                        HP.uiHeaderLength = (uint)iHeaderPacketSize;
                        // Each chunk's own length, so the shorter last chunk may select a
                        // different container type from the others.
                        HP.uiDataLength = (uint)_buff.Count();
                        // Without a CP_PACKET the fields are dashes and 0; otherwise the caller's
                        // values are copied into every chunk's header.
                        if (!getCPPacket.HasValue)
                        {
                            HP.objCP_Packet[0].objStationName[0].Data = "-";
                            HP.objCP_Packet[0].objProdNo_P[0].Data = "-";
                            HP.objCP_Packet[0].objProdNo_C[0].Data = "-";
                            HP.objCP_Packet[0].objTestType[0].Data = "-";
                            HP.objCP_Packet[0].objTestCode[0].Data = "-";
                            HP.objCP_Packet[0].objVersion[0].Data = "-";
                            HP.objCP_Packet[0].objProdCode[0].Data = "-";
                            HP.objCP_Packet[0].uiTestListNo = 0;
                        }
                        else
                        {
                            HP.objCP_Packet[0].objStationName[0].Data = getCPPacket.Value.objStationName[0].Data;
                            HP.objCP_Packet[0].objProdNo_P[0].Data = getCPPacket.Value.objProdNo_P[0].Data;
                            HP.objCP_Packet[0].objProdNo_C[0].Data = getCPPacket.Value.objProdNo_C[0].Data;
                            HP.objCP_Packet[0].objTestType[0].Data = getCPPacket.Value.objTestType[0].Data;
                            HP.objCP_Packet[0].objTestCode[0].Data = getCPPacket.Value.objTestCode[0].Data;
                            HP.objCP_Packet[0].objVersion[0].Data = getCPPacket.Value.objVersion[0].Data;
                            HP.objCP_Packet[0].objProdCode[0].Data = getCPPacket.Value.objProdCode[0].Data;
                            HP.objCP_Packet[0].uiTestListNo = getCPPacket.Value.uiTestListNo;
                        }

                        // Every chunk repeats the file name and extension.
                        HP.objOptionName[0].Data = filename;
                        HP.objOptionExtension[0].Data = fileExtension;

                        // Chunk numbers are 1-based: a three-chunk transfer carries 1/3, 2/3 and
                        // 3/3.
                        HP.uiSourDataNum = i + 1;
                        HP.uiDestDataNum = uiChunkCount;

                        // A null container aborts the loop, leaving only the frames already added.
                        var BP_Buff = ObroLorNetSerialization.SelectPacket(HP.uiDataLength);
                        if (BP_Buff == null)
                            throw new Exception("ObroLorNetSerialization.SelectPacket Failed.");
                        int iPayloadLength = Marshal.SizeOf(BP_Buff);
                        byte[] BP_BuffSer = new byte[iPayloadLength];
                        BP_Buff = Convert.ChangeType(ObroLorNetSerialization.RawDeSerialize(BP_BuffSer, BP_Buff.GetType(), 0), BP_Buff.GetType());
                        // A chunk longer than the container's Data array makes this copy throw.
                        Array.Copy(_buff, (byte[])BP_Buff.GetType().GetMethod("Data").Invoke(BP_Buff, null), _buff.Count());


                        // The full container size, which the receiver copies after the header.
                        HP.uiBodyLength = (uint)iPayloadLength;
                        HP.uiPacketLength = (uint)(iHeaderPacketSize + iPayloadLength);

                        byte[] bufHP2 = ObroLorNetSerialization.RawSerialize(HP, Marshal.SizeOf(HP));

                        byte[] bufPayloadSer = ObroLorNetSerialization.RawSerialize(BP_Buff, Marshal.SizeOf(BP_Buff));

                        // HeadTailMake returns a new array each time, so every list entry is a
                        // separate frame.
                        ucFramedPacket = HeadTailMake(HP.uiPacketLength, bufHP2, bufPayloadSer);

                        byteArrList.Add(ucFramedPacket);
                    }




                }

            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown; the list keeps the frames added before
                // it.
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>")
                    + "General packet marshalling failed.[ObroLor.Common : COMMON.ObjectToByteStreamList]\\r\\n"
                    + ex.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);

            }
            finally
            {
            }

            return byteArrList;
        }
        /// <summary>
        /// 통신 공통 유틸 예외 처리
        /// </summary>
        public class CommonPacketMarshalException : Exception
        {
            /// <summary>
            /// Nested inside XCommons, so outside code names it
            /// XCommons.CommonPacketMarshalException; each constructor passes its message and inner
            /// exception to the Exception base class.
            /// </summary>
            public CommonPacketMarshalException()
            { }
            public CommonPacketMarshalException(string message) : base(message) { }
            public CommonPacketMarshalException(string message, Exception inner) : base(message, inner) { }
        }
    }
}
