using System;

namespace ObroLor.PLC.Interface
{
    /// <summary>
    /// All fields are kept as the raw attribute text from the XML; Port and Timeout have to be
    /// converted to numbers by whoever uses them.
    /// </summary>
    public class PLCConnectionInfo
    {
        /// <summary>
        /// PLC Connection 별칭
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// PLC 속한 CPU Type : 'MELSEC' or ...
        /// </summary>
        public string CPUType { get; set; } = string.Empty;

        /// <summary>
        /// PLC Read Write Type
        /// </summary>
        public string RWType { get; set; } = string.Empty;

        /// <summary>
        /// PLC IP Address
        /// </summary>
        public string IP { get; set; } = string.Empty;

        /// <summary>
        /// PLC Port Number
        /// </summary>
        public string Port { get; set; } = string.Empty;

        /// <summary>
        /// TCP or UDP Connection
        /// </summary>
        public string ConnectionType { get; set; } = string.Empty;

        /// <summary>
        /// PLC Timeout
        /// </summary>
        public string Timeout { get; set; } = string.Empty;
    }
}
