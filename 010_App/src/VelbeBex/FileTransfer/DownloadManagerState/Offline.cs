/*
 * Models the stopped state: only Start acts, starting the manager on the given port and moving the
 * context to Online.
 */
using App.Cluster;

namespace VelbeBex.FileTransfer.DownloadManagerState
{
    public class Offline : BaseState
    {
        public Offline(BaseState prevState)
            : base(prevState)
        {
            Status = Status.Offline;
        }

        public override void Start(int port)
        {
            Port = port;
            context.StartManager(Port);
            BaseState? state = new Online(this);
            context.State = state;
            Logger.LogDebug($"{Status} to StartManager @Port:{Port} and set state to {context.State.Status}");
        }

        /// <summary>
        /// Stop, Lock and Unlock are no-ops, so these calls are ignored while offline.
        /// </summary>
        public override void Stop()
        {
        }

        public override void Lock()
        {
        }

        public override void Unlock()
        {
        }
    }
}
