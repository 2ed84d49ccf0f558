using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DDM2._0_UX.DorreTia.Utility;
using DDM2._0_UX.UI.UIComponent;
using DDM2._0_UX.ViewPage.KVM;
using DDMExtension.Utility;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;

namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// The input source page: a row a monitor input (InputSelectInputGrid: its name, and the USB
    /// upstream port the monitor ties to it, written to the USB association 0xE7) and the input
    /// hotkeys (InputSelectHotkeysGrid, InputSourcePage.Hotkeys.cs). Opened from the KVM pages'
    /// hotkey guide, which leaves pageCallByOther for the way back.
    /// </summary>
    public partial class InputSourcePage : UserControl
    {
        /// <summary>The KVM page that opened this one (None: the main menu).</summary>
        public static PageCallByOther pageCallByOther = PageCallByOther.None;

        public InputSourcePage()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            tbBack.Visibility = pageCallByOther == PageCallByOther.None ? Visibility.Collapsed : Visibility.Visible;
            MonitorInfo info = MISCEX.GetMonitorInfo();
            InputSelectSetting setting = ClassInputSelect.GetInstance().GetInputSelectSetting(info);
            if (setting == null)
                return;
            MISC misc = new MISC();
            List<int> inputs = misc.getSupportInputListSortedByGroup();
            List<USBUpstreamPort> ports = misc.parseSupportUSBUpstreamPortList();
            Dictionary<int, USBUpstreamPort> inputPorts = USBKVMHandler.InputUSBPorts(info.GetVCPValue(VcpTypes.USBUpStreamAssociationToInput).Now, MISCLibrary.parseSupportInputList(info), info.VCPEE);
            spInputs.Children.Clear();
            foreach (int input in inputs)
            {
                InputSelectInputGrid row = new InputSelectInputGrid();
                row.setInput(input);
                row.InitSetting(setting);
                row.InitUSBUpstream(ports);
                row.updateUSBUpstream(inputPorts);
                row.onInputNameTextChangedEventHandler += (s, args) => setting.SavePreferenceInputName(row.inputId, row.getInputName());
                row.onUSBSelectionChangedEventHandler += (s, args) => SetUSBUpstream(info, row.inputId, row.getUSBUpstreamPort());
                spInputs.Children.Add(row);
            }
            spHotkeys.Children.Clear();
            AddHotkeyRows(setting, inputs);
        }

        /// <summary>The input hotkeys' rows (InputSourcePage.Hotkeys.cs).</summary>
        partial void AddHotkeyRows(InputSelectSetting setting, List<int> inputs);

        /// <summary>Ties the input to the port in the monitor's USB association (0xE7), off the UI thread.</summary>
        private static void SetUSBUpstream(MonitorInfo info, int input, USBUpstreamPort port)
        {
            Task.Run(() =>
            {
                int e7 = 0, max = 0;
                if (MISCEX.GetVCP(info, VcpTypes.USBUpStreamAssociationToInput, ref e7, ref max))
                    MISCEX.SetVCP(info, VcpTypes.USBUpStreamAssociationToInput, USBKVMHandler.E7Value(e7, MISCLibrary.parseSupportInputList(info), info.VCPEE, new Dictionary<int, USBUpstreamPort> { [input] = port }));
            });
        }

        private void linkBack_Click(object sender, RoutedEventArgs e)
        {
            pageCallByOther = PageCallByOther.None;
            FormHandler.GetInstance().FullUIForm.SwitchPageEx("KVM");
        }
    }
}
