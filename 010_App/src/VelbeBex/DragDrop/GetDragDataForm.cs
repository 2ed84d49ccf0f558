using System.Windows.Forms;
using VelbeBex.FileTransfer;

namespace VelbeBex.DragDrop
{
    /// <summary>
    /// The catcher that sits under the cursor at a screen edge during a drag: the drag passing over
    /// it shows it the dragged data, and the files in it are kept (until Clear) for GetData. It
    /// takes no drop.
    /// </summary>
    public class GetDragDataForm : Form
    {
        private DragData _dragData;

        public GetDragDataForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            DragEnter += OnDrag;
            DragOver += OnDrag;
        }

        protected override bool ShowWithoutActivation => true;

        /// <summary>
        /// Null until a drag with files has passed over the form.
        /// </summary>
        public DragData GetData()
        {
            return _dragData;
        }

        public void Clear()
        {
            _dragData = null;
        }

        /// <summary>
        /// May be called from any thread.
        /// </summary>
        public void HideForm()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(Hide));
            }
            else
            {
                Hide();
            }
        }

        private void OnDrag(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
            if (_dragData == null && e.Data?.GetData(DataFormats.FileDrop) is string[] paths && paths.Length > 0)
            {
                var dragData = new DragData();
                dragData.Files.AddRange(paths.Select(p => new FileItem { Path = p, isDirectory = Directory.Exists(p) }));
                _dragData = dragData;
            }
        }
    }
}
