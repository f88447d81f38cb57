/*
 * Holds a copied DataSet of test list rows and picks one row by product, test type, version,
 * product code and test code. For that row it unpacks the GZip-compressed TestListData column,
 * builds a file name and extension, and copies the columns into a QueryGetInfo. SetTestListDataSet
 * or GetPRODTestList must run before the getters and MakeTestListFile, which only read the fields
 * those two set. When no row matches, ClearVar empties the file fields but the QueryGetInfo keeps
 * the last row's values.
 */
using System;
using System.Data;
using System.Linq;
using ObroLor.Common.Archive;
using System.IO;

namespace ObroLor.Net.XAdaptor
{
    class TProdTestListInfo : IControlTestListDataSet
    {
        /// <summary>
        /// One object for the instance's life; setQueryInfo overwrites its fields in place, so a
        /// caller holding the ReadInfo result sees later changes.
        /// </summary>
        private QueryGetInfo tslInfo;
        private DataSet dsQueryTestLists;
        /// <summary>
        /// Rows found by the last GetPRODTestList call; setDataRowInsertInfo reads only the first
        /// of them.
        /// </summary>
        DataRow[] drFindInfos;

        private byte[] ucGetTestListData;   // BLOB Raw Binary Data
        private string strGetFileFullName;
        private string strGetFileName;
        private string strGetVersion;
        private string strGetProdCode;
        private string strGetExtension;

        public void SetTestListDataSet(DataSet ds)
        {
            // ds.Copy copies structure and data, so later changes to the caller's DataSet do not
            // reach this one; the empty DataSet made first is replaced at once.
            dsQueryTestLists = new DataSet();
            dsQueryTestLists = ds.Copy();

            // Only a single-row result is unpacked here; with any other count the file fields keep
            // their earlier values until GetPRODTestList picks a row. Tables[0] must exist.
            if (dsQueryTestLists.Tables[0].Rows.Count == 1)
            {
                ucGetTestListData = dsQueryTestLists.Tables[0].Rows[0]["TestListData"] as byte[];
                ucGetTestListData = XDataArchive.DecompressGZipByteToByte(ucGetTestListData);

                strGetFileName = dsQueryTestLists.Tables[0].Rows[0]["FileName"].ToString();
                strGetVersion = dsQueryTestLists.Tables[0].Rows[0]["Version"].ToString();
                strGetProdCode = dsQueryTestLists.Tables[0].Rows[0]["ProdCode"].ToString();

                // ".CpXv" is followed by Version then ProdCode: FileName "T1", Version "2" and
                // ProdCode "A" give ".CpXv2A" and "T1.CpXv2A".
                strGetExtension = ".CpXv" + strGetVersion + strGetProdCode;
                strGetFileFullName = strGetFileName + strGetExtension;

                setQueryInfo(dsQueryTestLists.Tables[0].Rows[0]);
            }
        }

        public DataSet getTestListDataSet()
        {
            return dsQueryTestLists;
        }

        public int getTestListCount()
        {
            // Counts the rows of the first table only.
            return dsQueryTestLists != null ? dsQueryTestLists.Tables[0].Rows.Count : 0;
        }

        public TProdTestListInfo()
        {
            tslInfo = new QueryGetInfo();
            dsQueryTestLists = new DataSet();
            dsQueryTestLists.Clear();
            ClearVar();
        }

        public void ClearVar()
        {
            ucGetTestListData = null;
            strGetFileFullName = "";
            strGetFileName = "";
            strGetVersion = "";
            strGetProdCode = "";
            strGetExtension = "";
        }

        public QueryGetInfo ReadInfo()
        {
            return tslInfo;
        }

        /// <summary>
        /// Each listed column must exist in the row, or the DataRow indexer throws; a DBNull value
        /// becomes an empty string through ToString.
        /// </summary>
        public virtual void setQueryInfo(DataRow dr)
        {
            tslInfo.ProdNo_C = dr["ProdNo_C"].ToString();
            tslInfo.ProdNo_P = dr["ProdNo_P"].ToString();
            tslInfo.TestCode = dr["TestCode"].ToString();
            tslInfo.Gate1 = dr["Gate1"].ToString();
            tslInfo.Gate2 = dr["Gate2"].ToString();
            tslInfo.FileName = dr["FileName"].ToString();
            tslInfo.RegUserComment = dr["RegUserComment"].ToString();
            tslInfo.Description = dr["Description"].ToString();
            tslInfo.GroupName = dr["GroupName"].ToString();
            tslInfo.ModelName = dr["ModelName"].ToString();
            tslInfo.TestListNo = dr["TestListNo"].ToString();
            tslInfo.Config = dr["Config"].ToString();
            tslInfo.TestType = dr["TestType"].ToString();
            tslInfo.Version = dr["Version"].ToString();
            tslInfo.ProdCode = dr["ProdCode"].ToString();
        }

        private void setDataRowInsertInfo()
        {   // File Bytes
            // Read with as byte[], so a DBNull or non-byte value becomes null before it reaches
            // the decompression call.
            ucGetTestListData = drFindInfos[0]["TestListData"] as byte[];
            ucGetTestListData = XDataArchive.DecompressGZipByteToByte(ucGetTestListData);

            // File Name
            strGetFileName = drFindInfos[0]["FileName"].ToString();
            strGetVersion = drFindInfos[0]["Version"].ToString();
            strGetProdCode = drFindInfos[0]["ProdCode"].ToString();

            // File Extension
            strGetExtension = ".CpXv" + strGetVersion + strGetProdCode;
            strGetFileFullName = strGetFileName + strGetExtension;
        }

