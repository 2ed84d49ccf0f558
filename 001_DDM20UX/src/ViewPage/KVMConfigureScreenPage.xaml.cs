/*
 * Lets the user pick a monitor layout from the modes the monitor reports, sorts those modes into
 * full-screen, inset (PIP) and side-by-side (PBP) lists, and sends each choice to the saved
 * settings and to the monitor. Loading runs init, which reads the mode list and the current
 * setting and then queues dispatcher work that removes unsupported tabs, builds the list views and
 * sets the button states. Mouse selection, Enter presses and PBP focus changes all go through
 * shared fields that track the current and last chosen item and list view. The blockHandlers flag
 * is raised while this code changes selections itself, so the events those changes cause are
 * ignored. Writes to the monitor run on new threads, off the UI thread.
 */
using DDM2._0_UX.ViewPage.KVM;
using DDM2._0_UX.UI.UIComponent.KVM;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;
using DDMExtension.Utility;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using System.Threading;
using DDM2._0_UX.DorreTia.Utility;

namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// KVMConfigureScreenPage.xaml 的互動邏輯
    /// </summary>
    public partial class KVMConfigureScreenPage : KVMPageBase
    {
        #region member variables
        /// <summary>
        /// While true, onLVSelectionChanged and gvPIPPBP_KeyDown return at once, so selections made
        /// by this code are not saved or sent back to the monitor.
        /// </summary>
        private bool blockHandlers = false;
        /// <summary>
        /// Modes the monitor supports, filled by initPIPPBPInputs and handed out through
        /// onChildDelegate code 3. It stays empty if no monitor info is found, and then no list
        /// section becomes visible.
        /// </summary>
        List<PIPPBPStructure> PIPPBPInputs = new List<PIPPBPStructure>();
        MISC misc= new MISC();
        /// <summary>
        /// The item last committed, meaning saved and applied. Enter handling compares it with
        /// CurrentSelectedItem to tell whether the user moved to another item before pressing
        /// Enter.
        /// </summary>
        private PIPPBPStructure LastSelectedItem = null;
        /// <summary>
        /// The item the user is on. It is updated even when arrow or Tab navigation skips
        /// committing, so Enter can commit it later.
        /// </summary>
        private PIPPBPStructure CurrentSelectedItem = null;
        private System.Windows.Controls.ListView CurrentListView = null;
        /// <summary>
        /// The list view that was current before the latest change. UpdatePBPListTabSelectedItem
        /// uses its Tag to find the PBP page whose selection must be cleared.
        /// </summary>
        private System.Windows.Controls.ListView LastListView = null;
        /// <summary>
        /// Set when the keyboard moves the selection in the PIP list without committing, so that
        /// Enter commits CurrentSelectedItem instead of falling back to the first item. It is
        /// cleared after Enter commits from the PIP list.
        /// </summary>
        private bool IsPIPSelectedChange = false;
        #endregion

        #region member functions, events handler
        // constructor
        public KVMConfigureScreenPage(onDelegateHandler dh)
        {
            this.OnDelegate += new onDelegateHandler(dh);   // += 意義： 這種寫法是說 “我” 把 "我的函式" 加入 OnDelegate 委派變數中，其中 "我的函式" 被加入到舊的一群委派事件的後面，不會產生 Overwrite 的現象。 
            // 初始化畫面
            this.InitializeComponent();
        }

        /// <summary>
        /// Clears blockHandlers in case an earlier load left it set, then builds the page. The form
        /// is hidden at SystemIdle priority, which is below Normal, so it runs only after the
        /// Normal-priority building work that init queues.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            blockHandlers = false;
            this.init();

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle,
                new Action(() =>
                {
                    FormHandler.GetInstance().FullUIForm.Hide();
                }));
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Answers requests from the child list views and from CreateAndAddKVMPagePBPListView. For
        /// GetCurrentSetting, param1 3 returns the supported-mode list and 0 returns the current
        /// KVMSetting. Any other job or code returns int.MinValue (a boxed int), so callers that
        /// cast the result must use only these codes.
        /// </summary>
        private object onChildDelegate(MessageObject mo)
        {

            object returnValue = int.MinValue;

            switch (mo.job)
            {
                case TargetJob.GetCurrentSetting:  //從子物件索取相關參數和狀態
                    {
                        switch (mo.param1)
                        {
                            case 3:
                                returnValue = PIPPBPInputs;
                                break;
                            case 0:
                                returnValue = GetSetting();
                                break;
                        }
                    }
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// OK and Next both just close the host window. Toggle acts only when the monitor's current
        /// mode is one of the two inset modes.
        /// </summary>
        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.Button)
            {
                Button btn = sender as Button;

                switch (btn.Name)
                {
                    case "btnClose":
                    case "btnOK":
                    case "btnNext":
                        Close();
                        break;
                    case "btnToggle":
                        // The mode is read again at click time instead of relying on the button's
                        // enabled state, which was set earlier.
                        int mode = GetPxPMode();
                        if (mode == MISCEX.NV_MULTITASKING_PIP || mode == MISCEX.NV_MULTITASKING_DOUBLE_PIP)
                        {
                            //toggle pip position

                            Thread th = new Thread(() => 
                            {
                                // SetPIPPBPMode is passed the value 2 here instead of a layout
                                // mode. The call runs on a new thread so the monitor write does
                                // not hold up the UI thread.
                                MISCEX.SetPIPPBPMode(MISCEX.GetMonitorInfo(int.MinValue), 2);
                            });
                            th.Start();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The page must be hosted in a window, because the result of Window.GetWindow is used
        /// without a check.
        /// </summary>
        private void Close()
        {
            Window w = Window.GetWindow(this);

            w.Close();
        }
        #endregion

        #region member functions (loading action)
        private void init()
        {
            this.initUIComponent();
        }

        /// <summary>
        /// The setting is read once and passed to each step. initPIPPBPInputs must run first,
        /// because initSpPxP reads PIPPBPInputs synchronously to set its flags before it queues any
        /// UI work.
        /// </summary>
        private void initUIComponent()
        {
            KVMSetting setting = GetSetting();

            this.initPIPPBPInputs();
            this.initSpPxP(setting);
            this.initBtnNext(setting);
            this.initBtnToggle(setting);
        }

        private void initPIPPBPInputs()
        {
            MonitorInfo mi = MISCEX.GetMonitorInfo(int.MinValue);
            // When no monitor is found, PIPPBPInputs keeps its earlier value, which is the empty
            // list on first load.
            if (mi == null)
                return;

            PIPPBPInputs =
                MonitorCapabilities.GetMonitorSupportPXPModes(mi);
        }

        /// <summary>
        /// Classifies the supported modes by window count: 1 means full screen; 2 with an inset
        /// mode means PIP; any other 2, and 3 or 4, means side-by-side. Counts outside 1–4 are
        /// ignored. For example, counts {1, 2 as PIP, 3} make all three panels visible.
        /// </summary>
        private void initSpPxP(KVMSetting setting)
        {
            PIPPBPStructure selectedItem;
            bool bIsFull = false;
            bool bIsPIP = false;
            bool bIs2Windows = false;
            bool bIs3Windows = false;
            bool bIs4Windows = false;

            foreach (PIPPBPStructure pxp in PIPPBPInputs)
            {
                switch (pxp.windowCount)
                {
                    case 1:
                        bIsFull = true;
                        break;
                    case 2:
                        if (pxp.mode == MISCEX.NV_MULTITASKING_PIP || pxp.mode == MISCEX.NV_MULTITASKING_DOUBLE_PIP)
                            bIsPIP = true;
                        else
                            bIs2Windows = true;
                        break;
                    case 3:
                        bIs3Windows = true;
                        break;
                    case 4:
                        bIs4Windows = true;
                        break;
                }
            }

            // If the saved mode has no entry in the PIPPBPMode map, selectedItem is null and the
            // lists start with nothing selected.
            InputSelectStructure.PIPPBPMode.TryGetValue(setting.PxPMode, out selectedItem);
            // Both support checks run before the dispatcher work is queued, and the lambda uses
            // the captured results.
            bool isMonitorSupportPIP = misc.isMonitorSupportPIP();
            bool isMonitorSupportPBP = misc.isMonitorSupportPBP();

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() =>
                {
                    blockHandlers = true;

                    // When one tab is removed, the remaining tab gets the StyleOnlyOne resource.
                    // FindResource throws if that key cannot be found.
                    if (!isMonitorSupportPIP)
                    {
                        tabControl.Items.Remove(tabPIP);
                        if (tabControl.Items.Contains(tabPBP))
                            tabPBP.Style = (Style)this.FindResource("StyleOnlyOne");
                    }

                    if (!isMonitorSupportPBP)
                    {
                        tabControl.Items.Remove(tabPBP);
                        if (tabControl.Items.Contains(tabPIP))
                            tabPIP.Style = (Style)this.FindResource("StyleOnlyOne");
                    }

                    spFull.Visibility = bIsFull ? Visibility.Visible : Visibility.Collapsed;
                    spPIP.Visibility = bIsPIP ? Visibility.Visible : Visibility.Collapsed;
                    spPBP.Visibility = (bIs2Windows | bIs3Windows | bIs4Windows) ? Visibility.Visible : Visibility.Collapsed;

                    // The full and PIP panels each get one list view, while the PBP panel gets
                    // paged list views.
                    if (spPIP.Visibility == Visibility.Visible)
                        this.CreateAndAddKVMPagePxPListView(spPIP, PxPModeCategory.PIP, selectedItem);
                    if (spFull.Visibility == Visibility.Visible)
                        this.CreateAndAddKVMPagePxPListView(spFull, PxPModeCategory.FULL, selectedItem);
                    if (spPBP.Visibility == Visibility.Visible)
                        this.CreateAndAddKVMPagePBPListView(spPBP, PxPModeCategory.PBP, selectedItem);

                    // Every builder call and this focus pass queue Normal-priority work, so the
                    // lists are added before the focus pass runs. Both run after this block, when
                    // blockHandlers has already been reset below.
                    this.SetKVMPagePxPListViewFocus(null);

                    blockHandlers = false;
                }));
        }

        /// <summary>
        /// OK is shown for the two inset modes and Next for all others; both buttons close the
        /// window.
        /// </summary>
        private void initBtnNext(KVMSetting setting)
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() =>
                {
                    blockHandlers = true;

                    this.btnNext.Visibility = System.Windows.Visibility.Collapsed;
                    this.btnOK.Visibility = System.Windows.Visibility.Collapsed;
                    if (setting.PxPMode == MISCEX.NV_MULTITASKING_PIP || setting.PxPMode == MISCEX.NV_MULTITASKING_DOUBLE_PIP)
                    {
                        this.btnOK.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        this.btnNext.Visibility = System.Windows.Visibility.Visible;
                    }

                    blockHandlers = false;
                }));
        }

        private void initBtnToggle(KVMSetting settin)
        {
            // The button's enabled state follows the monitor's live mode, while its visibility
            // follows whether the monitor supports changing the inset position.
            int mode = GetPxPMode();
            bool isMonitorSupportPIPPosision = new MISC().isMonitorSupportPIPPosision();

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() =>
                {
                    blockHandlers = true;

                    this.btnToggle.IsEnabled =
                        (mode == MISCEX.NV_MULTITASKING_PIP || mode == MISCEX.NV_MULTITASKING_DOUBLE_PIP);
                    this.spTogglePosition.Visibility = isMonitorSupportPIPPosision? Visibility.Visible : Visibility.Collapsed;

                    blockHandlers = false;
                }));
        }

        /// <summary>
        /// Replaces the panel's existing list view with a new one of the given category. The list's
        /// Name is set to the category string, and later handlers compare it with
        /// PxPModeCategory.PIP.ToString().
        /// </summary>
        private async void CreateAndAddKVMPagePxPListView(StackPanel parent, PxPModeCategory mc, PIPPBPStructure selectedItem)
        {
            await Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() =>
                {
                    blockHandlers = true;
                    // delete the previous one
                    foreach (UIElement uie in parent.Children)
                    {
                        if (uie is KVMPagePxPListView)
                        {
                            KVMPagePxPListView tmp = (KVMPagePxPListView)uie;
                            // The break after Remove is required, because the foreach would throw
                            // when it moved on over the Children collection that was just changed.
                            parent.Children.Remove(tmp);
                            break;
                        }
                    }

                    KVMPagePxPListView lv = new KVMPagePxPListView();

                    // The list is given no ItemsSource here, unlike the PBP pages.
                    lv.Height = 90;
                    lv.HorizontalAlignment = HorizontalAlignment.Stretch;
                    lv.PxPmc = mc;
                    lv.SelectedItem = selectedItem;

                    lv.onDelegate += new KVMPagePxPListView.onDelegateHandler(this.onChildDelegate);
                    lv.onLVSelectionChanged += new KVMPagePxPListView.onSelectionChangedHandler(onLVSelectionChanged);
                    lv.KeyDown += new KeyEventHandler(gvPIPPBP_KeyDown);
                    lv.Name = mc.ToString();
                    parent.Children.Add(lv);

                    blockHandlers = false;
                }));
        }

        /// <summary>
        /// Gets the full mode list through onChildDelegate code 3, keeps the modes of the given
        /// category, splits them into pages of five and adds one list view per page. Only the PBP
        /// branch builds anything, so FULL or PIP produce nothing here. Unlike the single-list
        /// builder, this one does not raise blockHandlers.
        /// </summary>
        private async void CreateAndAddKVMPagePBPListView(StackPanel parent, PxPModeCategory mc, PIPPBPStructure selectedItem)
        {
            await Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() =>
                {
                    // delete the previous one
                    foreach (UIElement uie in parent.Children)
                    {
                        if (uie is KVMPagePxPListView)
                        {
                            KVMPagePxPListView tmp = (KVMPagePxPListView)uie;
                            parent.Children.Remove(tmp);
                            break;
                        }
                    }

                    MessageObject mObj = new MessageObject();
                    mObj.job = TargetJob.GetCurrentSetting;
                    mObj.param1 = 3;
                    mObj.obj = this;
                    List<PIPPBPStructure> structList = (List<PIPPBPStructure>)this.onChildDelegate(mObj);
                    List<PIPPBPStructure> structList1 = new List<PIPPBPStructure>();
                    foreach (PIPPBPStructure psdps in structList)
                    {
                        switch (mc)
                        {
                            case PxPModeCategory.FULL:
                                if (psdps.windowCount == 1)
                                    structList1.Add(psdps);
                                break;
                            case PxPModeCategory.PIP:
                                if (psdps.mode == MISCEX.NV_MULTITASKING_PIP || psdps.mode == MISCEX.NV_MULTITASKING_DOUBLE_PIP)
                                    structList1.Add(psdps);
                                break;
                            case PxPModeCategory.PBP:
                                // This filter works only if the side-by-side mode values compare
                                // greater than NV_MULTITASKING_DOUBLE_PIP.
                                if (psdps.windowCount >= 2 && psdps.mode > MISCEX.NV_MULTITASKING_DOUBLE_PIP)
                                    structList1.Add(psdps);
                                break;
                        }
                    }

                    // For example, 12 side-by-side modes give pages of 5, 5 and 2, which means
                    // three list views tagged 0, 1 and 2.
                    List<List<PIPPBPStructure>> datas = SplitList(structList1, 5);

                    switch (mc)
                    {
                        case PxPModeCategory.PBP:
                            for (int i = 0; i < datas.Count; i++)
                            {
                                KVMPagePxPListView lv = new KVMPagePxPListView();

                                var data = datas[i];
                                lv.Height = 90;
                                lv.HorizontalAlignment = HorizontalAlignment.Stretch;
                                // Auto-loading is turned off so that each list shows only its own
                                // page instead of the whole list.
                                lv.bIsAutoLoadItemsSource = false;
                                lv.PxPmc = mc;
                                lv.ItemsSource = data;
                                // Every page receives the same selected item; pages that do not
                                // contain it show nothing selected.
                                lv.SelectedItem = selectedItem;

                                lv.onDelegate += new KVMPagePxPListView.onDelegateHandler(this.onChildDelegate);
                                lv.onLVSelectionChanged += new KVMPagePxPListView.onSelectionChangedHandler(onLVSelectionChanged);
                                lv.KeyDown += new KeyEventHandler(gvPIPPBP_KeyDown);
                                lv.Name = mc.ToString();
                                // Focus events tell UpdatePBPListTabSelectedItem which page the
                                // user moved to.
                                lv.GotFocus += LvPBP_GotFocus;
                                // The page index is kept in Tag and compared across pages to find
                                // the last-used page.
                                lv.Tag = i;
                                parent.Children.Add(lv);
                            }
                            break;
                    }
                }));
        }

        private void LvPBP_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only a focused ListViewItem whose Content is a PIPPBPStructure is handled; focus on
            // anything else is ignored.
            PIPPBPStructure s = (e.OriginalSource as System.Windows.Controls.ListViewItem)?.Content as PIPPBPStructure;
            if (s == null)
                return;
            UpdatePBPListTabSelectedItem(sender, s);
        }
        #endregion

        #region member functions (Event Handler)

        /// <summary>
        /// Has two paths. While Tab or an arrow key is held, it only records the item and list (and
        /// marks PIP browsing), so browsing with the keyboard does not push each mode to the
        /// monitor; Enter commits later. Any other change, such as a mouse click, is committed at
        /// once: lists are synced, the setting is saved, the toggle state is updated and the mode
        /// is applied.
        /// </summary>
        void onLVSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //Block the mouse scroll event
            if (blockHandlers == true)
                return;

            // Marking the event handled keeps the routed SelectionChanged from reaching outer
            // handlers such as tabControl_SelectionChanged.
            e.Handled = true;

            // if tab or up/down/left/right is pressed, don't do selection change.
            if ((Keyboard.PrimaryDevice.IsKeyDown(Key.Tab)
                || Keyboard.PrimaryDevice.IsKeyDown(Key.Left)
                || Keyboard.PrimaryDevice.IsKeyDown(Key.Up)
                || Keyboard.PrimaryDevice.IsKeyDown(Key.Down))
                || Keyboard.PrimaryDevice.IsKeyDown(Key.Right)
                )
            {
                if (sender is KVMPagePxPListView)
                {
                    KVMPagePxPListView lv = (KVMPagePxPListView)sender;
                    PIPPBPStructure selectedItem = (PIPPBPStructure)lv.SelectedItem;
                    if (lv.Name == PxPModeCategory.PIP.ToString())
                    {
                        IsPIPSelectedChange = true;
                    }

                    // 翻轉，刷新畫面，重建 pxp 時會需要上一筆選擇的 item
                    CurrentSelectedItem = selectedItem;
                    CurrentListView = lv;
                }
                blockHandlers = false;

                return;
            }


            // "One of 'bRaiseFocusEvent' or 'bRaiseIsSelectedChangedEvent' must be true." 無法複製SelectionChanged事件來調用
            blockHandlers = true;
            
            if (sender is KVMPagePxPListView)
            {
                KVMPagePxPListView lv = (KVMPagePxPListView)sender;
                PIPPBPStructure s = (PIPPBPStructure)lv.SelectedItem;

                this.SetKVMPagePxPListViewFocus(s);

                if (s != null)
                {
                    LastListView = CurrentListView;
                    CurrentListView = lv;
                    CurrentSelectedItem = s;
                    LastSelectedItem = s;

                    // 1. 寫回設定檔
                    KVMSetting setting = GetSetting();
                    setting.PxPMode = s.mode;
                    // The updated setting is handed to the parent's delegate with the SavePxPMode
                    // job.
                    this.DoDelegate(TargetJob.SavePxPMode, 0, 0, setting);

                    // 2. 根據pxp的模式啟用/禁用 toggleBtn
                    btnToggle.IsEnabled = (s.mode == MISCEX.NV_MULTITASKING_PIP || s.mode == MISCEX.NV_MULTITASKING_DOUBLE_PIP);

                    // setPxP@Monitor
                    Thread th = new Thread(() =>
                    {
                        // The mode is sent only when monitor info is found. The lambda captures s,
                        // so the thread applies the item chosen here even if the fields change
                        // later.
                        MonitorInfo mi = MISCEX.GetMonitorInfo();
                        if (mi != null)
                        {
                            MISCEX.SetPIPPBPMode(MISCEX.GetMonitorInfo(), s.mode);
                        }
                    });
                    th.Start();
                }
            }

            blockHandlers = false;
        }

        /// <summary>
        /// Only Enter does anything here; other keys just clear the flag. The branches decide which
        /// item to commit. For example, after the user arrows in the PIP list from A to B,
        /// CurrentSelectedItem is B and LastSelectedItem is A, so Enter commits B.
        /// </summary>
        void gvPIPPBP_KeyDown(object sender, KeyEventArgs e)
        {
            if (true == this.blockHandlers)
                return;

            // Enter的時候
            if (e.Key == Key.Enter)
            {
                e.Handled = true;

                // 如果從先前畫面中而來，而不是點選連動播放面板來的，SelectedItem就會是空的
                if (sender is KVMPagePxPListView)
                {
                    KVMPagePxPListView lv = (KVMPagePxPListView)sender;
                    PIPPBPStructure s = (PIPPBPStructure)lv.SelectedItem;
                    // The user has chosen nothing yet and this list has no selection, so the first
                    // item of this list is used.
                    if (s == null && (CurrentSelectedItem == null))
                    {
                        s = (PIPPBPStructure)lv.Items[0];
                        CurrentSelectedItem = s;
                        CurrentListView = lv;
                    }

                    // The user moved to another list that has no selection, so the first item of
                    // that list is used instead of the item from the previous list.
                    if (s == null && (CurrentSelectedItem != null) && (CurrentListView.Name != lv.Name))
                    {
                        s = (PIPPBPStructure)lv.Items[0];
                        CurrentSelectedItem = s;
                        CurrentListView = lv;
                    }

                    // pip mode, listview item不止一個，所以還有換軌道可以玩。
                    if (s != null && (CurrentSelectedItem == null))
                    {
                        CurrentSelectedItem = s;
                        CurrentListView = lv;
                    }
                    
                    if (s != null)
                    {
                        // The user moved to an item that differs from the last one committed, so
                        // that item is committed.
                        if (CurrentSelectedItem != LastSelectedItem)
                        {

                            s = CurrentSelectedItem;
                            CurrentListView = lv;
                        }
                        else
                        {
                            // Enter on the item already committed falls back to this list's first
                            // item, unless PIP browsing is pending, in which case the browsed item
                            // is kept.
                            if (!IsPIPSelectedChange)
                            {
                                s = (PIPPBPStructure)lv.Items[0];
                                CurrentSelectedItem = s;
                                CurrentListView = lv;
                                // 沒換軌道，所以選第一個。
                            }
                            else
                            {
                                // 剛在PIP模式調整，回到先前設定，按Enter。
                                s = CurrentSelectedItem;
                                CurrentListView = lv;
                            }
                        }
                    }
                    else
                    {
                        // s is always null on this branch, so the tracked item is used.
                        if (s == null || s != CurrentSelectedItem)
                        {
                            s = CurrentSelectedItem;
                            CurrentListView = lv;
                        }
                    }

                    this.SetKVMPagePxPListViewFocus(s);

                    if (s != null)
                    {
                        CurrentListView = lv;
                        CurrentSelectedItem = s;
                        LastSelectedItem = s;

                        if (lv.Name == PxPModeCategory.PIP.ToString())
                        {
                            IsPIPSelectedChange = false;
                        }
                        
                        // 1. 寫回設定檔
                        KVMSetting setting = GetSetting();
                        setting.PxPMode = s.mode;
                        this.DoDelegate(TargetJob.SavePxPMode, 0, 0, setting);

                        // 2. 根據pxp的模式啟用/禁用 toggleBtn
                        this.btnToggle.IsEnabled = (s.mode == MISCEX.NV_MULTITASKING_PIP || s.mode == MISCEX.NV_MULTITASKING_DOUBLE_PIP);

                        // 3. 根據 最後一次的設定，同使目前的顯示器狀態一致
                        int currentPxP = this.GetPxPMode();
                        // The mode is sent only when the monitor's live mode differs, so pressing
                        // Enter on the active mode does not send it again. The mouse path sends it
                        // every time.
                        if (currentPxP != s.mode)
                        {
                            Thread th = new Thread(() =>
                            {
                                MISCEX.SetPIPPBPMode(MISCEX.GetMonitorInfo(), s.mode);
                            });
                            th.Start();
                        }
                    }
                }
                blockHandlers = false;
            }
            else
            {
                blockHandlers = false;
            }            
        }

        /// <summary>
        /// 依照不同的PxP mode, 設定listview的選取項目.
        /// </summary>
        /// <param name="sp"></param>
        /// <param name="PxPmc"></param>
        private void SetKVMPagePxPListViewFocus(StackPanel sp, PxPModeCategory PxPmc, PIPPBPStructure s)
        {
            // Queued on the dispatcher, so it runs after any list creation already queued. Each
            // list view in sp selects s if its category matches and clears its selection
            // otherwise. The selection handler is detached while SelectedItem is set, so these
            // changes never reach the commit path.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                blockHandlers = true;

                foreach (UIElement uie in sp.Children)
                {
                    if (uie is KVMPagePxPListView)
                    {
                        KVMPagePxPListView lvTmp = (KVMPagePxPListView)uie;
                        lvTmp.onLVSelectionChanged -= onLVSelectionChanged;
                        if (lvTmp.PxPmc != PxPmc)
                        {
                            lvTmp.SelectedItem = null;
                        }
                        else
                        {
                            lvTmp.SelectedItem = s;
                        }
                        lvTmp.onLVSelectionChanged += onLVSelectionChanged;
                    }
                }

                blockHandlers = false;
            }));
        }

        #endregion

        #region ListView Scrviewer Function
        private void ScrollViewer_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// 將 PIPPBPStructure 清單分成每組 nSize 個的子清單
        /// </summary>
        /// <param name="locations"></param>
        /// <param name="nSize"></param>
        /// <returns></returns>
        private List<List<PIPPBPStructure>> SplitList(List<PIPPBPStructure> locations, int nSize = int.MaxValue)
        {
            // GetRange copies each slice, and the last slice holds the remainder; for example, 7
            // items with size 5 give [0..4] and [5..6]. An empty input gives an empty result, and
            // nSize must be positive.
            var list = new List<List<PIPPBPStructure>>();

            for (int i = 0; i < locations.Count; i += nSize)
            {
                list.Add(locations.GetRange(i, Math.Min(nSize, locations.Count - i)));
            }

            return list;
        }
        #endregion

        // 從 focus 的列表中尋找相對應的modeIndex的位置，然後改變畫面，
        private void SetKVMPagePxPListViewFocus(PIPPBPStructure selectedItem = null)
        {
            // Picks the item from the argument, then from LastSelectedItem, then from the map
            // entry for the monitor's current mode. It maps the item's mode to a category and
            // applies it to all three panels. If no item can be found, reading its mode throws,
            // and the exception is caught and logged below.
            try
            {
                PxPModeCategory pxpmc = PxPModeCategory.FULL;
                PIPPBPStructure s;
                if (selectedItem == null)
                {
                    if (LastSelectedItem != null)
                    {
                        selectedItem = LastSelectedItem;
                    }
                    else
                    {
                        InputSelectStructure.PIPPBPMode.TryGetValue(GetPxPMode(), out s);
                        //currentPIPPBP調整
                        selectedItem = s;
                    }
                }
                // For example, NV_MULTITASKING_DOUBLE_PIP maps to PIP, so the PIP list selects the
                // item while the full and PBP lists are cleared.
                switch (selectedItem.mode)
                {
                    case MISCEX.NV_MULTITASKING_SINGLE:
                        pxpmc = PxPModeCategory.FULL;
                        break;
                    case MISCEX.NV_MULTITASKING_PIP:
                    case MISCEX.NV_MULTITASKING_DOUBLE_PIP:
                        pxpmc = PxPModeCategory.PIP;
                        break;
                    default:
                        pxpmc = PxPModeCategory.PBP;
                        break;
                }
                // full mode[listview -one + label] , and pip mode [+listview]
                SetKVMPagePxPListViewFocus(spFull, pxpmc, selectedItem);
                SetKVMPagePxPListViewFocus(spPIP, pxpmc, selectedItem);
                SetKVMPagePxPListViewFocus(spPBP, pxpmc, selectedItem);
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.ERROR, String.Format("{0} {1} exception, e = {2}", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores the selected tab index on FormHandler's curSubPage, then syncs the list
            // selections to the resolved item.
            FormHandler.GetInstance().curSubPage = tabControl.SelectedIndex;
            this.SetKVMPagePxPListViewFocus(null);
        }

        /// <summary>
        /// When focus lands on an item other than the last committed one, the queued block clears
        /// the selection on the PBP page that last held it. The tracking fields below are updated
        /// right away and every time, before that queued block runs.
        /// </summary>
        private void UpdatePBPListTabSelectedItem(object sender, PIPPBPStructure s)
        {
            if (sender is KVMPagePxPListView)
            {
                KVMPagePxPListView vlSender = (KVMPagePxPListView)sender;

                if (s != LastSelectedItem)
                {
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                        new Action(() =>
                        {
                            blockHandlers = true;

                            // A value of -1 means no earlier page was found, and then no page is
                            // cleared.
                            int iLastSelectedTabIndex = -1;

                            // find the last selected tab index
                            if (LastListView != null)
                            {
                                foreach (UIElement uie in spPBP.Children)
                                {
                                    if (uie is KVMPagePxPListView)
                                    {
                                        KVMPagePxPListView lvTmp = (KVMPagePxPListView)uie;
                                        // Tags are compared as object references, while the index
                                        // itself is read with Convert.ToInt32.
                                        if (lvTmp.Tag == LastListView.Tag)
                                        {
                                            iLastSelectedTabIndex = Convert.ToInt32(lvTmp.Tag);
                                            break;
                                        }
                                    }
                                }
                            }

                            List<PIPPBPStructure> lvSender_Items = (List<PIPPBPStructure>)vlSender.ItemsSource.Cast<PIPPBPStructure>();

                            foreach (UIElement uie in spPBP.Children)
                            {
                                if (uie is KVMPagePxPListView)
                                {
                                    KVMPagePxPListView lvTmp = (KVMPagePxPListView)uie;

                                    // Each list's selection handler is detached while it is
                                    // changed, so clearing or setting a selection does not commit
                                    // a mode.
                                    lvTmp.onLVSelectionChanged -= onLVSelectionChanged;

                                    // clear last PBP listview selection
                                    if (iLastSelectedTabIndex != -1)
                                    {
                                        if (Convert.ToInt32(lvTmp.Tag) == iLastSelectedTabIndex)
                                            lvTmp.SelectedItem = null;
                                    }

                                    // Only the sender's own page is considered, and only when it
                                    // is not the page just cleared.
                                    if (vlSender.Tag == lvTmp.Tag && iLastSelectedTabIndex != Convert.ToInt32(lvTmp.Tag))
                                    {
                                        if (lvSender_Items.Find(x => x == s) != null)
                                            lvTmp.SelectedItem = s;
                                    }

                                    lvTmp.onLVSelectionChanged += onLVSelectionChanged;
                                }
                            }

                            blockHandlers = false;
                        }));
                }
                // These updates run right away, before the queued block, so that block reads
                // LastListView before it is overwritten here.
                LastListView = CurrentListView;
                CurrentListView = vlSender;
                CurrentSelectedItem = s;
            }
        }
    }
}
