/*
 * Keeps one brightness and contrast schedule of two profiles, shared by a group of monitors, and
 * drives the monitors through adjust workers. InitBriConSchedule works out when each profile's
 * adjustment starts (its Time minus its Duration, wrapped into one day), makes the sooner one the
 * executing profile and the other the next one, and arms workers that wait that long. The workers
 * call back into ApplyTargetValueToMonitor, which writes values to every monitor in the group.
 * They also call the dispose handlers, which, once no worker reports done or running, swap the two
 * profiles and re-arm through DisposePorcess. The readiness checks use the stored model and
 * service tag, so that monitor must be added before InitBriConSchedule runs, as the one-argument
 * constructor does.
 */
namespace DDMextension.BriConScheduling;

using System;
using System.Collections.Generic;
using System.Threading;
using MISC = DDMextension.BriConScheduleHandler.MISC;
using MonitorSchedule = DDMextension.BriConScheduleHandler.MonitorSchedule;
using ScheduledProfile = App.Config.BriConSnapshot;
using BriConAdjustWorker = DDMextension.BriConScheduleHandler.AdjustWorker;

internal class BriConScheduleGroup
{
    /// <summary>
    /// targetValue is the brightness or contrast to write. includeValue also writes contrast first
    /// on capable non-UP monitors, using targetCon, where 0 means the executing profile's contrast.
    /// checkLastSet turns on the read-back and retry loops.
    /// </summary>
    public delegate void ApplyTargetValueHandler(ushort targetValue, BriConScheduleHandler.TargetType targetType, bool includeValue, ushort targetCon = 0, bool checkLastSet = false);
    /// <summary>
    /// The constructor subscribes the five-argument ApplyTargetValueToMonitor, so raising this
    /// event writes to every monitor in the group.
    /// </summary>
    public event ApplyTargetValueHandler? RaiseApplyTargetValueToMonitor;

    /// <summary>
    /// AddMonitorForSchedule keeps at most one entry for each Model and ServiceTag pair.
    /// </summary>
    private List<MonitorSchedule> monitorSchedules = [];

    public DorreTia.Utility.BriConSchedule BriConSchedule { get; set; }

    /// <summary>
    /// Only NonUP gets a contrast worker. Series also decides which workers ApplyBriConSchedule
    /// waits for and which DisposeBrightnessSchTimer checks.
    /// </summary>
    public BriConScheduleHandler.ModelSeries Series;

    /// <summary>
    /// Both profiles are null until InitBriConSchedule runs, and DisposePorcess swaps them after
    /// each adjustment.
    /// </summary>
    private ScheduledProfile? executingProfile;

    private ScheduledProfile? nextProfile;

    /// <summary>
    /// Set by InitBriConSchedule. GetMonitorIndexInSchedules uses this pair to find the entry whose
    /// readiness gates the workers.
    /// </summary>
    private string? model;

    private string? serviceTag;

    /// <summary>
    /// After a failed write this holds the monitor's current VCP value instead, or 75 when no
    /// monitor info is found.
    /// </summary>
    private ushort lastSetBri;

    private ushort lastSetCon;

    /// <summary>
    /// A new worker is assigned only when the readiness check passes; initSchTimerType records
    /// whether the latest attempt made one.
    /// </summary>
    private BriConAdjustWorker? briAdjustWorker = null;

    private BriConAdjustWorker? conAdjustWorker = null;

    /// <summary>
    /// CheckWorkerIsRuned reads these flags before it dereferences a worker, so a false flag keeps
    /// a null worker from being touched.
    /// </summary>
    private Dictionary<BriConScheduleHandler.TargetType, bool> initSchTimerType = [];

    /// <summary>
    /// Both flags start false, so until a worker is armed CheckWorkerIsRuned reports that nothing
    /// has run.
    /// </summary>
    public BriConScheduleGroup()
    {
        initSchTimerType.Add(BriConScheduleHandler.TargetType.Brightness, false);
        initSchTimerType.Add(BriConScheduleHandler.TargetType.Contrast, false);
        RaiseApplyTargetValueToMonitor += (p, t, d, c, l) => ApplyTargetValueToMonitor(p, t, d, c, l);
    }

    /// <summary>
    /// The monitor is added first so the readiness checks inside ApplyBriConSchedule can find it
    /// and arm the workers.
    /// </summary>
    public BriConScheduleGroup(MonitorSchedule briConSchedule) : this()
    {
        AddMonitorForSchedule(briConSchedule);
        ApplyBriConSchedule(briConSchedule);
    }

