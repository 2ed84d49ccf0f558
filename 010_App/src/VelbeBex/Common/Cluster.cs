using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using VelbeBex.Common.Proto;

namespace VelbeBex.Common
{
    /// <summary>
    /// This machine's view of the cluster: the local client, the remote members, who is active
    /// (with the term that orders SetActive messages), the multiple-displays arrangement (slot
    /// index = position, value = client id), the join order and the shared hotkeys. Not
    /// synchronised itself: callers hold SyncLocks.CLUSTER.
    /// </summary>
    public class Cluster
    {
        /// <summary>
        /// Four screens at most: the multiple-displays chain has positions 0 to 3.
        /// </summary>
        public const int MAX_CLIENTS = 4;

        private readonly Dictionary<string, RemoteClient> _remotes = new(StringComparer.OrdinalIgnoreCase);
        private readonly List<string> _arrangement = new();
        private readonly List<string> _joinedSequence = new();

        public event EventHandler<Cluster> OnActiveClientChanged;
        public event EventHandler<string> OnRemoteClientRemoved;
        public event EventHandler<Cluster> OnArrangementChanged;

        public LocalClient Local { get; }
        public bool isSystem { get; }
        public string ClusterId { get; private set; } = string.Empty;
        public string ClusterName { get; set; }
        public SetupType Setup { get; set; }
        /// <summary>
        /// Unix milliseconds of the last membership change; a resume request older than this from
        /// a client that is no longer a member is refused.
        /// </summary>
        public long ClusterTimestamp { get; private set; }
        public bool AutoConnect { get; set; }
        public bool ContentTransferEnabled { get; set; }
        public string ActiveClientId { get; private set; }
        public ulong ActiveTerm { get; private set; }
        public Dictionary<HotkeyInfo.Types.HotkeyFuncTable, HotkeyInfo> Hotkeys { get; } = new();

        /// <summary>
        /// True once the cluster has an id: made by the first join, or received from the peer.
        /// </summary>
        public bool InCluster => !string.IsNullOrEmpty(ClusterId);

        public Cluster(LocalClient local, string clusterName, bool isSystem)
        {
            Local = local;
            this.isSystem = isSystem;
            Clear();
            ClusterName = clusterName;
        }

        /// <summary>
        /// Back to a cluster of one: no id, no remotes, the local client active at term 0 and
        /// alone in the arrangement. No events are raised.
        /// </summary>
        public void Clear()
        {
            ClusterId = string.Empty;
            ClusterName = string.Empty;
            Setup = SetupType.Invalid;
            ClusterTimestamp = 0;
            _remotes.Clear();
            _arrangement.Clear();
            _arrangement.Add(Local.ClientId);
            _joinedSequence.Clear();
            _joinedSequence.Add(Local.ClientId);
            ActiveClientId = Local.ClientId;
            ActiveTerm = 0;
            Hotkeys.Clear();
        }

        public void InitCluster(string clusterId, string clusterName, SetupType setup, IPEndPoint localEp)
        {
            ClusterId = clusterId;
            ClusterName = clusterName;
            Setup = setup;
            if (localEp != null)
            {
                Local.PreferredEp = localEp;
            }
            Touch();
        }

