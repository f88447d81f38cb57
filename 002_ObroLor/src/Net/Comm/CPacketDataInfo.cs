using System;

namespace ObroLor.Net.Comm
{
    /// <summary>
    /// 데이터 전송 정형화
    /// </summary>
    public class CPacketDataInfo
    {
        public Guid ID; // 고유 번호
        public DateTime dtPacket; // 시간정보
        public byte[] ucData; // 데이터정보
        public int nDataSize; // 데이터 정보 크기

        /// <summary>
        /// 생성 함수
        /// </summary>
        /// <param name="dateTime">KEY : 송신 시간</param>
        /// <param name="ucGetData">바이트 타입 데이터</param>
        /// <param name="nGetSize">데이터 크기</param>
        public CPacketDataInfo(DateTime dateTime, byte[] ucGetData, int nGetSize)
        {
            // A fresh instance always has an all-zero ID, so this check always passes and every
            // packet built through this constructor gets a new Guid.
            if (this.ID == new Guid())
                this.ID = Guid.NewGuid();

            this.dtPacket = dateTime;
            this.nDataSize = nGetSize;
            // The payload is copied into a buffer of exactly nGetSize bytes, so later changes to
            // the caller's array do not reach the packet; BlockCopy throws if ucGetData is shorter
            // than nGetSize.
            this.ucData = new byte[nGetSize];
            Buffer.BlockCopy(ucGetData, 0, this.ucData, 0, nGetSize);
        }

        /// <summary>
        /// 생성 함수
        /// </summary>
        /// <param name="SetID">SetID</param>
        /// <param name="dateTime">KEY : 송신 시간</param>
        /// <param name="ucGetData">바이트 타입 데이터</param>
        /// <param name="nGetSize">데이터 크기</param>
        public CPacketDataInfo(Guid SetID, DateTime dateTime, byte[] ucGetData, int nGetSize)
        {
            // Keeps the caller's ID as given, so a resent or answered packet can carry the same ID
            // as the original.
            this.ID = SetID;
            this.dtPacket = dateTime;
            this.nDataSize = nGetSize;
            this.ucData = new byte[nGetSize];
            Buffer.BlockCopy(ucGetData, 0, this.ucData, 0, nGetSize);
        }
    }
}
