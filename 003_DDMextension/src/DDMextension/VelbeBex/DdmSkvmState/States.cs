/*
 * Runs a connection-state machine. Each state object takes a Transition, builds the successor
 * state for it, stores that successor in the shared context's State property and then hands it the
 * same transition. Init leads to the ready state or to disconnect. The ready state can branch to
 * disconnect, suspend, lock-screen or pause, and each of those returns to ready on its own resume
 * transition. Every successor copies the context from its predecessor, so all states in the chain
 * share one DDMSKvmSystemManager. The disconnect state starts a one-shot ten-second timer that
 * sends two telemetry events, unless a reconnect stops it first.
 */
using DDMextension.VelbeBex.Shared;
using DorreTia.Data;
using TelemEventData = DorreTia.Data.TelemEventData;
using DorreTia.Utility;

namespace DDMextension.VelbeBex.DdmSkvmState
{
    /// <summary>
    /// Base of the connection-state machine. Each state maps a Transition to a successor state,
    /// hands it to the context and replays the transition on it. Transitions a state does not
    /// list are ignored.
    /// </summary>
    public abstract class BaseState
    {
        /// <summary>
        /// Shared manager whose State property holds the current state. Init assigns it directly,
        /// and every later state copies it from its predecessor.
        /// </summary>
        protected DDMSKvmSystemManager context;
        public abstract void Handle(Transition transition);
        /// <summary>
        /// Each concrete constructor sets this to its matching value, and nothing in the shown code
        /// changes it afterwards.
        /// </summary>
        public Status Status { get; protected set; }

        public BaseState(BaseState preState)
        {
            // Only Init passes null, and it assigns context itself. Any other state built from
            // null would keep a null context and throw at context.State.
            if (preState == null)
                return;

            context = preState.context;
        }
    }

    public class Init : BaseState
    {
        /// <summary>
        /// Init is the only state that takes the manager directly, so it must be built first for
        /// the rest of the chain to inherit the context.
        /// </summary>
        public Init(DDMSKvmSystemManager context)
            : base(null)
        {
            this.context = context;
            this.Status = Status.Init;
        }

        public override void Handle(Transition transition)
        {
            BaseState state = null;

            switch (transition)
            {
                case Transition.DDMLaunchReady:
                    state = new DDMReadyDisplaySettingSet(this);
                    break;
                case Transition.NetworkSupportCT_Nto0: //for de-terminator use
                    // Replaying NetworkSupportCT_Nto0 on the new DDMDisconnect starts its offline
                    // timer at once.
                    state = new DDMDisconnect(this);
                    break;
                default: break;
            }

            if (state != null)
            {
                // State is switched before the replay, so if the successor moves on again, its own
                // assignment overwrites this one.
                context.State = state;
                // Example: DDMLaunchReady creates DDMReadyDisplaySettingSet, which lists
                // DDMLaunchReady as a no-op, so the chain stops there.
                state.Handle(transition);
            }
        }
    }

    public class DDMReadyDisplaySettingSet : BaseState
    {
        public DDMReadyDisplaySettingSet(BaseState preState)
            : base(preState)
        {
            this.Status = Status.DDMReadyDisplaySettingSet;
        }

        public override void Handle(Transition transition)
        {
            BaseState state = null;

            switch (transition)
            {
                // Cases that only break keep the ready state. They also absorb the transition
                // replayed by the state that created this one.
                case Transition.DDMLaunchReady:
                    break;
                case Transition.NotifyIconStatusChange:
                    break;
                case Transition.ChangeMonitorId:
                    break;
                case Transition.NetworkSupportCT_Nto0:
                    state = new DDMDisconnect(this);
                    break;
                case Transition.PBT_APMSUSPEND:
                    state = new DDMSuspend(this);
                    break;
                case Transition.PBT_APMRESUMESUSPEND:
                    break;
                // Both suspend signals lead to DDMSuspend, but that state leaves only on
                // PBT_APMRESUMESUSPEND.
                case Transition.PowerModes_Suspend:
                    state = new DDMSuspend(this);
                    break;
                case Transition.SessionLock:
                    state = new DDMLockScreen(this);
                    break;
                case Transition.SessionUnlock:
                    break;
                case Transition.ConsoleDisconnect:
                    state = new DDMPause(this);
                    break;
                case Transition.ConsoleConnect:
                    break;
                default: break;
            }

            if (state != null)
            {
                context.State = state;
                state.Handle(transition);
            }
        }
    }

