using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Threading;
using App.Connection;
using App.Cluster;
using Resources;
using VelbeBex.DragDrop;
using VelbeBex.FileTransfer;

namespace App.Resume
{
    /// <summary>
    /// Coordinates a cross-machine drag: a tiny catcher form reads what is being dragged on this
    /// machine, and a larger starter form begins a local drag for files coming from another
    /// machine.
    /// </summary>
    internal class RemoteDragIndicator:IDragIndicator
    {
        public bool Enable { get; set; } = true;
        public bool IsDragStarted
        {
            get => _isDragStarted;
            // Every change of drag state, starting or ending, clears whatever the catcher form
            // last captured, so stale files are never returned by a later probe.
            set
            {
                _isDragStarted = value; 
                _getDragDataForm.Clear();
            }
        }

        public bool IsFakeDrag { get; set; } = false;


        /// <summary>
        /// The catcher is 20 by 20 pixels and nearly transparent, so it can sit under the cursor to
        /// receive drag data without being seen.
        /// </summary>
        private const int FileListCatcherFormSize = 20;
        private const int FakeDragStarterFormSize = 400;
        private readonly GetDragDataForm _getDragDataForm;
        private readonly TorritixDisplayManager24_Full _fakeDragStarterForm;
        private readonly IClusterOperations _remoteOp;
        private readonly IDownloadManager _downloadManager;
        private readonly IDownloadServer _downloadServer;
        private bool _isDragStarted = false;
        private DragData _fakeDragData;
        private System.Timers.Timer _hideGetDragDataFormTimer;

        public RemoteDragIndicator( IClusterOperations remoteOp, IDownloadManager downloadManager, IDownloadServer downloadServer)
        {
            _remoteOp = remoteOp;
            _downloadManager = downloadManager;
            _downloadServer = downloadServer;
            _getDragDataForm = new GetDragDataForm
            {
                TopMost = true,
                Width = FileListCatcherFormSize,
                Height = FileListCatcherFormSize,
                AllowDrop = true,
                Opacity = 0.01
            };
            _fakeDragStarterForm = new TorritixDisplayManager24_Full
            {
                TopMost = true,
                Width = 1200,
                Height = FakeDragStarterFormSize
            };
            // The starter form calls RequestDownload with the folder it resolves, which ties
            // downloads to the last data passed to StartFakeDrag.
            _fakeDragStarterForm.Init(this, RequestDownload);
            _hideGetDragDataFormTimer = new System.Timers.Timer(1000);
            // One-shot timer: each probe restarts it, so the catcher hides one second after the
            // last probe, not every second.
            _hideGetDragDataFormTimer.AutoReset = false;
            _hideGetDragDataFormTimer.Elapsed += OnTimedHideGetDragDataForm;
        }

        public DragData ProbeDragData(int x, int y)
        {
            if (!Enable)
            {
                Logger.LogDebug(StringResources.qc());
                _remoteOp.RaiseNotification(StringResources.mR());
                return null;
            }
            Logger.LogDebug(StringResources.qD() + x + StringResources.GetString170() + y);
            // Stopping the timer first keeps a pending hide from firing while the form is being
            // shown and read.
            _hideGetDragDataFormTimer.Stop();
            _getDragDataForm.AllowDrop = true;
            _getDragDataForm.Opacity = 0.01;
            _getDragDataForm.Show();
            SetFormLocation(x, y);
            var dragData = _getDragDataForm.GetData();
            // Only paths in a drag that carries files are offered to the download server, so the
            // other side can fetch exactly what was dragged.
            if (dragData is { HasFile: true })
            {
                _downloadServer?.SetWhiteListPaths(dragData.Files);
            }
            _hideGetDragDataFormTimer.Start();
            return dragData;
        }

        private void SetFormLocation(int x, int y)
        {
            // The form moves only when the cursor has left it, which avoids repositioning it on
            // every probe. For x=500, y=300 its top-left becomes 490, 290.
            if (!_getDragDataForm.Bounds.Contains(x,y))
            {
                _getDragDataForm.Location = new Point(x - _getDragDataForm.Size.Width / 2, y - _getDragDataForm.Size.Height / 2);
                Logger.LogDebug(StringResources.qd() + x + StringResources.GetString170() + y);
                Logger.LogDebug(StringResources.qE() + _getDragDataForm.Location + StringResources.GetString170() + _getDragDataForm.Size);
            }
        }

