/*
 * Loads ServerInfo, ClientInfo, PLCBaseInfo and MapLogOption from sample XML files that LibFiles
 * provides. Sample's optional text edit breaks one element, attribute or path at a time. For the
 * unchanged sample, Load must return true, fill the expected values and create the configured
 * folders; for each broken variant it must return false. LibFiles is disposed at the end of each
 * test.
 */
using System.IO;
using System.Linq;
using ObroLor.Net;
using ObroLor.Net.BaseProtocol;
using Xunit;

namespace ObroLor.Tests.Lib
{
    public class ConfigTests
    {
        [Fact]
        public void ServerInfoLoadsSampleAndCreatesFolders()
        {
            using (var files = new LibFiles())
            {
                // The same file loads with 4 as the second argument but not with 5.
                var info = new ServerInfo(files.Sample("ServerInformation.xml"), 4);
                Assert.True(info.Load());
                Assert.Equal("127.0.0.1", info.SERVER_IP);
                Assert.True(info.USE_HOST_INFO);
                Assert.Equal("USER_INFO", info.USER_TABLE_NAME);
                Assert.Equal("D:\\", info.DISK_MONITOR_POS2);
                Assert.Equal(new[] { 9100, 3, 30 }, new[] { info.SyncTimeServerPort, info.TimeServerSyncTimeHour, info.TimeServerSyncTimeMinute });
                // Loading creates the configured log and mes folders under the LibFiles folder.
                Assert.True(Directory.Exists(Path.Combine(files.Folder, "server", "log")));
                Assert.True(Directory.Exists(Path.Combine(files.Folder, "server", "mes")));

                InfoConnect pc = info.ConnectInfo[0];
                Assert.Equal(new object[] { PROCESS_TYPE.PC, 9001, 10, "ST01", "EOL", true }, new object[] { pc.ProcessType, pc.nCommandPort, pc.nProcessCode, pc.strTestID, pc.strProcessName, pc.bUserQuery });
                Assert.Equal(int.MaxValue, info.ConnectInfo[1].nProcessCode);
                Assert.Equal(new[] { 1 }, info.dicUIMClientPos.Keys.ToArray());
                Assert.Equal(new[] { 0 }, info.dicPCTypeClientPos.Keys.ToArray());
                Assert.True(info.bHasUIMServerInfo && info.bUseUIMServer && info.nUIMServerStreamPort == 9006);
                Assert.True(info.bHasPCServerInfo && !info.bUsePCServer && info.nPCServerCommandPort == 9007);
                Assert.Equal("HIST_Summary", info.ProcessInfo[0].strDataSaveTableName);
                Assert.True(info.ProcessInfo[0].bFileTransferUse);
                // the LSU builders find each port's process by its number
                Assert.Equal(new[] { "PREV_PROCESS" }, new ObroLor.Common.Protocol.LSU.CustomProtocol_().GetProcessPPITableList(3, info, null));
            }
        }

        [Fact]
        public void ServerInfoFailsOnMissingElementOrBadFolder()
        {
            using (var files = new LibFiles())
            {
                // Removing the Title element is enough to fail the load.
                Assert.False(new ServerInfo(files.Sample("ServerInformation.xml", t => t.Replace("<Title>ObroLor Server</Title>", "")), 4).Load());
                Assert.False(new ServerInfo(files.Sample("ServerInformation.xml"), 5).Load());
                // A relative folder path in place of the rooted one fails the load.
                Assert.False(new ServerInfo(files.Sample("ServerInformation.xml", t => t.Replace(files.WinFolder + "server\\mes\\", "mes")), 4).Load());
                Assert.False(new ServerInfo(Path.Combine(files.Folder, "none.xml"), 4).Load());
                // Dropping the INFO="COMMON" attribute fails the load.
                Assert.False(new ServerInfo(files.Sample("ServerInformation.xml", t => t.Replace(" INFO=\"COMMON\"", "")), 4).Load());
                // Replacing "ROOT>" renames both the opening and the closing root tag, and neither
                // ServerInfo nor ClientInfo accepts the renamed root.
                string noRoot = files.Sample("ServerInformation.xml", t => t.Replace("ROOT>", "CONFIG>"));
                Assert.False(new ServerInfo(noRoot, 4).Load());
                Assert.False(new ClientInfo(noRoot).Load());
            }
        }

        [Fact]
        public void PlcBaseInfoLoadsSampleAndFailsOnMissingAttribute()
        {
            using (var files = new LibFiles())
            {
                // The sample holds two entries, and the second is switched off.
                var info = new PLCBaseInfo(files.Sample("PLCBaseInformation.xml"), 2);
                Assert.True(info.Load());
                Assert.True(info.LOOP_BACK);
                Assert.Equal(new object[] { 9011, 9012, true, 20, "PLC01", "Assembly", "PLCConfig.xml", "MCP" },
                    new object[] { info.BaseInfo[0].nCommandPort, info.BaseInfo[0].nStreamPort, info.BaseInfo[0].bUse, info.BaseInfo[0].nProcessCode, info.BaseInfo[0].strTestID, info.BaseInfo[0].strProcessName, info.BaseInfo[0].strPLCCOnfilgFileName, info.BaseInfo[0].strPLCUseType });
                Assert.False(info.BaseInfo[1].bUse);

                // Removing the PLCUseType attribute from an entry fails the whole load.
                Assert.False(new PLCBaseInfo(files.Sample("PLCBaseInformation.xml", t => t.Replace(" PLCUseType=\"MXC\"", "")), 2).Load());
                Assert.False(new PLCBaseInfo(files.Sample("PLCBaseInformation.xml", t => t.Replace(" INFO=\"COMMON\"", "")), 2).Load());
                Assert.False(new PLCBaseInfo(files.Sample("PLCBaseInformation.xml", t => t.Replace("ROOT>", "CONFIG>")), 2).Load());
            }
        }

        [Fact]
        public void MapLogOptionLoadsSampleAndFailsOnMissingOrBadEntries()
        {
            using (var files = new LibFiles())
            {
                var option = new MapLogOption(files.Sample("MapLogOption.xml"));
                Assert.True(option.Load());
                Assert.True(option.bUseMapLog);
                Assert.Equal(files.WinFolder + "map\\", option.strMapLogPath);
                Assert.Equal("InfoLogMap", option.strMapInfoLogFileName);
                Assert.True(Directory.Exists(Path.Combine(files.Folder, "map")));

                // UseMapLog may be missing: the file still loads, with bUseMapLog false.
                var noUse = new MapLogOption(files.Sample("MapLogOption.xml", t => t.Replace("<UseMapLog>True</UseMapLog>", "")));
                Assert.True(noUse.Load());
                Assert.False(noUse.bUseMapLog);
                // MapLogName is required.
                Assert.False(new MapLogOption(files.Sample("MapLogOption.xml", t => t.Replace("<MapLogName>ObroLorLogMap</MapLogName>", ""))).Load());
                // A relative map log path fails the load.
                Assert.False(new MapLogOption(files.Sample("MapLogOption.xml", t => t.Replace("<MapInfoLogFilePath>" + files.WinFolder, "<MapInfoLogFilePath>relative\\"))).Load());
            }
        }
    }
}
