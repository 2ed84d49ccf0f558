/*
 * Models the locked state of a download manager: Lock cancels requests that have not started, then
 * polls in the background until no connections remain and stops the manager. Start, Stop and
 * Unlock each cancel the shared token source first, which ends that poll. They then start or stop
 * the manager through the context and replace it with an Online or Offline state.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using App.Cluster;

namespace VelbeBex.FileTransfer.DownloadManagerState
{
    public class Locked : BaseState
    {
        /// <summary>
        /// Once cancelled it stays cancelled, so the poll from Lock runs only until the first
        /// transition out of this state.
        /// </summary>
        CancellationTokenSource _cts;
        public Locked(BaseState prevState)
            : base(prevState)
        {
            Status = Status.Locked;
            _cts = new CancellationTokenSource();
        }

        public override void Start(int port)
        {
            if (!_cts.IsCancellationRequested)
            {
                _cts.Cancel();
            }

            Port = port;
            context.StartManager(Port);
            BaseState? state = new Online(this);
            context.State = state;
            Logger.LogDebug($"{Status} to StartManager @Port:{Port} and set state to {context.State.Status}");
        }

        public override void Stop()
        {
            if (!_cts.IsCancellationRequested)
            {
                _cts.Cancel();
            }

            context.StopManager();
            BaseState? state = new Offline(this);
            context.State = state;
            Logger.LogDebug($"{Status} to StopManager @Port:{Port} and set state to {context.State.Status}");
        }

        public override void Lock()
        {
            context.CancelNonStartedRequest();
            // Checks once a second; a cancel during the delay makes Task.Delay throw, ending the
            // task before either log line.
            Task.Run(async () => {
                while(!_cts.IsCancellationRequested && context.ConnectionCount > 0)
                {
                    await Task.Delay(1000, _cts.Token);
                }
                if (_cts.IsCancellationRequested) {
                    Logger.LogDebug($"In {Status}, Port: {Port}, we are cancelled anyway");
                }
                else {
                    Logger.LogDebug($"In {Status}, Port: {Port}, we are about to stopmanager");
                    // The manager stops here, but context.State stays this Locked instance.
                    context.StopManager();
                }
            }, _cts.Token);
        }

        public override void Unlock()
        {
            if (!_cts.IsCancellationRequested)
            {
                _cts.Cancel();
            }
            context.StartManager(Port);
            BaseState? state = new Online(this);
            context.State = state;
            Logger.LogDebug($"{Status} to StartManager @Port:{Port} and set state to {context.State.Status}");
        }
    }
}
