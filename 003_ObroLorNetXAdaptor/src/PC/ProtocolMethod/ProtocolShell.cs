/*
 * ProtocolShell is the common base for the PC protocol handlers. At construction it records an
 * XAdaptorPC and an integer position. It also declares the virtual ExecuteProtocol that the
 * subclasses override. Because of this, a caller can keep any handler as a ProtocolShell and
 * dispatch on its runtime type.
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
    public class ProtocolShell
    {
        /// <summary>
        /// The field is public, so code outside the handler hierarchy can read or replace the
        /// adaptor. The constructor stores a null adaptor as is, without any check.
        /// </summary>
        public XAdaptorPC xAdaptor_;
        /// <summary>
        /// The field is protected, so only this class and its subclasses can read the position. It
        /// is stored exactly as passed, with no range check.
        /// </summary>
        protected int nPos;

        /// <summary>
        /// Every subclass shown chains here through base(xAdaptor, iPos), so both fields are set
        /// before any override can run.
        /// </summary>
        public ProtocolShell(XAdaptorPC xAdaptor, int iPos)
        {
            this.xAdaptor_ = xAdaptor;
            this.nPos = iPos;
        }

        /// <summary>
        /// Marked virtual so a subclass can override it. A subclass that does not override it keeps
        /// this base version.
        /// </summary>
        public virtual void ExecuteProtocol(BASE_PROTOCOL GET_PROTOCOL, BASE_PROTOCOL.PROTOCOL_CODE CODE, HEADER_PACKET getHeader, object objData)
        {

        }        
    }
}
