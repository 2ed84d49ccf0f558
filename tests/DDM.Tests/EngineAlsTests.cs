using DDMExtension;
using DDMextension.BrightContrastHotkey;
using DDMExtension.DDMHandler;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.Utility;
using Xunit;

namespace DDM.Tests
{
    /// <summary>
    /// The engine's bus, its VCP job and the ALS sync rules, through DDMHandler and the status
    /// fan-out as the program joins them. They set the engine's monitor list, so they share the
    /// collection of the other tests of global state.
    /// </summary>
    [Collection(nameof(ProgramDataHandler))]
    public class EngineAlsTests : IDisposable
    {
        private readonly List<CommunityDataStruct> _received = new List<CommunityDataStruct>();
        private readonly MonitorInfo[] _savedInfos = ClassMonitorControllerBase.GetInstance().MonitorInfos;
        private readonly int _savedCurrent = ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx;

        public EngineAlsTests()
        {
            DDMHandler.GetInstance().RecieveEvent += Receive;
        }

        public void Dispose()
        {
            DDMHandler.GetInstance().RecieveEvent -= Receive;
            ClassMonitorControllerBase.GetInstance().MonitorInfos = _savedInfos;
            ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx = _savedCurrent;
        }

        private void Receive(CommunityDataStruct data)
        {
            lock (_received)
                _received.Add(data);
        }

        /// <summary>What reached the UI of this test's own (other tests may use the bus meanwhile).</summary>
        private List<CommunityDataStruct> Received(Func<CommunityDataStruct, bool> mine)
        {
            lock (_received)
                return _received.Where(mine).ToList();
        }

        private static MonitorInfo AlsMonitor(string name, int als)
        {
            MonitorInfo info = new MonitorInfo { name = name, ServiceTag = "ALS" + name };
            info.CapsDataMap["FA"] = new List<string>();
            info.vcpValues.SetVCPValue(VcpTypes.VcpALS, als, 255);
            return info;
        }

        private static void UseMonitors(int current, params MonitorInfo[] infos)
        {
            ClassMonitorControllerBase.GetInstance().MonitorInfos = infos;
            ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx = current;
        }

        [Fact]
        public void EveryScanEndsWithRescanFinish_AndKeepsItsTrayStatus()
        {
            // Here Windows finds no monitor: the scan ends NotFound.
            ClassMainBackground.GetInstance().Rescan(false);

            TargetJob[] jobs = Received(_ => true).Select(d => (TargetJob)d.Value["Job"]).ToArray();
            Assert.Contains(TargetJob.RESCAN_FINISH, jobs);
            Assert.Equal(MainBackgroundStatus.NotFound, ClassMainBackground.LastStatus.Value["Status"]);
        }

        [Fact]
        public void MessageToTheUI_ReachesRecieveEventAndParsesBack()
        {
            ClassMessage.sendMessage2WPF(TargetJob.ReadBasicData, 0, 0x60, 17L);

            CommunityDataStruct data = Assert.Single(Received(d => d.Value.TryGetValue("Object", out object o) && Equals(o, 17L)));
            Assert.Equal(TargetJob.Message, (TargetJob)data.Value["Job"]);
            Assert.True(MessageObject.parseMessage(data, out MessageObject message));
            Assert.Equal(TargetJob.ReadBasicData, message.job);
            Assert.Equal(0x60, message.param2);
            Assert.Equal(17L, message.obj);
        }

        [Fact]
        public void BrightnessHotkey_MatrixStepAndUIUpdate_ReachTheirHandlersJobs()
        {
            UseMonitors(0, AlsMonitor("M0", 0), AlsMonitor("M0", 0));

            // BCHKHandler's same-model step: BasicUI sets it on the monitors under SendVcpData.
            MISCLibrary.SendTargetJobEvent(TargetJob.MatrixBri, VcpTypes.LuminanceControl, 61, 100, true, new List<int> { 0, 1 });
            CommunityDataStruct step = Assert.Single(Received(d => Equals(d.Value.GetValueOrDefault("NOW"), 61)));
            Assert.Equal(TargetJob.SendVcpData, (TargetJob)step.Value["Job"]);
            Assert.Equal(new List<int> { 0, 1 }, step.Value["List"]);

            // The value shown: the brightness page's slider follows UiUpdateBrightnessContrast.
            ApplicationStartUp.worker.OnVcpStatusChange(0, TargetJob.BrightnessKey, VcpTypes.LuminanceControl, 62, 100);
            CommunityDataStruct shown = Assert.Single(Received(d => Equals(d.Value.GetValueOrDefault("NOW"), 62)));
            Assert.Equal(TargetJob.UiUpdateBrightnessContrast, (TargetJob)shown.Value["Job"]);
        }

