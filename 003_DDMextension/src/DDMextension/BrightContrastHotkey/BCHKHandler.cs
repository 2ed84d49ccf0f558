/*
 * Turns brightness and contrast hotkey presses into VCP writes on the monitor under the mouse
 * pointer, or on the selected monitor when the pointer is over none. Each Count call adjusts a
 * counter and runs the matching tick at once. The tick reads and clears the counter, scales it by
 * a per-key step, clamps it against cached values and passes the result to sendtoMonitor or
 * sendtoMonitorC. Those either queue a dial notification on a short timer, when auto brightness is
 * on, or write the value to one monitor or a matrix of same-model monitors. After such a write
 * they update the cache, send telemetry on a separate thread and notify the UI worker. One shared
 * instance comes from GetInstance, and Reconnect replaces it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorreTia;
using DorreTia.Monitor;
using DorreTia.Utility;
using DorreTia.Communication;
using System.Timers;
using DorreTia.UISetting;
using DDMextension.BriConScheduleHandler;
using sz;
using static DorreTia.Utility.DDMMonitorSettings;

namespace DDMextension.BrightContrastHotkey
{
    /// <summary>
    /// Counters, caches and dialog fields are plain fields used both by hotkey calls and by the
    /// timer's Elapsed handler, which System.Timers raises on a thread-pool thread.
    /// </summary>
    public class BCHKHandler
    {
        public enum Target
        {
            Brightness,
            Contrast
        }
        /// <summary>
        /// Created lazily by GetInstance and replaced wholesale by Reconnect.
        /// </summary>
        private static BCHKHandler INSTANCE = null;

        /// <summary>
        /// Net key presses not yet applied; each tick reads the value and resets it to 0, so a tick
        /// normally sees just the one press counted before it.
        /// </summary>
        private int Brightness_Count = 0; 
        private int Contrast_Count = 0;

        /// <summary>
        /// Started only by the auto-brightness path of sendtoMonitor; BriDialog_tick stops it
        /// first, so each start yields at most one notification.
        /// </summary>
        private System.Timers.Timer timerBright = new System.Timers.Timer();

        BrightNessContrastPageSetting BrightNessContrastSetting =
            new BrightNessContrastPageSetting(wf.b());
        private bool bMatrix = false;
        public bool bSchSync = false;
        public bool bMatrixOn = false;
        public bool bMatrixEnable = false;
        /// <summary>
        /// Monitor indices that are candidates for matrix sync, rebuilt by InitMatrix before every
        /// send and read by WouldMatchingMatrixSync and GetMatrixSyncTargets.
        /// </summary>
        private List<int> iSameModelId = new List<int>(); // Brightness only

        private int flagCurMonitor = -1;

        /// <summary>
        /// Running sum of scaled brightness steps; only the auto-brightness path reads it, and the
        /// manual path and Reset_TotalCount clear it.
        /// </summary>
        private int totalCount = 0;
        private int curNow = 0;

        /// <summary>
        /// Per-monitor caches indexed like the monitor arrays and sized to the monitor count at
        /// construction; Reconnect builds fresh ones.
        /// </summary>
        public int[] nowBri = null;
        public int[] nowCon = null;
        public int[] maxBri = null;
        public int[] maxCon = null;

        // For Brightness Dialog
        public int diaIdx = 0;
        /// <summary>
        /// Value, monitor index and maximum that BriDialog_tick reports once the timer fires.
        /// </summary>
        public int diaValue = 0;
        public int diaMax = 0;

        public int getCurMonitor()
        {
            return flagCurMonitor;
        }
        
        /// <summary>
        /// Seeds the caches from each monitor's luminance and contrast VCP values; entries for
        /// monitors whose info is null stay 0.
        /// </summary>
        public BCHKHandler()
        {
            MonitorInfo[] mInfos = ClassMonitorControllerBase.GetInstance().MonitorInfos;

            nowBri = new int[mInfos.Length];
            nowCon = new int[mInfos.Length];
            maxBri = new int[mInfos.Length];
            maxCon = new int[mInfos.Length];
            for (int i = 0; i < mInfos.Length; i++)
            {
                MonitorInfo mInfo = DDMExtension.Utility.MISCEX.GetMonitorInfo(i);
                if (mInfo != null)
                {
                    VCPValue vcpValue = mInfo.vcpValues.GetVCPValue(VcpTypes.LuminanceControl);
                    nowBri[i] = vcpValue.Now;
                    maxBri[i] = vcpValue.Max;

                    VCPValue vcpValue1 = mInfo.vcpValues.GetVCPValue(VcpTypes.NVContrast);
                    nowCon[i] = vcpValue1.Now;
                    maxCon[i] = vcpValue1.Max;
                }
            }

        // Setting Enabled starts the timer, so the Stop after the handler is attached leaves it
        // idle until sendtoMonitor starts it with the 10 ms interval.
        timerBright.AutoReset = true;
            timerBright.Enabled = true;
            this.timerBright.Interval = 10;
            this.timerBright.Elapsed += (new ElapsedEventHandler(this.BriDialog_tick));
            this.timerBright.Stop();
        }

        /// <summary>
        /// Copies the monitor's MatrixControlID list, so later reassignments here do not touch the
        /// handler's list.
        /// </summary>
        public void InitMatrix(int idx)
        {
            DDMExtension.DDMHandler.DDMHandler handle =
                DDMExtension.DDMHandler.DDMHandler.GetInstance();

            iSameModelId.Clear();

            iSameModelId = new List<int>(handle.monitorInfos[idx].MatrixControlID);
        }

        /// <summary>
        /// Lazy creation without a lock; the first caller builds the instance, which reads all
        /// monitors' VCP values.
        /// </summary>
        public static BCHKHandler GetInstance()
        {
            if (INSTANCE == null)
            {
                Logger.LogLine(LogLevel.Info, wf.Gl());
                INSTANCE = new BCHKHandler();
            }

            return INSTANCE;
        }

        public void Reconnect()
        {
            Logger.LogLine(LogLevel.Info, wf.Gl());
            // The new handler rereads the VCP values for the current monitor set and keeps the
            // brightness page's matrix flags. Callers that kept the old instance keep its stale arrays.
            INSTANCE = new BCHKHandler { bMatrixOn = bMatrixOn, bMatrixEnable = bMatrixEnable };
        }

        /// <summary>
        /// Stopping the timer drops a dial notification still pending from an earlier press before
        /// the tick may queue a new one.
        /// </summary>
        public void CountBright_up()
        {
            Brightness_Count++;

            timerBright.Stop();
            Brighttimer_Tick();
        }

        public void CountBright_down()
        {
            Brightness_Count--;

            timerBright.Stop();
            Brighttimer_Tick();
        }

        /// <summary>
        /// Unlike brightness, contrast never uses the timer, so there is nothing to stop.
        /// </summary>
        public void CountContrast_up()
        {
            Contrast_Count++;
            Contrasttimer_Tick();
        }

        public void CountContrast_down()
        {
            Contrast_Count--;
            Contrasttimer_Tick();
        }

        public void Reset_TotalCount()
        {
            totalCount = 0;
        }

        /// <summary>
        /// Picks the monitor, derives the step and floor from its cached maximum, clamps the new
        /// value and sends it; totalCount grows by the unclamped scaled step.
        /// </summary>
        public void Brighttimer_Tick()
        {
            int nowBri = 0;
            int maxBri = 0;
            int dataCount = Brightness_Count;
            Brightness_Count = 0;

            int defaultIdx = ClassMonitorInfo.GetInstance().iCurrentMonitorSelectIndex;
            int monitorIdx = CalMonitorLocation.FindMonitorIdxByMousePoint();
            // -1 means the pointer is over no known monitor, so the selected monitor is used.
            int curMonitorIdx = monitorIdx != -1 ? monitorIdx : defaultIdx;

            MonitorInfo[] mInfos = DDMExtension.Utility.MISCEX.GetMonitorInfos();

            // With HDR on the press is dropped; the counter has already been cleared, so it is not
            // carried to the next press.
            if (mInfos[curMonitorIdx].IsWindowsHDROn)
                return;

            nowBri = this.nowBri[curMonitorIdx];
            maxBri = this.maxBri[curMonitorIdx];

            // Up to a maximum of 100 each press moves 5 with floor 0; above that the floor is 45
            // and the step is (max-45)/20 by integer division, e.g. max 255 gives 210/20 = 10 per
            // press.
            int nPerKey = 5;
            int Min = 0;
            if (maxBri > 100)
            {
                Min = 45;
                nPerKey = (maxBri - 45) / 20;
            }

            // Already at the floor with a down or zero count, or at the maximum with an up or zero
            // count, nothing is sent.
            if (nowBri == Min && dataCount <= 0)
                return;
            else if (nowBri == maxBri && dataCount >= 0)
                return;

            dataCount *= nPerKey;

            // Example with max 100 and step 5: now 97 up gives 102, clamped to 100; now 3 down
            // gives -2, clamped to 0.
            if (nowBri + dataCount > maxBri)
                nowBri = maxBri;
            else if (nowBri + dataCount <= Min)
                nowBri = Min;
            else
                nowBri = nowBri + dataCount;

            totalCount += dataCount;

            sendtoMonitor(curMonitorIdx, nowBri, maxBri, Min, defaultIdx, monitorIdx);
        }

        /// <summary>
        /// Same flow as brightness but with a fixed floor of 25 and step of 5, and it prefers a
        /// live contrast read over the cache.
        /// </summary>
        public void Contrasttimer_Tick()
        {
            int nowCon = 0;
            int maxCon = 0;
            int dataCount = Contrast_Count;
            Contrast_Count = 0;

            int defaultIdx = ClassMonitorInfo.GetInstance().iCurrentMonitorSelectIndex;

            int monitorIdx = CalMonitorLocation.FindMonitorIdxByMousePoint();
            int curMonitorIdx = monitorIdx != -1 ? monitorIdx : defaultIdx;

            MonitorInfo[] mInfos = DDMExtension.Utility.MISCEX.GetMonitorInfos();

            if (mInfos[curMonitorIdx].IsWindowsHDROn)
                return;

            // Monitors whose name contains the wf.GM() string are skipped and the press is
            // dropped.
            if (DDMExtension.DDMHandler.DDMHandler.GetInstance().monitorInfos[curMonitorIdx]
                .name.Contains(wf.GM()))
                return;

            // The step starts from the monitor's contrast; the cached value stands in when it does
            // not answer.
            if (!ClassMonitorControllerBase.GetInstance().VcpSetCmd(curMonitorIdx, DorreTia.Monitor.GetSetMode.VcpGet,
                VcpTypes.NVContrast, ref nowCon, ref maxCon, 0, 0, true))
            {
                nowCon = this.nowCon[curMonitorIdx];
                maxCon = this.maxCon[curMonitorIdx];
            }

            int nPerKey = 5;
            int Min = 25;

            // The floor test uses <=, so a value already below 25 ignores down presses; an up
            // press from 10 gives 15, which is then raised to 25.
            if (nowCon <= Min && dataCount <= 0)
                return;
            else if (nowCon == maxCon && dataCount >= 0)
                return;

            dataCount *= nPerKey;

            if (nowCon + dataCount > maxCon)
                nowCon = maxCon;
            else if (nowCon + dataCount < Min)
                nowCon = Min;
            else
                nowCon = nowCon + dataCount;

            sendtoMonitorC(curMonitorIdx, nowCon, maxCon, defaultIdx, monitorIdx);
        }

        /// <summary>
        /// With auto brightness on, it rereads the monitor's luminance into the cache, adds
        /// totalCount and only queues a dial notification, leaving value unused; otherwise it
        /// writes value and resets totalCount.
        /// </summary>
        private void sendtoMonitor(int idx, int value, int max, int Min, int defaultIdx, int monitorIdx)
        {
            Logger.LogLine(LogLevel.Info, wf.Gm() + value + wf.GN() + idx.ToString());

            MonitorInfo[] monitorInfo = DDMExtension.Utility.MISCEX.GetMonitorInfos();
            MonitorInfo mInfo = monitorInfo[idx];
            if (mInfo == null)
                return;

            List<int> iMatrix = new List<int>();

            if (MISCLibrary.GetAutoBrightness(mInfo))
            {
                ClassMonitorControllerBase.GetInstance().VcpSetCmd(idx, DorreTia.Monitor.GetSetMode.VcpGet,
                    VcpTypes.LuminanceControl, ref nowBri[idx], ref maxBri[idx], 0, 0, true);
                // Example: a reread of 60 with totalCount 10 and max 100 gives 70 for the dialog.
                int tmpCount = nowBri[idx];
                if (tmpCount + totalCount > max)
                    tmpCount = max;
                else if (tmpCount + totalCount <= Min)
                    tmpCount = Min;
                else
                    tmpCount = tmpCount + totalCount;

                diaIdx = idx;
                diaValue = tmpCount;
                diaMax = max;
                timerBright.Start();
            }
            else
            {
                totalCount = 0;

                if (mInfo != null
                    && MISCLibrary.IsALSSupport(mInfo)
                    && MISCLibrary.IsPrimaryMonitorForSync(mInfo)
                    && MISCLibrary.IsALSOn(mInfo)
                )
                {
                    MISCLibrary.SyncBrightness2AllALSMonitors(mInfo, value);
                }

                // InitMatrix must run first because WouldMatchingMatrixSync decides from
                // iSameModelId.
                InitMatrix(idx);
                bool bMatrix = WouldMatchingMatrixSync(out iMatrix, true, mInfo);

                // Matrix sync sends one event covering every target and updates each target's
                // cache; otherwise only this monitor is written and the schedule handler is told
                // of the manual change.
                if (bMatrix)
                {
                    MISCLibrary.SendTargetJobEvent(DorreTia.Communication.TargetJob.MatrixBri, VcpTypes.LuminanceControl, value,
                        max, bMatrix, iMatrix);
                    foreach (int v in iMatrix)
                        this.nowBri[v] = value;
                }
                else
                {
                    ClassMonitorControllerBase.GetInstance().VcpSetCmd(idx, DorreTia.Monitor.GetSetMode.VcpSet,
                        VcpTypes.LuminanceControl,
                        ref value, ref max, value, 0, true);
                    // For monitor support Bri & Con control
                    BriConScheduleHandler.BriConScheduleHandler.GetInstance().DoJob(new object[]
                        {Job.AdjustedByManual, ClassMonitorControllerBase.GetInstance().GetMonitorInfoArray()[idx]});
                    this.nowBri[idx] = value;
                }

                // Telemetry and the page setting are updated off the calling thread; the lambda
                // captures idx and value.
                System.Threading.Thread thread = new System.Threading.Thread(() =>
                {
                    DDMExtension.DDMHandler.DDMHandler handle =
                        DDMExtension.DDMHandler.DDMHandler.GetInstance();
                    string name = handle.monitorInfos[idx].name;
                    BrightNessContrastSetting.BrightnessVal = value;
                   
                    // Names in the UP series report the value as Luminance rather than Brightness.
                    if (MonitorCategoryTable.IsUPSeries(name))
                        DDMExtension.DDMHandler.DDMHandler.GetInstance().TelemetryHandler.Send(
                        DorreTia.Data.EventTag.AdjustImage,
                        new DorreTia.Data.TelemEventData.DisplaySettings { Luminance = value.ToString() });
                    else
                        DDMExtension.DDMHandler.DDMHandler.GetInstance().TelemetryHandler.Send(
                        DorreTia.Data.EventTag.AdjustImage,
                        new DorreTia.Data.TelemEventData.DisplaySettings { Brightness = value.ToString() });

                });
                thread.Start();

                // The worker is told only about the selected monitor. Example: selected 0 with the
                // pointer on 1 returns when the matrix is [1,2] but notifies when it is [0,1].
                if ((monitorIdx != -1 && monitorIdx != defaultIdx) &&
                    (bMatrix && iMatrix.Contains(defaultIdx)) == false)
                    return;

                DDMExtension.ApplicationStartUp.worker.OnVcpStatusChange(
                    defaultIdx, TargetJob.BrightnessKey, VcpTypes.LuminanceControl, value, max);
            }
        }

        /// <summary>
        /// Mirrors the manual brightness path for contrast: there is no auto-brightness branch and
        /// no totalCount.
        /// </summary>
        private void sendtoMonitorC(int idx, int value, int max, int defaultIdx, int monitorIdx)
        {
            Logger.LogLine(LogLevel.Info, wf.Gn() + value + wf.GN() + idx.ToString());

            MonitorInfo[] monitorInfo = DDMExtension.Utility.MISCEX.GetMonitorInfos();
            MonitorInfo mInfo = monitorInfo[idx];
            if (mInfo != null
                        && MISCLibrary.IsALSSupport(mInfo)
                        && MISCLibrary.IsPrimaryMonitorForSync(mInfo)
                        && MISCLibrary.IsALSOn(mInfo)
            )
            {
                MISCLibrary.SyncContrast2AllALSMonitors(mInfo, value);
            }

            InitMatrix(idx);
            List<int> iMatrix = new List<int>();
            bool bMatrix = WouldMatchingMatrixSync(out iMatrix, true, mInfo);
            if (bMatrix)
            {
                MISCLibrary.SendTargetJobEvent(DorreTia.Communication.TargetJob.MatrixBri, VcpTypes.NVContrast, value,
                    max, bMatrix, iMatrix);

                foreach(int v in iMatrix)
                    this.nowCon[v] = value;
            }
            else
            {
                ClassMonitorControllerBase.GetInstance().VcpSetCmd(idx, DorreTia.Monitor.GetSetMode.VcpSet,
                    VcpTypes.NVContrast,
                    ref value, ref max, value, 0, true);
                // For monitor support Bri & Con control
                BriConScheduleHandler.BriConScheduleHandler.GetInstance().DoJob(new object[]
                    { Job.AdjustedByManual, ClassMonitorControllerBase.GetInstance().GetMonitorInfoArray()[idx] });
                this.nowCon[idx] = value;
            }

            System.Threading.Thread thread = new System.Threading.Thread(() =>
            {
                BrightNessContrastSetting.ContrastVal = value;
                DDMExtension.DDMHandler.DDMHandler.GetInstance().TelemetryHandler.Send(
                    DorreTia.Data.EventTag.AdjustImage,
                    new DorreTia.Data.TelemEventData.DisplaySettings { Contrast = value.ToString() });
            });
            thread.Start();

            if ((monitorIdx != -1 && monitorIdx != defaultIdx) &&
                (bMatrix && iMatrix.Contains(defaultIdx)) == false)
                return;

            DDMExtension.ApplicationStartUp.worker.OnVcpStatusChange(defaultIdx,
                TargetJob.BrightnessKey, VcpTypes.NVContrast, value, max);
        }

        /// <summary>
        /// Fewer than two candidates gives false and an empty list. For a monitor without ALS
        /// support and with an enabled schedule, sync needs bSchSync and the monitor's own flag
        /// (null counts as on). Its targets are same-model non-ALS monitors with enabled schedules.
        /// Without a schedule it needs the matrix flags, plus the monitor flag for brightness, and
        /// takes GetMatrixSyncTargets. For an ALS monitor only the matrix flags count. An exception
        /// is logged and ret is returned as set so far.
        /// </summary>
        private bool WouldMatchingMatrixSync(out List<int> iMatrix, bool bForBrightness = false, MonitorInfo mInfo = null)
        {
            bool ret = false;
            iMatrix = new List<int>();

            try
            {
                if (iSameModelId.Count > 1)
                {
                    if (mInfo == null)
                        return false;

                    if (!MISCLibrary.IsALSSupport(mInfo))
                    {
                        BriConSchedule briConSchedule = getBriConSchedule(mInfo.name, mInfo.ServiceTag);
                        if (briConSchedule?.IsEnabled ?? false)
                        {
                            // sync scheduling B&C among monitors
                            ret = bSchSync && (mInfo.IsBriConSyncEnabled.GetValueOrDefault(true));

                            List<string> lstInvalid = new List<string>();
                            if (ret)
                            {
                                iMatrix = iSameModelId.FindAll(x => !MISCLibrary.IsALSSupport(DDMExtension.Utility.MISCEX.GetMonitorInfo(x)));
                                // When only one non-ALS candidate remains, the schedule filter
                                // below is skipped and that single index is kept.
                                if (iMatrix.Count > 1)
                                {
                                    List<int> list = new List<int>();
                                    foreach (int i in iMatrix)
                                    {
                                        MonitorInfo monitorInfo = DDMExtension.Utility.MISCEX.GetMonitorInfo(i);
                                        BriConSchedule briConSchedule1 = getBriConSchedule(monitorInfo.name, monitorInfo.ServiceTag);
                                        if (briConSchedule1?.IsEnabled ?? false)
                                        {
                                            list.Add(i);
                                            lstInvalid.Add(monitorInfo.name + wf.bY() + monitorInfo.ServiceTag);
                                        }
                                    }
                                    iMatrix = list;
                                }
                            }

                            Logger.LogLine(LogLevel.Info, $"{wf.GO()}{mInfo.name}{wf.bY()}{mInfo.ServiceTag}{wf.Go()}{bSchSync}{wf.GP()}{string.Join(wf.Cl(), lstInvalid.ToArray())}");
                        }
                        else
                        {
                            ret = bMatrixOn && (bMatrixEnable);
                            if (bForBrightness)
                                ret = ret && (mInfo.IsBriConSyncEnabled.GetValueOrDefault(true));

                            List<string> lstInvalid = new List<string>();
                            if (ret)
                            {
                                iMatrix = GetMatrixSyncTargets(ref lstInvalid);
                            }

                            Logger.LogLine(LogLevel.Info, $"{wf.GO()}{mInfo.name}{wf.bY()}{mInfo.ServiceTag}{wf.Gp()}{ret}{wf.GQ()}{bForBrightness}{wf.GP()}{string.Join(wf.Cl(), lstInvalid.ToArray())}");
                        }
                    }
                    else
                    {
                        ret = bMatrixOn && (bMatrixEnable);
                        iMatrix = iSameModelId;

                        List<string> lstInvalid = new List<string>();
                        if (ret)
                        {
                            iMatrix = GetMatrixSyncTargets(ref lstInvalid);
                        }

                        Logger.LogLine(LogLevel.Info, string.Format(wf.Gq(),
                           ret, bMatrixOn, iSameModelId.Count, bMatrixEnable, string.Join(wf.Cl(), lstInvalid.ToArray())));
                    }
                }
                else
                {
                    Logger.LogLine(LogLevel.Info, $"{wf.GR()}{ret}{wf.Gr()}{iSameModelId.Count}");
                }
            } 
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, wf.GS() + ex.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Starts from a copy of the candidates and removes monitors that follow their own enabled
        /// schedule or whose ALS is on; kept monitors are added to lstInvalid as name and service
        /// tag for logging.
        /// </summary>
        private List<int> GetMatrixSyncTargets(ref List<string> lstInvalid)
        {
            List<int> iMatrix = new List<int>(iSameModelId);

            foreach (int i in iSameModelId)
            {
                MonitorInfo monitorInfo = DDMExtension.Utility.MISCEX.GetMonitorInfo(i);

                if (!MISCLibrary.IsALSSupport(monitorInfo))
                {
                    BriConSchedule briConSchedule = getBriConSchedule(monitorInfo.name, monitorInfo.ServiceTag);
                    if (briConSchedule?.IsEnabled ?? false)
                        iMatrix.Remove(i);
                    else
                        lstInvalid.Add(monitorInfo.name + wf.bY() + monitorInfo.ServiceTag);
                }
                else
                {
                    if (MISCLibrary.IsALSOn(monitorInfo))
                        iMatrix.Remove(i);
                    else
                        lstInvalid.Add(monitorInfo.name + wf.bY() + monitorInfo.ServiceTag);
                }
            }

            return iMatrix;
        }

        /// <summary>
        /// Stops first because AutoReset would otherwise fire again every 10 ms, then reports the
        /// stored dial value as a BrightnessDial change.
        /// </summary>
        public void BriDialog_tick(Object source, ElapsedEventArgs e)
        {
            timerBright.Stop();
            DDMExtension.ApplicationStartUp.worker.OnVcpStatusChange(
               diaIdx, TargetJob.BrightnessDial, VcpTypes.LuminanceControl, diaValue, diaMax);
        }
    }
}
