using System.Windows.Forms;

namespace VelbeBex.DragDrop
{
    /// <summary>
    /// Starts the local half of a drag that came from another machine. It lies under the cursor,
    /// and the synthetic button press on it starts a drag of a marker file; the folder the marker
    /// is dropped into (found by FilePathCatcher) goes to the callback given to Init, which
    /// downloads the dragged files there.
    /// </summary>
    public class TorritixDisplayManager24_Full : Form
    {
        private IDragIndicator _indicator;
        private FilePathCatcher _catcher;
        private bool _cancel;

        public TorritixDisplayManager24_Full()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Opacity = 0.01;
            MouseDown += OnMouseDown;
            QueryContinueDrag += (sender, e) => { if (_cancel) e.Action = DragAction.Cancel; };
        }

        protected override bool ShowWithoutActivation => true;

        public void Init(IDragIndicator indicator, FilePathCatcher.SetDropPathDelegate setDropPath)
        {
            _indicator = indicator;
            _catcher = new FilePathCatcher(nameof(TorritixDisplayManager24_Full), setDropPath);
        }

        /// <summary>
        /// Each drag with files gets a fresh marker and fresh watchers.
        /// </summary>
        public void SetDragData(DragData dragData)
        {
            if (dragData?.HasFile != true)
            {
                return;
            }
            _catcher.Stop();
            _catcher.Start();
        }

        /// <summary>
        /// Ends a running drag without a drop.
        /// </summary>
        public void CancelDrag()
        {
            _cancel = true;
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || _indicator == null)
            {
                return;
            }
            _cancel = false;
            _indicator.IsDragStarted = true;
            _indicator.IsFakeDrag = true;
            // Runs until the button is released (the drop) or the drag is cancelled.
            DoDragDrop(new DataObject(DataFormats.FileDrop, new[] { _catcher.GetTempFilePath() }), DragDropEffects.Copy);
            _indicator.IsFakeDrag = false;
            _indicator.IsDragStarted = false;
            Hide();
        }
    }
}
