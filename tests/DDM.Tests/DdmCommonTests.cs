using DdmCommon;
using DdmCommon.VCP;
using DorreTia.Utility;
using Xunit;
using static DdmCommon.VCP.Enums;
using static DorreTia.Utility.InputSelectStructure;

namespace DDM.Tests
{
    [Collection(nameof(ProgramDataHandler))]
    public class DdmCommonTests : IDisposable
    {
        private const string Caps =
            "(prot(monitor)type(LCD)model(U2723QE)cmds(01 02 03 07 0C E3 F3)" +
            "vcp(02 04 05 08 10 12 14(01 04 05 06 08 0B) 16 18 1A 52 60( 0F 11 12 1B) AC AE B2 B6 C6 C8 " +
            "D6(01 04 05) DC(00 03 05) DF E0 E2(00 1D 01 02 04 0E) E5 E8 E9(00 21 24 2F 31 41) F0(00 08) F1 F2 FD)" +
            "mswhql(1)asset_eep(40)mccs_ver(2.1))";

        private readonly string _profile;
        private readonly string _savedProfile = ProgramDataHandler.UserProfilePth;

        public DdmCommonTests()
        {
            _profile = Path.Combine(Path.GetTempPath(), "ddm-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_profile);
            ProgramDataHandler.UserProfilePth = _profile;
        }

        public void Dispose()
        {
            ProgramDataHandler.UserProfilePth = _savedProfile;
            // TempDDMUserSettingsService names its file with a Windows separator.
            File.Delete(_profile + @"\SupportedMonitors.txt");
            Directory.Delete(_profile, true);
        }

        /// <summary>
        /// A monitor as seen over DDC/CI: it holds VCP values, gated by its own capability.
        /// </summary>
        private class FakeMonitor : DdmCommon.VCP.VCP
        {
            public readonly Dictionary<byte, int> Values = new();
            public int Reads;

            public FakeMonitor(string caps) : base(new Capability(caps)) { }

            protected override (bool success, int value) GetValueImpl(byte code)
            {
                Reads++;
                return Values.TryGetValue(code, out int value) ? (true, value) : (false, 0);
            }

            protected override bool SetValueImpl(byte code, int value)
            {
                Values[code] = value;
                return true;
            }
        }

        [Fact]
        public void CapabilityString_GivesCodesAndTheirValueLists()
        {
            var caps = new Capability(Caps);

            Assert.True(caps.IsSupportedCode(0x10));
            Assert.True(caps.IsSupportedValue(0x10, 75));           // no list: any value
            Assert.Equal(new List<int> { 0x0F, 0x11, 0x12, 0x1B }, caps.GetSupportedValues(0x60));
            Assert.True(caps.IsSupportedValue(0xE9, 0x24));
            Assert.False(caps.IsSupportedValue(0xE9, 0x22));
            Assert.Equal(new List<int> { 0x00, 0x08 }, caps.GetSupportedValues(0xF0));
            Assert.True(caps.IsSupportedCode(0xFD));                // the last code before ")"
            Assert.False(caps.IsSupportedCode(0x01));               // cmds(...) is not vcp(...)
            Assert.False(caps.IsSupportedCode(0x61));
            Assert.Empty(caps.GetSupportedValues(0x61));
        }

        [Fact]
        public void EdidModelName_KeepsTheSpacesBetweenItsWords()
        {
            // A monitor-name descriptor (tag FC): the name ends with 0x0A and is padded with spaces.
            byte[] edid = new byte[] { 0x00, 0x00, 0x00, 0xFC, 0x00 }
                .Concat(System.Text.Encoding.ASCII.GetBytes("TORRITIX U27\n ")).ToArray();

            Assert.Equal("TORRITIX U27", new MonitorUtilities().GetModelNameFromEdid(edid));
        }

        [Theory]
        [InlineData("vcp(10 12 60(0F (11) 12) E9)")]    // a list inside a list
        [InlineData("vcp(10 12 60(0F 11 12)")]          // vcp( never closed
        [InlineData("vcp((0F 11) 10 12)")]              // a list before any code
        [InlineData("vcp(10 ZZ(01 02) 12)")]            // a list after a code that is not hex
        [InlineData("model(U2723QE)cmds(01 02)")]       // no vcp section
        [InlineData(null)]
        public void MalformedCapabilityString_GivesNoCodes(string capabilityString)
        {
            Assert.Empty(new CapabilityStringParser().ParseVcp(capabilityString));
            Assert.False(new Capability(capabilityString).IsSupportedCode(0x10));
        }

        [Fact]
        public void VcpCache_ReadsFromTheMonitorOnceAndWritesThrough()
        {
            var monitor = new FakeMonitor(Caps);
            monitor.Values[0x60] = CombineInputSelectOf(InputSelectName.DP1, InputSelectName.HDMI1);
            monitor.Values[0xE8] = VcpHelperMethods.CombinePipPbpInput((int)InputSelectName.HDMI2, (int)InputSelectName.USBC1, 0);
            monitor.Values[0xE9] = (int)PxPModeNames.PBP_2H_FILL;
            var cache = new VcpCache(monitor);

            cache.Fetch();
            int readsAfterFetch = monitor.Reads;

            Assert.Equal(InputSelectName.DP1, cache.GetMainSource());
            Assert.Equal(InputSelectName.HDMI1, cache.GetCommandInputSource());
            Assert.Equal(PxPModeNames.PBP_2H_FILL, cache.GetPipPbpMode());
            Assert.Equal((InputSelectName.DP1, InputSelectName.HDMI2, InputSelectName.USBC1, InputSelectName.NONE), cache.GetSources());
            Assert.Equal(readsAfterFetch, monitor.Reads);           // answered from the cache

            Assert.True(cache.SetSources(InputSelectName.HDMI2, InputSelectName.DP1, InputSelectName.HDMI1));
            Assert.Equal(0x0012, monitor.Values[0x60]);             // main source, command source 0
            Assert.Equal(VcpHelperMethods.CombinePipPbpInput(0x0F, 0x11, 0), monitor.Values[0xE8]);
            Assert.Equal((InputSelectName.HDMI2, InputSelectName.DP1, InputSelectName.HDMI1, InputSelectName.NONE), cache.GetSources());

            Assert.True(cache.SwapPosition(0, 2));
            Assert.Equal(0xF002, monitor.Values[0xE5]);
            Assert.Equal((InputSelectName.HDMI1, InputSelectName.DP1, InputSelectName.HDMI2, InputSelectName.NONE), cache.GetSources());

            Assert.True(cache.SetPipPbpMode(PxPModeNames.PBP_4WIN_QR));
            Assert.Equal(0x41, monitor.Values[0xE9]);
            Assert.Equal(PxPModeNames.PBP_4WIN_QR, cache.GetPipPbpMode());
        }

        [Fact]
        public void VcpCache_MapsTheMonitorsUsbCSourceNumbers()
        {
            // Monitors report USB-C 1..4 as 0x0A..0x0D; the names are 27..30.
            var monitor = new FakeMonitor(Caps);
            monitor.Values[0x60] = 0x0B0A;
            var cache = new VcpCache(monitor);
            cache.Fetch();

            Assert.Equal(InputSelectName.USBC1, cache.GetMainSource());
            Assert.Equal(InputSelectName.USBC2, cache.GetCommandInputSource());
        }

        [Fact]
        public void VcpCache_RefusesWhatTheCapabilityLacks()
        {
            var monitor = new FakeMonitor(Caps);
            monitor.Values[0x10] = 50;
            monitor.Values[0x60] = 0x0F;
            var cache = new VcpCache(monitor);

            Assert.Equal((false, 0), cache.GetValue(0x61));                  // code not listed
            Assert.False(cache.SetMainSource(InputSelectName.DP2));          // 0x13 not in 60(...)
            Assert.False(cache.SetPipPbpMode(PxPModeNames.PBP_2H_37));       // 0x25 not in E9(...)
            Assert.False(cache.SetSources(InputSelectName.HDMI1, (InputSelectName)31));
            Assert.False(cache.SwapPosition(1, 1));
            Assert.False(cache.SwapPosition(0, 4));
            Assert.Equal(0x0F, monitor.Values[0x60]);
            Assert.False(monitor.Values.ContainsKey(0xE9) || monitor.Values.ContainsKey(0xE5) || monitor.Values.ContainsKey(0xE8));

            // Without E8 the monitor has the main source only: that much is still set. Its 60
            // takes any value, and still a main source is required.
            var mainOnly = new VcpCache(new FakeMonitor("vcp(60 E9(00))"));
            Assert.False(mainOnly.SetMainSource(InputSelectName.NONE));
            Assert.True(mainOnly.SetSources(InputSelectName.HDMI1, InputSelectName.DP1));
            Assert.Equal((InputSelectName.HDMI1, InputSelectName.NONE, InputSelectName.NONE, InputSelectName.NONE), mainOnly.GetSources());
        }

        [Fact]
        public void ValueCodecs_RoundTrip()
        {
            var input = (InputSelect)VcpHelperMethods.GetVcpCodeValue(VcpCode.InputSelect, 0x110F);
            Assert.Equal((InputSelectName.DP1, InputSelectName.HDMI1, true), (input.MainSource, input.CommandInputSource, input.Valid));
            Assert.Equal(0x110F, new InputSelect(0x0F, 0x11).Value);

            var pip = (PipPbpInput)VcpHelperMethods.GetVcpCodeValue(VcpCode.PIPPBPInput, 0x0C41);
            Assert.Equal((InputSelectName.VGA1, InputSelectName.VGA2, InputSelectName.DVI1), (pip.Source_1, pip.Source_2, pip.Source_3));
            Assert.Equal(0x0C41, new PipPbpInput(1, 2, 3).Value);
            Assert.False(new PipPbpInput(31, 0, 0).Valid);

            var swap = (PipPbpVideoSwap)VcpHelperMethods.GetVcpCodeValue(VcpCode.PIPPBPVideoSwap, 0xF013);
            Assert.Equal((1, 3, true), (swap.X, swap.Y, swap.Valid));
            Assert.Equal(0xF013, new PipPbpVideoSwap(3, 1).Value);  // X is always the smaller
            Assert.False(new PipPbpVideoSwap { Value = 0x0013 }.Valid);
            Assert.False(new PipPbpVideoSwap(1, 5).Valid);

            var mode = (PipPbpMode)VcpHelperMethods.GetVcpCodeValue(VcpCode.PIPPBPMode, 0x31);
            Assert.Equal((PxPModeNames.PBP_3WIN_L1R2, true), (mode.Mode, mode.Valid));
            Assert.False(new PipPbpMode { Value = 0x30 }.Valid);

            Assert.Null(VcpHelperMethods.GetVcpCodeValue(VcpCode.USBUpstreamAssociation, 1));
        }

        public static TheoryData<string> SettingsServices => new() { nameof(DDMUserSettingsService), nameof(TempDDMUserSettingsService) };

        [Theory]
        [MemberData(nameof(SettingsServices))]
        public void SupportedModelList_IsStoredAndReadBack(string kind)
        {
            IDDMUserSettingsService Service() => kind == nameof(DDMUserSettingsService) ? new DDMUserSettingsService() : new TempDDMUserSettingsService();

            Assert.Empty(Service().GetSupportedMonitorList());

            Service().SetSupportedMonitorList(new List<string> { "P2425H", "S2721QS" });
            Assert.Equal(new[] { "P2425H", "S2721QS" }, Service().GetSupportedMonitorList());

            // Read, add one, store again: the list holds each model once.
            var service = Service();
            List<string> list = service.GetSupportedMonitorList();
            list.Add("E2424HS");
            service.SetSupportedMonitorList(list);
            Assert.Equal(new[] { "P2425H", "S2721QS", "E2424HS" }, Service().GetSupportedMonitorList());

            Service().SetSupportedMonitorList(new List<string>());
            Assert.Empty(Service().GetSupportedMonitorList());
        }

        private static int CombineInputSelectOf(InputSelectName main, InputSelectName command)
            => VcpHelperMethods.CombineInputSelect((int)main, (int)command);
    }
}
