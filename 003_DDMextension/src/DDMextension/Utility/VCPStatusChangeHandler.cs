/*
 * Reacts to a VCP status change reported for one monitor. The index is resolved against
 * MISCEX.GetMonitorInfos(). TargetAll changes are handled here: some ALS-related values are copied
 * to the other ALS monitors, PIP/PBP mode goes to telemetry, and input-source changes run OSD and
 * sync cleanup. TargetAllDisplay and OwnDisplay changes are forwarded as target-job events. Before
 * it returns, the method also forwards the event when the reporting monitor is the controller's
 * current one. As a result, TargetAllDisplay and OwnDisplay events are forwarded exactly once
 * whichever monitor reported them, while TargetAll events are forwarded only when the reporter is
 * the current monitor.
 */
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.Utility;
using DDMExtension.Utility;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace DDMextension.Utility
{
    internal class VCPStatusChangeHandler
    {
        /// <summary>
        /// Scans the monitors again now (the command line's Rescan); true when one was found.
        /// </summary>
        internal bool ForceRescan()
        {
            return DDMExtension.ClassMainBackground.GetInstance().ForceRescan();
        }

        /// <summary>
        /// The engine is in the middle of monitor work that exit, restart and test mode must not
        /// cut: a scan, or an automatic USB switch.
        /// </summary>
        internal bool IsDDMLocked()
        {
            return DDMExtension.ClassMainBackground.GetInstance().IsScanning || MISCLibrary.IgnoreAutoSwitchUSB;
        }

        /// <summary>
        /// Dispatches on job first, then on vcptype. data is the reported value and max its upper
        /// bound; max is used only when forwarding.
        /// </summary>
        internal void OnVcpStatusChange(int monitorIndex, TargetJob job, VcpTypes vcptype, int data, int max)
        {
            try
            {
                bool flag = false;

                // A null list or an out-of-range index ends the call without forwarding anything.
                // With two monitors, for example, index 2 fails the 2 > 1 check and the method
                // returns.
                MonitorInfo[] monitorInfos = MISCEX.GetMonitorInfos();
                if (monitorInfos == null) { return; }

                if (monitorIndex < 0 || monitorIndex > monitorInfos.Length - 1) { return; }

                MonitorInfo monitorInfo = monitorInfos[monitorIndex];

                switch (job)
                {
                    case TargetJob.TargetAll:
                        switch (vcptype)
                        {
                            case VcpTypes.VcpBrightness:
                                // Brightness is copied only from the sync-primary ALS monitor, and
                                // only while its auto brightness is off. Unlike contrast, the
                                // ALS-on state is not checked here.
                                if (MISCLibrary.IsALSSupport(monitorInfo))
                                {
                                    if (MISCLibrary.IsPrimaryMonitorForSync(monitorInfo))
                                    {
                                        if (!MISCLibrary.GetAutoBrightness(monitorInfo))
                                        {
                                            MISCLibrary.SyncBrightness2AllALSMonitors(monitorInfo, data);
                                        }
                                    }
                                }
                                break;
                            case VcpTypes.VcpContrast:
                                if (MISCLibrary.IsALSSupport(monitorInfo))
                                {
                                    if (MISCLibrary.IsPrimaryMonitorForSync(monitorInfo) && MISCLibrary.IsALSOn(monitorInfo))
                                    {
                                        MISCLibrary.SyncContrast2AllALSMonitors(monitorInfo, data);
                                    }
                                }
                                break;
                            case VcpTypes.VcpColorPresetForNonPerformance:
                                if (MISCLibrary.IsALSSupport(monitorInfo) && MISCLibrary.IsPrimaryMonitorForSync(monitorInfo) && MISCLibrary.IsALSOn(monitorInfo))
                                {
                                    // The list returned through the out parameter is discarded.
                                    MISCLibrary.SyncColorPreset2AllALSMonitors(monitorInfo, data, out List<int> _);
                                }
                                break;
                            case VcpTypes.VcpPIPOrPBPMode:
                                // The mode is sent as two uppercase hex digits, so a data value of
                                // 10 becomes "0A".
                                MISCEX.TelemetrySend(DorreTia.Data.EventTag.DisplayFeatures, new DorreTia.Data.TelemEventData.DisplayFeatures(monitorInfo) { PBPorPIP = data.ToString("X2") });
                                break;
                            case VcpTypes.VcpALS:
                                // On an ALS toggle, the sync-primary monitor pushes its ALS value
                                // to the others. Any other monitor passes null to turn
                                // primary-sync off where needed. In both cases the
                                // brightness/contrast sync flag is recomputed afterwards.
                                if (MISCLibrary.IsALSSupport(monitorInfo))
                                {
                                    if (MISCLibrary.IsPrimaryMonitorForSync(monitorInfo))
                                    {
                                        MISCLibrary.SyncALS2AllALSMonitors(monitorInfo, data);
                                    }
                                    else
                                    {
                                        MISCLibrary.SetAllPrimaryMonitorForSyncOffIfNeeded(null);
                                    }
                                    MISCLibrary.CalIsBriConSyncEnabled();
                                }
                                break;
                            case VcpTypes.VcpALSNITS:
                                if (MISCLibrary.IsALSSupport(monitorInfo) && MISCLibrary.IsPrimaryMonitorForSync(monitorInfo) && MISCLibrary.IsALSOn(monitorInfo))
                                {
                                    MISCLibrary.SyncALSNITS2AllALSMonitors(monitorInfo, data);
                                }
                                break;
                            case VcpTypes.VcpColorTemperature:
                                if (MISCLibrary.IsALSSupport(monitorInfo) && MISCLibrary.IsPrimaryMonitorForSync(monitorInfo) && MISCLibrary.IsALSOn(monitorInfo))
                                {
                                    MISCLibrary.SyncALSColorTemperature2AllALSMonitors(monitorInfo, data);
                                }
                                break;
                            case VcpTypes.VcpInputSource:
                                // The index is looked up again from monitorInfo and handed to
                                // onOSDRotated. After that, primary-sync is switched off for this
                                // monitor if needed.
                                int monitorIndex2 = MISCEX.GetMonitorIndex(monitorInfo);
                                new MISCEX().onOSDRotated(monitorIndex2);
                                MISCLibrary.SetAllPrimaryMonitorForSyncOffIfNeeded(monitorInfo);
                                break;
                        }
                        break;
                    case TargetJob.TargetAllDisplay:
                    case TargetJob.OwnDisplay:
                        // A change from a non-current monitor is forwarded here; a change from the
                        // current monitor is forwarded by the check after the switch, so neither
                        // path sends it twice.
                        if (monitorIndex != ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx)
                        {
                            MISCLibrary.SendTargetJobEvent(job, vcptype, data, max);
                        }
                        break;
                }

                // flag is never set to true, so this sends the event for every job type whenever
                // the reporting monitor is the current one.
                if (!flag && monitorIndex == ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx)
                {
                    MISCLibrary.SendTargetJobEvent(job, vcptype, data, max);
                }
            }
            catch (Exception ex)
            {
                // Every exception is logged and swallowed, so the caller never sees a failure.
                Logger.LogLine(LogLevel.ERROR, "[OnVcpStatusChange]" + ex.ToString());
            }
        }
    }
}
