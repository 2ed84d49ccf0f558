/*
 * Steps one monitor's brightness or contrast from its current value to a profile's target over the
 * profile's duration in minutes, driven by a System.Threading.Timer. The constructor picks the
 * step size and arms the timer for the schedule start. The first tick reads the live value, works
 * out the step count, the period and the value for each step, then retunes the timer. Each later
 * tick sends the next planned value through RaiseApplyToMonitor. The last tick sends the exact
 * target and calls DisposeTimer, which raises the brightness or contrast dispose event so the
 * owner can go on.
 */
using DDMExtension.Utility;
using DorreTia;
using DorreTia.Monitor;
using DorreTia.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DDMextension.BriConScheduleHandler
{
    class AdjustWorker
    {
        /// <summary>
        /// Raised by DisposeTimer for a brightness worker. Inside this class the flag is false only
        /// from ChangeSchImmediately; every dispose from a tick passes true, including the ones on
        /// failed planning.
        /// </summary>
        public delegate void StopBrightnessSchTimerEventHandler(bool isRunNextProfile);
        public event StopBrightnessSchTimerEventHandler RaiseDisposeBrightnessSchTimer;

        public delegate void StopContrastSchTimerEventHandler(bool isRunNextProfile);
        public event StopContrastSchTimerEventHandler RaiseDisposeContrastSchTimer;

        public delegate void UpdateSchTimerPeriodEventHandler(ushort period);
        public event UpdateSchTimerPeriodEventHandler RaiseUpdateSchTimerPeriod;

        /// <summary>
        /// A value for the monitors: includeValue also writes targetCon (the profile's contrast when
        /// 0) with brightness, checkLastSet reads the write back and repeats it until it holds.
        /// </summary>
        public delegate void ApplyToMonitorEventHandler(ushort targetValue, TargetType targetType, bool includeValue, ushort targetCon, bool checkLastSet);
        public event ApplyToMonitorEventHandler RaiseApplyToMonitor;

        /// <summary>
        /// Used to look up the monitor's current index each time it is needed and to label log
        /// lines.
        /// </summary>
        string model, serviceTag;

        Timer schTimer;

        /// <summary>
        /// Size of one step in the target's units: 5 for non-UP series, otherwise derived from the
        /// monitor's maximum luminance in the constructor.
        /// </summary>
        byte adjustInterval = 0;
        ushort targetValue = 0;
        byte duration = 0;
        TargetType targetType = TargetType.Undefined;
        bool isSchTimerActive = false;
        /// <summary>
        /// One-based number of the tick being run; 1 marks the first tick, which does the planning.
        /// It is raised only at the end of a tick that does not finish the schedule.
        /// </summary>
        byte adjustedCount = 1;
        /// <summary>
        /// Step count, the ceiling of |target − current| / adjustInterval, set on the first tick.
        /// </summary>
        byte adjustTimes = 0;
        /// <summary>
        /// Seconds between ticks once planning has run.
        /// </summary>
        ushort adjustPeriod = 0;

        /// <summary>
        /// Planned value for each step, keyed from 0, so tick n sends entry n − 1. It is filled
        /// once on the first tick, and only when the duration is not zero.
        /// </summary>
        Dictionary<byte, ushort> expectedValueDic = new Dictionary<byte, ushort>();

        /// <summary>
        /// Set on the tick that sends the final value; the end of that same tick then disposes the
        /// timer.
        /// </summary>
        bool isScheduleFinish = false;

        bool isDurationZero = false;

        public AdjustWorker(BriConProfile profile, string model, string serviceTag, TimeSpan dueTime, TargetType targetType, ModelSeries series= ModelSeries.NonUP)
        {
            // Only Brightness and Contrast take a target; any other type leaves targetValue at 0
            // and, further down, creates no timer.
            switch (targetType)
            {
                case TargetType.Brightness:
                    targetValue = profile.Brightness;
                    break;
                case TargetType.Contrast:
                    targetValue = profile.Contrast;
                    break;
            }

            //x : max bri = 45 + 20 * adjustInterval
            if (series.Equals(ModelSeries.NonUP))
            {adjustInterval = 5;}
            else { 
                 // For UP series the step comes from the live monitor, so the monitor must be
                 // listed at construction time.
                 int monitorIndex = MISC.GetMonitorIndex(model, serviceTag);
                if(monitorIndex != -1)
                { int maxOfLuminance = 0;
                    MonitorInfo info = MISCEX.GetMonitorInfo(monitorIndex);

                    if(info != null)
                    {
                        if(info.bLimitedSW == LimitedSWType.Default)
                        {
                            maxOfLuminance = info.vcpValues.GetVCPValue(VcpTypes.VCP_BRIGHTNESS).Max;
                            // A reported brightness maximum below 1 is not used; a fixed value is
                            // chosen from the monitor name instead, as in the non-Default
                            // LimitedSW branch.
                            if (maxOfLuminance < 1)
                            { 
                                if (info.name.Contains("UP27")) maxOfLuminance = 250;
                                else if (info.name.Contains("UP32")) maxOfLuminance = 350;
                                else maxOfLuminance = 249;
                            }
                        }
                        else
                        {
                            if (info.name.Contains("UP27")) maxOfLuminance = 250;
                            else if (info.name.Contains("UP32")) maxOfLuminance = 350;
                            else maxOfLuminance = 249;
                        }
                        // Example: a maximum of 250 gives floor(205 / 20) = 10, 350 gives 15, and
                        // 249 gives 10.
                        adjustInterval = Convert.ToByte(Math.Floor((maxOfLuminance - 45) / 20f));
                        Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, $"BCSch AdjustWorker.ctor() {model}_{serviceTag} : LimitSW={info.bLimitedSW}, max of luminance is {maxOfLuminance}, adjustInterval={adjustInterval}.");

                    }

                    else
                    {
                        Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, $"BCSch AdjustWorker.ctor() FAIL. {model}_{serviceTag} Can't get current MonitorInfo when try to get max of luminance.");
                        // Returning here leaves schTimer null, so IsSchTimerNotNULL is false and
                        // no tick ever runs for this worker.
                        return;
                    }
                }
                    else
                    {
                        Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, $"BCSch AdjustWorker.ctor() FAIL. {model}_{serviceTag} Can't get current monitorIndex when try to get max of luminance.");
                    return;
                    }
            }

            duration = profile.Duration;

            this.model = model;
            this.serviceTag = serviceTag;
            this.targetType = targetType;

            // With a zero duration no step plan is made; the first tick writes the target
            // directly.
            if (duration == 0) isDurationZero = true;

            // The first tick comes after dueTime. If that tick throws before retuning the timer,
            // the one-hour period makes it plan again an hour later, because adjustedCount is
            // still 1.
            if (targetType == TargetType.Brightness)
                schTimer = new Timer(ScheduleTimerCallback, null, dueTime, TimeSpan.FromHours(1));
            else if (targetType == TargetType.Contrast)
                schTimer = new Timer(ScheduleTimerCallback, null, dueTime, TimeSpan.FromHours(1));

            Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, $"BCSch AdjustWorker.ctor() : Init {model}_{serviceTag} {targetType} scheduleTimer");

        }

        public bool IsSchTimerActive()
        { return isSchTimerActive; }

        public bool IsSchTimerNotNULL()
        { return schTimer != null ? true : false; }

        /// <summary>
        /// The current schedule is set and has not begun: its timer waits for the start.
        /// </summary>
        public bool GetCurrentSchIsDone()
        { return IsSchTimerNotNULL() && !IsSchTimerActive(); }

        /// <summary>
        /// The worker is stepping the monitor toward the target now.
        /// </summary>
        public bool CheckIfRunning()
        { return IsSchTimerActive(); }

        /// <summary>
        /// Ends the current schedule at once: with includeApply the target value is written now,
        /// as the last step would; the timer is disposed without going on to the next profile.
        /// </summary>
        public void ChangeSchImmediately(bool includeApply)
        {
            // A worker whose constructor returned early, or whose timer is already disposed, does
            // nothing here.
            if (!IsSchTimerNotNULL())
                return;
            if (includeApply)
                RaiseApplyToMonitor?.Invoke(targetValue, targetType, false, 0, false);
            DisposeTimer(false);
        }

        public void DisposeTimer( bool isRunNextProfile = true)
        {
            try
            {
                // A second call finds schTimer null and skips the timer calls, but still raises
                // the dispose event again.
                schTimer?.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
                schTimer?.Dispose();

                isSchTimerActive = false;

                schTimer = null;

                // The owner learns of the end through the event that matches targetType; the flag
                // tells it whether to move on to the next profile.
                switch (targetType)
                {
                    case TargetType.Brightness:
                        RaiseDisposeBrightnessSchTimer?.Invoke(isRunNextProfile);
                        break;
                    case TargetType.Contrast:
                        RaiseDisposeContrastSchTimer?.Invoke(isRunNextProfile);
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, $"{model}_{serviceTag} : {ex.ToString()}" );
            }
           
        }

        private void ScheduleTimerCallback(object state)
        {
            try
            {
                // Planning uses the monitor's value at the first tick, not at construction.
                if (adjustedCount == 1)
                {
                    bool ok = CalculateAdjustParams();
                    if (ok)
                    {
                        // Retuning comes before the first write, so the next tick falls one
                        // adjustPeriod from now. The active flag is set only here, so every write
                        // below depends on successful planning.
                        UpdateTimerPeriod();
                        isSchTimerActive = true;
                    }
                    else
                        return;
                }

                // do apply() here
                if (!isDurationZero)
                {
                    if (adjustedCount <= adjustTimes)
                    {
                        // key indexes the planned value for this tick; leftTimes counts the steps
                        // still to come after this one.
                        byte key = (byte)(adjustedCount-1);
                        Int32 leftTimes = adjustTimes - adjustedCount;
                        if(leftTimes < 1)
                        {
                            isScheduleFinish = true;
                            if (expectedValueDic[key] != targetValue) //當adT不能整除(vt-vc)時最後一次計算應來到vt但多0.1~0.9或更多
                            {
                                Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, $"BCSch ScheduleTimerCallback() when it is last time to adjust. {model}_{serviceTag} type={targetType}, update expectedValue from {expectedValueDic[key]} to {targetValue}");
                                expectedValueDic[key] = targetValue;
                            }
                        }
                        else if (leftTimes == 1)
                        {
                            // On the second-to-last step, key periods have passed since the first
                            // tick, so the last period becomes the seconds left in the duration.
                            // Example: 10 min with 4.5 steps gives a period of 171 s; at tick 4,
                            // 600 − 171 × 3 = 87, so the last tick lands at 600 s. With an even
                            // split (150 s) the result equals the period and nothing changes.
                            Int32 wait_sec = duration * 60 - adjustPeriod * key;
                            if (wait_sec < 0)
                            {
                                // Disposing clears the active flag before the write below, so the
                                // remaining planned values are not sent.
                                DisposeTimer();
                                Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, $"BCSch ScheduleTimerCallback() when (leftTime < 0): ERROR. {model}_{serviceTag} type={targetType}, adjustPeriod={adjustPeriod}, invokeTimerCount={adjustedCount}");
                            }
                            else if (wait_sec == adjustPeriod)
                            { /*do nothing*/ }
                            else
                            {
                                adjustPeriod = (ushort)wait_sec;
                                UpdateTimerPeriod();
                            }
                        }

                        // Each step writes only this worker's value: contrast has a worker of its own.
                        if (IsSchTimerActive())
                            RaiseApplyToMonitor?.Invoke(expectedValueDic[key], targetType, false, 0, false);
                    }
                    else
                    {
                        // A tick beyond the planned steps ends the worker without a write.
                        DisposeTimer();
                        Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, $"BCSch ScheduleTimerCallback() when (invokeTimerCount > adjustTimes): ERROR. {model}_{serviceTag} type={targetType}, should not occur this situation.");
                    }
                }
                else
                { 
                    Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, $"BCSch ScheduleTimerCallback() {model}_{serviceTag} type={targetType} : Adjust directly to the target value because Duration is 0. ");
                    isScheduleFinish = true;

                    // With zero duration no expected values are built. The target is sent once,
                    // then the timer is disposed.
                    if (IsSchTimerActive())
                        RaiseApplyToMonitor?.Invoke(targetValue, targetType, false, 0, false);
                }

                // Ticks that are not the last advance adjustedCount, so the next tick picks the
                // next planned value.
                if (isScheduleFinish)
                {
                    Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, $"BCSch ScheduleTimerCallback() {model}_{serviceTag} type={targetType} : isScheduleFinish={isScheduleFinish}. It will dispose this SchTimer.");
                    DisposeTimer();
                }
                else
                    adjustedCount++;

            }
            catch (Exception ex)
            {
                // The increment above is the tick's last statement, so any exception leaves
                // adjustedCount unchanged and the next tick repeats this step.
                Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, ex.ToString());
            }

        }

        private void UpdateTimerPeriod()
        {
            // Zero, which a zero duration yields, becomes one second. Both due time and period are
            // set, so the next tick comes one period after this call.
            if (adjustPeriod == 0) adjustPeriod = 1;
            TimeSpan timespan = TimeSpan.FromSeconds(adjustPeriod);
            schTimer?.Change(timespan, timespan);

            Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, $"BCSch UpdateTimerPeriod() : Update {model}_{serviceTag} {targetType} scheduleTimer period to {MISC.ToMyTimeFormat(timespan)}");
        }


        private bool CalculateAdjustParams()
        {
            int monitorIndex = MISC.GetMonitorIndex(model, serviceTag);
            if (monitorIndex != -1)
            {
                int _currentValue = 0;

                // Brightness is taken from the Now field of the monitor info's brightness VCP
                // value; contrast is read through CLI.
                switch (targetType)
                {
                    case TargetType.Brightness:
                        VCPValue brightness = MISCEX.GetMonitorInfo(monitorIndex).vcpValues.GetVCPValue(VcpTypes.VCP_BRIGHTNESS);
                        _currentValue = brightness.Now;
                        break;

                    case TargetType.Contrast:
                        CLI cli = new CLI();
                        cli.ReadContrastLevel(monitorIndex, ref _currentValue);
                        break;
                }
                Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, $"BCSch CalculateAdjustParams() : current {model}_{serviceTag} {targetType}={_currentValue}");

                Int32 lum = targetValue - _currentValue;
                // Nothing to step: the timer is disposed with isRunNextProfile true, and the false
                // return makes the tick stop before any write.
                if (lum == 0) //isSameAsTarget
                {
                    Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, $"BCSch CalculateAdjustParams() : {model}_{serviceTag} current value is same as target value. => Dispose {targetType} scheduleTimer");

                    DisposeTimer();
                    return false;
                }


                Int32 interval = adjustInterval;
                // The quotient is rounded to 3 decimals before Math.Ceiling, so 4.0004 counts as 4
                // steps. Example: current 100, target 145 and step 10 give 4.5, hence 5 steps; a
                // negative lum makes the step negative.
                double temp = (System.Math.Round(((float)System.Math.Abs(lum) / (float)interval), 3));
                adjustTimes = Convert.ToByte( Math.Ceiling(temp));
                bool isDec = lum < 0;
                Int32 _adjustInterval = adjustInterval * (isDec ? -1 : 1);

                // With one step or fewer, the single tick writes the target and ends, so 60 s
                // never elapses. Otherwise temp − 1 gaps share the duration, capped at the whole
                // duration: 4.5 steps over 10 min give floor(600 / 3.5) = 171 s, and 1.5 steps
                // give min(600, 1200) = 600 s.
                if (temp <= 1)
                    adjustPeriod = 60;
                    else //計算出墊腳石的平衡週期
                    adjustPeriod = Convert.ToUInt16(Math.Min(duration*60, Math.Floor(duration*60 / (temp-1))));

                Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, $"BCSch CalculateAdjustParams() : actualAdjustedTimes is {temp} , used adjustTimes={adjustTimes} ; adjustPeriod={adjustPeriod} (sec)");

                if (!isDurationZero)
                CalculateExpectedValueDic(_currentValue, _adjustInterval);
                }
            else
            {
                DisposeTimer();
                Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, $"BCSch CalculateAdjustParams() FAIL. {model}_{serviceTag} Can't get current monitorIndex. => Dispose {targetType} scheduleTimer");
                return false;
            }


            return true;
        }

        private void CalculateAdjustPeriod()
        {
             if ((duration*60) % adjustTimes == 0) //直接整除，除完秒數的後幾位為0
            {
                adjustPeriod = Convert.ToUInt16( duration*60 / adjustTimes);
            }
            else
            {
                double actual = Math.Round((float)duration / (float)adjustTimes,4);
                double exp = Math.Round((float)duration / (float)(adjustTimes-1),4);
                adjustPeriod = Convert.ToUInt16( Math.Floor((actual + exp) /2 * 60));
            }
        }

        private void CalculateExpectedValueDic(int _currentValue, int _adjustInterval)
        {
            string unit = MonitorCategoryTable.IsUPSeries(model) ? "nits" : "%";
            Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, $"BCSch CalculateExpectedValueDic() {targetType} expectedValueDic:" );

            for (byte invocation = 0; invocation < adjustTimes; invocation++)
            {
                // Values move by the signed step, floored at 0 but not capped at the target. For
                // example, 100 toward 145 by 10 plans 110, 120, 130, 140, 150, and the last tick
                // swaps 150 for 145.
                _currentValue += _adjustInterval;
                if (_currentValue < 0) _currentValue = 0;
                expectedValueDic.Add(invocation, Convert.ToUInt16(_currentValue));
                Logger.LogLine((DorreTia.LogLevel)LogLevel.INFO, $"{targetType} expectedValueDic[ {invocation,2} ,{expectedValueDic[invocation],3} {unit}]" );

            }
        }

    }
}
