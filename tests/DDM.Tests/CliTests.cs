using DDMextension.Utility.Cli;
using DorreTia;
using DorreTia.Monitor;
using DorreTia.Utility;
using DorreTia.Utility.Securiry;
using Xunit;

namespace DDM.Tests
{
    /// <summary>
    /// The command line's engine side: which monitors a command is for, its parameters and
    /// status lines, the EDID reads, the log switch, and the settings export and import files.
    /// The monitors here answer no DDC/CI (no Windows), so a command that reaches one fails there.
    /// </summary>
    [Collection(nameof(ProgramDataHandler))]
    public class CliTests : TempProfileTests
    {
        private readonly MonitorInfo[] _savedInfos = ClassMonitorControllerBase.GetInstance().MonitorInfos;
        private readonly int _savedIndex = ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx;

        public CliTests()
        {
            Directory.CreateDirectory(_profile);
        }

        public override void Dispose()
        {
            new CLI().FsClose();
            ClassMonitorControllerBase.GetInstance().MonitorInfos = _savedInfos;
            ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx = _savedIndex;
            base.Dispose();
        }

        /// <summary>An EDID base block: DEL A0B2, serial 0x12345678, week 12 of 2023, 3840x2160@60, serial text ABC1234.</summary>
        private static string Edid()
        {
            byte[] edid = new byte[128];
            new byte[] { 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x00, 0x10, 0xAC, 0xB2, 0xA0, 0x78, 0x56, 0x34, 0x12, 12, 33, 1, 4 }.CopyTo(edid, 0);
            new byte[] { 0x4D, 0xD0, 0x00, 0xA0, 0xF0, 0x70, 0x3E, 0x80 }.CopyTo(edid, 54);
            new byte[] { 0, 0, 0, 0xFF, 0, (byte)'A', (byte)'B', (byte)'C', (byte)'1', (byte)'2', (byte)'3', (byte)'4', 0x0A }.CopyTo(edid, 72);
            return Convert.ToHexString(edid);
        }

        private static MonitorInfo[] Monitors()
        {
            MonitorInfo[] infos =
            {
                new MonitorInfo { name = "U2723QE", ServiceTag = "AAA1111", edid = Edid() },
                new MonitorInfo { name = "P2422H", ServiceTag = "BBB2222" },
                new MonitorInfo { name = "U2723QE", ServiceTag = "CCC3333" },
            };
            ClassMonitorControllerBase.GetInstance().MonitorInfos = infos;
            ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx = 1;
            return infos;
        }

        [Fact]
        public void ACommandIsForTheMonitorsItNames()
        {
            MonitorInfo[] infos = Monitors();

            Assert.Equal(new[] { infos[2] }, new CliCmd { ServiceTag = "ccc3333", PreIndex = 0 }.GetMonitorInfosFitPreindexAndServicetag(infos, false));
            Assert.Equal(new[] { infos[0] }, new CliCmd { PreIndex = 0, ModelName = "P2422H" }.GetMonitorInfosFitPreindexAndServicetag(infos, false));
            Assert.Equal(new[] { infos[0], infos[2] }, new CliCmd { ModelName = "u2723qe" }.GetMonitorInfosFitPreindexAndServicetag(infos, false));
            // A command that names none is for the monitor shown, or for all of them.
            Assert.Equal(new[] { infos[1] }, new CliCmd().GetMonitorInfosFitPreindexAndServicetag(infos, false));
            Assert.Equal(infos, new CliCmd().GetMonitorInfosFitPreindexAndServicetag(infos, true));

            CliCmd badIndex = new CliCmd { Cmd = "ReadCapabilities", PreIndex = 3 };
            Assert.False(badIndex.IsPreindexLegal(infos));
            Assert.Empty(badIndex.GetMonitorInfosFitPreindexAndServicetag(infos, true));
            Assert.True(new CliCmd { Cmd = "Exit" }.IsPreindexLegal(null));
        }

