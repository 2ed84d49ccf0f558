using DDMextension.VelbeBex;
using DDMextension.VelbeBex.VcpDataState;
using DorreTia.Monitor;
using DorreTia.Utility;
using VelbeBex;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using Xunit;
using static DDMextension.VelbeBex.SKvmConnectHelper;
using static DorreTia.Utility.InputSelectStructure;
using static VelbeBex.Common.SKvmException;

namespace DDM.Tests
{
    /// <summary>
    /// The network KVM's system manager (one instance, so these run in turn) and its machines,
    /// driven as the programs drive them.
    /// </summary>
    public class KvmTests
    {
        /// <summary>
        /// A monitor as the network KVM reads it: the VCP values it answers with.
        /// </summary>
        private class FakeMonitor : IVcpDataOp
        {
            public Dictionary<VcpTypes, int> Values = new();
            public bool Supported = true;
            public int MonitorIdx { get; set; }
            public int GetCurrentMonitorIdx() => Supported ? 0 : -1;
            public bool IsSkvmSupportedMonitorIndex(int index) => Supported && index == 0;
            public string GetDeviceName() => @"\\.\DISPLAY1";
            public string GetModelName() => "U4025QW";
            public string GetDeviceID() => "12345.ABC1234";
            public bool CapabilityContain(string key) => key == "E8" || key == "E9";
            public uint IsSkvmSupportedMonitorCount() => Supported ? 1u : 0u;
            public (bool, int) GetVcpData(VcpTypes vcpType) => Values.TryGetValue(vcpType, out int v) ? (true, v) : (false, 0);
            public bool IsLimitedSW() => false;
        }

        [Fact]
        public async Task MonitorDataFollowsPlugReadSetRefreshAndUnplug()
        {
            var manager = DDMSKvmSystemManager.GetInstance();
            var monitor = new FakeMonitor();
            // Input select: PC on HDMI1 (0x11) in the high byte, main source 0x0A (the monitor's
            // USB-C 1) in the low; PbP 2H; the left window shows HDMI1.
            monitor.Values[VcpTypes.InputSelect] = 0x110A;
            monitor.Values[VcpTypes.InputPipPbpSelect] = (int)PxPModeNames.PBP_2H;
            monitor.Values[VcpTypes.InputPipPbpSource] = 0x11;
            var changes = new List<DisplayChangedItem>();
            EventHandler<DisplayChangedItem> onChanged = (_, e) => changes.Add(e);
            manager.DisplayChanged += onChanged;
            try
            {
                // As 005 starts: a fresh machine, then the display is configured.
                manager.SetVcpDataState(new Init(manager, monitor));
                await manager.DoTransition(Transition.ConfDisplay);

                Assert.Equal(Status.Plugged, manager.VcpDataStatus);
                Assert.Equal("U4025QW", manager.ModelName);
                Assert.Equal("12345", manager.SerialNumber);
                Assert.Equal("ABC1234", manager.ServiceTag);
                Assert.Equal((int)InputSelectName.HDMI1, manager.PcInputSource);
                Assert.Equal((int)InputSelectName.USBC1, manager.PrimarySource);
                Assert.Equal((int)PxPModeNames.PBP_2H, manager.PbpLayout);
                Assert.Equal(2, manager.PbpLayoutCount);
                Assert.Equal(new[] { (int)InputSelectName.USBC1, (int)InputSelectName.HDMI1, 0, 0 }, manager.GetInputSources());
                Assert.Equal(1, manager.PbpWindow);
                Assert.Equal(DisplayChangedItem.All & ~DisplayChangedItem.NotifyIcon, Assert.Single(changes));

                // The monitor's sources changed elsewhere: recorded without reading the monitor.
                var set = new[] { (int)InputSelectName.USBC1, (int)InputSelectName.HDMI1, (int)InputSelectName.DP1, 0 };
                manager.PipPbpSourcesIsChanged(set);
                Assert.Equal(Status.SourcesIsSet, manager.VcpDataStatus);
                Assert.Equal(set, manager.GetInputSources());
                Assert.Equal(DisplayChangedItem.PipPbpSourcesChanged, changes[^1]);
                manager.PipPbpSourcesIsChanged(set);
                Assert.Equal(2, changes.Count);

                // A refresh reads the monitor again.
                await manager.DoTransition(Transition.RefreshUI);
                Assert.Equal(Status.Plugged, manager.VcpDataStatus);
                Assert.Equal(new[] { (int)InputSelectName.USBC1, (int)InputSelectName.HDMI1, 0, 0 }, manager.GetInputSources());

                // The supported monitor is gone: its values are dropped.
                monitor.Supported = false;
                await manager.DoTransition(Transition.NetworkSupportCT_Nto0);
                Assert.Equal(Status.Unplugged, manager.VcpDataStatus);
                Assert.Equal(0, manager.PrimarySource);
                Assert.Equal(-1, manager.PbpWindow);
                Assert.Equal(DisplayChangedItem.All, changes[^1]);
            }
            finally
            {
                manager.DisplayChanged -= onChanged;
            }
        }