    public class DDMDisconnect : BaseState
    {
        /// <summary>
        /// One-shot timer that stays null until NetworkSupportCT_Nto0 is handled in this state.
        /// </summary>
        private System.Timers.Timer _ddmOfflineTimer;

        public DDMDisconnect(BaseState preState)
            : base(preState)
        {
            this.Status = Status.DDMDisconnect;
        }

        public override void Handle(Transition transition)
        {
            BaseState state = null;

            switch (transition)
            {
                case Transition.NetworkSupportCT_0toN:
                    state = new DDMReadyDisplaySettingSet(this);
                    break;
                case Transition.NetworkSupportCT_Nto0:
                    // 10000 ms: the telemetry goes out only if this state has not been left ten
                    // seconds after the count drops to zero.
                    _ddmOfflineTimer = new System.Timers.Timer(10000);
                    _ddmOfflineTimer.AutoReset = false;
                    // With no SynchronizingObject set, Elapsed runs on a thread-pool thread rather
                    // than the caller's.
                    _ddmOfflineTimer.Elapsed += (o, a) =>
                    {
                        DDMExtension.DDMHandler.DDMHandler.GetInstance().TelemetryHandler.Send(EventTag.NetworkKVM, new TelemEventData.NetworkKVM() { Event = AdmxAdapter.EVENT_NETWORK_CT_DISABLED });
                        DDMExtension.DDMHandler.DDMHandler.GetInstance().TelemetryHandler.Send(EventTag.NetworkKVM, new TelemEventData.NetworkKVM() { Event = AdmxAdapter.EVENT_TEAMING_SEPARATED });
                    };
                    _ddmOfflineTimer.Start();
                    break;
                default: break;
            }

            if (state != null)
            {
                // Leaving on NetworkSupportCT_0toN stops the pending timer, so a reconnect within
                // ten seconds sends neither event. The ?. covers the case where no timer was
                // created.
                _ddmOfflineTimer?.Stop();
                context.State = state;
                state.Handle(transition);
            }
        }
    }

    public class DDMPause : BaseState
    {
        public DDMPause(BaseState preState)
            : base(preState)
        {
            this.Status = Status.DDMPause;
        }

        public override void Handle(Transition transition)
        {
            BaseState state = null;

            switch (transition)
            {
                // A repeated ConsoleDisconnect while paused is ignored. Only ConsoleConnect
                // returns to the ready state.
                case Transition.ConsoleDisconnect:
                    break;
                case Transition.ConsoleConnect:
                    state = new DDMReadyDisplaySettingSet(this);
                    break;
                default: break;
            }

            if (state != null)
            {
                context.State = state;
                state.Handle(transition);
            }
        }
    }

    public class DDMSuspend : BaseState
    {
        public DDMSuspend(BaseState preState)
            : base(preState)
        {
            this.Status = Status.DDMSuspend;
        }

        public override void Handle(Transition transition)
        {
            BaseState state = null;

            switch (transition)
            {
                case Transition.PBT_APMSUSPEND:
                    break;
                case Transition.PBT_APMRESUMESUSPEND:
                    // The ready state lists the replayed PBT_APMRESUMESUSPEND as a no-op, so the
                    // machine settles there.
                    state = new DDMReadyDisplaySettingSet(this);
                    break;
                default: break;
            }

            if (state != null)
            {
                context.State = state;
                state.Handle(transition);
            }
        }
    }

    public class DDMLockScreen : BaseState
    {
        public DDMLockScreen(BaseState preState)
            : base(preState)
        {
            this.Status = Status.DDMLockScreen;
        }

        public override void Handle(Transition transition)
        {
            BaseState state = null;

            switch (transition)
            {
                case Transition.SessionLock:
                    break;
                case Transition.SessionUnlock:
                    // The ready state also treats the replayed SessionUnlock as a no-op.
                    state = new DDMReadyDisplaySettingSet(this);
                    break;
                default: break;
            }

            if (state != null)
            {
                context.State = state;
                state.Handle(transition);
            }
        }
    }
}
