/*
 * Connects the network KVM engine's events to WPF windows, toasts and hotkey registrations.
 * Construction subscribes to the engine's lifetime events. On Started it builds a download
 * progress window and adds file-transfer, cluster, hotkey and session-switch handlers; Stopped
 * removes them, and _started makes both idempotent. Engine events can arrive off the UI thread, so
 * windows and toasts go through Application.Current.Dispatcher. A notice is shown at once when
 * ToastHandler says a toast can appear; otherwise it may join a de-duplicated queue that a 500 ms
 * timer drains, and that timer waits while the session is locked. Notices and forbid toasts also
 * pass through one shared leading-edge debounce timer, so one toast can suppress others that
 * follow closely.
 */
using DorreTia.UISetting;
using DorreTia.Utility;
using DorreTia;
using DorreTia.Monitor;
using DDM2._0_UX.UI.UIComponent.NetworkKVM;
using DDMExtension.FormUI;
using SnapWpfLibrary;
using System;
using System.Collections.Generic;
using System.Windows;
using static DorreTia.NativeStructures;
using static VelbeBex.Common.SKvmSecurityForUi;
using Microsoft.Win32;
using VelbeBex.Common;
using DorreTia.Communication;
using System.Diagnostics;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Runtime.InteropServices;
using ModernWpf.Controls;
using System.Timers;
using Timer = System.Timers.Timer;
using Application = System.Windows.Application;
using Rectangle = System.Drawing.Rectangle;
using DDM2._0_UX.ViewPage.NetworkKVM;
using DDM2._0_UX.DorreTia.Utility;
using VelbeBex.Common.Proto;
using Debug = System.Diagnostics.Debug;
using VelbeBex;
using VelbeBex.Utils;
using ModernWPFControls = ModernWpf.Controls;
using System.Windows.Threading;
using System.Linq;
using System.Text;
using DDM2._0_UX.UI;
using DorreTia.Data;
using DorreTia.Data.TelemEventData;
using DDMExtension.DDMHandler;

namespace DDM2._0_UX
{
    internal class SKvmUIControlHandler : IUIControlHandler
    {
        /// <summary>
        /// Tracks the last PIN window so that a new PIN or a removal closes it first.
        /// </summary>
        private Window _showPinWindow;
        /// <summary>
        /// One timer shared by every Debounce caller; null means no debounce window is open.
        /// </summary>
        private Timer _debounceTimer;
        /// <summary>
        /// Null while idle. EnqueueNotification creates it, and it is disposed when the queue
        /// empties, the retries run out or the session locks.
        /// </summary>
        private System.Timers.Timer _notificationTimer; // queue the notifications so that it won't prompt 2 notifications in 1 sec
        /// <summary>
        /// Counts the ticks left for waiting on a busy toast. It is reset only when the queue timer
        /// is created, so one budget covers every item queued during that timer's life.
        /// </summary>
        private int _notificationRetryCount;
        /// <summary>
        /// While true, EnqueueNotification queues the notice and builds the timer but does not
        /// start it.
        /// </summary>
        private bool _sessionLocked;
        /// <summary>
        /// Mirrors the shell's notification-state values. Only QUNS_APP and QUNS_NOT_PRESENT let a
        /// notice be queued.
        /// </summary>
        private enum QUERY_USER_NOTIFICATION_STATE : int
        {
            QUNS_NOT_PRESENT = 1,
            QUNS_BUSY = 2,
            QUNS_RUNNING_D3D_FULL_SCREEN = 3,
            QUNS_PRESENTATION_MODE = 4,
            QUNS_ACCEPTS_NOTIFICATIONS = 5,
            QUNS_QUIET_TIME = 6,
            QUNS_APP = 7,
        }
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("shell32.dll", SetLastError = true)]
        private static extern int SHQueryUserNotificationState(out QUERY_USER_NOTIFICATION_STATE pquns);
        private static SKvmUIControlHandler INSTANCE = null;
        private static readonly object _padlock = new object();
        /// <summary>
        /// OnSKvmStarted sets it and OnSKvmStopped clears it under _padlock, so a repeated Started
        /// or Stopped event changes nothing.
        /// </summary>
        private bool _started = false;
        /// <summary>
        /// Non-null only between a start and the next stop.
        /// </summary>
        private DownloadProgress downloadProgress = null;
        /// <summary>
        /// Notice keys in arrival order. It is also the lock object for the queue and its timer.
        /// </summary>
        private List<string> _notificationQueue = new List<string>();
        /// <summary>
        /// Built once in InitializeUIComponent and attached to SystemEvents.SessionSwitch only
        /// while the engine runs.
        /// </summary>
        private SessionSwitchEventHandler SKvm_SessionSwitchEventHandler = null;


