using VelbeBex.Common.Proto;

namespace VelbeBex.Mouse.Boundary
{
    /// <summary>
    /// What the boundary models read of the cluster, copied in one go (the caller holds the cluster
    /// lock): the setup, the local client, every client in cluster order with whether it is online,
    /// the multiple-displays slots (0 to 3) and the monitor the single display is on.
    /// </summary>
    class ClusterDataForBoundary
    {
        private const int MULTIPLE_DISPLAYS_SLOTS = 4;

        private readonly List<string> _multipleDisplaysSlots = new();

        public SetupType Setup { get; private set; }
        public ClientInfo Local { get; private set; }
        public string DeviceName { get; private set; }

        /// <summary>
        /// Client id, its info and whether it is online, the local client included.
        /// </summary>
        public List<(string, ClientInfo, bool)> ClientsInOrder { get; } = new();

        public static ClusterDataForBoundary From(Common.Cluster cluster, string deviceName, Func<string, bool> isClientOnline)
        {
            var data = new ClusterDataForBoundary { Setup = cluster.Setup, Local = cluster.Local.GetClientInfo(), DeviceName = deviceName };
            var (state, _) = cluster.GetClusterAll();
            foreach (ClientInfo client in state.Clients)
            {
                data.ClientsInOrder.Add((client.ClientId, client, isClientOnline(client.ClientId)));
            }
            for (int position = 0; position < MULTIPLE_DISPLAYS_SLOTS; position++)
            {
                data._multipleDisplaysSlots.Add(cluster.GetClientIdByMultipleDisplaysPosition(position) ?? string.Empty);
            }
            return data;
        }

        /// <summary>
        /// -1 when the client has no slot.
        /// </summary>
        public int GetMultipleDisplaysPosition(string clientId)
        {
            return string.IsNullOrEmpty(clientId) ? -1 : _multipleDisplaysSlots.IndexOf(clientId);
        }

        /// <summary>
        /// Empty for a free slot or a position out of range.
        /// </summary>
        public string GetClientIdByMultipleDisplaysPosition(int position)
        {
            return position >= 0 && position < _multipleDisplaysSlots.Count ? _multipleDisplaysSlots[position] : string.Empty;
        }

        /// <summary>
        /// False for an id that is not in the cluster (an empty slot among them).
        /// </summary>
        public bool IsClientOnline(string clientId)
        {
            return ClientsInOrder.Exists(c => c.Item1 == clientId && c.Item3);
        }

        public override string ToString()
        {
            return $"Boundary data: setup={Setup} clients={ClientsInOrder.Count} online={ClientsInOrder.Count(c => c.Item3)} " +
                $"local windows=[{string.Join(",", Local.MonitorWindows)}] slots={_multipleDisplaysSlots.Count(s => s.Length > 0)}";
        }
    }
}
