/*
 * Builds a parameterized SQL Server INSERT command that copies the No, TestDT and LogData columns
 * of a DataRow into a table named by the caller. The constructors only forward command codes to
 * the protocol base class. The returned SqlCommand has no connection, so the caller must attach
 * one and execute it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

using SysNetProtocol = ObroLor.Net.BaseProtocol;

namespace ObroLor.Common.Protocol
{
    public class CommonCustomProtocol : SysNetProtocol.BASE_PROTOCOL
    {
        public CommonCustomProtocol()
            : base()
        {
        }

        public CommonCustomProtocol(ushort usGetCommand, ushort usGetSubCommand)
            : base(usGetCommand, usGetSubCommand, 0)
        {
        }

        public CommonCustomProtocol(PROTOCOL_CODE SET_CODE)
            : base(SET_CODE, OPTION_CODE.NONE)
        {
        }

        /// <summary>
        /// MSSQL Log Data Result
        /// </summary>
        /// <param name="strTableName"></param>
        /// <param name="itemData"></param>
        /// <returns></returns>
        public SqlCommand LogDataResultInsert(string strTableName, System.Data.DataRow itemData)
        {
            var metaData = String.Empty;

            metaData = @"No,TestDT,LogData";

            var paramList = string.Join(",", metaData.Split(',').Select(i => string.Format("@{0}", i)));

            // The table name is wrapped in brackets, with each ']' doubled and null treated as
            // empty; for example, Log]A gives INSERT INTO [Log]]A] (No,TestDT,LogData) VALUES
            // (@No,@TestDT,@LogData).
            var insertCmd = string.Format("INSERT INTO [" + (strTableName ?? string.Empty).Replace("]", "]]") + "] ({0}) VALUES ({1})", metaData, paramList);

            // This call runs before the three parameters are built from CommonParamSet.fParam.
            CommonParamSet.TestResultField();

            var insertSqlCommand = new SqlCommand(insertCmd);

            var sqlps = new SqlParameter[metaData.Split(',').Count()];

            // Indexes 0 to 2 must follow the column order in metaData, and itemData must hold all
            // three columns or the DataRow indexer throws.
            sqlps[0] = CommonParamSet.GetMakeSqlParameterInfo(CommonParamSet.fParam, "No", itemData["No"]);
            sqlps[1] = CommonParamSet.GetMakeSqlParameterInfo(CommonParamSet.fParam, "TestDT", itemData["TestDT"]);
            sqlps[2] = CommonParamSet.GetMakeSqlParameterInfo(CommonParamSet.fParam, "LogData", itemData["LogData"]);

            insertSqlCommand.Parameters.AddRange(sqlps);

            return insertSqlCommand;
        }
    }
}
