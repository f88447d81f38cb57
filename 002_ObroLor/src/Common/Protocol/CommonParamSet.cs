/*
 * Holds column type specs for SQL parameters and builds typed SqlParameter objects from them. The
 * insert builder resets the specs, then looks each column up by name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace ObroLor.Common.Protocol
{
    public static class CommonParamSet
    {
        /// <summary>
        /// Maps a column name to (SQL type, size, precision, scale), where a size of 0 means no
        /// size is given.
        /// </summary>
        public static Dictionary<string, Tuple<SqlDbType, int, byte, byte>> fParam = new Dictionary<string, Tuple<SqlDbType, int, byte, byte>>();

        public static void TestResultField()
        {
            fParam.Clear();

            fParam = new Dictionary<string, Tuple<SqlDbType, int, byte, byte>>(3);
            fParam.Add("No", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.BigInt, 0, 0, 0));
            fParam.Add("TestDT", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.DateTime2, 7, 0, 0));
            // In ADO.NET a size of -1 on NVarChar marks nvarchar(max).
            fParam.Add("LogData", new Tuple<SqlDbType, int, byte, byte>(SqlDbType.NVarChar, -1, 0, 0));
        }

        public static SqlParameter GetMakeSqlParameterInfo(Dictionary<string, Tuple<SqlDbType, int, byte, byte>> refField, string strSetName, object objValue)
        {
            // An unknown name gives back null rather than throwing.
            if (refField.ContainsKey(strSetName))
            {
                var parameter = default(SqlParameter);

                // No (size 0) takes the type-only constructor, while TestDT (7) and LogData (-1)
                // pass their size.
                if (refField[strSetName].Item2 != 0)
                    parameter = new SqlParameter("@" + strSetName, refField[strSetName].Item1, refField[strSetName].Item2);
                else
                    parameter = new SqlParameter("@" + strSetName, refField[strSetName].Item1);

                // Precision and scale are applied only for Decimal. For other types Item3 and
                // Item4 are ignored.
                if (refField[strSetName].Item1 == SqlDbType.Decimal)
                {
                    parameter.Precision = refField[strSetName].Item3;
                    parameter.Scale = refField[strSetName].Item4;
                }

                parameter.Value = objValue;

                return parameter;
            }
            else
                return null;
        }
    }
}
