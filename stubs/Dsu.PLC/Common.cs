// Stand-in for the third-party library Dsu.PLC (Mitsubishi MC protocol over Ethernet), which no
// registry serves: only the members ObroLor.PLC calls. Written from its callers and the public
// description of the MELSEC communication protocol (3E frame, binary).
namespace Dsu.PLC
{
    public enum TransportProtocol { Tcp, Udp }
}

namespace Dsu.PLC.Common
{
    /// <summary>
    /// Published on MxConnection.Subject when a tag is read for the first time or its value changes.
    /// </summary>
    public class TagValueChangedEvent
    {
        public TagValueChangedEvent(object tag) { Tag = tag; }

        public object Tag { get; private set; }
    }
}
