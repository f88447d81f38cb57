namespace ObroLor.Net.Comm
{
    /// <summary>
    /// The codes run -1, 0, 1; NONE marks a socket with no role set, while the zero value means
    /// SERVER.
    /// </summary>
    public enum SOCKET_TYPE // AF_INET Initialize Setting
    {
        NONE = -1,
        SERVER,      // Server Socket
        CLIENT       // Client Socket
    };
}
