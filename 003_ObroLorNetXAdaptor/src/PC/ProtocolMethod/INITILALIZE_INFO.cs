/*
 * Provides the handler class for the INITILALIZE_INFO code, derived from ProtocolShell and
 * declared to implement IProtocol. Its constructor forwards both arguments unchanged to the base,
 * which stores them. The override of ExecuteProtocol is what a ProtocolShell-typed caller runs for
 * an instance of this class.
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
    /// Holds no fields of its own, so two instances differ only in the adaptor and position stored
    /// by the base.
    /// </summary>
    public class INITILALIZE_INFO : ProtocolShell, IProtocol
    {
        /// <summary>
        /// Adds nothing beyond the base constructor, so neither argument is validated here.
        /// </summary>
        public INITILALIZE_INFO(XAdaptorPC xAdaptor, int iPos)
           : base(xAdaptor, iPos)
        {
        }

        public override void ExecuteProtocol(BASE_PROTOCOL GET_PROTOCOL, BASE_PROTOCOL.PROTOCOL_CODE CODE, HEADER_PACKET getHeader, object objData)
        {

        }
    }
}
