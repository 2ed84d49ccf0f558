using System.Runtime.InteropServices;

namespace VelbeBex.Clipboard
{
    /// <summary>
    /// Switches of clipboard sharing, and whether another program has written the clipboard.
    /// Enable is the cluster's content-transfer setting and Allow is off while the session is
    /// suspended: clipboard data from peers is applied only while both are on.
    /// </summary>
    public static class WindowsClipboard
    {
        private static uint _lastSequence = GetClipboardSequenceNumber();

        public static bool Enable { get; set; }

        public static bool Allow { get; set; } = true;

        /// <summary>
        /// True when the clipboard was written by anyone else since this program last wrote it or
        /// last asked, so one outside copy is reported once (Windows' clipboard sequence number).
        /// </summary>
        public static bool HasChangedByExternalApp
        {
            get
            {
                uint sequence = GetClipboardSequenceNumber();
                bool changed = sequence != _lastSequence;
                _lastSequence = sequence;
                return changed;
            }
        }

        /// <summary>
        /// Called after this program has written the clipboard.
        /// </summary>
        internal static void MarkOwnChange()
        {
            _lastSequence = GetClipboardSequenceNumber();
        }

        [DllImport("user32.dll")]
        private static extern uint GetClipboardSequenceNumber();
    }
}
