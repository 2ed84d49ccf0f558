using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DDMExtension.Utility;
using DDMextension.VelbeBex;
using DorreTia.Utility;
using VelbeBex.Common;

namespace DDM2._0_UX.UI.UIComponent.NetworkKVM
{
    /// <summary>
    /// A window of the monitor's PbP layout on the network KVM page: the PC shown in it, whether it
    /// is online, and arrows to the windows beside it. An arrow, or a PC dragged here from the
    /// client list or from another window, puts the PC into this window
    /// (DDMSKvmSystemManager: the monitor swaps the two windows, or this window takes the PC's input).
    /// </summary>
    public partial class NetworkKvmPxPWindowView : UserControl
    {
        private SKvmStatusForUi.Client _client;
        private Action _waiting;

        /// <summary>The window's number in the layout, 0 to 3.</summary>
        public int Position { get; set; }

        public InputSelectStructure.PxPModeNames getNetworkKvmPxPMode { get; set; }

        /// <summary>The window stands in the menu launcher's small picture, which shows no arrows.</summary>
        public bool Expander { get; set; }

        public NetworkKvmPxPWindowView()
        {
            InitializeComponent();
        }

        public void SetClient(SKvmStatusForUi.Client client)
        {
            _client = client;
            NameText.Text = client.Name;
            var names = InputSelectStructure.GetInputSourceNameDefault(MISCEX.GetMonitorInfo());
            InputText.Text = names != null && names.TryGetValue(client.MonitorSource, out string input) ? input : string.Empty;
            ConnectIcon.Opacity = client.IsOnline ? 1 : 0.4;
        }

        /// <summary>The arrows of the sides that have a window beside them, each to that window.</summary>
        public void SetArrowInfo(List<ArrowInfo> arrows)
        {
            foreach (var (button, side) in Arrows())
            {
                var arrow = arrows?.FirstOrDefault(a => a.Side == side);
                button.Tag = arrow?.Target;
                button.Visibility = arrow != null && !Expander ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public void AllArrowimgCollapsed()
        {
            foreach (var (button, _) in Arrows())
                button.Visibility = Visibility.Collapsed;
        }

        public void SetGearPosition(GearPosition position)
        {
            Place(GearIcon, position == GearPosition.None, position == GearPosition.LeftBottom, true);
        }

        public void SetConnectDisconnectIconPosition(ConnectDisconnectIconPosition position)
        {
            Place(ConnectIcon, position == ConnectDisconnectIconPosition.None, position == ConnectDisconnectIconPosition.LeftBottom,
                position != ConnectDisconnectIconPosition.RightTop);
        }

        /// <summary>Shown while the monitor changes its windows (the page's spinner).</summary>
        public void SetWaitingDialog(Action waiting)
        {
            _waiting = waiting;
        }

        private static void Place(FrameworkElement icon, bool none, bool left, bool bottom)
        {
            icon.Visibility = none ? Visibility.Collapsed : Visibility.Visible;
            icon.HorizontalAlignment = left ? HorizontalAlignment.Left : HorizontalAlignment.Right;
            icon.VerticalAlignment = bottom ? VerticalAlignment.Bottom : VerticalAlignment.Top;
        }

        private (Button, Dock)[] Arrows() =>
            new[] { (ArrowLeft, Dock.Left), (ArrowRight, Dock.Right), (ArrowUp, Dock.Top), (ArrowDown, Dock.Bottom) };

        private void Arrow_Click(object sender, RoutedEventArgs e)
        {
            if (((Button)sender).Tag is int target)
                MoveHere(target, -1);
        }

        /// <summary>The PC in window from (or, from no window, the input source) into this window.</summary>
        private void MoveHere(int from, int source)
        {
            _waiting?.Invoke();
            int position = Position;
            Task.Run(() =>
            {
                if (from >= 0)
                    DDMSKvmSystemManager.GetInstance().SwapSingleDisplayPositions(from, position);
                else
                    DDMSKvmSystemManager.GetInstance().SetSingleDisplayPosition(position, source);
            });
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton != MouseButtonState.Pressed || _client == null || Expander)
                return;
            var dragData = new NetworkKvmDragData
            {
                DragSource = NetworkKvmDragData.Source.PxPWindow,
                ClientId = _client.Id,
                SingleDisplayPosition = Position,
                MonitorSource = _client.MonitorSource,
            };
            var data = new DataObject();
            data.SetData(DataFormats.GetDataFormat(typeof(NetworkKvmDragData).FullName).Name, dragData, false);
            DragDrop.DoDragDrop(this, data, DragDropEffects.Move);
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            if (e.Data.GetData(typeof(NetworkKvmDragData).FullName) is not NetworkKvmDragData dragData || dragData.SingleDisplayPosition == Position)
                return;
            if (dragData.SingleDisplayPosition >= 0)
                MoveHere(dragData.SingleDisplayPosition, -1);
            else if (dragData.MonitorSource >= 0)
                MoveHere(-1, dragData.MonitorSource);
        }
    }
}
