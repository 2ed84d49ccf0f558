/*
 * Builds one app row: the app's icon and name, a delete button, and a combo box of colour preset
 * modes whose entries and starting selection depend on whether HDR is on. setInput fills the combo
 * box from one of three sources, then selects the entry whose localized text matches the app's
 * saved mode, with fallbacks when none matches. The delete button and the combo box both carry the
 * exe name in Tag, and getGridID returns it. While the drop-down is open, the row listens to the
 * shared DDMHandler event so that a broadcast request can close it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DDMExtension;

namespace DDM2._0_UX.UIComponent
{
    /// <summary>
    /// AutoModeAppGrid.xaml 的互動邏輯
    /// </summary>
    public partial class AutoModeAppGrid : UserControl
    {
        public AutoModeAppGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the row in one pass. Items are matched by their localized display text, not by
        /// code, so the saved mode name is localized in the same way before the search. IconPth
        /// must be an absolute URI, or the Uri constructor throws. Appdata is dereferenced without
        /// a null check, and lsSHDR is read only when HDROn is true.
        /// </summary>
        internal void setInput(String ModelName, String IconPth, String AppName, String AppExeName, Object[] ColorArray, Boolean HDROn, global::DorreTia.Utility.AppInfo Appdata, List<int> lsSHDR, Boolean hideDelBtn = false)
        {

           
            if (hideDelBtn)
                btnDel.Visibility = Visibility.Hidden;
                   
            AppIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(IconPth, UriKind.Absolute));
            this.AppName.Text = AppName;

            // AppExeName is the row's identity: getGridID reads it back from btnDel.Tag, and the
            // combo box carries the same value.
            btnDel.Tag = AppExeName;
            cbColorMode.Tag = AppExeName;
            // Stays empty unless the saved mode code is a known key; when empty, the localization
            // step below is skipped.
            String ItemString = "";
            // Cleared so that a repeated call rebuilds the list instead of appending to it.
            cbColorMode.Items.Clear();
            // HDR off: lists every given colour name except those equal to an HDR preset name.
            if (HDROn==false)
            {
                for (int i = 0; i < ColorArray.Length; i++)
                {
                    String ColorStr = ColorArray[i].ToString();
                    Boolean bSkip = false;

                    // A colour is dropped if its text equals VCPE2's name for any code in
                    // HDRPresets. For example, ColorArray {A, B}, where B is a preset name, yields
                    // one item, A.
                    foreach (int iCode in global::DorreTia.Utility.ColorPresetModeStruct.HDRPresets)
                    {
                        
                        if (global::DorreTia.Utility.ColorPresetModeStruct.VCPE2[iCode] == ColorStr)
                        {
                            bSkip = true;
                            break;
                        }
                    }

                    if (bSkip == false)
                    {
                        ComboBoxItem cbItem = new ComboBoxItem();

                        // Content holds the localized text and Tag holds the code from
                        // FindColorE2Code, so the item shows translated text but keeps its code.
                        String ResourceString = global::DorreTia.Utility.LanguageLibrary.FindResourceString(ColorStr);
                        cbItem.Content = ResourceString;
                        Int32 colorCode = global::DorreTia.Utility.ColorPresetModeStruct.FindColorE2Code(ColorStr);
                        cbItem.Tag = colorCode;
                        cbColorMode.Items.Add(cbItem);
                    }
                }

              
                // The saved non-HDR mode is Appdata.Color; a code missing from VCPE2 leaves
                // ItemString empty.
                if (global::DorreTia.Utility.ColorPresetModeStruct.VCPE2.ContainsKey(Appdata.Color))
                    ItemString = global::DorreTia.Utility.ColorPresetModeStruct.VCPE2[Appdata.Color];
            }
            else
            {
                // HDR on with a non-empty lsSHDR: the list comes from those codes alone and
                // ColorArray is ignored. Codes absent from VCPF4 are skipped, and Tag is the
                // lsSHDR code itself.
                if(lsSHDR.Count>0)
                {
                    foreach (Int32 iCode in lsSHDR)
                    {
                        if (global::DorreTia.Utility.ColorPresetModeStruct.VCPF4.ContainsKey(iCode))
                        {
                            String SModeName = global::DorreTia.Utility.ColorPresetModeStruct.VCPF4[iCode];
                            String ResourceStr = global::DorreTia.Utility.LanguageLibrary.FindResourceString(SModeName);
                            ComboBoxItem cbItem = new ComboBoxItem();
                            cbItem.Tag = iCode;
                            cbItem.Content = ResourceStr;
                            cbColorMode.Items.Add(cbItem);
                        }
                    }
                    if (global::DorreTia.Utility.ColorPresetModeStruct.VCPF4.ContainsKey(Appdata.HDRColor))
                        ItemString = global::DorreTia.Utility.ColorPresetModeStruct.VCPF4[Appdata.HDRColor];
                }
                else
                {
                    // HDR on without lsSHDR: the reverse of the HDR-off filter. Only colour names
                    // that match an HDR preset name or a CustomHDR name are kept, so bSkip being
                    // true below means keep.
                    for (int i = 0; i < ColorArray.Length; i++)
                    {
                        String ColorStr = ColorArray[i].ToString();
                        Boolean bSkip = false;

                        foreach (int iCode in global::DorreTia.Utility.ColorPresetModeStruct.HDRPresets)
                        {

                            if (global::DorreTia.Utility.ColorPresetModeStruct.VCPE2[iCode] == ColorStr)
                            {
                                bSkip = true;
                                break;
                            }
                        }

                        if (bSkip == false)
                        {
                            foreach (int iCode in global::DorreTia.Utility.ColorPresetModeStruct.CustomHDR)
                            {
                                String ModeName = global::DorreTia.Utility.ColorPresetModeStruct.VCPE2[iCode];
                                // CustomHDR names are first adjusted for this model by
                                // CheckSpecialCase, with no colour list passed.
                                global::DorreTia.Utility.ColorPresetModeStruct.CheckSpecialCase(ModelName, ref ModeName, null);
                                if(ModeName==ColorStr)
                                {
                                    bSkip = true;
                                    break;
                                }
                            }
                        }

                        if (bSkip == true)
                        {
                            ComboBoxItem cbItem = new ComboBoxItem();

                            String ResourceString = global::DorreTia.Utility.LanguageLibrary.FindResourceString(ColorStr);
                            cbItem.Content = ResourceString;
                            Int32 colorCode = global::DorreTia.Utility.ColorPresetModeStruct.FindColorE2Code(ColorStr);
                            cbItem.Tag = colorCode;
                            cbColorMode.Items.Add(cbItem);
                        }
                    }
                   
                    
                    
                    // In this branch the saved HDR mode is looked up in VCPE2; when lsSHDR has
                    // entries it is looked up in VCPF4.
                    if (global::DorreTia.Utility.ColorPresetModeStruct.VCPE2.ContainsKey(Appdata.HDRColor))
                        ItemString = global::DorreTia.Utility.ColorPresetModeStruct.VCPE2[Appdata.HDRColor];
                }
            }
            
           

            if (ItemString == null)
                ItemString = "";

            // Replaces the raw mode name with the localized text the items display, so the search
            // below compares like with like. In the VCPE2 cases, CheckSpecialCase first maps the
            // name for this model, this time given ColorArray.
            if (ItemString.Length > 0)
            {
                if (HDROn==false)
                {
                    String ModeName = global::DorreTia.Utility.ColorPresetModeStruct.VCPE2[Appdata.Color];
                    global::DorreTia.Utility.ColorPresetModeStruct.CheckSpecialCase(ModelName, ref ModeName, ColorArray);


                    ItemString = global::DorreTia.Utility.LanguageLibrary.FindResourceString(ModeName);
                }

                else
                {
                    if(lsSHDR.Count>0)
                    {
                        
                        String SModeName = global::DorreTia.Utility.ColorPresetModeStruct.VCPF4[Appdata.HDRColor];
                        ItemString = global::DorreTia.Utility.LanguageLibrary.FindResourceString(SModeName);
                    }
                    else
                    {
                        String ModeName = global::DorreTia.Utility.ColorPresetModeStruct.VCPE2[Appdata.HDRColor];
                        global::DorreTia.Utility.ColorPresetModeStruct.CheckSpecialCase(ModelName, ref ModeName, ColorArray);
                        ItemString = global::DorreTia.Utility.LanguageLibrary.FindResourceString(ModeName);
                    }
                }
                
            }

            //find in existing mode
            Boolean bFound = false;
            // Also serves as the fallback index: it stays 0 unless a match is found, so a failed
            // search ends on the first item.
            Int32 iFoundCode = 0;



            for (int i = 0; i < cbColorMode.Items.Count; i++)
            {
                if (((ComboBoxItem)cbColorMode.Items[i]).Content.ToString() == ItemString)
                {
                    bFound = true;
                    iFoundCode = i;
                    break;
                }
            }


            if (bFound)
            {
                cbColorMode.SelectedIndex = iFoundCode;
                return;
            }
            else
            {
                if (HDROn==false)
                {
                    
                    // HDR off fallback: selects the item showing this model's localized Standard
                    // mode, or index 0 when no item shows it.
                    string LocalAppName = "Standard";
                    global::DorreTia.Utility.ColorPresetModeStruct.CheckSpecialCase(ModelName, ref LocalAppName,null);
                    for (int i = 0; i < cbColorMode.Items.Count; i++)
                    {
                        if (((ComboBoxItem)cbColorMode.Items[i]).Content.ToString() == global::DorreTia.Utility.LanguageLibrary.FindResourceString(LocalAppName))
                        {

                            iFoundCode = i;
                            break;
                        }
                    }

                    cbColorMode.SelectedIndex = iFoundCode;

                   
                }
                else
                {
                  

                    // HDR on with lsSHDR: selects the position in lsSHDR of the first code other
                    // than 0x40. For example, lsSHDR {0x40, 5, 7} gives index 1, and a list
                    // holding only 0x40 gives 0. That position is used directly as the combo
                    // index.
                    if (lsSHDR.Count>0)
                    {
                        int iIdx = 0;
                        for(int i=0;i<lsSHDR.Count;i++)
                        {
                            if (lsSHDR[i] == 0x40)
                                continue;
                            else
                            {
                                iIdx = i;
                                break;
                            }
                        }
                        
                        {
                            cbColorMode.SelectedIndex = iIdx;

                        }
                    }
                    else
                        cbColorMode.SelectedIndex = 0;
                }

            }
            
        }

     



        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {


        }

        /// <summary>
        /// Returns the exe name stored by setInput. Tag is null before setInput runs, so calling
        /// this earlier throws.
        /// </summary>
        internal String getGridID()
        {
            return btnDel.Tag.ToString();
        }

        internal String getColorMode()
        {
            // The mode name the item shows. Throws when nothing is selected.
            return ((ComboBoxItem)cbColorMode.SelectedItem).Content.ToString();
        }

        /// <summary>
        /// Enables or disables the delete button and the combo box together. The button's
        /// background is reset to transparent on every call, whichever way it turns.
        /// </summary>
        internal void TurnOnOff(Boolean bTurnOn, Int32 Theme=0)
        {
            if (bTurnOn)
                btnDel.IsEnabled = true;
            else
                btnDel.IsEnabled = false;

            btnDel.Background = new SolidColorBrush(Colors.Transparent);

            if (bTurnOn)
                cbColorMode.IsEnabled = true;
            else
                cbColorMode.IsEnabled = false;
        }

        /// <summary>
        /// Marking the touch move as handled stops it from routing on to ancestor elements while
        /// the finger is on the combo box.
        /// </summary>
        private void cbColorMode_TouchMove(object sender, TouchEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Each opening keeps at most one subscription, which is removed only when a close request
        /// arrives while the drop-down is open.
        /// </summary>
        private void cbColorMode_DropDownOpened(object sender, EventArgs e)
        {
            // Removing before adding keeps repeated openings from stacking handlers; removing a
            // handler that is not attached does nothing.
            DDMExtension.DDMHandler.DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
            DDMExtension.DDMHandler.DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;
        }

        /// <summary>
        /// Expects args.Value to be a Dictionary&lt;string, dynamic&gt; with a Job entry. A wrong
        /// shape, a missing key or a failed conversion throws inside the try and is dropped by the
        /// empty catch. Only CloseOpenedComboBoxDropDown is acted on, and only when its flag
        /// converts to true.
        /// </summary>
        private void BasicRecieveEvent(global::DorreTia.Communication.CommunityDataStruct args)
        {
            try
            {
               
                global::DorreTia.Communication.TargetJob type = (global::DorreTia.Communication.TargetJob)((Dictionary<string, dynamic>)args.Value)["Job"];
                switch (type)
                {
                    case global::DorreTia.Communication.TargetJob.CloseOpenedComboBoxDropDown:
                        {

                            if (Convert.ToBoolean(((Dictionary<string, dynamic>)args.Value)["CloseOpenedComboBoxDropDown"]))
                            {
                                if (cbColorMode.IsDropDownOpen)
                                {
                                    cbColorMode.IsDropDownOpen = false;
                                    DDMExtension.DDMHandler.DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
                                }
                            }
                            break;
                        }

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Enter toggles the drop-down open or closed. Focus returns to the combo box either way,
        /// so later keys still reach it.
        /// </summary>
        private void cbColorMode_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (cbColorMode.IsDropDownOpen == false)
                {
                    cbColorMode.IsDropDownOpen = true;
                    cbColorMode.Focus();
                }
                else
                {
                    cbColorMode.IsDropDownOpen = false;
                    cbColorMode.Focus();
                }

            }
        }
    }
}