        public void CancelFakeDrag()
        {
            Logger.LogDebug(StringResources.qe());
            // The mouse button is released before the drag is cancelled, matching the press made
            // in StartFakeDrag.
            InputSimulator.MouseLeftUp();
            _fakeDragStarterForm.CancelDrag();
            _fakeDragStarterForm.Hide();
            IsDragStarted = false;
            IsFakeDrag = false;
        }

        public void SendDragData(DragData dragData)
        {
            
            if (!Enable)
            {
                Logger.LogDebug(StringResources.qc());
                return;
            }
            Logger.LogDebug(StringResources.qF());
            _remoteOp.StartDrag(dragData);
        }

        public void StartFakeDrag(DragData dragData)
        {
            if (!Enable)
            {
                Logger.LogDebug(StringResources.qc());
                return;
            }
            if (dragData == null)
            {
                Logger.LogError(StringResources.qf());
                return;
            }
            // A second fake drag is refused while one is flagged as running, so the stored data is
            // not replaced mid-drag.
            if (IsFakeDrag)
            {
                Logger.LogError(StringResources.qG());
                return;
            }
            _fakeDragData = dragData;
            // Runs on the WPF dispatcher because it shows a window and drives the mouse, which
            // must happen on the UI thread.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
            {
                var mousePosition = InputSimulator.GetCursorLocation();
                Logger.LogDebug(StringResources.Ru() + mousePosition.X + StringResources.ee() + mousePosition.Y);
                _fakeDragStarterForm.Show();
                SetFakeDragStarterFormLocation(mousePosition.X, mousePosition.Y);
                _fakeDragStarterForm.SetDragData(dragData);
                // Pressing the button only after the form is shown, positioned under the cursor
                // and given its data lets the press begin a drag from that form.
                InputSimulator.MouseLeftDown();
            }, DispatcherPriority.Normal);
        }

        private void SetFakeDragStarterFormLocation(int x, int y)
        {
            int offsetStep = 3;
            // Up to four attempts, for offsetStep 3 down to 0, to get the form under the cursor.
            // Moves can be clamped by the screen, so the loop is capped rather than waiting for
            // success.
            while (!_fakeDragStarterForm.Bounds.Contains(x, y))
            {
                _fakeDragStarterForm.Location = new Point(x - _fakeDragStarterForm.Width / 2, y - _fakeDragStarterForm.Height / 2);
                Logger.LogDebug(StringResources.qg() + _fakeDragStarterForm.Location + StringResources.GetString170() + _fakeDragStarterForm.Size+StringResources.qH()+offsetStep);
                offsetStep--;
                if (offsetStep<0)
                {
                    break;
                }
            }
        }

        public void SendFakeDragData()
        {
            if (!Enable)
            {
                Logger.LogDebug(StringResources.qc());
                return;
            }
            Logger.LogDebug(StringResources.qh());
            // Nothing is sent if no fake drag data has been stored yet.
            if (_fakeDragData == null)
            {
                return;
            }
            _remoteOp.StartDrag(_fakeDragData);
        }

        public void RequestDownload(string path)
        {
            if (_fakeDragData == null || !_fakeDragData.HasFile)
            {
                Logger.LogError(StringResources.qI());
                return;
            }
            var pathList = _fakeDragData.Files.Select(x => x.Path).ToList();
            // Asks the source client for every dragged file by its path on that client, with the
            // resolved drop folder as the target.
            _downloadManager?.Request(_fakeDragData.SourceClientId, pathList, path);
        }

        private void OnTimedHideGetDragDataForm(object sender, System.Timers.ElapsedEventArgs e)
        {
            Logger.LogDebug(StringResources.qi());
            // Raised on a timer thread pool thread, not the UI thread.
            _getDragDataForm.HideForm();
        }
    }
}
