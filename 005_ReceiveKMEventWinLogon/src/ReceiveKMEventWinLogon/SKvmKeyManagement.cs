/*
 * Renews the security keys when their stored expiry is reached. Start reads
 * AuthenticationKeyExpiryDate from DDMSKvmSettings, then either arms a one-shot timer for that
 * time or renews at once when the date is unset or already past. Renewal goes through the logon
 * control handler under _keyExpiryLock, then re-reads the expiry to re-arm the timer and raises
 * Renewed. Each timer elapse repeats the same check, so an expiry further off than the timer's
 * limit is reached in steps.
 */
using ReceiveKMEventWinLogon;
using VelbeBex;
using ShareMouseUtility.Security;
using System;
using System.Security.Cryptography;
using System.Timers;
using DorreTia;
using DorreTia.Utility;
using Timer = System.Timers.Timer;

namespace ReceiveKMEventWinLogon
{
    internal class SKvmKeyManagement : IKeyManagement
    {
        public event EventHandler<DateTime> Renewed;

        private Timer _keyExpiryTimer = new Timer();
        private object _keyExpiryLock = new object();
        private readonly SKvmLogonControlHandler _skvmLogonControlHandler;

        public SKvmKeyManagement(SKvmLogonControlHandler skvmLogonControlHandler)
        {
            _skvmLogonControlHandler = skvmLogonControlHandler;
            _keyExpiryTimer.AutoReset = false;
            _keyExpiryTimer.Elapsed += OnKeyExpiryTimerElapsed;
        }

        public void Start()
        {
            StartInternal();
        }

        private void StartInternal()
        {
            DateTime now = DateTime.Now;
            // The expiry the renewal writes (KeyParameterSets.InitializeKeys, through the settings
            // the logon control was given).
            DateTime keyExpiryTime = new DDMextension.VelbeBex.DDMSKvmSettings().AuthenticationKeyExpiryDate;
            // Renews when no expiry is stored (default) or when now is at or past it. For example,
            // an expiry one hour ahead arms a one-hour timer.
            if (keyExpiryTime != default(DateTime) && DateTime.Compare(now, keyExpiryTime) < 0)
            {
                StartTimer(keyExpiryTime);
            }
            else
            {
                Logger.LogLine(LogLevel.Info, "Key expired, renew keys");
                RenewKeys();
            }
        }

        private void StartTimer(DateTime validTime)
        {
            try
            {
                // Stops any pending wait before reprogramming. An interval the timer rejects ends
                // up in the catch and leaves the timer stopped.
                _keyExpiryTimer.Stop();
                _keyExpiryTimer.Interval = GetNextInerval(validTime);
                _keyExpiryTimer.AutoReset = false;
                if (_keyExpiryTimer.Interval > 0)
                {
                    _keyExpiryTimer.Start();
                }
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.Info, "Key expiry timer started failed, " + e.Message);
            }
        }

        /// <summary>
        /// Returns the milliseconds until validTime, capped at Int32.MaxValue (about 24.8 days)
        /// because the timer does not accept a longer Interval. A later expiry gets the capped
        /// wait, after which StartInternal checks again.
        /// </summary>
        private double GetNextInerval(DateTime validTime)
        {
            TimeSpan interval = TimeSpan.MaxValue;
            try
            {
                interval = validTime.Subtract(DateTime.Now);
            }
            catch (OverflowException)
            {
                Logger.LogLine(LogLevel.Info, "Interval set to TimeSpan.MaxValue");
            }

            double maxInterval = Convert.ToDouble(Int32.MaxValue);
            if (interval.TotalMilliseconds < maxInterval)
            {
                return interval.TotalMilliseconds;
            }
            return maxInterval;
        }

        private void OnKeyExpiryTimerElapsed(object sender, ElapsedEventArgs e)
        {
            Logger.LogLine(LogLevel.Info, "Key expiry timer elasped, re-start");
            StartInternal();
        }

        public void RenewKeys()
        {
            lock (_keyExpiryLock)
            {
                try
                {
                    // Stops the pending timer so it cannot fire during the renewal.
                    StopInternal();
                    _skvmLogonControlHandler.RenewSecurityKeys();
                    // Re-reads the stored expiry, which the renewal has moved forward, so the timer
                    // is armed; a renewal that throws skips this and is logged below.
                    StartInternal();
                    Renewed?.Invoke(this, DateTime.Now);
                }
                catch (Exception e)
                {
                    Logger.LogLine(LogLevel.Info, "Renew keys failed, " + e.Message);
                }
            }
        }

        public void Stop()
        {
            StopInternal();
        }

        private void StopInternal()
        {
            _keyExpiryTimer.Stop();
        }
    }
}
