/*
 * Holds one test history summary: the access range and log numbering, the station, test list and
 * product identifiers as strings, and the result, duration and test time. Its properties
 * correspond to the keys of ParamSet.SummaryField, though some keys there are spelled differently,
 * such as HostID for Host and ProdNo_C for ProdNoC.
 */
using System;

namespace ObroLor.Common.Protocol.LANLENOR
{
    public class HISTSummary
    {
        public long AccessStart { get; set; }
        public long AccessEnd { get; set; }
        public long LogNo { get; set; }
        public int LogCount { get; set; }
        
        public string StationName { get; set; }
        public string TestType  { get; set;}
        public string Version { get; set; }
        public string ProdCode { get; set; }
        public int TestListNo { get; set; }
        public string TestListCntID { get; set; }
        public int StepVersion { get; set; }
        public string Host { get; set; }

        public string Section { get; set; }
        public string ProdNoC { get; set; }
        public string ProdNoP { get; set; }
        public string TestCode { get; set; }
        public string TestListFileName { get; set; }
        public string ProductID { get; set; }
        public string Result { get; set; }
        /// <summary>
        /// Duration is kept as text, matching the NVarChar(16) Duration entry in ParamSet.
        /// </summary>
        public string Duration { get; set; }
        public DateTime TestDT { get; set; }
    }
}
