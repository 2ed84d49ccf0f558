/*
 * Drives a gradual, timed change of one monitor's brightness or contrast from its current value to
 * a profile target. The constructor picks a step size: 5 for non-UP series, otherwise a value
 * derived from the monitor's maximum luminance. It then starts a thread-pool timer at the schedule
 * start. The first tick reads the current value, works out the number of steps and the seconds
 * between them, precomputes every step value and re-arms the timer. Each tick, that first one
 * included, raises RaiseApplyToMonitor with its step's value. When the last step is applied, or
 * adjusting cannot go on, ClearScheduleTimer disposes the timer and raises the matching dispose
 * event.
 */
using DorreTia;
using DorreTia.Monitor;
using DDMextension;
using DorreTia.Utility;
using static DDMextension.BriConScheduleHandler;
using DDMExtension.Utility;

namespace B
{
    internal class BW
    {
        /// <summary>
        /// model and serviceTag identify the monitor for MISC.GetMonitorIndex on the first tick and
        /// in log lines. They stay unset if the constructor returns early.
        /// </summary>
        private string model;
        private string serviceTag;
        /// <summary>
        /// Non-null only after the constructor finishes for a Brightness or Contrast target, and
        /// reset to null by ClearScheduleTimer; HasTimer reports this.
        /// </summary>
        private System.Threading.Timer? schTimer;
        public delegate void DisposeBrightnessSchTimerHandler(bool invokeEvent);

        public event DisposeBrightnessSchTimerHandler? RaiseDisposeBrightnessSchTimer;

        public delegate void UpdateSchTimerPeriodHandler(ushort period);

        public delegate void DisposeContrastSchTimerHandler(bool invokeEvent);

        public event DisposeContrastSchTimerHandler? RaiseDisposeContrastSchTimer;

        public event UpdateSchTimerPeriodHandler? RaiseUpdateSchTimerPeriod;

        /// <summary>
        /// isFirstAdjust is true only for the first step of a schedule, or for the single direct
        /// jump when duration is zero.
        /// </summary>
        public delegate void ApplyToMonitorHandler(ushort value, TargetType type, bool isFirstAdjust);

        public event ApplyToMonitorHandler? RaiseApplyToMonitor;

