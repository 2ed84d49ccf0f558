using DDMExtension.Utility;
using DDMextension.BriConScheduling;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.Utility;
using Microsoft.Win32;

namespace DDMextension.BriConScheduleHandler
{
    /// <summary>
    /// Runs the brightness/contrast schedules of the monitors. Each monitor whose stored schedule
    /// (DDMMonitorSettings.getBriConSchedule) is on gets a BriConScheduleGroup; monitors of one
    /// model and series with sync on share one group, which runs the first one's schedule (or the
    /// one edited last, ProfileChange). The groups are built anew from the monitor list and the
    /// settings after each scan, time change and resume, since their timers count from when they
    /// were set.
    /// </summary>
    public class BriConScheduleHandler
    {
        private static BriConScheduleHandler INSTANCE;

        private readonly object groupsLock = new object();
        private readonly List<BriConScheduleGroup> groups = new List<BriConScheduleGroup>();
        private bool started;
        private SessionSwitchReason sessionSwitchStatus = SessionSwitchReason.SessionUnlock;
        private bool isPowerSuspend;
        // The machine slept: the groups are built anew once the session is unlocked again.
        private bool reloadOnUnlock;

        public static BriConScheduleHandler GetInstance()
        {
            return INSTANCE ??= new BriConScheduleHandler();
        }

        /// <summary>
        /// Starts the schedules of the monitors known now, and follows the scans (ConnectionChanged,
        /// RESCAN_FINISH) and Windows' session and power changes.
        /// </summary>
        internal void Start()
        {
            lock (groupsLock)
            {
                if (!started)
                {
                    started = true;
                    MessageBroker.RecieveNotifyEvent += OnEngineNotify;
                    SystemEvents.SessionSwitch += OnSessionSwitch;
                    SystemEvents.PowerModeChanged += OnPowerModeChanged;
                    MISCLibrary.AdjustedByManual = mi => DoJob(new object[] { Job.AdjustedByManual, mi });
                }
                Reload(true);
            }
        }

        /// <summary>The last lock or unlock of the session; SessionUnlock until the first.</summary>
        public SessionSwitchReason GetCurrentSessionSwitchStatus()
        {
            return sessionSwitchStatus;
        }

        /// <summary>The machine is suspended and has not resumed yet.</summary>
        public bool GetIsPowerSuspend()
        {
            return isPowerSuspend;
        }

