using System;

namespace DDM2._0_UX.UI.UIComponent.NetworkKVM
{
    /// <summary>
    /// Marked serializable so instances can travel as drag-and-drop payload data.
    /// </summary>
    [Serializable]
    class NetworkKvmDragData
    {
        public enum Source
        {
            None = 0,
            ClientList = 1,
            PxPWindow = 2,
            MultipleDisplaysItem = 3
        }

        /// <summary>
        /// None means the drag source was never set.
        /// </summary>
        public Source DragSource = Source.None;

        /// <summary>
        /// Empty string, not null, when no client is involved.
        /// </summary>
        public string ClientId = string.Empty;
        public int SingleDisplayPosition = -1; //the 3x3 layout position in SingleDisplay when it's dragged
        public int MonitorSource = -1; //for SVP on WIN 7, we need this info to get the tooltip of the dragging item.
    }
}
