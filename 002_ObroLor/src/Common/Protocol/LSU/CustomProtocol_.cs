/*
 * Builds SQL Server statement text and parameterized commands for reference sensor usage tracking,
 * pallet and product lookups, model parameter queries and test-log storage. Most methods splice
 * caller values into T-SQL strings after passing them through EscapeQueryValue, and table names
 * through QuoteTableName, and the caller runs the returned text. The REFS_UsageHistory methods
 * find the newest row for a sensor, a place or both by matching LastUpdateDT against a MAX
 * subquery. They then read that row, bump its counters or copy it into a new row.
 * QueryMakeModelInfo and GetProcessPPITableList pick process settings from a ServerInfo by
 * one-based process number, and InsertLogData returns two SqlCommands with no connection set that
 * share one log key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ObroLor.Net;
using ObroLor.Net.BaseProtocol;

namespace ObroLor.Common.Protocol.LSU
{
    /// <summary>
    /// Relates to BASE_PROTOCOL only through its constructors; the query builders below read only
    /// their arguments and use no inherited member.
    /// </summary>
    public class CustomProtocol_ : BASE_PROTOCOL
    {
        public CustomProtocol_() : base() { }
        /// <summary>
        /// Passes command and subcommand through with a fixed third base argument of zero.
        /// </summary>
        public CustomProtocol_(UInt16 usGetCommand, UInt16 usGetSubCommand) : base(usGetCommand, usGetSubCommand, 0x00) { }
        /// <summary>
        /// Passes the code through with OPTION_CODE.NONE as the option.
        /// </summary>
        public CustomProtocol_(PROTOCOL_CODE SET_CODE) : base(SET_CODE, OPTION_CODE.NONE) { }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal, for example AB'C
        /// becomes AB''C. Null returns null, which the callers' string concatenation turns into an
        /// empty literal ''.
        /// </summary>
        private static String EscapeQueryValue(String strValue)
        {
            if (strValue == null)
                return null;

            return strValue.Replace("'", "''");
        }

        /// <summary>
        /// Trims the name, splits it on dots and wraps each trimmed part in square brackets,
        /// doubling any closing bracket inside. For example "dbo.Log]1" becomes "[dbo].[Log]]1]",
        /// and "a..b" becomes "[a].[].[b]". Null returns null.
        /// </summary>
        private static String QuoteTableName(String strTableName)
        {
            if (strTableName == null)
                return null;

            String[] strParts = strTableName.Trim().Split('.');
            for (int i = 0; i < strParts.Length; i++)
                strParts[i] = "[" + strParts[i].Trim().Replace("]", "]]") + "]";

            return String.Join(".", strParts);
        }

        /// <summary>
        /// Returns every REFS_Model row in ascending No order.
        /// </summary>
        public String QueryRefModelList()
        {
            String strQueryString = string.Empty;

            strQueryString = "SELECT " +
                "*" +
                " " +
                "FROM" +
                " " +
                "REFS_Model" +
                " " +
                "ORDER BY " +
                "No";
            return strQueryString;
        }

        public String QueryRefModelAllInfo(String strSensorID)
        {
            String strQueryString = string.Empty;

            // The comma-separated FROM with key tests in WHERE acts as an inner join, so the
            // sensor needs rows in REFS_Model, REFS_ModelChar and REFS_UsagePlan or nothing comes
            // back. Several char or plan rows for one sensor multiply the result rows.
            strQueryString = "SELECT " +
                "B.Model_Type, B.RefSnrsID, B.Name, B.Status, A.Pressure, A.ZeroPoint, A.SetPointPM, A.SetPointFT, A.MRG1, A.MRG3, A.MRG4, A.MRG5, A.SFG20, A.SFG45, A.RI, " +
                "X.CountWarning, X.CountLimit " +
                "FROM" +
                " " +
                "REFS_Model AS B, REFS_UsagePlan AS X, REFS_ModelChar AS A " +
                "WHERE" +
                " " +
                "B.RefSnrsID = '" + EscapeQueryValue(strSensorID) + "' AND " +
                "B.RefSnrsID = A.RefSnrsID AND " +
                "A.RefSnrsID = X.RefSnrsID;";

            return strQueryString;
        }

        public String QueryRefModelPlanInfo(String strSensorID)
        {
            String strQueryString = string.Empty;

            // Same pattern with two tables: the sensor needs a REFS_UsagePlan row to appear at
            // all, and each plan row yields one result row.
            strQueryString = "SELECT " +
                "A.Model_Type, A.RefSnrsID, A.Name, A.Status, X.CountWarning, X.CountLimit " +
                "FROM" +
                " " +
                "REFS_Model AS A, REFS_UsagePlan AS X " +
                "WHERE" +
                " " +
                "A.RefSnrsID = '" + EscapeQueryValue(strSensorID) + "' AND " +
                "A.RefSnrsID = X.RefSnrsID;";
            return strQueryString;
        }

        public String QueryRefModelGetCnt(String strSensorID, String strUsageID)
        {
            String strQueryString = string.Empty;

            // The subquery finds the newest LastUpdateDT for this sensor and place pair, and the
            // join back on that date and both keys returns the full newest row. Two rows sharing
            // that timestamp both come back; no history gives an empty result.
            strQueryString = "SELECT " +
            "A.RefSnrsID, A.UsagePlaceID, A.LastUpdateDT, A.Count, A.AccumulateCount " +
            "FROM" +
            " " +
            "REFS_UsageHistory AS A " +
            "INNER JOIN" +
            "(" +
            "SELECT " +
            "MAX(B.LastUpdateDT) AS LAST_DATE, B.RefSnrsID AS ID, B.UsagePlaceID AS UPI " +
            "FROM" +
            " " +
            "REFS_UsageHistory AS B " +
            "WHERE" +
            " " +
            "B.RefSnrsID = '" + EscapeQueryValue(strSensorID) + "' AND " +
            "B.UsagePlaceID = '" + EscapeQueryValue(strUsageID) + "' " +
            "GROUP BY B.RefSnrsID, B.UsagePlaceID" +
            ") " +
            "AS SUB ON SUB.LAST_DATE = A.LastUpdateDT AND A.RefSnrsID = SUB.ID AND A.UsagePlaceID = SUB.UPI;";
            return strQueryString;
        }
        public String QueryRefModelSetCnt(String strSensorID, String strUsageID)
        {
            String strQueryString = string.Empty;

            // Targets the same newest row that QueryRefModelGetCnt reads. Count and
            // AccumulateCount each rise by one, so 4 and 120 become 5 and 121, and LastUpdateDT
            // moves to the server's current time.
            strQueryString = "UPDATE A SET A.Count = " +
                "A.Count + 1," +
                " A.AccumulateCount = A.AccumulateCount + 1," +
                " A.LastUpdateDT = GETDATE()" +
                " " +
                "FROM" +
                " " +
                "REFS_UsageHistory A " +
                "JOIN" +
                "(" +
                "SELECT " +
                "MAX(B.LastUpdateDT) AS LAST_DATE, B.RefSnrsID AS ID, B.UsagePlaceID AS UPI " +
                "FROM" +
                " " +
                "REFS_UsageHistory AS B " +
                "WHERE" +
                " " +
                "B.RefSnrsID = '" + EscapeQueryValue(strSensorID) + "' AND " +
                "B.UsagePlaceID = '" + EscapeQueryValue(strUsageID) + "' " +
                "GROUP BY B.RefSnrsID, B.UsagePlaceID" +
                ") " +
                "AS SUB ON SUB.LAST_DATE = A.LastUpdateDT AND A.RefSnrsID = SUB.ID AND A.UsagePlaceID = SUB.UPI;";
            return strQueryString;
        }

        public String QueryRefModelChangeKnowNewPlace(String strSensorID, String strUsageID, String strNewUsageID)
        {
            String strQueryString = string.Empty;

            // Starts a new history row at strNewUsageID by copying the sensor's newest row at
            // strUsageID. Count restarts at the quoted '0', which relies on SQL Server converting
            // it to the column type, while AccumulateCount and Description carry over. If no row
            // matches the old place, nothing is inserted.
            strQueryString = "INSERT" +
            " " +
            "INTO REFS_UsageHistory (RefSnrsID, UsagePlaceID, Count, AccumulateCount, Description) " +
            "SELECT" +
            " " +
            "RefSnrsID, '" + EscapeQueryValue(strNewUsageID) + "', '0', AccumulateCount, Description " +
            "FROM" +
            " " +
            "REFS_UsageHistory AS A " +
            "INNER JOIN" +
            "(" +
            "SELECT " +
            "MAX(B.LastUpdateDT) AS LAST_DATE, B.RefSnrsID AS ID, B.UsagePlaceID AS UPI " +
            "FROM" +
            " " +
            "REFS_UsageHistory AS B " +
            "WHERE" +
            " " +
            "B.RefSnrsID = '" + EscapeQueryValue(strSensorID) + "' AND B.UsagePlaceID = '" + EscapeQueryValue(strUsageID) + "' " +
            "GROUP BY B.RefSnrsID, B.UsagePlaceID" +
            ") " +
            "AS SUB ON SUB.LAST_DATE = A.LastUpdateDT AND A.RefSnrsID = SUB.ID AND A.UsagePlaceID = SUB.UPI;";
            return strQueryString;
        }

        public String QueryRefModelChange(String strSensorID, String strNewUsageID)
        {
            String strQueryString = string.Empty;

            // Like QueryRefModelChangeKnowNewPlace, but the source is the sensor's newest row at
            // any place, so the current place need not be known. The innermost subquery gives that
            // newest date; with no history it yields NULL, the equality fails and nothing is
            // inserted.
            strQueryString = "INSERT" +
            " " +
            "INTO REFS_UsageHistory(RefSnrsID, UsagePlaceID, Count, AccumulateCount, Description) " +
            "SELECT" +
            " " +
            "A.RefSnrsID, '" + EscapeQueryValue(strNewUsageID) + "', '0', A.AccumulateCount, A.Description " +
            "FROM" +
            " " +
            "REFS_UsageHistory AS A " +
            "INNER JOIN" +
            "(" +
            "SELECT " +
            "* " +
            "FROM" +
            " " +
            "REFS_UsageHistory " +
            "WHERE" +
            " " +
            "RefSnrsID = '" + EscapeQueryValue(strSensorID) + "' AND LastUpdateDT = " +
            "(" +
            "SELECT" +
            " " +
            "MAX(LastUpdateDT) " +
            "FROM" +
            " " +
            "REFS_UsageHistory B " +
            "WHERE" +
            " " +
            "B.RefSnrsID = '" + EscapeQueryValue(strSensorID) + "' " +
            "GROUP BY B.RefSnrsID" +
            ")" +
            ") AS SUB ON SUB.LastUpdateDT = A.LastUpdateDT AND A.RefSnrsID = SUB.RefSnrsID AND A.UsagePlaceID = SUB.UsagePlaceID;";
            
            return strQueryString;
        }

        public String QueryRefModelRegister(String strSensorID, String strUsageID)
        {
            String strQueryString = string.Empty;

            // Inserts a first history row (Count 0, AccumulateCount 0, Description '-') only when
            // the sensor exists in REFS_Model and has no history at any place. An unknown sensor,
            // or a second run for the same sensor, inserts nothing.
            strQueryString = "IF EXISTS(" +
            "SELECT " +
            "RefSnrsID FROM [REFS_Model] AS B WHERE B.RefSnrsID = '" + EscapeQueryValue(strSensorID) + "') " +
            "BEGIN " +
            "IF NOT EXISTS(" +
            "SELECT " +
            "RefSnrsID FROM REFS_UsageHistory AS A WHERE A.RefSnrsID = '" + EscapeQueryValue(strSensorID) + "') " +
            "BEGIN " +
            "INSERT INTO REFS_UsageHistory (RefSnrsID, UsagePlaceID, Count, AccumulateCount, Description) " +
            "VALUES" +
            "(" +
            "'" + EscapeQueryValue(strSensorID) + "', '" + EscapeQueryValue(strUsageID) + "', 0, 0, '-'" +
            "); " +
            "END " +
            "END;";

            return strQueryString;
        }

        /// <summary>
        /// Returns every history row at this place whose LastUpdateDT equals the latest one there.
        /// </summary>
        public String QueryRefModelLastSensorAtPlaceID(String strUsageID)
        {
            String strQueryString = string.Empty;

            // The bracketed table name lets FROM abut it with no space. Several sensors saved with
            // the same newest timestamp all come back, and a place with no rows makes the MAX
            // subquery NULL and the result empty.
            strQueryString = "SELECT " +
            "*" +
            " " +
            "" +
            "FROM" +
            "" +
            "[REFS_UsageHistory] A " +
            "WHERE" +
            " " +
            "A.UsagePlaceID = '" + EscapeQueryValue(strUsageID) + "' AND LastUpdateDT = " +
            "(" +
            "SELECT " +
            "MAX(LastUpdateDT) " +
            "FROM" +
            "" +
            "[REFS_UsageHistory] B " +
            "WHERE" +
            " " +
            "B.UsagePlaceID = '" + EscapeQueryValue(strUsageID) + "' " +
            "GROUP BY B.UsagePlaceID" +
            ");";

            return strQueryString;
        }

        public String QueryMakePalletInfo(String strPalletNumber, String strProductID = "")
        {
            String strQueryString = string.Empty;

            // An empty product ID, the default, returns every row for the pallet; otherwise only
            // rows with that ProdID. Both forms sort by No, and a null product ID throws at
            // Length.
            if (strProductID.Length == 0)
                strQueryString = "SELECT " +
                    "*" +
                    " " +
                    "FROM" +
                    " " +
                    "STAT_ProdLoad" +
                    " " +
                    "A WHERE" +
                    " " +
                    "A.PalletNumber = " +
                    "'" + EscapeQueryValue(strPalletNumber) + "'" +
                    "" +
                    "" +
                    " " +
                    "ORDER BY" +
                    " " +
                    "A.No;";
            else
                strQueryString = "SELECT " +
                    "*" +
                    " " +
                    "FROM" +
                    " " +
                    "STAT_ProdLoad" +
                    " " +
                    "A WHERE" +
                    " " +
                    "A.PalletNumber = " +
                    "'" + EscapeQueryValue(strPalletNumber) + "'" +
                    " AND A.ProdID = " +
                    "'" + EscapeQueryValue(strProductID) + "'" +
                    "" +
                    " " +
                    "ORDER BY" +
                    " " +
                    "A.No;";

            return strQueryString;
        }

        /// <summary>
        /// Finds the process whose one-based nNum equals iPos + 1 and builds the model query for
        /// strProdNo from its settings. Only the first match is used, and no match returns an empty
        /// string. Too many parameter tables returns an error text in place of SQL, so callers must
        /// tell the two apart.
        /// </summary>
        public String QueryMakeModelInfo(int iPos, ServerInfo getServerInfo, XTableInfo getSchemaTableInfo, String strProdNo)
        {
            var queryResult = from Process in getServerInfo.ProcessInfo where Process.nNum == iPos + 1 select Process;
            String strQueryString = string.Empty;

            foreach (InfoProcess Process in queryResult)
            {
                if (!Process.bParameterInfoUse)
                {
                    // Joins child model A to parent B by PrtProdNo. Nothing is selected from C,
                    // but extra parent rows sharing a PrtProdNo would repeat result rows through
                    // that join.
                    strQueryString =

                    "SELECT" +
                    " " +
                    "B.Model_Type, A.PrtProdNo, A.Plug_Type AS 'C Plug Type', B.Plug_Type AS 'P Plug Type', A.ProdNo, A.Name AS 'C Name'," +
                    " " +
                    "A.CableLength, A.FillPrs_Target, A.FillPrs_USpec, A.FillPrs_LSpec," +
                    "B.Name AS 'P Name', B.RegulationType, B.ProtTubeType" +
                    ", B.RiSetPoint" +
                    " " +
                    "FROM" +
                    " " +
                    "PROD_ModelParent AS B, PROD_ModelChild AS A" +
                    " " +
                    "INNER JOIN" +
                    " " +
                    "PROD_ModelParent C " +
                    "ON" +
                    " " +
                    "C.PrtProdNo = A.PrtProdNo " +
                    "WHERE" +
                    " " +
                    "A.ProdNo = '" + EscapeQueryValue(strProdNo) + "'" +
                    " AND B.PrtProdNo = A.PrtProdNo;";
                }
                else
                {
                    // Same columns as the plain query but ending in a comma, so each parameter
                    // column can be appended with its own trailing comma and one final comma
                    // stripped. If no parameter column is appended, the strip removes this comma
                    // instead.
                    strQueryString =

                    "SELECT" +
                    " " +
                    "B.Model_Type, A.PrtProdNo, A.Plug_Type AS 'C Plug Type', B.Plug_Type AS 'P Plug Type', A.ProdNo, A.Name AS 'C Name'," +
                    " " +
                    "A.CableLength, A.FillPrs_Target, A.FillPrs_USpec, A.FillPrs_LSpec," +
                    "B.Name AS 'P Name', B.RegulationType, B.ProtTubeType" +
                    ", B.RiSetPoint,"
                    ;

                    // Names are split on commas without trimming, so each must match a schema
                    // tableName exactly, including any spaces.
                    String[] strParamInfo = Process.strParameterInfoTableName.Split(',');
                    String strResult, strAliasQuery;
                    int iAliasCount;
                    // At most three tables are allowed, one for each alias X, Y and Z.
                    if (strParamInfo.Count() > 3)
                    {
                        strAliasQuery = "ERROR - Parameter table use max 3.";
                        return strAliasQuery;
                    }

                    String[] strAlias = { "X", "Y", "Z" };
                    String[] strParamAlias = { "", "", "" };
                    iAliasCount = 0;
                    strResult = strQueryString;
                    foreach (String strName in strParamInfo)
                    {
                        // A name absent from the schema gives -1 here, and the indexer on the next
                        // line then throws.
                        int iIndex = Array.FindIndex(getSchemaTableInfo._table.ToArray(), x => x.tableName == strName);
                        XTable XMLTable = getSchemaTableInfo._table[iIndex];
                        String[] strArrResult = new String[XMLTable.lstName.Count];
                        for (int i = 0; i < XMLTable.lstName.Count; i++)
                        {
                            strArrResult[i] = String.Empty;
                            // Each column becomes text such as " X.Pressure AS 'T1 Pressure',";
                            // prefixing the table name keeps same-named columns from different
                            // tables distinct. No, UpdateDT, Revision and Description are built
                            // but never appended.
                            strArrResult[i] = " " + strAlias[iAliasCount] + "." + XMLTable.lstName[i] + " AS '" + strName + " " + XMLTable.lstName[i] + "',";
                            if (XMLTable.lstName[i].CompareTo("No") == 0)
                                continue;
                            else if (XMLTable.lstName[i].CompareTo("UpdateDT") == 0)
                                continue;
                            else if (XMLTable.lstName[i].CompareTo("Revision") == 0)
                                continue;
                            else if (XMLTable.lstName[i].CompareTo("Description") == 0)
                                continue;
                            strResult += strArrResult[i];
                        }

                        // The trailing comma on each FROM entry later separates it from
                        // PROD_ModelParent.
                        strParamAlias[iAliasCount] = strName + " AS " + strAlias[iAliasCount] + ",";
                        iAliasCount++;
                    }

                    // Drops the last column's trailing comma before FROM.
                    strResult = strResult.Remove(strResult.Length - 1, 1);

                    strResult += " FROM ";
                    foreach (var item in strParamAlias)
                    {
                        if (item.Length > 0)
                            strResult += item;
                    }

                    // With tables "T1,T2" the clause reads "FROM T1 AS X,T2 AS Y, PROD_ModelParent
                    // AS B, ..." before the join conditions are added.
                    strResult += " PROD_ModelParent AS B, PROD_ModelChild AS A INNER JOIN PROD_ModelParent C ON C.PrtProdNo = A.PrtProdNo WHERE A.ProdNo = '" + EscapeQueryValue(strProdNo) + "' AND B.PrtProdNo = A.PrtProdNo ";
                    iAliasCount = 0;
                    // Adds one PrtProdNo condition per used alias, tying each parameter table to
                    // the parent. The counter advances even for empty slots, so each alias letter
                    // stays aligned with its slot.
                    foreach (var item in strParamAlias)
                    {
                        if (item.Length > 0)
                            strResult += "AND B.PrtProdNo = " + strAlias[iAliasCount] + ".PrtProdNo ";
                        iAliasCount++;
                    }
                    strResult += ";";
                    strQueryString = strResult;
                }
                // Stops after the first matching process, so later duplicates with the same nNum
                // are ignored.
                break;
            }

            return strQueryString;
        }

        /// <summary>
        /// Returns the previous-process inquiry table names of the process numbered iPos + 1, split
        /// on commas and not trimmed; null when no process matches.
        /// </summary>
        public String[] GetProcessPPITableList(int iPos, ServerInfo getServerInfo, XTableInfo getSchemaTableInfo)
        {
            var queryResult = from Process in getServerInfo.ProcessInfo where Process.nNum == iPos + 1 select Process;
            String[] strArrQueryString = null;

            foreach (InfoProcess Process in queryResult)
            {
                strArrQueryString = Process.strPreviousProcessInquiryTableName.Split(',');
                break;
            }
            return strArrQueryString;
        }

        /// <summary>
        /// Builds two INSERT commands for one test log without running them: the first targets a
        /// per-process table, the second the shared HIST_TestResultData. If dsPalletInfo is null or
        /// every table in it is empty, both array slots stay null and strOutLogKey stays empty, so
        /// callers must check before use.
        /// </summary>
        public SqlCommand[] InsertLogData(ref String strOutLogKey, String strSetAddLogKey, Int64 SetNumber, String strTestID, int iProcNum,
            DataSet dsPalletInfo, String strFilePath, Byte[] ucDataArray, UInt16 usPalletIndex = 0xFFFF,
            String strSetPalletNumber = "", String strSetPalletID = "", String strSetPIndex = "", String strSetProdNo = "", String strSetProdID = "",
            int iSetStatus = 0)
        {
            SqlParameter SQL_Param;
            SqlCommand[] Command = new SqlCommand[2];
            strOutLogKey = string.Empty;
            strOutLogKey = "";
            // Placeholders for the shared-table row: the text NULL, not a database NULL, and a
            // single 0x01 byte in place of the path and log bytes.
            String DataPath = "NULL";
            Byte[] bNULL = new Byte[1];
            bNULL[0] = 0x01;

            if (dsPalletInfo != null)
            {
                Boolean bCheckState = dsPalletInfo.Tables.Cast<DataTable>().Any(table => table.Rows.Count != 0);
                if (bCheckState)
                {
                    String strPalletNumber = string.Empty;
                    String strPalletID = string.Empty;
                    String strPIndex = string.Empty;
                    String strProdNo = string.Empty;
                    String strProdID = string.Empty;

                    // 0xFFFF, the default, takes pallet fields from the strSet arguments; any
                    // other value is a one-based row in the first table, so 1 reads row 0 and 0
                    // gives index -1 and throws.
                    if (usPalletIndex == 0xFFFF)
                    {
                        strPalletNumber = strSetPalletNumber;
                        strPalletID = strSetPalletID;
                        strPIndex = strSetPIndex;
                        strProdNo = strSetProdNo;
                        strProdID = strSetProdID;
                    }
                    else
                    {
                        int i = 0;
                        if (usPalletIndex != 0xFFFF)
                            i = usPalletIndex - 1;

                        strPalletNumber = dsPalletInfo.Tables[0].Rows[i]["PalletNumber"].ToString();
                        strPalletID = dsPalletInfo.Tables[0].Rows[i]["PalletID"].ToString();
                        strPIndex = dsPalletInfo.Tables[0].Rows[i]["PIndex"].ToString();
                        strProdNo = dsPalletInfo.Tables[0].Rows[i]["ProdNo"].ToString();
                        strProdID = dsPalletInfo.Tables[0].Rows[i]["ProdID"].ToString();
                    }

                    strPalletNumber = strPalletNumber.Trim();
                    strPalletID = strPalletID.Trim();
                    strPIndex = strPIndex.Trim();
                    strProdNo = strProdNo.Trim();
                    strProdID = strProdID.Trim();

                    // The table name is built from iProcNum, so 3 gives HIST_TestResultData_3. It
                    // is concatenated because SQL Server cannot take a table name as a parameter.
                    Command[0] = new SqlCommand("INSERT INTO " +
                        "HIST_TestResultData_" + iProcNum.ToString() + " " +
                        "(LogAccessKey, ProcNo, PalletNumber, PalletID, PIndex, ProdNo, ProdID, TestID, LogDataPath, LogData, Status) " +
                        "VALUES" +
                        " " +
                        "(@LogAccessKey, @ProcNo, @PalletNumber, @PalletID, @PIndex, @ProdNo, @ProdID, @TestID, @LogDataPath, @LogData, @Status)");


                    Command[1] = new SqlCommand("INSERT INTO " +
                        "HIST_TestResultData " +
                        "(LogAccessKey, ProcNo, PalletNumber, PalletID, PIndex, ProdNo, ProdID, TestID, LogDataPath, LogData, Status) " +
                        "VALUES" +
                        " " +
                        "(@LogAccessKey, @ProcNo, @PalletNumber, @PalletID, @PIndex, @ProdNo, @ProdID, @TestID, @LogDataPath, @LogData, @Status)");

                    // The key is SetNumber-iProcNum with an optional suffix, so 1024, 3 and "R"
                    // give "1024-3-R". A null strSetAddLogKey throws at Length. Both commands
                    // carry this same key.
                    if (strSetAddLogKey.Length == 0)
                        strOutLogKey = SetNumber.ToString() + "-" + iProcNum.ToString();
                    else
                        strOutLogKey = SetNumber.ToString() + "-" + iProcNum.ToString() + "-" + strSetAddLogKey;

                    SQL_Param = new SqlParameter("@LogAccessKey", SqlDbType.NVarChar, 64);
                    SQL_Param.Value = strOutLogKey;
                    Command[0].Parameters.Add(SQL_Param);

                    SQL_Param = new SqlParameter("@ProcNo", SqlDbType.BigInt);
                    SQL_Param.Value = iProcNum;
                    Command[0].Parameters.Add(SQL_Param);

                    SQL_Param = new SqlParameter("@PalletNumber", SqlDbType.NVarChar, 20);
                    SQL_Param.Value = strPalletNumber;
                    Command[0].Parameters.Add(SQL_Param);

                    SQL_Param = new SqlParameter("@PalletID", SqlDbType.NVarChar, 30);
                    SQL_Param.Value = strPalletID;
                    Command[0].Parameters.Add(SQL_Param);

                    SQL_Param = new SqlParameter("@PIndex", SqlDbType.TinyInt);
                    // Convert.ToByte throws FormatException for an empty or non-numeric PIndex and
                    // OverflowException above 255, before either command is returned.
                    SQL_Param.Value = Convert.ToByte(strPIndex);
                    Command[0].Parameters.Add(SQL_Param);

                    SQL_Param = new SqlParameter("@ProdNo", SqlDbType.NVarChar, 30);
                    SQL_Param.Value = strProdNo;
                    Command[0].Parameters.Add(SQL_Param);

                    SQL_Param = new SqlParameter("@ProdID", SqlDbType.NVarChar, 50);
                    SQL_Param.Value = strProdID;
                    Command[0].Parameters.Add(SQL_Param);

                    SQL_Param = new SqlParameter("@TestID", SqlDbType.NVarChar, 20);
                    SQL_Param.Value = strTestID;
                    Command[0].Parameters.Add(SQL_Param);

                    SQL_Param = new SqlParameter("@LogDataPath", SqlDbType.NVarChar, 256);
                    SQL_Param.Value = strFilePath;
                    Command[0].Parameters.Add(SQL_Param);

                    // Size -1 maps to varbinary(max), so the whole array is sent.
                    SQL_Param = new SqlParameter("@LogData", SqlDbType.VarBinary, (-1));
                    SQL_Param.Value = ucDataArray;
                    Command[0].Parameters.Add(SQL_Param);

                    SQL_Param = new SqlParameter("@Status", SqlDbType.TinyInt);
                    SQL_Param.Value = iSetStatus;
                    Command[0].Parameters.Add(SQL_Param);

                    SQL_Param = new SqlParameter("@LogAccessKey", SqlDbType.NVarChar, 64);
                    SQL_Param.Value = strOutLogKey;
                    Command[1].Parameters.Add(SQL_Param);

                    SQL_Param = new SqlParameter("@ProcNo", SqlDbType.BigInt);
                    SQL_Param.Value = iProcNum;
                    Command[1].Parameters.Add(SQL_Param);

                    // Shared-table text parameters use NChar with the same lengths as the
                    // per-process ones. This command gets the placeholder path and byte instead of
                    // strFilePath and ucDataArray.
                    SQL_Param = new SqlParameter("@PalletNumber", SqlDbType.NChar, 20);
                    SQL_Param.Value = strPalletNumber;
                    Command[1].Parameters.Add(SQL_Param);

                    SQL_Param = new SqlParameter("@PalletID", SqlDbType.NChar, 30);
                    SQL_Param.Value = strPalletID;
                    Command[1].Parameters.Add(SQL_Param);

                    SQL_Param = new SqlParameter("@PIndex", SqlDbType.TinyInt);
                    SQL_Param.Value = Convert.ToByte(strPIndex);
                    Command[1].Parameters.Add(SQL_Param);

                    SQL_Param = new SqlParameter("@ProdNo", SqlDbType.NChar, 30);
                    SQL_Param.Value = strProdNo;
                    Command[1].Parameters.Add(SQL_Param);

                    SQL_Param = new SqlParameter("@ProdID", SqlDbType.NChar, 50);
                    SQL_Param.Value = strProdID;
                    Command[1].Parameters.Add(SQL_Param);

                    SQL_Param = new SqlParameter("@TestID", SqlDbType.NChar, 20);
                    SQL_Param.Value = strTestID;
                    Command[1].Parameters.Add(SQL_Param);

                    SQL_Param = new SqlParameter("@LogDataPath", SqlDbType.NVarChar, 256);
                    SQL_Param.Value = DataPath;
                    Command[1].Parameters.Add(SQL_Param);

                    SQL_Param = new SqlParameter("@LogData", SqlDbType.VarBinary, (-1));
                    SQL_Param.Value = bNULL;
                    Command[1].Parameters.Add(SQL_Param);

                    SQL_Param = new SqlParameter("@Status", SqlDbType.TinyInt);
                    SQL_Param.Value = iSetStatus;
                    Command[1].Parameters.Add(SQL_Param);
                }
            }
            return Command;
        }

        /// <summary>
        /// Returns the newest row in the quoted table whose ProdID equals strProdNo, limited to one
        /// pallet. The newest date is taken across all pallets of that ProdID and the pallet test
        /// sits only in the join, so a row comes back only when that newest entry also has
        /// strPalletID.
        /// </summary>
        public String QueryMakePPIInfo(String strTableName, String strProdNo, String strPalletID)
        {
            String strQueryString = string.Empty;

            strQueryString = "SELECT " +
                "A.PalletID, A.PIndex, A.ProdID, " +
                "A.Result AS RESULT, A.UpdateDT" +
                " " +
                "FROM" +
                " " +
                "" + QuoteTableName(strTableName) + "" +
                " " +
                "AS A" +
                " " +
                "INNER JOIN" +
                "(SELECT" +
                " " +
                "MAX(UpdateDT) AS LAST_DATE, B.ProdID" +
                " " +
                "FROM" +
                " " +
                "" + QuoteTableName(strTableName) + "" +
                " " +
                "AS B" +
                " " +
                "WHERE" +
                " " +
                "ProdID = '" + EscapeQueryValue(strProdNo) + "'" +
                " " +
                "GROUP BY ProdID)" +
                " " +
                "AS SUB ON " +
                "A.UpdateDT = SUB.LAST_DATE AND A.ProdID = SUB.ProdID AND A.PalletID = '" + EscapeQueryValue(strPalletID) + "';";

            return strQueryString;
        }
    }
}
