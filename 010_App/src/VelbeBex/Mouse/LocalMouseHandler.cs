using App.Cluster;
using App.Resume;
using VelbeBex.Common.Proto;
using VelbeBex.DragDrop;
using VelbeBex.Mouse.Boundary;

namespace VelbeBex.Mouse
{
    /// <summary>
    /// What a local mouse event does. While this machine is active, a move over the edge of the
    /// screen layout makes the client behind that edge active; with the left button held only a
    /// drag of files crosses, and its file list goes along. While another machine is active every
    /// button and wheel event is sent there and swallowed here, and motion goes as raw deltas
    /// (OnRawMouseMove), the local cursor staying where it is.
    /// </summary>
    class LocalMouseHandler
    {
        private const int WM_MOUSEMOVE = 0x200;
        private const int WM_LBUTTONDOWN = 0x201;
        private const int WM_LBUTTONUP = 0x202;
        private const int WM_RBUTTONDOWN = 0x204;
        private const int WM_RBUTTONUP = 0x205;
        private const int WM_MBUTTONDOWN = 0x207;
        private const int WM_MBUTTONUP = 0x208;
        private const int WM_MOUSEWHEEL = 0x20A;

        private readonly IClusterOperations _core;
        private readonly RemoteDragIndicator _dragHandler;
        private readonly BoundaryCheckHandler _boundary = new();
        private readonly MouseMoveLogger _moveLogger = new();
        private volatile bool _redirect;

        public LocalMouseHandler(IClusterOperations core, RemoteDragIndicator dragHandler)
        {
            _core = core;
            _dragHandler = dragHandler;
        }

        public void UpdateBoundary(Common.Cluster cluster, int pbpLayout)
        {
            _boundary.Setup(_core, cluster, pbpLayout);
        }

        /// <summary>
        /// This machine has become active: the boundary follows the cluster and input stays here.
        /// </summary>
        public void DisableRedirect(Common.Cluster cluster, int pbpLayout)
        {
            UpdateBoundary(cluster, pbpLayout);
            _redirect = false;
        }

        public void EnableRedirect()
        {
            _redirect = true;
        }

        /// <summary>
        /// From the low-level hook: true swallows the event. Injected events count while this
        /// machine is active (a peer's moves arrive that way) and pass by while redirecting.
        /// </summary>
        public bool OnMouseEvent(bool isInjected, int message, int x, int y, int mouseData)
        {
            if (_redirect)
            {
                return !isInjected && Redirect(message, mouseData);
            }
            if (message == WM_LBUTTONDOWN)
            {
                _dragHandler.IsDragStarted = true;
            }
            else if (message == WM_LBUTTONUP)
            {
                _dragHandler.IsDragStarted = false;
            }
            else if (message == WM_MOUSEMOVE && _boundary.IsValid(x, y))
            {
                return Cross(x, y);
            }
            return false;
        }

        public void OnRawMouseMove(object sender, LocalRawMouseListenerHandle.RawMouseMoveEventArgs e)
        {
            if (!_redirect)
            {
                return;
            }
            if (Logger.VERBOSE_MOUSE)
            {
                _moveLogger.LogMove(e.DeltaX, e.DeltaY);
            }
            _core.SendMouseCommand(CommandMouse.Types.SubType.Move, e.DeltaX, e.DeltaY, 0);
        }

        private bool Cross(int x, int y)
        {
            BoundaryCheckResult result = _boundary.GetCell(x, y);
            if (!result.Crossed)
            {
                return false;
            }
            DragData dragData = null;
            if (_dragHandler.IsDragStarted && !_dragHandler.IsFakeDrag)
            {
                // The catcher needs a few moves at the edge before the drag shows it the files;
                // until then, or when no files are dragged, the pointer stays here.
                dragData = _dragHandler.ProbeDragData(x, y);
                if (dragData is not { HasFile: true })
                {
                    return false;
                }
                dragData.SourceClientId = _core.GetLocalClient().ClientId;
            }
            if (dragData != null)
            {
                // Escape ends the drag here, so its drop can't land on this machine; the peer
                // starts its own drag of the files.
                InputSimulator.SendKeyDown(27);
                InputSimulator.SendKeyUp(27);
            }
            _core.ChangeActiveByMouseCrossing(result.NewClientId, result.StartPercentX, result.StartPercentY);
            if (dragData != null)
            {
                _dragHandler.SendDragData(dragData);
            }
            else if (_dragHandler.IsFakeDrag)
            {
                // A drag that came from a peer goes on to the next machine and ends here.
                _dragHandler.SendFakeDragData();
                _dragHandler.CancelFakeDrag();
            }
            return true;
        }

        private bool Redirect(int message, int mouseData)
        {
            CommandMouse.Types.SubType type;
            switch (message)
            {
                case WM_LBUTTONDOWN: type = CommandMouse.Types.SubType.LeftDown; break;
                case WM_LBUTTONUP: type = CommandMouse.Types.SubType.LeftUp; break;
                case WM_RBUTTONDOWN: type = CommandMouse.Types.SubType.RightDown; break;
                case WM_RBUTTONUP: type = CommandMouse.Types.SubType.RightUp; break;
                case WM_MBUTTONDOWN: type = CommandMouse.Types.SubType.MiddleDown; break;
                case WM_MBUTTONUP: type = CommandMouse.Types.SubType.MiddleUp; break;
                case WM_MOUSEWHEEL:
                    // The wheel delta is the high word of mouseData.
                    _core.SendMouseCommand(CommandMouse.Types.SubType.Wheel, 0, 0, (short)(mouseData >> 16));
                    return true;
                default:
                    // Moves (sent as raw deltas) and buttons the protocol has no type for.
                    return true;
            }
            _core.SendMouseCommand(type, 0, 0, 0);
            return true;
        }
    }
}
