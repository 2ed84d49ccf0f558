/*
 * Passes raw pointer motion events from the hook to the inherited local handler, in that handler's
 * own event type.
 */
using static ShareMouseUtility.KVM.RawMouseHooker;
using App.Cluster;

namespace VelbeBex.Mouse
{
    class SystemMouseHandler : LocalMouseHandler
    {
        public SystemMouseHandler(IClusterOperations remoteOperation, App.Resume.RemoteDragIndicator dragHandler) : base(remoteOperation, dragHandler) { }

        public void OnRawMouseMove(object sender, RawMouseMoveEventArgs e)
        {
            // Only the X and Y deltas are carried into the new event.
            LocalRawMouseListenerHandle.RawMouseMoveEventArgs args = new LocalRawMouseListenerHandle.RawMouseMoveEventArgs(e.DeltaX, e.DeltaY);
            OnRawMouseMove(sender, args);
        }
    }
}
