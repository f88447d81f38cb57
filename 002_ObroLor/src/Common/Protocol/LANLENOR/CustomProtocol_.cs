/*
 * Builds SQL text and SqlCommand objects for looking up released test lists and for writing rows
 * to HIST_Summary. The three SELECT builders share one shape: PROD_Release (A) joined to a
 * filtered PROD_TestList (B), PROD_Group (C), in one case HIST_TestList (K), and STAT_TestCode
 * (D). Their filter values are spliced into the text as quoted literals after passing through
 * EscapeSql. The three INSERT builders list their column names once in a comma string, derive
 * "@Column" placeholders from it, and fill a SqlParameter array whose order must match that
 * string. Each returned SqlCommand is built without a connection, so the caller must attach one
 * before executing it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Windows.Forms;

using ObroLor.Net.BaseProtocol;
using System;

namespace ObroLor.Common.Protocol.LANLENOR
{
	/// <summary>
	/// Protocol class that adds SQL-building helpers to BASE_PROTOCOL; none of the helpers read or
	/// change instance state.
	/// </summary>
	public class CustomProtocol_ : BASE_PROTOCOL
	{
        public CustomProtocol_()
        {
        }

        /// <summary>
        /// Forwards the command and sub-command to the base constructor, with 0x00 as its third
        /// argument.
        /// </summary>
        public CustomProtocol_(ushort usGetCommand, ushort usGetSubCommand)
            : base(usGetCommand, usGetSubCommand, 0x00)
        {
        }

        /// <summary>
        /// Builds the protocol from a PROTOCOL_CODE, passing OPTION_CODE.NONE as the option.
        /// </summary>
        public CustomProtocol_(PROTOCOL_CODE SET_CODE) : base(SET_CODE, OPTION_CODE.NONE)
		{
		}

		/// <summary>
		/// Doubles every single quote so a value can sit inside a '...' SQL literal, e.g. O'Neil
		/// becomes O''Neil. A null input is returned unchanged as null.
		/// </summary>
		private static string EscapeSql(string strValue)
		{
			return strValue == null ? strValue : strValue.Replace("'", "''");
		}

		/// <summary>
		/// Returns query text, not a command; it matches the non-empty values of strTestType,
		/// strVersion and strProdCode against PROD_TestList, and optionally strTestCode against
		/// STAT_TestCode, for release strProdC. Empty strings drop their filter rather than
		/// matching empty columns.
		/// </summary>
		public string CheckTestListUpdate(string strProdC, string strTestCode, string strTestType, string strVersion, string strProdCode)
		{
			StringBuilder sbQuery = new StringBuilder();
			
			sbQuery.Append("SELECT A.TestListNo, A.ProdNo_C, B.ProdNo_P, B.UpdateDT, D.TestCode, B.TestType, B.Version, B.ProdCode FROM PROD_Release AS A ");
			sbQuery.Append("INNER JOIN(SELECT * FROM PROD_TestList AS X ");
			// Array order fixes which column each index maps to in the switch below (0 TestType, 1
			// Version, 2 ProdCode); reordering one without the other would swap filters.
			string[] strwhere = new string[3] { strTestType, strVersion, strProdCode };
			bool bFirst = false;
			int nCount = 0;
			for (int i = 0; i < strwhere.Length; i++)
			{
				// Example: ("A", "", "P") yields "WHERE TestType = 'A' AND ProdCode = 'P' ". When
				// all three are empty, no WHERE is written and every PROD_TestList row is joined.
				if (strwhere[i].Length > 0)
				{
					++nCount;
					if (!bFirst)
					{
						bFirst = true;
						sbQuery.Append("WHERE ");
					}
						// nCount counts non-empty filters seen so far, so AND is written before
						// the second and third filter only, never directly after WHERE.
						if (nCount > 1) sbQuery.Append("AND ");

					switch (i)
					{
						case 0: sbQuery.Append("TestType = '" + EscapeSql(strwhere[i]) + "' "); break;
						case 1: sbQuery.Append("Version = '" + EscapeSql(strwhere[i]) + "' "); break;
						case 2: sbQuery.Append("ProdCode = '" + EscapeSql(strwhere[i]) + "' "); break;
					}
				}
			}

			// Closes the derived table opened above; the WHERE text must come before this so it
			// filters X and not the outer join.
			sbQuery.Append(") AS B ");
			sbQuery.Append("ON B.No = A.TestListNo ");
			sbQuery.Append("INNER JOIN(SELECT * FROM PROD_Group AS Y) AS C ");
			sbQuery.Append("ON C.No = B.GroupNo ");

			// An empty test code joins all STAT_TestCode rows; the later D.No = A.TestCodeNo
			// condition still ties each release to its own code.
			if (strTestCode.Length > 0) sbQuery.Append("INNER JOIN(SELECT * FROM STAT_TestCode AS Z WHERE Z.TestCode = '" + EscapeSql(strTestCode) + "') AS D ");
			else sbQuery.Append("INNER JOIN(SELECT * FROM STAT_TestCode AS Z) AS D ");
			// The release number filter sits in this final ON clause rather than a WHERE; because
			// every join is INNER, this restricts the result the same way.
			sbQuery.Append("ON A.ProdNo_C = '" + EscapeSql(strProdC) + "' AND B.No = A.TestListNo AND D.No = A.TestCodeNo;");

			return sbQuery.ToString();
		}

		/// <summary>
		/// Builds the same join and filters as CheckTestListUpdate, but takes its values from the
		/// first element of each packet field. With bJustCheck true, B.TestListData is left out of
		/// the select list, so the result has one column fewer.
		/// </summary>
		public string QueryFindTestList(PROCESS_PACKET getPacket, bool bJustCheck = false)
		{
			StringBuilder sbQuery = new StringBuilder();

			if (bJustCheck)
			{
				// Column list without B.TestListData; callers reading columns by position get
				// B.TestType at the same index in both variants, but B.UseTLPosition shifts by
				// one.
				sbQuery.Append("SELECT A.ProdNo_C, B.ProdNo_P, B.UpdateDT, D.TestCode, D.Gate1, D.Gate2, B.FileName, A.RegUserComment, B.Description, C.GroupName, C.ModelName, A.TestListNo, A.Config, B.TestType, B.Version, B.ProdCode, B.UseTLPosition FROM PROD_Release AS A ");
			}
			else
			{
				sbQuery.Append("SELECT A.ProdNo_C, B.ProdNo_P, B.UpdateDT, D.TestCode, D.Gate1, D.Gate2, B.FileName, A.RegUserComment, B.Description, C.GroupName, C.ModelName, A.TestListNo, A.Config, B.TestType, B.Version, B.ProdCode, B.TestListData, B.UseTLPosition FROM PROD_Release AS A ");
			}

            sbQuery.Append("INNER JOIN(SELECT * FROM PROD_TestList AS X ");
			// Reads only index 0 of each packet array; extra entries are ignored.
			string[] strwhere = new string[3] { getPacket.objTestType[0].Data, getPacket.objTestListFileVersion[0].Data, getPacket.objProductionCode[0].Data };
			bool bFirst = false;
			int nCount = 0;
			for (int i = 0; i < strwhere.Length; i++)
			{
				if (strwhere[i].Length > 0)
				{
					++nCount;
					if (!bFirst)
					{
						bFirst = true;
						sbQuery.Append("WHERE ");
					}


					// Same AND rule as above: only the second and later non-empty filters get a
					// leading AND.
					if (nCount > 1) sbQuery.Append("AND ");

					switch (i)
					{
						case 0: sbQuery.Append("TestType = '" + EscapeSql(strwhere[i]) + "' "); break;
						case 1: sbQuery.Append("Version = '" + EscapeSql(strwhere[i]) + "' "); break;
						case 2: sbQuery.Append("ProdCode = '" + EscapeSql(strwhere[i]) + "' "); break;
					}
				}
			}

			sbQuery.Append(") AS B ");
			sbQuery.Append("ON B.No = A.TestListNo ");
			sbQuery.Append("INNER JOIN(SELECT * FROM PROD_Group AS Y) AS C ");
			sbQuery.Append("ON C.No = B.GroupNo ");

			// The test code from the packet, when non-empty, narrows STAT_TestCode before the
			// join; otherwise the whole table is joined.
			if (getPacket.objTestCode[0].Data.Length > 0) sbQuery.Append("INNER JOIN(SELECT * FROM STAT_TestCode AS Z WHERE Z.TestCode = '" + EscapeSql(getPacket.objTestCode[0].Data) + "') AS D ");
			else sbQuery.Append("INNER JOIN(SELECT * FROM STAT_TestCode AS Z) AS D ");

			sbQuery.Append("ON A.ProdNo_C = '" + EscapeSql(getPacket.objProdNo_C[0].Data) + "' AND B.No = A.TestListNo AND D.No = A.TestCodeNo;");

			return sbQuery.ToString();
        }
		/// <summary>
		/// Like QueryFindTestList, but the test list data comes from HIST_TestList (K) instead of
		/// PROD_TestList. nLoadPosition picks which of K's five data columns is returned.
		/// </summary>
		public string QuerySelectTestListData(PROCESS_PACKET getPacket, int nLoadPosition)
        {
			StringBuilder sbQuery = new StringBuilder();
			sbQuery.Append("SELECT A.ProdNo_C, B.ProdNo_P, B.UpdateDT, D.TestCode, D.Gate1, D.Gate2, B.FileName, A.RegUserComment, B.Description, C.GroupName, C.ModelName, A.TestListNo, A.Config, B.TestType, B.Version, B.ProdCode, ");
			// nLoadPosition 1 to 5 selects K.TestListData1 to K.TestListData5, always aliased as
			// TestListData so readers see one column name. Any other value adds no column, and the
			// result then has no TestListData at all.
			switch (nLoadPosition)
			{
				case 1:
					sbQuery.Append("K.TestListData1 AS 'TestListData', ");
					break;
				case 2:
					sbQuery.Append("K.TestListData2 AS 'TestListData', ");
					break;
				case 3:
					sbQuery.Append("K.TestListData3 AS 'TestListData', ");
					break;
				case 4:
					sbQuery.Append("K.TestListData4 AS 'TestListData', ");
					break;
				case 5:
					sbQuery.Append("K.TestListData5 AS 'TestListData', ");
					break;
			}
			// This text follows the switch's trailing comma, so it must stay a column name and not
			// begin with FROM.
			sbQuery.Append("B.UseTLPosition FROM PROD_Release AS A ");
            sbQuery.Append("INNER JOIN(SELECT * FROM PROD_TestList AS X ");
			string[] strwhere = new string[3] { getPacket.objTestType[0].Data, getPacket.objTestListFileVersion[0].Data, getPacket.objProductionCode[0].Data };
			bool bFirst = false;
			int nCount = 0;
			for (int i = 0; i < strwhere.Length; i++)
			{
				if (strwhere[i].Length > 0)
				{
					++nCount;
					if (!bFirst)
					{
						bFirst = true;
						sbQuery.Append("WHERE ");
					}

					if (nCount > 1) sbQuery.Append("AND ");

					switch (i)
					{
						case 0: sbQuery.Append("TestType = '" + EscapeSql(strwhere[i]) + "' "); break;
						case 1: sbQuery.Append("Version = '" + EscapeSql(strwhere[i]) + "' "); break;
						case 2: sbQuery.Append("ProdCode = '" + EscapeSql(strwhere[i]) + "' "); break;
					}
				}
			}

			sbQuery.Append(") AS B ");
			sbQuery.Append("ON B.No = A.TestListNo ");
			sbQuery.Append("INNER JOIN(SELECT * FROM PROD_Group AS Y) AS C ");
			sbQuery.Append("ON C.No = B.GroupNo ");
			// Joins every HIST_TestList row whose TestListNo equals the release's, so several
			// history rows for one test list give several result rows.
			sbQuery.Append("INNER JOIN(SELECT* FROM HIST_TestList) AS K ");
			sbQuery.Append("ON K.TestListNo = A.TestListNo ");
			if (getPacket.objTestCode[0].Data.Length > 0) sbQuery.Append("INNER JOIN(SELECT * FROM STAT_TestCode AS Z WHERE Z.TestCode = '" + EscapeSql(getPacket.objTestCode[0].Data) + "') AS D ");
			else sbQuery.Append("INNER JOIN(SELECT * FROM STAT_TestCode AS Z) AS D ");

			sbQuery.Append("ON A.ProdNo_C = '" + EscapeSql(getPacket.objProdNo_C[0].Data) + "' AND B.No = A.TestListNo AND D.No = A.TestCodeNo;");
			return sbQuery.ToString();
		}
		/// <summary>
		/// Builds an INSERT into HIST_Summary for a connect or disconnect event, filling the
		/// test-list columns with "-" or -1. Only the host ID, the section and the power state
		/// carry real values.
		/// </summary>
		public SqlCommand LoginInfoSummaryInsert(string strHostID,string strSection, bool bConnectState)
		{
			string strInsertedCol = "TestType,Version,ProdCode,TestlistNo,StepVersion,HostID,Section,ProdNo_C,ProdNo_P,Testcode,TestlistFile,ProductID,Result,Duration";

			// Turns the column list into "@TestType,@Version,..." so each placeholder name equals
			// its column name. GetMakeSqlParameterInfo is then called with those same names.
			string sqlParam = String.Join(",", strInsertedCol.Split(',').Select(x => string.Format("@{0}", x)));

			string sqlQuery = String.Format("INSERT INTO HIST_Summary ({0}) VALUES ({1})", strInsertedCol, sqlParam);

			// Called on each build before ParamSet.fParam is handed to GetMakeSqlParameterInfo
			// below.
			ParamSet.SummaryField();

			SqlCommand cmd = new SqlCommand(sqlQuery);

			// Array length is the column count (14 here); each index must hold the parameter for
			// the column at the same position in strInsertedCol.
			SqlParameter[] parameters = new SqlParameter[strInsertedCol.Split(',').Count()];

			parameters[0] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "TestType", "-");
			parameters[1] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Version", "-");
			parameters[2] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "ProdCode", "-");
			parameters[3] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "TestlistNo", -1);
			parameters[4] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "StepVersion", -1);
			parameters[5] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "HostID", strHostID);
			parameters[6] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Section", strSection);
			parameters[7] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "ProdNo_C", "-");
			parameters[8] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "ProdNo_P", "-");
			parameters[9] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Testcode", "-");
			parameters[10] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "TestlistFile", "-");

			// ProductID records the power state: "PowerON" when bConnectState is true, "PowerOFF"
			// otherwise.
			if(bConnectState)
				parameters[11] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "ProductID", "PowerON");
			else
				parameters[11] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "ProductID", "PowerOFF");

			parameters[12] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Result", "-");
			parameters[13] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Duration", "-");

			cmd.Parameters.AddRange(parameters);

			return cmd;
		}

		/// <summary>
		/// Builds an INSERT into HIST_Summary that logs a test-list query. It takes 15 columns,
		/// including TestListCntID; ProductID is always "QUERY" and StepVersion always -1.
		/// </summary>
		public SqlCommand QueryTestListInfoSummaryInsert(string strHostID, string strSection,string strTestListCntID, int nResultType,
			string strProdNo_C = "-", string strTestType = "-", string strVersion = "-", string strProdCode = "-", string strTestcode = "-",
			int nTestListNo = -1, string strProdNo_P = "-", string strTestlistFile = "-")
		{
			string strInsertedCol = "TestType,Version,ProdCode,TestlistNo,TestListCntID,StepVersion,HostID,Section,ProdNo_C,ProdNo_P,Testcode,TestlistFile,ProductID,Result,Duration";

			string sqlParam = String.Join(",", strInsertedCol.Split(',').Select(x => string.Format("@{0}", x)));

			string sqlQuery = String.Format("INSERT INTO HIST_Summary ({0}) VALUES ({1})", strInsertedCol, sqlParam);

			// Empty strings become "-", so an unknown value is stored the same way whether the
			// argument was omitted or passed as "".
			strProdNo_C = strProdNo_C.Length > 0 ? strProdNo_C : "-";
			strTestType = strTestType.Length > 0 ? strTestType : "-";
			strVersion = strVersion.Length > 0 ? strVersion : "-";
			strProdCode = strProdCode.Length > 0 ? strProdCode : "-";
			strTestcode = strTestcode.Length > 0 ? strTestcode : "-";
			strProdNo_P = strProdNo_P.Length > 0 ? strProdNo_P : "-";
			strTestlistFile = strTestlistFile.Length > 0 ? strTestlistFile : "-";

			ParamSet.SummaryField();

			SqlCommand cmd = new SqlCommand(sqlQuery);

			SqlParameter[] parameters = new SqlParameter[strInsertedCol.Split(',').Count()];

			parameters[0] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "TestType", strTestType);
			parameters[1] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Version", strVersion);
			parameters[2] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "ProdCode", strProdCode);
			parameters[3] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "TestlistNo", nTestListNo);
			parameters[4] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "TestListCntID", strTestListCntID);
			parameters[5] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "StepVersion", -1);
			parameters[6] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "HostID", strHostID);
			parameters[7] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Section", strSection);
			parameters[8] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "ProdNo_C", strProdNo_C);
			parameters[9] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "ProdNo_P", strProdNo_P);
			parameters[10] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Testcode", strTestcode);
			parameters[11] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "TestlistFile", strTestlistFile);
			parameters[12] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "ProductID", "QUERY");

			// Maps the result code to text: 0 gives FAIL, 1 FIND and 2 CHECK; any other number
			// stores "-".
			switch (nResultType)
			{
				case 0: parameters[13] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Result", "FAIL"); break;	//FAIL_NONE
				case 1: parameters[13] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Result", "FIND"); break;	//FIND_LIST
				case 2: parameters[13] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Result", "CHECK"); break;	//CHECK_LIST_UPDATE
				default: parameters[13] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Result", "-"); break;
			}
			parameters[14] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Duration", "-");

			cmd.Parameters.AddRange(parameters);


			return cmd;
		}
		/// <summary>
		/// Builds an INSERT into HIST_Summary from a HISTSummary item, copying each of its fields
		/// into the matching parameter.
		/// </summary>
		public SqlCommand LogDataSummaryInsert(HISTSummary itemSummary)
		{
			string strInsertedCol = string.Empty;
			// An empty TestListCntID leaves that column out entirely (18 columns); any other
			// value, null included since it does not equal string.Empty, takes the 19-column form.
			if (itemSummary.TestListCntID == string.Empty)
				strInsertedCol = "AccessStart,AccessEnd,StationName,TestType,Version,ProdCode,TestlistNo,StepVersion,HostID,Section,ProdNo_C,ProdNo_P,Testcode,TestlistFile,ProductID,Result,Duration,TestDT";
			else
				strInsertedCol = "AccessStart,AccessEnd,StationName,TestType,Version,ProdCode,TestlistNo,TestListCntID,StepVersion,HostID,Section,ProdNo_C,ProdNo_P,Testcode,TestlistFile,ProductID,Result,Duration,TestDT";

			string sqlParam = String.Join(",", strInsertedCol.Split(',').Select(x => string.Format("@{0}", x)));

			string sqlQuery = string.Format("INSERT INTO HIST_Summary ({0}) VALUES ({1})", strInsertedCol, sqlParam);

			ParamSet.SummaryField();

			SqlCommand cmd = new SqlCommand(sqlQuery);

			SqlParameter[] parameters = new SqlParameter[strInsertedCol.Split(',').Count()];

			// Both branches must repeat the test above so the parameter count and positions match
			// the chosen column list. From TestListCntID onward, the second branch's indices run
			// one higher.
			if (itemSummary.TestListCntID == string.Empty)
			{
				parameters[0] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "AccessStart", itemSummary.AccessStart);
				parameters[1] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "AccessEnd", itemSummary.AccessEnd);
				parameters[2] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "StationName", itemSummary.StationName);
				parameters[3] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "TestType", itemSummary.TestType);
				parameters[4] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Version", itemSummary.Version);
				parameters[5] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "ProdCode", itemSummary.ProdCode);
				parameters[6] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "TestlistNo", itemSummary.TestListNo);
				parameters[7] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "StepVersion", itemSummary.StepVersion);
				// The HostID column is filled from the item's Host property; the names differ, but
				// the parameter name must match the column.
				parameters[8] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "HostID", itemSummary.Host);
				parameters[9] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Section", itemSummary.Section);
				parameters[10] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "ProdNo_C", itemSummary.ProdNoC);
				parameters[11] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "ProdNo_P", itemSummary.ProdNoP);
				parameters[12] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Testcode", itemSummary.TestCode);
				parameters[13] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "TestlistFile", itemSummary.TestListFileName);
				parameters[14] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "ProductID", itemSummary.ProductID);
				parameters[15] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Result", itemSummary.Result);
				parameters[16] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Duration", itemSummary.Duration);
				parameters[17] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "TestDT", itemSummary.TestDT);
			}
			else
			{
				parameters[0] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "AccessStart", itemSummary.AccessStart);
				parameters[1] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "AccessEnd", itemSummary.AccessEnd);
				parameters[2] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "StationName", itemSummary.StationName);
				parameters[3] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "TestType", itemSummary.TestType);
				parameters[4] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Version", itemSummary.Version);
				parameters[5] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "ProdCode", itemSummary.ProdCode);
				parameters[6] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "TestlistNo", itemSummary.TestListNo);
				parameters[7] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "TestListCntID", itemSummary.TestListCntID);
				parameters[8] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "StepVersion", itemSummary.StepVersion);
				parameters[9] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "HostID", itemSummary.Host);
				parameters[10] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Section", itemSummary.Section);
				parameters[11] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "ProdNo_C", itemSummary.ProdNoC);
				parameters[12] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "ProdNo_P", itemSummary.ProdNoP);
				parameters[13] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Testcode", itemSummary.TestCode);
				parameters[14] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "TestlistFile", itemSummary.TestListFileName);
				parameters[15] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "ProductID", itemSummary.ProductID);
				parameters[16] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Result", itemSummary.Result);
				parameters[17] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "Duration", itemSummary.Duration);
				parameters[18] = ParamSet.GetMakeSqlParameterInfo(ParamSet.fParam, "TestDT", itemSummary.TestDT);
			}

			cmd.Parameters.AddRange(parameters);


			return cmd;
		}
	}
}
