/*
 * Shows the picture-in-picture and picture-by-picture layouts that the connected monitor supports
 * as a KVM wizard page, and lets the user pick one. On load, init reads the KVM setting, asks the
 * monitor for its supported modes, picks a diagram by PC count and fills list views in three
 * sections: Full (one window), PIP (modes 33 and 34) and PBP (two or more windows, mode above 34).
 * A mouse selection or Enter writes the chosen mode into the setting and sends it out as
 * UpdateKVM. The blockHandlers flag is set around every programmatic UI change posted to the
 * dispatcher, so the selection handler ignores those changes.
 */
using DDMExtension.Utility;

using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;

using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace DDM2._0_UX.ViewPage.KVM
{
    /// <summary>
    /// KVM Page USB4 Interaction logic.
    /// </summary>
    public partial class KVMPageUSB4: KVMPageBase
    {
        // Block Handlers.
        private bool blockHandlers = false;
        
        // PIPPBPInputs
        private List<PIPPBPStructure> PIPPBPInputs = new List<PIPPBPStructure>();
        
        // Selection Handling..
        private PIPPBPStructure LastSelectedItem, CurrentSelectedItem = null;
        
        // ListView Handling..
        private ListView CurrentListView = null;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="KVMPageUSB4"/> class.
        /// </summary>
        /// <param name="dh"></param>
        public KVMPageUSB4(onDelegateHandler dh)
        {
            // The caller's handler is added to the OnDelegate event inherited from KVMPageBase
            // before the XAML is built.
            OnDelegate += dh;
            InitializeComponent();
        }
        
        /// <summary>
        /// On GUI Loading.
        /// </summary>
        /// <param name="sender">The object.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void onLoaded(object sender, RoutedEventArgs e)
        {
            // Cleared before rebuilding, so a flag still set by an earlier pass cannot make the
            // handlers ignore the user's first clicks.
            blockHandlers = false;
            this.init();
        }
        
        /// <summary>
        /// On child delegate.
        /// </summary>
        /// <param name="mo">The MessageObject</param>
        private object onChildDelegate(MessageObject mo)
        {
            // int.MinValue is the sentinel for any job or param1 value not handled here, so
            // callers must know which param1 they asked for before casting the result.
            object ret = int.MinValue;
            switch (mo.job)
            {
                case TargetJob.Setting:
                    switch (mo.param1)
                    {
                        case 3:
                            {
                                // Returns the PIPPBPInputs field itself, so a caller sees the same
                                // list object that initPIPPBPInputs last stored.
                                ret = PIPPBPInputs;
                                break;
                            }
                        case 0:
                            {
                                // param1 0 returns the KVMSetting from GetSetting.
                                ret = GetSetting();
                                break;
                            }
                    }
                    break;
                default:
                    // Jobs other than Setting return the sentinel at once.
                    return ret;
            }
            return ret;
        }
        
        /// <summary>
        /// On button user control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                Button button = sender as Button;
                MessageObject mo = new MessageObject();
                mo.job = TargetJob.ViewChange;
                // param1 4 identifies this page in the ViewChange message, and param2 carries the
                // direction: 1 for Back, 0 for Next. A button with any other name leaves param2
                // unset.
                mo.param1 = 4;
                mo.obj = this;
                switch (button.Name)
                {
                    case "btnBack":
                        mo.param2 = 1;
                        break;
                    case "btnNext":
                        mo.param2 = 0;
                        break;
                }
                
                OnBaseDelegate(mo);
            }
        }
        
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void init()
        {
            this.initUIComponent();
        }
        
        /// <summary>
        /// Initializes the UI component.
        /// </summary>
        private void  initUIComponent()
        {
            // Get Settings
            KVMSetting setting = GetSetting();
            // Must run before initSpPxP, which scans PIPPBPInputs and whose list views read it
            // back through onChildDelegate. If no monitor info is returned, the list from the
            // previous pass is kept.
            initPIPPBPInputs();
            initImgPC(setting);
            initSpPxP(setting);
        }

        /// <summary>
        /// Initializes the image PC.
        /// </summary>
        /// <param name="setting">The setting.</param>
        private void initImgPC(KVMSetting setting)
        {
            // The PC count is read on the calling thread. Only counts of 2, 3 and 4 change the
            // picture; any other count leaves the current image.
            int PCCount = setting.PCList.Count;
            // BeginInvoke posts the work to the UI thread and returns at once, so the image
            // changes after init has returned.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    blockHandlers = true;
                    switch (PCCount)
                    {
                        case 2:
                              imgPC.Source = new BitmapImage(new Uri("pack://application:,,,/Icon/KVMPageUSB1_2PC.png"));
                              break;
                      
                        case 3:
                            imgPC.Source = new BitmapImage(new Uri("pack://application:,,,/Icon/KVMPageUSB1_3PC.png"));
                            break;
                        
                        case 4:
                            imgPC.Source = new BitmapImage(new Uri("pack://application:,,,/Icon/KVMPageUSB1_4PC.png"));
                            break;
                    }
                    blockHandlers = false;
                }));
        }

        /// <summary>
        /// Initializes the PIP PBP inputs.
        /// </summary>
        private void initPIPPBPInputs()
        {
            MonitorInfo MI = MISCEX.GetMonitorInfo(int.MinValue);
            // With no monitor info, PIPPBPInputs is left as it was, which is empty on the first
            // load.
            if (MI == null) return;
            PIPPBPInputs = MonitorCapabilities.GetMonitorSupportPXPModes(MI);
        }

        /// <summary>
        /// Initializes the sp p x p.
        /// </summary>
        /// <param name="setting">The setting.</param>
        private void initSpPxP(KVMSetting setting)
        {
            PIPPBPStructure selectedItem = null;
            bool bIsFull = false;
            bool bIsPIP = false;
            bool bIs2Windows = false;
            bool bIs3Windows = false;
            bool bIs4Windows = false;

            // Sets one flag per section. One window marks Full. Two windows mark PIP for modes 33
            // or 34 and PBP otherwise. Three or four windows mark PBP. Other window counts are
            // ignored.
            foreach (PIPPBPStructure item in PIPPBPInputs)
            {
                switch (item.windowCount)
                {
                    case 1:
                        {
                            bIsFull = true;
                            break;
                        }
                    case 2:
                        {
                            if(item.mode == 33 ||item.mode == 34)
                            {
                                bIsPIP = true;
                            }
                            else
                            {
                                bIs2Windows = true;
                            }
                            break;
                        }
                    case 3:
                        {
                            bIs3Windows = true;
                            break;
                        }
                    case 4:
                        {
                            bIs4Windows = true;
                            break;
                        }
                }
            }

            int PxPMode = setting.PxPMode;
            // A negative stored mode is treated as not yet chosen. GetPxPMode supplies a value,
            // which is written back into the setting object.
            if (PxPMode < 0)
            {
                PxPMode = GetPxPMode();
                setting.PxPMode = PxPMode;
            }
            // If the mode has no entry in the map, selectedItem stays null and no list starts with
            // a selection.
            InputSelectStructure.PIPPBPMode.TryGetValue(PxPMode, out selectedItem);
            
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                blockHandlers = true;
                spFull.Visibility = bIsFull == true ? Visibility.Visible : Visibility.Collapsed;
                spPIP.Visibility = bIsPIP == true ? Visibility.Visible : Visibility.Collapsed;
                // The PBP section appears if any two-, three- or four-window mode was found.
                spPBP.Visibility = (bIs2Windows | bIs3Windows | bIs4Windows) == true ? Visibility.Visible : Visibility.Collapsed;

                // Each visible section is given the same selectedItem. These calls run inside the
                // dispatcher callback while blockHandlers is true, so setting the selection does
                // not send an update.
                if (spFull.Visibility == Visibility.Visible)
                {
                    CreateAndAddListView(spFull, PxPModeCategory.Full, selectedItem);
                }

                if (spPIP.Visibility == Visibility.Visible)
                {
                    CreateAndAddListView(spPIP, PxPModeCategory.PIP, selectedItem);
                }

                if (spPBP.Visibility == Visibility.Visible)
                {
                    CreateAndAddListView(spPBP, PxPModeCategory.PBP, selectedItem);
                }
                blockHandlers = false;
            }));
        }

        /// <summary>
        /// Creates the and add list view. Currently just focus on single LV
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="mc">The mc.</param>
        private void CreateAndAddListView(StackPanel parent, PxPModeCategory mc, PIPPBPStructure selectedItem)
        {
            MessageObject mo = new MessageObject();
            mo.job = TargetJob.Setting;
            mo.param1 = 3;
            mo.obj = this;

            // Fetched through onChildDelegate with param1 3, which returns the PIPPBPInputs list.
            List<PIPPBPStructure> pipPBPModes = (List<PIPPBPStructure>)onChildDelegate(mo);
            List<PIPPBPStructure> filtered = new List<PIPPBPStructure>();
            foreach (PIPPBPStructure item in pipPBPModes)
            {
                switch (mc)
                {
                    case PxPModeCategory.Full:
                        if (item.windowCount == 1) filtered.Add(item);
                        break;
                    case PxPModeCategory.PIP:
                        // The PIP filter matches on mode alone, without checking the window count.
                        if (item.mode == 33 || item.mode == 34) filtered.Add(item);
                        break;
                    case PxPModeCategory.PBP:
                        // Modes 33 and 34 are excluded here, so a PIP mode never also appears
                        // under PBP.
                        if (item.windowCount >= 2 && item.mode > 34) filtered.Add(item);
                        break;
                }
            }

            // Chunks of five. For example, 12 PBP modes split into 5, 5 and 2 for lvPBP1, lvPBP2
            // and lvPBP3. Full and PIP show only the first chunk.
            List<List<PIPPBPStructure>> chunks = SplitList(filtered, 5);

            // LastSelectedItem changes only when the stored mode was found, so a missing entry
            // keeps the previous last selection.
            if (selectedItem != null)
            {
                LastSelectedItem = selectedItem;
            }

            ListView lv = null;
            switch (mc)
            {
                case PxPModeCategory.Full:
                    lv = lvFull;
                    if (lv != null)
                    {
                        lv.Tag = mc;
                        lv.Visibility = Visibility.Visible;
                        lv.ItemsSource = chunks[0];
                        // Removing each handler before adding it keeps exactly one subscription
                        // when the page is rebuilt through onLoaded or Invalidate.
                        lv.PreviewMouseRightButtonDown -= gvPIPPBP_PreviewMouseRightButtonDown;
                        lv.PreviewMouseRightButtonDown += gvPIPPBP_PreviewMouseRightButtonDown;
                        lv.SelectedItem = selectedItem;
                        lv.SelectionChanged -= onLVSelectionChanged;
                        lv.SelectionChanged += onLVSelectionChanged;
                    }
                    break;
                case PxPModeCategory.PIP:
                    lv = lvPIP;
                    if (lv != null)
                    {
                        lv.Tag = mc;
                        lv.Visibility = Visibility.Visible;
                        lv.ItemsSource = chunks[0];
                        lv.PreviewMouseRightButtonDown -= gvPIPPBP_PreviewMouseRightButtonDown;
                        lv.PreviewMouseRightButtonDown += gvPIPPBP_PreviewMouseRightButtonDown;
                        lv.SelectedItem = selectedItem;
                        lv.SelectionChanged -= onLVSelectionChanged;
                        lv.SelectionChanged += onLVSelectionChanged;
                    }
                    break;
                case PxPModeCategory.PBP:
                    // Chunk i is shown in the i-th PBP list view.
                    for (int i = 0; i < chunks.Count; i++)
                    {
                        List<PIPPBPStructure> chunk = chunks[i];
                        switch (i)
                        {
                            case 0:
                                lv = lvPBP1;
                                break;
                            case 1:
                                lv = lvPBP2;
                                break;
                            case 2:
                                lv = lvPBP3;
                                break;
                        }

                        if (lv != null)
                        {
                            lv.Tag = mc;
                            lv.Visibility = Visibility.Visible;
                            lv.ItemsSource = chunk;
                            lv.PreviewMouseRightButtonDown -= gvPIPPBP_PreviewMouseRightButtonDown;
                            lv.PreviewMouseRightButtonDown += gvPIPPBP_PreviewMouseRightButtonDown;
                            lv.SelectedItem = selectedItem;
                            lv.SelectionChanged -= onLVSelectionChanged;
                            lv.SelectionChanged += onLVSelectionChanged;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// General  List view management - for LV Selection Changed.
        /// Keyboard navigation only restores the last selection; any other change is applied.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void onLVSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips events raised while code is changing selections.
            if (blockHandlers == true) return;
            e.Handled = true;
            // True when Tab, Left, Up, Down or Right is held. Arrow or Tab movement is then only
            // recorded, and the mouse path in the else branch commits.
            if (!(!Keyboard.PrimaryDevice.IsKeyDown(Key.Tab) &&
                !Keyboard.PrimaryDevice.IsKeyDown(Key.Left) &&
                !Keyboard.PrimaryDevice.IsKeyDown(Key.Up) &&
                !Keyboard.PrimaryDevice.IsKeyDown(Key.Down))
                || Keyboard.PrimaryDevice.IsKeyDown(Key.Right)
                )
            {
                if (sender is ListView)
                {
                    ListView lv = sender as ListView;
                    PxPModeCategory PxPmc = (PxPModeCategory)lv.Tag;
                    PIPPBPStructure selectedItem = (PIPPBPStructure)lv.SelectedItem;
                    // The item reached by navigation is only recorded here. gvPIPPBP_KeyDown
                    // commits it when Enter is pressed.
                    CurrentSelectedItem = selectedItem;
                    CurrentListView = lv;
                    
                    // Here selection changed if not the same selection - a new select (due to shift focus or mouse operataion) 
                    if (selectedItem != LastSelectedItem)
                    {
                        // Puts the last committed item back as the selection in all three
                        // sections, so moving through the lists does not change the applied mode.
                        SetListViewFocus(spFull, PxPmc, LastSelectedItem);
                        SetListViewFocus(spPIP, PxPmc, LastSelectedItem);
                        SetListViewFocus(spPBP, PxPmc, LastSelectedItem);                        
                    }
                }
                blockHandlers = false;
            }
            else
            {
                // Set before the lists are resynced. SetListViewFocus runs its work later on the
                // dispatcher and also detaches the handler while it changes selections.
                blockHandlers = true;
                if (sender is ListView)
                {
                    ListView lv = sender as ListView;
                    PxPModeCategory PxPmc = (PxPModeCategory)lv.Tag;
                    PIPPBPStructure selectedItem = (PIPPBPStructure)lv.SelectedItem;
                    // Every list view in every section gets the same item, so the selection is
                    // shared across the sections.
                    SetListViewFocus(spFull, PxPmc, selectedItem);
                    SetListViewFocus(spPIP, PxPmc, selectedItem);
                    SetListViewFocus(spPBP, PxPmc, selectedItem);

                    // A null selection, for example after the lists were cleared, updates the
                    // tracking fields and sends nothing.
                    if (selectedItem != null)
                    {
                        CurrentListView = lv;
                        CurrentSelectedItem = selectedItem;
                        LastSelectedItem = selectedItem;

                        KVMSetting setting = GetSetting();
                        // Commits by storing the mode number in the setting and sending it with
                        // UpdateKVM and zero parameters.
                        setting.PxPMode = selectedItem.mode;
                        DoDelegate(TargetJob.UpdateKVM, 0, 0, setting);
                    }
                }
                blockHandlers = false;
            }
        }
        
        /// <summary>
        /// General  List view management. - for LV Key Down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void gvPIPPBP_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter is the only key this handler acts on. Other keys are left to
            // onLVSelectionChanged.
            if (blockHandlers == true) return;
            /// Main purpose is to shield repeat calling...
            if (e.Key == Key.Enter)
            {
                e.Handled = true;
                if (sender is ListView)
                {
                    ListView lv = sender as ListView;
                    PxPModeCategory PxPmc = (PxPModeCategory)lv.Tag;
                    PIPPBPStructure selectedItem = (PIPPBPStructure)lv.SelectedItem;
                    /// This is important for when this LV in front...
                    if (selectedItem == null && CurrentSelectedItem == null)
                    {
                        // With nothing selected anywhere, pressing Enter in a list picks its first
                        // item.
                        selectedItem = (PIPPBPStructure)lv.Items[0];
                        CurrentSelectedItem = selectedItem;
                        CurrentListView = lv;
                    }

                    // If focus tracking is on a different list and this one has no selection, its
                    // first item becomes the current item.
                    if ((selectedItem == null && (CurrentSelectedItem != null && CurrentListView.Name != lv.Name )))
                    {
                        selectedItem = (PIPPBPStructure)lv.Items[0];
                        CurrentSelectedItem = selectedItem;
                        CurrentListView = lv;
                    }

                    // Every branch below ends with selectedItem set to CurrentSelectedItem. Enter
                    // therefore commits the item last reached by navigation, not necessarily
                    // lv.SelectedItem.
                    if (selectedItem != null)
                    {
                        if (selectedItem != LastSelectedItem)
                        {
                            selectedItem = CurrentSelectedItem;
                            CurrentListView = lv;
                        }
                        else
                        {
                            selectedItem = CurrentSelectedItem;
                            CurrentListView = lv;
                        }
                    }
                    else
                    {
                        /// selectedItem == null...
                        if (selectedItem == null || selectedItem!= CurrentSelectedItem)
                        {
                            selectedItem = CurrentSelectedItem;
                            CurrentListView = lv;
                        }
                    }

                    // The same sync as the mouse path, applied to all three sections.
                    SetListViewFocus(spFull, PxPmc, selectedItem);
                    SetListViewFocus(spPIP, PxPmc, selectedItem);
                    SetListViewFocus(spPBP, PxPmc, selectedItem);

                    if (selectedItem != null)
                    {
                        // Records the commit, so later navigation restores to this item.
                        CurrentListView = lv;
                        CurrentSelectedItem = selectedItem;
                        LastSelectedItem = selectedItem;

                        KVMSetting setting = GetSetting();
                        setting.PxPMode = selectedItem.mode;
                        DoDelegate(TargetJob.UpdateKVM, 0, 0, setting);
                    }
                }
                // The flag is never set in this handler, so this only makes sure it is cleared.
                blockHandlers = false;
            }
            else
            {
                // Managed by on SelectionChanged Handler.
                blockHandlers = false;
            }
        }
        
        /// <summary>
        /// Set ListView Focus
        /// </summary>
        /// <param name="sp">The sp.</param>
        /// <param name="PxPmc">The PXP mc.</param>
        /// <param name="s">The select item.</param>
        private void SetListViewFocus(StackPanel sp, PxPModeCategory PxPmc, PIPPBPStructure s)
        {
            // Runs asynchronously on the UI thread, so it executes after the calling handler has
            // returned and has reset blockHandlers itself.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                blockHandlers = true;
                /// 1. DeRegister all ListView Select Event 
                /// 2. Select Needed
                /// 3. Add all ListView Select Event 
                foreach (var child in sp.Children)
                {
                    if (child is ListView)
                    {
                        ListView lv =  (ListView)child;
                        lv.SelectionChanged -= onLVSelectionChanged;
                        // Clears each list before assigning s, so the previous selection does not
                        // linger in any list.
                        lv.SelectedItem = null;
                        lv.SelectedItem = s;
                        lv.SelectionChanged += onLVSelectionChanged;
                    }
                }
                blockHandlers = false;
            }));
        }
        
        /// <summary>
        /// Disable Right Click Event to LV
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void gvPIPPBP_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking right clicks as handled stops them from changing a list selection.
            e.Handled = true;
        }
        
        /// <summary>
        /// Refresh Form Display.
        /// </summary>
        override internal void Invalidate()
        {
            // Reruns the full init, re-reading the setting and re-querying the monitor's modes.
            init();
        }
        
        /// <summary>
        /// Divides the List with Juggle array
        /// </summary>
        /// <param name="locations">The locations.</param>
        /// <param name="nSize">Size of the n.</param>
        /// <returns></returns>
        private List<List<PIPPBPStructure>> SplitList(List<PIPPBPStructure> locations, int nSize = 2147483647)
        {
            List<List<PIPPBPStructure>> list = new List<List<PIPPBPStructure>>();
            // Steps through the list nSize at a time. For 7 items and nSize 5, the calls are
            // GetRange(0,5) then GetRange(5,2). An empty input gives an empty result, and the
            // default size yields a single chunk.
            for (int i = 0; i < locations.Count; i += nSize)
            {
                list.Add(locations.GetRange(i, Math.Min(nSize, locations.Count - i)));
            }
            return list;
        }
    }
}
