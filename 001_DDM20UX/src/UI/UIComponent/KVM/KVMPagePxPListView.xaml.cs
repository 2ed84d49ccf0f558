/*
 * A ListView that gets the PIP/PBP layouts and the current KVM setting from its owner through
 * onDelegate, keeps only the layouts in the PxPmc category, and shows them with the active layout
 * selected. On load, init asks for the layouts, and initListView filters them and queues the list
 * update on the dispatcher. initUIComponent then scales the item padding to the control's height.
 * Selection changes made by the user are passed on through onLVSelectionChanged, and blockHandlers
 * holds them back while the code sets the selection itself. onDelegate must be attached before the
 * control loads, because init calls it without a null check.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Utility;
using DorreTia.UISetting;
using logger = DorreTia.Logger;

namespace DDM2._0_UX.UI.UIComponent.KVM
{
    /// <summary>
    /// Holds an input's id, name and image path, with defaults of 0 and empty strings so that a new
    /// item has no null text.
    /// </summary>
    public class KVMPageInputGridItem
    {
        public int inputId { get; set; } = 0;
        public string inputName { get; set; } = "";
        public string imgPath { get; set; } = "";
        public KVMPageInputGridItem()
        {
        }
    }

    /// <summary>
    /// KVMPagePxPListView.xaml 的互動邏輯
    /// </summary>
    public partial class KVMPagePxPListView : ListView
    {
        /// <summary>
        /// The owner answers a MessageObject and returns an object whose type depends on param1:
        /// the reply to param1 3 is cast to a list of PIPPBPStructure, and the reply to param1 0 is
        /// cast to KVMSetting.
        /// </summary>
        internal delegate object onDelegateHandler(MessageObject mo);
        internal event onDelegateHandler onDelegate;
        internal delegate void onSelectionChangedHandler(object sender, SelectionChangedEventArgs e);
        internal event onSelectionChangedHandler onLVSelectionChanged;

        /// <summary>
        /// When false, initListView still filters the layouts and sets SelectedItem, but it leaves
        /// ItemsSource alone, so the owner can supply the items.
        /// </summary>
        internal bool bIsAutoLoadItemsSource { get; set; } = true;
        /// <summary>
        /// Read only while initListView runs, so a change takes effect on the next load.
        /// </summary>
        public PxPModeCategory PxPmc = PxPModeCategory.All;
        private bool blockHandlers = false;

        public KVMPagePxPListView()
        {
            InitializeComponent();
        }

        private void onLoaded(object sender, RoutedEventArgs e)
        {
            // Cleared on each load so that selection changes are passed on again after the control
            // is loaded again.
            blockHandlers = false;
            init();
        }

        private void init()
        {
            MessageObject msg = new MessageObject();
            msg.job = TargetJob.GetMSG;
            msg.param1 = 3;
            msg.obj = this;
            // The cast throws if the owner returns any other type.
            List<PIPPBPStructure> PIPPBPInputs = (List<PIPPBPStructure>)onDelegate(msg);

            // 依據裡面的集合內容，重構出一個符合要求的陣列。
            initListView(PIPPBPInputs); // 餵值

            initUIComponent();
        }

        private void initListView(List<PIPPBPStructure> PIPPBPInputs)
        {
            MessageObject msg = new MessageObject();
            msg.job = TargetJob.GetMSG;
            msg.param1 = 0;
            msg.obj = this;
            // Only setting.PxPMode is used, and only later inside the dispatcher callback.
            KVMSetting setting = (KVMSetting)onDelegate(msg);

            List<PIPPBPStructure> list = new List<PIPPBPStructure>();
            foreach (var PIPPBPInput in PIPPBPInputs)
            {
                // Modes 33 and 34 are video-wall layouts. They are kept out of the two-window PxP
                // groups even though they also have two windows, so each layout appears in one
                // category. The All category adds every layout.
                switch (PxPmc)
                {
                    case PxPModeCategory.All:
                        list.Add(PIPPBPInput);
                        break;
                    case PxPModeCategory.PD:
                        if (PIPPBPInput.windowCount == 1) list.Add(PIPPBPInput);
                        break;
                    case PxPModeCategory.VideoWall:
                        if ((PIPPBPInput.mode == 33) ||
                            (PIPPBPInput.mode == 34)) list.Add(PIPPBPInput);
                        break;
                    // Example: a layout with windowCount 3 and mode 33 is kept here, because the
                    // 33/34 check applies only to two windows. Layouts with a windowCount outside
                    // 1 to 4 appear only under All.
                    case PxPModeCategory.PxP:
                        if (PIPPBPInput.windowCount == 2 && PIPPBPInput.mode != 33 && PIPPBPInput.mode != 34) list.Add(PIPPBPInput);
                        if (PIPPBPInput.windowCount == 3) list.Add(PIPPBPInput);
                        if (PIPPBPInput.windowCount == 4) list.Add(PIPPBPInput);
                        break;
                    case PxPModeCategory.PxP_2Window:
                        if (PIPPBPInput.windowCount == 2 && PIPPBPInput.mode != 33 && PIPPBPInput.mode != 34) list.Add(PIPPBPInput);
                        break;
                    case PxPModeCategory.PxP_3Window:
                        if (PIPPBPInput.windowCount == 3) list.Add(PIPPBPInput);
                        break;
                    case PxPModeCategory.PxP_4Window:
                        if (PIPPBPInput.windowCount == 4) list.Add(PIPPBPInput);
                        break;
                }
            }

            // update ui
            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                // The callback runs later on the UI thread, so init has already called
                // initUIComponent before the items appear.
                blockHandlers = true;
                // 對應顯示於螢幕上，綁上兩個變數。
                if (true == bIsAutoLoadItemsSource)
                {
                    ItemsSource = null;
                }
                // TryGetValue leaves mode null when PxPMode is not a key, and SelectedItem is then
                // cleared. A layout that the filter removed also ends up with nothing selected.
                InputSelectStructure.PIPPBPMode.TryGetValue(setting.PxPMode, out PIPPBPStructure mode);

                if (true == bIsAutoLoadItemsSource)
                {
                    ItemsSource = list;
                }
                // The handler is attached after the selection is set, so it does not fire for the
                // initial value. It is removed before being added, so a reloaded control calls
                // onLVSelectionChanged once.
                SelectedItem = mode;
                SelectionChanged -= onSelectionChanged;
                SelectionChanged += onSelectionChanged;
                blockHandlers = false;
            }));
        }

        private void onSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // True only inside the dispatcher callback above, so programmatic changes to
            // ItemsSource and SelectedItem are not passed on.
            if (blockHandlers) return;

            if (onLVSelectionChanged != null)
            {
                onLVSelectionChanged(sender, e);
            }
        }

        private void initUIComponent()
        {
            // Example: with ActualHeight 402 and DesignHeight 200, proportion is 2.0, so a design
            // padding of 4 becomes 8. DesignHeight must be a double resource or the unboxing
            // throws.
            double proportion = (ActualHeight - 2) / (double)Resources["DesignHeight"];
            Thickness thickness = (Thickness)Resources["DesignListViewItemPadding"];
            thickness.Left *= proportion;
            thickness.Top *= proportion;
            thickness.Right *= proportion;
            thickness.Bottom *= proportion;
            // Thickness is a struct, so the scaled copy must be stored back. It is stored under a
            // different key, which keeps the design value, so later loads scale from the original
            // instead of compounding.
            Resources["ListViewItemPadding"] = thickness;
        }

        /// <summary>
        /// Example: 5 items with nSize 2 give chunks of 2, 2 and 1. The default size returns a
        /// single chunk, and an empty list gives no chunks. nSize must be positive.
        /// </summary>
        private List<List<PIPPBPStructure>> SplitList(List<PIPPBPStructure> locations, int nSize = 2147483647)
        {
            var list = new List<List<PIPPBPStructure>>();

            for (int i = 0; i < locations.Count; i += nSize)
            {
                list.Add(locations.GetRange(i, Math.Min(nSize, locations.Count - i)));
            }

            return list;
        }
    }
}
