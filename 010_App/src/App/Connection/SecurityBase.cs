/*
 * Manages a time-limited security lock and the authentication key expiry state, and forwards
 * key-material work to a KeyParameterSets instance. The lock end time is kept in settings as
 * SecurityLockFeatureTime. A one-shot System.Timers.Timer is armed for the remaining time; when it
 * fires, it either re-arms for the rest or releases the lock. Because Elapsed runs on a
 * thread-pool thread, lock changes from callers and from the timer pass through _securityLockLock.
 * Subclasses supply the command, host-key and key-pair operations declared abstract here.
 */
using System;
using System.Net.Sockets;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using Google.Protobuf;
using Renci.SshNet;
using Renci.SshNet.Security;
using VelbeBex;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using VelbeBex.Security;
using Serilog;
using App.Cluster;
using Resources;
namespace App.Connection;

internal abstract class SecurityBase
{
    private readonly IClusterOperations _core;
    private readonly ISKvmSystemManager _systemManager;
    private readonly ISKvmSettings _skvmSettings;
    private readonly KeyPathResolver _keyPathManager;
    private readonly KeyParameterSets _keyInitializer;

    /// <summary>
    /// None of these abstract members is called by this base class; derived classes implement them.
    /// </summary>
    public abstract void ApplySetup(SetupType setup);
    
    public KeyPathResolver KeyPathManager
    {
        get => _keyPathManager;
    }
    
    public KeyParameterSets KeyInitializer
    {
        get => _keyInitializer;
    }
    
    public abstract void SaveKeyPair(string publicKey, string username);
    public abstract Tuple<string, string> GetKeyPair();
    public abstract bool TryVerifyKey(string hostname, string comment);
    public abstract bool VerifyHostKey(string hostname, string keyType, string keyBase64);
    public abstract bool ValidateHostKey(string username, string keyType, string keyBase64);
    public abstract void SetFeatureEnabled(string username, bool hasAccess);
    public abstract BaseClusterCommand CreateCommand(ulong checkSum, string username);

    public abstract void SendCommand(string username, string filepath,
        BaseClusterCommand payload);
    
    public abstract bool TrustHostKey(string channelName, int channelVersion,
        string requestType, byte[] requestContent);
    
    public abstract void SetClusterEnabled(string username, bool isShared);


    public abstract BaseClusterCommand CreateKeyScanCommand(ulong checkSum,
        CommandSshKeyScan payload);

    /// <summary>
    /// The timer is one-shot (AutoReset false), so each Start produces at most one Elapsed.
    /// </summary>
    private System.Timers.Timer _securityLockTimer = new();
    private object _securityLockLock = new object();
    /// <summary>
    /// The resolver must be assigned before KeyParameterSets is built, because that constructor
    /// receives it through KeyPathManager.
    /// </summary>
    public SecurityBase(IClusterOperations core,
                ISKvmSystemManager systemManager,
                ISKvmSettings skvmSettings, KeyGenerationRequest[] keyRequests)
    {
        _core = core;
        _systemManager = systemManager;
        _skvmSettings = skvmSettings;
        _keyPathManager = new KeyPathResolver(_skvmSettings);
        _keyInitializer = new KeyParameterSets(_skvmSettings, KeyPathManager, keyRequests);
        // Trigger expired after milliseconds.
        _securityLockTimer.AutoReset = false;
        _securityLockTimer.Elapsed += OnSecurityLockTimerElapsed;
    }
    
