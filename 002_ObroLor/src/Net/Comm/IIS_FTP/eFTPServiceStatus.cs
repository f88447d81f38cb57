/*
 * Names the states an FTP service connection can be in, with None as zero.
 */
namespace ObroLor.Net.Comm.IIS_FTP
{
    public enum eFTPServiceStatus
    {
        None = 0,
        Unused,
        Connected,
        Disconnected
    }
}
