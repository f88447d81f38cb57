namespace ObroLor.PLC.Interface
{
    using ObroLor.Net.Platform.Common.Event;

    /// <summary>
    /// Base class whose members all do nothing and report failure: bool methods return false and
    /// string reads return an empty string. Derived classes override them for a specific PLC.
    /// </summary>
    public class PLCCommManager
    {
        /// <summary>
        /// Property of PLCAddressManager
        /// </summary>
        public PLCAddressManager AddrMgr { get; set; }

        /// <summary>
        /// Property of PLC Monitoring Start/Stop Flag
        /// </summary>
        public bool OperationStarted { get; set; } = false;

        /// <summary>
        /// Event handler of UI Update
        /// </summary>
        public FunctionEventHandler EventChangeUpdate { get; set; }

        /// <summary>
        /// Method     : Constructor
        ///
        /// Description: 
        /// </summary>
        /// <param name="strPLCConnInfoXmlPath"></param>
        public PLCCommManager(string strPLCConnInfoXmlPath)
        {
        }

        #region Function

        /// <summary>
        /// Method     : Function
        ///
        /// Description: 
        /// </summary>
        /// <returns></returns>
        public virtual bool OpenPLCConnection()
        {
            // Reports failure until overridden.
            return false;
        }

        /// <summary>
        /// Reports that monitoring did not start until overridden.
        /// </summary>
        public virtual bool StartPLCOperation()
        {
            return false;
        }

        /// <summary>
        /// Performs no scan until overridden.
        /// </summary>
        public virtual void NowScanDataArea()
        {
            return;
        }

        /// <summary>
        /// Method     : Function
        ///
        /// Description: 
        /// </summary>
        /// <returns></returns>
        public virtual bool StopPLCOperation()
        {
            // Reports failure until overridden.
            return false;
        }

        /// <summary>
        /// Method     : Function
        ///
        /// Description: 
        /// </summary>
        /// <returns></returns>
        public virtual bool ClosePLCConnection()
        {
            // Reports failure until overridden.
            return false;
        }

        /// <summary>
        /// Method     : Function
        ///
        /// Description: 
        /// </summary>
        public virtual void ReceivePLCEvent(string address, int value)
        {
        }

        /// <summary>
        /// Method     : Function
        ///
        /// Description: 
        /// </summary>
        public virtual string GetDeviceValue(PLCAddressTemplate tmplt)
        {
            // An empty string means no value was read.
            return string.Empty;
        }

        /// <summary>
        /// Method     : Function
        ///
        /// Description: 
        /// </summary>
        public virtual string ReadDevice(string strDevice, bool bRefineWrongChar = true)
        {
            // An empty string means no value was read.
            return string.Empty;
        }

        /// <summary>
        /// Method     : Function
        ///
        /// Description: 
        /// </summary>
        public virtual string ReadDevice(PLCAddressTemplate tmplt)
        {
            // A call with one argument binds to this overload rather than to the one with an
            // optional parameter.
            return string.Empty;
        }

        /// <summary>
        /// Method     : Function
        ///
        /// Description: 
        /// </summary>
        public virtual string ReadDevice(PLCAddressTemplate tmplt, bool bAsciiReverse = false)
        {
            // Only chosen when bAsciiReverse is passed explicitly.
            return string.Empty;
        }

        /// <summary>
        /// Method     : Function
        ///
        /// Description: 
        /// </summary>
        public virtual void UpdateAll(bool bRefineWrongChar)
        {
        }

        /// <summary>
        /// Method     : Function
        ///
        /// Description: 
        /// </summary>
        public virtual void SelectUpdate(PLCCommDefinition.ePLCAreaType pat, PLCAddressTemplate tmplt, bool bRefineWrongChar)
        {
        }

        /// <summary>
        /// Method     : Function
        ///
        /// Description: 
        /// </summary>
        public virtual bool WriteDevice(PLCAddressTemplate tmplt, string strValue, bool bVerification = false)
        {
            // Reports that nothing was written until overridden.
            return false;
        }
        #endregion Function
    }
}
