using System.Text.Json;
using DDM2._0_UX.ViewPage.KVM;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;
using DorreTia.Utility.KVM;
using Xunit;

namespace DDM.Tests
{
    /// <summary>
    /// The USB KVM wizard's data on the paths that need no window: the setting it keeps per
    /// monitor, the inputs a PC may take, the PxP layouts a monitor offers, and the USB
    /// association (0xE7) the wizard writes and the input source page reads.
    /// </summary>
    [Collection(nameof(ProgramDataHandler))]
    public class UsbKvmTests : TempProfileTests
    {



        [Fact]
        public void WizardSetting_IsSharedAndStoredPerMonitor_WithItsPCsAndInputs()
        {
            var monitor = new MonitorInfo { name = "U" + Guid.NewGuid().ToString("N") };
            KVMSetting setting = ClassKVMSetting.GetInstance().GetKVMSetting(monitor);
            Assert.Same(setting, ClassKVMSetting.GetInstance().GetKVMSetting(monitor));
            Assert.Equal(-1, setting.PxPMode);

            // The wizard: three PCs on DP1, HDMI1 and USB-C 1, a PBP layout, finished.
            setting.ChangePCCount(3);
            setting.PCList[0].inputId = 0x0F;
            setting.PCList[1].inputId = 0x11;
            setting.PCList[2].inputId = 0x1B;
            setting.PCList[2].usbUpStreamPort = USBUpstreamPort.UP_2_USB_C_IN_1;
            setting.PxPMode = 0x31;
            setting.bIsFinishUSBKVM = true;
            setting.SavePreference();

            var stored = JsonSerializer.Deserialize<Dictionary<string, KVMSetting>>(File.ReadAllText(Path.Combine(_profile, "KVMSetting.json")))[monitor.name + "_"];
            Assert.True(stored.bIsFinishUSBKVM);
            Assert.Equal(0x31, stored.PxPMode);
            Assert.Equal(new[] { 0x0F, 0x11, 0x1B }, stored.PCList.Select(pc => pc.inputId));
            Assert.Equal(USBUpstreamPort.UP_2_USB_C_IN_1, stored.PCList[2].usbUpStreamPort);
            Assert.Equal(new List<int> { 0x0F, 0x11, 0x1B }, DDMMonitorSettings.getUSBKVMPCs(monitor.name, ""));

            // Choosing a kind again on the main page starts over; another monitor has its own.
            setting.Clear();
            Assert.Empty(setting.PCList);
            Assert.False(setting.bIsFinishUSBKVM);
            Assert.Empty(ClassKVMSetting.GetInstance().GetKVMSetting(new MonitorInfo { name = monitor.name + "B" }).PCList);
        }

        [Fact]
        public void APC_MayTakeNoInputAnotherPCIsOn()
        {
            var setting = new KVMSetting();
            setting.ChangePCCount(3);
            setting.PCList[0].inputId = 0x0F;
            setting.PCList[1].inputId = 0x11;
            var inputs = new List<int> { 0x0F, 0x11, 0x12, 0x1B };

            Assert.Equal(new[] { 0x0F, 0x12, 0x1B }, setting.getUsableInputList(0, inputs));
            Assert.Equal(new[] { 0x12, 0x1B }, setting.getUsableInputList(2, inputs));

            // Fewer PCs drop the last; the PC shown moves back to the first when it is gone.
            setting.SetPCIndex(2);
            setting.ChangePCCount(2);
            Assert.Equal(0, setting.iPCIndex);
            Assert.Equal(new[] { 0x12, 0x1B }, setting.getUsableInputList(0, new List<int> { 0x11, 0x12, 0x1B }));
        }

        [Fact]
        public void PxPLayouts_AreTheMonitorsListedModes_AsTheModeTableEntries()
        {
            var monitor = new MonitorInfo();
            monitor.CapsDataMap["E9"] = new List<string> { "00", "01", "02", "21", "22", "24", "2F", "31", "41", "7F", "24" };

            List<PIPPBPStructure> modes = MonitorCapabilities.GetMonitorSupportPXPModes(monitor);

            // The position and size toggles and unknown codes are no layouts; each mode once, in order.
            Assert.Equal(new[] { 0x00, 0x21, 0x22, 0x24, 0x2F, 0x31, 0x41 }, modes.Select(m => m.mode));
            Assert.Equal(new[] { 1, 2, 2, 2, 2, 3, 4 }, modes.Select(m => m.windowCount));
            // The pages select the saved mode by the table's entry, which must be the one listed.
            Assert.Same(InputSelectStructure.PIPPBPMode[0x31], modes[5]);
            Assert.Empty(MonitorCapabilities.GetMonitorSupportPXPModes(new MonitorInfo()));
        }

        [Fact]
        public void UsbAssociation_WrittenForThePCs_ReadsBackTheirPorts()
        {
            var inputs = new List<int> { 0x0F, 0x11, 0x1B, 0x1C };

            // Without an EE table, input i has bits 2i+1..2i and its field is the port itself.
            int e7 = USBKVMHandler.E7Value(0x00C0, inputs, null, new Dictionary<int, USBUpstreamPort> { [0x0F] = USBUpstreamPort.UP_2_USB_PD_1, [0x11] = USBUpstreamPort.UP_1_TMDS_CON_USB_PD_1, [0x1C] = USBUpstreamPort.NotSet });
            Assert.Equal(0x00C6, e7);
            Assert.Equal(USBUpstreamPort.UP_2_USB_PD_1, USBKVMHandler.InputUSBPorts(e7, inputs, null)[0x0F]);
            Assert.Equal(USBUpstreamPort.UP_1_USB_PD_2, USBKVMHandler.InputUSBPorts(e7, inputs, null)[0x1C]);

            // With one, the fields count from the top and name the port's place in the table.
            var ee = new List<int> { 0, 7, 8 };
            e7 = USBKVMHandler.E7Value(0, inputs, ee, new Dictionary<int, USBUpstreamPort> { [0x1B] = USBUpstreamPort.UP_2_USB_C_IN_2, [0x11] = USBUpstreamPort.UP_1_USB_PD_3 });
            Assert.Equal(2 << 10, e7);
            Dictionary<int, USBUpstreamPort> ports = USBKVMHandler.InputUSBPorts(e7, inputs, ee);
            Assert.Equal(USBUpstreamPort.UP_2_USB_C_IN_2, ports[0x1B]);
            Assert.Equal(USBUpstreamPort.NotSet, ports[0x11]);
        }
    }
}