        /// <summary>
        /// Lazily builds the instance under _padlock. Its constructor subscribes to
        /// SKvmControl.GetInstance() events, so the engine must be initialized first, as
        /// SKvmControlHandler's constructor does.
        /// </summary>
        public static SKvmUIControlHandler GetInstance()
        {
            lock (_padlock)
            {
                if (INSTANCE == null)
                {
                    Logger.LogLine(LogLevel.Info, "New SKvmUIControlHandler");
                    INSTANCE = new SKvmUIControlHandler();
                }
                return INSTANCE;
            }
        }



        public SKvmUIControlHandler()
        {
            InitializeUIComponent();
        }

        /// <summary>
        /// Subscribes only to events that last for the engine's whole life; per-run events wait for
        /// OnSKvmStarted. Always returns true.
        /// </summary>
        public bool InitializeUIComponent()
        {
            SKvmControl.GetInstance().Started += OnSKvmStarted;
            SKvmControl.GetInstance().Stopped += OnSKvmStopped;
            SKvmControl.GetInstance().Notified += SKvm_Notification;
            SKvmControl.GetInstance().Identify += OnSKvmIdentify;
            SKvmControl.GetInstance().SecurityUpdated += SKvm_SecurityUpdated;
            SKvmControl.GetInstance().ServiceStatusUpdated += SKvm_ServiceStatusUpdated;
            SKvm_SessionSwitchEventHandler = new SessionSwitchEventHandler(OnSessionSwitch);
            return true;
        }

        private void OnSKvmStarted(object sender, EventArgs e)
        {
            // The static _padlock is shared with GetInstance and the toast callbacks, so these
            // calls block one another.
            lock (_padlock)
            {
                if (_started) return;
                // Made on the UI thread: the engine's scan thread starts the network KVM too.
                downloadProgress = Application.Current.Dispatcher.Invoke(() => new DownloadProgress());
                // Paired with CloseEnable in OnSKvmStopped, which runs just before the window is
                // closed.
                downloadProgress.CloseDisable();
                // FileDownloading events go to downloadProgress.Update, and the window's
                // DownloadProgressChanged goes back to the engine.
                SKvmControl.GetInstance().FileDownloading += downloadProgress.Update;
                downloadProgress.DownloadProgressChanged += SKvmControl.GetInstance().OnDownloadProgressChangedFromUI;
                SKvmControl.GetInstance().FileOverwritePrompt += SKvm_FileOverwritePrompt;
                SKvmControl.GetInstance().ClusterStatusUpdated += SKvm_ClusterStatusUpdated;
                SKvmControl.GetInstance().HotkeyChanged += SKvm_HotkeyChanged;
                SystemEvents.SessionSwitch += SKvm_SessionSwitchEventHandler;
                _started = true;
            }
        }

        private void OnSKvmStopped(object sender, EventArgs e)
        {
            lock (_padlock)
            {
                // A stop without a start returns here, before it touches downloadProgress, which
                // is null at that point.
                if (!_started) return;
                // remove event handlers to avoid multiple invokes
                downloadProgress.DownloadProgressChanged -= SKvmControl.GetInstance().OnDownloadProgressChangedFromUI;
                SKvmControl.GetInstance().FileDownloading -= downloadProgress.Update;
                SKvmControl.GetInstance().FileOverwritePrompt -= SKvm_FileOverwritePrompt;
                downloadProgress.CloseEnable();
                downloadProgress.CloseFromOutside();
                // Cleared so that the next start builds a new window.
                downloadProgress = null;
                SKvmControl.GetInstance().ClusterStatusUpdated -= SKvm_ClusterStatusUpdated;
                SKvmControl.GetInstance().HotkeyChanged -= SKvm_HotkeyChanged;
                // After this, OnSessionSwitch no longer runs, so _sessionLocked keeps its last
                // value until the next start.
                SystemEvents.SessionSwitch -= SKvm_SessionSwitchEventHandler;
                _started = false;
            }
        }

