/*
 * Reads a product's per-process test history through the adaptor's WaitSystemQuery and reduces it
 * to rows, codes or pallet IDs. The constructor fixes, for thirteen processes, the process number
 * and test ID that identify their rows in the NG result table. FindHistory fetches that table's
 * rows for one product and pallet and picks a matching row per process. FindNGHistory runs it in
 * first-found mode to name the first process that has a row. The remaining lookups run one query
 * each, with string inputs quoted after doubling single quotes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ObroLor.Net.Platform.Common.Util.LogMessage;
using ObroLor.Net.XAdaptor.PC.O2Sensor.NgCode;

namespace ObroLor.Net.XAdaptor.PC.O2Sensor.NgCode
{
    public class NGHistDBFinder
    {
        /// <summary>
        /// Item1 is the process number and Item2 the test ID that FindHistory compares with the
        /// ProcNo and TestID columns. Both are needed because some processes share a number:
        /// HIST_ProdLoad and HIST_CapDeassy both use 180 and differ only by PL and CDA.
        /// </summary>
        private Dictionary<DBSchemaMap.eHistProcTableList, Tuple<int, string>> dicHistInfo;
        private XAdaptorPC refPCAdaptor;
        private string SET_NG_HIST_TABLE_NAME = "HIST_TestNgResult";
        private string QueryProcessList = "SELECT * FROM INFO_PROCESS";

        public NGHistDBFinder(XAdaptorPC refAdaptor)
        {
            refPCAdaptor = refAdaptor;

            dicHistInfo = new Dictionary<DBSchemaMap.eHistProcTableList, Tuple<int, string>>();
            dicHistInfo.Add(DBSchemaMap.eHistProcTableList.HIST_ProdLoad, new Tuple<int, string>(180, "PL"));
            dicHistInfo.Add(DBSchemaMap.eHistProcTableList.HIST_CapDeassy, new Tuple<int, string>(180, "CDA"));
            dicHistInfo.Add(DBSchemaMap.eHistProcTableList.HIST_PreHeating, new Tuple<int, string>(190, "PH"));
            dicHistInfo.Add(DBSchemaMap.eHistProcTableList.HIST_PreMeas, new Tuple<int, string>(190, "PM"));
            dicHistInfo.Add(DBSchemaMap.eHistProcTableList.HIST_Leak, new Tuple<int, string>(200, "LK"));
            dicHistInfo.Add(DBSchemaMap.eHistProcTableList.HIST_LaserTrim, new Tuple<int, string>(210, "LT"));
            dicHistInfo.Add(DBSchemaMap.eHistProcTableList.HIST_LaserTrimVision, new Tuple<int, string>(220, "LTV"));
            dicHistInfo.Add(DBSchemaMap.eHistProcTableList.HIST_IsoRes, new Tuple<int, string>(220, "IR"));
            dicHistInfo.Add(DBSchemaMap.eHistProcTableList.HIST_CapAssy, new Tuple<int, string>(230, "CA"));
            dicHistInfo.Add(DBSchemaMap.eHistProcTableList.HIST_Function, new Tuple<int, string>(240, "FT"));
            dicHistInfo.Add(DBSchemaMap.eHistProcTableList.HIST_OutSealPress, new Tuple<int, string>(250, "OSP"));
            dicHistInfo.Add(DBSchemaMap.eHistProcTableList.HIST_PinVision, new Tuple<int, string>(260, "PV"));
            dicHistInfo.Add(DBSchemaMap.eHistProcTableList.HIST_PinLVDT, new Tuple<int, string>(260, "LVDT"));
        }

        /// <summary>
        /// Doubles single quotes for use inside a quoted SQL literal, e.g. O'K becomes O''K. Null
        /// passes through, and string.Format then renders it as empty text.
        /// </summary>
        private static string EscapeSqlValue(string strValue)
        {
            return strValue == null ? null : strValue.Replace("'", "''");
        }

        /// <summary>
        /// Maps each process to its matching row, or to null when none matched. If the query or a
        /// lookup throws, the error is logged and the entries added so far are returned, so the
        /// result may be empty or partial.
        /// </summary>
        public Dictionary<DBSchemaMap.eHistProcTableList, DataRow> FindHistory(string strMESID, string strPalletID, bool bFirstFailScan = false)
        {
            Dictionary<DBSchemaMap.eHistProcTableList, DataRow> dic = new Dictionary<DBSchemaMap.eHistProcTableList, DataRow>();

            #region Search

            // The inner select finds the No values of rows for this product and pallet. The outer
            // select returns every row carrying those No values, sorted by ProcNo.
            string strQuery = "SELECT * FROM " + SET_NG_HIST_TABLE_NAME
                            + " WHERE No IN (SELECT No FROM " + SET_NG_HIST_TABLE_NAME + string.Format(@" WHERE {0} = '{1}' AND {2} = '{3}') ", 
                                                                                                                         DBSchemaMap.eHistTableCommonCols.ProdID, EscapeSqlValue(strMESID),
                                                                                                                         DBSchemaMap.eHistTableCommonCols.PalletID, EscapeSqlValue(strPalletID)) 
                            + "ORDER BY " + DBSchemaMap.eHistTableCommonCols.ProcNo.ToString() + ";";
            DataSet resultDs = null;
  
            #endregion

            try
            {
                resultDs = refPCAdaptor.WaitSystemQuery(strQuery);
                DataRow currentRecentRow = null;
                // Enum.GetValues yields processes in ascending order of their underlying values.
                // That order fixes the fill order and where a first-found scan stops.
                foreach (DBSchemaMap.eHistProcTableList item in Enum.GetValues(typeof(DBSchemaMap.eHistProcTableList)))
                {
                    int nProcNo = dicHistInfo[item].Item1;
                    string strtestid = dicHistInfo[item].Item2;
                    bool bExistKey = false;

                    currentRecentRow = null;

                    // Rows come in ProcNo order, so when several rows match the same pair, the
                    // first in query order wins.
                    foreach (object rowdata in resultDs.Tables[0].Rows)
                    {
                        currentRecentRow = rowdata as DataRow;
                        int index = resultDs.Tables[0].Rows.IndexOf(currentRecentRow);

                        string procNo = resultDs.Tables[0].Rows[index][DBSchemaMap.eHistTableCommonCols.ProcNo.ToString()].ToString().Trim();
                        string testid = resultDs.Tables[0].Rows[index][DBSchemaMap.eHistTableCommonCols.TestID.ToString()].ToString().Trim();
                               
                        // Both sides compare as trimmed text, e.g. ProcNo 190 with TestID PM
                        // matches HIST_PreMeas, while HIST_PreHeating needs PH.
                        if (procNo == nProcNo.ToString() && testid == strtestid)
                        {
                            bExistKey = true;
                            break;
                        }

                    }
                    if (bExistKey)
                    {
                        dic.Add(item, currentRecentRow);
                        // In first-found mode, processes after the first match get no key at all
                        // rather than a null entry.
                        if (bFirstFailScan)
                            break;
                    }
                    else
                    {
                        dic.Add(item, null);
                    }
                }

            }
            catch (System.Exception e)
            {
                MessageOutput.ConsoleWrite(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "NgCode<Exception> - NGHistDBFinder - FindHistory()\\r\\n" + e.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
            }
            finally
            {
            }
            return dic;
        }


        /// <summary>
        /// Returns (process, row, false) for the first process in enum order that has a row. When
        /// none has one, it returns the first process with a null row and true. Null comes back if
        /// an exception is raised before the first entry is read.
        /// </summary>
        public Tuple<DBSchemaMap.eHistProcTableList, DataRow, bool> FindNGHistory(string strMESID, string strPalletID)
        {
            Tuple<DBSchemaMap.eHistProcTableList, DataRow, bool> ret = null;
            Dictionary<DBSchemaMap.eHistProcTableList, DataRow> dic = this.FindHistory(strMESID, strPalletID, true);

            try
            {
                foreach (DBSchemaMap.eHistProcTableList item in Enum.GetValues(typeof(DBSchemaMap.eHistProcTableList)))
                {
                    // This loop breaks at the same item where FindHistory stopped, so it does not
                    // reach omitted keys. A missing key arises only after FindHistory failed
                    // partway, and that throw is caught and logged below.
                    DataRow dt = dic[item];
                    if (dt == null)
                    {
                        if (ret == null)
                            ret = new Tuple<DBSchemaMap.eHistProcTableList, DataRow, bool>(item, null, true);
                    }
                    else
                    {
                        ret = new Tuple<DBSchemaMap.eHistProcTableList, DataRow, bool>(item, dt, false);
                        break;
                    }
                }
            }
            catch (System.Exception e)
            {

                MessageOutput.ConsoleWrite(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "NgCode<Exception> - NGHistDBFinder - FindNGHistory()\\r\\n" + e.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
            }
            finally
            {

            }
            return ret;
        }

        /// <summary>
        /// Lists every PalletID in HIST_ProdLoad for the product, newest UpdateDT first, trimmed
        /// and with repeats kept. Query exceptions reach the caller.
        /// </summary>
        public List<string> GetOnloadedPalletIDs(string strMESID)
        {
            string strColTable = DBSchemaMap.eHistAllTableList.HIST_ProdLoad.ToString();
            string strColPalletID = DBSchemaMap.eHistTableCommonCols.PalletID.ToString();
            string strColProdID = DBSchemaMap.eHistTableCommonCols.ProdID.ToString();
            string strColUpdateDT = DBSchemaMap.eHistTableCommonCols.UpdateDT.ToString();


            string strQuery = string.Format(@"SELECT {0} FROM {1} WHERE {2} = '{3}' ORDER BY {4} DESC", strColPalletID, strColTable, strColProdID, EscapeSqlValue(strMESID), strColUpdateDT);
            DataSet results = refPCAdaptor.WaitSystemQuery(strQuery);
            var pallets = results.Tables[0].AsEnumerable().Select(dtResult => new { dtResult = dtResult, strResult = dtResult[strColPalletID].ToString().Trim() });

            return pallets.Select(e => e.strResult).ToList<string>();
        }

        /// <summary>
        /// Returns up to the 100 most recent trimmed NG codes from HIST_ProdUnload for the product.
        /// On any exception it logs and returns null rather than an empty list.
        /// </summary>
        public List<string> GetNGCodeHistory(string strMESID)
        {

            List<string> ret = null;
            try
            {
                string strColTable = DBSchemaMap.eHistAllTableList.HIST_ProdUnload.ToString();
                string strColPalletID = DBSchemaMap.eHist_ProdUnload.PalletID.ToString();
                string strColProdID = DBSchemaMap.eHist_ProdUnload.ProdID.ToString();

                string strColNGcode = DBSchemaMap.eHist_ProdUnload.NGCode.ToString();
                string strColUpdateDT = DBSchemaMap.eHist_ProdUnload.UpdateDT.ToString();

                string strQuery = string.Format(@"SELECT TOP 100 {0} FROM {1} WHERE {2} = '{3}' ORDER BY {4} DESC", strColNGcode, strColTable, strColProdID, EscapeSqlValue(strMESID), strColUpdateDT);
                DataSet results = refPCAdaptor.WaitSystemQuery(strQuery);

                ret = results.Tables[0].AsEnumerable().Select(dtResult => new { dtResult = dtResult, strResult = dtResult[DBSchemaMap.eHist_ProdUnload.NGCode.ToString()].ToString().Trim() }).Select(e => e.strResult).ToList<string>();
            }
            catch (Exception e)
            {

                MessageOutput.ConsoleWrite(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "NgCode<Exception> - NGHistDBFinder - GetNGCodeHistory()\\r\\n" + e.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
            }
            finally
            {

            }

            return ret;
        }

        /// <summary>
        /// Builds a query for every row and column of strTable.
        /// </summary>
        private string SearchRecentResultQuery(string strTable, string strMESID)
        {
            string strQuery = "SELECT * FROM " + strTable;
            return strQuery;

        }

        /// <summary>
        /// Runs strQuery on STAT_ProdLoad. The result is the trimmed PalletID of the first row of
        /// the product, or an empty string when none matches.
        /// </summary>
        public string GetCurrentPalletID(string strMESID)
        {

            string strColPalletID = "PalletID";
            string strTable = "STAT_ProdLoad";
            string strQuery = string.Format(@"SELECT {0}, {2} FROM {1} WHERE {2} = '{3}'", strColPalletID, strTable, DBSchemaMap.eStat_ProdLoad.ProdID, EscapeSqlValue(strMESID));

            DataSet results = refPCAdaptor.WaitSystemQuery(strQuery);

            // Rows are filtered again here: the stored ProdID is trimmed and compared ordinally
            // with strMESID as given. So a stored "A1 " matches "A1", but an argument with its own
            // spaces or different case matches nothing.
            var query = from dtResult in results.Tables[0].AsEnumerable()
                        where dtResult[DBSchemaMap.eStat_ProdLoad.ProdID.ToString()].ToString().Trim() == strMESID
                        select new { dtResult = dtResult, strResult = dtResult[strColPalletID].ToString().Trim() };

            List<string> queryResults = query.Select(e => e.strResult).ToList<string>();
            if (queryResults.Count > 0)
                return queryResults[0];

            return string.Empty;
        }

        /// <summary>
        /// Returns the first table of the INFO_PROCESS query; exceptions are not caught.
        /// </summary>
        public DataTable GetProcessList()
        {
            DataSet results = refPCAdaptor.WaitSystemQuery(QueryProcessList);
            return results.Tables[0];
        }




    }
}
