/*
 * Declares three unrelated records with the same eight string properties: Type, IP, Port, ID, PW,
 * SCHEMA, MAC_ADDR and SSPI. Each constructor sets every property to String.Empty, so none starts
 * as null. Because the types share no base, moving settings between them means copying property by
 * property, and Port and SSPI stay text for the consumer to parse.
 */
using System;

namespace ObroLor.Net.DB
{
    /// <summary>
    /// Nothing here checks values: an IP or Port left unset stays an empty string, not null.
    /// </summary>
    public class CMainConnInfo
    {
        public String Type { get; set; }
        public String IP { get; set; }
        public String Port { get; set; }
        public String ID { get; set; }
        public String PW { get; set; }
        public String SCHEMA { get; set; }
        public String MAC_ADDR { get; set; }
        public String SSPI { get; set; }

        /// <summary>
        /// Same empty-string initialisation as the other two constructors; a property added to one
        /// class needs the same line in all three.
        /// </summary>
        public CMainConnInfo()
        {
            this.Type = String.Empty;
            this.IP = String.Empty;
            this.Port = String.Empty;
            this.ID = String.Empty;
            this.PW = String.Empty;
            this.SCHEMA = String.Empty;
            this.MAC_ADDR = String.Empty;
            this.SSPI = String.Empty;
        }
    }

    public class CShortTermConnInfo
    {
        public String Type { get; set; }
        public String IP { get; set; }
        public String Port { get; set; }
        public String ID { get; set; }
        public String PW { get; set; }
        public String SCHEMA { get; set; }
        public String MAC_ADDR { get; set; }
        public String SSPI { get; set; }

        public CShortTermConnInfo()
        {
            this.Type = String.Empty;
            this.IP = String.Empty;
            this.Port = String.Empty;
            this.ID = String.Empty;
            this.PW = String.Empty;
            this.SCHEMA = String.Empty;
            this.MAC_ADDR = String.Empty;
            this.SSPI = String.Empty;
        }
    }

    public class CLongTermConnInfo
    {
        public String Type { get; set; }
        public String IP { get; set; }
        public String Port { get; set; }
        public String ID { get; set; }
        public String PW { get; set; }
        public String SCHEMA { get; set; }
        public String MAC_ADDR { get; set; }
        public String SSPI { get; set; }

        public CLongTermConnInfo()
        {
            this.Type = String.Empty;
            this.IP = String.Empty;
            this.Port = String.Empty;
            this.ID = String.Empty;
            this.PW = String.Empty;
            this.SCHEMA = String.Empty;
            this.MAC_ADDR = String.Empty;
            this.SSPI = String.Empty;
        }
    }
}
