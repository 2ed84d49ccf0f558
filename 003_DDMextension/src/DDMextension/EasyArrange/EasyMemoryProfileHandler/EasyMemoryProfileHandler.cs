/*
 * Keeps one timer-backed worker for each scheduled profile of each monitor, and rebuilds the whole
 * set when the handler is constructed, when the UI asks for an init or profile change, and when
 * the session goes from locked to unlocked. Each rebuild first disposes the old workers and clears
 * both lists, then gathers SCHEDULED profiles monitor by monitor into autoLaunchProfiles. It then
 * turns each profile's selected time into a delay from now and creates a worker for it.
 * InitProfileTimer leaves the new worker in profileWorker, and InitializeReserveProfile copies it
 * into scheduleWorkers straight away. One shared instance is handed out by GetInstance and dropped
 * by Dispose.
 */
using DDMExtension.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.JavaScript;
using System.Windows;
using static DorreTia.Utility.ClassEAProfileInfo;
using Microsoft.Win32;
using System.Text.Json;
using System.Threading;
using DorreTia.Utility;
using DorreTia.Monitor;
using static DorreTia.MessageBroker;
using static DorreTia.Communication.CommunityDataStruct;
using DorreTia.Communication;
using static DorreTia.Logger;
using static System.Reflection.MethodBase;
using System.Windows.Media.Effects;
using System.Diagnostics.Eventing.Reader;
using DorreTia;
using DDMextension.EasyArrange;
using System.Collections.Concurrent;
using System.Windows.Media.Animation;
using System.Windows.Documents;
using Bv = DDMextension.EasyArrange.EasyMemoryProfileHandler.EasyMemoryProfileWorker;
using ScheduledProfileEntry = DDMextension.EasyArrange.EasyMemoryProfileHandler.AutolaunchInfos;


namespace DDMextension.EasyArrange.EasyMemoryProfileHandler
{
    public class EasyMemoryProfileHandler
    {
        /// <summary>
        /// Built on the first GetInstance call and set back to null by Dispose, so the next call
        /// builds a new handler.
        /// </summary>
        private static EasyMemoryProfileHandler INSTANCE;
        public EasyMemoryProfileHandler()
        {
            profileWorker = null;
            scheduleWorkers = new List<Bv>();
            autoLaunchProfiles = new List<ScheduledProfileEntry>();
            // Starting as Unlock means an unlock event without an earlier lock does not trigger a
            // rebuild.
            SSReason = SessionSwitchReason.SessionUnlock;
            DeinitializeReserveProfile();//launch only
            InitializeReserveProfile();
            // These two subscriptions keep the handler reachable and must be removed in Dispose.
            RecieveRequestEvent += MessageBroker_RecieveRequestEvent;
            SystemEvents.SessionSwitch += new SessionSwitchEventHandler(SystemEvents_SessionSwitch);
        }

        private Bv profileWorker;
        private List<Bv> scheduleWorkers;
        private List<ScheduledProfileEntry> autoLaunchProfiles;

        private SessionSwitchReason SSReason;
        public static EasyMemoryProfileHandler GetInstance()
        {
            if (INSTANCE == null)
            {
                INSTANCE = new EasyMemoryProfileHandler();
            }
            return INSTANCE;
        }
        /// <summary>
        /// Only a lock followed directly by an unlock rebuilds the schedule. Any other reason sets
        /// SSReason back to Unlock, so the sequence lock, then another switch reason, then unlock
        /// rebuilds nothing.
        /// </summary>
        void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            LogLine(LogLevel.Verbose, $"{GetCurrentMethod().Name}:: {e.Reason}. Last SSReason = {SSReason}");
            switch (e.Reason)
            {
                case SessionSwitchReason.SessionLock:
                    SSReason = SessionSwitchReason.SessionLock;
                    break;
                case SessionSwitchReason.SessionUnlock:
                    if (SSReason == SessionSwitchReason.SessionLock)
                    {
                        LogLine(LogLevel.Verbose, "Event Lock >> Unlock ");
                        ProfileChange();
                        LogLine(LogLevel.Verbose, "End Event Lock Event");
                    }
                    SSReason = SessionSwitchReason.SessionUnlock;
                    break;
                default:
                    SSReason = SessionSwitchReason.SessionUnlock;
                    break;
            }
        }

        /// <summary>
        /// Replaces profileWorker on each call, so the caller must store the worker before calling
        /// again; dueTime is the delay from now, not a time of day.
        /// </summary>
        public void InitProfileTimer(ClassEAProfileInfo profile,MonitorInfo monitorInfo, TimeSpan dueTime)
        {

            profileWorker = new Bv(profile, monitorInfo, dueTime);


        }

