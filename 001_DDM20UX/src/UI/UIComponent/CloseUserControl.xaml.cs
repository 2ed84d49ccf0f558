/*
 * Closes the window holding this control when its close button is clicked, unless the network KVM
 * settings page flags the cluster name as blank or duplicated, in which case a warning dialog is
 * shown and the window stays open.
 */
using ModernWpf.Controls;
using System.Windows;
using System.Windows.Controls;

namespace DDM2._0_UX.UI.UIComponent
{
    /// <summary>
    /// 桌面刻录菜单中， Open File 和 Open Dir用到的二级菜单，标题+关闭按钮
    /// </summary>
    public partial class CloseUserControl : UserControl
    {
        /// <summary>
        /// Static, so every instance shares one dialog reference, and each warning replaces it.
        /// </summary>
        private static ViewPage.ShowMsgDialog dialog;

        public CloseUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 点击关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TitleBarButton_Click(object sender, RoutedEventArgs e)
        {
            // Blank is checked first, so a blank name only ever shows the empty-name warning.
            if(ViewPage.NetworkKVM.NetworkKvmSettingPage.IsNullOrWhiteSpace)
            {
                showWarning("NetworkKvmManageClusterEmptyNameError");   //彈出空白名稱的警告
            }
            else if(ViewPage.NetworkKVM.NetworkKvmSettingPage.IsDuplicateClusterName)
            {
                showWarning("NetworkKvmManageClusterDuplicateNameError");   //彈出重複名稱的警告
            }
            else
            {
                Window parentWin = Window.GetWindow(this);
                parentWin.Close();
            }
        }

        private async void showWarning(string error)
        {
            dialog = new ViewPage.ShowMsgDialog();
            // The error string is a resource key, and FindResource throws if no resource has that
            // key.
            var content = FindResource(error) as string;
            dialog.SetButton("OK", "");
            var res = await dialog.ShowDialog("", content, false, "", "OK");
        }

    }

}
