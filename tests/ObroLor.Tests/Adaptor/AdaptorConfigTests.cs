/*
 * Tests the adaptor's config loading and a few shared helpers. ShippedConfig finds the shipped
 * ClientInformation.xml by walking up to the solution folder. WriteConfig copies that file to a
 * new temporary file with both ports replaced and an optional edit of the Configure element, so
 * each test works on a config of its own.
 */
using System;
using System.IO;
using System.Xml.Linq;
using ObroLor.Net.XAdaptor;
using ObroLor.Net.XAdaptor.Manager;
using ObroLor.Tests.Base;
using Xunit;

namespace ObroLor.Tests.Adaptor
{
    [Collection("XAdaptor")]
    public class AdaptorConfigTests
    {
        internal static string ShippedConfig
        {
            get
            {
                // Climbs one folder at a time from the test output folder, so an ObroLor.sln has
                // to lie somewhere above it.
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "ObroLor.sln"))) dir = Path.GetDirectoryName(dir);
                return Path.Combine(dir, "003_ObroLorNetXAdaptor", "Configure", "ClientInformation.xml");
            }
        }

        /// <summary>A copy of the shipped config with the given ports and changes.</summary>
        internal static string WriteConfig(int commandPort, int streamPort, Action<XElement> change = null)
        {
            XDocument doc = XDocument.Load(ShippedConfig);
            XElement cfg = doc.Root.Element("Configure");
            cfg.Element("CommandPort").Value = commandPort.ToString();
            cfg.Element("StreamPort").Value = streamPort.ToString();
            change?.Invoke(cfg);
            // A new GUID in the name gives each call its own file, so tests writing configs never
            // overwrite each other's.
            string path = Path.Combine(Path.GetTempPath(), "ClientInformation_" + Guid.NewGuid().ToString("N") + ".xml");
            doc.Save(path);
            return path;
        }

        [Fact]
        public void ShippedConfigLoadsWithItsValues()
        {
            var mgr = new XAdaptorManager();
            Assert.Equal(eSetConfigFileResult.SetConfigSuccess, mgr.SetConfigureFilePos(ShippedConfig));
            // The shipped file has to carry these two values for the test to pass.
            Assert.Equal(3000, mgr.GetAdaptorHandler.GetIssueWorkerWaitTime());
            Assert.Equal(300, mgr.GetAdaptorHandler.GetSessionTimeoutTime());
        }

        [Fact]
        public void ConfigLackingAnElementFailsAndConnectIsNotTried()
        {
            string path = WriteConfig(FrameLinkTests.FreePort(), FrameLinkTests.FreePort(), c => c.Element("HostID").Remove());
            var mgr = new XAdaptorManager();
            Assert.Equal(eSetConfigFileResult.SetConfigFail, mgr.SetConfigureFilePos(path));
            // The same failing file makes Connect give false without the command socket ever
            // connecting.
            Assert.False(mgr.Connect(path));
            Assert.False(mgr.CommandSocketConn);
        }

        [Fact]
        public void ConnectToPortsWhereNothingListensFails()
        {
            string path = WriteConfig(FrameLinkTests.FreePort(), FrameLinkTests.FreePort());
            var mgr = new XAdaptorManager();
            Assert.False(mgr.Connect(path));
            mgr.Disconnect();
        }

        [Fact]
        public void ConvertTextToTryValueParsesOrGivesTheFailValue()
        {
            Assert.Equal(42, COMMON.ConvertTextToTryValue<int>("42", -1));
            Assert.Equal(7u, COMMON.ConvertTextToTryValue<uint>("7", 0u));
            Assert.Equal(2.5, COMMON.ConvertTextToTryValue<double>("2.5", 0.0));
            Assert.Equal(-1, COMMON.ConvertTextToTryValue<int>("x", -1));
            Assert.True(COMMON.ConvertTextToTryValue<bool>("True", false));
        }

        /// <summary>
        /// FindByName has to reach a private field; it is called both on the object with the
        /// field's name and on the name with the object.
        /// </summary>
        private class Holder { private string secret = "found"; }

        [Fact]
        public void FindByNameReadsAPrivateField()
        {
            var h = new Holder();
            Assert.Equal("found", h.FindByName<string>("secret"));
            Assert.Equal("found", "secret".FindByName<string>(h));
        }

        [Fact]
        public void MakeDicListDefinesTheEnum()
        {
            // The generated enum starts with None at 0, then the names in the order given, so
            // PROD_TestList is 2.
            SelectDataTable.MakeDicList(new[] { "PROD_Release", "PROD_TestList" });
            Type t = SelectDataTable.GetCurrentType();
            Assert.Equal(new[] { "None", "PROD_Release", "PROD_TestList" }, Enum.GetNames(t));
            Assert.Equal(2, (int)Enum.Parse(t, "PROD_TestList"));
        }
    }
}