        public bool compare(string clientId1, string clientId2)
        {
            return string.Equals(clientId1, clientId2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True for the local client id and for the local system client id (a state lists both for
        /// this machine); the second id, when given, is checked against the system id too.
        /// </summary>
        public bool isLocalClient(string clientId, string systemClientId)
        {
            return compare(clientId, Local.ClientId) || compare(clientId, Local.SystemClientId) ||
                   (systemClientId != null && compare(systemClientId, Local.SystemClientId));
        }

        /// <summary>
        /// The local client is active.
        /// </summary>
        public bool IsActive() => isLocalClient(ActiveClientId, null);

        public bool IsFull() => 1 + _remotes.Count >= MAX_CLIENTS;

        public bool IsClientExist(string clientId) =>
            clientId != null && (compare(clientId, Local.ClientId) || _remotes.ContainsKey(clientId));

        public RemoteClient GetRemote(string clientId) =>
            clientId != null && _remotes.TryGetValue(clientId, out var remote) ? remote : null;

        public List<string> GetRemoteClientIds() => _remotes.Keys.ToList();

        public List<string> getAllClientIds() => new[] { Local.ClientId }.Concat(_remotes.Keys).ToList();

        public List<string> getAllSystemClientIds() =>
            new[] { Local.SystemClientId }.Concat(_remotes.Values.Select(r => r.SystemClientId)).ToList();

        /// <summary>
        /// A new member goes to the end of the join order and takes the first free position of
        /// the arrangement.
        /// </summary>
        public void AddRemoteClient(RemoteClient remote)
        {
            _remotes[remote.ClientId] = remote;
            if (!_joinedSequence.Any(id => compare(id, remote.ClientId)))
            {
                _joinedSequence.Add(remote.ClientId);
            }
            if (!_arrangement.Any(id => compare(id, remote.ClientId)))
            {
                int free = _arrangement.FindIndex(string.IsNullOrEmpty);
                if (free < 0)
                {
                    _arrangement.Add(remote.ClientId);
                }
                else
                {
                    _arrangement[free] = remote.ClientId;
                }
                OnArrangementChanged?.Invoke(this, this);
            }
            Touch();
        }

        /// <summary>
        /// The members to the right of a removed one move one position left, so the chain stays
        /// without gaps.
        /// </summary>
        public void RemoveRemote(string clientId)
        {
            if (clientId == null || !_remotes.Remove(clientId))
            {
                return;
            }
            _joinedSequence.RemoveAll(id => compare(id, clientId));
            bool arranged = _arrangement.RemoveAll(id => compare(id, clientId)) > 0;
            Touch();
            OnRemoteClientRemoved?.Invoke(this, clientId);
            if (arranged)
            {
                OnArrangementChanged?.Invoke(this, this);
            }
        }

        public void RemoveAllRemotes()
        {
            foreach (var id in GetRemoteClientIds())
            {
                RemoveRemote(id);
            }
        }

        /// <summary>
        /// Always raises OnActiveClientChanged, even for the same client and term: callers use it
        /// to push the current active state out again.
        /// </summary>
        public void SetActive(ulong term, string clientId)
        {
            ActiveTerm = term;
            ActiveClientId = clientId;
            OnActiveClientChanged?.Invoke(this, this);
        }

        public void SetHotkey(HotkeyInfo.Types.HotkeyFuncTable function, HotkeyInfo hotkey)
        {
            Hotkeys[function] = hotkey;
        }

        /// <summary>
        /// Drops hotkeys that name no key, so they are not sent to the peers.
        /// </summary>
        public void ClearEmptyHotkeys()
        {
            foreach (var function in Hotkeys.Where(h => h.Value == null || h.Value.VkCode == VirtualKey.InvalidKey).Select(h => h.Key).ToList())
            {
                Hotkeys.Remove(function);
            }
        }

        /// <summary>
        /// The highest protocol version among the members, local client included.
        /// </summary>
        public (uint, uint) GetLatestProtocolVersion()
        {
            var versions = _remotes.Values.Select(r => (r.ProtocolMajorVersion, r.ProtocolMinorVersion))
                .Append((Local.ProtocolMajorVersion, Local.ProtocolMinorVersion));
            return versions.Max();
        }

        public List<string> GetArrangement() => new(_arrangement);

        public List<string> GetJoinedSequence() => new(_joinedSequence);

        /// <summary>
        /// Two members change their places in the arrangement (the UI's swap of two screens).
        /// </summary>
        public void SwapArrangement(string clientId1, string clientId2)
        {
            int i = _arrangement.FindIndex(id => compare(id, clientId1));
            int j = _arrangement.FindIndex(id => compare(id, clientId2));
            if (i < 0 || j < 0 || i == j)
            {
                return;
            }
            (_arrangement[i], _arrangement[j]) = (_arrangement[j], _arrangement[i]);
            Touch();
            OnArrangementChanged?.Invoke(this, this);
        }

        public string GetClientIdByMultipleDisplaysPosition(int position) =>
            position >= 0 && position < _arrangement.Count ? _arrangement[position] : null;

        public void UpdateSingleDisplayLocalClientPosition(int position)
        {
            Local.MonitorWindow = position;
        }

        public void UpdateSingleDisplayClientPosition(string clientId, int position)
        {
            if (isLocalClient(clientId, null))
            {
                UpdateSingleDisplayLocalClientPosition(position);
                return;
            }
            var remote = GetRemote(clientId);
            if (remote != null)
            {
                remote.Info.MonitorWindows.Clear();
                remote.Info.MonitorWindows.Add(position);
            }
        }

        /// <summary>
        /// inputSources[window] is the input source shown in that PbP window: each member gets the
        /// windows that show its own source.
        /// </summary>
        public void SetSingleDisplayPositions(int[] inputSources)
        {
            var localWindow = Array.IndexOf(inputSources, Local.MonitorSource);
            if (localWindow >= 0)
            {
                Local.MonitorWindow = localWindow;
            }
            foreach (var remote in _remotes.Values)
            {
                remote.Info.MonitorWindows.Clear();
                for (int window = 0; window < inputSources.Length; window++)
                {
                    if (inputSources[window] == remote.MonitorSource)
                    {
                        remote.Info.MonitorWindows.Add(window);
                    }
                }
            }
        }

        /// <summary>
        /// A fresh copy of the whole cluster, as sent to the peers; IsOnline is left for the
        /// caller to fill from the live connections.
        /// </summary>
        public (ClusterState, ClusterData) GetClusterAll()
        {
            var state = new ClusterState
            {
                ClusterId = ClusterId,
                Setup = Setup,
                ActiveClientId = ActiveClientId ?? string.Empty,
                ActiveTerm = ActiveTerm,
            };
            state.Clients.Add(Local.GetClientInfo());
            state.Clients.AddRange(_remotes.Values.Select(r => r.Info.Clone()));
            foreach (var info in state.Clients)
            {
                info.MultipleDisplaysPosition = _arrangement.FindIndex(id => compare(id, info.ClientId));
            }
            state.Hotkeys.AddRange(Hotkeys.Values.Select(h => h.Clone()));

            var data = new ClusterData
            {
                ClusterId = ClusterId,
                ClusterName = ClusterName ?? string.Empty,
                AutoConnect = AutoConnect,
                ContentTransferEnabled = ContentTransferEnabled,
                Timestamp = ClusterTimestamp,
            };
            data.Arrangement.AddRange(_arrangement);
            data.JoinedSequence.AddRange(_joinedSequence);
            return (state, data);
        }

        public void SetClusterAll(ClusterState state, ClusterData data, int port)
        {
            SetClusterState(state, port);
            SetClusterData(data, port);
        }

        /// <summary>
        /// Takes the setup, the members, the hotkeys and (unless its term is older) the active
        /// client of the state. The local entry is not copied (this machine knows itself best);
        /// members missing from the state are removed with OnRemoteClientRemoved.
        /// </summary>
        public void SetClusterState(ClusterState state, int port)
        {
            Setup = state.Setup;
            var ids = new List<string>();
            foreach (var info in state.Clients)
            {
                if (isLocalClient(info.ClientId, null))
                {
                    continue;
                }
                ids.Add(info.ClientId);
                var remote = GetRemote(info.ClientId);
                if (remote == null)
                {
                    AddRemoteClient(RemoteClient.From(info, port));
                }
                else
                {
                    remote.Set(info, port);
                }
            }
            foreach (var gone in GetRemoteClientIds().Where(id => !ids.Any(i => compare(i, id))))
            {
                RemoveRemote(gone);
            }

            Hotkeys.Clear();
            foreach (var hotkey in state.Hotkeys)
            {
                Hotkeys[hotkey.HotkeyFunc] = hotkey.Clone();
            }

            // An older term is a state sent before a SetActive this machine already has.
            if (state.ActiveTerm < ActiveTerm)
            {
                return;
            }
            bool changed = !compare(ActiveClientId, state.ActiveClientId);
            ActiveTerm = state.ActiveTerm;
            ActiveClientId = state.ActiveClientId;
            if (changed)
            {
                OnActiveClientChanged?.Invoke(this, this);
            }
        }

        public void SetClusterData(ClusterData data, int port)
        {
            ClusterName = data.ClusterName;
            AutoConnect = data.AutoConnect;
            ContentTransferEnabled = data.ContentTransferEnabled;
            ClusterTimestamp = data.Timestamp;
            if (data.JoinedSequence.Count > 0)
            {
                _joinedSequence.Clear();
                _joinedSequence.AddRange(data.JoinedSequence);
            }
            if (data.Arrangement.Count > 0 && !data.Arrangement.SequenceEqual(_arrangement))
            {
                _arrangement.Clear();
                _arrangement.AddRange(data.Arrangement);
                OnArrangementChanged?.Invoke(this, this);
            }
        }

        /// <summary>
        /// The cluster as the UI shows it; every member starts offline except the local client,
        /// and the caller marks the connected ones.
        /// </summary>
        public SKvmStatusForUi GetUiStatus()
        {
            var status = new SKvmStatusForUi
            {
                Setup = Setup switch
                {
                    SetupType.SingleDisplay or SetupType.Pbp => SKvmSetup.SingleDisplay,
                    SetupType.MultipleDisplays => SKvmSetup.MultipleDisplays,
                    _ => SKvmSetup.None,
                },
                ClusterName = ClusterName ?? string.Empty,
                ActiveClientId = ActiveClientId ?? string.Empty,
            };
            var (state, _) = GetClusterAll();
            foreach (var info in state.Clients)
            {
                bool isLocal = isLocalClient(info.ClientId, null);
                status.Clients.Add(new SKvmStatusForUi.Client
                {
                    Id = info.ClientId,
                    Name = info.ClientName,
                    IsOnline = isLocal,
                    Ip = info.IpAddress,
                    IsLocal = isLocal,
                    Os = info.Os,
                    MonitorSource = info.MonitorSource,
                    MonitorAmount = info.MonitorAmount,
                    SingleDisplayPositions = info.MonitorWindows.Count > 0 ? info.MonitorWindows.ToList() : new() { -1 },
                    MultipleDisplaysPosition = info.MultipleDisplaysPosition,
                    SystemId = info.SystemClientId,
                    AutoConnectFeature = info.AutoConnectFeature,
                    ContentTransferFeature = info.ContentTransferFeature,
                });
            }
            return status;
        }

        public override string ToString()
        {
            return $"Cluster(setup={Setup}, clients={1 + _remotes.Count}, term={ActiveTerm})";
        }

        private void Touch()
        {
            ClusterTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
