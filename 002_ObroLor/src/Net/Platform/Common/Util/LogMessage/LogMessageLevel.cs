namespace ObroLor.Net.Platform.Common.Util.LogMessage
{
    /// <summary>
    /// Level of a console log message; names of one meaning share a value.
    /// </summary>
    public enum LogMessageLevel
    {
        ALL = 0,
        Debug = 1,
        DEBUG = Debug,
        Information = 2,
        Warning = 3,
        WARN = Warning,
        Err = 4,
        Error = Err,
        Exception = 5,
        Critical = 6,
        Fatal = 7,
        FATAL = Fatal
    }
}
