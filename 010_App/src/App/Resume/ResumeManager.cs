/*
 * Runs a process-wide state machine that decides when to resume cluster connections automatically
 * or from a user selection. Initialize builds the single instance, which starts in InitState. Each
 * ConnectAsync call takes the manager's lock and hands an Input to the current state. That state
 * may replace itself via SwitchState and re-dispatch the same Input with a rewritten transition,
 * so the new state handles it. The resume work itself goes to the static handler with a fresh
 * cancellation source per run, and ResumeStart and ResumeFinish are raised as runs begin and end.
 */
using App.Cluster;
using App.Connection;
using Resources;
using VelbeBex;
using VelbeBex.Common;
using VelbeBex.Net;
using VelbeBex.Net.Discovery;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace App.Resume
{
    /// <summary>
    /// Provides the current instance of the resume state machine.
    /// </summary>
    internal class ResumeManager : ResumeManagerBase
    {
        /// <summary>
        /// Raised when a run ends or is abandoned: on CancelResume, when already connected, when
        /// the handler returns no task, or on a Finish transition.
        /// </summary>
        public event EventHandler ResumeFinish;
        /// <summary>
        /// Kinds reported by GetKind; only RESUMEALL and RESUMESELECT count as an active resume for
        /// IsResumeActive.
        /// </summary>
        public enum StateKind
        {
            INIT,
            RESUMEALL,
            RESUMESELECT,
            STOPPING,
            ON,
            OFF
        }
        /// <summary>
        /// Shared by every state and replaced by each ResumeManager construction; the states copy
        /// it from here, and InitState ignores its own handler argument in favour of this field.
        /// </summary>
        public static IResumeHandler _resumehandler;
        private readonly ISKvmSettings _settings;
        public IClusterOperations _core;
        /// <summary>
        /// Monitor and network of the last accepted automatic resume; IsMonitorOrNetworkChanged
        /// compares new input against them, and each ResumeAllState constructor overwrites them.
        /// </summary>
        public string _MonitorId { get; set; }
        public string _Network { get; set; }
        /// <summary>
        /// Taken from the Input passed to SwitchState; a switch with a null input leaves it
        /// unchanged, and every state transition in this file passes null.
        /// </summary>
        public CancellationToken _CancelTokenOutSide;
        /// <summary>
        /// Cancels the handler's current run; it is replaced with a new source before each
        /// ResumeAllClusters or StartWithSelectClusters call, so Cancel only reaches the latest
        /// run.
        /// </summary>
        public CancellationTokenSource CancellationTokenSourceinside { get; set; }

        /// <summary>
        /// Forwards to the shared handler and does nothing if no handler has been set yet.
        /// </summary>
        public static void SetDiscoveryManager(IDiscoveryManager discovery)
        {
            _resumehandler?.SetdiscoveryManager(discovery);
        }

        /// <summary>
        /// Returns false when no instance exists, that is before Initialize or after Shutdown.
        /// </summary>
        public static Boolean IsResuming()
        {
            if (instance == null)
            {
                return false;
            }
            return instance.IsResumeActive();
        }

        /// <summary>
        /// True only in RESUMEALL or RESUMESELECT; INIT, ON and OFF count as idle.
        /// </summary>
        public Boolean IsResumeActive()
        {
            StateKind state = _currentState.GetKind();
            if (state == StateKind.RESUMESELECT || state == StateKind.RESUMEALL)
            {
                return true;
            }
            return false;
        }
        
        public Boolean IsResumeAll()
        {
            StateKind state = _currentState.GetKind();
            if (state == StateKind.RESUMEALL)
            {
                return true;
            }
            return false;
        }

        public event EventHandler ResumeStart;

        /// <summary>
        /// Called by the states as soon as the handler returns a task, not when that task
        /// completes.
        /// </summary>
        public void RaiseResumeStart()
        {
            ResumeStart?.Invoke(this, new EventArgs());
        }

        public void RaiseResumeFinish()
        {
            ResumeFinish?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Creates the singleton only on the first call; later calls are ignored, including their
        /// handler, until Shutdown clears the instance. With no handler given, a
        /// MultiDisplayResumer is built from the other arguments.
        /// </summary>
        public static void Initialize(IClusterOperations core, ISKvmSettings settings, IDiscoveryManager discovery, IRemoteConnectionManager connection, Int32 autoConnectMode, IResumeHandler resumehandler = null)
        {
            lock (instanceLock)
            {
                if (instance == null)
                {
                    instance = new ResumeManager(core, settings, discovery, connection, autoConnectMode, resumehandler);
                }
            }
        }

        /// <summary>
        /// Stops the machine, switching it to OffState, and drops the instance so a later
        /// Initialize builds a fresh one; the static handler is left in place.
        /// </summary>
        public static void Shutdown()
        {
            lock (instanceLock)
            {
                instance?.Stop();
                instance = null;
            }
        }
        public static ResumeManager GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Sets the static handler before Start, since the states read it from there; _Network is
        /// not set here and stays null until a ResumeAllState records one.
        /// </summary>
        private ResumeManager(IClusterOperations core, ISKvmSettings settings, IDiscoveryManager discovery, IRemoteConnectionManager connection, Int32 autoConnectMode, IResumeHandler resumehandler = null)
        {
            _core = core;
            if (resumehandler == null)
            {
                _resumehandler = new MultiDisplayResumer(core, settings, discovery, connection, autoConnectMode, null);
            }
            else
            {
                _resumehandler = resumehandler;
            }
            // Seeds the monitor id from the local client; this is the value InitState receives.
            _MonitorId = core.GetLocalClient().MonitorId;
            _settings = settings;
            CancellationTokenSourceinside = new CancellationTokenSource();
            Start();
        }

        /// <summary>
        /// Installs a fresh InitState carrying the current monitor, network and cancellation
        /// source; calling Start again while running does nothing.
        /// </summary>
        public override void Start()
        {
            lock (_lock)
            {
                if (_isRunning)
                {
                    return;
                }
                _currentState = new InitState(_resumehandler, _MonitorId, _Network, CancellationTokenSourceinside);
                _isRunning = true;
                Logger.LogDebug(StringResources.ResumeManagerStarted());
            }
        }

        /// <summary>
        /// Replaces the state with OffState and clears _isRunning; afterwards ConnectAsync returns
        /// null without reaching the state, and the base SwitchState ignores requests.
        /// </summary>
        public override void Stop()
        {
            lock (_lock)
            {
                if (!_isRunning)
                {
                    return;
                }
                _currentState = new OffState(null);
                _isRunning = false;
                Logger.LogDebug(StringResources.ResumeManagerStopped());
            }
        }

        /// <summary>
        /// Acts only during an active resume: under _lock it cancels the handler's run, returns to
        /// OnState and raises ResumeFinish. Outside a resume it does nothing.
        /// </summary>
        public void CancelResume()
        {
            lock (_lock)
            {
                if (IsResumeActive())
                {
                    Logger.LogDebug(StringResources.ResumeCancelling());
                    CancellationTokenSourceinside.Cancel();
                    instance.SwitchState(new OnState(_currentState), null);
                    instance.RaiseResumeFinish();
                }
            }
        }

        /// <summary>
        /// Cancels the current run without touching the state; callers then build a new state whose
        /// run gets a new source.
        /// </summary>
        public void CancelPending()
        {
            Logger.LogDebug(StringResources.PendingResumeCancelling());
            CancellationTokenSourceinside.Cancel();
        }

        /// <summary>
        /// Entry point for transitions. It returns null rather than a task when the manager is not
        /// running, when the source is not an Input, when the state starts nothing, or when a state
        /// throws (the exception is logged). States re-enter this method from inside the lock to
        /// re-dispatch, which works because lock is reentrant on the same thread.
        /// </summary>
        public override Task<AutoConnectResult> ConnectAsync(ITransitionSource source)
        {
            Input input = source as Input;
            lock (_lock)
            {
                if (!_isRunning)
                {
                    Logger.LogDebug(StringResources.ResumeManagerNotRunning());
                    return null;
                }
                if (input == null)
                {
                    Logger.LogDebug(StringResources.InputCastFailed());
                    return null;
                }
                try
                {
                    // May recurse: a state that switches itself calls back here with the rewritten
                    // Input, so the returned task can come from a later state.
                    Task<AutoConnectResult> result = _currentState.ConnectAsync(input);
                    // Recorded after dispatch, so the Timestamp property reflects the last handled
                    // input; a nested re-dispatch writes the same value first.
                    _timestamp = input.Timestamp;
                    Logger.LogDebug($"{StringResources.TransitionHandled()}{input.transition}{StringResources.TransitionResult()}{result}");
                    return result;
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, StringResources.ConnectFailed() + ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Hides the base SwitchState, so calls through instance, typed ResumeManager, land here.
        /// It replaces the state without taking _lock, without the running check and without
        /// calling Release on the old state, then applies the new one.
        /// </summary>
        public new void SwitchState(ResumeState state, Input input = null)
        {
            _currentState = state;
            _currentState.Apply(input);
            if (input != null)
            {
                _CancelTokenOutSide = input.CancelTokenOutSide;
            }
        }

        /// <summary>
        /// True when either the monitor or the network differs from the recorded values, using
        /// ordinal string equality. For example, recorded A/N1 against input A/N2 gives true, and
        /// A/N1 against A/N1 gives false.
        /// </summary>
        public bool IsMonitorOrNetworkChanged(Input input)
        {
            bool sameMonitor = _MonitorId == input.MonitorId;
            bool sameNetwork = _Network == input.Network;
            Logger.LogDebug($"{StringResources.MonitorOrNetworkChanged()}{!(sameMonitor && sameNetwork)}");
            return !(sameMonitor && sameNetwork);
        }

        /// <summary>
        /// Guards creation and teardown of the singleton; separate from _lock, which guards state
        /// dispatch.
        /// </summary>
        private static object instanceLock = new object();
        private static ResumeManager instance = null;

        /// <summary>
        /// First state after Start; any input moves the machine to OnState and is re-dispatched
        /// there unchanged.
        /// </summary>
        internal class InitState : ResumeState
        {
            /// <summary>
            /// Built with no previous state, so the base constructor copies nothing and the fields
            /// are set here; the handler comes from the static field, not the resume argument.
            /// </summary>
            public InitState(IResumeHandler resume, String MonitorId, String Network, CancellationTokenSource CancellationTokenSourceinside) : base(null)
            {
                this._CancellationTokenSourceinside = CancellationTokenSourceinside;
                _resumehandler = ResumeManager._resumehandler;
                this._MonitorId = MonitorId;
                this._Network = Network;
            }
            public override StateKind GetKind()
            {
                return StateKind.INIT;
            }
            /// <summary>
            /// Moves to OnState without dispatching any input; does nothing when no instance
            /// exists.
            /// </summary>
            public void Reset()
            {
                if (instance != null)
                {
                    ResumeState nextstate = new OnState(this);
                    instance.SwitchState(nextstate, null);
                }
            }
            /// <summary>
            /// Uses the static instance, so it relies on Initialize having run; the re-dispatch
            /// goes back through ResumeManager.ConnectAsync and the same lock.
            /// </summary>
            public override Task<AutoConnectResult> ConnectAsync(Input referenceEntity)
            {
                ResumeState nextstate = new OnState(this);
                instance.SwitchState(nextstate, null);
                Input input = referenceEntity;
                return instance.ConnectAsync(input);
            }
        }

        /// <summary>
        /// State installed by Stop. Only SkvmOn leaves it, for OnState; every other transition, or
        /// an unknown one, returns null. ResumeManager.ConnectAsync stops before dispatching while
        /// not running, which is the case whenever Stop installed this state.
        /// </summary>
        internal class OffState : ResumeState
        {

            public OffState(ResumeState beforestate) : base(beforestate)
            {
            }

            public void Cleanup()
            {
            }
            public override StateKind GetKind()
            {
                return StateKind.OFF;
            }

            public override Task<AutoConnectResult> ConnectAsync(Input referenceEntity)
            {
                ResumeState nextstate = null;
                Input input = referenceEntity;
                if (input == null)
                {
                    Logger.LogDebug(StringResources.InputCastFailed());
                    return null;
                }
                switch (input.transition)
                {
                    // Switches to OnState but does not re-dispatch, so the SkvmOn input itself
                    // starts no resume.
                    case Transition.SkvmOn:
                        nextstate = new OnState(this);
                        instance.SwitchState(nextstate, null);
                        return null;

                    case Transition.PowerStateResume:
                        return null;

                    case Transition.ResumeAll:
                        return null;

                    case Transition.MonitorChanged:
                        return null;

                    case Transition.NetworkChange:
                        return null;

                    case Transition.UserSelect:
                        return null;

                    case Transition.ResumeSelect:
                        return null;
                    case Transition.Cancel:
                        return null;
                    case Transition.Finish:
                        return null;
                }
                return null;
            }
        }
        /// <summary>
        /// Idle state between runs; it decides whether an automatic or a user-selected resume
        /// starts.
        /// </summary>
        internal class OnState : ResumeState
        {

            public OnState(ResumeState beforestate) : base(beforestate)
            {
            }

            public void Cleanup()
            {

            }
            public override StateKind GetKind()
            {
                return StateKind.ON;
            }
            public override Task<AutoConnectResult> ConnectAsync(Input referenceEntity)
            {
                Logger.LogError($"{StringResources.OnStateReceivedTransition()}{referenceEntity.transition}");
                ResumeState nextstate = null;
                Input input = referenceEntity;
                if (input == null)
                {
                    Logger.LogDebug(StringResources.InputCastFailed());
                    return null;
                }

                switch (input.transition)
                {
                    // Automatic triggers become a resume-all run unless auto-connect is set to the
                    // off value. The input is rewritten to ResumeAll and re-dispatched so the new
                    // ResumeAllState starts the handler.
                    case Transition.SkvmOn:
                    case Transition.PowerStateResume:
                    case Transition.MonitorChanged:
                    case Transition.NetworkChange:
                        // The setting is compared as a string against the resource value; any
                        // other value leaves auto-connect enabled.
                        if (instance._settings.AutoConnectFunctionEnable.Equals(StringResources.AutoConnectOffValue()))
                        {
                            Logger.LogDebug(StringResources.AutoConnectDisabled());
                            return null;
                        }
                        // Constructing ResumeAllState records the input's monitor and network on
                        // the manager, which become the baseline for later change checks.
                        nextstate = new ResumeAllState(this, input);
                        input.transition = Transition.ResumeAll;
                        instance.SwitchState(nextstate, null);
                        return instance.ConnectAsync(input);

                    // A user selection is rewritten to ResumeSelect for the new ResumeSelectState;
                    // rewriting after the switch works because dispatch happens only on the
                    // following call.
                    case Transition.UserSelect:
                        nextstate = new ResumeSelectState(this, input);
                        instance.SwitchState(nextstate, null);
                        input.transition = Transition.ResumeSelect;
                        return instance.ConnectAsync(input);
                    // Transitions such as ResumeAll, ResumeSelect, Cancel or Finish that arrive
                    // while idle are logged and ignored.
                    default:
                        Logger.LogError(StringResources.UndefinedTransition());
                        return null;
                }
            }
        }

        /// <summary>
        /// Automatic resume of all clusters. The handler's task is kept in result and also returned
        /// for transitions this state does not act on.
        /// </summary>
        internal class ResumeAllState : ResumeState
        {
            /// <summary>
            /// Last task from ResumeAllClusters on this state object; null until the ResumeAll case
            /// runs.
            /// </summary>
            Task<AutoConnectResult> result;

            /// <summary>
            /// Writes the input's monitor and network to the manager, not to this state's own
            /// fields, which keep the values copied from the previous state.
            /// </summary>
            public ResumeAllState(ResumeState beforestate, Input input) : base(beforestate)
            {
                if (input != null)
                {
                    instance._MonitorId = input.MonitorId;
                    instance._Network = input.Network;

                }
            }
            
            public override StateKind GetKind()
            {
                return StateKind.RESUMEALL;
            }

            /// <summary>
            /// Empty override, so switching into this state starts nothing by itself; work begins
            /// only when the re-dispatched ResumeAll input arrives.
            /// </summary>
            public override void Apply(Input parameter)
            {

            }
            public override Task<AutoConnectResult> ConnectAsync(Input referenceEntity)
            {
                Logger.LogDebug($"{StringResources.ResumeAllReceivedTransition()}{referenceEntity.transition}");
                ResumeState nextstate = null;
                Input input = referenceEntity;
                if (input == null)
                {
                    Logger.LogDebug(StringResources.InputCastFailed());
                    return null;
                }
                switch (input.transition)
                {
                    // A repeated trigger restarts the run only if the monitor or network changed.
                    // In that case the pending run is cancelled, a new ResumeAllState records the
                    // new values and the input is re-dispatched as ResumeAll. Otherwise the switch
                    // breaks and the current run continues.
                    case Transition.SkvmOn:
                    case Transition.PowerStateResume:
                    case Transition.MonitorChanged:
                    case Transition.NetworkChange:
                        if (instance.IsMonitorOrNetworkChanged(input))
                        {
                            instance.CancelPending();
                            nextstate = new ResumeAllState(this, input);
                            instance.SwitchState(nextstate, null);
                            input.transition = Transition.ResumeAll;
                            return instance.ConnectAsync(input);
                        }
                        break;
                    // A user selection overrides the automatic run, which is cancelled before
                    // switching to ResumeSelectState.
                    case Transition.UserSelect:
                        instance.CancelPending();
                        nextstate = new ResumeSelectState(this, input);
                        instance.SwitchState(nextstate, null);
                        input.transition = Transition.ResumeSelect;
                        return instance.ConnectAsync(input);
                    case Transition.ResumeAll:
                        // Already connected means there is nothing to resume, so the machine goes
                        // idle and reports finish at once with a null result.
                        if (instance._core.IsConnected())
                        {
                            nextstate = new OnState(this);
                            instance.SwitchState(nextstate, null);
                            instance.RaiseResumeFinish();
                            return null;
                        }
                        // Each run gets a new source, so an earlier CancelPending does not leave
                        // this run cancelled from the start.
                        instance.CancellationTokenSourceinside = new CancellationTokenSource();
                        result = _resumehandler.ResumeAllClusters(input.MonitorId, input.Network, instance.CancellationTokenSourceinside);
                        // A null task means the handler started nothing, and the machine returns
                        // to OnState and finishes at once; otherwise ResumeStart is raised and the
                        // task goes to the caller.
                        if (result == null)
                        {
                            nextstate = new OnState(this);
                            instance.SwitchState(nextstate, null);
                            instance.RaiseResumeFinish();
                        }
                        else
                        {
                            instance.RaiseResumeStart();
                        }
                        return result;

                    // Returns to OnState and raises ResumeFinish, then breaks rather than
                    // returning, so it also reaches the log below and returns the stored task.
                    case Transition.Finish:
                        nextstate = new OnState(this);
                        instance.SwitchState(nextstate, null);
                        instance.RaiseResumeFinish();
                        break;
                }

                // Reached by transitions without a case, by an unchanged trigger and by Finish;
                // the stored task, or null, is returned.
                Logger.LogError($"{StringResources.ResumeAllUndefinedTransition()}{referenceEntity.transition}{StringResources.StayInState()}");
                return result;
            }
        }

        /// <summary>
        /// User-selected resume; the constructor ignores its input, so the monitor and network on
        /// the manager stay as they were.
        /// </summary>
        internal class ResumeSelectState : ResumeState
        {
            public ResumeSelectState(ResumeState beforestate, Input input=null) : base(beforestate)
            {
            }
            public override StateKind GetKind()
            {
                return StateKind.RESUMESELECT;
            }

            public override Task<AutoConnectResult> ConnectAsync(Input referenceEntity)
            {
                Logger.LogDebug($"{StringResources.ResumeSelectReceivedTransition()}{referenceEntity.transition}");

                ResumeState nextstate = null;
                Input input = referenceEntity;
                if (input == null)
                {
                    Logger.LogDebug(StringResources.InputCastFailed());
                    return null;
                }

                switch (input.transition)
                {
                    // A new selection cancels the pending run and restarts with a fresh
                    // ResumeSelectState, re-dispatched as ResumeSelect.
                    case Transition.UserSelect:
                        instance.CancelPending();
                        
                        input.transition = Transition.ResumeSelect;
                        nextstate = new ResumeSelectState(this,input);
                        instance.SwitchState(nextstate, null);
                        return instance.ConnectAsync(input);

                    case Transition.Finish:
                        nextstate = new OnState(this);
                        instance.SwitchState(nextstate, null);
                        instance.RaiseResumeFinish();
                        return null;
                    // Starts the handler with only the network and a fresh cancellation source. A
                    // null task returns the machine to OnState and raises finish; otherwise
                    // ResumeStart is raised.
                    case Transition.ResumeSelect:
                        instance.CancellationTokenSourceinside = new CancellationTokenSource();
                        Task<AutoConnectResult> result = _resumehandler.StartWithSelectClusters(input.Network, instance.CancellationTokenSourceinside);
                        if (result == null)
                        {
                            nextstate = new OnState(this);
                            instance.SwitchState(nextstate, null);
                            instance.RaiseResumeFinish();
                            return result;
                        }
                        instance.RaiseResumeStart();                        
                        return result;
                    // Automatic triggers and Cancel are rejected while a selection runs, and the
                    // state does not change.
                    case Transition.SkvmOn:
                    case Transition.ResumeAll:
                    case Transition.MonitorChanged:
                    case Transition.NetworkChange:
                    case Transition.Cancel:
                    default:
                        Logger.LogError(StringResources.InvalidInputWhenSelecting());
                        return null;
                }
            }
        }



    }

    /// <summary>
    /// Base for the states. The constructor copies the cancellation source, monitor and network
    /// from the previous state and takes the handler from ResumeManager's static field; with no
    /// previous state all four stay null.
    /// </summary>
    internal abstract class ResumeState : IInputHandler
    {
        public IResumeHandler _resumehandler;
        public string _MonitorId;
        public string _Network;
        public CancellationTokenSource _CancellationTokenSourceinside;
        public abstract ResumeManager.StateKind GetKind();
        public ResumeState(ResumeState beforestate)
        {
            // GetKind is a virtual call made before the derived constructor runs; the overrides
            // here only return constants, so the logged kind is correct.
            Logger.LogDebug($"{StringResources.StateCreated()}{this.GetKind()}");

            if (beforestate == null)
                return;
            this._CancellationTokenSourceinside = beforestate._CancellationTokenSourceinside;
            _resumehandler = ResumeManager._resumehandler;
            _MonitorId = beforestate._MonitorId;
            _Network = beforestate._Network;
        }
        /// <summary>
        /// Hooks the base SwitchState runs when a state is entered (Apply) and left (Release); both
        /// do nothing by default.
        /// </summary>
        public virtual void Apply(Input parameter=null)
        {
        }
        public virtual void Release(Input parameter)
        {
        }
        /// <summary>
        /// By default no task is started, signalled by returning null.
        /// </summary>
        public virtual Task<AutoConnectResult> ConnectAsync(Input referenceEntity)
        {
            return null;
        }
    }



    /// <summary>
    /// Holds the lock, running flag, timestamp and current state shared by the machine.
    /// </summary>
    internal abstract class ResumeManagerBase : IClusterConnector
    {
        protected Object _lock;
        protected Boolean _isRunning;
        protected Int64 _timestamp;
        protected ResumeState _currentState;
        public abstract void Start();
        public abstract void Stop();
        public bool IsRunning => _isRunning;
        public long Timestamp => _timestamp;

        public abstract Task<AutoConnectResult> ConnectAsync(ITransitionSource source);
        public ResumeManagerBase()
        {
            _lock = new Object();
            _isRunning = false;
            // Timestamp starts as the current Unix time in seconds until ConnectAsync records an
            // input's timestamp.
            _timestamp = DateTimeOffset.Now.ToUnixTimeSeconds();
        }

        /// <summary>
        /// Sets a new state to the state machine and releases the previous state.
        /// </summary>
        /// <param name="state">The new state.</param>
        public virtual void SwitchState(ResumeState state, Input parameter)
        {
            // Ignores switches while stopped or when given null; otherwise it releases the old
            // state before installing and applying the new one.
            lock (_lock)
            {
                if (!_isRunning)
                {
                    return;
                }

                if (state != null)
                {
                    Logger.LogError(StringResources.SwitchingState());
                    _currentState.Release(parameter);
                    _currentState = state;
                    _currentState.Apply(parameter);
                }
            }
        }
    }
}
