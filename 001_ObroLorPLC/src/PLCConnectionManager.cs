using System;
using ObroLor.PLC.Interface;
using ObroLor.PLC.Interface.McProtocol;
using ObroLor.PLC.Interface.MxComponent;

namespace ObroLor.PLC
{ 
#if _MK_ICNAPLC || _MK_RASRPLC || _MK_FFUPLC || _MK_ESCPLC || _MK_DCHPLC || _MK_VALPLC || _MK_MFCPLC || _EFEM || _MK_SLAVEPLC || _SKEW
    public class PLCConnectionManager : PLCCommMgrMelsec
    {
        public PLCConnectionManager(string strPLCConnInfoXmlPath)
            : base(strPLCConnInfoXmlPath)
        {
        }
    }
#else
    public static class PLCConnectionManager
    {
        public static bool AddDevices()
        {
            return true;
        }

        #region Interface
        public static PLCCommManager CreateCommManager(ConnectionType type, string strPLCConnInfoXmlPath)
        {
            switch (type)
            {
                case ConnectionType.Mitsubishi_McProtocol: return new PLCCommMcPMgr(strPLCConnInfoXmlPath);
                case ConnectionType.Mitsubishi_MxComponent: return new PLCCommMxCMgr(strPLCConnInfoXmlPath);
                default:
                    throw new Exception("ConnectionType Not Matched.");
            }
        }
        #endregion
    }
#endif
}