        [Fact]
        public async Task ProgramStateStaysInTheStateATransitionLeadsTo()
        {
            var manager = DDMSKvmSystemManager.GetInstance();
            int online = 0, offline = 0;
            EventHandler onOnline = (_, _) => online++, onOffline = (_, _) => offline++;
            manager.DDMOnline += onOnline;
            manager.DDMOffline += onOffline;
            try
            {
                manager.State = new DDMextension.VelbeBex.DdmSkvmState.Init(manager);
                await manager.DoTransition(Transition.DDMLaunchReady);
                Assert.Equal(DDMextension.VelbeBex.DdmSkvmState.Status.DDMReadyDisplaySettingSet, manager.State.Status);
                await manager.DoTransition(Transition.SessionLock);
                Assert.Equal(DDMextension.VelbeBex.DdmSkvmState.Status.DDMLockScreen, manager.State.Status);
                // Not a way out of the lock screen.
                await manager.DoTransition(Transition.ConsoleConnect);
                Assert.Equal(DDMextension.VelbeBex.DdmSkvmState.Status.DDMLockScreen, manager.State.Status);
                await manager.DoTransition(Transition.SessionUnlock);
                Assert.Equal(DDMextension.VelbeBex.DdmSkvmState.Status.DDMReadyDisplaySettingSet, manager.State.Status);
                Assert.Equal((2, 1), (online, offline));
            }
            finally
            {
                manager.DDMOnline -= onOnline;
                manager.DDMOffline -= onOffline;
            }
        }

        public static IEnumerable<object[]> CoreFailures() => new[]
        {
            new object[] { null, ConnectResult.Successful },
            new object[] { new ConnectAuthFailedException(), ConnectResult.EnterPin },
            new object[] { new WrongClusterException(), ConnectResult.AlreadyInCluster },
            new object[] { new AlreadyConnectedException(), ConnectResult.AlreadyConnectedSuccessful },
            new object[] { new DuplicateSystemIdException(), ConnectResult.AlreadyConnected },
            new object[] { new WrongClientException(), ConnectResult.RemoveClusterMember },
            new object[] { new ClientNotExistException(), ConnectResult.PCNotExists },
            new object[] { new ClusterFullException(), ConnectResult.ReachMaxClusterMember },
            new object[] { new ConnectTimeoutException(), ConnectResult.ErrorSocketException },
            new object[] { new System.Net.Sockets.SocketException(), ConnectResult.NotConnectToLAN },
            new object[] { new UDPFloodException(), ConnectResult.AccessFail },
            new object[] { new BindPortFailedException(), ConnectResult.ErrorServerBusy },
            new object[] { new AccessibilityDisabledException(), ConnectResult.ErrorCaptureServerNotInstalled },
            new object[] { new IncompatibleProcotolException(), ConnectResult.ErrorApiConnection },
            new object[] { new OperationCanceledException(), ConnectResult.ErrorApiClosed },
            new object[] { new DifferentSetupException(), ConnectResult.ErrorSessionRejected },
            new object[] { new InvalidOperationException(), ConnectResult.ErrorUnknown },
        };

