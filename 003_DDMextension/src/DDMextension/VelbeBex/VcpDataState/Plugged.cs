/*
 * Represents a connected monitor whose VCP data is read through vcpDataOp. The constructor caches
 * the monitor count, current index, names, serial number, service tag and PiP/PbP capabilities,
 * and the getters decode VCP values into PcSource, MainSource, PipPbpMode and PipPbpSources.
 * Handle either refreshes these values and flags changed display items, or moves the context to
 * Chosing or Unplugged and replays the event there. The setters never write to the monitor; they
 * move the context to SourcesIsSet or PipPbpModeIsSet and forward the request. Read order matters
 * because the source list's main entry comes from MainSource.
 */
using System;
using System.Reflection;

using DorreTia;
using DorreTia.Monitor;
using DorreTia.Utility;
using static DorreTia.Utility.InputSelectStructure;

using VelbeBex.Common;

namespace DDMextension.VelbeBex.VcpDataState
{
    public class Plugged : BaseState
    {
        /// <summary>
        /// Each read asks vcpDataOp again and caches the answer in the base property; with no
        /// vcpDataOp it reports true.
        /// </summary>
        public override bool LimitedSW { 
            get { 
                var limitedSW = vcpDataOp?.IsLimitedSW() ?? true; 
                base.LimitedSW = limitedSW;
                return base.LimitedSW; 
            } protected set => base.LimitedSW = value; }

        /// <summary>
        /// Any exception is logged and swallowed, so the state is still created with whatever
        /// fields were set before the failure.
        /// </summary>
        public Plugged(BaseState preState) : base(preState)
        {
            Status = VcpDataState.Status.Plugged;
            try
            {
                SupportMoniterCount = vcpDataOp.IsSkvmSupportedMonitorCount();
                currentMonitorIdx = vcpDataOp.GetCurrentMonitorIdx();
                vcpDataOp.MonitorIdx = currentMonitorIdx;

                DeviceName = vcpDataOp?.GetDeviceName() ?? string.Empty;
                ModelName = vcpDataOp?.GetModelName() ?? string.Empty;
                DeviceID = vcpDataOp?.GetDeviceID() ?? string.Empty;
                // DeviceID is split at its first dot only, so "AB.CD.EF" gives serial number "AB"
                // and service tag "CD.EF"; an ID without a dot, including an empty one, leaves
                // both empty.
                var sn_st = DeviceID.Split('.', 2);
                if (sn_st != null && sn_st.Length == 2)
                {
                    SerialNumber = sn_st[0];
                    ServiceTag = sn_st[1];
                }
                else
                {
                    SerialNumber = string.Empty;
                    ServiceTag = string.Empty;
                }

                // The capability lookup uses the VCP code as two uppercase hex digits; these flags
                // decide whether the PiP/PbP mode and sources are read from the monitor or
                // defaulted.
                pipPbpModeCap = vcpDataOp.CapabilityContain(((byte)VcpTypes.InputPipPbpSelect).ToString("X2"));
                pipPbpSourceCap = vcpDataOp.CapabilityContain(((byte)VcpTypes.InputPipPbpSource).ToString("X2"));
            }
            catch (Exception ex)
            {
                Logger.LogLine(DorreTia.LogLevel.Info, context.ErrorPrefix() + ex.Message);
            }
        }

        #region Override Methord

