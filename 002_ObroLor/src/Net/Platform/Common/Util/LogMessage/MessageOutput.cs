using System;

namespace ObroLor.Net.Platform.Common.Util.LogMessage
{
    /// <summary>
    /// Writes log messages to the console in colour, from many threads.
    /// </summary>
    public static class MessageOutput
    {
        private static readonly object objConsoleLock = new object();

        /// <summary>
        /// A message is written when its level is at least this one.
        /// </summary>
        public static LogMessageLevel PrintLogLevel { get; set; } = LogMessageLevel.Information;

        public static void ConsoleWrite(string text, ConsoleColor color, LogMessageLevel level = LogMessageLevel.Information)
        {
            if (level < PrintLogLevel)
                return;

            lock (objConsoleLock)
            {
                ConsoleColor oldColor = Console.ForegroundColor;
                Console.ForegroundColor = color;
                Console.WriteLine(text);
                Console.ForegroundColor = oldColor;
            }
        }
    }
}
