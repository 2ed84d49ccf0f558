using System.Drawing;
using App.Connection;
using VelbeBex.Monitor;

namespace VelbeBex.Mouse.Boundary
{
    /// <summary>
    /// Single display: the clients share one monitor and are lined up by their single-display
    /// position (first monitor window). Leaving that monitor at its left or right side makes the
    /// nearest online client on that side active; the pointer enters it at the opposite side, at
    /// the same height.
    /// </summary>
    class SingleDisplaysBoundary : IGridMap
    {
        private Rectangle _screen;
        private string _leftClientId;
        private string _rightClientId;

        public void InitLayout(ClusterDataForBoundary clusterData)
        {
            var monitor = PositionManager.GetInstance().GetDpiInfos().FirstOrDefault(i => i.DeviceName == clusterData.DeviceName)
                ?? PositionManager.GetInstance().GetSelectedMonitorDpiInfos();
            _screen = monitor?.GetRealCoordinate() ?? Rectangle.Empty;
            int local = Position(clusterData.Local);
            var others = clusterData.ClientsInOrder
                .Where(c => c.Item3 && c.Item1 != clusterData.Local.ClientId && Position(c.Item2) >= 0)
                .Select(c => (Id: c.Item1, Position: Position(c.Item2)))
                .ToList();
            _leftClientId = others.Where(c => c.Position < local).OrderByDescending(c => c.Position).Select(c => c.Id).FirstOrDefault();
            _rightClientId = others.Where(c => c.Position > local).OrderBy(c => c.Position).Select(c => c.Id).FirstOrDefault();
            if (local < 0)
            {
                _leftClientId = _rightClientId = null;
            }
        }

        private static int Position(Common.Proto.ClientInfo client)
        {
            return client.MonitorWindows.Count > 0 ? client.MonitorWindows[0] : -1;
        }

        public bool IsValid(int screenX, int screenY)
        {
            return !_screen.IsEmpty && !_screen.Contains(screenX, screenY);
        }

        public BoundaryCheckResult GetCell(int screenX, int screenY)
        {
            if (!IsValid(screenX, screenY))
            {
                return new BoundaryCheckResult();
            }
            float y = Math.Clamp((float)(screenY - _screen.Top) / _screen.Height, 0, 1);
            if (screenX < _screen.Left && _leftClientId != null)
            {
                return new BoundaryCheckResult { Crossed = true, NewClientId = _leftClientId, StartPercentX = 1, StartPercentY = y };
            }
            if (screenX >= _screen.Right && _rightClientId != null)
            {
                return new BoundaryCheckResult { Crossed = true, NewClientId = _rightClientId, StartPercentX = 0, StartPercentY = y };
            }
            return new BoundaryCheckResult();
        }

        public override string ToString()
        {
            return $"Single display boundary: screen={_screen} left={_leftClientId != null} right={_rightClientId != null}";
        }
    }
}