        /// <summary>
        /// job[0] is the Job; then, as the UI sends them, the MonitorInfo and its new IsEnabled
        /// (EnabledChange, EnabledAndSyncChange, followed there by IsSync) or IsSync (SyncChange).
        /// The settings are saved before the job is sent.
        /// </summary>
        public void DoJob(object[] job)
        {
            if (job == null || job.Length == 0 || !(job[0] is Job kind))
                return;
            MonitorInfo mi = job.Length > 1 ? job[1] as MonitorInfo : null;
            Logger.LogLine(LogLevel.INFO, $"BCSch DoJob {kind} {mi?.name}");
            lock (groupsLock)
            {
                BriConScheduleGroup group;
                switch (kind)
                {
                    case Job.SystemTimeChanged:
                        Reload(true);
                        break;
                    case Job.EnabledChange:
                    case Job.EnabledAndSyncChange:
                        Reload(false);
                        // A schedule turned on takes the profile of the time at once.
                        if (job.Length > 2 && job[2] is bool isEnabled && isEnabled)
                            Renew(FindGroup(mi));
                        break;
                    case Job.SyncChange:
                        Reload(false);
                        break;
                    case Job.ProfileChange:
                        group = FindGroup(mi);
                        if (group != null)
                        {
                            group.ChangeSchImmediately(false);
                            group.ApplyBriConSchedule(DDMMonitorSettings.getBriConSchedule(mi.name, GetServiceTag(mi)));
                        }
                        break;
                    case Job.AdjustedByManual:
                        // The user's value stands: a change in progress stops, and the group waits
                        // for the start of the other profile.
                        group = FindGroup(mi);
                        if (group != null && group.CheckIfAdjusting())
                        {
                            group.ChangeSchImmediately(false);
                            group.ApplyBriConSchedule(group.BriConSchedule);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The profile in effect now for the monitor's group (the one that began last), or null
        /// when the monitor has no schedule running.
        /// </summary>
        public BriConProfile GetNext_BriConProfile(MonitorInfo mi)
        {
            lock (groupsLock)
                return FindGroup(mi)?.GetNextTargetValue();
        }

        /// <summary>
        /// The brightness and contrast the schedule last wrote to the monitor's group; false when
        /// the monitor has no schedule running or nothing was written yet.
        /// </summary>
        public bool GetLastSetScheduleValue(string name, string serviceTag, out ushort bri, out ushort con)
        {
            bri = con = 0;
            lock (groupsLock)
            {
                BriConScheduleGroup group = groups.Find(g => g.GetMonitorSchedules().Exists(ms => ms.Model == name && ms.ServiceTag == serviceTag));
                group?.GetLastSetBriCon(out bri, out con);
            }
            return bri != 0 || con != 0;
        }

        private void OnEngineNotify(CommunityDataStruct data)
        {
            if (data?.Value == null || !data.Value.TryGetValue("Job", out object value))
                return;
            TargetJob job = (TargetJob)Convert.ToByte(value);
            if (job == TargetJob.ConnectionChanged || job == TargetJob.RESCAN_FINISH)
                Task.Run(() =>
                {
                    lock (groupsLock)
                        Reload(true);
                });
        }

        private void OnSessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            if (e.Reason != SessionSwitchReason.SessionLock && e.Reason != SessionSwitchReason.SessionUnlock)
                return;
            sessionSwitchStatus = e.Reason;
            if (e.Reason == SessionSwitchReason.SessionUnlock && reloadOnUnlock && !isPowerSuspend)
            {
                lock (groupsLock)
                    Reload(true);
            }
        }

        private void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            switch (e.Mode)
            {
                case PowerModes.Suspend:
                    isPowerSuspend = true;
                    reloadOnUnlock = true;
                    break;
                case PowerModes.Resume:
                    isPowerSuspend = false;
                    if (sessionSwitchStatus == SessionSwitchReason.SessionUnlock)
                    {
                        lock (groupsLock)
                            Reload(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Stops every group and builds them from the monitor list and the stored schedules; with
        /// renew each group writes the profile in effect now.
        /// </summary>
        private void Reload(bool renew)
        {
            reloadOnUnlock = false;
            foreach (BriConScheduleGroup group in groups)
                group.ChangeSchImmediately(false);
            groups.Clear();
            MonitorInfo[] infos = MISCEX.GetMonitorInfos();
            if (infos == null)
                return;
            foreach (MonitorInfo mi in infos)
            {
                if (mi == null)
                    continue;
                try
                {
                    MonitorSchedule schedule = CreateMonitorSchedule(mi);
                    if (!schedule.GetIsEnabled() || !schedule.GetIsSupportSchedule())
                        continue;
                    BriConScheduleGroup group = schedule.GetIsSync()
                        ? groups.Find(g => g.Series == schedule.Series && g.GetMonitorSchedules().Exists(ms => ms.Model == schedule.Model && ms.GetIsSync()))
                        : null;
                    if (group != null)
                        group.AddMonitorForSchedule(schedule);
                    else
                        groups.Add(new BriConScheduleGroup(schedule));
                }
                catch (Exception ex)
                {
                    Logger.LogLine(LogLevel.ERROR, $"BCSch Reload {mi.name}: {ex}");
                }
            }
            if (renew)
                groups.ForEach(Renew);
        }

        private static MonitorSchedule CreateMonitorSchedule(MonitorInfo mi)
        {
            string serviceTag = GetServiceTag(mi);
            MonitorSchedule schedule = new MonitorSchedule
            {
                Model = mi.name,
                ServiceTag = serviceTag,
                Series = MISC.ClassifyModelSeries(mi),
                BriConSchedule = DDMMonitorSettings.getBriConSchedule(mi.name, serviceTag),
                IsSupportSchedule = mi.CapsDataMap.ContainsKey("10"),
            };
            BriConEnabledState state = new BriConEnabledState();
            state.SetBrightnessEnabled(true);
            state.SetContrastEnabled(true);
            MISC.ApplyScheduledState(mi, ref state);
            schedule.SetIsBriEnabled(state.IsBrightnessEnabled);
            schedule.SetIsConEnabled(state.IsContrastEnabled);
            schedule.SetIsSyncEnabled(mi.IsBriConSyncEnabled);
            schedule.SetIsHDREnabled(MISC.GetIsHDREnabled(mi));
            return schedule;
        }

        // The service tag as MISC.GetMonitorIndex finds the monitor by it.
        private static string GetServiceTag(MonitorInfo mi)
        {
            return new EDIDParser().GetServiceTag(mi.edid);
        }

        private BriConScheduleGroup FindGroup(MonitorInfo mi)
        {
            if (mi == null)
                return null;
            string serviceTag = GetServiceTag(mi);
            return groups.Find(g => g.GetMonitorSchedules().Exists(ms => ms.Model == mi.name && ms.ServiceTag == serviceTag));
        }

        private static void Renew(BriConScheduleGroup group)
        {
            try
            {
                group?.RenewOSD();
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, $"BCSch RenewOSD: {ex}");
            }
        }
    }
}
