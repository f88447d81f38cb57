// Middleware stand-in (stubs/MiddlewareStandIn): the console program. Starts the server from its
// settings (see StandInSettings.cs) and reads typed commands until "quit" or the end of input:
//   message <text>   send MIDDLEWARE_MESSAGE <text> on the stream link
//   TLRL;<n>         send CONNECT_STATE "TLRL;<n>" on the command link (test list n to reload)
using System;

namespace ObroLor.Stubs.MiddlewareStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            using (StandInServer server = new StandInServer(new StandInSettings(args)))
            {
                server.Start();
                string strLine;
                while ((strLine = Console.ReadLine()) != null && strLine.Trim() != "quit")
                {
                    strLine = strLine.Trim();
                    if (strLine.StartsWith("message "))
                        server.SendMiddlewareMessage(strLine.Substring(8));
                    else if (strLine.StartsWith("TLRL;"))
                        server.SendTestListReload(Convert.ToInt32(strLine.Substring(5)));
                    else if (strLine.Length > 0)
                        Console.WriteLine("commands: message <text> | TLRL;<n> | quit");
                }
            }
            return 0;
        }
    }
}
