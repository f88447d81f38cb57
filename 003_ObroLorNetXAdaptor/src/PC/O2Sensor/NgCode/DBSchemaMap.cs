/*
 * Holds table names and enums whose member names become table and column names, through ToString,
 * in SQL text built by NGHistDBFinder, so renaming a member changes the query it helps build.
 * Member order matters only where code iterates an enum, as the process scan does with
 * eHistProcTableList.
 */
using System;

namespace ObroLor.Net.XAdaptor.PC.O2Sensor.NgCode
{
    public static class DBSchemaMap
    {
        /// <summary>
        /// NGHistDBFinder spells this table name in its own query literal, so changing this
        /// constant does not change that query.
        /// </summary>
        public const string ProcessListTableName = "INFO_PROCESS";

        public const string TableName_NGCode = "INFO_NGCode";

        public enum eNGCodeTable
        {
            NGCode,
            Description,
            ProcNo,
            TestID,
            StepNo,
            Type,
            ReworkType,
            CustomCode,
            Status,
            UpdateDT
        }

        

        /// <summary>
        /// The letters in the comments, L, M, R and S, pair with the first four members; Unknown
        /// has none.
        /// </summary>
        public enum eReworkType
        {
            Retest,     // L : 리테스트 
            M_Rework,   // M : Modify 재작업
            Rework,     // R : 재작업
            Scrap,      // S : Scrap
            Unknown
        }

        public const string TableName_DetailData = "HIST_TestResultDatail";

        public enum eHistDetailTableCols
        {
            No,
            LogAccessKey,
            STEP,
            POSITION,
            MO,
            FNC_NAME,
            MIN_VALUE,
            MEASURE_VALUE,
            MAX_VALUE,
            DIM,
            CHECK_RETURN,
            SPENT_TIME,
            INFO,
            UpdateDT
        }

        /// <summary>
        /// PalletID, ProdID, ProcNo, TestID and UpdateDT name the columns queried in
        /// HIST_TestNgResult and HIST_ProdLoad.
        /// </summary>
        public enum eHistTableCommonCols
        {
            No,
            LogAccessKey,
            ProcNo,
            PalletNumber,
            PalletID,
            PIndex,
            ProdNo,
            ProdID,
            TestID,
            Result,
            Status,
            UpdateDT
        }

        public enum eHistTableCols
        {
            No,
            ProcNo,
            PalletNumber,
            PalletID,
            PIndex,
            ProdNo,
            ProdID,
            TestID,
            LogDataPath,
            LogData,
            Status,
            UpdateDT
        }


        public enum eHist_LeakTest
        {
            No,
            LogAccessKey,
            ProcNo,
            PalletNumber,
            PalletID,
            PIndex,
            ProdNo,
            ProdID,
            SensorType,
            Status,
            TestID,
            Result,
            UpdateDT,
            Val_Min,
            Val_Max,
            Val_Meas
        }

        /// <summary>
        /// Declaration order is the order in which FindHistory scans processes. Each member needs
        /// an entry in the NGHistDBFinder map, whose indexer throws KeyNotFoundException for a
        /// missing key.
        /// </summary>
        public enum eHistProcTableList
        {
            HIST_ProdLoad,
            HIST_CapDeassy,
            HIST_PreHeating,
            HIST_PreMeas,
            HIST_Leak,
            HIST_LaserTrim,
            HIST_LaserTrimVision,
            HIST_IsoRes,
            HIST_CapAssy,
            HIST_Function,
            HIST_OutSealPress,
            HIST_PinVision,
            HIST_PinLVDT,
        }

        /// <summary>
        /// HIST_ProdLoad and HIST_ProdUnload are used as table names through their ToString text.
        /// </summary>
        public enum eHistAllTableList
        {
            HIST_ProdLoad,
            HIST_CapDeassy,
            HIST_PreHeating,
            HIST_PreMeas,
            HIST_Leak,
            HIST_LaserTrim,
            HIST_LaserTrimVision,
            HIST_IsoRes,
            HIST_CapAssy,
            HIST_Function,
            HIST_OutSealPress,
            HIST_PinVision,
            HIST_PinLVDT,
            HIST_ProdUnload,
        }

        /// <summary>
        /// These are the column names of HIST_ProdUnload; NGCode, ProdID and UpdateDT feed
        /// GetNGCodeHistory.
        /// </summary>
        public enum eHist_ProdUnload
        {
            No,
            PalletID,
            Index,
            ProdNo,
            ProdID,
            Status,
            NGCode,
            Result,
            UpdateDT
        }

        /// <summary>
        /// ProdID names the column that GetCurrentPalletID uses to filter STAT_ProdLoad.
        /// </summary>
        public enum eStat_ProdLoad
        {
            No,
            PalletID,
            Index,
            ProdNo,
            ProdID,
            SensorType,
            Status
        }

    }
    
}
