using System;
using System.Runtime.InteropServices;


namespace ObroLor.Net.Platform.ObroLor.Common
{
    /// <summary>
    /// 공유 메모리에 올리는 선별 정보 패킷..
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct InfoLogMappedPacket
    {
        /// <summary>
        /// 선별 유지보수에서 데이터 선택을 위한 1024 개의 플래그..
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = SharedMemory.nMaxInfoFullAccessSize, ArraySubType = UnmanagedType.Bool)]
        public bool[] bLogDataReady;
    }
}
