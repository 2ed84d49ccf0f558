using DorreTia;
using VelbeBex.Common;

namespace DDMextension.VelbeBex.VcpDataState
{
    /// <summary>
    /// Choosing the monitor: the one selected now, when the network KVM supports it. With one,
    /// Plugged reads it and is handed the transition's _after form; with none the monitor counts
    /// as unplugged.
    /// </summary>
    public class Chosing : BaseState
    {
        public Chosing(BaseState preState) : base(preState)
        {
            Status = VcpDataState.Status.Chosing;
        }

        public override void Handle(Transition transition)
        {
            Logger.LogLine(LogLevel.Info, $"{context.LogPrefix()}{Status}.{transition}");
            BaseState newState;
            if (vcpDataOp.IsSkvmSupportedMonitorCount() > 0 && vcpDataOp.IsSkvmSupportedMonitorIndex(vcpDataOp.GetCurrentMonitorIdx()))
            {
                newState = new Plugged(this);
                context.SetVcpDataState(newState);
                newState.Handle(After(transition));
            }
            else
            {
                newState = new Unplugged(this);
                context.SetVcpDataState(newState);
                newState.Handle(Transition.NetworkSupportCT_Nto0);
            }
        }

        private static Transition After(Transition transition)
        {
            switch (transition)
            {
                case Transition.reloadUI: return Transition.reloadUI_after;
                case Transition.ChangeMonitorId: return Transition.ChangeMonitorId_after;
                case Transition.NetworkSupportCT_0toN: return Transition.NetworkSupportCT_0toN_after;
                case Transition.PBT_APMRESUMESUSPEND: return Transition.PBT_APMRESUMESUSPEND_after;
                default: return Transition.DDMLaunchReady_after;
            }
        }
    }
}
