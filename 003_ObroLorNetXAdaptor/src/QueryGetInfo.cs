using System;

namespace ObroLor.Net.XAdaptor
{
    /// <summary>
    /// 테스트 리스트 파일의 기본정보를 가진 클래스이다.
    /// 상위의 XAdaptor 에서 참조하여 사용할 수 있게 public 으로 선언됨.
    /// </summary>
    public class QueryGetInfo
    {
        public string ProdNo_C;         // Product Number (C)
        public string ProdNo_P;         // Product Number (P)
        public string TestCode;         // UIM TestCode (Unique Value)
        public string Gate1;            // Gate1 Information
        public string Gate2;            // Gate2 Information
        public string FileName;         // TableName or FileName => Query Result
        public string RegUserComment;   // Using Browser, Test List Management
        public string Description;      // Using Browser, Test List Management
        public string GroupName;        // Using Browser, Test List Management
        public string ModelName;        // Using Browser, Test List Management
        public string TestListNo;       // Using Browser, Test List Management
        public string Config;           // Using Browser, Test List Management
        public string TestType;         // Using Browser, MES System File Load
        public string Version;          // Using Browser[Version], Version of Mass Production or Admin
        public string ProdCode;         // Using Browser, Adjust of Optics or Inspection

        /// <summary>
        /// Every field starts as an empty string rather than null, so callers can test Length or
        /// compare without a null check before a row has been read.
        /// </summary>
        public QueryGetInfo()
        {
            ProdNo_C = "";
            ProdNo_P = "";
            TestCode = "";
            Gate1 = "";
            Gate2 = "";
            FileName = "";
            RegUserComment = "";
            Description = "";
            GroupName = "";
            ModelName = "";
            TestListNo = "";
            Config = "";
            TestType = "";
            Version = "";
            ProdCode = "";
        }
    }
}
