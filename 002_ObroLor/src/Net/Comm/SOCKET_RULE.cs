namespace ObroLor.Net.Comm
{
    /// <summary>
    /// 소켓에서 동작하는 모듈의 역할을 구분한다.
    /// </summary>
    public enum SOCKET_RULE
    {
        /// <summary>
        /// -1 marks a role that has not been assigned.
        /// </summary>
        NONE = -1,
        SERVER = 0,
        CLIENT = 1
    }
}
