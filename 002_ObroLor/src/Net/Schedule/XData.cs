using System;

using ObroLor.Common;
using ObroLor.Net.BaseProtocol;

namespace ObroLor.Net.Schedule
{
    // Packet을 보내야하는 일정
    // SendQueue, ReplySendQueue, SendRawSetQueue 사용
    public class XPacket
    {
        /// <summary>
        /// DateTime.MinValue marks a packet whose creation time was never set.
        /// </summary>
        public DateTime dtPacketTime = DateTime.MinValue;                       // 패킷 생성 시간
        public int iRetryNum = 0;                                               // 패킷 재시도 횟수
        public bool bReplayPacket = false;                                      // 회신패킷 유무
        public byte[] ucPacketBytes = null;                                     // 패킷Byte
        public SendRecvCallEvent deleCallEvt = null;                            // 패킷 결과를 받는 CallBack 함수                
        /// <summary>
        /// Label 0 means the packet is not tied to a reply; other values come from
        /// ScheduleLabelManage.GetLabel.
        /// </summary>
        public byte nLabel = 0;                                                 // 패킷 고유값, Relpy 된 패킷 데이터를 Callback 과 연계하기 위해서
    }

    // 패킷 회신있을시 만들어지는 결과를 저장, RecvQueue에서 사용한다
    public class XData
    {
        public DateTime dtTime = DateTime.MinValue;                             // 데이터 회신 시간                
        /// <summary>
        /// True means the reply arrived and was parsed; false is the default until it is set.
        /// </summary>
        public bool bReplayResult = false;                                      // 회신패킷 결과, true
        public BASE_PROTOCOL BaseProtocol;                                      // 회신 프로토콜 종류로 패킷 데이터를 구별
        public HEADER_PACKET HeaderPacket;                                      // 회신 헤더 패킷 데이터
        public object objData = null;                                           // 회신 BASE_PROTOCOL, HEADER_PACKET 뺀 나머지 데이터                
        /// <summary>
        /// Matches XPacket.nLabel of the request so the reply can be routed to that request's
        /// callback.
        /// </summary>
        public byte nLabel = 0;                                                 // 패킷 고유값, Relpy 된 패킷 데이터를 Callback 과 연계하기 위해서
    }
}
