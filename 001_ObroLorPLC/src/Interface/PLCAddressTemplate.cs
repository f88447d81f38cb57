using ObroLor.Net.Platform.Common.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObroLor.PLC.Interface
{
    /// <summary>
    /// Class      : PLCAddressTemplate
    ///
    /// Description: Address defining(xml mapping class)
    /// </summary>--------------------------------------
    public class PLCAddressTemplate
    {
        #region Members

        // ***** Mandatory for XML mapping

        /// <summary>
        /// Area of PLC address (ex: D, M, ...) <br/>
        /// : 'D', 'W', 'M'
        /// </summary>
        public string Area { get; set; } = string.Empty;

        /// <summary>
        /// Address of PLC address (ex: 1234) <br/>
        ///  : 100,5888,4777,...
        /// </summary>
        public string Address { get; set; } = string.Empty;

        /// <summary>
        /// Data Length
        /// </summary>
        public string Length { get; set; } = string.Empty;

        /// <summary>
        /// Data nickname of PLC Address
        /// </summary>
        public string DataName { get; set; } = string.Empty;

        /// <summary>
        /// Data Type of this PLC Address : ASCII, DECIMAL, BIT
        /// </summary>
        public string DataType { get; set; } = string.Empty;

        /// <summary>
        /// Whether has a operation or not : 1 if the operation is needed, 2 if the operation is not needed
        /// </summary>
        public string Operation { get; set; } = string.Empty;

        /// <summary>
        /// Description : Device Description
        /// </summary>
        public string Desc { get; set; } = string.Empty;

        // ********** end of Mandatory for XML mapping

        /// <summary>
        /// Associated PLC address
        /// </summary>
        private List<string> AssociatedAddress { get; set; } = null;

        /// <summary>
        /// Value of PLC address
        /// </summary>
        private List<int> KeyAddressValues { get; set; } = null;

        #endregion Members

        /// <summary>
        /// Method     : Constructor
        ///
        /// Description: 
        /// </summary>
        public PLCAddressTemplate() : base()
        {
        }

        #region Methods

        /// <summary>
        /// Method     : UpdatePLCValue
        ///
        /// Description: Update value by associated address key
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="nValue"></param>
        public void UpdateValue(string strKey, int nValue)
        {
            // strKey must be one of this template's associated addresses: IndexOf returns -1 for
            // an unknown key and the indexer then throws ArgumentOutOfRangeException.
            // SetAssocationKeys must have run first, or the lists are null.
            int iIndex = this.AssociatedAddress.IndexOf(strKey);
            this.KeyAddressValues[iIndex] = nValue;
        }

        /// <summary>
        /// Method     : SetValue
        ///
        /// Description: Set value by value
        /// </summary>
        /// <param name="strValue"></param>
        public void SetStringValue(string strValue)
        {
            // Values are written from index 0 and anything past the input length is cleared to
            // 0; input longer than Length throws.
            List<int> nValues = new List<int>();

            // Length must be numeric even though this method does not use it; a non-numeric value
            // throws here.
            int nLength = Convert.ToInt32(this.Length);
            // DataType must match an eDataType name exactly (case-sensitive); BIT takes its value
            // like DECIMAL, 0 or 1.
            PLCCommDefinition.eDataType datatype = (PLCCommDefinition.eDataType)Enum.Parse(typeof(PLCCommDefinition.eDataType), this.DataType);

            if (datatype == PLCCommDefinition.eDataType.ASCII)
            {
                // ASCII input is taken as a hex string and each byte becomes one slot.
                nValues = CommonUtil.HexStringToBytes(strValue).Select(value => Convert.ToInt32(value)).ToList();
            }
            else if (datatype == PLCCommDefinition.eDataType.DECIMAL || datatype == PLCCommDefinition.eDataType.BIT)
            {
                // A blank string stores 0; any other non-integer text throws FormatException.
                int nResult = string.IsNullOrWhiteSpace(strValue) ? 0 : Convert.ToInt32(strValue);

                nValues.Add(nResult);
            }

            // 특정값의 갯수 전달이 용이하지 않다면 >> 맴버 List들을 0으로 초기화하여 아래와같이 완료하면됩니다. 
            for (int iIndex = 0; iIndex < nValues.Count; iIndex++) this.KeyAddressValues[iIndex] = nValues[iIndex];
            for (int iIndex = nValues.Count; iIndex < this.KeyAddressValues.Count; iIndex++) this.KeyAddressValues[iIndex] = 0;
        }

        /// <summary>
        /// Method     : SetAssociatedValue
        ///
        /// Description: Set associated value by value
        /// </summary>
        /// <param name="nValue"></param>
        public void SetAssociatedValue(int nValue)
        {
            // Needs SetAssocationKeys to have run and Length to be at least 1.
            this.KeyAddressValues[0] = nValue;
        }

        /// <summary>
        /// Method     : SetAssociatedValues
        ///
        /// Description: Set associated values by values
        /// </summary>
        /// <param name="nValues"></param>
        public void SetAssociatedValues(List<int> nValues)
        {
            // 특정값의 갯수 전달이 용이하지 않다면 >> 맴버 List들을 0으로 초기화하여 아래와같이 완료하면됩니다. 
            for (int iIndex = 0; iIndex < nValues.Count; iIndex++) this.KeyAddressValues[iIndex] = nValues[iIndex];
        }

        /// <summary>
        /// Method     : SetAssocationKeys
        ///
        /// Description: Set Associated address list. If the length of PLC data is lager than 1, the addresses existing would be checked
        /// </summary>
        public void SetAssocationKeys()
        {
            // Creates one slot per word: Area "D", Address 100, Length 3 gives D100, D101 and
            // D102, each starting at 0. Calling it again resets all stored values.
            this.AssociatedAddress = new List<string>();
            this.KeyAddressValues = new List<int>();

            // Both Length and Address must be decimal integers; an address written with letters or
            // in hex throws FormatException.
            int nLength = Convert.ToInt32(this.Length);
            int nStart = Convert.ToInt32(this.Address);

            for (int iIndex = 0; iIndex < nLength; iIndex++)
            {
                this.AssociatedAddress.Add(this.Area + (nStart + iIndex).ToString());
                this.KeyAddressValues.Add(0);
            }
        }

        /// <summary>
        /// Always the same text as AddressKey, area plus start address.
        /// </summary>
        public string PLCAddress
        {
            get
            {
                return this.Area + this.Address;
            }
        }

        /// <summary>
        /// Method     : IsMyAssociation
        ///
        /// Description: 
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public bool IsMyAssociation(string strKey)
        {
            // Builds the keys lazily for templates that did not come from the loader.
            if (this.AssociatedAddress == null) this.SetAssocationKeys();

            if (this.AssociatedAddress.Contains(strKey)) return true;
            else return false;
        }

        #endregion Methods

        #region Conversion of Value

        /// <summary>
        /// Method     : MakeResultValue
        ///
        /// Description: 
        /// </summary>
        /// <returns></returns>
        private string MakeResultValue()
        {
            // An unknown DataType throws; a known type with no branch below yields the empty
            // string.
            PLCCommDefinition.eDataType datatype = (PLCCommDefinition.eDataType)Enum.Parse(typeof(PLCCommDefinition.eDataType), this.DataType);
            string strResult = string.Empty;

            if (datatype == PLCCommDefinition.eDataType.ASCII)
            {
                // Every slot is handed to the ASCII decoder, so Length sets how much text can come
                // back.
                strResult = this.RefineInvalidChars(CommonUtil.GetStringFromASCII(this.KeyAddressValues.ToArray(), false));
            }
            else if (datatype == PLCCommDefinition.eDataType.BIT)
            {
                // BIT and DECIMAL read only the first slot.
                strResult = this.KeyAddressValues[0].ToString();
            }
            else if (datatype == PLCCommDefinition.eDataType.DECIMAL)
            {
                strResult = this.KeyAddressValues[0].ToString();
            }

            return strResult;
        }

        /// <summary>
        /// PLC에서 수신된 값 중 잘못된 값은 제거
        /// </summary>
        /// <param name="strSource"></param>
        /// <returns></returns>
        public string RefineInvalidChars(string strSource)
        {
            // InValidChar을 제거한다
            string strResult = strSource.Trim(PLCCommDefinition.InvalidChars);

            // InValidChar 이외에도 뒷 부분에 0 혹은 null (비표기문자) 이 포함될 수 있다            
            strResult = new string(strResult.ToCharArray().Where(cCode => (Convert.ToInt32(cCode) >= 32) && (Convert.ToInt32(cCode) <= 126)).ToArray());

            // After trimming, only printable characters from ' ' (32) through '~' (126) remain,
            // so lowercase letters, spaces and signs stay; only ASCII values are refined.
            return strResult;
        }

        #endregion Conversion of Value

        #region Property

        /// <summary>
        /// Property to tell the address key no matter the value length
        /// </summary>
        public string AddressKey
        {
            // The same key form the address manager uses for its dictionaries.
            get { return this.Area + this.Address; }
        }

        /// <summary>
        /// Property to designate the value without nonprinted chars
        /// </summary>
        public string Value
        {
            // Recomputed from the stored slots on every read.
            get { return this.MakeResultValue(); }
        }

        /// <summary>
        /// Property to designate the list of value
        /// </summary>
        public List<int> RawValue
        {
            // Returns the live list, not a copy; changes made by the caller alter the stored
            // values.
            get { return this.KeyAddressValues; }
        }

        #endregion Property
    }
}