        /// <summary>
        /// Size of one step in brightness or contrast units; each precomputed value differs from
        /// the one before it by this amount.
        /// </summary>
        private byte adjustInterval = 0;
        /// <summary>
        /// The last step is forced to this value even when whole steps would overshoot it.
        /// </summary>
        private ushort targetValue = 0;
        /// <summary>
        /// Schedule length in minutes, multiplied by 60 wherever seconds are needed; zero means
        /// jump straight to targetValue.
        /// </summary>
        private byte duration = 0;
        private TargetType targetType = TargetType.Undefined;
        /// <summary>
        /// Set true only after the first tick has built the step plan. RaiseApplyToMonitor fires
        /// only while it is true, so a tick that has just cleared the timer applies nothing.
        /// </summary>
        private bool isSchTimerActive = false;
        /// <summary>
        /// 計算調整時間用Timer.
        /// 1 = The first time,calc adjust timer to 60 min, calc adjust time
        /// 2 >= Each adjust time.
        /// </summary>
        private byte adjustedCount = 1;
        /// <summary>
        /// Ceiling of distance divided by adjustInterval, e.g. a distance of 53 in steps of 10
        /// gives 5.3, so 6 steps.
        /// </summary>
        private byte adjustTimes = 0;
        /// <summary>
        /// Second per interval.
        /// </summary>
        private ushort adjustPeriod = 0;
        /// <summary>
        /// Step values keyed by zero-based index, filled once by CalcAdjustValues; the tick
        /// numbered adjustedCount applies key adjustedCount - 1.
        /// </summary>
        private Dictionary<byte, ushort> expectedValueDic = new Dictionary<byte, ushort>();
        /// <summary>
        /// Set on the tick that applies the last step or the direct jump; that tick then clears the
        /// timer instead of incrementing adjustedCount.
        /// </summary>
        private bool isScheduleFinish = false;
        private bool isDurationZero = false;
        /// <summary>
        /// For UP series, a monitor or monitor info that cannot be found makes the constructor
        /// return before duration, model or the timer are set, so HasTimer stays false. The
        /// 60-minute period is replaced on the first tick.
        /// </summary>
        public BW(BriConProfile Profile, string Model, string ServiceTag, TimeSpan ScheduleStartTimer, TargetType TheTargetType, ModelSeries Series = ModelSeries.NonUP)
        {
            switch (TheTargetType)
            {
                case TargetType.Brightness:
                    targetValue = Profile.Brightness;
                    break;
                case TargetType.Contrast:
                    targetValue = Profile.Contrast;
                    break;
            }
            if (Series.Equals(ModelSeries.NonUP))
                adjustInterval = 5;
            else
            {
                int l_SelectIndex = MISC.GetMonitorIndex(Model, ServiceTag);

                if (l_SelectIndex != -1)
                {
                    int MaxLuminance = 0;
                    MonitorInfo l_SelectedMonitorInfo = MISCEX.GetMonitorInfo(l_SelectIndex);
                    if (l_SelectedMonitorInfo != null)
                    {
                        // Reinforced monitors take their maximum from the VCP luminance range. If
                        // that is below 1, or for any other type, a fixed maximum is chosen by
                        // matching the monitor name.
                        if (l_SelectedMonitorInfo.bLimitedSW == LimitedSWType.Reinforced)
                        {
                            MaxLuminance = l_SelectedMonitorInfo.vcpValues.GetVCPValue(VcpTypes.Luminance).Max; // 實際最高亮度可能會因為韌體升級導致與Lookuptable不一致。
                            if (MaxLuminance < 1)
                            {
                                if (l_SelectedMonitorInfo.name.Contains(sz.wf.Gs()))
                                    MaxLuminance = 250;
                                else if (l_SelectedMonitorInfo.name.Contains(sz.wf.GT()))
                                    MaxLuminance = 350;
                                else
                                    MaxLuminance = 249;
                            }
                        }
                        else
                        {
                            if (l_SelectedMonitorInfo.name.Contains(sz.wf.Gs()))
                                MaxLuminance = 250;
                            else if (l_SelectedMonitorInfo.name.Contains(sz.wf.GT()))
                                MaxLuminance = 350;
                            else
                                MaxLuminance = 249;
                        }
                        // Step size is floor((max - 45) / 20): 250 gives 10, 249 gives 10, and 350
                        // gives 15.
                        adjustInterval = Convert.ToByte(Math.Floor((double)((MaxLuminance - 45) / 20f)));

                        Logger.LogLine(LogLevel.DEBUG, $"{sz.wf.Gt()}{Model}{sz.wf.bY()}{ServiceTag}{sz.wf.GU()}{l_SelectedMonitorInfo.bLimitedSW}{sz.wf.Gu()}{MaxLuminance}{sz.wf.GV()}{adjustInterval}{sz.wf.Y()}");
                    }
                    else
                    {
                        Logger.LogLine(LogLevel.DEBUG, $"{sz.wf.Gv()}{Model}{sz.wf.bY()}{ServiceTag}{sz.wf.GW()}");
                        return;
                    }
                }
                else
                {
                    Logger.LogLine(LogLevel.DEBUG, $"{sz.wf.Gv()}{Model}{sz.wf.bY()}{ServiceTag}{sz.wf.Gw()}");
                    return;
                }
            }
            duration = Profile.Duration;
            model = Model;
            serviceTag = ServiceTag;
            targetType = TheTargetType;
            if (duration == 0)
                isDurationZero = true;
            // Both target types share the AdjustBrightness callback, which branches on targetType;
            // an Undefined type leaves schTimer null.
            if (TheTargetType == TargetType.Brightness)
                schTimer = new System.Threading.Timer(AdjustBrightness, null, ScheduleStartTimer, TimeSpan.FromMinutes(60));
            else if (TheTargetType == TargetType.Contrast)
                schTimer = new System.Threading.Timer(AdjustBrightness, null, ScheduleStartTimer, TimeSpan.FromMinutes(60));
            Logger.LogLine(LogLevel.DEBUG, $"{sz.wf.GX()}{Model}{sz.wf.bY()}{ServiceTag}{sz.wf.Cb()}{TheTargetType}{sz.wf.Gx()}");
        }

        public bool IsTimerRunning() => isSchTimerActive;
        public bool HasTimer() => schTimer != null;

