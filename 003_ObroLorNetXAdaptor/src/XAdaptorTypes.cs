using System;

namespace ObroLor.Net.XAdaptor
{
    /// <summary>
    /// Success values are 0x0000, and each failure is 0x8000 combined with its own bit, so several
    /// failures can be ORed and tested by flag. SendSuccess and OppoentRecvOKProcOK share the value
    /// 0.
    /// </summary>
    [Flags]
    public enum eFileSendRecvResult
    {
        None = 0x8000, //정상 수신 결과전
        //전송 관련
        SendSuccess = 0x0000, 
        StreamSocketNoConnect = 0x8001,
        ConnectInitializeFail = 0x8002, // 파일전송용 스트림 가용 확인 진행하던 중 문제가 발생한 경우
        NoFileTransferPermission = 0x8004, // 파일 전송권한 없는 경우
        FileSizeOver = 0x8008, //1기가 이상인 경우 return
        FileAccessError =0x8010, //해당파일에 접근 불가
        SendFailed = 0x8020, // 파일전송 프로토콜로 전송을 실패한경우

        //수신 상태에 대한 결과
        OppoentRecvNG = 0x8040, // 상대쪽 수신이 완료되지 않았거나 저장실패
        OppoentRecvOKProcOK = 0x0000, //상대쪽 수신 완료 및 후처리 결과 확인 완료
        OppoentRecvOKProcNG = 0x8080 //상대쪽 수신 완료후 후처리 시도 중 실패
    }

    #region 성형기 NG제어 관련
    //NG코드 Mgr에서 쓰이는 전역적 사용 enum 설정
    public enum eResultIssued
    {
        None = -1024,
        InvalidFormat = -128,   // Mes NG Code 및 ID 포맷이 다른경우
        InformationThatDoesNotExist = -64, // 발행되지 않은 ID를 검색하는 경우, 발행되지 않은 맥어드레스를 검색하는 경우
        InformationWithoutIssuanceHistory = -3, // 발행되었으나 이력을 찾지 못할 경우
        AlreadyIssued = -2, // 이미 발행된 ID인경우
        Failed = -1, // 발행에 실패한 경우
        Success = 0 //발행 성공
    }

    /// <summary>
    /// Only NotIssued is 0. Every error and the AlreadyIssued result are negative.
    /// </summary>
    public enum eResultCheck
    {
        None = -1024,
        InvalidFormat = -4, // 운영룰에 맞지 않는 형식, 빈문자열, null 등의 ID
        InvalidMacAddressFormat = -2, // MAC주소 형식이 다른경우
        AlreadyIssued = -1, // 기 발행된 ID인 경우
        NotIssued = 0// 발행안된 ID인경우
    }

    public enum eLookUpOption
    {
        CompareToSame = 0, // 해당하는 값 이랑 같은 경우
        StartWith, // 해당하는 값으로 시작하는 경우
        EndWith, // 해당하는 값으로 끝나는 경우
        ContainWith // 해당하는 문자가 포함된 경우
    }

    public enum eMacAddressType
    {
        InvalidMacAddressFormat = -1,
        Normal =0,
        Colon, // xx:xx:xx:xx:xx:xx
        Hyphen, //xx-xx-xx-xx-xx-xx
        Dot // xxxx.xxxx.xxxx.xxxx.xxxx.xxxx
    }
    #endregion

    /// <summary>
    /// HIST_GrsDisp is an alias with the same value as HIST_ProdUnload, so the two cannot be told
    /// apart by value.
    /// </summary>
    public enum SAVE_TABLE_LIST
    {
        HIST_ProdLoad = 0,
        HIST_CapDeassy,
        HIST_PreHeating,
        HIST_PreMeas,
        HIST_Leak,
        HIST_LaserTrim,
        HIST_IsoRes,
        HIST_CapAssy,
        HIST_Function,
        HIST_OutSealPress,
        HIST_PinVision,
        HIST_ProdUnload,
        HIST_GrsDisp = HIST_ProdUnload
    }

    public enum eSetConfigFileResult
    {
        None = 0,
        SetConfigFail = -1,
        SetConfigSuccess = 1
    }
}