        /// <summary>
        /// Most _after transitions and ConsoleConnect refresh the cached VCP values in place;
        /// reloadUI and ChangeMonitorId hand off to Chosing, and network loss or suspend hand off
        /// to Unplugged.
        /// </summary>
        public override void Handle(Transition transition)
        {
            BaseState? newState = null;
            switch (transition)
            {
                case Transition.DDMLaunchReady_after:
                    Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.{transition}");
                    GetNeededVcp();
                    InfoLog();
                    AddAllChangedItems();
                    // After launch, and again after resume below, every display item is flagged
                    // except the notify icon.
                    RemoveChangedItem(DisplayChangedItem.NotifyIcon);
                    break;
                case Transition.RefreshUI:
                    Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.{transition}");
                    // RefreshUI and reloadUI_after flag only the OSD UI before rereading.
                    AddChangedItem(DisplayChangedItem.OsdUI);
                    GetNeededVcp();
                    InfoLog();
                    break;
                case Transition.reloadUI:
                    Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.{transition}");
                    newState = new Chosing(this);
                    break;
                case Transition.reloadUI_after:
                    Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.{transition}");
                    AddChangedItem(DisplayChangedItem.OsdUI);
                    GetNeededVcp();
                    InfoLog();
                    break;
                case Transition.ChangeMonitorId:
                    Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.{transition}");
                    newState = new Chosing(this);
                    break;
                case Transition.ChangeMonitorId_after:
                    Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.{transition}");
                    GetNeededVcp();
                    InfoLog();
                    AddAllChangedItems();   // 抗Deadlock所以NotifyIcon也要更新
                    break;
                case Transition.PBPLocationChange:
                    Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.{transition}");
                    // A PbP location change rereads only the input sources, not the PiP/PbP mode
                    // or LimitedSW.
                    GetPipPbpSources();
                    InfoLog();
                    break;
                case Transition.NetworkSupportCT_0toN_after:
                    Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.{transition}");
                    GetNeededVcp();
                    InfoLog();
                    AddAllChangedItems();
                    break;
                case Transition.NetworkSupportCT_Nto0:
                    Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.{transition}");
                    newState = new Unplugged(this);
                    break;
                case Transition.PBT_APMSUSPEND:
                    Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.{transition}");
                    newState = new Unplugged(this);
                    break;
                case Transition.PBT_APMRESUMESUSPEND_after:
                    Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.{transition}");
                    GetNeededVcp();
                    InfoLog();
                    AddAllChangedItems();
                    RemoveChangedItem(DisplayChangedItem.NotifyIcon);
                    break;
                case Transition.ConsoleConnect:
                    Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.{transition}");
                    GetNeededVcp();
                    InfoLog();
                    break;
                // These transitions and any unlisted one leave the state and cached data
                // unchanged.
                case Transition.NotifyIconStatusChange:
                case Transition.SourceChange:
                case Transition.PxPModeChange:
                case Transition.NetworkSupportCT_0toN:
                case Transition.PBT_APMRESUMESUSPEND:
                case Transition.SkvmStarted:
                case Transition.SkvmStopped:
                case Transition.SkvmSetupTypeChanged:
                default:
                    break;
            }
            // The successor is installed before the same transition is replayed on it, so it can
            // act on the event that created it.
            if (newState != null)
            {
                context.SetVcpDataState(newState);
                if (newState.Status != Status)
                    newState.Handle(transition);
            }
        }
        /// <summary>
        /// MainSource must be read before the sources because ReadPipPbpSources builds its main
        /// entry from it; LimitedSW is refreshed last.
        /// </summary>
        public override void GetNeededVcp()
        {
            GetMainSource();
            GetPipPbpMode();
            ReadPipPbpSources();
            UpdateLimitedSW();
        }

    
        /// <summary>
        /// The InputSelect value packs two sources: the bits above the low byte give PcSource and
        /// the low byte gives MainSource, each passed through ConvertSource. For example, 0x0F11
        /// yields 0x0F and 0x11 before conversion. A failed read returns early and an invalid
        /// source is only logged, so the previous cached value stays.
        /// </summary>
        public override void GetMainSource()
        {
            var getInputResult = vcpDataOp.GetVcpData(VcpTypes.InputSelect);
            var success = getInputResult.Item1;
            var value = getInputResult.Item2;
            if (!success) return;

            var originalPcSource = value >> 8;
            originalPcSource = ConvertSource(originalPcSource);
            if (!ValidSource(originalPcSource))
                Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}InputSelect(Main None):" + $"{originalPcSource:X2}");
            else
                this.PcSource = (InputSelectName)originalPcSource;