        [Theory]
        [MemberData(nameof(CoreFailures))]
        public void ConnectFailureBecomesTheResultThePagesShow(Exception failure, ConnectResult expected)
        {
            var result = GetErrorResult(failure);
            Assert.Equal(expected, result);
            // Every failure has a message the pages look up.
            if (result != ConnectResult.Success)
                Assert.False(string.IsNullOrEmpty(GetErrorMessage(failure)));
        }
    }

    [Collection(nameof(ProgramDataHandler))]
    public class KvmCliTests : TempProfileTests
    {
        private readonly string _savedProgramData = ProgramDataHandler.ProgramDataRootPth;

        public KvmCliTests()
        {
            ProgramDataHandler.ProgramDataRootPth = Path.Combine(_profile, "programdata");
        }

        public override void Dispose()
        {
            ProgramDataHandler.ProgramDataRootPth = _savedProgramData;
            base.Dispose();
        }

        /// <summary>
        /// The gate App reads before it makes the network KVM: off unless the stored value turns
        /// it on; the command line can still switch it off (the menu launcher then shows the
        /// disabled panel).
        /// </summary>
        [Fact]
        public void NetworkKvmIsThereOnlyWhenStoredOnAndUnlessSwitchedOff()
        {
            Assert.False(DDMNetworkKVMSettings.isNetworkKVMEnable());
            ProgramDataHandler.CheckPth();
            File.WriteAllText(Path.Combine(ProgramDataHandler.UserProfilePth, "DDMNetworkKVMSettings.json"), "{\"NetworkKVMEnable\": true}");
            Assert.True(DDMNetworkKVMSettings.isNetworkKVMEnable());
            Assert.False(DDMNetworkKVMSettings.isNetworkKVMDisable());
            Assert.True(SKvmCliCmdHelper.SetNetworkKVMFeature(false));
            Assert.True(DDMNetworkKVMSettings.isNetworkKVMEnable());
            Assert.True(DDMNetworkKVMSettings.isNetworkKVMDisable());
        }

        /// <summary>
        /// The logon program moves its data folder to the shared program folder and reads there
        /// the switch DDM writes.
        /// </summary>
        [Fact]
        public void LogonProgramReadsTheSwitchDdmWrites()
        {
            Assert.True(SKvmCliCmdHelper.SetNetworkKVMOn(true));
            ProgramDataHandler.SetSystmService(true);
            Assert.True(new DDMSKvmSettings().isNetworkKVMOn);
        }

        /// <summary>
        /// The cluster's switch hotkey is the user's network KVM switch key, not the main menu's
        /// (function 1); the cursor restore has no key of the program.
        /// </summary>
        [Fact]
        public void ClusterHotkeysAreTheUsersKvmKeys()
        {
            DDMUserSettings.setHotKey((int)HotkeyFunTable.FullUIOpen, new List<int> { 0x11, 0x12, 0x44 });
            DDMUserSettings.setHotKey((int)HotkeyFunTable.KVM_SWITCH, new List<int> { 0x11, 0x12, 0x4B });
            ISKvmSettings settings = new DDMSKvmSettings();
            Assert.Equal(new[] { 0x11, 0x12, 0x4B }, settings.GetHotkey((int)HotkeyInfo.Types.HotkeyFuncTable.UsbkvmtoggleInputSource));
            Assert.Empty(settings.GetHotkey((int)HotkeyInfo.Types.HotkeyFuncTable.KvmrestoreMouseCursor));
        }

        [Fact]
        public void CommandLinePortChangeIsKeptAndAClashRefused()
        {
            Assert.True(SKvmCliCmdHelper.setAppNetworkKVMPort("6001"));
            Assert.Equal("6001", DDMNetworkKVMSettings.NetworkKVMPort);
            Assert.Equal(6001, new DDMSKvmSettings().NetworkPort);

            Assert.False(SKvmCliCmdHelper.setAppContentTransferPort("6001"));
            Assert.False(SKvmCliCmdHelper.setAppNetworkKVMOutgoingPort("port"));
            Assert.Equal("5566", DDMNetworkKVMSettings.NetworkKVMOutgoingPort);
        }
    }
}
