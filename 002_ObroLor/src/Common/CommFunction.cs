using System;
using System.Net.Sockets;
using System.Reactive.Linq;
using System.Windows.Forms;

namespace ObroLor.Common
{
    /// <summary>
    /// Send function과 Recv function 콜백 delegate
    /// </summary>
    public delegate void SendRecvCallEvent(Byte[] sender, ScheduleEvent e);
    /// <summary>
    /// Callback that carries a sender object and its schedule event.
    /// </summary>
    public delegate void SocketCallEvent(Object sender, ScheduleEvent e);
}
