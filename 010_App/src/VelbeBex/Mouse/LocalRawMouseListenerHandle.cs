namespace VelbeBex.Mouse
{
    /// <summary>
    /// Raw mouse motion in the form LocalMouseHandler takes it; SystemMouseHandler turns the
    /// raw hooker's event into it.
    /// </summary>
    static class LocalRawMouseListenerHandle
    {
        public class RawMouseMoveEventArgs : EventArgs
        {
            public RawMouseMoveEventArgs(int deltaX, int deltaY)
            {
                DeltaX = deltaX;
                DeltaY = deltaY;
            }

            public int DeltaX { get; }
            public int DeltaY { get; }
        }
    }
}
