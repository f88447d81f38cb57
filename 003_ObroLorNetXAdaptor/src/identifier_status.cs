namespace ObroLor.Net.XAdaptor.Gate
{
    /// <summary>
    /// 측정결과 종류
    /// </summary>
    public enum eResultIssued
    {
        /// <summary>
        /// GATE 1 에 대한 결과 발행
        /// </summary>
        GATE1_RESULT_STATUS,

        /// <summary>
        /// GATE 2 에 대한 결과 발행
        /// </summary>
        GATE2_RESULT_STATUS,
    }

    /// <summary>
    /// Gate1, Gate2의 각 측정결과에 대한 정보
    /// </summary>
    public class ResultIssued
    {
        /// <summary>
        /// Gate 측정결과 종류
        /// </summary>
        public eResultIssued eResult;

        /// <summary>
        /// 측정한 Module ID
        /// </summary>    
        public string strMacAddress;

        /// <summary>
        /// Error message
        /// </summary>        
        public string strErrMessage;

        /// <summary>
        /// The address and message start empty, not null.
        /// </summary>
        public ResultIssued(eResultIssued setResult)
        {
            eResult = setResult;
            strMacAddress = string.Empty;
            strErrMessage = string.Empty;
        }
        public ResultIssued(eResultIssued setResult, string strSetMacAddress, string strSetErrMsg)
        {
            eResult = setResult;
            strMacAddress = strSetMacAddress;
            strErrMessage = strSetErrMsg;
        }
    }
}
