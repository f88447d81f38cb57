/*
 * Process-wide static test log parameters: two fixed length limits, plus mutable strings and a
 * flag that any code can assign. MessageLength and MessageValLength equal the NVarChar sizes of
 * Message and MeasValStr in ParamSet.TestResultField.
 */
namespace ObroLor.Common.Protocol.LANLENOR
{
    public static class LogParamInfo
    {
        public static readonly int MessageLength = 2048;
        public static readonly int MessageValLength = 1024;
        public static string STEP = "";
        public static string POSITION = "";
        public static string MO = "";
        public static string FNC_NAME = "";
        public static string MIN = "";
        public static string MEASURE = "";
        public static string MAX = "";
        public static string DIM = "";
        public static string CHECK = "";
        public static string SPENT_TIME = "";
        public static string INFO = "";
        public static bool GLOBAL_SPEC = false;
        public static string VRFY_MIN = "";
        public static string VRFY_MAX = "";
    }
}
