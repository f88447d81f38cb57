/*
 * Works out which failure (NG) code applies to one test-history row and maps a code to a rework
 * type. The code table INFO_NGCode is queried through the adaptor when the object is built and
 * cached, and every later lookup reads that cache. For a row that did not pass, the candidate code
 * rows are those with the same ProcNo and TestID. If any candidate is marked CP, the failing step
 * from the per-process detail table decides the code; otherwise, if any is marked LEAK, the failed
 * leak record does. The measured value is compared with its limits to pick a MIN or MAX row, with
 * a CHECK row as the fallback and a built "unknown" code as the last resort.
 */
using ObroLor.Net.Platform.Common.Util.LogMessage;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace ObroLor.Net.XAdaptor.PC.O2Sensor.NgCode
{
    /// <summary>
    /// Every lookup reads the cached NGCodeTable, which only the constructor and InitialNgCodeTable
    /// refresh, so database edits made later are not seen until a reload.
    /// </summary>
    public class NGCodeFinder
    {
        /// <summary>
        /// These names are the exact CHECK_RETURN texts that mark a failing step in GetNGDetailRow,
        /// so renaming a member changes which detail rows count as failures.
        /// </summary>
        public enum eNGFlag
        {
            NG,
            ERROR
        }
        /// <summary>
        /// Names compared with the code table's Type column: MIN is chosen for a value below its
        /// lower limit, MAX for one above its upper limit, and CHECK is the general fallback row.
        /// </summary>
        public enum eJudgeType
        {
            MIN,
            MAX,
            CHECK
        }
        /// <summary>
        /// Compared with the code table's CustomCode column, where CP selects the step-detail path
        /// and LEAK selects the HIST_Leak path.
        /// </summary>
        public enum eNGDataType
        {
            CP,
            LEAK,
            CHECK
        }
        /// <summary>
        /// Runs every query, including the one in the constructor, so it must be set before any
        /// lookup; a null adaptor throws a NullReferenceException on construction.
        /// </summary>
        private XAdaptorPC refPCAdaptor = null;
        /// <summary>
        /// Null when the query returned no DataSet or only empty tables; lookups then return null
        /// lists, unknown codes or Unknown rework types.
        /// </summary>
        private DataTable NGCodeTable { get; set; }
        /// <summary>
        /// Prefix of the fallback code, so with "Unknown", ProcNo "P01" and TestID "3" the code is
        /// "Unknown:P01-3".
        /// </summary>
        public string UnsortedNGTitle { get; set; } = "Unknown";
        public NGCodeFinder(XAdaptorPC refAdaptor)
        {
            refPCAdaptor = refAdaptor;
            NGCodeTable = GetNGCodeTable();
        }
        public void InitialNgCodeTable()
        {
            // Call after the code table has changed in the database; the new result replaces the
            // cache, even when that result is null.
            NGCodeTable = GetNGCodeTable();
        }
        /// <summary>
        /// 取得NG代碼表格
        /// </summary>
        private DataTable GetNGCodeTable()
        {
            DataTable dtTable = null;
            string strQuery = "SELECT * FROM INFO_NGCode;";
            DataSet dsSource = refPCAdaptor.WaitSystemQuery(strQuery);
            // A null DataSet counts as no data. When any table has rows, the first table is taken.
            if (dsSource?.Tables.Cast<DataTable>().Any(table => table.Rows.Count != 0) ?? false)
            {
                dtTable = dsSource.Tables[0];
            }
            return dtTable;
        }
        /// <summary>
        /// 取得NG字典。NG訊息格式:(Code,狀態) Code="-"表示沒有NG
        /// </summary>
        public Dictionary<string, string> GetNGCodeDictionary(DataRow dtNGRow)
        {
            /*NG訊息格式:(Code,狀態) Code="-"表示沒有NG*/
            Dictionary<string, string> dicNGData = new Dictionary<string, string>();
            // The "-" exceptions below only jump to the catch after a result entry has been added,
            // so this flag keeps those planned exits out of the error log.
            bool bLogTrigger = true;
            try
            {
                if (dtNGRow == null)
                {
                    // A null row yields the single entry ("NTH", "-").
                    dicNGData.Add("NTH", "-");
                    bLogTrigger = false;
                    throw new Exception("-");
                }
                // A missing ProcNo or TestID column throws here; the catch logs it and the method
                // returns an empty dictionary.
                string strProcNo = dtNGRow[DBSchemaMap.eHistTableCommonCols.ProcNo.ToString()].ToString().Trim();
                string strTestID = dtNGRow[DBSchemaMap.eHistTableCommonCols.TestID.ToString()].ToString().Trim();
                string strResult = "";
                try
                {
                    // Without a Result column the row is treated as "0", that is, as not passed.
                    strResult = dtNGRow[DBSchemaMap.eHistTableCommonCols.Result.ToString()].ToString().Trim();
                }
                catch (Exception)
                {
                    strResult = "0";
                }
                // Only the exact texts "1" or "True" count as a pass; "true" or any other value
                // goes on to the NG search.
                if (strResult == "1" || strResult == "True")
                {
                    dicNGData.Add("PASS", "-");
                    bLogTrigger = false;
                    throw new Exception("-");
                }
                // Built before the code search so that every fallback below uses the same unknown
                // code.
                string strUnknown_NGCode = GetUnknownNGCode(strProcNo, strTestID);
                List<DataRow> dtNGRowList = GetNGCodeList(strProcNo, strTestID);
                if (dtNGRowList == null || dtNGRowList.Count <= 0)
                {
                    dicNGData.Add(strUnknown_NGCode, "-");
                    bLogTrigger = false;
                    throw new Exception("-");
                }
                string strLogAccessKey = "";
                List<DataRow> dtDetailNGRow = null, dtHistNGRow = null;
                try
                {
                    // LogAccessKey links this history row to its detail rows. A failure here is
                    // rethrown, logged and leaves the dictionary empty, unlike GetNGCode, which
                    // swallows it.
                    strLogAccessKey = dtNGRow[DBSchemaMap.eHistTableCommonCols.LogAccessKey.ToString()]?.ToString().Trim();
                    dtDetailNGRow = GetNGDetailRow(GetNGDetailData(strProcNo, strLogAccessKey));
                }
                catch (Exception e)
                {
                    throw new Exception(e.Message);
                }
                DataRow rDetailNGRow = null;
                DataRow rHistNGRow = null;
                DataRow rTargetNGRow = null;
                if (dtDetailNGRow != null && dtDetailNGRow.Count > 0)
                {
                    // GetNGDetailRow sorts by STEP in descending order, so the first row is the
                    // highest-numbered failing step.
                    rDetailNGRow = dtDetailNGRow[0];
                }
                //CP
                if (dtNGRowList.Where(x => x[DBSchemaMap.eNGCodeTable.CustomCode.ToString()].ToString().Trim() == eNGDataType.CP.ToString()).ToList().Count > 0)
                {
                    rTargetNGRow = GetNGCodeRowCPLog(dtNGRowList, rDetailNGRow);
                }
                //Leak
                else if (dtNGRowList.Where(x => x[DBSchemaMap.eNGCodeTable.CustomCode.ToString()].ToString().Trim() == eNGDataType.LEAK.ToString()).ToList().Count > 0)
                {
                    // Leak records are found by LogAccessKey alone in HIST_Leak; ProcNo plays no
                    // part in this query.
                    dtHistNGRow = GetNGHistRow(GetNGHistData(DBSchemaMap.eHistAllTableList.HIST_Leak, strLogAccessKey));
                    if (dtHistNGRow != null && dtHistNGRow.Count > 0)
                    {
                        rHistNGRow = dtHistNGRow[0];
                    }
                    rTargetNGRow = GetNGCodeRowLeakLog(dtNGRowList, rHistNGRow);
                }
                // Reached when no candidate is CP or LEAK, or when the selector found no row; the
                // first CHECK row is used, or else the unknown code.
                if (rTargetNGRow == null)
                {
                    var checkType = dtNGRowList.Where(x => x[DBSchemaMap.eNGCodeTable.Type.ToString()].ToString().Trim() == eJudgeType.CHECK.ToString()).ToList();
                    if (checkType.Count > 0)
                    {
                        rTargetNGRow = checkType[0];
                    }
                    else
                    {
                        dicNGData.Add(strUnknown_NGCode, "-");
                        bLogTrigger = false;
                        throw new Exception("-");
                    }
                }
                if (rTargetNGRow != null)
                {
                    // Key is the NG code and value is its Status column, both trimmed.
                    dicNGData.Add(rTargetNGRow[DBSchemaMap.eNGCodeTable.NGCode.ToString()].ToString().Trim(), rTargetNGRow[DBSchemaMap.eNGCodeTable.Status.ToString()].ToString().Trim());
                }
            }
            catch (Exception e)
            {
                if (bLogTrigger)
                {
                    // Only unexpected errors reach this log, such as a missing column or a failed
                    // detail query.
                    MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "NgCode<Exception> - NGCodeFinder - GetNGCodeDictionary()\r\n" + e.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
                }
            }
            // Holds one entry, or none after a logged exception.
            return dicNGData;
        }
        /// <summary>
        /// 取得NG代碼。沒有NG回傳"-"
        /// </summary>
        public string GetNGCode(DataRow dtNGRow)
        {
            // Follows the same decision path as GetNGCodeDictionary but returns only the code:
            // "NTH" for a null row, "PASS" for a passed one, otherwise a code or the unknown code.
            string strReturn;
            if (dtNGRow == null)
            {
                strReturn = "NTH";
                return strReturn;
            }
            // These column reads sit outside any try, so a missing ProcNo or TestID column throws
            // to the caller.
            string strProcNo = dtNGRow[DBSchemaMap.eHistTableCommonCols.ProcNo.ToString()].ToString().Trim();
            string strTestID = dtNGRow[DBSchemaMap.eHistTableCommonCols.TestID.ToString()].ToString().Trim();
            string strResult = "";
            try
            {
                strResult = dtNGRow[DBSchemaMap.eHistTableCommonCols.Result.ToString()].ToString().Trim();
            }
            catch (Exception)
            {
                // Without a Result column the row counts as not passed.
                strResult = "0";
            }
            if (strResult == "1" || strResult == "True")
            {
                strReturn = "PASS";
                return strReturn;
            }
            string strUnknown_NGCode = GetUnknownNGCode(strProcNo, strTestID);

            /*NG資料表不存在 or 找不到該批次對應的NG資料表資料*/
            List<DataRow> dtNGRowList = GetNGCodeList(strProcNo, strTestID);
            // Either the code table is not loaded (null) or no row matches this ProcNo and TestID.
            if (dtNGRowList == null || dtNGRowList.Count <= 0)
            {
                strReturn = strUnknown_NGCode;
                return strReturn;
            }
            /*嘗試以LogAccessKey(GUID)無法關聯結果表內的log與資料表資料，則回報為未知NG因為不關聯結果表內的log*/
            string strLogAccessKey = "";
            List<DataRow> dtDetailNGRow = null, dtHistNGRow = null;
            try
            {
                strLogAccessKey = dtNGRow[DBSchemaMap.eHistTableCommonCols.LogAccessKey.ToString()]?.ToString().Trim();
                dtDetailNGRow = GetNGDetailRow(GetNGDetailData(strProcNo, strLogAccessKey));
            }
            catch (Exception)
            {
            }
            DataRow rDetailNGRow = null;
            DataRow rHistNGRow = null;
            DataRow dtTargetNGRow = null;
            // Set only when no CHECK row exists. An exception in the try below also leaves
            // dtTargetNGRow null, and that case gets the unknown code as well.
            bool isUnknown = false;
            try
            {
                if (dtDetailNGRow != null && dtDetailNGRow.Count > 0)
                {
                    rDetailNGRow = dtDetailNGRow[0];
                }
                //CP
                if (dtNGRowList.Where(x => x[DBSchemaMap.eNGCodeTable.CustomCode.ToString()].ToString().Trim() == eNGDataType.CP.ToString()).ToList().Count > 0)
                {
                    dtTargetNGRow = GetNGCodeRowCPLog(dtNGRowList, rDetailNGRow);
                }
                //Leak
                else if (dtNGRowList.Where(x => x[DBSchemaMap.eNGCodeTable.CustomCode.ToString()].ToString().Trim() == eNGDataType.LEAK.ToString()).ToList().Count > 0)
                {
                    dtHistNGRow = GetNGHistRow(GetNGHistData(DBSchemaMap.eHistAllTableList.HIST_Leak, strLogAccessKey));
                    if (dtHistNGRow != null && dtHistNGRow.Count > 0)
                    {
                        rHistNGRow = dtHistNGRow[0];
                    }

                    dtTargetNGRow = GetNGCodeRowLeakLog(dtNGRowList, rHistNGRow);
                }
                if (dtTargetNGRow == null) //都沒有項目匹配到，改用待檢項目的NG代碼。無法解析則回到未知故障代碼
                {
                    var checkType = dtNGRowList.Where(x => x[DBSchemaMap.eNGCodeTable.Type.ToString()].ToString().Trim() == eJudgeType.CHECK.ToString()).ToList();
                    if (checkType.Count > 0)
                    {
                        dtTargetNGRow = checkType[0];
                    }
                    else
                    {
                        isUnknown = true;
                    }
                }
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "NgCode<Exception> - NGCodeFinder - GetNGCode()\r\n" + e.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
            }
            if (isUnknown)
            {
                strReturn = strUnknown_NGCode;
            }
            else
            {
                // Null here only after a logged exception, which again yields the unknown code.
                if (dtTargetNGRow != null)
                {
                    strReturn = dtTargetNGRow[DBSchemaMap.eNGCodeTable.NGCode.ToString()].ToString().Trim();
                }
                else
                {
                    strReturn = strUnknown_NGCode;
                }
            }
            return strReturn;
        }
        /// <summary>
        /// 在NG對應表搜尋該批次代碼對應的NG列表
        /// </summary>
        public List<DataRow> GetNGCodeList(string strProcNo, string strTestID)
        {
            // Null when the table is not loaded or the filter throws (for example on a missing
            // column), and an empty list when nothing matches; both callers treat the two alike.
            List<DataRow> dtResult = null;
            try
            {
                // Both fields are trimmed and compared exactly, with case mattering: "P01" does
                // not match "p01".
                if (NGCodeTable != null)
                    dtResult = NGCodeTable.AsEnumerable()
                            .Where(dtRow => dtRow[DBSchemaMap.eNGCodeTable.ProcNo.ToString()].ToString().Trim() == strProcNo
                            && dtRow[DBSchemaMap.eNGCodeTable.TestID.ToString()].ToString().Trim() == strTestID)
                            .ToList();
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "NgCode<Exception> - NGCodeFinder - GetNGCodeList()\r\n" + e.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
            }
            return dtResult;
        }
        /// <summary>
        /// 搜尋STEP層級的NG資料表
        /// </summary>
        public DataTable GetNGDetailData(string strProcNum, string strKeyCode)
        {
            DataTable dtResult = null;
            // ProcNum becomes part of a table name, so everything but letters, digits and
            // underscore is removed: "P-01" gives HIST_TestResultDatail_P01, and null gives the
            // bare prefix.
            string strSafeProcNum = Regex.Replace(strProcNum ?? "", @"[^\w]", "");
            // Single quotes are doubled because the key sits inside a SQL string literal.
            string strSafeKeyCode = strKeyCode?.Replace("'", "''");
            // Returns every detail row whose No matches any row carrying this key, ordered by
            // ascending STEP; GetNGDetailRow later filters and re-sorts them.
            string strQueryString = $"SELECT * FROM HIST_TestResultDatail_{strSafeProcNum} " +
                $"WHERE No IN(SELECT No FROM HIST_TestResultDatail_{strSafeProcNum} WHERE LogAccessKey = '{strSafeKeyCode}') "
                + $"ORDER BY {DBSchemaMap.eHistDetailTableCols.STEP.ToString()} ASC;";
            DataSet dsSource = refPCAdaptor.WaitSystemQuery(strQueryString);
            // When the DataSet has no tables the result stays null, and GetNGDetailRow returns
            // null for it.
            if (dsSource.Tables.Count > 0)
            {
                dtResult = dsSource.Tables[0];
            }
            return dtResult;
        }
        /// <summary>
        /// 取得單品STEP層級的NG資料
        /// INFO_TestEachResultLog
        /// FlagStart-FlagEnd[NG,ERROR]
        /// </summary>
        public List<DataRow> GetNGDetailRow(DataTable dtResult)
        {
            // A null table gives null rather than an empty list.
            if (dtResult == null)
            {
                return null;
            }
            List<DataRow> dtReturn = null;
            try
            {
                List<string> vstrNGFlags = Enum.GetNames(typeof(eNGFlag)).ToList();
                // A row is kept only when its trimmed CHECK_RETURN is exactly "NG" or "ERROR".
                dtReturn = dtResult.AsEnumerable()
                        .Where(unitRow => vstrNGFlags.Contains(unitRow[DBSchemaMap.eHistDetailTableCols.CHECK_RETURN.ToString()].ToString().Trim()))
                        .ToList();
                // OrderBy then Reverse gives descending STEP: steps 3, 7, 5 become 7, 5, 3. A
                // non-numeric STEP throws, which is logged, and the filtered rows are returned in
                // query order.
                dtReturn = dtReturn.OrderBy(x => Convert.ToInt32(x[DBSchemaMap.eHistDetailTableCols.STEP.ToString()].ToString().Trim())).Reverse().ToList();
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "NgCode<Exception> - NGCodeFinder - GetNGDetailRow()\r\n" + e.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
            }
            return dtReturn;
        }
        /// <summary>
        /// The table name comes from the enum value and the key is quote-doubled. Rows come back
        /// newest No first.
        /// </summary>
        public DataTable GetNGHistData(DBSchemaMap.eHistAllTableList setTable, string strKeyCode)
        {
            DataTable dtResult = null;
            string strSafeKeyCode = strKeyCode?.Replace("'", "''");
            string strQueryString = $"SELECT * FROM {setTable.ToString()} " +
                $"WHERE No IN(SELECT No FROM {setTable.ToString()} WHERE LogAccessKey = '{strSafeKeyCode}') "
                + $"ORDER BY No DESC;";
            DataSet dsSource = refPCAdaptor.WaitSystemQuery(strQueryString);
            if (dsSource.Tables.Count > 0)
            {
                dtResult = dsSource.Tables[0];
            }
            return dtResult;
        }
        /// <summary>
        /// INFO_TestMasterResultLog
        /// Result==False
        /// </summary>
        public List<DataRow> GetNGHistRow(DataTable dtResult)
        {
            if (dtResult == null)
            {
                return null;
            }
            // Only the exact text "0" marks a failed record; "False" is not matched.
            string strNgResult = "0";
            List<DataRow> dtReturn = null;
            try
            {
                dtReturn = dtResult.AsEnumerable()
                        .Where(unitRow => strNgResult == unitRow[DBSchemaMap.eHistTableCommonCols.Result.ToString()].ToString().Trim())
                        .ToList();
                // Sorted by the STEP column in descending order. If that column is missing or not
                // numeric, the error is logged and the failed rows stay in descending No order.
                dtReturn = dtReturn.OrderBy(x => Convert.ToInt32(x[DBSchemaMap.eHistDetailTableCols.STEP.ToString()].ToString().Trim())).Reverse().ToList();
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "NgCode<Exception> - NGCodeFinder - GetNGHistRow()\r\n" + e.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
            }
            return dtReturn;
        }
        //HIST_Leak
        /// <summary>
        /// 確認漏氣測試的狀態，流量>Val_high=諧振，最低漏氣量<流量<Val_high，最低漏氣量<流量<Val_min，最低漏氣量>流量
        /// </summary>
        private DataRow GetNGCodeRowLeakLog(List<DataRow> vdtNGCodeRows, DataRow dtHistNGRow)
        {
            List<DataRow> dtMatchRows = null;
            double dValueResult = Double.NaN, dValueLowLimit = Double.NaN, dValueUpLimit = Double.NaN;
            // Without a failed leak record the first CHECK row is returned, or null.
            if (dtHistNGRow == null)
            {
                dtMatchRows = vdtNGCodeRows.Where(x => x[DBSchemaMap.eNGCodeTable.Type.ToString()].ToString().Trim() == eJudgeType.CHECK.ToString()).ToList();
                if (dtMatchRows.Count > 0)
                {
                    return dtMatchRows[0];
                }
                else
                {
                    return null;
                }
            }
            // A value that does not parse (an empty field, for example) is NaN, so the NaN test
            // below takes the CHECK row for it.
            if (!Double.TryParse(dtHistNGRow[DBSchemaMap.eHist_LeakTest.Val_Meas.ToString()].ToString().Trim(), out dValueResult))
                dValueResult = Double.NaN;
            if (!Double.TryParse(dtHistNGRow[DBSchemaMap.eHist_LeakTest.Val_Min.ToString()].ToString().Trim(), out dValueLowLimit))
                dValueLowLimit = Double.NaN;
            if (!Double.TryParse(dtHistNGRow[DBSchemaMap.eHist_LeakTest.Val_Max.ToString()].ToString().Trim(), out dValueUpLimit))
                dValueUpLimit = Double.NaN;
            // If a value is NaN and there is no CHECK row, the comparisons below are all false
            // with NaN, so control reaches the last else and returns null.
            if ((Double.IsNaN(dValueResult) || Double.IsNaN(dValueLowLimit)) || Double.IsNaN(dValueUpLimit))
            {
                dtMatchRows = vdtNGCodeRows.Where(x => x[DBSchemaMap.eNGCodeTable.Type.ToString()].ToString().Trim() == eJudgeType.CHECK.ToString()).ToList();//待檢項目
                if (dtMatchRows.Count > 0)
                {
                    return dtMatchRows[0];
                }
            }
            // With Val_Min 0.5 and Val_Max 2.0, a reading of 0.3 picks the MIN row and 2.5 the MAX
            // row. A reading of 1.0, or one equal to a limit, picks the CHECK row. Unlike CP,
            // StepNo is not compared here.
            if (dValueResult < dValueLowLimit)
            {
                dtMatchRows = vdtNGCodeRows.Where(x => x[DBSchemaMap.eNGCodeTable.Type.ToString()].ToString().Trim() == eJudgeType.MIN.ToString()).ToList();
                if (dtMatchRows.Count > 0)
                {
                    return dtMatchRows[0];
                }
                dtMatchRows = vdtNGCodeRows.Where(x => x[DBSchemaMap.eNGCodeTable.Type.ToString()].ToString().Trim() == eJudgeType.CHECK.ToString()).ToList();//待檢項目
                if (dtMatchRows.Count > 0)
                {
                    return dtMatchRows[0];
                }
            }
            else if (dValueResult > dValueUpLimit)
            {
                dtMatchRows = vdtNGCodeRows.Where(x => x[DBSchemaMap.eNGCodeTable.Type.ToString()].ToString().Trim() == eJudgeType.MAX.ToString()).ToList();
                if (dtMatchRows.Count > 0)
                {
                    return dtMatchRows[0];
                }
                else
                {
                    dtMatchRows = vdtNGCodeRows.Where(x => x[DBSchemaMap.eNGCodeTable.Type.ToString()].ToString().Trim() == eJudgeType.CHECK.ToString()).ToList();//待檢項目
                    if (dtMatchRows.Count > 0)
                    {
                        return dtMatchRows[0];
                    }
                }
            }
            else
            {
                dtMatchRows = vdtNGCodeRows.Where(x => x[DBSchemaMap.eNGCodeTable.Type.ToString()].ToString().Trim() == eJudgeType.CHECK.ToString()).ToList();//待檢項目
                if (dtMatchRows.Count > 0)
                {
                    return dtMatchRows[0];
                }
            }

            // Null when no suitable row exists; both callers then look for a CHECK row again and
            // otherwise use the unknown code.
            return null;
        }
        /// <summary>
        /// 判斷CP項目，如果是MIN則為卡住，如果是Max則為飛開
        /// </summary>
        private DataRow GetNGCodeRowCPLog(List<DataRow> vdtNGCodeRows, DataRow dtDetailNGRow)
        {
            int iGetStep;
            List<DataRow> dtMatchRows = null;
            double dValueResult = Double.NaN, dValueLowLimit = Double.NaN, dValueUpLimit = Double.NaN;
            // Without a failing detail row the first CHECK row is returned, or null.
            if (dtDetailNGRow == null)
            {
                dtMatchRows = vdtNGCodeRows.Where(x => x[DBSchemaMap.eNGCodeTable.Type.ToString()].ToString().Trim() == eJudgeType.CHECK.ToString()).ToList();
                if (dtMatchRows.Count > 0)
                {
                    return dtMatchRows[0];
                }
                else
                {
                    return null;
                }
            }
            // Same parsing rule as the leak test: an unparsable field becomes NaN.
            if (!Double.TryParse(dtDetailNGRow[DBSchemaMap.eHistDetailTableCols.MEASURE_VALUE.ToString()].ToString().Trim(), out dValueResult))
                dValueResult = Double.NaN;
            if (!Double.TryParse(dtDetailNGRow[DBSchemaMap.eHistDetailTableCols.MIN_VALUE.ToString()].ToString().Trim(), out dValueLowLimit))
                dValueLowLimit = Double.NaN;
            if (!Double.TryParse(dtDetailNGRow[DBSchemaMap.eHistDetailTableCols.MAX_VALUE.ToString()].ToString().Trim(), out dValueUpLimit))
                dValueUpLimit = Double.NaN;
            iGetStep = 0;
            // An unparsable STEP leaves iGetStep at 0, so only code rows with StepNo "0" can match
            // MIN or MAX.
            int.TryParse(dtDetailNGRow[DBSchemaMap.eHistDetailTableCols.STEP.ToString()].ToString().Trim(), out iGetStep);
            // Unlike the leak check, this is the head of the else-if chain, so a NaN value with no
            // CHECK row goes straight to return null.
            if ((Double.IsNaN(dValueResult) || Double.IsNaN(dValueLowLimit)) || Double.IsNaN(dValueUpLimit))
            {
                dtMatchRows = vdtNGCodeRows.Where(x => x[DBSchemaMap.eNGCodeTable.Type.ToString()].ToString().Trim() == eJudgeType.CHECK.ToString()).ToList();//待檢項目
                if (dtMatchRows.Count > 0)
                {
                    return dtMatchRows[0];
                }
            }
            //Min or Max?
            else if (dValueResult < dValueLowLimit)
            {
                // The MIN row must also carry the failing step: with step 7, a reading of 1.2 and
                // a minimum of 1.5, the row with Type MIN and StepNo "7" is returned, otherwise a
                // CHECK row.
                dtMatchRows = vdtNGCodeRows.Where(x => x[DBSchemaMap.eNGCodeTable.Type.ToString()].ToString().Trim() == eJudgeType.MIN.ToString()
                && x[DBSchemaMap.eNGCodeTable.StepNo.ToString()].ToString().Trim() == iGetStep.ToString()).ToList();
                if (dtMatchRows.Count > 0)
                {
                    return dtMatchRows[0];
                }
                dtMatchRows = vdtNGCodeRows.Where(x => x[DBSchemaMap.eNGCodeTable.Type.ToString()].ToString().Trim() == eJudgeType.CHECK.ToString()).ToList();//待檢項目
                if (dtMatchRows.Count > 0)
                {
                    return dtMatchRows[0];
                }
            }
            else if (dValueResult > dValueUpLimit)
            {
                // Same step-matching rule for a reading above MAX_VALUE; if no row matches, it
                // falls back to a CHECK row.
                dtMatchRows = vdtNGCodeRows.Where(x => x[DBSchemaMap.eNGCodeTable.Type.ToString()].ToString().Trim() == eJudgeType.MAX.ToString()
                && x[DBSchemaMap.eNGCodeTable.StepNo.ToString()].ToString().Trim() == iGetStep.ToString()).ToList();
                if (dtMatchRows.Count > 0)
                {
                    return dtMatchRows[0];
                }
                dtMatchRows = vdtNGCodeRows.Where(x => x[DBSchemaMap.eNGCodeTable.Type.ToString()].ToString().Trim() == eJudgeType.CHECK.ToString()).ToList();//待檢項目
                if (dtMatchRows.Count > 0)
                {
                    return dtMatchRows[0];
                }
            }
            else
            {
                // A reading inside its limits, equal ones included, yields a CHECK row.
                dtMatchRows = vdtNGCodeRows.Where(x => x[DBSchemaMap.eNGCodeTable.Type.ToString()].ToString().Trim() == eJudgeType.CHECK.ToString()).ToList();//待檢項目
                if (dtMatchRows.Count > 0)
                {
                    return dtMatchRows[0];
                }
            }
            return null;
        }
        /// <summary>
        /// 返回未知NG訊息
        /// </summary>
        private string GetUnknownNGCode(string strProcNo, string strTestID)
        {
            // The unknown code is built the same way whether the table is missing, no row matches,
            // or no CHECK row exists.
            return UnsortedNGTitle + ":" + strProcNo + "-" + strTestID;
        }
        /// <summary>
        /// 取得NG代碼對應的重工類型
        /// </summary>
        public DBSchemaMap.eReworkType GetReworkType(string strNGCode)
        {
            // If several rows share the code, the first row's ReworkType wins. Without a code
            // table every code is Unknown.
            var dtNGRows = NGCodeTable?.AsEnumerable().Where(dtNGRow => dtNGRow[DBSchemaMap.eNGCodeTable.NGCode.ToString()].ToString().Trim() == strNGCode).ToList();
            DBSchemaMap.eReworkType currenttype = DBSchemaMap.eReworkType.Unknown;
            if (dtNGRows == null || dtNGRows.Count == 0)
            {
                return currenttype;
            }
            string strType = "";
            try
            {
                // A missing ReworkType column is logged and leaves strType empty, which then
                // yields Unknown.
                strType = dtNGRows[0][DBSchemaMap.eNGCodeTable.ReworkType.ToString()].ToString().Trim();
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") + "NgCode<Exception> - NGCodeFinder - GetReworkType()\r\n" + e.Message, ConsoleColor.Yellow, LogMessageLevel.Error);
            }
            // Enum.TryParse is case-sensitive here. A type it can't parse is Unknown.
            if (!Enum.TryParse(strType, out currenttype))
            {
                // Enum.TryParse also accepts numeric text, so "5" parses to that value even if no
                // member has it.
                return DBSchemaMap.eReworkType.Unknown;
            }
            return currenttype;
        }
    }
}
