/*
 * A WPF row with a ComboBox for picking which input one hotkey slot (index) switches to. setInput
 * must run before the control loads, because loading reads index and inputIDs. On load, the list
 * is built from the current monitor's InputSelectSetting, with an empty -1 entry first. The saved
 * choice is then selected on the UI dispatcher. A user's change is written back through
 * SavePreferenceInputInput. blockHandlers stops the programmatic fill from being saved as if the
 * user had made it.
 */
using DDMExtension.DDMHandler;
using DorreTia.Language.ServerDataDefines;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DDM2._0_UX.UI.UIComponent
{
    public partial class InputSelectHotkeysGrid : UserControl
    {
        /// <summary>
        /// The position of this row's hotkey slot. It indexes both hotkeySetting.inputIDHotkey and
        /// hkInput.
        /// </summary>
        public int index { get; set; }
        /// <summary>
        /// The input IDs offered by the monitor. They both filter the list and check the saved
        /// selection.
        /// </summary>
        public List<int> inputIDs { get; private set; }
        HotkeyWinform hotkey { get; set; }
        HotkeyWinform hotkeyback { get; set; }

        /// <summary>
        /// This is true only while initCbInput fills the combo, so that cb_SelectionChanged ignores
        /// the changes this causes.
        /// </summary>
        private bool blockHandlers = false;
        public InputSelectHotkeysGrid()
        {
            InitializeComponent();
        }

        private void on_Loaded(object sender, RoutedEventArgs e)
        {
            initUIComponent();
        }


        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }


        internal void setInput(int index, List<int> inputIds)
        {
            this.index = index;
            this.inputIDs = inputIds;
        }

        /// <summary>
        /// Both hotkey and hotkeyback receive the slot's value from the setting. The index must
        /// already have been set by setInput.
        /// </summary>
        internal void InitSetting(InputSelectSetting setting)
        {
            hotkeyback = hotkey = setting.hotkeySetting.hkInput[index];
            initHotkeyText();
        }
        internal void initHotkeyText()
        {
        }
        /// <summary>
        /// Returns the value that InitSetting last stored.
        /// </summary>
        internal HotkeyWinform getHotkey() { return hotkey; }
        private void initUIComponent()
        {
            initCbInput();
        }

        private async void initCbInput()
        {
            var setting = getSetting();
            if (setting == null) return;
            // The displayed order comes from this sorted list, not from the order of inputIDs.
            var lsInputListSortedByHotkeys = InputSelectStructure.getSupportInputListSortedByHotkeys(inputIDs);
            var lsIDName = new List<InputIDNameMapping>();
            var idName = new InputIDNameMapping();
            // The -1 item is always first and shows an empty name, so the combo can display no
            // input.
            idName.inputID = -1;    //Add a empty value
            idName.displayName = "";
            lsIDName.Add(idName);

            foreach (var inputID in lsInputListSortedByHotkeys)
            {
                // The name shown is the one the setting gives for the ID, which may be a custom
                // name.
                var sInputNameCustom = setting.getDisplayInputName(inputID);

                idName = new InputIDNameMapping();
                idName.inputID = inputID;
                idName.displayName = sInputNameCustom;
                lsIDName.Add(idName);

            }
            var selectInputID = 0; // 0 means unknown
            var settingInputID = setting.hotkeySetting.inputIDHotkey[index];

            // A saved ID other than the empty -1 that is not among this monitor's inputIDs falls
            // back to 0, so a stale choice is never shown as selected.
            if (settingInputID == -1 || inputIDs.Contains(setting.hotkeySetting.inputIDHotkey[index]))
            {
                selectInputID = settingInputID;
            }
            // Awaiting the DispatcherOperation makes the ComboBox updates run on the UI thread.
            await Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                blockHandlers = true;
                cbInput.ItemsSource = lsIDName;
                cbInput.SelectedValuePath = nameof(InputIDNameMapping.inputID);
                cbInput.DisplayMemberPath = nameof(InputIDNameMapping.displayName);
                // If the chosen ID is 0 and no item has ID 0, the combo shows nothing selected.
                cbInput.SelectedValue = selectInputID;
                cbInput.IsEnabled = this.IsEnabled;
                blockHandlers = false;
            }));
        }

        private void cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (blockHandlers) return;
            e.Handled = true;
            // SelectedValue is the inputID of the chosen item, because SelectedValuePath was set
            // to that field.
            var newInputID = (int)cbInput.SelectedValue;
            var setting = getSetting()?.hotkeySetting;
            // Only the input ID changes here; the slot's existing hkInput value is passed back
            // unchanged.
            setting?.SavePreferenceInputInput(index, newInputID, setting.hkInput[index]);
        }

        /// <summary>
        /// Returns null when there is no DDMHandler instance, no monitors, or the current monitor
        /// index is outside 0 to Length−1. Callers must check for null.
        /// </summary>
        private InputSelectSetting? getSetting()
        {
            InputSelectSetting? setting = null;
            var _DDM = DDMHandler.GetInstance();
            if (_DDM != null)
            {
                var monitorInfos = _DDM.monitorInfos;
                if (monitorInfos != null && monitorInfos.Length != 0)
                {
                    var iCurrMonitorIndex = _DDM!.iCurrMonitorIndex;
                    if (iCurrMonitorIndex >= 0)
                    {
                        if (iCurrMonitorIndex < monitorInfos.Length)
                        {
                            var currMonitorInfo = monitorInfos[iCurrMonitorIndex];
                            setting = ClassInputSelect.GetInstance()?.GetInputSelectSetting(currMonitorInfo);
                        }
                    }
                }
            }
            return setting;
        }

        /// <summary>
        /// Enter opens the drop-down when it is shut and closes it when open. Focus keeps keyboard
        /// input on the combo either way.
        /// </summary>
        private void cbInput_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (cbInput.IsDropDownOpen == false)
                {
                    cbInput.IsDropDownOpen = true;
                    cbInput.Focus();
                }
                else
                {
                    cbInput.IsDropDownOpen = false;
                    cbInput.Focus();
                }

            }
        }
    }

}
