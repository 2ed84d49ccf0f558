using DDMExtension;
using DorreTia.Monitor;
using DorreTia.Utility;
using Xunit;

namespace DDM.Tests
{
    /// <summary>
    /// The engine's scan (what it makes of a monitor's capability string and of the models found)
    /// and the PxP window choice that follows the mouse.
    /// </summary>
    public class EngineMonitorTests
    {
        [Fact]
        public void CapabilityStringBecomesCapsDataMapWithTwoDigitUpperHex()
        {
            Dictionary<string, List<string>> caps = ClassMainBackground.ToCapsDataMap(
                "(prot(monitor)type(LCD)model(U2723QE)cmds(01 02 03 07 0C E3 F3)vcp(02 04 10 12 60( 0f 11 1B) e9(00 21 2F 41) F2)mccs_ver(2.1))");

            Assert.Equal(new[] { "02", "04", "10", "12", "60", "E9", "F2" }, caps.Keys.OrderBy(k => k));
            Assert.Equal(new[] { "0F", "11", "1B" }, caps["60"]);
            Assert.Equal(new[] { "00", "21", "2F", "41" }, caps["E9"]);
            Assert.Empty(caps["10"]);
        }

        [Fact]
        public void MatrixControlIDListsTheMonitorsOfTheSameModelItselfIncluded()
        {
            MonitorInfo[] infos = { new MonitorInfo { name = "U2723QE" }, new MonitorInfo { name = "P2422H" }, new MonitorInfo { name = "U2723QE" } };

            ClassMainBackground.SetMatrixControlIDs(infos);

            Assert.Equal(new[] { 0, 2 }, infos[0].MatrixControlID);
            Assert.Equal(new[] { 1 }, infos[1].MatrixControlID);
            Assert.Equal(new[] { 0, 2 }, infos[2].MatrixControlID);
        }

        [Fact]
        public void AWindowIsInAAModeWhenAnotherWindowOfTheLayoutShowsItsInput()
        {
            var info = new MonitorInfo();
            // Main window DP1 (0x0F); windows 2 and 3 HDMI1 (0x11) and DP1.
            info.vcpValues.SetVCPValue(VcpTypes.InputSelect, 0x0F0F, 0);
            info.vcpValues.SetVCPValue(VcpTypes.InputPipPbpSource, (0x0F << 5) | 0x11, 0);
            info.vcpValues.SetVCPValue(VcpTypes.PIPPBPMode, (int)InputSelectStructure.PxPModeNames.PBP_3WIN_L1R2, 0);

            Assert.True(MonitorCapabilities.IsCurrentSplitInAAMode(info, InputSelectStructure.PxPSplit._1));
            Assert.False(MonitorCapabilities.IsCurrentSplitInAAMode(info, InputSelectStructure.PxPSplit._2));
            Assert.True(MonitorCapabilities.IsCurrentSplitInAAMode(info, InputSelectStructure.PxPSplit._3));

            // With two windows the third window's input is not shown.
            info.vcpValues.SetVCPValue(VcpTypes.PIPPBPMode, (int)InputSelectStructure.PxPModeNames.PBP_2H_FILL, 0);
            Assert.False(MonitorCapabilities.IsCurrentSplitInAAMode(info, InputSelectStructure.PxPSplit._1));
        }

        [Fact]
        public void AScannedMonitorIsOneTheMenuLauncherLeavesUnlimited()
        {
            // The scan leaves bLimitedSW at its default; BasicUI enables its panels for LimitedOnlyHID.
            Assert.Equal(LimitedSWType.LimitedOnlyHID, new MonitorInfo().bLimitedSW);
        }
    }
}
