using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace VelbeBex.Clipboard
{
    /// <summary>
    /// The Windows clipboard behind IClipboard. The clipboard wants an STA thread and callers come
    /// from network threads, so each call runs on a short-lived STA thread. Data from peers is
    /// written only while WindowsClipboard.Enable and Allow are both on.
    /// </summary>
    public class ClipboardAccess : IClipboard
    {
        public static ClipboardAccess Instance { get; } = new();

        /// <summary>
        /// The client whose data was written last.
        /// </summary>
        private string _sourceClientId = string.Empty;

        /// <summary>
        /// Windows' data object answers only on its own thread, so its text, rich text and image
        /// are read there into a data object that any thread can read.
        /// </summary>
        public IDataObject GetData()
        {
            return RunSta(() =>
            {
                IDataObject data = System.Windows.Forms.Clipboard.GetDataObject();
                if (data == null)
                {
                    return null;
                }
                var copy = new DataObject();
                foreach (string format in new[] { DataFormats.UnicodeText, DataFormats.Rtf, DataFormats.Bitmap })
                {
                    if (data.GetData(format) is object value)
                    {
                        copy.SetData(format, value);
                    }
                }
                return (IDataObject)copy;
            });
        }

        public void SetData(IDataObject obj)
        {
            if (!WindowsClipboard.Enable || !WindowsClipboard.Allow)
            {
                return;
            }
            // copy: true leaves the data on the clipboard after the thread has ended.
            RunSta(() => { System.Windows.Forms.Clipboard.SetDataObject(obj, true); return obj; });
            WindowsClipboard.MarkOwnChange();
        }

        public void SetSourceClientId(string sourceClientId)
        {
            _sourceClientId = sourceClientId;
        }

        private static T RunSta<T>(Func<T> action)
        {
            T result = default;
            ExceptionDispatchInfo error = null;
            var thread = new Thread(() =>
            {
                try { result = action(); }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            error?.Throw();
            return result;
        }
    }
}