        [Fact]
        public void BrightnessHotkey_AfterARescan_StillFollowsThePagesMatrixSwitch()
        {
            UseMonitors(0, AlsMonitor("M0", 0), AlsMonitor("M0", 0));
            BCHKHandler before = BCHKHandler.GetInstance();
            before.bMatrixOn = true;
            before.bMatrixEnable = true;

            // HotkeyDispatcher's answer to each RESCAN_FINISH.
            before.Reconnect();

            BCHKHandler after = BCHKHandler.GetInstance();
            Assert.NotSame(before, after);
            Assert.True(after.bMatrixOn && after.bMatrixEnable);
        }

        [Fact]
        public void VcpRead_OfAnIndexWithNoMonitor_AnswersNoSuccess()
        {
            UseMonitors(0, AlsMonitor("M0", 0));
            CommunityDataStruct request = new CommunityDataStruct();
            request.AddVal("Job", (byte)TargetJob.GetVcp);
            request.AddVal("VCPTYPE", (byte)VcpTypes.VcpBrightness);
            request.AddVal("GETSET", (byte)0);
            request.AddVal("MonitorID", 3);

            CommunityDataStruct reply = DDMHandler.GetInstance().SendRequest2DLL(request);

            Assert.False((bool)reply.Value["IsSuccess"]);
        }

        [Fact]
        public void AlsChange_SetsBriConSyncAndReachesTheUIForTheShownMonitorOnly()
        {
            // Monitor 1 is primary with auto brightness on; monitor 0 (shown) has its sensor off.
            MonitorInfo shown = AlsMonitor("M0", 0), primary = AlsMonitor("M1", ALSStructure.AutoBrightness | ALSStructure.PrimaryMonitorForSync);
            UseMonitors(0, shown, primary);

            Func<CommunityDataStruct, bool> alsEvent = d => d.Value.TryGetValue("UpdateUI", out object code) && Equals(code, (byte)VcpTypes.VcpALS);
            ApplicationStartUp.worker.OnVcpStatusChange(1, TargetJob.TargetAll, VcpTypes.VcpALS, 34, 255);
            Assert.Empty(Received(alsEvent));
            ApplicationStartUp.worker.OnVcpStatusChange(0, TargetJob.TargetAll, VcpTypes.VcpALS, 0, 255);

            // A monitor its sensor drives takes no same-model brightness/contrast sync.
            Assert.True(shown.IsBriConSyncEnabled);
            Assert.False(primary.IsBriConSyncEnabled);
            CommunityDataStruct data = Assert.Single(Received(alsEvent));
            Assert.Equal(TargetJob.TargetAll, (TargetJob)data.Value["Job"]);
        }

        [Fact]
        public void SyncAndMatrixRules_FollowTheAlsBits()
        {
            MonitorInfo off = AlsMonitor("M0", 0), on = AlsMonitor("M1", ALSStructure.AutoColorTemperature);
            MonitorInfo plain = new MonitorInfo { name = "NOALS", ServiceTag = "NOALS" };
            UseMonitors(0, off, on, plain);

            Assert.Equal(new[] { off }, MISCLibrary.GetNonALSOnMonitors(ClassMonitorControllerBase.GetInstance().MonitorInfos));
            // Monitors 0 and 2 are set by hand, so same-model sync is offered on 0 but not on 1.
            Assert.True(MISCLibrary.CheckMatrixEnable(0, new List<int> { 0, 1, 2 }));
            Assert.False(MISCLibrary.CheckMatrixEnable(1, new List<int> { 0, 1, 2 }));

            // A primary flag on a monitor whose sensor is off: a primary exists, sync is not on
            // for the UI, and no same-model sync is offered while it stays.
            off.vcpValues.SetVCPValue(VcpTypes.VcpALS, ALSStructure.PrimaryMonitorForSync, 255);
            Assert.True(MISCLibrary.IsAnyPrimaryMonitorForSync());
            Assert.False(MISCLibrary.IsAnyPrimaryMonitorForSyncForUI());
            Assert.False(MISCLibrary.CheckMatrixEnable(0, new List<int> { 0, 1, 2 }));
        }

        [Fact]
        public void MonitorChosenInThePicker_TheEngineAnswersUpdateAllWithItsIndex()
        {
            UseMonitors(0, AlsMonitor("M0", 0), AlsMonitor("M1", 0));

            DDM2._0_UX.ClassMessageBroker.Publish_SetMonitorIndex2Winform(1);

            CommunityDataStruct data = Assert.Single(Received(d => Convert.ToByte(d.Value["Job"]) == (byte)TargetJob.UpdateAll && d.Value.ContainsKey("MonitorId")));
            Assert.Equal(1, (int)data.Value["MonitorId"]);
            Assert.Equal(1, DDMHandler.GetInstance().iCurrMonitorIndex);
        }
    }
}
