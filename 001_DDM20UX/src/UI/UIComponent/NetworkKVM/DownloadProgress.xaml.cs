/*
 * Shows a window listing file downloads and their progress, fed from any thread through Update.
 * Update queues each report into a blocking collection. A background loop drains that collection
 * into the shared fileList, adding new rows or raising progress and status, then signals an event.
 * A second loop, woken by that event, removes finished or cleared rows, renumbers the rest and
 * pushes adds and refreshes into FileListView on the dispatcher. Both loops, the row button and
 * the closing handler coordinate through ToAdd, ToRefresh and ToRemove flags on fileList items,
 * guarded by a single ReaderWriterLockSlim, and an emptied list hides the window after a debounce.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using VelbeBex;
using VelbeBex.Common;
using Microsoft.Toolkit.Uwp.Notifications;
using System.ComponentModel;
using DorreTia;
using System.Collections.Concurrent;
using System.Threading;
using System.Drawing;
using DorreTia.Utility;
using System.Timers;

namespace DDM2._0_UX.UI.UIComponent.NetworkKVM
{
    /// <summary>
    /// DownloadProgress.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DownloadProgress : Window
    {
        /// <summary>
        /// Raised when the user cancels a running download from its row; the argument carries the
        /// row's request id, host and paths with status Canceled.
        /// </summary>
        public event EventHandler<SKvmFileNotifyFromUI?>? DownloadProgressChanged;

        /// <summary>
        /// Pending hide of the empty window: Debounce creates it, each refresh pass stops it, and
        /// it clears itself when it fires.
        /// </summary>
        private System.Timers.Timer? hideDebounceTimer;

        /// <summary>
        /// Guards fileList and the flags on its items. Code takes the upgradeable read lock and
        /// steps up to the write lock only to mutate; ReaderWriterLockSlim allows that upgrade, and
        /// only one thread can hold the upgradeable lock at a time.
        /// </summary>
        private ReaderWriterLockSlim readerWriterLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Model of the rows in display order; the refresh loop inserts each new item into
        /// FileListView at its own index here, which keeps the two in step.
        /// </summary>
        private List<FileDownloadProgress> fileList = new List<FileDownloadProgress>();
        /// <summary>
        /// Hand-off between Update, which may run on any thread, and UpdateFileListThread, which
        /// consumes it.
        /// </summary>
        private BlockingCollection<FileDownloadProgress> bc = new BlockingCollection<FileDownloadProgress>();
        private CancellationTokenSource cts = new CancellationTokenSource();
        /// <summary>
        /// Wakes RefreshUiThread; being auto-reset, several Set calls before one wait collapse into
        /// a single pass.
        /// </summary>
        private AutoResetEvent updateUiEvent = new AutoResetEvent(false);

        /// <summary>
        /// When false, Window_Closing cancels the close; CloseEnable and CloseDisable toggle it.
        /// </summary>
        private bool IsCloseEnabled = true;
        /// <summary>
        /// True from the start of Window_Closing's cleanup until its delayed second stage ends, so
        /// repeated close attempts don't redo it.
        /// </summary>
        private bool closing = false;

        public DownloadProgress()
        {
            InitializeComponent();

            // Each worker loop blocks on its own wait, so neither ties up the dispatcher.
            Task.Factory.StartNew(() => {
                RefreshUiThread();
            }, cts.Token);

            Task.Factory.StartNew(() => {
                UpdateFileListThread();
            }, cts.Token);
        }

        /// <summary>
        /// Called with each progress report. It shows the window, queues a snapshot for the list
        /// loop, and if the matching row already holds a different status, writes that status back
        /// into e so the caller sees it, for example Canceled after the user clicked the row's
        /// button.
        /// </summary>
        public void Update(object? sender, SKvmFileDownloadForUi e)
        {
            // Invoke is synchronous, so the window is shown before the report is queued.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => {
                Show();
            }), DispatcherPriority.Normal);

            // Example: 3 of 12 bytes gives 25; an empty file is whole.
            int percentage = e.Size == 0 ? 100 : (int)(e.Downloaded * 100 / e.Size);
            bc.Add(new FileDownloadProgress()
            {
                RequestId = e.RequestId,
                Host = e.Host,
                SrcPath = e.SrcPath,
                DestPath = e.DestPath,
                Status = e.Status,
                ProgressBarValue = percentage
            });

            readerWriterLock.EnterUpgradeableReadLock();
            try
            {
                // Matches on RequestId as well as host and paths, whereas the list loop matches on
                // host and paths alone.
                var update = fileList.Find(x => x.RequestId == e.RequestId && x.Host == e.Host && x.SrcPath == e.SrcPath && x.DestPath == e.DestPath);
                if (update != null && e.Status != update.Status)
                {
                    Logger.LogLine(LogLevel.INFO, $"[DLP] return: {update.Host}:{update.SrcPath} -> {update.DestPath} {update.Percentage} {e.Status}->{update.Status} {percentage}%");
                    e.Status = update.Status;
                }
            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Consumer loop: blocks for one report, then drains whatever else is queued, applying each
        /// to fileList before signalling the refresh loop.
        /// </summary>
        private void UpdateFileListThread()
        {
            while (!cts.IsCancellationRequested)
            {
                int loopCount = 0;
                // During a burst the refresh loop is signalled every 21 items so the view keeps
                // moving; with 50 queued items it fires after the 21st and the 42nd, then once
                // more after the drain.
                int maxLoopCount = 20;
                FileDownloadProgress update = bc.Take();
                do 
                { 
                    readerWriterLock.EnterUpgradeableReadLock();
                    try
                    {
                        // Rows are keyed by host, source and destination, so a later report for
                        // the same triple updates the existing row instead of adding another.
                        var item = fileList.Find(x => x.Host == update.Host && x.SrcPath == update.SrcPath && x.DestPath == update.DestPath);
                        if (item == null)
                        {
                            Logger.LogLine(LogLevel.INFO, $"[DLP] add {update.Host}:{update.SrcPath} -> {update.DestPath} {update.Percentage} {update.Status}");
                            // Numbered by position when added, for example the fourth row gets
                            // "4."; the refresh loop renumbers after removals.
                            update.No = $"{fileList.Count + 1}.";
                            update.ToAdd = true;
                            readerWriterLock.EnterWriteLock();
                            try
                            {
                                fileList.Add(update);
                            }
                            finally
                            {
                                readerWriterLock.ExitWriteLock();
                            }
                        }
                        else
                        {
                            // Only rows still Downloading accept changes, so a row set to Canceled
                            // by the user or by closing stays frozen.
                            if (item.Status == SKvmFileDownloadForUi.DownloadStatus.Downloading)
                            {
                                // Progress only moves forward; a stale report with a lower value
                                // is ignored.
                                if (update.ProgressBarValue > item.ProgressBarValue)
                                {
                                    readerWriterLock.EnterWriteLock();
                                    try
                                    {
                                        item.ProgressBarValue = update.ProgressBarValue;
                                        item.ToRefresh = true;
                                    }
                                    finally
                                    {
                                        readerWriterLock.ExitWriteLock();
                                    }
                                }
                                if (item.Status != update.Status)
                                {
                                    Logger.LogLine(LogLevel.INFO, $"[DLP] update status {item.Host}:{item.SrcPath} -> {item.DestPath} {item.Percentage} {item.Status} -> {update.Status}");
                                    readerWriterLock.EnterWriteLock();
                                    try
                                    {
                                        item.Status = update.Status;
                                        item.ToRefresh = true;
                                    }
                                    finally
                                    {
                                        readerWriterLock.ExitWriteLock();
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        readerWriterLock.ExitUpgradeableReadLock();
                    }
                    if (++loopCount > maxLoopCount)
                    {
                        loopCount = 0;
                        updateUiEvent.Set();
                    }
                } while (bc.TryTake(out update));
                updateUiEvent.Set();
            }
        }

        /// <summary>
        /// Refresh loop, woken by updateUiEvent. Each pass removes rows flagged ToRemove from the
        /// view and renumbers the rest, then drops them from fileList and flags rows at 100 percent
        /// for the next pass. It then schedules a hide if the view is empty and pushes adds and
        /// refreshes to the view.
        /// </summary>
        private void RefreshUiThread()
        {
            while (!cts.IsCancellationRequested)
            {
                updateUiEvent.WaitOne();
                // Cancels any pending hide; it is rearmed below only if the view is still empty
                // after this pass's removals.
                hideDebounceTimer?.Stop();

                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => {
                    readerWriterLock.EnterUpgradeableReadLock();
                    try
                    {
                        int deleteCount = 0;
                        for (int i = 0; i < fileList.Count; i++)
                        {
                            if (fileList[i].ToRemove)
                            {
                                Logger.LogLine(LogLevel.INFO, $"[DLP] UI - remove {fileList[i].Host}:{fileList[i].SrcPath} -> {fileList[i].DestPath}");
                                FileListView.Items.Remove(fileList[i]);
                                deleteCount++;
                            }
                            else if (deleteCount > 0)
                            {
                                readerWriterLock.EnterWriteLock();
                                try
                                {
                                    // Example: with rows A, B, C and B flagged, B is removed with
                                    // deleteCount 1, and C becomes "2." since 2 + 1 - 1 = 2.
                                    fileList[i].No = $"{i + 1 - deleteCount}.";
                                    fileList[i].ToRefresh = true;
                                }
                                finally
                                {
                                    readerWriterLock.ExitWriteLock();
                                }
                            }
                        }
                    }
                    finally
                    {
                        readerWriterLock.ExitUpgradeableReadLock();
                    }
                }), DispatcherPriority.Normal);

                readerWriterLock.EnterWriteLock();
                try
                {
                    // Runs after the dispatcher step, whose renumbering relied on the flagged
                    // items still holding their positions.
                    fileList.RemoveAll(x => x.ToRemove);
                }
                finally
                {
                    readerWriterLock.ExitWriteLock();
                }

                readerWriterLock.EnterUpgradeableReadLock();
                try
                {
                    foreach (var item in fileList)
                    {
                        // Completed rows are only flagged here; the Set makes the next wait return
                        // at once, and that pass removes them from view and list.
                        if (item.ProgressBarValue >= 100)
                        {
                            readerWriterLock.EnterWriteLock();
                            try
                            {
                                item.ToRemove = true;
                                updateUiEvent.Set();
                            }
                            finally
                            {
                                readerWriterLock.ExitWriteLock();
                            }
                        }
                    }
                }
                finally
                {
                    readerWriterLock.ExitUpgradeableReadLock();
                }

                // The ListView is read on the dispatcher: it belongs to the UI thread.
                if (Dispatcher.Invoke(() => FileListView.Items.Count) == 0)
                {
                    Logger.LogLine(LogLevel.INFO, $"[DLP] UI - set debounce timer");
                    // Hides only after the view has stayed empty for 1.5 s; the callback checks
                    // the count again on the dispatcher because rows may have arrived meanwhile.
                    Debounce(1500, new Action(() =>
                    {
                        if (FileListView.Items.Count == 0)
                        {
                            Logger.LogLine(LogLevel.INFO, $"[DLP] UI - Hide");
                            Hide();
                        }
                    }));
                }

                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => {
                    readerWriterLock.EnterUpgradeableReadLock();
                    try
                    {
                        for (int i = 0; i < fileList.Count; i++)
                        {
                            if (fileList[i].ToAdd)
                            {
                                Logger.LogLine(LogLevel.INFO, $"[DLP] UI - add {fileList[i].Host}:{fileList[i].SrcPath} -> {fileList[i].DestPath} {fileList[i].Status}");
                                // A new row goes to its model index; with 2 rows in view and i =
                                // 2, it is appended instead.
                                if (FileListView.Items.Count <= i)
                                    FileListView.Items.Add(fileList[i]);
                                else
                                    FileListView.Items.Insert(i, fileList[i]);
                            } 
                            else if (fileList[i].ToRefresh)
                            {
                                Logger.LogLine(LogLevel.INFO, $"[DLP] UI - refresh {fileList[i].Host}:{fileList[i].SrcPath} -> {fileList[i].DestPath}");
                                // FileDownloadProgress raises no change notifications, so the row
                                // is redrawn by removing it and inserting it back at the same
                                // index.
                                var index = FileListView.Items.IndexOf(fileList[i]);
                                FileListView.Items.Remove(fileList[i]);
                                FileListView.Items.Insert(index, fileList[i]);
                            }
                            // Flags are cleared once the view holds the change, so each add or
                            // refresh is applied once.
                            if (fileList[i].ToAdd || fileList[i].ToRefresh)
                            {
                                readerWriterLock.EnterWriteLock();
                                try
                                {
                                    fileList[i].ToAdd = false;
                                    fileList[i].ToRefresh = false;
                                }
                                finally
                                {
                                    readerWriterLock.ExitWriteLock();
                                }
                            }
                        }
                    }
                    finally
                    {
                        readerWriterLock.ExitUpgradeableReadLock();
                    }
                }), DispatcherPriority.Normal);

                // Keeps passes at least 300 ms apart however often the event is set.
                Thread.Sleep(300);
            }
        }

        /// <summary>
        /// Steps a text spinner through - \ | / and wraps after /; any other text restarts at -.
        /// Example: "|" is index 2, so it becomes "/"; "/" is index 3, and 4 % 4 = 0 gives "-".
        /// </summary>
        private void UpdateActive()
        {
            string[] chars = { "-", @"\", "|", "/" };
            var index = Array.IndexOf(chars, Active.Text);
            if (index == -1)
                Active.Text = chars[0];
            else
                Active.Text = chars[++index % chars.Length];
        }

        /// <summary>
        /// Restarts one one-shot timer on every call, so action runs once, interval milliseconds
        /// after the last call. When it fires, the timer disposes itself, clears the field and
        /// queues action to the dispatcher without waiting. The lock on this keeps creation and
        /// teardown from interleaving.
        /// </summary>
        private void Debounce(double interval, Action action)
        {
            lock (this)
            {
                if (hideDebounceTimer == null)
                {
                    hideDebounceTimer = new System.Timers.Timer(interval);
                    hideDebounceTimer.AutoReset = false;
                    hideDebounceTimer.Elapsed += (o, e) =>
                    {
                        lock (this)
                        {
                            hideDebounceTimer?.Stop();
                            hideDebounceTimer?.Close();
                            hideDebounceTimer = null;
                        }
                        Application.Current.Dispatcher.BeginInvoke(action);
                    };
                }
                hideDebounceTimer.Stop();
                hideDebounceTimer.Start();
            }
        }

        /// <summary>
        /// The close is cancelled only while closing is disabled, but the cleanup runs either way.
        /// A first attempt asks SKvmControl to cancel every download, shows running rows as
        /// Canceled and flags finished rows for removal at once. Rows already Canceled are left as
        /// they are. After 200 ms every row is flagged, so canceled rows stay visible briefly.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (IsCloseEnabled == false)
                e.Cancel = true;

            if (closing)
                return;
            // Runs off the UI thread so the close handler doesn't wait on the download control.
            Task.Run(() => SKvmControl.GetInstance().CancelAllDownload());

            readerWriterLock.EnterWriteLock();
            try
            {
                closing = true;
                foreach (var item in fileList)
                {
                    if (item.Status == SKvmFileDownloadForUi.DownloadStatus.Canceled)
                        continue;

                    if (item.Status == SKvmFileDownloadForUi.DownloadStatus.Downloading)
                    {
                        item.Status = SKvmFileDownloadForUi.DownloadStatus.Canceled;
                        item.ToRefresh = true;
                    }
                    else
                    {
                        item.ToRemove = true;
                    }
                }
            }
            finally
            {
                readerWriterLock.ExitWriteLock();
            }
            updateUiEvent.Set();
            Task.Run(() =>
            {
                Thread.Sleep(200);
                readerWriterLock.EnterWriteLock();
                try
                {
                    foreach (var item in fileList)
                    {
                        item.ToRemove = true;
                    }
                }
                finally
                {
                    // Cleared in finally so a later close attempt can run the cleanup again.
                    closing = false;
                    readerWriterLock.ExitWriteLock();
                }
                updateUiEvent.Set();
            });
        }

        /// <summary>
        /// Row button handler; the clicked row comes from the button's DataContext. On a running
        /// download, a click raises DownloadProgressChanged and marks the row Canceled while
        /// leaving it visible. A click on any other status flags the row for removal after 200 ms.
        /// </summary>
        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            var cancelItem = (sender as Button)?.DataContext as FileDownloadProgress;
            if (cancelItem == null)
            {
                Logger.LogLine(LogLevel.ERROR, $"[DLP] cancelItem is null");
                return;
            }
            if (cancelItem.Status == SKvmFileDownloadForUi.DownloadStatus.Downloading)
            {
                SKvmFileNotifyFromUI info = new SKvmFileNotifyFromUI();
                info.RequestId = cancelItem.RequestId;
                info.Host = cancelItem.Host;
                info.SrcPath = cancelItem.SrcPath;
                info.DestPath = cancelItem.DestPath;
                info.Status = SKvmFileDownloadForUi.DownloadStatus.Canceled;
                Logger.LogLine(LogLevel.INFO, $"[DLP] notify SKVM to cancel {info.Host}:{info.SrcPath} -> {info.DestPath}");
                DownloadProgressChanged?.Invoke(this, info);
            }
            else
            {
                Logger.LogLine(LogLevel.INFO, $"[DLP] not notify SKVM to cancel {cancelItem.Host}:{cancelItem.SrcPath} -> {cancelItem.DestPath} {cancelItem.Percentage} {cancelItem.Status}");
            }
            readerWriterLock.EnterUpgradeableReadLock();
            try
            {
                var item = fileList.Find(x => x.Host == cancelItem.Host && x.SrcPath == cancelItem.SrcPath && x.DestPath == cancelItem.DestPath);
                if (item != null)
                {
                    if (item.Status == SKvmFileDownloadForUi.DownloadStatus.Downloading)
                    {
                        Logger.LogLine(LogLevel.INFO, $"[DLP] cancel {item.Host}:{item.SrcPath} -> {item.DestPath} {item.Percentage}");
                        readerWriterLock.EnterWriteLock();
                        try
                        {
                            item.Status = SKvmFileDownloadForUi.DownloadStatus.Canceled;
                            item.ToRefresh = true;
                        }
                        finally
                        {
                            readerWriterLock.ExitWriteLock();
                        }
                        // Wakes the refresh loop so the Canceled status is redrawn on its next
                        // pass.
                        updateUiEvent.Set();
                    }
                    else
                    {
                        Logger.LogLine(LogLevel.INFO, $"[DLP] clear {item.Host}:{item.SrcPath} -> {item.DestPath} {item.Status}");
                        Task.Run(() => {
                            Thread.Sleep(200);
                            readerWriterLock.EnterWriteLock();
                            try
                            {
                                item.ToRemove = true;
                            }
                            finally
                            {

                                readerWriterLock.ExitWriteLock();
                            }
                            updateUiEvent.Set();
                        });
                    }
                }
            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        public void CloseEnable()
        {
            IsCloseEnabled = true;
        }

        public void CloseDisable()
        {
            IsCloseEnabled = false;
        }

        /// <summary>
        /// Marshals Close onto the application dispatcher so worker threads can close the window;
        /// Invoke waits until Close returns, and Window_Closing still applies the close rule.
        /// </summary>
        public void CloseFromOutside()
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => Close()));
        }
    }
}
