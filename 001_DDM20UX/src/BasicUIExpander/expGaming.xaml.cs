using System.Windows.Controls;

namespace DDM2._0_UX.BasicUIExpander
{
    /// <summary>The menu launcher's panel of gaming (BasicUI shows it in the user's order).</summary>
    public partial class expGaming : UserControl
    {
        public expGaming()
        {
            InitializeComponent();
        }
    }
}