        [Fact]
        public void StatusLinesGoToTheCommandsLogPath()
        {
            MonitorInfo[] infos = Monitors();
            string log = Path.Combine(_profile, "cli.log");
            CliCmd write = new CliCmd { Cmd = "WriteControl", PreIndex = 1, Params = { "-CN", "10", "-CV", "50" }, LogPath = log };
            CliCmd badCode = new CliCmd { Cmd = "WriteControl", Params = { "-CN", "1FF", "-CV", "50" }, LogPath = log };
            CliCmd unknown = new CliCmd { Cmd = "Frobnicate", PreIndex = 7, LogPath = log };

            // The parameters are checked before the monitor is asked; this monitor doesn't answer.
            CliCmdHandler.OutputStatus(write, CliCmdHandler.WriteControl(infos[1], write));
            CliCmdHandler.OutputStatus(badCode, CliCmdHandler.WriteControl(infos[1], badCode));
            new CLI().FsClose();
            CliCmdHandler.OutputStatus(unknown, CliStatusCode.INVALID_MONITOR_OR_INDEX);
            // A settings result comes after other commands wrote to the console: it goes to the
            // log path of its own command, which CmdBackground gives the CLI.
            CliCmdHandler.OutputStatus(new CliCmd { Cmd = "CountMonitors" }, "3");
            new CLI { LogPath = log }.ConsoleWriteLine("ExportSettings a.json = Ok.");
            new CLI().FsClose();

            Assert.Equal(new[]
            {
                "1:WriteControl -CN 10 -CV 50 = Failed (4)",
                "WriteControl -CN 1FF -CV 50 = Failed (2)",
                "7:Frobnicate = Failed (3)",
                "ExportSettings a.json = Ok.",
            }, File.ReadAllLines(log));
        }

        [Fact]
        public void TheReadCommandsDecodeTheEdid()
        {
            MonitorInfo monitor = Monitors()[0];

            Assert.Equal(CliStatusCode.Success, CliCmdHandler.ReadManufacturedDate(monitor, out string date));
            Assert.Equal("2023, week 12", date);
            Assert.Equal(CliStatusCode.Success, CliCmdHandler.ReadSerialNumber(monitor, out string serial));
            Assert.Equal("305419896", serial);
            Assert.Equal(CliStatusCode.Success, CliCmdHandler.ReadDecodedEDID(monitor, out string decoded));
            Assert.Contains("Manufacturer: DEL", decoded);
            Assert.Contains("Product code: A0B2", decoded);
            Assert.Contains("Preferred timing: 3840x2160@60", decoded);
            Assert.Contains("Serial: ABC1234", decoded);
            // A monitor without an EDID has none of it.
            Assert.Equal(CliStatusCode.ExecuteFailure, CliCmdHandler.ReadManufacturedDate(new MonitorInfo(), out _));
        }

        [Fact]
        public void TheLogTakesTheLevelAndSwitchTheCommandsSet()
        {
            try
            {
                Assert.Equal(CliStatusCode.ECG2_InvalidParameter, CliCmdHandler.Writeloglevel(new CliCmd { Params = { "Loud" } }));
                Assert.Equal(CliStatusCode.Success, CliCmdHandler.Writeloglevel(new CliCmd { Params = { "Warning" } }));
                Logger.LogLine(LogLevel.Info, "dropped info");
                Logger.LogLine(LogLevel.WARN, "kept warning");
                Assert.Equal(CliStatusCode.Success, CliCmdHandler.Log(new CliCmd { Params = { "D" } }));
                Logger.LogLine(LogLevel.ERROR, "dropped while off");

                string log = File.ReadAllText(Logger.LogFilePath);
                Assert.DoesNotContain("dropped", log);
                Assert.Contains("kept warning", log);
            }
            finally
            {
                Logger.SetLevel(LoggerLevel.Full);
                Logger.SetEnabled(true);
            }
        }

