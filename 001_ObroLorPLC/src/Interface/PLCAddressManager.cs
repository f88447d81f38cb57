using ObroLor.Net.Platform.Common.Util.LogMessage;
using static ObroLor.PLC.Model.ModelSetupTemplate;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ObroLor.PLC.Interface
{
    /// <summary>
    /// Holds the address map loaded from one XML file: descriptions, connection settings, and the
    /// operation and data areas, each keyed by area plus address (e.g. "D" + "100" gives "D100").
    /// </summary>
    public class PLCAddressManager
    {
        #region Member

        /// <summary>
        /// Set only from the "AutoConnection" attribute of the ConnectionInfo node when the file
        /// loads; it stays false if the file or its root element is missing.
        /// </summary>
        public bool AutoConnection { get; set; } = false;

        /// <summary>
        /// [Key] Description.Name  | [Value] Description --> This will be needed when we load XML
        /// </summary>
        public Dictionary<string, ModelElementData> DescriptionDictionary { get; set; } = new Dictionary<string, ModelElementData>();

        /// <summary>
        /// [Key] Address  | [Value] Device class which has basic infomation and actual result
        /// </summary>
        public Dictionary<string, PLCAddressTemplate> DataDictionary { get; set; } = new Dictionary<string, PLCAddressTemplate>();

        /// <summary>
        /// [Key] Address  | [Value] Device class which has basic infomation and actual result
        /// </summary>
        public Dictionary<string, PLCAddressTemplate> OperationDictionary { get; set; } = new Dictionary<string, PLCAddressTemplate>();

        /// <summary>
        /// [Key] Connection name  | [Value] Connection information of the PLC
        /// </summary>
        public Dictionary<string, PLCConnectionInfo> ConnInfoDictionary { get; set; } = new Dictionary<string, PLCConnectionInfo>();

        #endregion Member

        /// <summary>
        /// Method     : Constructor
        /// Description: 
        /// </summary>
        /// <param name="strPath"></param>
        public PLCAddressManager(string strPath)
            : base()
        {
            // Load Address.xml
            this.LoadAddressXML(strPath);
        }

        /// <summary>
        /// Data area is checked first, so a name present in both areas reports Data.
        /// </summary>
        public PLCCommDefinition.ePLCAreaType AddressSectionCheck(string strName)
        {
            // Matches DataName, not the dictionary key, so it scans every entry; a name that is
            // not found returns None rather than throwing.
            if (DataDictionary.Values.Where(x => (x.DataName == strName)).ToList().Count > 0)
                return PLCCommDefinition.ePLCAreaType.Data;
            else if (OperationDictionary.Values.Where(x => (x.DataName == strName)).ToList().Count > 0)
                return PLCCommDefinition.ePLCAreaType.Operation;
            else
                return PLCCommDefinition.ePLCAreaType.None;
        }

        /// <summary>
        /// Searches by DataName across all values, not by the area-plus-address key.
        /// </summary>
        public bool IsDataSectionSignal(string strName)
        {
            if (DataDictionary.Values.Where(x => (x.DataName == strName)).ToList().Count > 0) return true;
            else return false;
        }

        public bool IsOperationSectionSignal(string strName)
        {
            if (OperationDictionary.Values.Where(x => (x.DataName == strName)).ToList().Count > 0) return true;
            else return false;
        }

        /// <summary>
        /// Method     : FindAddressElement
        ///
        /// Description: From Address dictionary, search the element which indicates PLC device
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        public PLCAddressTemplate FindDataDicPLCAddressElementByDataName(string strName)
        {
            // 데이터 섹션에서 찾는다
            List<PLCAddressTemplate> listResult = DataDictionary.Values.Where(x => (x.DataName == strName)).ToList();

            // 오퍼레이션 섹션에서 찾는다
            List<PLCAddressTemplate> lstOperation = OperationDictionary.Values.Where(x => (x.DataName == strName)).ToList();

            // 혹시 몰라서 합병해준다
            listResult = listResult.Union(lstOperation).ToList();

            // An unknown name is logged as an exception-level message and yields null; callers
            // must check for null.
            if (listResult.Count == 0)
            {
                MessageOutput.ConsoleWrite("Cannot Find PLC Address which has a name as : " + strName + ".", ConsoleColor.Red, LogMessageLevel.Exception);
                return null;
            }

            // Data-area entries come first in the union, so a name found in both areas returns the
            // data-area entry.
            return listResult[0];
        }

        /// <summary>
        /// Method     : FindAddressElement
        ///
        /// Description: From Address dictionary, search the element which indicates PLC device
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        public PLCAddressTemplate FindOperationPLCAddressElementByDataName(string strName)
        {
            // 오퍼레이션 섹션에서 찾는다
            List<PLCAddressTemplate> lstOperation = OperationDictionary.Values.Where(x => (x.DataName == strName)).ToList();

            // A miss is logged here as well, so a lookup through FindPLCAddressElementByDataName
            // that fails in both areas logs twice.
            if (lstOperation.Count == 0)
            {
                MessageOutput.ConsoleWrite("Cannot Find PLC Address which has a name as : " + strName + ".", ConsoleColor.Red, LogMessageLevel.Exception);
                return null;
            }

            return lstOperation[0];
        }

        /// <summary>
        /// Method     : FindAddressElement
        ///
        /// Description: From Address dictionary, search the element which indicates PLC device
        /// </summary>
        /// <param name="strPLCAddress"></param>
        /// <returns></returns>
        public PLCAddressTemplate FindPLCOperationTemplateElementByPLCDevice(string strPLCAddress)
        {
            // 오퍼레이션 섹션에서 찾는다
            List<PLCAddressTemplate> lstOperation = OperationDictionary.Values.Where(x => (x.PLCAddress == strPLCAddress)).ToList();

            // Matches on the combined area-plus-address text, e.g. "D100", and returns null
            // without logging.
            if (lstOperation.Count == 0) return null;
            else return lstOperation[0];
        }

        /// <summary>
        /// Method     : FindAddressElement
        ///
        /// Description: From Address dictionary, search the element which indicates PLC device
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public PLCAddressTemplate FindPLCAddressElement(string strKey)
        {
            // The key is area plus address exactly as written in the XML, e.g. "D100"; the data
            // area wins when both dictionaries hold the key.
            PLCAddressTemplate xResult = null;

            if (DataDictionary.ContainsKey(strKey)) xResult = DataDictionary[strKey];
            else if (OperationDictionary.ContainsKey(strKey)) xResult = OperationDictionary[strKey];

            return xResult;
        }

        /// <summary>
        /// Method     : FindAddressElement
        ///
        /// Description: From Address dictionary, search the element which indicates PLC device
        /// </summary>
        /// <param name="strDataName"></param>
        /// <returns></returns>
        public PLCAddressTemplate FindPLCAddressElementByDataName(string strDataName)
        {
            // The data-area search already covers the operation area, so the second lookup can
            // only repeat a miss.
            PLCAddressTemplate xResult = this.FindDataDicPLCAddressElementByDataName(strDataName);

            if (xResult == null) xResult = this.FindOperationPLCAddressElementByDataName(strDataName);

            return xResult;
        }

        /// <summary>
        /// Method     : FindAddressElementByAssociatedKey
        ///
        /// Description: From Address dictionary, search the element which indicates Associated Key Address
        /// </summary>
        /// <param name="strKeyAddress"></param>
        /// <param name="dicResult"></param>
        /// <returns></returns>
        public PLCAddressTemplate FindPLCAddressElementByAssociatedKeyAddress(string strKeyAddress, Dictionary<string, PLCAddressTemplate> dicResult)
        {
            // Finds the template whose address range covers the key: with Address 100 and Length
            // 3, the keys "D100", "D101" and "D102" all match the same entry.
            List<PLCAddressTemplate> lstResult = dicResult.Values.Where(addrTmplt => addrTmplt.IsMyAssociation(strKeyAddress)).ToList();

            if (lstResult.Count > 0) return lstResult[0];
            else return null;
        }

        #region Load XML

        /// <summary>
        /// Parsing XML file (Address.xml)
        /// </summary>
        /// <param name="strXmlPath"></param>
        private void LoadAddressXML(string strXmlPath)
        {
            // A missing file or root element leaves all dictionaries as they were, empty when
            // called from the constructor, and AutoConnection stays false.
            if (!File.Exists(strXmlPath)) return;

            XDocument xDoc = XDocument.Load(strXmlPath);
            XElement xERoot = xDoc.Element(PLCCommDefinition.ModelRoot);

            // The root element name must match PLCCommDefinition.ModelRoot exactly, since XML
            // names are case-sensitive.
            if (xERoot == null) return;

            // Fresh dictionaries replace the old ones so that a reload never mixes entries from
            // two files.
            this.DescriptionDictionary = new Dictionary<string, ModelElementData>();
            this.DataDictionary = new Dictionary<string, PLCAddressTemplate>();
            this.OperationDictionary = new Dictionary<string, PLCAddressTemplate>();
            this.ConnInfoDictionary = new Dictionary<string, PLCConnectionInfo>();

            // Any of these nodes may be null; the description and connection loaders throw on a
            // missing node, while the address loader catches the error and only logs it.
            XElement xERootDesc = xERoot.Element(PLCCommDefinition.DescriptionRoot);
            XElement xERootConnInfo = xERoot.Element(PLCCommDefinition.ConnectionInfoRoot);
            XElement xERootOpt = xERoot.Element(PLCCommDefinition.OpearationAreaRoot);
            XElement xERootData = xERoot.Element(PLCCommDefinition.DataAreaRoot);

            // Load Desc
            this.LoadXmlDataForDescTemplate(xERootDesc, this.DescriptionDictionary);

            // Load ConnInfoTemplate
            this.LoadXmlDataForConninfoTemplate(xERootConnInfo, this.ConnInfoDictionary);

            // Load OperationTemplate
            this.LoadXmlDataForDataTemplate(xERootOpt, this.OperationDictionary);

            // Load DataTemplate
            this.LoadXmlDataForDataTemplate(xERootData, this.DataDictionary);

            // Requires the ConnectionInfo node to carry an AutoConnection attribute holding "True"
            // or "False"; a missing attribute throws here, after all dictionaries are already
            // filled.
            AutoConnection = Convert.ToBoolean(xERootConnInfo.Attribute("AutoConnection").Value);

            return;
        }

        /// <summary>
        /// Method     : LoadXmlData
        ///
        /// Description: Extract data from xml node. 
        /// </summary>
        /// <param name="xElemRoot"></param>
        /// <param name="dicResult"></param>
        private void LoadXmlDataForDescTemplate(XElement xElemRoot, Dictionary<string, ModelElementData> dicResult)
        {
            // Child elements with any other name are skipped; a repeated Name attribute makes Add
            // throw and stops the load.
            foreach (XElement xElem in xElemRoot.Elements())
            {
                // Load Element
                if (xElem.Name != PLCCommDefinition.DescElement) continue;

                // Values from Attribute
                string strElemName = string.Empty;
                // Attributes that are absent stay empty, so an element without a Name is stored
                // under the empty key.
                string strElemType = string.Empty;
                string strElemDesc = string.Empty;

                // Get attributes value from Address element
                this.GetDescAttributes(xElem, ref strElemName, ref strElemType, ref strElemDesc);

                // Save
                dicResult.Add(strElemName, new ModelElementData
                {
                    Name = strElemName,
                    DataType = strElemType,
                    Desc = strElemDesc
                });
            }
        }

        /// <summary>
        /// Method     : GetAddrAttributes
        ///
        /// Description: load attributes of "Desc". 
        /// </summary>
        /// <param name="xElem"></param>
        /// <param name="strName"></param>
        /// <param name="strType"></param>
        /// <param name="strDesc"></param>
        private void GetDescAttributes(XElement xElem, ref string strName, ref string strType, ref string strDesc)
        {
            // Init
            strName = string.Empty;
            // The ref parameters are reset so values from an earlier element never carry over.
            strType = string.Empty;
            strDesc = string.Empty;

            foreach (XAttribute xAttrb in xElem.Attributes())
            {
                // Unknown attributes are ignored; if an attribute name repeats, the last one wins.
                if (xAttrb.Name == PLCCommDefinition.AttrbName) strName = xAttrb.Value;
                else if (xAttrb.Name == PLCCommDefinition.AttrbDataType) strType = xAttrb.Value;
                else if (xAttrb.Name == PLCCommDefinition.AttrbDesc) strDesc = xAttrb.Value;
            }
        }

        /// <summary>
        /// Method     : LoadXmlData
        ///
        /// Description: Extract data from xml node. 
        /// </summary>
        /// <param name="xElemRoot"></param>
        /// <param name="dicResult"></param>
        private void LoadXmlDataForConninfoTemplate(XElement xElemRoot, Dictionary<string, PLCConnectionInfo> dicResult)
        {
            // Each ConnectionDef needs all seven eConnectionElem attributes, spelled exactly like
            // the enum names; a missing one throws KeyNotFoundException, and this loader has no
            // catch.
            foreach (XElement xElem in xElemRoot.Elements())
            {
                // Load Element
                if (xElem.Name != PLCCommDefinition.ConnectionInfoElement) continue;

                // A new dictionary per element, because GetAddrAttributes uses Add and would throw
                // on keys left over from the previous element.
                Dictionary<string, string> dicConnValue = new Dictionary<string, string>();

                // Get attributes value from Address element
                this.GetAddrAttributes(xElem, dicConnValue);

                // Save
                dicResult.Add(dicConnValue[PLCCommDefinition.eConnectionElem.Name.ToString()], new PLCConnectionInfo
                {
                    Name = dicConnValue[PLCCommDefinition.eConnectionElem.Name.ToString()],
                    CPUType = dicConnValue[PLCCommDefinition.eConnectionElem.CPUType.ToString()],
                    RWType = dicConnValue[PLCCommDefinition.eConnectionElem.RWType.ToString()],
                    IP = dicConnValue[PLCCommDefinition.eConnectionElem.IP.ToString()],
                    Port = dicConnValue[PLCCommDefinition.eConnectionElem.Port.ToString()],
                    ConnectionType = dicConnValue[PLCCommDefinition.eConnectionElem.ConnectionType.ToString()],
                    Timeout = dicConnValue[PLCCommDefinition.eConnectionElem.Timeout.ToString()]
                });
            }

        }
        /// <summary>
        /// Method     : LoadXmlData
        ///
        /// Description: Extract data from xml node. 
        /// </summary>
        /// <param name="xElemRoot"></param>
        /// <param name="dicResult"></param>
        private void LoadXmlDataForDataTemplate(XElement xElemRoot, Dictionary<string, PLCAddressTemplate> dicResult)
        {
            // Any failure, such as a missing attribute, a duplicate key, or a non-numeric Length
            // or Address, ends the whole section at that element: earlier entries stay loaded,
            // later ones are skipped, and only a debug message is written.
            try
            {
                // Every AddressElement needs Area, Address, Length, DataName, DataType, Operation
                // and Desc; the key is Area + Address, so the same start address appearing twice
                // aborts the rest of the section.
                foreach (XElement xElem in xElemRoot.Elements())
                {
                    // Load Element
                    if (xElem.Name != PLCCommDefinition.AddrElement) continue;

                    // Built fresh per element for the same reason as in the connection loader.
                    Dictionary<string, string> dicAddrValue = new Dictionary<string, string>();

                    // Get attributes value from Address element
                    this.GetAddrAttributes(xElem, dicAddrValue);

                    // Save
                    dicResult.Add(dicAddrValue[PLCCommDefinition.AttrbAddrArea] + dicAddrValue[PLCCommDefinition.AttrbAddrAddress], new PLCAddressTemplate()
                    {
                        Area = dicAddrValue[PLCCommDefinition.AttrbAddrArea],
                        Address = dicAddrValue[PLCCommDefinition.AttrbAddrAddress],
                        Length = dicAddrValue[PLCCommDefinition.AttrbAddrLength],
                        DataName = dicAddrValue[PLCCommDefinition.AttrbAddrDataName],
                        DataType = dicAddrValue[PLCCommDefinition.AttrbAddrDataType],
                        Operation = dicAddrValue[PLCCommDefinition.AttrbAddrOperation],
                        Desc = dicAddrValue[PLCCommDefinition.AttrbAddrDesc],
                    });

                    // Get Association Key
                    dicResult[dicAddrValue[PLCCommDefinition.AttrbAddrArea] + dicAddrValue[PLCCommDefinition.AttrbAddrAddress]].SetAssocationKeys();
                }
            }
            catch (Exception ex)
            {
                // Logged at Debug level only, so a partly loaded area can go unnoticed.
                MessageOutput.ConsoleWrite(
                    "Error occured in LoadXmlDataForDataTemplate. \n - Error Message: " + ex.Message
                    , ConsoleColor.White
                    , LogMessageLevel.Debug);
            }

        }
        /// <summary>
        /// Method     : GetAddrAttributes
        ///
        /// Description: load attributes of "Address XML". 
        /// </summary>
        /// <param name="xElem"></param>
        /// <param name="dicValue"></param>
        private void GetAddrAttributes(XElement xElem, Dictionary<string, string> dicValue)
        {
            // Add throws on a duplicate key; XML itself forbids duplicate attribute names on one
            // element.
            foreach (XAttribute xAttrb in xElem.Attributes()) dicValue.Add(xAttrb.Name.ToString(), xAttrb.Value);
        }
        #endregion Load XML
    }
}