        /// <param name="InvokeEvent">使否引發清除排程的事件.</param>
        public void ClearScheduleTimer(bool InvokeEvent = true)
        {
            try
            {
                schTimer?.Change(System.Threading.Timeout.InfiniteTimeSpan, System.Threading.Timeout.InfiniteTimeSpan);
                schTimer?.Dispose();
                isSchTimerActive = false;
                schTimer = null;
                switch (targetType)
                {
                    case TargetType.Brightness:
                        RaiseDisposeBrightnessSchTimer?.Invoke(InvokeEvent);
                        break;

                    case TargetType.Contrast:
                        RaiseDisposeContrastSchTimer?.Invoke(InvokeEvent);
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.DEBUG, $"{model}{sz.wf.bY()}{serviceTag}{sz.wf.GL()}{ex.ToString()}");
            }
        }
        /// <summary>
        /// Runs one step per tick. adjustedCount is the one-based step number, so step n applies
        /// expectedValueDic[n - 1].
        /// </summary>
        private void AdjustBrightness(object? state)
        {
            try
            {
                // Only the first tick builds the plan and switches the timer from its start delay
                // to adjustPeriod seconds. If no change is needed or the monitor is gone,
                // CalcAdjustTimeParams has already cleared the timer.
                if (adjustedCount == 1)
                {
                    if (CalcAdjustTimeParams())
                    {
                        UpdateSchTimerPeriod();
                        isSchTimerActive = true;
                    }
                    else
                        return;
                }
                if (!isDurationZero)
                {
                    if (adjustedCount <= adjustTimes)
                    {
                        byte l_Index = Convert.ToByte(adjustedCount - 1);
                        int l_Rest = adjustTimes - adjustedCount;
                        // On the last step the precomputed value may overshoot, because steps are
                        // whole multiples of adjustInterval. For example, 20 toward 73 in steps of
                        // 10 ends at 80, which is replaced by 73.
                        if (l_Rest < 1)
                        {
                            isScheduleFinish = true;
                            if (expectedValueDic[l_Index] != targetValue)
                            {
                                Logger.LogLine(LogLevel.DEBUG, $"{sz.wf.GY()}{model}{sz.wf.bY()}{serviceTag}{sz.wf.Gy()}{targetType}{sz.wf.GZ()}{expectedValueDic[l_Index]}{sz.wf.FS()}{targetValue}");
                                expectedValueDic[l_Index] = targetValue;
                            }
                        }
                        else
                        {
                            /***********************
                            * We use the number of target adjustments to replace the calculated number of adjustments.
                            * The problem with this is that we can't estimate the exact time of the next adjustment,
                            * because the last adjustment is going to be DV - EV / IV minutes behind schedule,
                            * which may not be corrected evenly for the remaining time.
                            * So we can let it stop from the next scheduled time and make the last adjustment ASAP.
                            ***********************/
                            if (l_Rest == 1)
                            {
                                // On the second-to-last step the final step is moved to the end of
                                // the duration. With duration 30, adjustPeriod 418 and index 4,
                                // that is 1800 - 1672 = 128 seconds.
                                int period = duration * 60 - adjustPeriod * l_Index;
                                // A negative remainder means the steps have already run past the
                                // duration, so the schedule stops. Clearing makes IsTimerRunning
                                // false, so this step is not applied.
                                if (period < 0)
                                {
                                    ClearScheduleTimer();
                                    Logger.LogLine(LogLevel.DEBUG, $"{sz.wf.Gz()}{model}{sz.wf.bY()}{serviceTag}{sz.wf.Gy()}{targetType}{sz.wf.gA()}{adjustPeriod}{sz.wf.ga()}{adjustedCount}");
                                }
                                else
                                {
                                    if (period != adjustPeriod)
                                    {
                                        adjustPeriod = Convert.ToUInt16(period);
                                        UpdateSchTimerPeriod();
                                    }
                                }
                            }
                        }
                        // Skips the apply when this tick cleared the timer above.
                        if (IsTimerRunning())
                            RaiseApplyToMonitor?.Invoke(expectedValueDic[l_Index], targetType, adjustedCount == 1);
                    }
                    else
                    {
                        // adjustedCount past adjustTimes leaves nothing to apply.
                        ClearScheduleTimer();
                        Logger.LogLine(LogLevel.DEBUG, $"{sz.wf.gB()}{model}{sz.wf.bY()}{serviceTag}{sz.wf.Gy()}{targetType}{sz.wf.gb()}");
                    }
                }
                else
                {
                    // Zero duration means one direct jump to targetValue, after which the timer is
                    // cleared below.
                    Logger.LogLine(LogLevel.DEBUG, $"{sz.wf.gC()}{model}{sz.wf.bY()}{serviceTag}{sz.wf.Gy()}{targetType}{sz.wf.gc()}");
                    isScheduleFinish = true;
                    if (IsTimerRunning())
                        RaiseApplyToMonitor?.Invoke(targetValue, targetType, true);
                }
                if (isScheduleFinish)
                {
                    Logger.LogLine(LogLevel.DEBUG, $"{sz.wf.gC()}{model}{sz.wf.bY()}{serviceTag}{sz.wf.Gy()}{targetType}{sz.wf.gD()}{isScheduleFinish}{sz.wf.gd()}");
                    ClearScheduleTimer();
                }
                else
                    adjustedCount++;
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.DEBUG, ex.ToString());
            }
        }

