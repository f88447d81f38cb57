/*
 * Loads connection settings for a main and a long-term database from an XML file into string
 * properties, and builds a SQL Server connection string from them. ReadConfig fills the properties
 * from the first DBConnInfo element. It copies each child element whose name matches a property
 * and reads the LongTermInfo block by position. GetConnectionStatement then picks the main or
 * long-term set and assembles the string. ReadConfig must run, or the properties must be set
 * directly, before GetConnectionStatement, because it calls IndexOf on SSPI or LSSPI.
 */
using System.Reflection;
using System.IO;
using System.Xml;
using System;

namespace ObroLor.Net.DB
{
    /// <summary>
    /// read Configure File
    /// </summary>
    public class XDBConnInfo
    {
        /// <summary>
        /// These properties describe the main database and are set by reflection from same-named
        /// elements; Type must exactly name an XDBConnManager.eDbType member.
        /// </summary>
        public string Type { get; set; }
        public string IP { get; set; }
        public string Port { get; set; }
        public string ID { get; set; }
        public string PW { get; set; }
        public string SCHEMA { get; set; }
        public string MAC_ADDR { get; set; }
        public string SSPI { get; set; }
        public string UTSI { get; set; }
        /// <summary>
        /// Parsed from UTSI while reading LongTermInfo; when true, XDBConnManager reuses the main
        /// connection for the long-term category.
        /// </summary>
        public bool UTSI_STATE { get; private set; }

        /// <summary>
        /// Filled by position from the LongTermInfo block: children 1 to 8 give LType, LIP, LPort,
        /// LID, LPW, LSCHEMA, LMAC_ADDR and LSSPI, in that order.
        /// </summary>
        public string LType { get; set; }
        public string LIP { get; set; }
        public string LPort { get; set; }
        public string LID { get; set; }
        public string LPW { get; set; }
        public string LSCHEMA { get; set; }
        public string LMAC_ADDR { get; set; }
        public string LSSPI { get; set; }

        public XDBConnInfo()
        {
        }

        public bool ReadConfig(string strPath)
        {
            try
            {
                XmlDocument XMLdocument = new XmlDocument();
                // With no resolver, Load does not fetch external resources such as DTDs referenced
                // by the file.
                XMLdocument.XmlResolver = null;
                XmlNodeList XMLnodelist;

                Type thisType = typeof(XDBConnInfo);

                // The stream is closed as soon as Load returns or throws.
                using (FileStream fsRead = new FileStream(strPath, FileMode.Open, FileAccess.Read))
                    XMLdocument.Load(fsRead);

                // Only the first DBConnInfo element is read; if there is none, XMLnode is null
                // and the loop throws, and the method returns false.
                XMLnodelist = XMLdocument.GetElementsByTagName(INFO_STRUCTURE.DBConnInfo.ToString());

                XmlNode XMLnode = XMLnodelist.Item(0);

                foreach(XmlNode XMLn in XMLnode.ChildNodes)
                {
                    string strNodeName = XMLn.Name;

                    // LongTermInfo is read by position rather than by name, so its children's
                    // element names are ignored and only their order counts.
                    if (strNodeName.CompareTo("LongTermInfo") == 0)
                    {
                        if (XMLn.HasChildNodes == false) throw new Exception("[LongTermInfo] Has no entries.");
                        // Exactly nine child nodes are required; an XML comment inside the block
                        // also counts as a child, so it breaks the count and ReadConfig returns
                        // false.
                        if (XMLn.ChildNodes.Count != 9) throw new Exception("[LongTermInfo] Entries do not match.");

                        UTSI = XMLn.ChildNodes[0].InnerText;
                        // Convert.ToBoolean accepts "True" or "False" in any case; any other text
                        // throws a FormatException, so ReadConfig returns false.
                        UTSI_STATE = Convert.ToBoolean(UTSI);
                        LType = XMLn.ChildNodes[1].InnerText;
                        LIP = XMLn.ChildNodes[2].InnerText;
                        LPort = XMLn.ChildNodes[3].InnerText;
                        LID = XMLn.ChildNodes[4].InnerText;
                        LPW = XMLn.ChildNodes[5].InnerText;
                        LSCHEMA = XMLn.ChildNodes[6].InnerText;
                        LMAC_ADDR = XMLn.ChildNodes[7].InnerText;
                        LSSPI = XMLn.ChildNodes[8].InnerText;
                    }
                    else
                    {
                        // Any other element is matched to a public property by exact,
                        // case-sensitive name. For example, <IP>srv</IP> sets IP to "srv", while
                        // <ip> or a comment node finds no property and is skipped. Properties with
                        // no element keep their earlier values.
                        PropertyInfo p = thisType.GetProperty(strNodeName);

                        if (p != null) p.SetValue(this, XMLn.InnerText);
                    }
                }
            }
            catch (Exception xException)
            {
                // Every failure, from a missing file to a bad LongTermInfo block, is reported only
                // by this console line and the false result; properties set before the failure
                // keep their new values.
                Console.WriteLine("DB Connection Info. Reading Error : " + xException.Message);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the connection string for the chosen category, or an empty string for any type
        /// other than MS_SQL.
        /// </summary>
        public string GetConnectionStatement(XDBConnManager.eDbType eType, XDBConnManager.eConnCategory eConn)
        {
            string strResult = string.Empty;
            bool bSspi = true;

            string pIP = string.Empty;
            string pPort = string.Empty;
            string pSchema = string.Empty;
            string pID = string.Empty;
            string pPW = string.Empty;

            switch(eConn)
            {
                case XDBConnManager.eConnCategory.Main:
                    // The exact text "False" anywhere in SSPI selects a SQL login; anything else,
                    // including "false", keeps integrated security.
                    if (SSPI.IndexOf("False") >= 0) bSspi = false;

                    pIP = IP;
                    pPort = Port;
                    pSchema = SCHEMA;
                    pID = ID;
                    pPW = PW;
                    break;

                case XDBConnManager.eConnCategory.LongTerm:
                    if (LSSPI.IndexOf("False") >= 0) bSspi = false;

                    pIP = LIP;
                    pPort = LPort;
                    pSchema = LSCHEMA;
                    pID = LID;
                    pPW = LPW;
                    break;
            }            

            switch (eType)
            {
                case XDBConnManager.eDbType.MS_SQL:
                    if (bSspi == false)
                    {
                        // For example, IP "srv", Port "1433", SCHEMA "Main", ID "u" and PW "p"
                        // give "Data Source = srv,1433; Initial Catalog = Main; User ID = u;
                        // Password = p; MultipleActiveResultSets=True;".
                        strResult = "Data Source = " + pIP + "," + pPort + "; Initial Catalog = " + pSchema + "; User ID = " + pID + "; Password = " + pPW + "; MultipleActiveResultSets=True;";
                    }
                    else
                    {
                        // Integrated security logs in as the Windows account of the running
                        // process, so ID and PW are left out.
                        strResult = "Data Source = " + pIP + "," + pPort + "; Initial Catalog = " + pSchema + "; Integrated Security = SSPI; MultipleActiveResultSets=True;";
                    }

                    break;
                default:
                    break;
            }

            return strResult;
        }

        /// <summary>
        /// ReadConfig uses DBConnInfo as the tag name of the settings element; the other members
        /// are not read in this class.
        /// </summary>
        public enum INFO_STRUCTURE
        {
            DBConnInfo, IP, Port, ID, PW, DB_CONN, MAC_ADDR, SSPI, UTSI
        }
    }
}
