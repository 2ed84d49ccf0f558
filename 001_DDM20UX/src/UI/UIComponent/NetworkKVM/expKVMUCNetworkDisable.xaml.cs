/*
 * Code-behind for a user control that only loads its XAML-defined content and holds no logic or
 * state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace DDM2._0_UX.UI.UIComponent.NetworkKVM
{
    public partial class expKVMUCNetworkDisable : UserControl
    {
        public expKVMUCNetworkDisable()
        {
            InitializeComponent();
        }
    }
}
