using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VelbeBex;
using VelbeBex.Common;

namespace DDM2._0_UX.UI.UIComponent.NetworkKVM
{
    /// <summary>
    /// A PC of a multiple-displays cluster at its place in the arrangement (Position, 0 to 3). Two
    /// PCs change places when one is dragged onto the other (SKvmControl.Swap).
    /// </summary>
    public partial class NetworkKvmMultipleDisplaysItemView : UserControl
    {
        private SKvmStatusForUi.Client _client;

        public int Position { get; set; }

        /// <summary>The number of PCs in the cluster.</summary>
        public int ClientAmount { get; set; }

        /// <summary>The item stands in the menu launcher's small picture, where nothing is dragged.</summary>
        public bool Expander { get; set; }

        public NetworkKvmMultipleDisplaysItemView()
        {
            InitializeComponent();
        }

        public void SetClient(SKvmStatusForUi.Client client)
        {
            _client = client;
            NumberText.Text = (Position + 1).ToString();
            NameText.Text = client.Name;
            IPText.Text = client.Ip?.Split(':')[0];
            Opacity = client.IsOnline ? 1 : 0.5;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton != MouseButtonState.Pressed || _client == null || Expander || ClientAmount < 2)
                return;
            var dragData = new NetworkKvmDragData
            {
                DragSource = NetworkKvmDragData.Source.MultipleDisplaysItem,
                ClientId = _client.Id,
                MonitorSource = _client.MonitorSource,
            };
            var data = new DataObject();
            data.SetData(DataFormats.GetDataFormat(typeof(NetworkKvmDragData).FullName).Name, dragData, false);
            DragDrop.DoDragDrop(this, data, DragDropEffects.Move);
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            if (e.Data.GetData(typeof(NetworkKvmDragData).FullName) is NetworkKvmDragData dragData && _client != null
                && !string.IsNullOrEmpty(dragData.ClientId) && dragData.ClientId != _client.Id)
                SKvmControl.GetInstance().Swap(dragData.ClientId, _client.Id);
        }
    }
}
