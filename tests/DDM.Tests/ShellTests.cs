using System.Xml.Linq;
using DDM2._0_UX;
using DDMextension.Utility.Cli;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;
using Xunit;

namespace DDM.Tests
{
    /// <summary>
    /// The WPF program's start and shell on the paths that need no window: the broker's VCP queue
    /// to the engine, and the installer's start rules (the command line's handlers they call).
    /// </summary>
    [Collection(nameof(ProgramDataHandler))]
    public class ShellTests : TempProfileTests
    {



        [Fact]
        public void BrokerQueue_DropsARepeatedRequestAndSendsTheRestInOrderToTheEngine()
        {
            List<(byte code, int value)> sent = new List<(byte, int)>();
            ManualResetEventSlim engineBusy = new ManualResetEventSlim(false);
            ManualResetEventSlim firstTaken = new ManualResetEventSlim(false);
            MessageBroker.RecieveRequestHandler engine = (CommunityDataStruct request, ref CommunityDataStruct reply) =>
            {
                if (!request.Value.TryGetValue("SetVal", out object value) || (int)value < 9000)
                    return;
                lock (sent)
                    sent.Add((Convert.ToByte(request.Value["VCPTYPE"]), (int)value));
                firstTaken.Set();
                engineBusy.Wait(TimeSpan.FromSeconds(10));
            };
            MessageBroker.RecieveRequestEvent += engine;
            try
            {
                // The first set keeps the queue's worker at the engine while the others queue up.
                ClassMessageBroker.Publish_SetVcp(VcpTypes.VcpBrightness, 9001);
                Assert.True(firstTaken.Wait(TimeSpan.FromSeconds(10)));
                ClassMessageBroker.Publish_SetVcp(VcpTypes.VcpContrast, 9002);
                ClassMessageBroker.Publish_SetVcp(VcpTypes.VcpContrast, 9002);
                ClassMessageBroker.Publish_SetVcp(VcpTypes.VcpBrightness, 9003);
                engineBusy.Set();

                SpinWait.SpinUntil(() => { lock (sent) return sent.Count >= 3; }, TimeSpan.FromSeconds(10));
                Thread.Sleep(200);
                lock (sent)
                    Assert.Equal(new[] { ((byte)VcpTypes.VcpBrightness, 9001), ((byte)VcpTypes.VcpContrast, 9002), ((byte)VcpTypes.VcpBrightness, 9003) }, sent);
            }
            finally
            {
                engineBusy.Set();
                MessageBroker.RecieveRequestEvent -= engine;
            }
        }

        [Fact]
        public void InstallerTelemetryChoice_IsKeptAndAnsweredForTheUser()
        {
            Assert.Equal(CliStatusCode.InvalidParameter, CliCmdHandler.Telemetry(new CliCmd()));

            Assert.Equal(CliStatusCode.Success, CliCmdHandler.Telemetry(new CliCmd { Params = new List<string> { "On" } }));
            PersonalizeSetting setting = new PersonalizeSetting();
            Assert.True(setting.bAllowTelemetry);
            Assert.False(setting.bTelemetryinit);
            Assert.True(setting.bShowTelemetryUI);

            Assert.Equal(CliStatusCode.Success, CliCmdHandler.Telemetry(new CliCmd { Params = new List<string> { "disable" } }));
            setting = new PersonalizeSetting();
            Assert.False(setting.bAllowTelemetry);
            Assert.False(setting.bShowTelemetryUI);
        }

        [Fact]
        public void InstallerAutoStartup_IsKeptAndTheUIHearsIt()
        {
            List<(string command, bool result)> heard = new List<(string, bool)>();
            DDMExtension.DDMHandler.DDMHandler.DDMRecvDataHandler ui = data =>
            {
                if ((TargetJob)data.Value["Job"] == TargetJob.AutoStartup)
                    heard.Add(((string)data.Value["Command"], (bool)data.Value["Result"]));
            };
            DDMExtension.DDMHandler.DDMHandler.GetInstance().RecieveEvent += ui;
            try
            {
                Assert.Equal(CliStatusCode.InvalidParameter, CliCmdHandler.AutoStartup(new CliCmd { Params = new List<string> { "maybe" } }));
                Assert.Empty(heard);

                Assert.Equal(CliStatusCode.Success, CliCmdHandler.AutoStartup(new CliCmd { Params = new List<string> { "on" } }));
                Assert.True(new PersonalizeSetting().runStartup);
                Assert.Equal(new[] { ("AutoStartup", true) }, heard);
            }
            finally
            {
                DDMExtension.DDMHandler.DDMHandler.GetInstance().RecieveEvent -= ui;
            }
        }

        [Fact]
        public void UpdateLock_KeepsTheUsersChoiceAndTurnsTheCheckOffUntilUnlocked()
        {
            List<bool> engineCheck = new List<bool>();
            MessageBroker.RecieveRequestHandler engine = (CommunityDataStruct request, ref CommunityDataStruct reply) =>
            {
                if ((TargetJob)Convert.ToByte(request.Value["Job"]) == TargetJob.AutomaticupdateOpt)
                    engineCheck.Add((bool)request.Value["Enable"]);
            };
            MessageBroker.RecieveRequestEvent += engine;
            try
            {
                CLI.Noupdate(false);
                Assert.Equal(CliStatusCode.Success, CliCmdHandler.Lockupdate(true));
                PersonalizeSetting setting = new PersonalizeSetting();
                Assert.True(setting.BlockUserUpdate);
                Assert.True(setting.bAutoCheckUpdate);

                // Turning the check on while locked keeps it off at the engine.
                CLI.Noupdate(false);
                CliCmdHandler.Lockupdate(false);
                Assert.Equal(new[] { true, false, false, true }, engineCheck);
                Assert.False(new PersonalizeSetting().BlockUserUpdate);
            }
            finally
            {
                MessageBroker.RecieveRequestEvent -= engine;
            }
        }

        [Fact]
        public void DialogResources_StandInEachThemeAndTheTexts()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "DDM.sln")))
                dir = Path.GetDirectoryName(dir);
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            IEnumerable<string> Keys(string file) => XDocument.Load(Path.Combine(dir, "001_DDM20UX", "src", "UI", file)).Root.Elements().Select(e => (string)e.Attribute(x + "Key"));
            string[] looked = { "DefaultButtonStyle", "DimGreyRoundedButton", "BlueRoundedButton", "DialogBackgroundThemeBrush" };
            Assert.Empty(looked.Except(Keys("Theme/Dark.xaml")));
            Assert.Empty(looked.Except(Keys("Theme/Light.xaml")));
            Assert.Empty(new[] { "SettingCheckUpdates", "NoNewUpdate" }.Except(Keys("Language/English.xaml")));
        }
    }
}