        [Fact]
        public void FileChecksRefuseWhatAnImportMustNotRead()
        {
            string program = Path.Combine(_profile, "settings.json");
            File.WriteAllBytes(program, new byte[] { (byte)'M', (byte)'Z', 0x90, 0 });
            string big = Path.Combine(_profile, "big.json");
            File.WriteAllBytes(big, new byte[FileUtils.MaxFileSize + 1]);

            Assert.True(FileUtils.IsFilePathContainsInvalidChar(@"C:\a\b?.json"));
            Assert.True(FileUtils.IsFilePathContainsInvalidChar(@"C:\a\b:c.json"));
            Assert.False(FileUtils.IsFilePathContainsInvalidChar(@"C:\a\b.json"));
            Assert.False(FileUtils.CheckFilePathLengthValid(Path.Combine(_profile, new string('a', 300))));
            Assert.True(FileUtils.IfFileIsExecutable(program));
            Assert.False(FileUtils.IfFileSizeValid(big));
            Assert.Equal(CliStatusCode.ECG2_InvalidParameter, CliCmdHandler.CheckImportExportSettingsParam(new CliCmd { Cmd = "ImportSettings", Params = { "a|b.json" } }));
        }

        [Fact]
        public void ExportedSettingsAreReadBackAndKeptForTheirModel()
        {
            MonitorInfo[] infos = Monitors();
            DDMUserSettings.setHotKey(5, new List<int> { 17, 65 });
            DDMMonitorSettings.setBriConSchedule("U2723QE", "AAA1111", new BriConSchedule { IsEnabled = true });
            string file = Path.Combine(_profile, "export.json");

            Assert.Equal("", new CLI().ExportToFile(0, "U2723QE", "AAA1111", file));
            Assert.StartsWith("No monitor", new CLI().ExportToFile(5, "U2723QE", "AAA1111", file));

            DDMSettings read = null;
            Assert.Equal("", new CLI().ImportFromFile(file, ref read));
            Assert.Equal("U2723QE", read.MonitorSettings.Model);
            Assert.Equal(DDMMonitorSettings.ExportVersion, read.MonitorSettings.Version);
            Assert.Equal(new[] { 17, 65 }, read.UserSettings.Hotkeys.Single(h => h.Function == 5).Keys);
            // The model's copy is what a monitor of that model connected later is offered.
            DDMAppSettings app = null;
            DDMUserSettings user = null;
            DDMMonitorSettings monitor = null;
            Assert.True(DDMSettings.getSettingsforImport(DDMSettings.GetImportFilePath("U2723QE"), ref app, ref user, ref monitor));
            Assert.Equal("AAA1111", monitor.ServiceTag);

            // The import keeps the file's monitor settings under the unit it goes to.
            monitor.ServiceTag = "CCC3333";
            Assert.True(DDMMonitorSettings.importMonitorSettings(monitor));
            Assert.True(DDMMonitorSettings.getBriConSchedule("U2723QE", "CCC3333").IsEnabled);

            File.WriteAllText(file, "{\"UserSettings\":{}}");
            Assert.NotEqual("", new CLI().ImportFromFile(file, ref read));
        }

        [Fact]
        public void EachMonitorIsOfferedItsModelsFileOnceForEachKind()
        {
            Assert.True(DDMSettings.setMonitorSetttingsImported("U2723QE", "AAA1111", false));
            Assert.True(DDMSettings.setMonitorSetttingsImported("U2723QE", "CCC3333", true));

            Assert.True(DDMSettings.isMonitorSetttingsImported("U2723QE", "AAA1111", false));
            Assert.False(DDMSettings.isMonitorSetttingsImported("U2723QE", "AAA1111", true));
            Assert.False(DDMSettings.setMonitorSetttingsImported(@"..\U2723QE", "AAA1111", false));

            // The OSD clone import names only the model: it clears the OSD clone marks.
            DDMSettings.clearMonitorSetttingsImported("U2723QE");
            Assert.False(DDMSettings.isMonitorSetttingsImported("U2723QE", "CCC3333", true));
            Assert.True(DDMSettings.isMonitorSetttingsImported("U2723QE", "AAA1111", false));
            DDMSettings.clearMonitorSetttingsImported("U2723QE", false);
            Assert.False(DDMSettings.isMonitorSetttingsImported("U2723QE", "AAA1111", false));
        }
    }
}