        /// <summary>
        /// Re-arms the timer so the next tick comes adjustPeriod seconds from now and repeats at
        /// that interval. A zero period is raised to 1 second because System.Threading.Timer treats
        /// a zero period as a single firing.
        /// </summary>
        private void UpdateSchTimerPeriod()
        {
            if (adjustPeriod == 0)
                adjustPeriod = 1;
            var MySeconds = TimeSpan.FromSeconds(adjustPeriod);
            schTimer?.Change(MySeconds, MySeconds);
            Logger.LogLine(LogLevel.DEBUG, $"{sz.wf.gE()}{model}{sz.wf.bY()}{serviceTag}{sz.wf.Cb()}{targetType}{sz.wf.ge()}{MISC.ToMyTimeFormat(MySeconds)}");
        }

        /// <returns>True為需要調整.</returns>
        private bool CalcAdjustTimeParams()
        {
            // Reads the monitor's current value and derives adjustTimes and adjustPeriod, plus the
            // step values unless duration is zero. It returns false after clearing the timer if
            // the monitor is not found or the value already equals the target.
            int Index = MISC.GetMonitorIndex(model, serviceTag);
            if (Index != -1)
            {
                int nowValue = 0;
                switch (targetType)
                {
                    case TargetType.Brightness:
                        VCPValue vcpValue = MISCEX.GetMonitorInfo(Index).vcpValues.GetVCPValue(VcpTypes.Luminance);
                        nowValue = vcpValue.Now;
                        break;

                    case TargetType.Contrast:
                        new CLI().ReadContrastLevel(Index, ref nowValue);
                        break;
                }
                Logger.LogLine(LogLevel.DEBUG, $"{sz.wf.gF()}{model}{sz.wf.bY()}{serviceTag}{sz.wf.Cb()}{targetType}{sz.wf.gf()}{nowValue}");
                // Signed distance to the target; its sign picks the step direction.
                int durationRest = targetValue - nowValue;
                if (durationRest == 0)
                {
                    Logger.LogLine(LogLevel.DEBUG, $"{sz.wf.gG()}{model}{sz.wf.bY()}{serviceTag}{sz.wf.gg()}{targetType}{sz.wf.Gx()}");
                    ClearScheduleTimer();
                    return false;
                }
                double num = Math.Round(Math.Abs(durationRest) / (float)adjustInterval, 3);
                adjustTimes = Convert.ToByte(Math.Ceiling(num));
                bool isPlus = (durationRest < 0);
                // dir is -adjustInterval when the target is below the current value, otherwise
                // +adjustInterval.
                int dir = adjustInterval * (isPlus ? -1 : 1);
                // The first step is applied on the first tick, so the remaining num - 1 steps are
                // spread over the duration. For example, 20 to 70 in steps of 10 gives num 5 and,
                // over 30 minutes, 1800 / 4 = 450 seconds. One step or less waits 60 seconds.
                if (num <= 1)
                    adjustPeriod = 60;
                else
                    adjustPeriod = Convert.ToUInt16(Math.Min(duration * 60, Math.Floor((duration * 60) / (num - 1))));
                Logger.LogLine(LogLevel.DEBUG, $"{sz.wf.gH()}{num}{sz.wf.gh()}{adjustTimes}{sz.wf.gI()}{adjustPeriod}{sz.wf.gi()}");
                if (!isDurationZero)
                    CalcAdjustValues(nowValue, dir);
                return true;
            }
            else
            {
                ClearScheduleTimer();
                Logger.LogLine(LogLevel.DEBUG, $"{sz.wf.gJ()}{model}{sz.wf.bY()}{serviceTag}{sz.wf.gj()}{targetType}{sz.wf.Gx()}");
            }
            return false;
        }

        /// <param name="currentNowValue">目前DDC/CI值(0-100).</param>
        /// <param name="adjDir">方向int.</param>
        private void CalcAdjustValues(int currentNowValue, int adjDir)
        {
            // brightAdjustedlog only changes the log text according to model series.
            string brightAdjustedlog = DorreTia.Utility.MonitorCategoryTable.IsUPSeries(model) ? sz.wf.gk() : sz.wf.gK();
            Logger.LogLine(LogLevel.DEBUG, $"{sz.wf.gL()}{targetType}{sz.wf.gl()}");
            // Fills one value per step, starting one step away from the current value. Values are
            // clamped at 0 but not capped above; the last one is replaced by targetValue when
            // applied. Add throws on a repeated key, and this loop is reached only from the first
            // tick.
            for (byte index = 0; index < adjustTimes; index++)
            {
                currentNowValue += adjDir;
                if (currentNowValue < 0)
                    currentNowValue = 0;
                expectedValueDic.Add(index, Convert.ToUInt16(currentNowValue));
                Logger.LogLine(LogLevel.DEBUG, $"{targetType}{sz.wf.gM()}{index,2}{sz.wf.gm()}{expectedValueDic[index],3}{sz.wf.Cb()}{brightAdjustedlog}{sz.wf.gN()}");
            }
        }
    }
}
