/*
 * Handles one target-job notification for a monitor chosen by index. It looks that monitor up and,
 * for monitor-state updates on certain VCP codes, passes the value to MISCLibrary sync calls for
 * ALS monitors, sends display telemetry or reports an OSD rotation. It then forwards the job
 * through MISCLibrary.SendTargetJobEvent. Sync jobs are forwarded when the owner is not the
 * current monitor, and every job is forwarded when it is, so a sync job goes out once either way.
 * Any exception is logged and swallowed.
 */
using DDMExtension.Utility;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Data;
using DorreTia.Data.TelemEventData;
using DorreTia.Monitor;
using DorreTia.Utility;
using System;

namespace B
{
    class BS
    {
        /// <summary>
        /// owner indexes the array returned by MISCEX.GetMonitorInfos, value is the new VCP value,
        /// and jobData is only passed through to SendTargetJobEvent.
        /// </summary>
        internal void A(int owner, TargetJob job, VcpTypes vcp, int value, int jobData)
        {
            try
            {
                bool flag = false;

                MonitorInfo[] monitors = MISCEX.GetMonitorInfos();

                // A null array or an owner outside 0..Length-1 ends the call with nothing
                // forwarded; for example, owner 2 with two monitors returns at the next check.
                if (monitors == null) return;

                if (owner < 0 || owner >= monitors.Length) return;

                MonitorInfo monitorInfo = monitors[owner];
                switch (job)
                {
                    case TargetJob.TJ_UpdateMonitorState:
                        switch (vcp)
                        {
                            // Brightness goes to the other ALS monitors only from the sync primary
                            // monitor, and only while GetAutoBrightness reports false for it.
                            case VcpTypes.VCP_BACKLIGHT_CTL:
                                if (MISCLibrary.IsALSSupport(monitorInfo))
                                {
                                    if (MISCLibrary.IsPrimaryMonitorForSync(monitorInfo))
                                    {
                                        if (!MISCLibrary.GetAutoBrightness(monitorInfo))
                                        {
                                            MISCLibrary.SyncBrightness2AllALSMonitors(monitorInfo, value);
                                        }
                                    }
                                }
                                break;
                            // Unlike brightness, contrast also requires IsALSOn, and the
                            // auto-brightness state is not consulted.
                            case VcpTypes.VCP_CONTRAST:
                                if (MISCLibrary.IsALSSupport(monitorInfo))
                                {
                                    if (MISCLibrary.IsPrimaryMonitorForSync(monitorInfo) && MISCLibrary.IsALSOn(monitorInfo))
                                    {
                                        MISCLibrary.SyncContrast2AllALSMonitors(monitorInfo, value);
                                    }
                                }
                                break;
                            case VcpTypes.VCP_SELECT_COLOR_PRESET:
                                if (MISCLibrary.IsALSSupport(monitorInfo) &&
                                    MISCLibrary.IsPrimaryMonitorForSync(monitorInfo) &&
                                    MISCLibrary.IsALSOn(monitorInfo))
                                {
                                    // The out result of the preset sync is discarded.
                                    MISCLibrary.SyncColorPreset2AllALSMonitors(monitorInfo, value, out var _);
                                }
                                break;
                            case VcpTypes.VCP_SELECT_INPUT:
                                // Input changes send telemetry only, with the raw value written as
                                // its decimal string, for example "17" for 17.
                                MISCEX.TelemetrySend(EventTag.DisplayStatus, new DisplayFeatures(monitorInfo)
                                {
                                    PBPorPIP = value.ToString()
                                });
                                break;
                            // The brightness step needs neither ALS on nor auto brightness off. A
                            // non-primary monitor instead calls
                            // SetAllPrimaryMonitorForSyncOffIfNeeded with null, and
                            // CalIsBriConSyncEnabled runs after either branch.
                            case VcpTypes.VCP_DDM_CLI_BRIGHTNESS_STEP:
                                if (MISCLibrary.IsALSSupport(monitorInfo))
                                {
                                    if (MISCLibrary.IsPrimaryMonitorForSync(monitorInfo))
                                    {
                                        MISCLibrary.SyncALS2AllALSMonitors(monitorInfo, value);
                                    }
                                    else
                                    {
                                        MISCLibrary.SetAllPrimaryMonitorForSyncOffIfNeeded(null);
                                    }
                                    MISCLibrary.CalIsBriConSyncEnabled();
                                }
                                break;
                            // The contrast and Kelvin step cases share one pattern: ALS support,
                            // sync primary and ALS on must all hold before the value is synced.
                            case VcpTypes.VCP_DDM_CLI_CONTRACT_STEP:
                                if (MISCLibrary.IsALSSupport(monitorInfo))
                                {
                                    if (MISCLibrary.IsPrimaryMonitorForSync(monitorInfo))
                                    {
                                        if (MISCLibrary.IsALSOn(monitorInfo))
                                        {
                                            MISCLibrary.SyncALSNITS2AllALSMonitors(monitorInfo, value);
                                        }
                                    }
                                }
                                break;
                            case VcpTypes.VCP_DDM_CLI_KELVIN_STEP:
                                if (MISCLibrary.IsALSSupport(monitorInfo))
                                {
                                    if (MISCLibrary.IsPrimaryMonitorForSync(monitorInfo))
                                    {
                                        if (MISCLibrary.IsALSOn(monitorInfo))
                                        {
                                            MISCLibrary.SyncALSColorTemperature2AllALSMonitors(monitorInfo, value);
                                        }
                                    }
                                }
                                break;
                            case VcpTypes.VCP_OSD_ROTATION:
                                {
                                    // The index handed to onOSDRotated is looked up again from
                                    // monitorInfo rather than reusing owner. A new MISCEX instance
                                    // receives the rotation before this monitor is passed to
                                    // SetAllPrimaryMonitorForSyncOffIfNeeded.
                                    var ownerObj = MISCEX.GetMonitorIndex(monitorInfo);
                                    new MISCEX().onOSDRotated(ownerObj);
                                    MISCLibrary.SetAllPrimaryMonitorForSyncOffIfNeeded(monitorInfo);
                                    break;
                                }
                        }
                        break;
                    case TargetJob.TJ_SyncMonitorState:
                    case TargetJob.TJ_SyncAllMonitorState:
                        // Sync jobs for a non-current monitor are forwarded here; the check after
                        // the switch covers the current monitor, so each such job is sent once.
                        if (owner != ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx)
                        {
                            MISCLibrary.SendTargetJobEvent(job, vcp, value, jobData);
                        }
                        break;
                }

                // Every job, whatever its kind, is forwarded when owner equals CurrentMonitorIdx,
                // after any handling in the switch above.
                if (!flag && owner == ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx)
                {
                    MISCLibrary.SendTargetJobEvent(job, vcp, value, jobData);
                }

            }
            catch (Exception ex)
            {
                // Logged at Info level and not rethrown, so the caller always sees a normal
                // return.
                Logger.LogLine(LogLevel.Info, SimpleMonitoring.TargetJobHandlerException + ex.ToString());
            }
        }
    }
}