        public DataRow[] GetPRODTestList(string strProdP_No, string strProdC_No,
                                         string strTestType, string strTestCode,
                                         string strVersion, string strProdCode)
        {
            // Reset first so a DataSet with no tables returns null instead of the previous result.
            drFindInfos = null;

            // DataSet Check
            if (dsQueryTestLists.Tables.Count > 0)
            {
                // A single row is taken without any filter, so the search arguments have no effect
                // in that case.
                if (dsQueryTestLists.Tables[0].Rows.Count == 1)
                {
                    drFindInfos = dsQueryTestLists.Tables[0].Select();
                    if (drFindInfos.Count() > 0)
                    {
                        setDataRowInsertInfo();
                        setQueryInfo(drFindInfos[0]);
                    }
                    else ClearVar();
                    return drFindInfos;
                }

                // Empty values are left out of the filter and kept ones are joined with AND in
                // this order; ProdNo_P "P1" and TestCode "X" with the rest empty give "ProdNo_P =
                // 'P1' AND TestCode = 'X' ".
                string[] strGetComparisonValues = new string[5] { strProdP_No, strTestType, strVersion, strProdCode, strTestCode };

                string strFindQuery = "";
                int nCnt = 0;
                for (int nidx = 0; nidx < strGetComparisonValues.Length; nidx++)
                {
                    if (strGetComparisonValues[nidx].Length > 0)
                    {
                        nCnt++;
                        if (nCnt > 1) strFindQuery += "AND ";
                        // Single quotes are doubled so a value such as A'B stays one string
                        // literal in the DataTable filter expression.
                        string strValue = strGetComparisonValues[nidx].Replace("'", "''");
                        switch (nidx)
                        {
                            case 0: strFindQuery += "ProdNo_P = '" + strValue + "' "; break;
                            case 1: strFindQuery += "TestType = '" + strValue + "' "; break;
                            case 2: strFindQuery += "Version = '" + strValue + "' "; break;
                            case 3: strFindQuery += "ProdCode = '" + strValue + "' "; break;
                            case 4: strFindQuery += "TestCode = '" + strValue + "' "; break;
                        }
                    }
                }

                // With every value empty no filter runs and drFindInfos stays null, so the file
                // fields are cleared and null is returned.
                if (strFindQuery.Length > 0)
                    drFindInfos = dsQueryTestLists.Tables[0].Select(strFindQuery);

                // 데이터셋 운용 정보 초기화
                if(drFindInfos != null && drFindInfos.Count() > 0)
                {
                    // When several rows match, only the first is used for the file and the
                    // QueryGetInfo.
                    setDataRowInsertInfo();
                    setQueryInfo(drFindInfos[0]);
                }
                else ClearVar();
            }
            return drFindInfos;
        }

        public byte[] getTestListFileBytes()
        {
            return ucGetTestListData;
        }

        public string getTestListFileFullName()
        {
            return strGetFileFullName;
        }

        public string getTestListFileName()
        {
            return strGetFileName;
        }

        public string getTestListFileExtension()
        {
            return strGetExtension;
        }

        /// <summary>
        /// Returns the written path, a message text when the path is rejected or a file of the same
        /// name is kept, or an empty string when no file is selected or the write fails.
        /// </summary>
        public string MakeTestListFile(string strMakePath, bool bCreateDirectory = true, bool bDuplicateFileDelete = true)
        {
            string Result = "";
            if (!Directory.Exists(strMakePath))
            {
                if (!bCreateDirectory)
                {
                    Result = "The specified location does not exist.";
                    return Result;
                }
                // Created only when bCreateDirectory is true; otherwise the message above returns
                // before any file check.
                Directory.CreateDirectory(strMakePath);
            }

            // With no row selected the full name is empty, so an empty string is returned even
            // when the directory was just created.
            if (strGetFileFullName.Length > 0)
            {
                if (!Base.CheckPath(strMakePath))
                {
                    Result = "Enter only the path excluding the file name and extension as parameters.";
                    return Result;
                }

                // Path and name are joined with no separator, so strMakePath needs its own
                // trailing separator: "C:\Lists\" plus "T1.CpXv2A" gives "C:\Lists\T1.CpXv2A".
                string strGetFilePath = strMakePath + strGetFileFullName;
                if (File.Exists(strGetFilePath))
                {
                    if(bDuplicateFileDelete)
                        File.Delete(strGetFilePath);
                    else
                    {
                        Result = "A file of the same name exists.";
                        return Result;
                    }
                }
                // Set before the write so the path is returned on success; the catch resets it to
                // empty when the write throws.
                Result = strGetFilePath;

                try
                {
                    File.WriteAllBytes(strGetFilePath, ucGetTestListData);
                }
                catch (Exception e)
                {
                    ObroLor.Net.Platform.Common.Util.LogMessage.MessageOutput.ConsoleWrite(
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss>>") +
                        " Failed to create test list file. [ObroLor.Net.XAdaptor : TestListInfo.setMakeTestListFile]\\r\\n" +
                        e.Message,
                        ConsoleColor.Yellow,
                        Platform.Common.Util.LogMessage.LogMessageLevel.WARN);
                    Result = "";
                }
            }
            return Result;
        }
    }
}