    /// <summary>
    /// A second monitor with the same Model and ServiceTag is ignored and the first object is kept.
    /// </summary>
    public void AddMonitorForSchedule(MonitorSchedule briConSchedule)
    {
        if (!CheckMonitorIsExist(briConSchedule)) monitorSchedules.Add(briConSchedule);
    }

    /// <summary>
    /// Existence is matched by model and service tag, but Remove takes the passed object itself.
    /// </summary>
    public void RemoveMonitorForSchedule(MonitorSchedule briConSchedule)
    {
        if (CheckMonitorIsExist(briConSchedule)) monitorSchedules.Remove(briConSchedule);
    }

    /// <summary>
    /// Series is set before InitBriConSchedule because InitConSchTimer reads it.
    /// </summary>
    public void ApplyBriConSchedule(MonitorSchedule briConSchedule)
    {
        Series = briConSchedule.Series;
        ApplyBriConScheduleToDetail(briConSchedule.BriConSchedule);
        InitBriConSchedule(briConSchedule.Model, briConSchedule.ServiceTag);
    }

    public bool CheckMonitorIsExist(MonitorSchedule briConSchedule)
    {
        return monitorSchedules.Find(ms => ms.Model == briConSchedule.Model && ms.ServiceTag == briConSchedule.ServiceTag) != null ? true : false;
    }

    public int GetCountOfMonitors()
    {
        return monitorSchedules.Count;
    }

    /// <summary>
    /// The list itself is returned, so a caller's changes affect this group.
    /// </summary>
    public List<MonitorSchedule> GetMonitorSchedules()
    {
        return monitorSchedules;
    }