        //Message from UI
        void MessageBroker_RecieveRequestEvent(CommunityDataStruct request, ref CommunityDataStruct reply)
        {
            // reply is passed by ref, so the caller always gets back a non-null object even though
            // nothing is put in it here.
            if (reply == null)
                reply = new CommunityDataStruct();
            try
            {
                // Expects request.Value to be a Dictionary<string, object> holding a TargetJob. A
                // wrong type or a missing key throws, and the catch below only logs it, so the
                // request is ignored.
                TargetJob targetJob = (TargetJob)((Dictionary<string, object>)request.Value)[DataNameVal.TargetJob];

                // Until monitors are known, every job except INIT_EASYARRANGE_PROFILE is dropped.
                // That one arms the profiles as a profile change does.
                if (ClassMonitorControllerBase.GetInstance().MonitorInfos == null && targetJob != TargetJob.INIT_EASYARRANGE_PROFILE) return;

                switch (targetJob)
                {
                    case TargetJob.INIT_EASYARRANGE_PROFILE:
                    case TargetJob.CHANGE_EASYARRANGE_PROFILE:
                        LogLine(LogLevel.Verbose, "Job >> Profile Change ");
                        ProfileChange();
                        LogLine(LogLevel.Verbose, "End Profile Change");
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                LogLine(LogLevel.Verbose, ex.ToString());
            }
        }



        /// <summary>
        /// Disposing before rebuilding stops timers from older schedules from firing next to the
        /// new ones.
        /// </summary>
        public void ProfileChange()
        {
            DeinitializeReserveProfile();
            InitializeReserveProfile();
        }
        /// <summary>
        /// Example: start 08:00 and now 22:30 give -14:30, which CheckTimeSpan turns into 9:30, the
        /// wait until tomorrow's 08:00. If start equals now, the delay is zero.
        /// </summary>
        public static TimeSpan GetScheduleTime(TimeSpan start)
        {
            TimeSpan now = DateTime.Now.TimeOfDay;
            TimeSpan res = start - now;
            res = CheckTimeSpan(res);
            return res;
        }

        /// <summary>
        /// Adds one day only once; for two times of day the difference is always above -24h, so the
        /// result is not negative.
        /// </summary>
        static TimeSpan CheckTimeSpan(TimeSpan ts)
        {
            if (ts.Ticks < 0)
                ts = ts.Add(new TimeSpan(24, 0, 0));
            return ts;
        }




        /// <summary>
        /// Null entries are skipped. Clearing both lists lets the next InitializeReserveProfile
        /// start from empty instead of adding to old entries.
        /// </summary>
        private void DeinitializeReserveProfile()
        {
            foreach (Bv bv in scheduleWorkers)
            {
                if (bv != null)
                {
                    bv.DisposeTimer();
                }
            }
            scheduleWorkers.Clear();
            autoLaunchProfiles.Clear();
            LogLine(LogLevel.Verbose, $"{nameof(DeinitializeReserveProfile)}:: Timer is disposed.");
        }
        private void addAutoLaunchProfiles(List<ClassEAProfileInfo> profiles, MonitorInfo monitorInfo) {
            // Only SCHEDULED profiles get a timer; profiles with any other launch option are left
            // out here.
            IEnumerable<ClassEAProfileInfo> profileInfos = profiles.Where(c => c.launchOption == LaunchOption.SCHEDULED);
            if (profileInfos.ToList().Count > 0)
            {
                foreach (ClassEAProfileInfo p in profileInfos)
                {
                    //{monitorName,ProfileInfo}
                    autoLaunchProfiles.Add(new ScheduledProfileEntry(monitorInfo, p));
                    LogLine(LogLevel.Verbose, $"{nameof(addAutoLaunchProfiles)}:: ID={p.profileID}, name={p.profileName}, time={p.selTime.ToString()} to {monitorInfo.name}");

                }
            }
        }
            /// <summary>
            /// Arms nothing while MonitorInfos is null. With zero monitors it logs the count and
            /// returns.
            /// </summary>
            private void InitializeReserveProfile()
        {
            if (ClassMonitorControllerBase.GetInstance().MonitorInfos != null)
            {
                int monitor_cnt = ClassMonitorControllerBase.GetInstance().MonitorInfos.Length;
                if (monitor_cnt == 0)
                {
                    LogLine(LogLevel.Verbose, $"{nameof(InitializeReserveProfile)}:: Monitor Count:: " + monitor_cnt.ToString());
                    return;
                }

                for (int i = 0; i < ClassMonitorControllerBase.GetInstance().MonitorInfos.Length; i++)
                {
                    List<ClassEAProfileInfo> profileListByMonitor = GetAllProfiles(i);
                    // Monitors without profiles are skipped, so autoLaunchProfiles can end up
                    // empty and no worker is created.
                    if (profileListByMonitor == null || profileListByMonitor.Count == 0) { continue; }
                    MonitorInfo monitorInfo = MISCEX.GetMonitorInfo(i);
                    addAutoLaunchProfiles(profileListByMonitor, monitorInfo);
                }

                foreach (ScheduledProfileEntry bV in autoLaunchProfiles)
                {
                    // Recomputed from the current clock at every rebuild, so an unlock after the
                    // set time moves the profile to the next day.
                    TimeSpan schTime = GetScheduleTime(bV.ProfileInfo.selTime);
                    InitProfileTimer(bV.ProfileInfo, bV.monitorInfo, schTime);
                    // Reads the worker that InitProfileTimer just created; swapping these two
                    // lines would store the previous entry's worker.
                    scheduleWorkers.Add(profileWorker);
                    LogLine(LogLevel.Verbose, $"{nameof(InitializeReserveProfile)}:: Profile_ID={bV.ProfileInfo.profileID}, name={bV.ProfileInfo.profileName}, time= {schTime.ToString()} to {bV.monitorInfo.name}");
                }

            }
        }

        /// <summary>
        /// Unsubscribing matters because SystemEvents and the message broker hold references to
        /// this handler; clearing INSTANCE lets the next GetInstance build a fresh one. The
        /// schedule timers in scheduleWorkers are stopped too.
        /// </summary>
        public void Dispose()
        {
            // Stops all schedule timers before the events are unhooked, so no worker from this
            // instance is left running.
            DeinitializeReserveProfile();
            // unregister event
            RecieveRequestEvent -= new RecieveRequestHandler(MessageBroker_RecieveRequestEvent);
            SystemEvents.SessionSwitch -= new SessionSwitchEventHandler(SystemEvents_SessionSwitch);
            INSTANCE = null;
            LogLine(LogLevel.Verbose, $"{GetCurrentMethod().Name} Success :: Model Name Class Handler resource is disposed.");
        }
    }
}
