/*
 * Shows one toast notification with a fixed message and retries on a one-second, one-shot timer
 * until a toast succeeds or the retry budget runs out, then raises Finished with the outcome.
 * Start resets the retry count and arms the timer. Each elapse creates the toast on the WPF
 * application dispatcher thread.
 */
using System;
using System.Timers;
using System.Windows;
using Microsoft.Toolkit.Uwp.Notifications;

namespace ReceiveKMEventWinLogon
{
    internal class DdmLogonNoticeHandler
    {
        public event EventHandler<bool> Finished;
        public int ShowRetries = 5;
        private string _notice;
        private System.Timers.Timer _noticeTimer;
        private int _noticeRetries;
        
        public DdmLogonNoticeHandler(string message)
        {
            _notice = message;
            _noticeTimer = new System.Timers.Timer();
            _noticeTimer.AutoReset = false;
            _noticeTimer.Interval = 1000;
            _noticeTimer.Elapsed += OnNoticeTimerElapsed;
        }

        public void Start()
        {
            _noticeRetries = 0;
            _noticeTimer.Start();
        }

        private void OnNoticeTimerElapsed(object sender, ElapsedEventArgs e)
        {
            bool success = ShowNotice(_notice);
            if (!success)
            {
                // The count is incremented after the comparison, so with ShowRetries at 5 the
                // notice is tried up to six times (the first try plus five retries) before
                // Finished(false).
                if (_noticeRetries++ < ShowRetries)
                {
                    _noticeTimer.Start();
                    return;
                }
            }
            Finished?.Invoke(this, success);
        }
        private bool ShowNotice(string msg)
        {
            bool success = true;
            Application.Current.Dispatcher.Invoke(() =>
            {
                try
                {
                    new ToastContentBuilder().AddText(msg).Show();
                }
                catch (Exception)
                {
                    success = false;
                }
            });
            return success;
        }
    }
}