            var originalMainSource = ConvertSource(value & 0x00ff);
            if (!ValidSource(originalMainSource))
                Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}InputSelect(Sub None):" + $"{originalMainSource:X2}");
            else
                this.MainSource = (InputSelectName)originalMainSource;
        }
        public override void GetPipPbpMode()
        {
            // Without the capability the mode is forced to None; with it, a failed read or an
            // invalid value keeps the previous mode.
            if (!pipPbpModeCap)
                this.PipPbpMode = PxPModeNames.None;
            else
            {
                var getInputResult = vcpDataOp.GetVcpData(VcpTypes.InputPipPbpSelect);
                var success = getInputResult.Item1;
                var value = getInputResult.Item2;
                if (success)
                {
                    if (!ValidPipPbpMode(value))
                        Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}PipPbpMode:" + $"{value:X2}");
                    else
                        this.PipPbpMode = (PxPModeNames)value;
                }
            }
        }
        /// <summary>
        /// Refreshes MainSource first, since the source list's main entry comes from it.
        /// </summary>
        public override void GetPipPbpSources()
        {
            GetMainSource();
            ReadPipPbpSources();
        }

        #endregion

        private void ReadPipPbpSources()
        {
            // defaultSource packs PcSource in the high byte and MainSource in the low byte, but
            // GetSources uses only the low byte as the main entry.
            var defaultSource = (int)PcSource << 8 | (int)MainSource;
            if (!pipPbpSourceCap)
            {
                // Without the capability the list is MainSource followed by three zero sub
                // sources.
                var sources = GetSources(defaultSource);
                this.PipPbpSources = sources;
            }
            else
            {
                var getInputResult = vcpDataOp.GetVcpData(VcpTypes.InputPipPbpSource);
                var success = getInputResult.Item1;
                var value = getInputResult.Item2;
                if (success)
                {
                    var sources = GetSources(defaultSource, value);
                    // Every entry that ValidSourceOrZero rejects becomes 0, the main entry
                    // included. The bound of 4 matches the length GetSources returns, and a failed
                    // read leaves the previous list in place.
                    for (int i = 0; i < Math.Min(4, sources.Length); i++)
                    {
                        if (!ValidSourceOrZero((int)sources[i]))
                            sources[i] = 0;
                    }
                    this.PipPbpSources = sources;
                }
            }
        }

        /// <summary>
        /// Never writes to the monitor. When a change is needed, it installs SourcesIsSet in the
        /// context, forwards the call there and returns true without checking that state's result.
        /// If creating or forwarding throws, it returns false, but the context may already hold the
        /// new state.
        /// </summary>
        public override bool SetMainSource(InputSelectName mainSource)
        {
            Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.{MethodBase.GetCurrentMethod().Name}({mainSource}): invalid in current state");
            bool success;
            if (!NeedChangeMainSource(mainSource))
                success = false;
            else
            {
                try
                {
                    var newState = new SourcesIsSet(this);                
                    context.SetVcpDataState(newState);
                    newState.SetMainSource(mainSource);

                    success = true;
                }
                catch (Exception ex)
                {
                    Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.SetMainSource(), inavlid in this state: {ex}");
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Follows the same pattern as SetMainSource but hands off to PipPbpModeIsSet, which only
        /// records the mode.
        /// </summary>
        public override bool SetPipPbpMode(PxPModeNames pipPbpMode)
        {
            Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.{MethodBase.GetCurrentMethod().Name}({pipPbpMode}): invalid in current state");
            bool success;
            if (!NeedChangePipPbpMode(pipPbpMode))
                success = false;
            else
            {
                try
                {
                    var newState = new PipPbpModeIsSet(this);
                    context.SetVcpDataState(newState);
                    newState.SetPipPbpMode(pipPbpMode);

                    success = true;
                }
                catch (Exception ex)
                {
                    Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.SetPipPbpMode(), inavlid in this state: {ex}");
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// A null array fails without logging; otherwise the request is forwarded to SourcesIsSet
        /// as in SetMainSource.
        /// </summary>
        public override bool SetPipPbpSources(InputSelectName[] pipPbpSources)
        {
            bool success;
            if (pipPbpSources == null)
                success = false;
            else
            {
                Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.{MethodBase.GetCurrentMethod().Name}({string.Join(',', pipPbpSources)}): invalid in current state");
                if (!NeedChangePipPbpSources(pipPbpSources))
                    success = false;
                else
                {
                    try
                    {
                        var newState = new SourcesIsSet(this);
                        context.SetVcpDataState(newState);
                        newState.SetPipPbpSources(pipPbpSources);

                        success = true;
                    }
                    catch (Exception ex)
                    {
                        Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.SetPipPbpSources(), inavlid in this state: {ex}");
                        success = false;
                    }
                }
            }

            return success;
        }

        #region Common function
        /// <summary>
        /// value packs three 5-bit sub sources: bits 0-4 left, 5-9 right, 10-14 middle. For
        /// example, 0x0443 gives left 3, right 2 and middle 1, and the default value 0 makes all
        /// three 0. The main entry is the low byte of defaultSource.
        /// </summary>
        private InputSelectName[] GetSources(int defaultSource, int value = 0)
        {
            int mainSource = defaultSource & 0xff;
            int leftSubSource = value & 0x1F;
            int rightSubSource = (value >> 5) & 0x1f;
            int middleSubSource = (value >> 10) & 0x1f;

            return new InputSelectName[]
            {
                (InputSelectName)(mainSource),  // main
                (InputSelectName)(leftSubSource), // left
                (InputSelectName)(rightSubSource), // right
                (InputSelectName)(middleSubSource) // middle
            };
        }

        /// <summary>
        /// Goes through the protected setter, giving the same result the LimitedSW getter would
        /// compute.
        /// </summary>
        private void UpdateLimitedSW()
        {
            LimitedSW = vcpDataOp?.IsLimitedSW() ?? true;
        }
        #endregion
    }
}
