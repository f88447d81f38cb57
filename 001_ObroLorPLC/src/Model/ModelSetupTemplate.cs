/*
 * Holds a model template read from XML as two name-keyed dictionaries of element definitions:
 * descriptions (aliases) and data elements. The same class also serves as one record.
 * GetNewModelStructure deep-copies the template so each record gets its own ModelElementData
 * objects, whose Value strings are filled in and then converted to the declared type through
 * RValue. GetSaveModelColName and GetSaveModelValue turn the data dictionary back into a delimited
 * header line and a delimited value line.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;

using ObroLor.Net.Platform.Common.Util;
using ObroLor.Net.Platform.Common.Util.LogMessage;

namespace ObroLor.PLC.Model
{
    public class ModelSetupTemplate
    {
        #region Member Variable

        /// <summary>
        /// Alias dictionary 
        /// </summary>
        public Dictionary<string, ModelElementData> ModelDescriptionDictionary { get; set; }

        /// <summary>
        /// Model parameter data ditionary
        /// </summary>
        public Dictionary<string, ModelElementData> ModelDataDictionary { get; set; }

        #endregion

        #region Constructor
        public ModelSetupTemplate(ModelSetupTemplate model)
        {
            this.ModelDescriptionDictionary = this.CloneDictionary(model.ModelDescriptionDictionary);
            this.ModelDataDictionary = this.CloneDictionary(model.ModelDataDictionary);
        }

        /// <summary>
        /// A missing file or a wrong root element leaves both dictionaries empty instead of
        /// throwing.
        /// </summary>
        public ModelSetupTemplate(string strTemplatePath)
        {
            this.ModelDescriptionDictionary = new Dictionary<string, ModelElementData>();
            this.ModelDataDictionary = new Dictionary<string, ModelElementData>();

            this.LoadXmlConfig(strTemplatePath);
        }

        public ModelElementData GetPrimaryKey()
        {
            // If several elements are marked, the first in dictionary order wins; null comes back
            // only when none is marked, which LoadXmlDataForTemplate rules out for a non-empty
            // section.
            List<ModelElementData> lstPrimary =
                this.ModelDataDictionary.Values.Where(x => x.IsIDKey == true).ToList();

            return (lstPrimary.Count > 0) ? lstPrimary[0] : null;
        }

        public ModelElementData FindKey(string strName)
        {
            // An unknown name throws KeyNotFoundException.
            return this.ModelDataDictionary[strName];
        }

        public string GetSaveModelColName()
        {
            string strResult = string.Empty;

            // The delimiter is appended after every name and the last character is then removed;
            // e.g. names ID and Name with a comma give "ID,Name," and then "ID,Name". The
            // dictionary needs at least one element, since Remove(-1, 1) on an empty string
            // throws.
            foreach (var item in this.ModelDataDictionary.Values)
            {
                strResult += item.Name + ModelTemplateDefinition.ModelFileDelimiter;
            }

            strResult = strResult.Remove(strResult.Length - 1, 1);
            return strResult;
        }

        public string GetSaveModelValue()
        {
            string strResult = string.Empty;

            foreach (var item in this.ModelDataDictionary.Values)
            {
                // Same joining as the header, in the same element order; an empty Value gives an
                // empty field between delimiters.
                strResult += item.Value + ModelTemplateDefinition.ModelFileDelimiter;
            }

            strResult = strResult.Remove(strResult.Length - 1, 1);
            return strResult;
        }

        #endregion

        #region Internal class.
        public class ModelElementData
        {
            #region Member Variable
            private string InternalValue { get; set; } = string.Empty;

            public string Name { get; set; } = string.Empty;
            public string DataType { get; set; } = string.Empty;
            public string Desc { get; set; } = string.Empty;

            private object objConvertedValue = null;

            public bool IsIDKey { get; set; } = false;
            #endregion

            #region Constructor

            public ModelElementData() { }
            /// <summary>
            /// DataType is copied before Value because the Value setter reads DataType to choose
            /// boolean handling; ChangeType then fills the converted object for the copy.
            /// </summary>
            public ModelElementData(ModelElementData model)
            {
                this.Name = model.Name;
                this.DataType = model.DataType;
                this.Desc = model.Desc;

                this.Value = model.Value;
                this.IsIDKey = model.IsIDKey;

                this.ChangeType();
            }

            #endregion

            public string Value
            {
                get
                {
                    return this.InternalValue;
                }
                set
                {
                    var sValue = value;
                    var type = CommonUtil.GetType(this.DataType);

                    if (type == typeof(bool))
                    {
                        // Normalizing to "1" or "0" happens only when the element already holds
                        // non-blank text, since this check reads the current Value, not the
                        // incoming one. Otherwise the text is stored as given. E.g. a fresh
                        // boolean element set to "True" keeps "True"; setting it afterwards to
                        // "abc" stores "0".
                        if (!string.IsNullOrWhiteSpace(this.Value))
                        {
                            // What ChangeType takes as true ("True", "true", "1", ...) is stored as "1".
                            bool result = false;
                            int nResult = 0;
                            var nValue = ((bool.TryParse(sValue, out result) && result) || (int.TryParse(sValue, out nResult) && nResult != 0)) ? 1 : 0;
                            this.InternalValue = nValue.ToString();
                        }
                        else
                            this.InternalValue = sValue;
                    }
                    else
                        this.InternalValue = sValue;
                }
            }

            public object RValue
            {
                get
                {
                    // Conversion is redone on every read, so the result follows the latest Value;
                    // when it fails, or a non-boolean Value is empty, the object from the last
                    // successful conversion is returned, or null if there was none.
                    this.ChangeType(); return this.objConvertedValue;
                }
            }

            private void ChangeType()
            {
                try
                {
                    var type = CommonUtil.GetType(this.DataType);
                    string value = this.Value;

                    if (string.IsNullOrEmpty(value) && type != typeof(bool))
                        return;

                    // Booleans are turned into "True" or "False" first because Convert.ChangeType
                    // only parses those words. Blank gives false, and an integer gives true unless
                    // it is 0; e.g. "1" becomes "True", then true. Other text passes through
                    // unchanged and fails to convert.
                    if (type == typeof(bool))
                    {
                        if (!string.IsNullOrWhiteSpace(this.Value))
                        {
                            bool result = false;
                            int nResult = 0;

                            if (bool.TryParse(this.Value, out result))
                                value = result.ToString();
                            else if (int.TryParse(this.Value, out nResult))
                                value = (nResult == 0) ? false.ToString() : true.ToString();
                        }
                        else
                            value = false.ToString();
                    }

                    // Any failure, including a DataType that CommonUtil.GetType resolves to null,
                    // is caught and logged.
                    this.objConvertedValue = Convert.ChangeType(value, type);
                }
                catch (Exception ex)
                {
                    MessageOutput.ConsoleWrite("Converting Error on <" + this.Name + ">, Value: " + this.Value + ". \n - Error Message: " + ex.Message, ConsoleColor.Red);
                }
            }
        }

        #endregion

        #region XML Load/Create
        private void LoadXmlConfig(string strXmlPath)
        {
            if (!File.Exists(strXmlPath))
                return;

            var doc = XDocument.Load(strXmlPath);
            var root = doc.Element(ModelTemplateDefinition.ModelRoot);

            if (root == null) return;

            var descript = root.Element(ModelTemplateDefinition.DescriptionRoot);
            var ds = root.Element(ModelTemplateDefinition.DSRoot);

            this.LoadXmlDataForTemplate(descript, this.ModelDescriptionDictionary);
            this.LoadXmlDataForTemplate(ds, this.ModelDataDictionary);

        }

        public void LoadXmlDataForTemplate(XElement xElemRoot, Dictionary<string, ModelElementData> dicResult)
        {
            // Only children named ModelTemplateDefinition.Element are read, and text equal to
            // IDKeyMark marks the ID key. Entries are keyed by their name attribute, so two
            // elements with the same name, or two without one (both ""), make Add throw.
            foreach (var xElem in xElemRoot.Elements())
            {
                if (xElem.Name != ModelTemplateDefinition.Element)
                    continue;

                string Name = string.Empty;
                string DataType = string.Empty;
                string Desc = string.Empty;

                var strCheck = xElem.Value;

                bool bIDKey = strCheck == ModelTemplateDefinition.IDKeyMark ? true : false;

                GetAttributes(xElem, ref Name, ref DataType, ref Desc);
                dicResult.Add(Name, new ModelElementData { Name = Name, DataType = DataType, Desc = Desc, IsIDKey = bIDKey });
            }

            // With no element marked in this section the first one is the key; an empty section
            // has none.
            if (dicResult.Count > 0 && !dicResult.Values.Any(x => x.IsIDKey))
            {
                dicResult[dicResult.Keys.ElementAt(0)].IsIDKey = true;
            }
        }

        private void GetAttributes(XElement xElem, ref string strName, ref string strType, ref string strDesc)
        {
            // Each output starts empty so a missing attribute yields an empty string; attributes
            // with other names are ignored.
            strName = string.Empty;
            strType = string.Empty;
            strDesc = string.Empty;


            foreach (var xAttr in xElem.Attributes())
            {
                if (xAttr.Name == ModelTemplateDefinition.AttrbName)
                    strName = xAttr.Value;
                else if (xAttr.Name == ModelTemplateDefinition.AttrbDataType)
                    strType = xAttr.Value;
                else if (xAttr.Name == ModelTemplateDefinition.AttrbDesc)
                    strDesc = xAttr.Value;
            }
        }

        public ModelSetupTemplate GetNewModelStructure()
        {
            // Copies the current Value texts along with the definitions.
            return new ModelSetupTemplate(this);
        }

        private Dictionary<string, ModelElementData> CloneDictionary(Dictionary<string, ModelElementData> dicOrg)
        {
            Dictionary<string, ModelElementData> newdic = new Dictionary<string, ModelElementData>();

            foreach (var key in dicOrg.Keys)
            {
                // Each element is copied into a new object, so changing a record never alters the
                // template or another record; keys are added in the source's order.
                newdic.Add(key, new ModelElementData(dicOrg[key]));
            }

            return newdic;

        }
        #endregion
    }
}
