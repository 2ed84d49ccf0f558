using System.Windows.Controls;
using VelbeBex.Common;

namespace DDM2._0_UX.ViewPage.NetworkKVM
{
    /// <summary>A screen of the arrangement (RepositionScreen): the number of its place and its PC's name.</summary>
    public partial class RepositionScreenItem : UserControl
    {
        public RepositionScreenItem()
        {
            InitializeComponent();
        }

        public void SetClientNameID(SKvmStatusForUi.Client client)
        {
            ItemID.Text = (client.MultipleDisplaysPosition + 1).ToString();
            TitleTextBlock.Text = client.Name;
        }
    }
}
