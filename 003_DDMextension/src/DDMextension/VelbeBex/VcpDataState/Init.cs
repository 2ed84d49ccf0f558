using DorreTia;

namespace DDMextension.VelbeBex.VcpDataState
{
    /// <summary>
    /// The first state: nothing is known of the monitor. The launch (or the display being
    /// configured), a monitor change, a reload, a supported monitor arriving or a resume go on to
    /// choosing the monitor.
    /// </summary>
    public class Init : BaseState
    {
        public Init(IContext context, IVcpDataOp vcpDataOp) : base(null)
        {
            this.context = context;
            this.vcpDataOp = vcpDataOp;
            Status = VcpDataState.Status.Init;
        }

        public override void Handle(Transition transition)
        {
            switch (transition)
            {
                case Transition.DDMLaunchReady:
                case Transition.ChangeMonitorId:
                case Transition.reloadUI:
                case Transition.NetworkSupportCT_0toN:
                case Transition.PBT_APMRESUMESUSPEND:
                    Logger.LogLine(LogLevel.Info, $"{context.LogPrefix()}{Status}.{transition}");
                    var newState = new Chosing(this);
                    context.SetVcpDataState(newState);
                    newState.Handle(transition);
                    break;
                default:
                    break;
            }
        }
    }
}
