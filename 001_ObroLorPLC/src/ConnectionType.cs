/*
 * Selects which Mitsubishi communication path the manager factory builds.
 */
namespace ObroLor.PLC
{
    public enum ConnectionType
    {
        Mitsubishi_McProtocol,
        Mitsubishi_MxComponent
    }
}
