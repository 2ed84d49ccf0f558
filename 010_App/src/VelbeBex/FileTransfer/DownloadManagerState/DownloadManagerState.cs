/*
 * State objects for the download manager, each implementing Start, Stop, Lock and Unlock. A
 * transition replaces context.State with a new state built from the current one, which carries
 * over the context and port. Init starts the manager on a port and moves to Online. Online either
 * stops the manager and moves to Offline, or installs a Locked state and hands the lock to it.
 * Calls that do not apply in a state return without effect.
 */
using App.Cluster;
using Resources;
using VelbeBex.FileTransfer;

namespace VelbeBex.FileTransfer.DownloadManagerState
{
    public abstract class BaseState
    {
        protected IContext context;
        public abstract void Start(int port);
        public abstract void Stop();
        public abstract void Lock();
        public abstract void Unlock();
        public Status Status { get; protected set; }
        public int Port;
        /// <summary>
        /// Leaves context null and Port 0, so a state built this way cannot run a transition until
        /// a derived constructor assigns context.
        /// </summary>
        public BaseState()
        {
            context = null;
            Status = Status.Invalid;
            Port = 0;
        }
        /// <summary>
        /// Copies context and Port from the state being left; Status is left for the derived
        /// constructor to set. A null prevState leaves both at their defaults.
        /// </summary>
        public BaseState(BaseState prevState)
        {
            if (prevState == null) return;
            context = prevState.context;
            Port = prevState.Port;
        }
    }
    public class Init : BaseState
    {
        public Init(IContext context)
        {
            this.context = context;
            Status = Status.Init;
        }
        public override void Start(int port)
        {
            // Port is stored before StartManager so that the Online state built next copies it.
            // The log reads Init's own Status as the source and context.State.Status (Online) as
            // the target.
            Port = port;
            context.StartManager(Port);
            context.State = new Online(this);
            Logger.LogDebug(StringResources.DownloadManagerStatePrefix() + Status + StringResources.StartTransitionText() + Port + StringResources.TransitionArrowText() + context.State.Status);
        }
        public override void Stop()
        {
            return;
        }
        public override void Lock()
        {
            return;
        }
        public override void Unlock()
        {
            return;
        }
    }
    public class Online : BaseState
    {
        public Online(BaseState prevState) : base(prevState) { Status = Status.Online; }
        public override void Start(int port)
        {
            return;
        }
        public override void Stop()
        {
            context.StopManager();
            context.State = new Offline(this);
            Logger.LogDebug(StringResources.DownloadManagerStatePrefix() + Status + StringResources.StopTransitionText() + Port + StringResources.TransitionArrowText() + context.State.Status);
        }
        public override void Lock()
        {
            // Locked is installed before its Lock is called, so the lock work runs in the state
            // that is now current. The log then shows Online as the source state and Locked as the
            // target.
            context.State = new Locked(this);
            context.State.Lock();
            Logger.LogDebug(StringResources.DownloadManagerStatePrefix() + Status + StringResources.LockTransitionText() + Port + StringResources.TransitionArrowText() + context.State.Status + StringResources.LockPendingSuffix());
        }
        public override void Unlock()
        {
            return;
        }
    }
}
