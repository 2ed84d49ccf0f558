/*
 * Models the state entered once Plugged has accepted a PiP/PbP mode request. It reads nothing from
 * the monitor and only records requested values in its inherited properties. Handle maps a
 * transition to a successor state and installs it through context.SetVcpDataState. When the
 * successor's Status differs, Handle passes it the same transition. For example, RefreshUI here
 * creates Plugged, whose Handle then rereads the VCP data and flags the OSD UI as changed.
 */
using DorreTia;
using DorreTia.Utility;
using static DorreTia.Utility.InputSelectStructure;

namespace DDMextension.VelbeBex.VcpDataState
{
    public class PipPbpModeIsSet : BaseState
    {
        public PipPbpModeIsSet(BaseState preState) : base(preState)
        {
            Status = VcpDataState.Status.PipPbpModeIsSet;
        }

        /// <summary>
        /// Transitions not listed, including NotifyIconStatusChange, leave this state in place and
        /// are not logged.
        /// </summary>
        public override void Handle(Transition transition)
        {
            BaseState? newState = null;
            switch (transition)
            {
                case Transition.ChangeMonitorId:
                    Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.{transition}");
                    newState = new Chosing(this);
                    break;
                case Transition.NetworkSupportCT_Nto0:
                    Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.{transition}");
                    newState = new Unplugged(this);
                    break;
                case Transition.PBT_APMSUSPEND:
                    Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.{transition}");
                    newState = new Unplugged(this);
                    break;
                case Transition.RefreshUI:
                    Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.{transition}");
                    newState = new Plugged(this);
                    break;
                case Transition.reloadUI:
                    Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.{transition}");
                    newState = new Chosing(this);
                    break;
                case Transition.NotifyIconStatusChange:
                default:
                    break;
            }
            // Replaying the transition lets the successor react to the event that created it, such
            // as Unplugged receiving NetworkSupportCT_Nto0; the replay is skipped when the
            // successor reports this state's Status.
            if (newState != null)
            {
                context.SetVcpDataState(newState);
                if (newState.Status != Status)
                    newState.Handle(transition);
            }
        }

        #region Override Methord
        /// <summary>
        /// This state reads nothing, so these getters leave the cached values as they are.
        /// </summary>
        public override void GetNeededVcp()
        {

        }

        public override void GetMainSource()
        {
            //Not impliment
        }
        public override void GetPipPbpMode()
        {
            //Not impliment
        }

        public override void GetPipPbpSources()
        {
            //Not impliment
        }
        #endregion

        /// <summary>
        /// Stores the value only when NeedChangeMainSource reports a change and returns false for
        /// an unchanged value; nothing is sent to the monitor here.
        /// </summary>
        public override bool SetMainSource(InputSelectName mainSource)
        {
            Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.SetMainSource({mainSource}): not implemination");
            bool success;
            if (!NeedChangeMainSource(mainSource))
                success = false;
            else
            {
                MainSource = mainSource;
                success = true;
            }
            return success;
        }

        public override bool SetPipPbpMode(PxPModeNames pipPbpMode)
        {
            Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.SetPipPbpMode({pipPbpMode}): not implemination");
            bool success;
            if (!NeedChangePipPbpMode(pipPbpMode))
            {
                success = false;
            }
            else
            {
                PipPbpMode = pipPbpMode;
                success = true;
            }
            return success;
        }

        /// <summary>
        /// A null array returns false before anything is logged; otherwise the array reference
        /// itself is stored when it differs from the current sources.
        /// </summary>
        public override bool SetPipPbpSources(InputSelectName[] pipPbpSources)
        {
            bool success;
            if (pipPbpSources == null)
                success = false;
            else
            {
                Logger.LogLine(DorreTia.LogLevel.Info, $"{context.LogPrefix()}{Status}.SetPipPbpSource({string.Join(',',pipPbpSources)}): not implemination");
                if (!NeedChangePipPbpSources(pipPbpSources))
                {
                    success = false;
                }
                else
                {
                    PipPbpSources = pipPbpSources;
                    success = true;
                }
            }
            return success;
        }
    }
}
