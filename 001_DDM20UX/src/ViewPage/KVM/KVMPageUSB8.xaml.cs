using System.Windows;
using System.Windows.Documents;
using DDMExtension.Utility;
using DorreTia.Communication;
using DorreTia.UISetting;
using DorreTia.Utility;

namespace DDM2._0_UX.ViewPage.KVM
{
    /// <summary>
    /// The KVM's hotkey guide: the stored hotkeys that switch the PC, the split screen and the USB,
    /// and the way to the input source page. It tells its host (KVMPage or NetworkKvmPage) Back
    /// and the input source link as the host's page USB8 (KVMPageStatus.KVMPage) with the
    /// HotkeyFunTable names NetworkKVMPage and InputSrcPage.
    /// </summary>
    public partial class KVMPageUSB8 : KVMPageBase
    {
        /// <summary>The page that opened the guide (KVMPage's dashboard sets USB7).</summary>
        public static DDMExtension.Utility.PageCallByOther pageCallByOther = DDMExtension.Utility.PageCallByOther.None;

        public KVMPageUSB8(onDelegateHandler dh)
        {
            OnDelegate += dh;
            InitializeComponent();
        }

        private void onLoaded(object sender, RoutedEventArgs e)
        {
            HotkeySetting setting = ClassHotkeySetting.GetInstance().GetHotkeySetting(MISCEX.GetMonitorInfo());
            runSwitchPC.Text = setting?.GetHotkeyWinform(HotkeyFunTable.HKKvmUsbShare).getDisplayString();
            runSplitScreen.Text = setting?.GetHotkeyWinform(HotkeyFunTable.HKToggleSplitScreen).getDisplayString();
            runUSB.Text = setting?.GetHotkeyWinform(HotkeyFunTable.HKToggleDisplayAssignment).getDisplayString();
        }

        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            HotkeyFunTable target = sender is Hyperlink ? HotkeyFunTable.InputSrcPage : HotkeyFunTable.NetworkKVMPage;
            DoDelegate(TargetJob.JOB_KVMPAGE, (int)KVMPageStatus.KVMPage, (int)target, this);
        }
    }
}
