/*
 * Lets the user pick a picture-by-picture screen layout from image lists and apply it to the KVM
 * system manager. On load, the page fills a full-screen list with mode 0 and up to three layout
 * lists with the supported modes, then selects the manager's current layout. The four selection
 * handlers keep a single selection across all lists. OK reads that selection, sends it to the
 * manager only if it differs from the current layout, and closes the host window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DorreTia;
using DorreTia.Utility;
using DDMextension.VelbeBex;
using VelbeBex;

namespace DDM2._0_UX.ViewPage.NetworkKVM
{
    public partial class NetworkKvmConfigureScreenPage : Page
    {
        /// <summary>
        /// Set in Page_Loaded; SelectCurrentPxPMode and ApplyPxPMode read PbpLayout through it.
        /// </summary>
        private ISKvmSystemManager _systemManager;

        public NetworkKvmConfigureScreenPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The lists must be filled before SelectCurrentPxPMode runs, because it searches their
        /// Items.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            _systemManager = DDMextension.VelbeBex.DDMSKvmSystemManager.GetInstance();
            PopulateFullScreenList();
            PopulatePxPList();
            SelectCurrentPxPMode();

            // Queued at SystemIdle, so the other form is hidden only after the dispatcher has no
            // higher-priority work left.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action(() =>
            {
                FormHandler.GetInstance().FullUIForm.Hide();
            }));
        }

        /// <summary>
        /// If the mode table has no entry for 0, ItemsSource stays unset and the full-screen list
        /// stays empty.
        /// </summary>
        private void PopulateFullScreenList()
        {
            var list = new List<PIPPBPStructure>();
            if (InputSelectStructure.PIPPBPMode.TryGetValue(0, out var structure))
            {
                list.Add(structure);
                FullScreenListView.ItemsSource = list;
            }
        }

        /// <summary>
        /// A mode is kept only if it is 35 or more, has a table entry, and has a non-empty image
        /// location. Kept modes are shown in groups of five, one group per list view.
        /// </summary>
        private void PopulatePxPList()
        {
            var supportedModes = KvmAPI.GetPIPPBPSupportMode();
            var modesList = new List<PIPPBPStructure>();

            foreach (var mode in supportedModes)
            {
                if (mode < 35) continue;
                if (InputSelectStructure.PIPPBPMode.TryGetValue(mode, out var structure))
                {
                    if (structure.PIPPBPImageLocation.Length > 0)
                    {
                        modesList.Add(structure);
                    }
                }
            }

            var splitList = SplitList(modesList, 5);
            // Declared outside the loop, so it keeps the last assigned view when the index matches
            // no case.
            ListView? currentListView = null;
            for (var i = 0; i < splitList.Count; ++i)
            {
                var item = splitList[i];
                switch (i)
                {
                    case 0:
                        currentListView = PBPListView1;
                        break;
                    case 1:
                        currentListView = PBPListView2;
                        break;
                    case 2:
                        currentListView = PBPListView3;
                        break;
                }

                if (currentListView != null)
                {
                    currentListView.Visibility = Visibility.Visible;
                    currentListView.ItemsSource = item;
                }
            }
        }

        /// <summary>
        /// Mode 0 selects the full-screen entry. Any other mode is looked up in each layout list.
        /// If no list holds it, nothing is selected.
        /// </summary>
        private void SelectCurrentPxPMode()
        {
            var currentMode = _systemManager.PbpLayout;
            if (currentMode == 0)
            {
                FullScreenListView.SelectedIndex = 0;
                return;
            }

            foreach (PIPPBPStructure structure in PBPListView1.Items)
            {
                if (structure.mode == currentMode)
                {
                    PBPListView1.SelectedItem = structure;
                    break;
                }
            }

            foreach (PIPPBPStructure structure in PBPListView2.Items)
            {
                if (structure.mode == currentMode)
                {
                    PBPListView2.SelectedItem = structure;
                    break;
                }
            }

            foreach (PIPPBPStructure structure in PBPListView3.Items)
            {
                if (structure.mode == currentMode)
                {
                    PBPListView3.SelectedItem = structure;
                    break;
                }
            }
        }

        /// <summary>
        /// Selecting here clears the other lists. Those clears raise SelectionChanged with no added
        /// items, and the Count guard stops them from clearing this list in turn.
        /// </summary>
        private void FullScreenListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                PBPListView1.SelectedItem = null;
                PBPListView2.SelectedItem = null;
                PBPListView3.SelectedItem = null;
            }
        }

        private void PBPListView1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                FullScreenListView.SelectedItem = null;
                PBPListView2.SelectedItem = null;
                PBPListView3.SelectedItem = null;
            }
        }

        private void PBPListView2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                FullScreenListView.SelectedItem = null;
                PBPListView1.SelectedItem = null;
                PBPListView3.SelectedItem = null;
            }
        }

        private void PBPListView3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                FullScreenListView.SelectedItem = null;
                PBPListView1.SelectedItem = null;
                PBPListView2.SelectedItem = null;
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // The handlers leave at most one list with a selection, so this takes the first
            // non-null one.
            var selectedItem = FullScreenListView.SelectedItem as PIPPBPStructure
                               ?? PBPListView1.SelectedItem as PIPPBPStructure
                               ?? PBPListView2.SelectedItem as PIPPBPStructure
                               ?? PBPListView3.SelectedItem as PIPPBPStructure;

            // With nothing selected, the layout is left unchanged but the window still closes.
            if (selectedItem != null)
                ApplyPxPMode(selectedItem.mode);

            Close();
        }

        private void ApplyPxPMode(int pxpMode)
        {
            // Skips the mode change when the requested layout is already active.
            var cmd = _systemManager.PbpLayout;
            if (cmd != pxpMode)
            {
                ((SKvmSystemManager)DDMextension.VelbeBex.DDMSKvmSystemManager.GetInstance()).SetPipPbpMode(pxpMode);
            }
        }

        private void Close()
        {
            var window = Window.GetWindow(this);
            window.Close();
        }

        /// <summary>
        /// Splits the list into consecutive chunks of nSize. For example, 12 items with nSize 5
        /// give GetRange(0,5), GetRange(5,5) and GetRange(10,2). An empty list gives no chunks, and
        /// the default size returns everything as one chunk.
        /// </summary>
        private List<List<PIPPBPStructure>> SplitList(List<PIPPBPStructure> locations, int nSize=int.MaxValue)
        {
            var list = new List<List<PIPPBPStructure>>();
            for (var i = 0; i < locations.Count; i += nSize)
            {
                list.Add(locations.GetRange(i, Math.Min(nSize, locations.Count - i)));
            }

            return list;
        }
    }
}
