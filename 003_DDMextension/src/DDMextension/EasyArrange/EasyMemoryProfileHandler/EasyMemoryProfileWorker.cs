/*
 * Applies one stored arrangement profile to one monitor at a scheduled time, then re-arms itself
 * for the profile's next time. The constructor starts a one-shot timer and subscribes its own
 * handler to ApplyProfileToMonitor. Each tick finds the monitor's current index and raises the
 * event; the handler passes the profile and index to the app's preview call and marks success.
 * After a success the tick sets the next due time from the profile's selTime, and DisposeTimer
 * ends the cycle.
 */
using System;
using System.Linq;
using DorreTia;
using DorreTia.Monitor;
using System.Threading;

using DorreTia.Utility;


namespace DDMextension.EasyArrange.EasyMemoryProfileHandler
{
    class EasyMemoryProfileWorker
    {
        public delegate void ApplyProfileToMonitorEventHandler(ClassEAProfileInfo targetProfile, int monitorIndex);
        public event ApplyProfileToMonitorEventHandler ApplyProfileToMonitor;

        Timer profileTimer;
        ClassEAProfileInfo targetProfile;
        MonitorInfo info;

        bool isProfileTimerActive = false;
        bool isScheduleFinish = false;



        public EasyMemoryProfileWorker(ClassEAProfileInfo profile, MonitorInfo monitorInfo, TimeSpan dueTime)
        {
            // The period is infinite, so each tick fires once; a later tick exists only if
            // UpdateTimerPeriod sets a new due time.
            profileTimer = new Timer(ScheduleTimerCallback, profile.profileID, dueTime, Timeout.InfiniteTimeSpan);
            targetProfile = profile;
            info = monitorInfo;

            ApplyProfileToMonitor += EasyMemoryProfileWorker_ApplyProfileToMonitor;

            isProfileTimerActive = true;
        }

        private void EasyMemoryProfileWorker_ApplyProfileToMonitor(ClassEAProfileInfo targetProfile, int monitorIndex)
        {
            try
            {
                DDMExtension.DDMHandler.DDMHandler.AppStartUp.EAMPreivew(targetProfile, monitorIndex);

                // Set only after the preview call returns and never cleared, so once any apply has
                // succeeded, every later tick reschedules.
                isScheduleFinish = true;
                Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, "[EasyMemory][DEBUG] Apply profile automatically. " + $"{info.name}_{info.ServiceTag} : ID:{targetProfile.profileID} | name:{targetProfile.profileName} | selTime:{targetProfile.selTime}");
            }
            catch (Exception ex)
            {
                Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, ex.ToString());
            }
        }

        private void ScheduleTimerCallback(object state)
        {
            try
            {
                // Each scan makes new MonitorInfo objects: the monitor is found by model and service
                // tag, as the settings key it. A monitor that is no longer listed yields -1, and that
                // value is passed on unchanged.
                int monitorIndex = ClassMonitorControllerBase.GetInstance().MonitorInfos.ToList().FindIndex(m => m?.name == info.name && m?.ServiceTag == info.ServiceTag);
                ApplyProfileToMonitor?.Invoke(targetProfile, monitorIndex);

                // If the first apply threw, nothing re-arms the one-shot timer, and this worker
                // does not apply the profile again.
                if (isScheduleFinish)
                {
                    UpdateTimerPeriod(targetProfile);
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, ex.ToString());
            }
        }

        public void UpdateTimerPeriod(ClassEAProfileInfo profile)
        {
            TimeSpan nextDueTime = EasyMemoryProfileHandler.GetScheduleTime(profile.selTime);
            // Only the due time changes; the period stays infinite, so each tick remains one-shot.
            profileTimer?.Change(nextDueTime, Timeout.InfiniteTimeSpan);

            Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, "[EasyMemory][DEBUG] UpdateTimerPeriod. " + $"{info.name}_{info.ServiceTag} : ID:{profile.profileID} | name:{profile.profileName} | duetime:{nextDueTime}");
        }

        public void DisposeTimer()
        {
            try
            {
                profileTimer?.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
                profileTimer?.Dispose();

                // IsProfileTimerActive reports true from construction until this point; unlike the
                // brightness worker, no event tells an owner of the end.
                isProfileTimerActive = false;
                profileTimer = null;
            }
            catch (Exception ex)
            {
                Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, "[EasyMemory][DEBUG] DisposeTimer fail. " + $"{info.name}_{info.ServiceTag} : {ex.ToString()}");
            }
        }

        public bool IsProfileTimerActive()
        {
            return isProfileTimerActive;
        }


    }
}
