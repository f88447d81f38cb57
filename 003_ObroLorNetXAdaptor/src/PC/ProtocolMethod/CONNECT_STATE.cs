/*
 * Defines the handler class for the CONNECT_STATE protocol code on top of ProtocolShell. The
 * constructor passes the adaptor and position straight to the base, which stores them in xAdaptor_
 * and nPos. ExecuteProtocol overrides the base virtual, so a caller holding a ProtocolShell
 * reference reaches this version.
 */
using

ObroLor.Net.BaseProtocol;

using ObroLor.Net.XAdaptor.PC.WorkMethod;
using nAgent.Core.Config;
using ObroLor.Net.Common;
using System.Xml.Serialization;
using ObroLor.Net.Tool.Device.Action;
using ObroLor.Net.Tool.Device.Device_Protocol;
using ObroLor.Net.Tool.DataBase.Action;
using ObroLor.Net.Synchronization.XError.Base;
using System.Windows.Forms;
using ObroLor.Net.Tool.DataBase.Shell;
using ObroLor.Net.Tool.Device.Work;
using nAgent.Core.Proc;


using ObroLor.GlobalCore.LogFile;
using ObroLor.Net.Common.Windows.IPC;
using ObroLor.Net.Common.Windows.Config;
using ObroLor.Net.BaseProtocol;
using ObroLor.Net.Tool.DataBase.DBInfo;
using ObroLor.Net.Tool.Excel.Config;
using ObroLor.Net.Adaptor.XCommon;
using ObroLor.Net.XAdaptor.XData;
using ObroLor.Net.XAdaptor.PC.ProtocolProc;
using ObroLor.Net.Synchronization.XSession;
using ObroLor.Net.Tool.Excel.Action;
using ObroLor.Net.Tool.Device.Action.Model;


namespace ObroLor.Net.XAdaptor.PC.ProtocolMethod
{
    /// <summary>
    /// Any state this handler uses comes from the inherited xAdaptor_ and nPos fields.
    /// </summary>
    public class CONNECT_STATE : ProtocolShell, IProtocol
    {
        public CONNECT_STATE(XAdaptorPC xAdaptor, int iPos)
           : base(xAdaptor, iPos)
        {
        }

        /// <summary>
        /// Declared with override rather than new, so virtual dispatch through a ProtocolShell
        /// variable lands here.
        /// </summary>
        public override void ExecuteProtocol(BASE_PROTOCOL GET_PROTOCOL, BASE_PROTOCOL.PROTOCOL_CODE CODE, HEADER_PACKET getHeader, object objData)
        {

        }
    }
}