    /// <summary>
    /// Whether the setting is already locked 
    /// </summary>
    public bool IsSecurityLocked() {
        // A lock exists only while the stored time is set and still in the future. For example, an
        // end time one hour ahead returns true, and one a second ago returns false.
        DateTime now = DateTime.Now;
        DateTime checkTime = _skvmSettings.SecurityLockFeatureTime;
        if (checkTime == default(DateTime) ||
            DateTime.Compare(now, checkTime) >= 0) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// logonTime is the lock end time. A default or already-past value releases the lock instead of
    /// starting it.
    /// </summary>
    public void ApplySecurityLock(object sender, DateTime logonTime)
    {
        DateTime now = DateTime.Now;
        Logger.LogDebug(StringResources.GetString433() + logonTime.ToString(StringResources.GetString434()));
        // Since we will run multiple threads concurrently, we should safely lock it.
        lock (_securityLockLock) {
            if (logonTime == default(DateTime) ||
                DateTime.Compare(now, logonTime) >= 0) {
                ReleaseSecurityLock();
                return;
            }

            StartSecurityLock(logonTime);
        }
    }

    /// <summary>
    /// Lock feature for given time
    /// </summary>
    public virtual void StartSecurityLock(DateTime lockValidUntilTime)
    {
        _core.SetExpiryDate(lockValidUntilTime);
        StartLockTimer(lockValidUntilTime);
        // The stored end time is what IsSecurityLocked and the timer handler read when deciding
        // whether the lock still holds.
        _skvmSettings.SecurityLockFeatureTime = lockValidUntilTime;
    }

    /// <summary>
    /// Unlock and lock timer reset.
    /// </summary>
    public virtual void ReleaseSecurityLock()
    {
        // Resetting to default makes IsSecurityLocked return false and stops the timer handler
        // from re-arming.
        _skvmSettings.SecurityLockFeatureTime = default(DateTime);
        StopLockTimer();        
        _core.ShowSettingsWindow();
    }

    private void StartLockTimer(DateTime lockValidUntilTime) {
        // If the lock is locked already,
        //  Stop the timer.
        _securityLockTimer.Stop();
        // The interval is capped at int.MaxValue ms (about 24.8 days); for a later end time the
        // timer fires at the cap and is started again for the remaining time.
        double intervalMs = GetLockIntervalMs(lockValidUntilTime);
        _securityLockTimer.AutoReset = false;
        // An end time that is now or past gives a zero or negative interval; the timer then stays
        // stopped, since Interval must be positive.
        if (intervalMs > 0) {
            _securityLockTimer.Interval = intervalMs;
            _securityLockTimer.Start();
        }
    }

    private double GetLockIntervalMs(DateTime checkSecurityLockTime) {
        // If there is some issue to convert time interval, we make it as max.
        TimeSpan remainedTimeMs = TimeSpan.MaxValue;
        try {
            // For an end time in the past, the result is negative and is returned unchanged.
            remainedTimeMs = checkSecurityLockTime.Subtract(DateTime.Now);
        }
        catch (OverflowException) {
            Logger.LogDebug(StringResources.GetString435());
        }
        double maxIntervalMs = Convert.ToDouble(int.MaxValue);
        // Convert TimeSpan to int
        //  But the value is too big for int, and it causes an exception.
        //  So we set the value as maximum int value.
        if (remainedTimeMs.TotalMilliseconds < maxIntervalMs)
        {
            // Example: an end 10 days ahead gives 864,000,000 ms, which is below the cap of
            // 2,147,483,647 and is used as is. An end 30 days ahead gives 2,592,000,000 ms, so the
            // cap is returned instead.
            return remainedTimeMs.TotalMilliseconds;
        }
        else {
            return maxIntervalMs;
        }
    }

    private void StopLockTimer() {
        _securityLockTimer.Stop();
    }

    private void OnSecurityLockTimerElapsed(
        object sender, System.Timers.ElapsedEventArgs e)
    {
        Logger.LogDebug(StringResources.GetString436());
        // This takes the same lock as ApplySecurityLock, so an expiry check cannot interleave with
        // a new lock being applied.
        lock (_securityLockLock) {
            DateTime lockTime = _skvmSettings.SecurityLockFeatureTime;
            if (lockTime != default(DateTime)) {
                // This continues a capped wait. With a 30-day lock, the first firing comes after
                // about 24.8 days and re-arms for the remaining 5.2 or so.
                double intervalMs = GetLockIntervalMs(lockTime);
                if (intervalMs > 0) {
                    _securityLockTimer.Interval = intervalMs;
                    _securityLockTimer.Start();
                    return;
                }
            }
            // A default time routes into ReleaseSecurityLock. The nested lock on _securityLockLock
            // is allowed because Monitor is reentrant.
            ApplySecurityLock(this, default(DateTime));
        }
    }

    public static string USERNAME_SD = StringResources.GetString437();
    public static string USERNAME_MD = StringResources.GetString438();
    public virtual void RefreshSecurityState() {
        // If the lock is locked already,
        //  Start the timer.
        if (IsSecurityLocked()) {
            // Re-arms the timer from the stored end time, so a lock that is still valid expires on
            // schedule again.
            StartLockTimer(_skvmSettings.SecurityLockFeatureTime);
        }
        
        // AuthenticationKeyExpiryDate
        SKvmSecurityForUi sd = GetSecurityState();
        NotifyUi(sd);

        // The same state object goes to the UI and to the key initializer.
        KeyInitializer.ApplySecurityState(sd);
    }

    public SKvmSecurityForUi GetSecurityState() {
        DateTime expiredDate = _skvmSettings.AuthenticationKeyExpiryDate;
        return GetKeyExpiryState(expiredDate);
    }

    /// <summary>
    /// A default date always counts as not expired. Example: an expiry 5 days ahead falls within
    /// now plus 7 days and gives a warning. One 8 days ahead gives KeyNotExpired.
    /// </summary>
    private SKvmSecurityForUi GetKeyExpiryState(DateTime expiredDate) {
        DateTime now = DateTime.Now;
        if (expiredDate != default(DateTime)) {
            // Time is up 
            if (DateTime.Compare(now, expiredDate) >= 0) {
                return new SKvmSecurityForUi(
                    SKvmSecurityForUi.SecurityAction.KeyExpired, expiredDate);
            }
            else if (DateTime.Compare(
                        now.AddDays(7), expiredDate) >= 0) {
                return new SKvmSecurityForUi(
                    SKvmSecurityForUi.SecurityAction.KeyExpiredWarning,
                    expiredDate);
            }
        }
        return new SKvmSecurityForUi(
            SKvmSecurityForUi.SecurityAction.KeyNotExpired, expiredDate);
    }
    
    public virtual void InitializeKeys() {
        KeyInitializer.InitializeKeys();
    }

    public virtual void RegenerateKeys() {
        KeyInitializer.RegenerateKeys();
    }

    public virtual string GetPublicKey()
    {
        return KeyInitializer.GetPublicKey();
    }

    public virtual string GetPrivateKeyText()
    {
        return KeyInitializer.GetPrivateKeyText();
    }
    
    public virtual RSAParameters GetRsaParameters()
    {
        return KeyInitializer.GetRsaParameters();
    }

    public virtual IPrivateKeySource GetPrivateKeySource()
    {
        return KeyInitializer.GetPrivateKeySource(); 
    }

    public virtual void StopAndClearKeys() {
        // Only the timer is stopped; the stored end time stays, so IsSecurityLocked and a later
        // RefreshSecurityState still see the lock.
        StopLockTimer();
        KeyInitializer.ClearKeys();
    }

    public virtual void NotifyUi(SKvmSecurityForUi result)
    {
        _core.UpdateSecurityUI(result);
    }
}
