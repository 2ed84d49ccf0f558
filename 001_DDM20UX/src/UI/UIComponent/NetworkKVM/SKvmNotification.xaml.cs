/*
 * Shows toast notifications from a background thread, at most one every five seconds. OnNotified
 * stores the latest text and releases a semaphore that holds at most one count. The worker waits
 * on it, posts a toast build to the application dispatcher, then sleeps. Closing the window sets
 * _closed and releases the semaphore so the worker wakes and exits.
 */
using Microsoft.Toolkit.Uwp.Notifications;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

using DorreTia;

namespace DDM2._0_UX.UI.UIComponent.NetworkKVM
{
    /// <summary>
    /// Interaction logic for SKvmNotification.xaml
    /// </summary>
    public partial class SKvmNotification : Window
    {
        string _notice;
        bool _doShow = false;
        volatile bool _closed = false;
        /// <summary>
        /// The initial count of 0 and maximum of 1 allow only one pending notice signal at a time.
        /// </summary>
        Semaphore semaphore = new Semaphore(0, 1);
        Thread _thread = null;
        public SKvmNotification()
        {
            InitializeComponent();
            _thread = new Thread(ShowNotificationTask) { IsBackground = true };
            _thread.Start();
            // The flag is set before the release so the woken worker sees it and breaks. A full
            // semaphore already guarantees a wake-up, so that exception is ignored.
            Closed += (s, e) => { _closed = true; try { semaphore.Release(); } catch (SemaphoreFullException) { } };
        }

        private void ShowNotificationTask()
        {
            while (true)
            {
                semaphore.WaitOne();
                if (_closed) break;
                // _notice is read only when the dispatcher runs the lambda, so a newer notice can
                // replace it first.
                Application.Current.Dispatcher.BeginInvoke(() => new ToastContentBuilder().AddArgument("action", "viewConversation").AddText(_notice).Show(), DispatcherPriority.Normal);
                Thread.Sleep(5000);
            }
        }

        public void OnNotified(object sender, string notice)
        {
            try
            {
                _notice = notice;
                semaphore.Release();
            }
            catch(SemaphoreFullException e)
            {
                Logger.LogLine(LogLevel.ERROR, "[SemaphoreFullException in OnNotified]: do nothing");
            }
        }
    }
}
