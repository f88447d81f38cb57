/*
 * Defines two plain data holders for test history: one for a tester run summary and one for a log
 * summary. Each property carries a note naming the column it corresponds to. They hold no logic;
 * other code fills and reads them.
 */
using System;

namespace ObroLor.Common.Protocol.LANLENOR
{
    /// <summary>
    /// Summary of one tester run. TestDT is a DateTime, so a tick count from the StartTime_Ticks
    /// column has to be converted before it is stored.
    /// </summary>
    public class HISTTesterSummary
    {
        public string StationName { get; set; } // Model
        public string TestType { get; set; } // Test_Type
        public string Version { get; set; }  // Program_Version
        public string ProdCode { get; set; } // ProdCode
        public int TestListFileNo { get; set; }  // TestList_FileNo
        public int TestListVariantNo { get; set; }   // TestList_VariantNo
        public string TestListCntID { get; set; } // TestList_CntID
        public int StepVersion { get; set; }  // STEP_VERSION
        public string Host { get; set; } // HOST
        public string Section { get; set; } // SECTION
        public string ProdNoC { get; set; }   // PROD_NO_C
        public string ProdNoP { get; set; }   // PROD_NO_P
        public string TestCode { get; set; } // TEST_CODE
        public string TestListFileName { get; set; } // TestList_FileName
        public string ProductID { get; set; } // PRODUCTID --> PRODUCT_ID
        public string Result { get; set; }  // Result
        /// <summary>
        /// Duration is kept as text, not as a number or TimeSpan.
        /// </summary>
        public string Duration { get; set; }  // Duration
        public DateTime TestDT { get; set; }  // StartTime_Ticks
    }

    /// <summary>
    /// Has the same fields as HISTTesterSummary plus an access range, a log number and a log count.
    /// Here ProdCode notes PRODUCT_TYPE and TestListCntID notes TEST_CNTID instead.
    /// </summary>
    public class HISTLogSummary
    {
        /// <summary>
        /// AccessStart and AccessEnd carry no unit or ordering check, so any long is accepted.
        /// </summary>
        public long AccessStart { get; set; }  // AccessStart
        public long AccessEnd { get; set; }  // AccessEnd
        public long LogNo { get; set; }  // No
        public int LogCount { get; set; }  // LOG_CNT
        public string StationName { get; set; } // Model
        public string TestType { get; set; } // Test_Type
        public string Version { get; set; }  // Program_Version
        public string ProdCode { get; set; } // PRODUCT_TYPE
        public int TestListFileNo { get; set; }  // TestList_FileNo
        public int TestListVariantNo { get; set; }   // TestList_VariantNo
        public string TestListCntID { get; set; }   // TEST_CNTID
        public int StepVersion { get; set; }  // STEP_VERSION
        public string Host { get; set; }   // HOST
        public string Section { get; set; }   // SECTION
        public string ProdNoC { get; set; }   // PROD_NO_C
        public string ProdNoP { get; set; }   // PROD_NO_P
        public string TestCode { get; set; }   // TEST_CODE
        public string TestListFileName { get; set; }   // TestList_FileName
        public string ProductID { get; set; } // PRODUCTID --> PRODUCT_ID
        public string Result { get; set; }  // Result
        public string Duration { get; set; }  // Duration
        public DateTime TestDT { get; set; }  // StartTime_Ticks
    }
}
