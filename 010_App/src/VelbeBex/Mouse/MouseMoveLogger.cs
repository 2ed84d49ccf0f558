/*
 * Logs bursts of pointer movement at verbose level. The first LogMove of a burst logs the current
 * pointer position and starts a 300 ms repeating timer. Later moves add to the running totals, and
 * the timer ends the burst after a tick with no new move. LogMove and the timer callback share the
 * counters under one lock.
 */
using VelbeBex.Common;
using App.Cluster;

namespace VelbeBex.Mouse
{
    class MouseMoveLogger
    {
        private readonly System.Timers.Timer _timer = new(300) { AutoReset = true };
        private readonly object _lock = new();
        private int _totalDx;
        private int _totalDy;
        private int _count;
        private bool _changed;
        public MouseMoveLogger()
        {
            _timer.Elapsed += OnTick;
        }
        public void LogMove(int dx, int dy)
        {
            lock (_lock)
            {
                if (_count == 0)
                    StartMoveTrace();
                _count++;
                _totalDx += dx;
                _totalDy += dy;
                _changed = true;
            }
        }
        private void StartMoveTrace()
        {
            var point = InputSimulator.GetCursorLocation();
            Logger.LogVerbose($"Mouse move start x={point.X} y={point.Y}");
            _timer.Start();
        }
        void OnTick(object source, System.Timers.ElapsedEventArgs e)
        {
            lock (_lock)
            {
                // A move since the last tick keeps the burst open, so a burst ends 300 to 600 ms
                // after its last move.
                if (_changed)
                {
                    _changed = false;
                    return;
                }

                StopMoveTrace();
            }
        }
        private void StopMoveTrace()
        {
            _timer.Stop();
            Logger.LogVerbose($"Mouse move stop dx={_totalDx} dy={_totalDy} count={_count}");
            _count = 0;
            _totalDx = _totalDy = 0;
        }
    }
}
