/*
 * Shows and edits the KVM settings of one monitor page: a mode combo box for USB-C or network KVM,
 * a single/PxP radio pair, and a content grid that holds a single-window or PxP child panel.
 * Loading the page calls init, which reads the current KVMSetting, fills the combo box, enables or
 * disables the content by the monitor's iMST flag, and then builds the sub-panel for the active
 * mode. User changes write to the setting, save it through DoDelegate, and then rebuild the page.
 * All UI writes are queued on the dispatcher and wrapped in blockHandlers, so changes made by code
 * do not re-enter the handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Linq;
using DDMExtension.Utility;
using DorreTia;
using DorreTia.Utility;
using DorreTia.Monitor;
using DDM2._0_UX.UI.UIComponent.KVM;
using DorreTia.Communication;
using DorreTia.Utility.KVM;
using System.Windows.Threading;
using DDM2._0_UX.DorreTia.Utility;
using DorreTia.UISetting;
using DorreTia.Data;
using TelemEventData = DorreTia.Data.TelemEventData;
using static DorreTia.UISetting.KVMSetting;

namespace DDM2._0_UX.ViewPage.KVM
{
    /// <summary>
    /// Interaction logic for KVMPageUSB7.xaml
    /// </summary>
    public partial class KVMPageUSB7 : KVMPageBase
    {
        /// <summary>
        /// True while a queued dispatcher callback sets controls from code; the selection and check
        /// handlers return at once while it is set, so filling the combo box or checking a radio
        /// button is not taken as user input.
        /// </summary>
        private bool blockHandlers = false;

        public KVMPageUSB7(onDelegateHandler dh)
        {
            // The parent's handler is added before InitializeComponent, so it is in place before
            // any XAML event can raise a delegate call.
            OnDelegate += dh;
            InitializeComponent();
        }

        private void cbMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (blockHandlers)
                return;

            e.Handled = true;
            if (sender is ComboBox)
            {
                ComboBox cb = sender as ComboBox;
                ExpKVMModeComboItem? item = cb.SelectedItem as ExpKVMModeComboItem;
                // A null item comes from a cleared or empty selection; nothing is saved then.
                if (item != null)
                {
                    KVMType? selected = item?.mode;
                    KVMSetting? setting = GetSetting();
                    if (setting == null)
                        return;

                    // Apply setting to UI
                    setting.KVMMode = (KVMType)selected;
                    // Only the two listed modes switch the network KVM state; any other KVMType
                    // value is saved without a switch.
                    switch (setting.KVMMode)
                    {
                        case KVMType.IU7_110HS_USBC_KVM:
                            DDMExtension.Utility.MISCEX.SetNetworkKVMOn(false);
                            break;
                        case KVMType.NETWORK_KVM:
                            DDMExtension.Utility.MISCEX.SetNetworkKVMOn(true);
                            break;
                    }
                    // Telemetry event
                    MISCEX.TelemetrySend(EventTag.SettingChange, new TelemEventData.DisplayFeatures() { KVMMode = selected.ToString()});
                    // Save to file
                    DoDelegate(TargetJob.SaveWindowResolution, 0, 0, setting);

                    // init rebuilds the whole page so the tooltip, radio buttons and content grid
                    // match the new mode.
                    init();
                }
            }
        }

        private void link_Click(object sender, RoutedEventArgs e)
        {
            if (blockHandlers)
                return;

            e.Handled = true;
            if (sender is Hyperlink)
            {
                Hyperlink h = sender as Hyperlink;
                MessageObject mo = new MessageObject();
                mo.job = TargetJob.KVMJob;
                mo.param1 = (int)DDM.KVM;
                mo.obj = this;
                // The hyperlink's XAML Name picks the KVM job that the parent is asked to open;
                // mo.obj carries this page.
                switch (h.Name)
                {
                    case "linkSetupWizard":
                        mo.param2 = (int)KVMJob.KVMSetupWizard;
                        break;
                    case "linkHotkey":
                        mo.param2 = (int)KVMJob.KVMHotkeyGuide;
                        break;
                }

                OnBaseDelegate(mo);
            }
        }

        private void onLoaded(object sender, RoutedEventArgs e)
        {
            // The flag is cleared on each load so a flag left set by an earlier callback cannot
            // mute user input on a page shown again.
            blockHandlers = false;
            KVMSetting? setting = GetSetting();
            init();
        }

        private void onUnloaded(object sender, RoutedEventArgs e)
        {
            // nothing to do
        }

        /// <summary>
        /// Receives messages from the single or PxP child panel. A KVMInputSetup request is sent to
        /// the parent with this page as the object. Any other KVMJob message is dropped, and all
        /// other jobs go to the base delegate. The return value stays int.MinValue unless the base
        /// delegate handles the message.
        /// </summary>
        private object onChildDelegate(MessageObject mo)
        {
            object result = int.MinValue;

            switch (mo.job)
            {
                case TargetJob.KVMJob:
                    switch (mo.param2)
                    {
                        case (int)KVMJob.KVMInputSetup:
                            DoDelegate(TargetJob.KVMJob, (int)DDM.KVM, (int)KVMJob.KVMInputSetup, this);
                            break;
                    }
                    break;

                default:
                    result = OnBaseDelegate(mo);
                    break;
            }

            return result;
        }

        private void init()
        {
            KVMSetting? setting = GetSetting();
            if (setting == null)
                return;

            // The combo box and the iMST state are refreshed for every mode, before the
            // mode-specific panel is chosen.
            initCbMode(setting);
            initIMST();
            switch (setting.KVMMode)
            {
                case KVMType.IU7_110HS_USBC_KVM:
                    MISC misc = new MISC();
                    PIPPBPStructure? ps = null;
                    // If the monitor has no PxP, key 0 is used whatever PxP mode is stored, so the
                    // single panel is built.
                    bool supportsPip = misc.isMonitorSupportPxP(null);
                    if(!supportsPip)
                    {
                        // force to single monitor mode
                        ps = InputSelectStructure.PIPPBPMode[0];
                    }
                    else
                    {
                        // The current PxP mode is read when the monitor supports PxP; a mode that
                        // is not a key in PIPPBPMode leaves the radio buttons and grid unchanged.
                        int eMode = GetPxPMode();
                        // Check there is a mode is search list
                        if (!InputSelectStructure.PIPPBPMode.ContainsKey(eMode))
                            return;
                        ps = InputSelectStructure.PIPPBPMode[eMode];
                    }

                    if (ps == null)
                        return;
                    initPxPMode(ps);
                    initGridContent(ps);
                    break;

                // The network sub-panel is built by the parent through the delegate, not in
                // gridContent, so the USB sub-panel is taken out.
                case KVMType.NETWORK_KVM:
                    // The clear is queued on the dispatcher, while the delegate call below runs at
                    // once on the current thread.
                    Application.Current.Dispatcher.BeginInvoke(() => gridContent.Children.Clear());
                    DoDelegate(TargetJob.KVMJob, (int)DDM.KVM, (int)KVMJob.KVMContentPanel, this);
                    break;
            }
        }

        private void initIMST()
        {
            try
            {
                // A null MonitorInfo leaves spContent's enabled state as it was.
                MonitorInfo monitor = DDMExtension.Utility.MISCEX.GetMonitorInfo(int.MinValue);
                if (monitor == null)
                {
                    return;
                }

                // The content is usable only when the monitor's iMST flag is false.
                bool IsEnabled = monitor.iMST == false;
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    spContent.IsEnabled = IsEnabled;
                }, System.Windows.Threading.DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, ex.ToString());
            }
        }

        private void initCbMode(KVMSetting setting)
        {
            if (setting == null) return;

            List<ExpKVMModeComboItem> cbList = new List<ExpKVMModeComboItem>();
            MISC misc = new MISC();
            ExpKVMModeComboItem item = null;

            // Usb Upstream
            if (misc.isMonitorSupportUSBUpStream())
            {
                item = new ExpKVMModeComboItem(KVMType.IU7_110HS_USBC_KVM, LanguageLibrary.FindResourceString("NetworkUSB"));
                cbList.Add(item);
            }

            // Network KVM
            if (DDMNetworkKVMSettings.isNetworkKVMEnable())
            {
                if (!DDMNetworkKVMSettings.isNetworkKVMDisable())
                {
                    if (misc.isMonitorSupportNetworkKVM())
                    {
                        item = new ExpKVMModeComboItem(KVMType.NETWORK_KVM, LanguageLibrary.FindResourceString("NetworkKVM"));
                        cbList.Add(item);
                    }
                }
            }

            // Apply to UI
            Visibility vMode = Visibility.Visible;
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                blockHandlers = true;
                cbMode.ItemsSource = cbList;
                cbMode.SelectedValuePath = "mode";
                cbMode.DisplayMemberPath = "displayString";
                // The combo box selects through the item's mode property, so the saved KVMMode
                // chooses the entry; a mode not in the list leaves no entry selected.
                cbMode.SelectedValue = setting.KVMMode;
                cbMode.Visibility = vMode;
                // With zero or one entry there is nothing to choose. The box is disabled, and
                // editable mode with a larger font shows the lone entry as plain text.
                if (cbList.Count <= 1)
                {
                    cbMode.IsEnabled = false;
                    cbMode.IsEditable = true;
                    cbMode.FontSize = 16;
                }
                else
                {
                    cbMode.IsEnabled = true;
                }
                ttMode.Visibility = setting.KVMMode == KVMType.IU7_110HS_USBC_KVM ? Visibility.Visible : Visibility.Collapsed;
                blockHandlers = false;
            });
        }

        private void initPxPMode(PIPPBPStructure ps)
        {
            MISC misc = new MISC();
            Visibility vPxP = misc.isMonitorSupportPxP(null) ? Visibility.Visible : Visibility.Collapsed; 
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                blockHandlers = true;
                rbPxP.Visibility = vPxP;
                // Single is checked when the layout has fewer than two windows or PxP is hidden.
                // For example, a two-window layout on a monitor without PxP still shows Single.
                if(ps.windowCount < 2 || vPxP != Visibility.Visible)
                {
                    // single monitor mode
                    rbSingle.IsChecked = true;
                }
                else
                {
                    // PxP mode
                    rbPxP.IsChecked = true;
                }
                blockHandlers = false;
            });
        }

        private void initGridContent(PIPPBPStructure ps)
        {
            // Each call drops the old child panel and adds a new one wired to onChildDelegate, so
            // the grid holds at most one panel.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                blockHandlers = true;
                gridContent.Children.Clear();
                if (ps.windowCount < 2)
                {
                    // Single monitor mode
                    KVMPageUSB7_Single single = new KVMPageUSB7_Single(onChildDelegate);
                    gridContent.Children.Add(single);
                }
                else
                {
                    // PxP mode
                    KVMPageUSB7_PxP pxp = new KVMPageUSB7_PxP(onChildDelegate);
                    gridContent.Children.Add(pxp);
                }
                blockHandlers = false;
            });
        }

        private void rb_Checked(object sender, RoutedEventArgs e)
        {
            if (blockHandlers)
                return;

            e.Handled = true;
            KVMSetting? setting = GetSetting();
            if (setting == null)
                return;

            if (sender is RadioButton)
            {
                RadioButton rb = sender as RadioButton;
                // The stored mode is the starting value. Single always writes 0, and the PxP
                // button writes the stored mode if it is a multi-window layout.
                int pxpMode = setting.PxPMode;
                switch (rb.Name)
                {
                    case "rbSingle":
                        pxpMode = 0;
                        break;
                    case "rbPxP":
                        PIPPBPStructure structure;
                        // An unknown key or a one-window layout falls back to 36. For example, a
                        // stored mode that maps to windowCount 1 becomes 36 on a PxP click.
                        if(InputSelectStructure.PIPPBPMode.TryGetValue(pxpMode, out structure))
                        {
                            // check window count, if it is 1 fall back to the default PxP mode
                            if (structure.windowCount < 2)
                            {
                                pxpMode = 36;
                            }
                        }
                        else
                        {
                            pxpMode = 36;
                        }
                        break;
                }
                setting.PxPMode = pxpMode;
            }

            // Save to file, and show the panel of the chosen layout
            DoDelegate(TargetJob.SaveWindowResolution, 0, 0, setting);
            // The indexer needs setting.PxPMode to be a key of PIPPBPMode; the modes set above are
            // 0, 36 or a key found by TryGetValue.
            initGridContent(InputSelectStructure.PIPPBPMode[setting.PxPMode]);

            // The monitor is told of the new PxP mode on a separate thread, so the UI thread does
            // not wait on monitor communication.
            Thread t = new Thread(() =>
            {
                MISCEX.SetPIPPBPMode(MISCEX.GetMonitorInfo(int.MinValue), setting.PxPMode);
            });
            t.Start();
        }

        internal override void Invalidate()
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // Only the first child is checked, because initGridContent keeps one panel in the
                // grid; the refresh goes to whichever panel type it is.
                if (gridContent.Children != null && gridContent.Children.Count > 0)
                {
                    UIElement child = gridContent.Children[0];
                    if (child is KVMPageUSB7_Single)
                    {
                        KVMPageUSB7_Single d = (KVMPageUSB7_Single)child;
                        d.invalidate();
                    }
                    else if (child is KVMPageUSB7_PxP)
                    {
                        KVMPageUSB7_PxP p = (KVMPageUSB7_PxP)child;
                        p.invalidate();
                    }
                }
            });
        }
    }
}
