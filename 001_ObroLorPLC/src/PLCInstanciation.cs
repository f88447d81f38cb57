/*
 * Maps a ConnectionType to the matching PLCCommManager subclass, passing the configuration file
 * path through; any other type returns null, so callers must check for null.
 */
using ObroLor.PLC.Interface;
using ObroLor.PLC.Interface.McProtocol;
using ObroLor.PLC.Interface.MxComponent;

namespace ObroLor.PLC
{
    public static class PLCInstanciation
    {
        public static PLCCommManager CreatePLCCommManager(ConnectionType type, string strConfigFilePath)
        {
            switch (type)
            {
                case ConnectionType.Mitsubishi_McProtocol:
                    return new PLCCommMcPMgr(strConfigFilePath);
                case ConnectionType.Mitsubishi_MxComponent:
                    return new PLCCommMxCMgr(strConfigFilePath);
                default:
                    return null;
            }
        }
    }
}
