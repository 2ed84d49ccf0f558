/*
 * Shows one function slot of a launcher menu: setInput labels it with a one-based number, fills a
 * combo box with localized names of the supported functions, preselects one and tags the combo box
 * and delete button with the slot index. The getters then read that index and the chosen text
 * back.
 */
using DorreTia.Utility;
using DDM2._0_UX.ViewPage;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DDM2._0_UX.UIComponent
{
    /// <summary>
    /// MenuLauncherConfigGrid.xaml 的互動邏輯
    /// </summary>
    public partial class MenuLauncherConfigGrid : UserControl
    {
        public MenuLauncherConfigGrid()
        {
            InitializeComponent();
        }
        //id start from 0
        internal void setInput(String modelname ,int FuncNum, String[] TotaltFuncs, List<int> TotalSupportFuncs, int InitFunc, Boolean deleteEnable)
        {
            // FuncNum is zero-based, so slot 0 is shown as the label followed by 1.
            FunctionName.Text = LanguageLibrary.FindResourceString("MLConfigFunc") + " " + (FuncNum + 1).ToString();
            cbFunctionItem.Tag = FuncNum;
            // Each entry of TotalSupportFuncs indexes MonitorCategoryTable.totalFuncs to get a
            // resource key, and the list order sets the item order.
            for (int i = 0; i < TotalSupportFuncs.Count; ++i)
            {
                String tmpFun = MonitorCategoryTable.totalFuncs[TotalSupportFuncs[i]];
                String sFunc;

                // For IsUPSeries models the brightness-and-contrast key shows the luminance text;
                // the selection step below repeats this swap so both texts match.
                if (MonitorCategoryTable.IsUPSeries(modelname) && tmpFun == "lbBrightnessAndContrast")
                {
                    sFunc = LanguageLibrary.FindResourceString("lbLuminance");
                }
                else
                {
                    sFunc = LanguageLibrary.FindResourceString(tmpFun);
                }
                cbFunctionItem.Items.Add(sFunc);
            }
            // Selection uses the TotaltFuncs parameter rather than the table and matches by
            // localized text, so text absent from the items selects nothing.
            if (MonitorCategoryTable.IsUPSeries(modelname) && TotaltFuncs[InitFunc] == "lbBrightnessAndContrast")
            {
                cbFunctionItem.SelectedItem = LanguageLibrary.FindResourceString("lbLuminance");
            }
            else
            {
                cbFunctionItem.SelectedItem = LanguageLibrary.FindResourceString(TotaltFuncs[InitFunc]);
            }

            if (!deleteEnable)
                btnDelete.Visibility = Visibility.Collapsed;
            btnDelete.Tag = FuncNum.ToString();
        }

        internal int getGridID()
        {
            return Convert.ToInt32(cbFunctionItem.Tag);
        }

        internal string getFuncItem()
        {
            return cbFunctionItem.SelectedItem.ToString();
        }

        internal void SetFuncItem(String Item)
        {
            cbFunctionItem.SelectedItem = Item;
        }

        private void cbFunctionItem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {

        }

        internal string getDelGridID()
        {
            return btnDelete.Tag.ToString();
        }

        private void cbFunctionItem_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter toggles the drop-down either way and puts focus back on the combo box so later
            // key presses still reach it.
            if (e.Key == System.Windows.Input.Key.Enter)
            {   // 將使用者選擇的 ComboBox 項目顯示出來

                if (!cbFunctionItem.IsDropDownOpen)
                {
                    cbFunctionItem.IsDropDownOpen = true;
                    // 設置焦點到ComboBox控件
                    cbFunctionItem.Focus();
                }
                else
                {
                    cbFunctionItem.IsDropDownOpen = false;
                    // 設置焦點到ComboBox控件
                    cbFunctionItem.Focus();
                }
            }
        }
    }
}
