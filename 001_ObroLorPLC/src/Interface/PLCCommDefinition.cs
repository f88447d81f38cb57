/*
 * Holds the fixed names and enums used to read and interpret the PLC address XML.
 * PLCAddressManager looks up the root, the four section elements and the attribute names by these
 * exact strings, so any change here must match the XML file. PLCAddressTemplate parses its
 * DataType string against eDataType. It also strips InvalidChars from received ASCII text. All of
 * these are static, shared by every caller, and read when the XML is loaded or a value is
 * converted.
 */
namespace ObroLor.PLC.Interface
{
    public static class PLCCommDefinition
    {
        #region Xml Definition

        // Root
        public static string ModelRoot = "PLCAddress";

        // Child Node
        public static string DescriptionRoot = "Description";
        /// <summary>
        /// LoadAddressXML finds the operation section by this exact spelling, so the XML element
        /// must be written the same way.
        /// </summary>
        public static string OpearationAreaRoot = "OpearationArea";
        public static string DataAreaRoot = "DataArea";
        public static string ConnectionInfoRoot = "ConnectionInfo";

        #endregion Xml Definition

        #region Define Delegate

        /// <summary>
        /// Same parameter shape as PLCCommManager.ReceivePLCEvent, an address plus an int value.
        /// </summary>
        public delegate void EventPLCHandler(string address, int value);

        #endregion Define Delegate

        /// <summary>
        /// PLC에서 수신할 불허하는 캐릭터 정의
        /// </summary>
        public static char[] InvalidChars = {
            '\\', '\n', '\r', '@', '#', '$', '%', '^', '&', '*', '!', '(', ')', '┌', '\u0002',
        };

        #region Read/Write Type

        public enum ePLCRWType { Read, Write, ReadWrite }

        #endregion Read/Write Type

        #region Data Type

        /// <summary>
        /// Parsed with Enum.Parse from the DataType attribute, case-sensitive, so "ascii" throws.
        /// </summary>
        public enum eDataType { ASCII, DECIMAL, BIT }

        #endregion Data Type

        #region Area Type

        /// <summary>
        /// AddressSectionCheck tests Data before Operation and returns None when the name is in
        /// neither.
        /// </summary>
        public enum ePLCAreaType { None, Operation, Data }

        #endregion Area Type

        #region Xml Constant(Description)

        public static string DescElement = "Element";
        public static string AttrbName = "Name";
        public static string AttrbDataType = "DataType";
        public static string AttrbDesc = "Desc";

        #endregion Xml Constant(Description)

        #region Xml Constant(Connection Info)

        public static string ConnectionInfoElement = "ConnectionDef";

        /// <summary>
        /// Each name, via ToString(), is read as an attribute key of a ConnectionDef element; a
        /// missing one throws KeyNotFoundException while loading.
        /// </summary>
        public enum eConnectionElem { Name, CPUType, RWType, IP, Port, ConnectionType, Timeout }

        #endregion Xml Constant(Connection Info)

        #region Xml Constant(Address Info)

        public static string AddrElement = "AddressElement";

        /// <summary>
        /// Area and Address are joined into the dictionary key, e.g. "D" + "100" gives "D100".
        /// </summary>
        public static string AttrbAddrArea = "Area";

        public static string AttrbAddrAddress = "Address";
        public static string AttrbAddrLength = "Length";
        public static string AttrbAddrDataName = "DataName";
        public static string AttrbAddrDataType = "DataType";
        public static string AttrbAddrOperation = "Operation";
        public static string AttrbAddrDesc = "Desc";

        #endregion Xml Constant(Address Info)
    }
}
