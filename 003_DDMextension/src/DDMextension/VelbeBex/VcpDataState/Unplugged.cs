using DorreTia;
using VelbeBex.Common;
using static DorreTia.Utility.InputSelectStructure;

namespace DDMextension.VelbeBex.VcpDataState
{
    /// <summary>
    /// No supported monitor, or the PC sleeps: the monitor's values are dropped. A supported
    /// monitor arriving, a monitor change, a reload, the launch or a resume choose again.
    /// </summary>
    public class Unplugged : BaseState
    {
        public Unplugged(BaseState preState) : base(preState)
        {
            Status = VcpDataState.Status.Unplugged;
        }

        public override void Handle(Transition transition)
        {
            BaseState newState = null;
            switch (transition)
            {
                case Transition.NetworkSupportCT_Nto0:
                case Transition.PBT_APMSUSPEND:
                    Logger.LogLine(LogLevel.Info, $"{context.LogPrefix()}{Status}.{transition}");
                    currentMonitorIdx = -1;
                    SupportMoniterCount = 0;
                    LimitedSW = true;
                    PcSource = InputSelectName.NONE;
                    MainSource = InputSelectName.NONE;
                    PipPbpMode = PxPModeNames.None;
                    PipPbpSources = new InputSelectName[4];
                    AddAllChangedItems();
                    break;
                case Transition.NetworkSupportCT_0toN:
                case Transition.ChangeMonitorId:
                case Transition.reloadUI:
                case Transition.DDMLaunchReady:
                case Transition.PBT_APMRESUMESUSPEND:
                    Logger.LogLine(LogLevel.Info, $"{context.LogPrefix()}{Status}.{transition}");
                    newState = new Chosing(this);
                    break;
                default:
                    break;
            }
            if (newState != null)
            {
                context.SetVcpDataState(newState);
                newState.Handle(transition);
            }
        }
    }
}
