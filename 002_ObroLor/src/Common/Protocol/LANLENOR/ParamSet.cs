/*
 * Keeps one shared table that maps column names to an SQL type, size, precision and scale, and
 * turns entries of such a table into SqlParameter objects. SummaryField and TestResultField each
 * load the columns of one table into fParam, replacing whatever the other call put there. The
 * matching load call must therefore run before GetMakeSqlParameterInfo is given fParam. Because
 * fParam is a single static field, a load affects every caller that uses it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;


namespace ObroLor.Common.Protocol.LANLENOR
{
    public static class ParamSet
    {
        /// <summary>
        /// Tuple items are Item1 SQL type, Item2 size (0 means no size is passed), Item3 precision
        /// and Item4 scale. Precision and scale are read only for Decimal entries.
        /// </summary>
        public static Dictionary<string, Tuple<SqlDbType, int, byte, byte>> fParam = new Dictionary<string, Tuple<SqlDbType, int, byte, byte>>();
        //DB 파라미터에 사용되는 LOG_SUMMARY 필드정보    
        public static void SummaryField()
        {
            // The old dictionary is emptied and a new one is then assigned. Code still holding the
            // old reference therefore sees it empty.
            fParam.Clear();

            fParam = new Dictionary<string, Tuple<SqlDbType, int, byte, byte>>();

            fParam.Add("AccessStart", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.BigInt, 0, 0, 0));                    /* long */
            fParam.Add("AccessEnd", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.BigInt, 0, 0, 0));                      /* long */
            fParam.Add("LogNo", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.BigInt, 0, 0, 0));                          /* long */      /* BIGINT */         
            fParam.Add("LogCount", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.Int, 0, 0, 0));

            fParam.Add("StationName", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.NVarChar, 128, 0, 0));
            fParam.Add("TestType", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.NVarChar, 8, 0, 0));
            fParam.Add("Version", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.NVarChar, 4, 0, 0));
            fParam.Add("ProdCode", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.NVarChar, 4, 0, 0));
            fParam.Add("TestlistNo", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.Int, 0, 0, 0));
            fParam.Add("TestListCntID", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.NVarChar, 256, 0, 0));
            fParam.Add("StepVersion", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.Int, 0, 0, 0));
            fParam.Add("HostID", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.NVarChar, 64, 0, 0));

            fParam.Add("Section", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.NVarChar, 64, 0, 0));
            fParam.Add("ProdNo_C", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.NVarChar, 32, 0, 0));
            fParam.Add("ProdNo_P", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.NVarChar, 32, 0, 0));
            fParam.Add("Testcode", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.NVarChar, 16, 0, 0));
            fParam.Add("TestlistFile", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.NVarChar, 256, 0, 0));
            fParam.Add("ProductID", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.NVarChar, 64, 0, 0));

            fParam.Add("Result", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.NVarChar, 16, 0, 0));
            fParam.Add("Duration", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.NVarChar, 16, 0, 0));
            // Item2 is 7 rather than 0, so this entry goes through the SqlParameter constructor
            // that takes a size.
            fParam.Add("TestDT", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.DateTime2, 7, 0, 0));
        }

        //DB 파라미터에 사용되는 LOG_TESTRESULT 필드정보
        public static void TestResultField()
        {
            // The same reset as in SummaryField: after this call only the test result keys below
            // exist in fParam.
            fParam.Clear();

            fParam = new Dictionary<string, Tuple<SqlDbType,int,byte,byte>>();

            fParam.Add("AccessKey", new Tuple<SqlDbType,int,byte,byte> (SqlDbType.BigInt, 0,0,0));
            fParam.Add("StepID", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.BigInt, 0, 0,0));
            // Size 0 selects the constructor without a size, and precision 15 and scale 5 are then
            // applied. This allows values such as 1234567890.12345, with 10 integer and 5 fraction
            // digits.
            fParam.Add("MeasVal", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.Decimal, 0,15,5));    
            fParam.Add("MeasValStr", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.NVarChar, 1024,0,0));    
            fParam.Add("Message", new Tuple<SqlDbType,int,byte,byte> (SqlDbType.NVarChar,2048, 0,0));                       
         	fParam.Add("GlobalMin", new Tuple<SqlDbType,int,byte,byte> (SqlDbType.NVarChar,1024,0,0));  
            fParam.Add("GlobalMax", new Tuple<SqlDbType,int,byte,byte> (SqlDbType.NVarChar,1024,0,0));  
            fParam.Add("Result", new Tuple<SqlDbType,int,byte,byte> (SqlDbType.NVarChar,16,0,0));        
        	fParam.Add("SpentTime", new Tuple<SqlDbType,int,byte,byte> (SqlDbType.NVarChar,64,0,0));     
        }

        public static SqlParameter GetMakeSqlParameterInfo(Dictionary<string, Tuple<SqlDbType,int,byte,byte>> refField, string strSetName, object objValue)
        {
            if (refField.ContainsKey(strSetName))
            {
                SqlParameter objParam = null;
                // An Item2 of 0 marks a type with no declared size.
                if (refField[strSetName].Item2 != 0)
                    objParam = new SqlParameter("@" + strSetName, refField[strSetName].Item1, refField[strSetName].Item2);
                else
                    objParam = new SqlParameter("@" + strSetName, refField[strSetName].Item1);

                // Precision and scale matter only for Decimal, so the zeros stored for other types
                // are never applied.
                if (refField[strSetName].Item1 == SqlDbType.Decimal)
                {
                    objParam.Precision = refField[strSetName].Item3;
                    objParam.Scale = refField[strSetName].Item4;
                }
                // objValue is assigned as given, with no conversion and no length check against
                // the declared size.
                objParam.Value = objValue;

                return objParam;
            }
            else return null;
        }
    }
}
