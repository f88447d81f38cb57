namespace ObroLor.PLC
{
    /// <summary>
    /// Both values currently create the same McProtocol manager.
    /// </summary>
    public enum ConnectionType
    {
        Mitsubishi_McProtocol,
        Mitsubishi_MxComponent
    }
}
