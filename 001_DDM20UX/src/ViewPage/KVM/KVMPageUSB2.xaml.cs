/*
 * Drives one step of a KVM setup wizard where the user names one PC slot and picks which video
 * input and which USB upstream port belong to it. On load the page reads the shared KVM setting
 * through GetSetting, repairs unsupported or unset values with fallbacks, saves the result, and
 * fills two list views and a name box on the UI dispatcher. Input and USB changes write back into
 * the PC entry at iPCIndex. When the selected input already carries USB, the USB list is narrowed
 * to matching ports and disabled. On unload the name and USB choice are queued for a final save.
 */
using DDM2._0_UX.DorreTia.Utility;
using DDM2._0_UX.UI.UIComponent.KVM;
using DDMExtension.DDMHandler;
using DDMExtension.Utility;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace DDM2._0_UX.ViewPage.KVM
{
    /// <summary>
    /// KVMPageUSB2.xaml 的互動邏輯
    /// </summary>
    public partial class KVMPageUSB2 : KVMPageBase
    {
        /// <summary>
        /// Zero-based index into setting.PCList; it also picks the slot's icon and the "PC{n}"
        /// fallback name, so index 0 shows as PC1.
        /// </summary>
        private int iPCIndex;
        /// <summary>
        /// While true, the selection, check and text handlers return at once. Each dispatcher block
        /// sets it around its programmatic ItemsSource, SelectedValue and Text changes so those
        /// changes are not taken as user edits and written back.
        /// </summary>
        private bool blockHandlers = false;
        private String sUserInputName = "";//紀錄 不包含預設的輸入源名稱

        public KVMPageUSB2(onDelegateHandler dh, int pcIndex)
        {
            // The delegate is attached before InitializeComponent, so it is already in place when
            // the page raises events.
            OnDelegate += dh;
            iPCIndex = pcIndex;

            InitializeComponent();
        }

        #region Handler

        private void onLoaded(object sender, RoutedEventArgs e)
        {
            // Cleared before init so a flag left set by an earlier visit cannot mute the handlers.
            blockHandlers = false;
            init();
        }

        private void onUnloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                blockHandlers = false;

                // The save is queued on the dispatcher, so it runs after this handler returns
                // rather than inside the unload itself.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {

                    // A blank or whitespace-only name box skips the whole save, including the USB
                    // choice.
                    if (tbName.Text.Trim().Length == 0) return;

                    KVMSetting setting = GetSetting();
                    // Guards against the PC list having shrunk below this slot since the page was
                    // built.
                    if (iPCIndex >= setting.PCList.Count) return;

                    // sUserInputName is stored, not the box text; tbName_TextChanged keeps the two
                    // equal after any user edit.
                    setting.PCList[iPCIndex].name = sUserInputName;

                    InputSelectSetting inputSetting = GetInputSelectSetting();

                    setting.PCList[iPCIndex].usbUpStreamPort = (USBUpstreamPort)lvUSB.SelectedValue;

                    DoDelegate(TargetJob.KVMSetUserKVMListSetting, 0, 0, setting);

                }));
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Info, string.Format("{0} {1} exception, e = {2}", GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            // Both navigation buttons share this handler and are told apart by their XAML Name.
            // The message carries this page as obj, and param2 names the target page: the device
            // page for Back, the next init page for Next.
            if (sender is Button)
            {
                var btn = sender as Button;
                MessageObject msgObj = new MessageObject();
                msgObj.job = TargetJob.PassThroughMsgObject;
                msgObj.param1 = (int)PassThroughMsgObject_Param1Type.KVM;
                msgObj.obj = this;

                switch (btn.Name)
                {
                    case "btnBack":
                        msgObj.param2 = (int)KVMPassThrough.MsgObjectType.PAGE_DEVICE;
                        break;
                    case "btnNext":
                        msgObj.param2 = (int)KVMPassThrough.MsgObjectType.PAGE_INIT_2_L;
                        break;
                }

                OnBaseDelegate(msgObj);
            }
        }

        #endregion

        #region init

        private void init()
        {
            // initSetting runs first so an unsupported USB port is already marked NotSet before
            // the lists choose their defaults.
            initSetting();
            initUIComponent();
        }

        private void initSetting()
        {
            KVMSetting setting = GetSetting();
            KVMPCParam pcParam = setting.PCList[iPCIndex];

            MISC misc = new MISC();
            List<int> lInput = misc.getParseSupportInputList();
            List<USBUpstreamPort> lUSB = misc.parseSupportUSBUpstreamPortList();

            // A stored port the monitor no longer lists is reset to NotSet, which the list setup
            // later replaces with a default taken from the input mapping.
            if (!lUSB.Contains(pcParam.usbUpStreamPort))
            {
                pcParam.usbUpStreamPort = USBUpstreamPort.NotSet;
            }
        }

        private void initUIComponent()
        {
            KVMSetting setting = GetSetting();

            initName(setting);

            initImgPC(setting);

            initlvInputAndlvUSB(setting);
        }

        private void initName(KVMSetting setting)
        {
            var handler = DDMHandler.GetInstance();
            // Reads the input-select setting of the currently selected monitor, whose InputName
            // table maps input ids to names.
            MonitorInfo info = handler.monitorInfos[handler.iCurrMonitorIndex];

            InputSelectSetting inputSetting = ClassInputSelect.GetInstance().GetInputSelectSetting(info);

            String sNameDefault = "";
            // No entry for the slot's input gives an empty default name instead of failing.
            if (!inputSetting.InputName.TryGetValue(setting.PCList[iPCIndex].inputId, out sNameDefault))
            {
                sNameDefault = "";
            }

            sUserInputName = setting.PCList[iPCIndex].name;

            // Only when both the stored name and the input's name are empty does the slot get a
            // generated name, e.g. index 2 gives "PC3", which is then also taken as the user's
            // name.
            if (sUserInputName == "" && sNameDefault == "")
            {
                sUserInputName = sNameDefault = $"PC{iPCIndex + 1}";
            }

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                blockHandlers = true;
                // A stored name wins; otherwise the input's default is shown, while sUserInputName
                // stays empty until the user edits the box.
                tbName.Text = sUserInputName.Length > 0 ? sUserInputName : sNameDefault;
                blockHandlers = false;
            }));
        }

        private void initImgPC(KVMSetting setting)
        {
            int countPC = setting.PCList.Count;
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                blockHandlers = true;
                // The caption's "# 1" becomes this slot's number, e.g. index 1 gives "# 2". If the
                // text has no "# 1" it is left as is.
                tbKVMPageUSB2_1.Text = tbKVMPageUSB2_1.Text?.Replace("# 1", "# " + (iPCIndex + 1));
                // Only indexes 0 to 3 have an icon; any other index leaves imgPC unchanged.
                switch (iPCIndex)
                {
                    case 0:
                        imgPC.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Icon/KVMPageUSB1_1PC.png"));
                        break;
                    case 1:
                        imgPC.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Icon/KVMPageUSB1_2PC.png"));
                        break;
                    case 2:
                        imgPC.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Icon/KVMPageUSB1_3PC.png"));
                        break;
                    case 3:
                        imgPC.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Icon/KVMPageUSB1_4PC.png"));
                        break;
                }
                blockHandlers = false;
            }));

        }

        private void initlvInput(KVMSetting setting)
        {
            MISC misc = new MISC();
            List<int> lInput = misc.getParseSupportInputList();
            List<KVMPageInputGridItem> source = new List<KVMPageInputGridItem>();
            // Only inputs that getUsableInputList allows for this PC slot are offered.
            List<int> InputITEM = setting.getUsableInputList(iPCIndex, lInput);

            int currentInput = getCurrentInputID();

            foreach (int item in InputITEM)
            {
                KVMPageInputGridItem kp = new KVMPageInputGridItem();
                kp.inputId = item;
                // Inputs missing from the default name table still get a row, but with no name or
                // image.
                if (InputSelectStructure.GetInputSourceNameDefault(null).ContainsKey(item))
                {
                    kp.inputName = InputSelectStructure.GetInputSourceNameDefault(null)[item];
                    kp.imgPath = MISC.getInputBitmapUriByName(kp.inputName).OriginalString; //*以U2725 OSD menu為主要顯示
                }
                source.Add(kp);
            }

            int inputID = setting.PCList[iPCIndex].inputId;
            // A stored input not in the usable list falls back to the first usable one; this needs
            // that list to hold at least one entry.
            if (!InputITEM.Contains(inputID))
            {

                inputID = InputITEM[0];
            }

            setting.PCList[iPCIndex].inputId = inputID;

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                blockHandlers = true;
                lvInput.ItemsSource = source;
                lvInput.SelectedValuePath = "inputId";
                lvInput.SelectedValue = inputID;

                // An input that itself carries USB makes a separate USB choice meaningless, so the
                // USB list is disabled.
                if (misc.isInputEqualUSBport(inputID))
                {
                    lvUSB.IsEnabled = false;
                }
                blockHandlers = false;
            }));
        }

        private void initlvUSB(KVMSetting setting)
        {
            MISC misc = new MISC();
            List<USBUpstreamPort> lUSB = misc.parseSupportUSBUpstreamPortList();
            // Sorted so the USB rows appear in enum order whatever order the monitor reports them
            // in.
            lUSB.Sort();
            List<KVMPageInputGridItem> source = new List<KVMPageInputGridItem>();

            foreach (USBUpstreamPort item in lUSB)
            {
                int k = (int)item;
                KVMPageInputGridItem kp = new KVMPageInputGridItem();
                kp.inputId = k;
                if (InputSelectStructure.GetUSBUpstreamNameDefault(null).ContainsKey(k))
                {
                    kp.inputName = InputSelectStructure.GetUSBUpstreamNameDefault(null)[k];
                    kp.imgPath = MISC.getUSBBitmapUriByName(kp.inputName).OriginalString;
                }
                source.Add(kp);
            }

            USBUpstreamPort SelectedValue = setting.PCList[iPCIndex].usbUpStreamPort;
            //判斷usb upstream port是否為notset or 不支援的值,若是則根據input port 選擇預設值
            if (SelectedValue == USBUpstreamPort.NotSet || !lUSB.Contains(SelectedValue))
            {
                // Mapping table from input id to its paired USB upstream port. The lookup below
                // throws if the slot's input has no entry.
                var dud = (Dictionary<int, USBUpstreamPort>)DoDelegate(TargetJob.MISCGetKVMInputiMappingTable, 4);//usb upstream port對應kvm上游input port
                SelectedValue = dud[setting.PCList[iPCIndex].inputId];
            }

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                blockHandlers = true;

                // Reads the input list's current selection on the UI thread, so lvInput must
                // already have a selected value when this block runs.
                int currentInput = (int)lvInput.SelectedValue;

                bool isInputEqualUSBport = misc.isInputEqualUSBport(currentInput);

                //USB-C input不支援USB選項,disable選項UI。

                lvUSB.IsEnabled = !isInputEqualUSBport;
                // For a USB-carrying input only the ports tied to that input are listed, and the
                // list and its label are hidden below.
                lvUSB.ItemsSource = isInputEqualUSBport ? getUSBUpstreamPortListFilterByInputID(MISCEX.GetMonitorInfo(int.MinValue), source, currentInput) : source;
                lvUSB.SelectedValuePath = "inputId";
                lvUSB.SelectedValue = (int)SelectedValue;
                tbUSB.Visibility = lvUSB.Visibility = !lvUSB.IsEnabled ? Visibility.Hidden : Visibility.Visible;


                blockHandlers = false;
            }));
        }

        private void initlvInputAndlvUSB(KVMSetting setting)
        {
            MISC misc = new MISC();
            var dud = (Dictionary<int, USBUpstreamPort>)DoDelegate(TargetJob.MISCGetKVMInputiMappingTable, 4);//usb upstream port對應kvm上游input port
            // Inputs come sorted by group, then are cut down to those usable for this slot, the
            // same filter the other list setup uses.
            List<int> lInput = misc.getSupportInputListSortedByGroup();
            List<USBUpstreamPort> lUSB = misc.parseSupportUSBUpstreamPortList();
            lInput = setting.getUsableInputList(iPCIndex, lInput);

            int currentInput = setting.PCList[iPCIndex].inputId;
            USBUpstreamPort currentUSB = setting.PCList[iPCIndex].usbUpStreamPort;
            // Fallback order for the input: the stored input, then the monitor's current input
            // from getCurrentInputID, then the first usable input. For example, a stored input
            // another slot has taken but that the monitor is showing now resolves to the monitor's
            // input.
            if (!lInput.Contains(currentInput))
            {
                currentInput = getCurrentInputID();
            }
            if (!lInput.Contains(currentInput))
            {
                currentInput = lInput[0];
            }
            // NotSet 則依據 input port 選擇預設值, 不在支援清單則取第一個
            if (currentUSB == USBUpstreamPort.NotSet) currentUSB = dud[currentInput];
            if (!lUSB.Contains(currentUSB)) currentUSB = lUSB[0];

            setting.PCList[iPCIndex].inputId = currentInput;
            setting.PCList[iPCIndex].usbUpStreamPort = currentUSB;

            bool isInputEqualUSBport = misc.isInputEqualUSBport(currentInput);
            // A USB-carrying input forces its mapped port over whatever the user stored, so the
            // saved pair always matches.
            if (isInputEqualUSBport)
            {
                //USB: disabled
                currentUSB = dud[currentInput];
                setting.PCList[iPCIndex].usbUpStreamPort = currentUSB;
            }

            // The repaired input and USB pair is saved before the UI is built, so the wizard's
            // button state sees valid values straight away.
            DoDelegate(TargetJob.KVMSetUserKVMListSetting, 0, 0, setting);

            List<KVMPageInputGridItem> ItemsSourceInput = new List<KVMPageInputGridItem>();
            List<KVMPageInputGridItem> ItemsSourceUSB = new List<KVMPageInputGridItem>();
            foreach (int item in lInput)
            {
                KVMPageInputGridItem kp = new KVMPageInputGridItem();
                kp.inputId = item;
                if (InputSelectStructure.GetInputSourceNameDefault(null).ContainsKey(item))
                {
                    kp.inputName = InputSelectStructure.GetInputSourceNameDefault(null)[item];
                    kp.imgPath = MISC.getInputBitmapUriByName(kp.inputName).OriginalString; //*以U2725 OSD menu為主要顯示
                }
                ItemsSourceInput.Add(kp);
            }

            foreach (USBUpstreamPort item in lUSB)
            {
                int k = (int)item;
                KVMPageInputGridItem kp = new KVMPageInputGridItem();
                kp.inputId = k;
                if (InputSelectStructure.GetUSBUpstreamNameDefault(null).ContainsKey(k))
                {
                    kp.inputName = InputSelectStructure.GetUSBUpstreamNameDefault(null)[k];
                    kp.imgPath = MISC.getUSBBitmapUriByName(kp.inputName).OriginalString;
                }
                ItemsSourceUSB.Add(kp);
            }

            if (isInputEqualUSBport)
            {
                // Same narrowing as in initlvUSB, so the disabled list shows only the forced
                // port's group.
                ItemsSourceUSB = getUSBUpstreamPortListFilterByInputID(MISCEX.GetMonitorInfo(int.MinValue), ItemsSourceUSB, currentInput);
            }


            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                blockHandlers = true;

                //input
                lvInput.ItemsSource = ItemsSourceInput;
                lvInput.SelectedValuePath = "inputId";
                lvInput.SelectedValue = currentInput;

                //usb
                lvUSB.ItemsSource = ItemsSourceUSB;
                lvUSB.SelectedValuePath = "inputId";
                lvUSB.SelectedValue = (int)currentUSB;
                lvUSB.IsEnabled = !isInputEqualUSBport;

                Logger.LogLine(LogLevel.Info, string.Format("{0} {1}, isInputEqualUSBport={2}, lvUSB.SelectedValue={3}", GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, isInputEqualUSBport, (int)lvUSB.SelectedValue));

                blockHandlers = false;
            }));
        }


        /// <summary>
        /// Keeps each row whose port belongs to the given input and drops all others, including
        /// ports not named in the switch. For example, input TMDS_CON_USB_PD_2 keeps UP_1_USB_PD_2
        /// and UP_2_TMDS_CON_USB_PD_2 if both are in the list. For the one monitor name tested
        /// below, each pair also matches the plain USB_PD input of the same number.
        /// </summary>
        private List<KVMPageInputGridItem> getUSBUpstreamPortListFilterByInputID(MonitorInfo info, List<KVMPageInputGridItem> list, int inputID)
        {
            List<KVMPageInputGridItem> l = new List<KVMPageInputGridItem>();
            foreach (var item in list)
            {
                switch (item.inputId)
                {
                    case (int)USBUpstreamPort.UP_1_TMDS_CON_USB_PD_1:
                    case (int)USBUpstreamPort.UP_2_USB_PD_1:

                        if (info.name.Equals("U4021QW"))
                        {
                            if (inputID == (int)InputPort.TMDS_CON_USB_PD_1 || inputID == (int)InputPort.USB_PD_1) l.Add(item);
                        }
                        else
                        {
                            if (inputID == (int)InputPort.TMDS_CON_USB_PD_1) l.Add(item);
                        }

                        break;
                    case (int)USBUpstreamPort.UP_1_USB_PD_2:
                    case (int)USBUpstreamPort.UP_2_TMDS_CON_USB_PD_2:
                        if (info.name.Equals("U4021QW"))
                        {
                            if (inputID == (int)InputPort.TMDS_CON_USB_PD_2 || inputID == (int)InputPort.USB_PD_2) l.Add(item);
                        }
                        else
                        {
                            if (inputID == (int)InputPort.TMDS_CON_USB_PD_2) l.Add(item);
                        }

                        break;
                    case (int)USBUpstreamPort.UP_1_USB_PD_3:
                        if (inputID == (int)InputPort.USB_PD_3) l.Add(item);
                        break;
                    case (int)USBUpstreamPort.UP_1_USB_PD_4:
                        if (inputID == (int)InputPort.USB_PD_4) l.Add(item);
                        break;
                    case (int)USBUpstreamPort.UP_2_USB_C_IN_1:
                        if (inputID == (int)InputPort.USB_C_IN_1) l.Add(item);
                        break;
                    case (int)USBUpstreamPort.UP_2_USB_C_IN_2:
                        if (inputID == (int)InputPort.USB_C_IN_2) l.Add(item);
                        break;
                }
            }

            return l;
        }

        private int getCurrentInputID()
        {
            MessageObject msgObj = new MessageObject();
            msgObj.job = TargetJob.MISCGetKVMInputiMappingTable;
            msgObj.param1 = 1;
            msgObj.obj = this;

            // The reply is cast to an int array whose first element is taken as the input id. A
            // null or empty reply throws here.
            int[] osdSetting = (int[])OnBaseDelegate(msgObj);

            return osdSetting[0];
        }


        #endregion

        #region UIControlEvents

        private void rbInput_Checked(object sender, RoutedEventArgs e)
        {
            // Tag holds the input id for this radio button, set by the item template.
            if (blockHandlers) return;
            e.Handled = true;

            if (sender is RadioButton)
            {
                var rb = sender as RadioButton;
                int inputID = (int)rb.Tag;

                //usb upstream port對應kvm上游input port
                var dud = (Dictionary<int, USBUpstreamPort>)DoDelegate(TargetJob.MISCGetKVMInputiMappingTable, 4);

                KVMSetting setting = GetSetting();
                setting.PCList[iPCIndex].inputId = inputID;


                //name
                initName(setting);

                //usb依input自動切換
                initlvUSB(setting);

                //* 保存，實時用來判斷按鈕狀態
                DoDelegate(TargetJob.KVMSetUserKVMListSetting, 0, 0, setting);

            }
        }

        private void rbUSB_Checked(object sender, RoutedEventArgs e)
        {
            // Tag holds the USB port value, cast straight back to USBUpstreamPort.
            if (blockHandlers) return;
            e.Handled = true;

            // Any exception from reading the tag or saving is caught and ignored here.
            try
            {
                if (sender is RadioButton)
                {
                    var rb = sender as RadioButton;
                    int usbID = (int)rb.Tag;


                    KVMSetting setting = GetSetting();
                    setting.PCList[iPCIndex].usbUpStreamPort = (USBUpstreamPort)usbID;

                    //* 保存，實時用來判斷按鈕狀態
                    DoDelegate(TargetJob.KVMSetUserKVMListSetting, 0, 0, setting);

                    KVMSetting setting2 = GetSetting();
                }
            }
            catch
            {

            }

        }

        private void lvInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (blockHandlers) return;
            e.Handled = true;

            // Unlike the radio button path, this one overwrites the USB port with the input's
            // mapped port, then rebuilds the USB list; the setting is not saved here. An input
            // with no mapping entry throws.
            if (sender is ListView)
            {
                var lv = sender as ListView;
                KVMSetting setting = GetSetting();

                //usb upstream port對應kvm上游input port
                var dud = (Dictionary<int, USBUpstreamPort>)DoDelegate(TargetJob.MISCGetKVMInputiMappingTable, 4);

                setting.PCList[iPCIndex].inputId = (int)lv.SelectedValue;
                setting.PCList[iPCIndex].usbUpStreamPort = dud[(int)lv.SelectedValue];
                initlvUSB(setting);
            }
        }

        private void lvInput_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the preview press handled keeps right-clicks from reaching the list and its
            // items.
            e.Handled = true;
        }

        private void tbName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (blockHandlers) return;

            try
            {
                string tbText = tbName.Text;
                // FilterSpecialCharacter edits the text in place and reports a change. Writing the
                // filtered text back raises this handler again, and that nested call stores the
                // name before this one goes on.
                bool bRet = MISCLibrary.FilterSpecialCharacter(ref tbText);
                if (bRet) tbName.Text = tbText;
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Info, "[KVMPAGEUSB2] tbName_TextChanged error:" + ex.Message);
            }

            KVMSetting setting = GetSetting();

            sUserInputName = tbName.Text;
            // Only the in-memory setting is updated; the name is sent on to be saved in
            // onUnloaded.
            setting.PCList[iPCIndex].name = sUserInputName;// save for onUnload;

            if (sUserInputName.Length == 0)
            {
                // Records that the user cleared the name on purpose. This flag is only ever set
                // here, never reset.
                setting.PCList[iPCIndex].bIsUserSetInputName2Empty = true;
            }
        }

        private void lvUSB_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        #endregion
    }
}
