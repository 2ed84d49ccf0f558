using System;
using System.Windows;
using System.Windows.Controls;
using DDMExtension.Utility;
using DorreTia;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;
using DorreTia.Utility.KVM;
using VelbeBex;
using VelbeBex.Common;

namespace DDM2._0_UX.BasicUIExpander
{
    /// <summary>
    /// The menu launcher's panel of KVM (BasicUI shows it in the user's order). Opened, it shows
    /// the panel of the KVM the monitor uses: the USB KVM's (expKVMUCUSB) once its wizard
    /// finished, else the network KVM's while it is on (expKVMUCNetwork, or
    /// expKVMUCNetwork_Multiple for multiple displays; expKVMUCNetworkDisable while the feature is
    /// switched off), else the link to set it up. A panel is found by its class name, as MainMenu
    /// finds its pages, and shows once its class is in the program.
    /// </summary>
    public partial class expKVM : UserControl
    {
        public expKVM()
        {
            InitializeComponent();
        }

        private void expander_Expanded(object sender, RoutedEventArgs e)
        {
            string panel = null;
            MonitorInfo info = MISCEX.GetMonitorInfo();
            KVMSetting setting = ClassKVMSetting.GetInstance().GetKVMSetting(info);
            if (setting != null && setting.KVMMode == KVMType.USB && setting.bIsFinishUSBKVM)
                panel = "KVM.expKVMUCUSB";
            else if (new DDM2._0_UX.DorreTia.Utility.MISC().isMonitorSupportNetworkKVM() && DDMNetworkKVMSettings.isNetworkKVMEnable())
            {
                if (DDMNetworkKVMSettings.isNetworkKVMDisable())
                    panel = "NetworkKVM.expKVMUCNetworkDisable";
                else if (DDMNetworkKVMSettings.isNetowrkKVMOn())
                    panel = IsMultipleDisplays() ? "KVM.expKVMUCNetwork_Multiple" : "KVM.expKVMUCNetwork";
            }
            Type type = panel == null ? null : typeof(expKVM).Assembly.GetType("DDM2._0_UX.UI.UIComponent." + panel);
            if (ccKVM.Content?.GetType() != type)
                ccKVM.Content = type == null ? null : Activator.CreateInstance(type);
            tbSetupNow.Visibility = ccKVM.Content == null ? Visibility.Visible : Visibility.Collapsed;
        }

        private static bool IsMultipleDisplays()
        {
            try
            {
                SKvmControl control = SKvmControl.GetInstance();
                return control != null && control.IsRunning() && control.GetSetup() == SKvmSetup.MultipleDisplays;
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[expKVM] " + ex.Message);
                return false;
            }
        }
    }
}
