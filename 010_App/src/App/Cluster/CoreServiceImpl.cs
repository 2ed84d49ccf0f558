using VelbeBex;

namespace App.Cluster
{
    /// <summary>
    /// The desktop core (SKvmCore is its other name): the logon core's cluster, connections and
    /// input sharing, plus what the desktop program adds on top, resume by MultiDisplayResumer
    /// and SingleDisplayAutoConnector among it. What creates and starts it is the desktop
    /// program's.
    /// </summary>
    internal class CoreServiceImpl : SKvmLogonCore
    {
        public CoreServiceImpl(ISKvmSettings settings, SKvmSystemManager systemManager) : base(settings, systemManager)
        {
        }

        /// <summary>
        /// After a peer's state or data has been applied: the screen edges follow the new
        /// members and positions.
        /// </summary>
        public void RefreshState()
        {
            UpdateBoundary();
        }

        public void ShowNotification(string notificationKey)
        {
            RaiseNotification(notificationKey);
        }
    }
}