        /// <summary>
        /// Shows identify windows on up to four monitors. Each window is built with the local
        /// client's display position and its own monitor index.
        /// </summary>
        private void OnSKvmIdentify(object sender, SKvmStatusForUi status)
        {

            DEVMODE[] monitorDisplayInfo = ClassMonitorControllerBase.ALLScreens.ToArray();
            // Counted before dispatching, so the windows match the screens known when the event
            // arrived.
            int monitorCnt = ClassMonitorControllerBase.ALLScreens.ToArray().Length;
            // Stays 0 when no client is local; otherwise the first local client wins.
            int identifymonitorid = 0;
            foreach (SKvmStatusForUi.Client client in status.Clients)
            {
                if (client.IsLocal)
                {
                    identifymonitorid = client.MultipleDisplaysPosition;
                    break;
                }
            }

            // Invoke blocks the calling thread until the lambda has shown all the windows.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // Each slot closes its old window before making a new one, so repeated Identify
                // events do not stack windows. With three monitors, slots 1 to 3 get indexes 0, 1
                // and 2, and ShowMonitorID4 is left unchanged.
                if (monitorCnt >= 1)
                {
                    if (ShowMonitorID1 != null)
                    {
                        ShowMonitorID1.Close();
                    }
                    ShowMonitorID1 = new NetworkKvmShowId(identifymonitorid, 0);
                    ShowMonitorID1.Visibility = Visibility.Visible;
                    ShowMonitorID1.Show();
                }
                if (monitorCnt >= 2)
                {
                    if (ShowMonitorID2 != null)
                    {
                        ShowMonitorID2.Close();
                    }
                    ShowMonitorID2 = new NetworkKvmShowId(identifymonitorid, 1);
                    ShowMonitorID2.Visibility = Visibility.Visible;
                    ShowMonitorID2.Show();
                }
                if (monitorCnt >= 3)
                {
                    if (ShowMonitorID3 != null)
                    {
                        ShowMonitorID3.Close();
                    }
                    ShowMonitorID3 = new NetworkKvmShowId(identifymonitorid, 2);
                    ShowMonitorID3.Visibility = Visibility.Visible;
                    ShowMonitorID3.Show();
                }
                if (monitorCnt >= 4)
                {
                    if (ShowMonitorID4 != null)
                    {
                        ShowMonitorID4.Close();
                    }
                    ShowMonitorID4 = new NetworkKvmShowId(identifymonitorid, 3);
                    ShowMonitorID4.Visibility = Visibility.Visible;
                    ShowMonitorID4.Show();
                }
            }));
        }
        /// <summary>
        /// One static slot per monitor, holding the window from the latest Identify event.
        /// </summary>
        public static Window ShowMonitorID1 = null;
        public static Window ShowMonitorID2 = null;
        public static Window ShowMonitorID3 = null;
        public static Window ShowMonitorID4 = null;

        private void MonitorShowId()
        {
            DEVMODE[] monitorDisplayInfo = ClassMonitorControllerBase.ALLScreens.ToArray();
            int monitorCnt = ClassMonitorControllerBase.ALLScreens.ToArray().Length;
            ClassMonitorControllerBase.MonitorInfoEx[] monitorInfoEx = ClassMonitorControllerBase.GetInstance().MonitorHandle_info.ToArray();
            for (int i = 0; i < monitorCnt; i++)
            {
                int left = monitorInfoEx[i].rcMonitor.left;
                int right = monitorInfoEx[i].rcMonitor.right;
                int top = monitorInfoEx[i].rcMonitor.top;
                int bottom = monitorInfoEx[i].rcMonitor.bottom;
                NetworkKvmShowId DlgNetworkKvmShowId = new NetworkKvmShowId();
                DlgNetworkKvmShowId.Show();
            }
        }

        /// <summary>
        /// Invoke blocks the engine's thread while the modal prompt is open, so arg.Result is set
        /// before this handler returns.
        /// </summary>
        private void SKvm_FileOverwritePrompt(object sender, SKvmFileOverwritePromptArg arg)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Logger.LogLine(LogLevel.Info, "Start NetworkKvmFileOverwritePrompt(" + arg.DestPath + ")");
                NetworkKvmFileOverwritePrompt prompt = new NetworkKvmFileOverwritePrompt(arg);
                prompt.ShowDialog();
                arg.Result = prompt.Arg.Result; // synced flag back
            }), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Drops the notice when the personal setting turns notifications off. Otherwise it shows
        /// the notice at once when a toast can appear, and if not, queues it only in some shell
        /// states.
        /// </summary>
        private void SKvm_Notification(object sender, string keynotice)
        {
            // check user setting first
            var personalizeSetting = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting();
            // A missing setting counts as enabled.
            if (personalizeSetting != null && personalizeSetting.bNotification == false)
            {
                Logger.LogLine(LogLevel.Debug, "Disabled personalize setting notification");
                return;
            }
            if (ToastHandler.IsShowStateAviable())
            {
                ShowNotification(keynotice);
            }
            else
            {
                QUERY_USER_NOTIFICATION_STATE state = getSHQueryUserNotificationStateIsACCEPTS();
                // Of the seven states, only QUNS_APP and QUNS_NOT_PRESENT queue the notice; the
                // busy, full-screen, presentation, quiet-time and accepts-notifications states
                // drop it. A failed query reports QUNS_NOT_PRESENT, so the notice is queued.
                if (state == QUERY_USER_NOTIFICATION_STATE.QUNS_APP || state == QUERY_USER_NOTIFICATION_STATE.QUNS_NOT_PRESENT)
                {
                    EnqueueNotification(keynotice);
                }
                else
                {
                    Logger.LogLine(LogLevel.Debug, $"Not allowed user notification state, {state}");
                    return;
                }
            }
        }

        // show notification without checking toast status
        private void ShowNotification(string keynotice)
        {
            // _title is never set, so every toast except ResumeFail carries an empty title.
            string _title = "";
            string _notice = "";
            // Listed error keys are looked up as resource strings and debounced. The three service
            // keys are looked up and shown at once without debounce. Any other string is shown as
            // given, through debounce.
            if (keynotice == "ERRContentTransferDisable" ||
                keynotice == "ERRContentTransferDisable" ||
                keynotice == "ERRClipboardSizeExceed" ||
                keynotice == "NetworkKVMClusterRemovedByTimestamps" ||
                keynotice == "ResumeFail")
            {
                _notice = LanguageLibrary.FindResourceString(keynotice);
            }
            else if (keynotice == "NetworkKVMServiceWait" ||
                keynotice == "NetworkKVMServiceStarted" ||
                keynotice == "NetworkKVMNotificationResume")
            {
                _notice = LanguageLibrary.FindResourceString(keynotice);
                ToastHandler.GetInstance().ShowToast(_title, _notice);
                return;
            }
            else
            {
                _notice = keynotice;
            }
            // Only the first notice of a burst is shown. For ResumeFail, fixed ToastTitle and
            // ToastMsg values are shown instead of the looked-up text.
            Debounce(500,
                () =>
                {
                    // Runs on the UI thread through BeginInvoke, under the static _padlock.
                    lock (_padlock)
                    {
                        if (keynotice == "ResumeFail")
                        {
                            ToastHandler.GetInstance().ShowToast(ToastTitle.NetworkKvmForbidEvent, ToastMsg.NetworkKvmResumeFail);
                        }
                        else
                            ToastHandler.GetInstance().ShowToast(_title, _notice);
                    }
                }
                );
        }

        /// <summary>
        /// Leading-edge debounce. When no window is open, the action is posted at once and a window
        /// opens; calls made while it is open drop their action and restart the window. Example
        /// with 500: calls at 0, 300 and 700 ms run only the first, because each restart pushes the
        /// end to 800 and then 1200; a call at 1300 runs. The first caller's interval sets the
        /// timer for the whole window.
        /// </summary>
        private void Debounce(double interval, Action action)
        {
            // Guards _debounceTimer against the Elapsed handler, which takes the same lock on a
            // timer thread.
            lock (this)
            {
                if (_debounceTimer == null)
                {
                    _debounceTimer = new Timer(interval);
                    // Fires once. The handler only disposes the timer, which closes the window.
                    _debounceTimer.AutoReset = false;
                    _debounceTimer.Elapsed += (o, e) =>
                    {
                        lock (this)
                        {
                            _debounceTimer?.Stop();
                            _debounceTimer?.Close();
                            _debounceTimer = null;
                        }
                    };
                    // BeginInvoke posts the action and returns, so the toast appears later on the
                    // UI thread.
                    Application.Current.Dispatcher.BeginInvoke(action);
                }
                _debounceTimer.Stop();
                _debounceTimer.Start();
            }
        }

        /// <summary>
        /// Runs only while subscribed, between a start and a stop.
        /// </summary>
        private void OnSessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            switch (e.Reason)
            {
                case SessionSwitchReason.SessionLock:
                    // suppress notifications
                    Logger.LogLine(LogLevel.Debug, "Stop notification timer while session locked");
                    // Locking discards the queue and its timer, so notices queued before the lock
                    // are never shown.
                    _sessionLocked = true;
                    _notificationTimer?.Stop();
                    _notificationTimer?.Close();
                    _notificationTimer = null;
                    _notificationQueue.Clear();
                    break;
                case SessionSwitchReason.SessionUnlock:
                    _sessionLocked = false;
                    // resume notifications
                    if (_notificationTimer != null)
                    {
                        // A notice queued while locked built the timer without starting it, so
                        // that notice shows about 500 ms after unlock.
                        Logger.LogLine(LogLevel.Debug, "Start notification timer while session unlocked");
                        _notificationTimer.Stop();
                        _notificationTimer.Start();
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the shell's state; any exception maps to QUNS_NOT_PRESENT.
        /// </summary>
        private QUERY_USER_NOTIFICATION_STATE getSHQueryUserNotificationStateIsACCEPTS()
        {
            try
            {
                QUERY_USER_NOTIFICATION_STATE notificationState;
                SHQueryUserNotificationState(out notificationState);
                return notificationState;
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Debug, "getSHQueryUserNotificationStateIsACCEPTS error:" + ex.Message);
                return QUERY_USER_NOTIFICATION_STATE.QUNS_NOT_PRESENT;
            }
        }

        /// <summary>
        /// Adds a notice key to the queue. It builds the 500 ms timer on first use and restarts it
        /// for each new key; errors are logged and the notice is lost.
        /// </summary>
        private void EnqueueNotification(string keynotice)
        {
            try
            {
                lock (_notificationQueue)
                {
                    if (_notificationTimer == null)
                    {
                        _notificationTimer = new System.Timers.Timer(500);
                        _notificationTimer.AutoReset = false;
                        // Each tick shows and removes the head when a toast can appear, and
                        // otherwise spends one retry. The timer re-arms while items and retries
                        // remain; otherwise it disposes itself and clears the queue, dropping
                        // whatever is left. Ticks where a toast can appear spend no retry.
                        _notificationTimer.Elapsed += (o, e) =>
                        {
                            lock (_notificationQueue)
                            {
                                // when the notification timer issues while the toast is showing up, it will not show a new toast, but loop this and wait
                                if (ToastHandler.IsShowStateAviable())
                                {
                                    string notificationstring = _notificationQueue.FirstOrDefault();
                                    if (!string.IsNullOrEmpty(notificationstring))
                                    {
                                        Logger.LogLine(LogLevel.Debug, "Dequeue notification [" + notificationstring + "]");
                                        ShowNotification(notificationstring);
                                        _notificationQueue.RemoveAt(0);
                                    }
                                }
                                else
                                {
                                    _notificationRetryCount--;
                                }
                                _notificationTimer?.Stop();
                                if (_notificationQueue.Count > 0 && _notificationRetryCount > 0)
                                {
                                    _notificationTimer?.Start();
                                }
                                else
                                {
                                    Logger.LogLine(LogLevel.Debug, "Notification timer stopped");
                                    _notificationTimer?.Close();
                                    _notificationTimer = null;
                                    _notificationQueue.Clear();
                                }
                            }
                        };
                        // Set once per timer life, not per notice.
                        _notificationRetryCount = 30; // max retry 15s
                        Logger.LogLine(LogLevel.Debug, "Notification timer initialized");
                    }
                    // A key already waiting is ignored and does not restart the timer.
                    if (!_notificationQueue.Contains(keynotice))
                    {
                        Logger.LogLine(LogLevel.Debug, "Enqueue notification [" + keynotice + "]");
                        _notificationQueue.Add(keynotice);
                        // Restarting for each key delays the first tick until 500 ms after the
                        // last distinct key of a burst.
                        _notificationTimer.Stop();
                        // While locked, the timer stays stopped; OnSessionSwitch starts it on
                        // unlock.
                        if (!_sessionLocked)
                        {
                            Logger.LogLine(LogLevel.Debug, "Notification timer started");
                            _notificationTimer.Start();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Debug, "Enqueue notification " + keynotice + " failed, " + ex.Message);
                return;
            }
        }

        /// <summary>
        /// Posts to the UI thread and returns. Each SecurityAction maps to one page method, and any
        /// other action does nothing.
        /// </summary>
        private void SKvm_SecurityUpdated(object sender, SKvmSecurityForUi security)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (security.Action == SecurityAction.PinCodeUpdate) ShowPinPage(security.PinCode);
                else if (security.Action == SecurityAction.PinCodeRemoved) HidePinPage();
                else if (security.Action == SecurityAction.PortForbidden) ForbidPinPage(security.AllowTime);
                else if (security.Action == SecurityAction.UDPPortForbidden) ForbidUDPPage(security.AllowTime);
                else if (security.Action == SecurityAction.KeyExpiredWarning) KeyExpiredWarningPage(security.AllowTime);
                else if (security.Action == SecurityAction.KeyExpired) KeyExpiredPage(security.AllowTime);
            }), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Replaces any open PIN window with a new one sized and placed over the main menu.
        /// </summary>
        private void ShowPinPage(string pinCodeStr)
        {
            _showPinWindow?.Close();
            FormHandler.GetInstance().NetworkKvmShowPinPage = new NetworkKvmShowPinPage();
            NetworkKvmShowPinPage page = FormHandler.GetInstance().NetworkKvmShowPinPage;
            // A PIN that is not an integer is logged and nothing is shown, although the previous
            // window was already closed.
            if (int.TryParse(pinCodeStr, out int pinCode))
            {
                page.SetPIN(pinCode);
            }
            else
            {
                Logger.LogLine("[NetworkKVM] Failed to parse security password, can't show PIN", LogLevel.Info);
                return;
            }

            // Check if FullUI is in a valid state to get the DPI
            FormHandler.GetInstance().CreateMainMenu();
            float currentDpi = FormHandler.GetInstance().FullUIForm.curDPI;
            if (currentDpi == -1)
            {
                // Try to initialize FullUI if DPI is invalid
                FormHandler.GetInstance().FullUIForm.FullUIShow(false, "", false, false);
                currentDpi = FormHandler.GetInstance().FullUIForm.curDPI;
            }

            DDM2._0_UX.UIComponent.CustomWindow window = new DDM2._0_UX.UIComponent.CustomWindow();
            // Used as is when no MainMenu window is open: the origin, with the basic UI size.
            Rectangle mainMenuRect = new Rectangle(0, 0, UISetting.BasicUIWidth, UISetting.BasicUIHeight);
            // The first window whose runtime type name is MainMenu supplies the position and size
            // and becomes the owner.
            foreach (Window w in Application.Current.Windows)
            {
                var typeName = w.GetType().Name;
                if (typeName.Equals("MainMenu"))
                {
                    mainMenuRect.Width = (int)w.Width;
                    mainMenuRect.Height = (int)w.Height;
                    mainMenuRect.X = (int)w.Left;
                    mainMenuRect.Y = (int)w.Top;
                    window.Owner = w;
                    break;
                }
            }
            window.AllowsTransparency = true;
            window.WindowStyle = WindowStyle.None;
            window.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 40, 45, 50));
            window.PageContent = page;
            window.Title = "Torritix Display Manager2.3";
            _showPinWindow = window;
            // EnsureHandle creates the native handle before Show, so the window can be moved
            // first.
            WindowInteropHelper helper = new WindowInteropHelper(window);
            helper.EnsureHandle();
            IntPtr hWnd = helper.Handle;
            // Only the position is scaled by currentDpi. Example: a main menu at Left 100, Top 50
            // with currentDpi 1.5 gives (150, 75) to MoveThisWindow; the WPF Left and Top are then
            // set back to 100 and 50.
            Rectangle newWindowRect = new Rectangle((int)(mainMenuRect.Left * currentDpi), (int)(mainMenuRect.Top * currentDpi), mainMenuRect.Width, mainMenuRect.Height);
            NativeMethods.MoveThisWindow(newWindowRect, hWnd);
            window.Width = mainMenuRect.Width;
            window.Height = mainMenuRect.Height;
            window.Left = mainMenuRect.Left;
            window.Top = mainMenuRect.Top;
            window.Topmost = true;
            window.Show();
        }

        /// <summary>
        /// Closes the window but leaves _showPinWindow set.
        /// </summary>
        private void HidePinPage()
        {
            _showPinWindow?.Close();
        }

        /// <summary>
        /// Closes the PIN window, sends two telemetry events and shows a toast through the shared
        /// debounce timer with a 1500 ms window. The toast is dropped if another toast opened a
        /// window just before.
        /// </summary>
        private void ForbidPinPage(DateTime nextTime)
        {
            HidePinPage();
            DDMHandler.GetInstance().TelemetryHandler.Send(EventTag.NetworkKVM, new NetworkKVM() { Event = "ExceedPINTrial" });
            DDMHandler.GetInstance().TelemetryHandler.Send(EventTag.NetworkKVM, new NetworkKVM() { Event = "Lock" });
            Debounce(1500,
                () =>
                {
                    lock (_padlock)
                    {
                        DDM2._0_UX.DorreTia.Utility.ToastHandler.GetInstance().ShowToast(ToastTitle.NetworkKvmForbidEvent, ToastMsg.NetworkKvmForbidPinTrial);
                    }
                }
                );
        }

        /// <summary>
        /// Same flow as ForbidPinPage, with UDP telemetry and toast values.
        /// </summary>
        private void ForbidUDPPage(DateTime nextTime)
        {
            HidePinPage();
            DDMHandler.GetInstance().TelemetryHandler.Send(EventTag.NetworkKVM, new NetworkKVM() { Event = "UDPFlood" });
            DDMHandler.GetInstance().TelemetryHandler.Send(EventTag.NetworkKVM, new NetworkKVM() { Event = "Lock" });
            Debounce(1500,
                () =>
                {
                    lock (_padlock)
                    {
                        DDM2._0_UX.DorreTia.Utility.ToastHandler.GetInstance().ShowToast(ToastTitle.NetworkKvmForbidEvent, ToastMsg.NetworkKvmForbidUDP);
                    }
                }
                );
        }

        /// <summary>
        /// Fills the xxx placeholder in the resource text with nextTime in the dd/MM/yyyy pattern.
        /// A missing resource gives an empty message. Not debounced.
        /// </summary>
        private void KeyExpiredWarningPage(DateTime nextTime)
        {
            var toastMessage = LanguageLibrary.FindResourceString("NetworkKvmKeyExpiredWarning");
            toastMessage = toastMessage ?? "";
            toastMessage = toastMessage?.Replace("xxx", nextTime.ToString("dd/MM/yyyy"));
            DDM2._0_UX.DorreTia.Utility.ToastHandler.GetInstance().ShowToast(
                ToastTitle.NetworkKvmForbidEvent,
                ToastMsg.NetworkKvmKeyExpiredWarning,
                toastMessage);
        }

        /// <summary>
        /// Shows the localized description with an empty title, or empty text when the resource is
        /// missing. Not debounced.
        /// </summary>
        private void KeyExpiredPage(DateTime nextTime)
        {
            var title = "";
            var desc = LanguageLibrary.FindResourceString("NetworkKvmKeyResetDescription");
            desc = desc != null ? desc : "";
            DDM2._0_UX.DorreTia.Utility.ToastHandler.GetInstance().ShowToast(
                title,
                desc);
        }

        /// <summary>
        /// Only Offline and Waiting produce a toast, shown directly without debounce; other
        /// statuses are ignored.
        /// </summary>
        private void SKvm_ServiceStatusUpdated(object sender, SKvmServiceStatusForUi status)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (status.Status == SKvmServiceStatusForUi.ServiceStatus.Offline)
                {
                    var title = "";
                    var desc = LanguageLibrary.FindResourceString("NetworkKVMERRUnknown");
                    desc = desc != null ? desc : "";
                    ToastHandler.GetInstance().ShowToast(title, desc);
                }
                else if (status.Status == SKvmServiceStatusForUi.ServiceStatus.Waiting)
                {
                    var title = "";
                    var desc = LanguageLibrary.FindResourceString("NetworkKVMServiceWait");
                    desc = desc != null ? desc : "";
                    ToastHandler.GetInstance().ShowToast(title, desc);
                }
            }), DispatcherPriority.Normal);

        }

        private void SKvm_ClusterStatusUpdated(object sender, SKvmStatusForUi status)
        {

        }

        /// <summary>
        /// Logs the new hotkeys and checks all of them, then unregisters each function's current
        /// hotkey and registers the new ones.
        /// </summary>
        private void SKvm_HotkeyChanged(object sender, List<HotkeyInfo> hotkeyInfos)
        {
            var builder = new StringBuilder();
            builder.Append("SKvm_HotkeyChanged (");
            foreach (var hotkey in hotkeyInfos)
                builder.Append("{" + hotkey.GetDisplayString() + "}, ");
            builder.Append(")");
            Logger.LogLine(LogLevel.Info, builder.ToString());

            // check if there are any defective keys
            foreach (var hotkeyInfo in hotkeyInfos)
            {
                // One unusable hotkey stops the whole change before anything is unregistered.
                if (!HotkeyFormatUtils.IsUsableHotkey(hotkeyInfo))
                {
                    Logger.LogLine(LogLevel.Info, $"SKvm_HotkeyChanged {hotkeyInfo} is not a usable hotkey");
                    return;
                }
            }

            // An exception ends this loop, but the register loop still runs.
            try
            {
                foreach (var hotkeyInfo in hotkeyInfos)
                {
                    Logger.LogLine(LogLevel.Info, $"SKvm_HotkeyChanged unregister {hotkeyInfo.HotkeyFunc}");
                    // Maps the engine's function to a table index, which is used to read the
                    // hotkey currently saved for it.
                    int functionIndex = (int)HotkeyFormatHelper.ToHotkeyFunTable(hotkeyInfo.HotkeyFunc);
                    var currentHotkey = DDMUserSettings.getHotKey(functionIndex);
                    HotkeyWinform currentHotkeyWinform = new HotkeyWinform();
                    currentHotkeyWinform.setHotkeyBykeyList(currentHotkey);
                    currentHotkeyWinform.setKeyExclusiveSpecial(currentHotkeyWinform.key);

                    MISC.sendHotkeyUnregistry2Winform(currentHotkeyWinform);
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Info, $"SKvm_HotkeyChanged unregister hotkey exception({ex})");
            }


            try
            {
                // apply latest hotkeys
                foreach (var hotkeyInfo in hotkeyInfos)
                {
                    Logger.LogLine(LogLevel.Info, "SKvm_HotkeyChanged register " + hotkeyInfo.GetDisplayString() + ")");
                    HotkeyFormatHelper.ToHotkeyWinform(hotkeyInfo, out HotkeyFunTable hotkeyTableIndex, out HotkeyWinform hotkey);
                    hotkey.setKeyExclusiveSpecial(hotkey.key);
                    // A hotkey with no modifier and key 0 is sent as key -1 with
                    // keyExclusiveSpecial 0.
                    if (hotkey.isControl == false && hotkey.isAlt == false && hotkey.isShift == false)
                    {
                        if (hotkey.key == 0)
                        {
                            hotkey.keyExclusiveSpecial = 0;
                            hotkey.key = -1;
                        }
                    }
                    // Sent per function by table index; an exception stops the remaining
                    // registrations.
                    ClassMessage.sendMessage2Winform(TargetJob.NetworkKvmHotkeySetting, (int)hotkeyTableIndex, 1, hotkey);
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Info, $"SKvm_HotkeyChanged register hotkey exception({ex})");
            }
        }

    }
}
