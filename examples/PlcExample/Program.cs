// Example: loads a sample PLC address map, opens the link of the connection type named on the
// command line, prints every value, writes a DECIMAL and an ASCII value with verification, prints
// the change reports it receives, and closes.
// Usage: PlcExample McProtocol|MxComponent [address map .xml]
using System;
using System.Linq;
using System.Threading;
using ObroLor.PLC;
using ObroLor.PLC.Interface;

namespace PlcExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string name = args.Length > 0 ? args[0] : "McProtocol";
            var type = (ConnectionType)Enum.Parse(typeof(ConnectionType), "Mitsubishi_" + name);
            string path = args.Length > 1 ? args[1] : (type == ConnectionType.Mitsubishi_McProtocol ? "001_ObroLorPLC/PLCAddress.xml" : "001_ObroLorPLC/PLCAddress.MxComponent.xml");

            PLCCommManager mgr = PLCInstanciation.CreatePLCCommManager(type, path);
            // The MC-protocol link reports the changed word's address, the MX Component link the template.
            mgr.EventChangeUpdate.OnReceive += (s, d) =>
                Console.WriteLine("changed: " + (d is PLCAddressTemplate t ? t.AddressKey + " = " + t.Value : d));

            if (!mgr.OpenPLCConnection())
            {
                Console.WriteLine("Cannot open the PLC link of " + path);
                return 1;
            }

            foreach (var t in mgr.AddrMgr.OperationDictionary.Values.Concat(mgr.AddrMgr.DataDictionary.Values))
                Console.WriteLine("{0} ({1}, {2}) = {3}", t.DataName, t.AddressKey, t.DataType, mgr.ReadDevice(t));

            var count = mgr.AddrMgr.FindPLCAddressElementByDataName("COUNT");
            Console.WriteLine("write COUNT = 42: " + mgr.WriteDevice(count, "42", true));
            var model = mgr.AddrMgr.FindPLCAddressElementByDataName("MODEL");
            Console.WriteLine("write MODEL = AB123 (hex 4142313233): " + mgr.WriteDevice(model, "4142313233", true));

            // Let the change reports of the writes arrive (the sample links scan every 3000 ms).
            Thread.Sleep(4000);
            mgr.ClosePLCConnection();
            return 0;
        }
    }
}
