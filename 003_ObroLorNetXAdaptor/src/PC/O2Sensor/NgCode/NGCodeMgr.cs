/*
 * Gives one entry point for a product's NG results by joining a history finder and an NG code
 * finder that share one adaptor. The constructor builds both finders and loads the NG code table,
 * and CONNECT records whether that worked. Every public method forwards to one finder. History
 * calls go to the history finder by product and pallet. Code and rework calls take a row found
 * that way, or a code string, and go to the NG code finder.
 */
using System.Collections.Generic;
using System.Data;
using ObroLor.Net.Platform.Common.Util.LogMessage;
using ObroLor.Net.XAdaptor.PC.O2Sensor.NgCode;

namespace ObroLor.Net.XAdaptor.PC.O2Sensor.NgCode
{
    public class NGCodeMgr
    {
        private XAdaptorPC refPCAdaptor;
        public bool CONNECT { get; internal set; }
        private NGCodeFinder NGCodeFinder { get; set; }
        private NGHistDBFinder HistFinder { get; set; }

        public NGCodeMgr(XAdaptorPC refAdaptor)
        {
            refPCAdaptor = refAdaptor;
            // A failure here is logged and CONNECT stays false; the finders are then not to be
            // used.
            CONNECT = CreateInstances();

        }

        /// <summary>
        /// Builds the history finder first, then the NG code finder, then loads its code table. Any
        /// exception in these three steps is logged with a timestamp and yields false. A finder
        /// built before the failure stays assigned.
        /// </summary>
        private bool CreateInstances()
        {
            try
            {
                HistFinder = new NGHistDBFinder(refPCAdaptor);


                NGCodeFinder = new NGCodeFinder(refPCAdaptor);
                NGCodeFinder.InitialNgCodeTable();
            }
            catch (System.Exception e)
            {
                MessageOutput.ConsoleWrite(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "Error during initiating NG Code Manager Instance: " + e.Message, System.ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                return false;
            }
            MessageOutput.ConsoleWrite(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "Recv NgTable.", System.ConsoleColor.White, LogMessageLevel.DEBUG);
            return true;
        }



        public List<string> GetNGCodeHistory(string strProductID)
        {
            return this.HistFinder.GetNGCodeHistory(strProductID);
        }


        /// <summary>
        /// With bFirstNgFind true, the dictionary stops at the first process that has a history
        /// row. Otherwise it holds an entry, a row or null, for each process checked.
        /// </summary>
        public Dictionary<DBSchemaMap.eHistProcTableList, DataRow> GetProcResult(string strProductID, string strPalletID, bool bFirstNgFind)
        {
            return this.HistFinder.FindHistory(strProductID, strPalletID, bFirstNgFind);
        }

        /// <summary>
        /// The flag is false when a row was found for the returned process. It is true when no
        /// process had a row, and then the process is the first one checked.
        /// </summary>
        public System.Tuple<DBSchemaMap.eHistProcTableList, DataRow, bool> GetNGProcess(string strProductID, string strPalletID)
        {
            return this.HistFinder.FindNGHistory(strProductID, strPalletID);
        }

        public Dictionary<string, string> GetNGCodeDictionary(DBSchemaMap.eHistProcTableList proc, DataRow dtRow)
        {
            return this.NGCodeFinder.GetNGCodeDictionary(dtRow);
        }

        public string GetNGCode(DBSchemaMap.eHistProcTableList proc, DataRow dtRow)
        {
            return this.NGCodeFinder.GetNGCode(dtRow);
        }

        public DBSchemaMap.eReworkType GetReworkType(string strNGCode)
        {
            return this.NGCodeFinder.GetReworkType(strNGCode);
        }




    }
}