    /// <summary>
    /// Worked case, assuming the wrap noted below: Profile1 at 07:00 for 30 minutes starts at
    /// 06:30, and Profile2 at 19:00 for 60 minutes starts at 18:00. At 12:00, timeToP1 is -05:30,
    /// which wraps to 18:30, and timeToP2 is 06:00. Profile2 becomes the executing profile and the
    /// workers fire in six hours.
    /// </summary>
    public void InitBriConSchedule(string model, string serviceTag)
    {
        this.model = model;
        this.serviceTag = serviceTag;
        var p = BriConSchedule.Profile1;
        DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"({model}_{serviceTag}) p1-target: " +
            $"{p.PresetName}-{p.Time}-{p.Duration}-{p.Brightness}-{p.Contrast}");
        p = BriConSchedule.Profile2;
        DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"({model}_{serviceTag}) p2-target: " +
            $"{p.PresetName}-{p.Time}-{p.Duration}-{p.Brightness}-{p.Contrast}");
        // An adjustment starts Duration minutes before the profile's Time, so it reaches its
        // target when Time arrives.
        var p1StartTime = MISC.GetTimeSpan(BriConSchedule.Profile1.Time) - TimeSpan.FromMinutes(BriConSchedule.Profile1.Duration);
        var p2StartTime = MISC.GetTimeSpan(BriConSchedule.Profile2.Time) - TimeSpan.FromMinutes(BriConSchedule.Profile2.Duration);
        // A Time earlier than its Duration starts the evening before, e.g. 00:10 with 30 gives 23:40.
        p1StartTime = MISC.CorrectIfCrossDay(p1StartTime);
        p2StartTime = MISC.CorrectIfCrossDay(p2StartTime);
        var now = DateTime.Now.TimeOfDay;
        var timeToP1 = p1StartTime - now;
        var timeToP2 = p2StartTime - now;
        timeToP1 = MISC.CorrectIfCrossDay(timeToP1);
        timeToP2 = MISC.CorrectIfCrossDay(timeToP2);
        DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"({model}_{serviceTag}) next p1: {MISC.ToMyTimeFormat(timeToP1)}");
        DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"({model}_{serviceTag}) next p2: {MISC.ToMyTimeFormat(timeToP2)}");
        TimeSpan timeToNext;
        // The comparison is strict, so equal delays make Profile2 the executing profile.
        if (timeToP1 < timeToP2)
        {
            timeToNext = timeToP1;
            executingProfile = new ScheduledProfile()
            {
                BriConProfile = BriConSchedule.Profile1,
                StartTime = p1StartTime
            };
            nextProfile = new ScheduledProfile()
            {
                BriConProfile = BriConSchedule.Profile2,
                StartTime = p2StartTime
            };
        }
        else
        {
            timeToNext = timeToP2;
            executingProfile = new ScheduledProfile()
            {
                BriConProfile = BriConSchedule.Profile2,
                StartTime = p2StartTime
            };
            nextProfile = new ScheduledProfile()
            {
                BriConProfile = BriConSchedule.Profile1,
                StartTime = p1StartTime
            };
        }

        InitSchTimer(timeToNext);
    }

    /// <summary>
    /// Blocks the calling thread and polls every 100 ms while the workers run. NonUP waits for both
    /// workers, UP and DP wait only for the contrast worker, and any other series does not wait. It
    /// then replaces the schedule and re-arms with the stored model and service tag, so
    /// InitBriConSchedule must have run first.
    /// </summary>
    public void ApplyBriConSchedule(DorreTia.Utility.BriConSchedule spec)
    {
        DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, "ApplyBriConSchedule: " + model + "_" + serviceTag);

        var briAdjusting = IsBriSchTimerRunning();
        var conAdjusting = IsConSchTimerRunning();


        switch (Series)
        {
            case BriConScheduleHandler.ModelSeries.NonUP:
                while (briAdjusting || conAdjusting)
                {
                    Thread.Sleep(100);
                    briAdjusting = IsBriSchTimerRunning();
                    conAdjusting = IsConSchTimerRunning();
                }
                break;
            case BriConScheduleHandler.ModelSeries.UP:
            case BriConScheduleHandler.ModelSeries.DP:
                while (conAdjusting)
                {
                    Thread.Sleep(100);
                    conAdjusting = IsConSchTimerRunning();
                }
                break;
        }
        ApplyBriConScheduleToDetail(spec);
        InitBriConSchedule(model!, serviceTag!);
    }

    /// <summary>
    /// Brightness goes first, then contrast. A worker that was never created is skipped.
    /// </summary>
    public void ChangeSchImmediately(bool includeApply = true)
    {
        ChangeBriSchImmediately(includeApply);
        ChangeConSchImmediately(includeApply);
    }

    public void ChangeBriSchImmediately(bool includeApply)
    {
        briAdjustWorker?.ChangeSchImmediately(includeApply);
    }

    public void ChangeConSchImmediately(bool includeApply)
    {
        conAdjustWorker?.ChangeSchImmediately(includeApply);
    }

    /// <summary>
    /// The flags start true, but CheckWorkerIsRuned overwrites both. If either worker reports done
    /// or running, nothing is re-armed.
    /// </summary>
    public void ApplyCurrentTargetValue(BriConScheduleHandler.TargetType type)
    {
        bool bri = true, con = true;
        CheckWorkerIsRuned(ref bri, ref con);
        if (bri || con) return;

        // Needs executingProfile, so InitBriConSchedule must have run. For example, an executing
        // profile at 19:00 with 60 minutes, checked at 17:30, gives 00:30 left.
        var span = MISC.GetTimeSpan(executingProfile!.BriConProfile.Time) - TimeSpan.FromMinutes(executingProfile.BriConProfile.Duration);
        span = MISC.CorrectIfCrossDay(span);

        var now = DateTime.Now.TimeOfDay;
        var remainingTime = span - now;
        remainingTime = MISC.CorrectIfCrossDay(remainingTime);
        DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"({model}_{serviceTag}) ApplyCurrentTargetValue: {type} - {MISC.ToMyTimeFormat(remainingTime)}");

        switch (type)
        {
            case BriConScheduleHandler.TargetType.Brightness:
                InitBriSchTimer(remainingTime);
                break;
            // Contrast is re-armed only with brightness, by InitSchTimer.
            case BriConScheduleHandler.TargetType.Contrast:
                break;
        }
    }

    /// <summary>
    /// Throws NullReferenceException before InitBriConSchedule has set the profiles, as does
    /// GetCurrentTargetValue.
    /// </summary>
    public DorreTia.Utility.BriConProfile GetNextTargetValue()
    {
        return nextProfile!.BriConProfile;
    }

    public DorreTia.Utility.BriConProfile GetCurrentTargetValue()
    {
        return executingProfile!.BriConProfile;
    }

    public bool CheckIfAdjusting()
    {
        var bri = IsBriSchTimerRunning();
        var con = IsConSchTimerRunning();
        return bri || con;
    }

    /// <summary>
    /// Writes only when the group's own monitor is brightness-ready. includeValue is true, so
    /// capable non-UP monitors also get targetCon. forceApplyContrast becomes checkLastSet, which
    /// enables the verify loops for both contrast and brightness.
    /// </summary>
    public void RenewOSD(bool forceApplyContrast = false)
    {
        DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, "RenewOSD: " + model + "_" + serviceTag);

        ushort targetBri, targetCon;

        MISC.GetTargetValueOfProfile(BriConSchedule, out targetBri, out targetCon);


        if (CheckMonitorStateIsReady(BriConScheduleHandler.TargetType.Brightness))
            RaiseApplyTargetValueToMonitor?.Invoke(targetBri, BriConScheduleHandler.TargetType.Brightness, true, targetCon, forceApplyContrast);
    }

    public DorreTia.Utility.BriConProfile GetProfileBasedOnCurrentTime()
    {
        return MISC.GetProfileBasedOnCurrentTime(BriConSchedule);
    }

    public void GetLastSetBriCon(out ushort bri, out ushort con)
    {
        bri = lastSetBri;
        con = lastSetCon;
    }

    #region private

    /// <summary>
    /// Both workers get the same delay, and brightness is armed first.
    /// </summary>
    private void InitSchTimer(TimeSpan timeToNext)
    {
        InitBriSchTimer(timeToNext);
        InitConSchTimer(timeToNext);
        DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"{model}_{serviceTag} InitSchTimer: {MISC.ToMyTimeFormat(timeToNext)}");
    }

    /// <summary>
    /// The worker is built from the current executingProfile, so DisposePorcess must swap the
    /// profiles before it re-arms. Both callbacks are wired to this group.
    /// </summary>
    private void InitBriSchTimer(TimeSpan timeToNext)
    {
        initSchTimerType[BriConScheduleHandler.TargetType.Brightness] = CheckMonitorStateIsReady(BriConScheduleHandler.TargetType.Brightness);
        if (initSchTimerType[BriConScheduleHandler.TargetType.Brightness])
        {
            briAdjustWorker = new(executingProfile!.BriConProfile, model!, serviceTag!, timeToNext, BriConScheduleHandler.TargetType.Brightness, Series);
            briAdjustWorker.RaiseDisposeBrightnessSchTimer += (b) => DisposeBrightnessSchTimer(b);
            briAdjustWorker.RaiseApplyToMonitor += (p, t, d, c, l) => ApplyTargetValueToMonitor(p, t, d, c, l);
        }
    }

    /// <summary>
    /// The worker is given NonUP outright because this branch runs only for that series.
    /// </summary>
    private void InitConSchTimer(TimeSpan timeToNext)
    {
        initSchTimerType[BriConScheduleHandler.TargetType.Contrast] = 
            (Series == BriConScheduleHandler.ModelSeries.NonUP) 
            && CheckMonitorStateIsReady(BriConScheduleHandler.TargetType.Contrast);
        if (initSchTimerType[BriConScheduleHandler.TargetType.Contrast])
        {
            conAdjustWorker = new(executingProfile!.BriConProfile, model!, serviceTag!, timeToNext, BriConScheduleHandler.TargetType.Contrast, BriConScheduleHandler.ModelSeries.NonUP);
            conAdjustWorker.RaiseDisposeContrastSchTimer += (b) => DisposeContrastSchTimer(b);
            conAdjustWorker.RaiseApplyToMonitor += (p, t, d, c, l) => ApplyTargetValueToMonitor(p, t, d, c, l);
        }
    }

    private void ApplyBriConScheduleToDetail(DorreTia.Utility.BriConSchedule spec)
    {
        BriConSchedule = spec;
    }

    /// <summary>
    /// Returns false when the group's own model and service tag are not in the list, so no worker
    /// is armed. Brightness readiness and contrast readiness come from separate checks on the same
    /// entry.
    /// </summary>
    private bool CheckMonitorStateIsReady(BriConScheduleHandler.TargetType targetType)
    {
        var index = GetMonitorIndexInSchedules();

        if (index == -1) return false;

        switch (targetType)
        {
            case BriConScheduleHandler.TargetType.Brightness:
                return monitorSchedules[index].CheckIfPlatinumArchitectureWorks();
            case BriConScheduleHandler.TargetType.Contrast:
                return monitorSchedules[index].CheckIfF2IsConnected();
        }
        return false;
    }

    private int GetMonitorIndexInSchedules()
    {
        return monitorSchedules.FindIndex(v => v.Model == model && v.ServiceTag == serviceTag);
    }

    /// <summary>
    /// Goes through every monitor in the group. It skips monitors that have no index or have
    /// dithering on, may write contrast first, then writes the value for targetType. Any exception
    /// is logged and ends the loop, so the remaining monitors are left untouched.
    /// </summary>
    private void ApplyTargetValueToMonitor(ushort targetValue, BriConScheduleHandler.TargetType targetType, bool includeValue = false, ushort targetCon = 0, bool checkLastSet = false)
    {
        try
        {
            var details = GetMonitorSchedules();
            foreach (var item in details)
            {
                var monitorIndex = MISC.GetMonitorIndex(item.Model, item.ServiceTag);
                if (monitorIndex != -1)
                {
                    if (!item.CheckIfDitheringOn())
                    {
                        var waitAD = false;
                        var contrastCapability = false;
                        // waitAD decides below whether brightness is written, and
                        // contrastCapability decides whether the includeValue contrast write
                        // happens.
                        MISC.GetF2Details(item.Model, item.ServiceTag, ref waitAD, ref contrastCapability);
                        if (includeValue && !DorreTia.Utility.MonitorCategoryTable.IsUPSeries(item.Model))
                        {
                            if (contrastCapability)
                            {
                                // Once 0 is replaced here, the new value stays in targetCon for
                                // the later monitors in the loop.
                                if (targetCon == 0)
                                    targetCon = executingProfile!.BriConProfile.Contrast;
                                var setCon = new DorreTia.CLI().WriteContrastLevel(monitorIndex, targetCon);
                                if (setCon)
                                {
                                    lastSetCon = targetCon;
                                }
                                else
                                {
                                    var monitor = DDMExtension.Utility.MISCEX.GetMonitorInfo(monitorIndex);
                                    // After a refused write, the monitor's current value is
                                    // recorded so lastSetCon matches what the monitor holds.
                                    lastSetCon = (ushort)((monitor == null) ? 75 : monitor.vcpValues.GetVCPValue(DorreTia.Monitor.VcpTypes.Contrast).Now);
                                    DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"refuse to contrast requset: {targetCon}.");
                                }
                                // Reads back once per pass, at most 30 passes about one second
                                // apart, and rewrites after each failed pass, so it can block for
                                // about 30 seconds per monitor. It stops only when the read equals
                                // lastSetCon and that equals targetCon. If the recorded value is
                                // the fallback, the loop keeps rewriting.
                                if (checkLastSet)
                                {
                                    var s = 1;
                                    do
                                    {
                                        var r = 0;
                                        var m = 0;
                                        var result = DorreTia.CLI.GetVCP(DDMExtension.Utility.MISCEX.GetMonitorInfo(monitorIndex), DorreTia.Monitor.VcpTypes.Contrast, ref r, ref m);
                                        if (result)
                                        {
                                            if (lastSetCon != r)
                                            {
                                                DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"check last contrast requset result: {lastSetCon} <=> {r} is not match of s/{s}.");
                                            }
                                            else
                                            {
                                                if (lastSetCon != targetCon)
                                                {
                                                    DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"check last contrast requset result: {lastSetCon} <=> {targetCon} are match of s/{s}, but not what I want.");
                                                }
                                                else
                                                {
                                                    DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"check last contrast requset result: {lastSetCon} <=> {r} are match of s/{s} implements perfect.");
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                            DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"failed to verify contrast result of s/{s}.");
                                        Thread.Sleep(1000);
                                        s++;
                                        if (new DorreTia.CLI().WriteContrastLevel(monitorIndex, targetCon))
                                        {
                                            lastSetCon = targetCon;
                                            DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"{targetCon} contrast was set and the system slept for {s} seconds");
                                        }

                                    } while (s < 31);
                                }
                                DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"checked {item.Model}_{item.ServiceTag} is {BriConScheduleHandler.TargetType.Contrast} {targetCon}");
                                // A short pause after the contrast write, before the brightness
                                // write to the same monitor.
                                Thread.Sleep(200);
                            }
                            else
                            {
                                // contrastCapability is false in this branch, so the log always
                                // shows 1.
                                DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"{item.Model}_{item.ServiceTag} {targetType} is {(contrastCapability ? 0 : 1)}");
                            }
                        }

                        switch (targetType)
                        {
                            case BriConScheduleHandler.TargetType.Brightness:
                                // Without the waitAD flag this monitor is skipped; the later ones
                                // still get the value.
                                if (!waitAD)
                                    {
                                        DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"{item.Model}_{item.ServiceTag} {targetType} is {(waitAD ? 0 : 1)}");
                                        continue;
                                    }

                                // lastSetBri is overwritten by each monitor in turn, so it ends up
                                // holding the last monitor's result.
                                var result = DorreTia.CLI.SetVCP(DDMExtension.Utility.MISCEX.GetMonitorInfo(monitorIndex), DorreTia.Monitor.VcpTypes.Brightness, targetValue);

                                    if (result) lastSetBri = targetValue;
                                    else
                                    {
                                        var monitor = DDMExtension.Utility.MISCEX.GetMonitorInfo(monitorIndex);
                                        lastSetBri = (ushort)((monitor == null) ? 75 : monitor.vcpValues.GetVCPValue(DorreTia.Monitor.VcpTypes.Brightness).Now);
                                        DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"refuse to bri requset: {targetValue}.");
                                    }

                                // The same read-back and rewrite loop as for contrast, at most 30
                                // one-second passes, stopping when the read, lastSetBri and
                                // targetValue all agree.
                                if (checkLastSet)
                                    {
                                        var s = 1;
                                        do
                                        {
                                            var r = 0;
                                            var m = 0;
                                            var result1 = DorreTia.CLI.GetVCP(DDMExtension.Utility.MISCEX.GetMonitorInfo(monitorIndex), DorreTia.Monitor.VcpTypes.Brightness, ref r, ref m);
                                            if (result1)
                                            {
                                                if (lastSetBri != r)
                                                {
                                                    DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"check last bri requset result: {lastSetBri} <=> {r} is not match of s/{s}.");
                                                }
                                                else
                                                {
                                                    if (lastSetBri != targetValue)
                                                    {
                                                        DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"check last bri requset result: {lastSetBri} <=> {targetValue} are match of s/{s}, but not what I want.");
                                                    }
                                                    else
                                                    {
                                                        DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"check last bri requset result: {lastSetBri} <=> {r} are match of s/{s} implements perfect.");
                                                        break;
                                                    }
                                                }
                                            }
                                            else
                                                DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"failed to verify bri result of s/{s}.");
                                            Thread.Sleep(1000);
                                            s++;
                                            if (DorreTia.CLI.SetVCP(DDMExtension.Utility.MISCEX.GetMonitorInfo(monitorIndex), DorreTia.Monitor.VcpTypes.Brightness, targetValue))
                                            {
                                                lastSetBri = targetValue;
                                                DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"{targetValue} bri was set and the system slept for {s} seconds");
                                            }
                                        } while (s < 31);
                                    }
                                    break;
                            // A direct contrast write with no capability check and no verify loop;
                            // a refusal falls back to the current value or 75.
                            case BriConScheduleHandler.TargetType.Contrast:
                                var setCon2 = new DorreTia.CLI().WriteContrastLevel(monitorIndex, targetValue);
                                if (setCon2) lastSetCon = targetValue;
                                else
                                {
                                    var monitor = DDMExtension.Utility.MISCEX.GetMonitorInfo(monitorIndex);
                                    lastSetCon = (ushort)((monitor == null) ? 75 : monitor.vcpValues.GetVCPValue(DorreTia.Monitor.VcpTypes.Contrast).Now);
                                }
                                
                                break;
                        }
                        DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"applied {item.Model}_{item.ServiceTag} to {targetType} {targetValue}");
                    }
                    else
                        DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"cannot apply {item.Model}_{item.ServiceTag} to {targetType} {targetValue} due to dithering");
                }
                else
                    DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"cannot apply {item.Model}_{item.ServiceTag} to {targetType} {targetValue} due to monitor inexistence");
            }
        }
        catch (Exception ex)
        {
            // Exceptions are logged only; the caller sees the method return normally.
            DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"{ex}");
        }
    }
    private void ApplyTargetValueToMonitor(ushort targetValue, BriConScheduleHandler.TargetType targetType, bool includeValue = false)
    {
        RaiseApplyTargetValueToMonitor?.Invoke(targetValue, targetType, includeValue);
    }

    /// <summary>
    /// Re-arms only when the worker asks for it and neither worker reports done or running. The ref
    /// order is brightness, then contrast.
    /// </summary>
    private void DisposeContrastSchTimer(bool spawnNextOne)
    {
        DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"DisposeContrastSchTimer: {model}_{serviceTag}");
        if (spawnNextOne)
        {
            var cW = false;
            var bR = false;
            CheckWorkerIsRuned(ref bR, ref cW);
            if (cW || bR) return;
            DisposePorcess();
        }
    }

    /// <summary>
    /// NonUP also waits for the contrast worker, since only that series has one; other series check
    /// only the brightness worker.
    /// </summary>
    private void DisposeBrightnessSchTimer(bool spawnNextOne)
    {
        DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"DisposeBrightnessSchTimer: {model}_{serviceTag}");
        if (spawnNextOne)
        {
            var cW = false;
            var bR = false;
            CheckWorkerIsRuned(ref bR, ref cW);
            if ((Series == BriConScheduleHandler.ModelSeries.NonUP))
            {
                if (cW || bR) return;
            }
            else
            {
                if (bR) return;
            }
            DisposePorcess();
        }
    }

    /// <summary>
    /// Works out the delay to the next profile's start, swaps the executing and next profiles,
    /// tells the UI to update its OSD, then re-arms both workers for the new executing profile. The
    /// StartTime values are kept from InitBriConSchedule and are not recomputed.
    /// </summary>
    private void DisposePorcess()
    {
        DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"DisposePorcess: {model}_{serviceTag}");
        // spawn the next one
        TimeSpan timeSpan;
        // When the executing profile's Time equals the next profile's start, the next adjustment
        // begins with no gap; Time is stored as "hh:mm tt" (BriConProfile.Time).
        if (DateTime.ParseExact(executingProfile!.BriConProfile.Time, "hh:mm tt", System.Globalization.CultureInfo.InvariantCulture).TimeOfDay == nextProfile!.StartTime)
        {
            // Example: the executing profile's Time is 07:00 and the next profile starts at 07:00,
            // so it is armed at once.
            timeSpan = TimeSpan.Zero;
            DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"{model}_{serviceTag} does not need to switch time.");
        }
        else
        {
            // For example, with the next start at 18:00 at 17:00 now, the delay is 01:00; a
            // negative gap is wrapped by CorrectIfCrossDay.
            timeSpan = nextProfile!.StartTime - DateTime.Now.TimeOfDay;
            timeSpan = MISC.CorrectIfCrossDay(timeSpan);
            DorreTia.Logger.LogLine(DorreTia.LogLevel.Verbose, $"{model}_{serviceTag} will switch to next profile after {MISC.ToMyTimeFormat(timeSpan)} ");
        }

        // After the swap, the old next profile is the one the new workers are built from.
        var temp = nextProfile;
        nextProfile = executingProfile;
        executingProfile = temp;

        DorreTia.Communication.ClassMessage.sendMessage2WPF(DorreTia.Communication.TargetJob.UpdateOSD, 0, 0);

        InitSchTimer(timeSpan);
    }

    /// <summary>
    /// A false flag reports not run without touching the worker. A true flag was set in the same
    /// branch that assigned the worker, so the worker is not null. The worker counts as run if it
    /// reports done or running.
    /// </summary>
    private void CheckWorkerIsRuned(ref bool briSchIsRuned, ref bool conIsRuned)
    {
        if (initSchTimerType[BriConScheduleHandler.TargetType.Brightness]) briSchIsRuned = briAdjustWorker!.GetCurrentSchIsDone() || briAdjustWorker.CheckIfRunning();
        else briSchIsRuned = false;
        if (initSchTimerType[BriConScheduleHandler.TargetType.Contrast]) conIsRuned = conAdjustWorker!.GetCurrentSchIsDone() || conAdjustWorker.CheckIfRunning();
        else conIsRuned = false;
    }

    /// <summary>
    /// A missing worker reads as not running, as in IsConSchTimerRunning.
    /// </summary>
    private bool IsBriSchTimerRunning()
    {
        return briAdjustWorker?.CheckIfRunning() ?? false;
    }

    private bool IsConSchTimerRunning()
    {
        return conAdjustWorker?.CheckIfRunning() ?? false;
    }

    #endregion
}
