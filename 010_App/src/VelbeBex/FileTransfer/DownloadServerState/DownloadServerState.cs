/*
 * State objects for the download server: Init, Online, Offline and Locked. The context supplies
 * StartServer and StopServer plus the ServerStarted, ServerLocked and ConnectionCount values that
 * the states read and set. Locked sets ServerLocked and starts a background task that polls once a
 * second until ConnectionCount reaches zero, then stops the server. Start, Stop and Unlock in
 * Locked cancel that wait through the state's own CancellationTokenSource and move to Online or
 * Offline. Each transition builds the next state from the current one, so context and port carry
 * over.
 */
using App.Cluster;
using Resources;
using VelbeBex.FileTransfer;
using System.Threading;
using System.Threading.Tasks;

namespace VelbeBex.FileTransfer.DownloadServerState
{
    public abstract class BaseState
    {
        protected IContext context;
        public abstract void Start(int port);
        public abstract void Stop();
        public abstract void Lock();
        public abstract void Unlock();
        public Status Status { get; protected set; }
        public int Port { get; protected set; }
        public BaseState()
        {
            context = null;
            Status = Status.Invalid;
            Port = 0;
        }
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
            Port = port;
            // ServerLocked is cleared before starting, because the server's session and channel
            // handlers reject every request while it is true.
            context.ServerLocked = false;
            context.StartServer(Port);
            context.State = new Online(this);
            Logger.LogDebug(StringResources.DownloadServerStatePrefix() + Status + StringResources.StartTransitionText() + Port + StringResources.TransitionArrowText() + context.State.Status);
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
            context.StopServer();
            context.State = new Offline(this);
            Logger.LogDebug(StringResources.DownloadServerStatePrefix() + Status + StringResources.StopTransitionText() + Port + StringResources.TransitionArrowText() + context.State.Status);
        }
        public override void Lock()
        {
            context.State = new Locked(this);
            context.State.Lock();
            Logger.LogDebug(StringResources.DownloadServerStatePrefix() + Status + StringResources.LockTransitionText() + Port + StringResources.TransitionArrowText() + context.State.Status + StringResources.LockPendingSuffix());
        }
        public override void Unlock()
        {
            return;
        }
    }
    public class Offline : BaseState
    {
        public Offline(BaseState prevState) : base(prevState) { Status = Status.Offline; }
        public override void Start(int port)
        {
            // Offline restarts on the port passed in, not on the stored one, so a restart can
            // change the port.
            Port = port;
            context.ServerLocked = false;
            context.StartServer(Port);
            context.State = new Online(this);
            Logger.LogDebug(StringResources.DownloadServerStatePrefix() + Status + StringResources.StartTransitionText() + Port + StringResources.TransitionArrowText() + context.State.Status);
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
    public class Locked : BaseState
    {
        /// <summary>
        /// Each Locked instance has its own token source. Any transition out of Locked cancels it,
        /// which ends the drain-and-stop task started by Lock.
        /// </summary>
        private CancellationTokenSource _cts;

        public Locked(BaseState prevState) : base(prevState)
        {
            Status = Status.Locked;
            _cts = new CancellationTokenSource();
        }
        public override void Start(int port)
        {
            // This Start ignores its port argument and restarts on the stored Port. The server is
            // started only if the lock task has already stopped it.
            if (!_cts.IsCancellationRequested) _cts.Cancel();
            context.ServerLocked = false;
            if (!context.ServerStarted) context.StartServer(Port);
            context.State = new Online(this);
            Logger.LogDebug(StringResources.DownloadServerStatePrefix() + Status + StringResources.StartTransitionText() + Port + StringResources.TransitionArrowText() + context.State.Status);
        }
        public override void Stop()
        {
            if (!_cts.IsCancellationRequested) _cts.Cancel();
            // The guard is needed because the lock task may have stopped the server already;
            // StopServer would otherwise only log a warning.
            if (context.ServerStarted) context.StopServer();
            context.State = new Offline(this);
            Logger.LogDebug(StringResources.DownloadServerStatePrefix() + Status + StringResources.StopTransitionText() + Port + StringResources.TransitionArrowText() + context.State.Status);
        }

        public override void Lock()
        {
            // Setting ServerLocked first makes new authentications and channel requests fail while
            // the existing connections drain.
            context.ServerLocked = true;
            _ = Task.Run(async () =>
            {
                while (!_cts.IsCancellationRequested)
                {
                    // With, say, two open SFTP channels, the loop waits one second per pass until
                    // both have closed and the count is 0 or below.
                    if (context.ConnectionCount <= 0) break;
                    // A cancellation during this wait ends the delay early by throwing
                    // OperationCanceledException.
                    await Task.Delay(1000, _cts.Token);
                }
                if (_cts.IsCancellationRequested)
                {
                    Logger.LogDebug(StringResources.DownloadServerStatePrefix() + Status + StringResources.LockTransitionText() + Port + StringResources.LockCancelledSuffix());
                }
                if (!_cts.IsCancellationRequested)
                {
                    Logger.LogDebug(StringResources.DownloadServerStatePrefix() + Status + StringResources.LockTransitionText() + Port + StringResources.LockCompletedSuffix());
                    // The server is stopped, but the state stays Locked with ServerStarted false.
                    // A later Start or Unlock then restarts the server through its ServerStarted
                    // check.
                    if (context.ServerStarted) context.StopServer();
                }
            }, _cts.Token);
        }

        public override void Unlock()
        {
            if (!_cts.IsCancellationRequested) _cts.Cancel();
            context.ServerLocked = false;
            if (!context.ServerStarted) context.StartServer(Port);
            context.State = new Online(this);
            Logger.LogDebug(Status + StringResources.UnlockTransitionText() + Port + StringResources.TransitionArrowText() + context.State.Status);
        }
    }
}
