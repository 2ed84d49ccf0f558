/*
 * Resumes a multi-display session by walking a list of recent clusters until one of them yields a
 * connection. For each cluster it probes the other recorded clients with parallel hello requests.
 * It then either rejoins a still-running cluster (reconnect) or connects to the found clients one
 * by one (recreate). The steps call one another recursively on a single Task.Run worker: connect
 * outcomes return through ContinueResumeProcessAfterConnecting, and resumeOthers either ends the
 * run once _connected is set or moves to the next cluster. Every exit goes through finish or
 * repaint, which post a Finish transition to the resume manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using App.Cluster;
using App.Connection;
using Resources;
using VelbeBex;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using VelbeBex.Net;
using VelbeBex.Net.Discovery;

namespace App.Resume {
	internal class MultiDisplayResumer : IResumeHandler
	{
		private IClusterOperations _core;

		private IDiscoveryManager _discoveryManager;

		private IRemoteConnectionManager _remoteConnectionManager;

		private int _port;

		/// <summary>
		/// Set by Cancel and checked between steps and at the start of each scanClient task. When
		/// it is seen, the chain routes to cancel(), which still posts Finish. Work already in
		/// progress, such as a hello request, completes before the next check.
		/// </summary>
		private bool _isCancelled;

		/// <summary>
		/// Assigned in StartWithSelectClusters and ResumeAllClusters, not in
		/// StartWithRecentClusters, so calling the latter directly reuses the token from an earlier
		/// call.
		/// </summary>
		private CancellationToken _ct;

		private CancellationTokenSource _cts;

		private List<SkvmRecentCluster> _mdrcs;

		private SkvmRecentCluster _currentMdrc;

		private string _networkInterfaceId;

		private uint _retryCount;

		/// <summary>
		/// Clients found for the current cluster, taken from core's known list and from hello
		/// replies. Parallel scan tasks write to it, so writes take _helloLock.
		/// </summary>
		private List<FoundClient> _foundClients;

		/// <summary>
		/// Client ids whose hello failed. They are kept for the whole run, so restSearchList skips
		/// them for every later cluster as well.
		/// </summary>
		private List<string> _helloFailedClients;

		private List<FoundClient> _pendingClients;

		private List<FoundClient> _scannedClients;

		private object _helloLock = new object();

		private enum ResumePhase
		{
			MULTIPLE_DISPLAYS_RESUME_PHASE_INIT,
			MULTIPLE_DISPLAYS_RESUME_PHASE_RECONNECT,
			MULTIPLE_DISPLAYS_RESUME_PHASE_RECREATE
		}

		/// <summary>
		/// Decides where ContinueResumeProcessAfterConnecting goes after a connect attempt:
		/// RECONNECT leads to resumeOthers, RECREATE to the next pending client, and INIT to
		/// finish.
		/// </summary>
		private ResumePhase _phase;

		/// <summary>
		/// Set only by SKvmDidConnectIp; when it is true, resumeOthers ends the run with success.
		/// </summary>
		private bool _connected;

		private class ClientInfo2
		{
			public string ClientId;

			public string ClusterId;

			public IPAddress IpAddress;

			public bool IsOnline;

			public bool IsSameMoniter;
		}

		private List<Task> _helloQueue;

		private string _localip;

		private bool _needScannedFlag;

		private long _scannedtime;

		public MultiDisplayResumer(IClusterOperations core, ISKvmSettings settings, IDiscoveryManager foundClientManager, IRemoteConnectionManager remoteConnectionManager, int port, IResumeHandler hookhandler = null)
		{
			// Fields are assigned only when core is a CoreServiceImpl; otherwise they keep their
			// defaults. _helloQueue is created later by reset either way.
			if (core is CoreServiceImpl coreService)
			{
				_core = coreService;
				_discoveryManager = foundClientManager;
				_remoteConnectionManager = remoteConnectionManager;
				_port = port;
				_isCancelled = false;
				_retryCount = 1u;
				_foundClients = new List<FoundClient>();
				_helloFailedClients = new List<string>();
				_phase = ResumePhase.MULTIPLE_DISPLAYS_RESUME_PHASE_INIT;
				_connected = false;
			}
		}

		public void SetdiscoveryManager(IDiscoveryManager discoveryManager)
		{
			_discoveryManager = discoveryManager;
		}

		/// <summary>
		/// Resumes only the recent cluster whose id matches core's current cluster, using the first
		/// match and passing it to AddRecentCluster. With no match the list is empty and the run
		/// ends at once through finish.
		/// </summary>
		public Task<AutoConnectResult> StartWithSelectClusters(string networkInterfaceId, CancellationTokenSource cts)
		{
			_cts = cts;
			_ct = cts.Token;
			string clusterId = _core.GetCluster().ClusterId;
			List<SkvmRecentCluster> list = new List<SkvmRecentCluster>();
			foreach (SkvmRecentCluster item in _core.GetRecentClusters())
			{
				if (item.ClusterId == clusterId)
				{
					list.Add(item);
					_core.AddRecentCluster(item);
					break;
				}
			}
			return StartWithRecentClusters(list, networkInterfaceId, cts);
		}

		public Task<AutoConnectResult> ResumeAllClusters(string monitorid,string networkInterfaceId, CancellationTokenSource cts)
		{
			List<SkvmRecentCluster> mdrcs = _core.GetRecentClusters();
			_cts = cts;
			_ct = cts.Token;
			// Builds a new order that puts clusters preferring this monitor first, with each group
			// keeping its order. For example, [A(m2), B(m1), C(m1)] with monitorid m1 becomes [B,
			// C, A]. An empty ClusterPreferMonitor never matches.
			List<SkvmRecentCluster> sortedMdrcs = new List<SkvmRecentCluster>();
			foreach (var item in mdrcs)
			{
                if (monitorid == item.ClusterPreferMonitor && !string.IsNullOrEmpty(item.ClusterPreferMonitor))
                {
                    sortedMdrcs.Add(item);
                }
            }
            foreach (var item in sortedMdrcs)
            {
                mdrcs.Remove(item);
            }
            sortedMdrcs.AddRange(mdrcs);
            mdrcs = sortedMdrcs;

            return StartWithRecentClusters(mdrcs, networkInterfaceId, cts);
		}

		private void reset()
		{
			_connected = false;
			_isCancelled = false;
			_retryCount = 1u;
			_foundClients = new List<FoundClient>();
			_helloFailedClients = new List<string>();
			_phase = ResumePhase.MULTIPLE_DISPLAYS_RESUME_PHASE_INIT;
			_connected = false;
			_helloQueue = new List<Task>();
			_currentMdrc = null;
		}

		/// <summary>
		/// A non-blank ClusterName, which only repaint sets, triggers a notification with the name
		/// substituted into a resource string. Otherwise a different notification is raised and
		/// LoadRecentClusterOne is called. Cancellation returns cancel(), and an AggregateException
		/// yields null.
		/// </summary>
		public Task<AutoConnectResult> StartWithRecentClusters(List<SkvmRecentCluster> mdrcs, string networkInterfaceId, CancellationTokenSource cts)
		{
			// reset() clears _currentMdrc, so every run starts from the first cluster in the list.
			reset();
			_networkInterfaceId = networkInterfaceId;
			Task<AutoConnectResult> result = Task.Run(delegate
			{
				try
				{
					_ct.ThrowIfCancellationRequested();
					if (_isCancelled)
					{
						return cancel();
					}
					if (mdrcs.Count == 0)
					{
						return finish();
					}
					_core.RaiseNotification(StringResources.RK());
					_mdrcs = mdrcs;
					_core.CancelRetry();
					AutoConnectResult autoConnectResult = nextClientOrRetry();
					if (!string.IsNullOrWhiteSpace(autoConnectResult.ClusterName))
					{
						try
						{
							string text = _core.FindResourceString(StringResources.Rk());
							text = text?.Replace(StringResources.RL(), autoConnectResult.ClusterName);
							_core.RaiseNotification(text);
						}
						catch
						{
							Logger.LogError(StringResources.Rl());
						}
					}
					else
					{
						try
						{
							_core.RaiseNotification(StringResources.RM());
							_core.LoadRecentClusterOne();
						}
						catch
						{
							Logger.LogError(StringResources.Rl());
						}
					}
					return autoConnectResult;
				}
				catch (AggregateException)
				{
					return null;
				}
				catch (OperationCanceledException)
				{
					return cancel();
				}
			}, cts.Token);
			return result;
		}

		private AutoConnectResult nextClientOrRetry()
		{
			if (_isCancelled)
			{
				return cancel();
			}
			_ct.ThrowIfCancellationRequested();
			_phase = ResumePhase.MULTIPLE_DISPLAYS_RESUME_PHASE_INIT;
			// Finds the cluster after the current one. A null current gives -1, so the walk starts
			// at index 0. With three clusters and current at index 2, num becomes 3 and wraps.
			int num = ((_currentMdrc == null) ? (-1) : _mdrcs.IndexOf(_currentMdrc));
			num++;
			if (num >= _mdrcs.Count)
			{
				// _retryCount is 1 after reset, so the first wrap raises it to 2, which passes the
				// check below. The list is therefore walked once, and the run then ends after a 50
				// ms sleep.
				_retryCount++;
				num = 0;
				if (_retryCount > 1)
				{
					Logger.LogError(StringResources.Pb());
					Thread.Sleep(ConnectionTimings.STARTDIRECT_RETRY_INTERVAL);
					return finish();
				}
				Logger.LogDebug($"{StringResources.PC()}{ConnectionTimings.RESUME_RETRY_INTERVAL.TotalSeconds}{StringResources.Pc()}");
				// One-second steps let Cancel be noticed within about a second. With a 10 s
				// interval the body runs 11 times because of the <= comparison.
				for (int i = 0; (double)i <= ConnectionTimings.RESUME_RETRY_INTERVAL.TotalSeconds; i++)
				{
					Thread.Sleep(1000);
					if (_isCancelled)
					{
						return cancel();
					}
				}
				Logger.LogDebug($"{StringResources.PD()}{_retryCount}");
			}
			return nextCluster(_mdrcs[num]);
		}

		private AutoConnectResult nextCluster(SkvmRecentCluster mdrc)
		{
			if (_isCancelled)
			{
				return cancel();
			}
			_ct.ThrowIfCancellationRequested();
			if (mdrc == null)
			{
				Logger.LogError(StringResources.Pd());
				return finish();
			}
			_currentMdrc = mdrc;
			// A cluster with zero or one recorded client is skipped, and the walk moves on.
			if (_currentMdrc.RecentClusterClients.Count <= 1)
			{
				Logger.LogError(StringResources.PE() + Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.ClusterName, _currentMdrc.ClusterName)));
				return nextClientOrRetry();
			}
			if (!_currentMdrc.AutoConnect && ResumeManager.GetInstance().IsResumeAll())
			{
				Logger.LogInfo(StringResources.Pe() + Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.ClusterName, _currentMdrc.ClusterName)));
				return nextClientOrRetry();
			}
			Logger.LogDebug(StringResources.PF() + Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.ClusterName, _currentMdrc.ClusterName)));
			// Cleared under _helloLock, the same lock scan tasks take when adding, so results from
			// the previous cluster don't carry over.
			lock (_helloLock)
			{
				_foundClients.Clear();
			}
			scanCluster();
			if (_isCancelled)
			{
				return cancel();
			}
			_ct.ThrowIfCancellationRequested();
			// Copied after scanCluster has waited for all hello tasks; this copy becomes the
			// recreate queue.
			_pendingClients = _foundClients.ToList();
			if (_pendingClients.Count == 0)
			{
				Logger.LogError(StringResources.Pf());
				return nextClientOrRetry();
			}
			Logger.LogDebug($"{StringResources.PG()}{_pendingClients.Count}{StringResources.Pg()}");
			// Any online found client that reports this cluster id means the cluster is still
			// running, so it is rejoined. Otherwise it is rebuilt client by client.
			if (checkSameGroup())
			{
				return reconnect();
			}
			return recreate();
		}

		private void determineScannedFlag()
		{
			string text = _core.GetLocalClient().PreferredEp.Address.ToString();
			// A changed local preferred address forces a rescan. On the first call _localip is
			// null, so the flag is set.
			_needScannedFlag = !(_localip == text);
			_localip = text;
			// _scannedtime and the timeout are in Unix milliseconds: a rescan after five minutes.
			if (_scannedtime + ConnectionTimings.RESCANNED_TIMEOUT < ((DateTimeOffset)DateTime.Now).ToUnixTimeMilliseconds())
			{
				_needScannedFlag = true;
			}
			if (_needScannedFlag)
			{
				_core.SetScanNetworkInterfaceId(_networkInterfaceId);
			}
		}

		private List<string> clientIds(SkvmRecentCluster mdrc)
		{
			List<string> list = new List<string>();
			foreach (SkvmRecentClusterClient recentClusterClient in mdrc.RecentClusterClients)
			{
				list.Add(recentClusterClient.ClientId);
			}
			return list;
		}

		private List<string> myClientIdInClientIds(SkvmRecentCluster mdrc)
		{
			string clientId = _core.GetLocalClient().ClientId;
			List<string> list = clientIds(mdrc);
			list.Remove(clientId);
			return list;
		}

		private bool checkSameGroup()
		{
			string clusterId = _currentMdrc.ClusterId;
			foreach (FoundClient foundClient in _foundClients)
			{
				if (foundClient.IsOnline && foundClient.ClusterId.Equals(clusterId))
				{
					return true;
				}
			}
			return false;
		}

		private void scanCluster()
		{
			List<SkvmRecentClusterClient> list = restSearchList();
			Logger.LogDebug(StringResources.PH() + Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.ClusterName, _currentMdrc.ClusterName)));
			try
			{
				// For each peer still to probe, a matching entry in core's found-client list is
				// added right away, and a hello probe is still started on its own task.
				foreach (SkvmRecentClusterClient item in list)
				{
					List<FoundClient> knownClients = _core.GetFoundClients();
					if (knownClients != null)
					{
						foreach (FoundClient knownClient in knownClients)
						{
							if (item.ClientId == knownClient.ClientId)
							{
								lock (_helloLock)
								{
									_foundClients.Add(knownClient);
									break;
								}
							}
						}
					}
					Task task = Task.Run(delegate
					{
						scanClient(item);
					});
					_helloQueue.Add(task);
				}
				// Blocks until every queued hello task ends. _helloQueue is created by reset, so
				// StartWithRecentClusters must have run first.
				Task.WaitAll(_helloQueue.ToArray());
			}
			catch (Exception ex)
			{
				Logger.LogError(StringResources.Ph() + ex.Message);
			}
			Logger.LogDebug(StringResources.PI() + Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.ClusterName, _currentMdrc.ClusterName)));
		}

		private void scanClient(SkvmRecentClusterClient client)
		{
			if (_isCancelled)
			{
				return;
			}
			try
			{
				IPAddress iPAddress = null;
				try
				{
					// The loop keeps overwriting, so the last IPv4 address in the DNS answer is
					// used. A lookup failure is only logged.
					IPHostEntry hostEntry = Dns.GetHostEntry(client.ClientName);
					foreach (IPAddress iPAddress2 in hostEntry.AddressList)
					{
						if (iPAddress2.AddressFamily == AddressFamily.InterNetwork)
						{
							iPAddress = iPAddress2;
							Logger.LogDebug(StringResources.mJ() + Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.IP, iPAddress2)));
						}
					}
				}
				catch (Exception ex)
				{
					Logger.LogError(ex, StringResources.mj());
				}
				IPEndPoint iPEndPoint = null;
				// Falls back to the stored Ip string. If it doesn't parse, IPAddress.Parse throws
				// and the outer catch records the client as hello-failed.
				if (iPAddress == null)
				{
					iPEndPoint = new IPEndPoint(IPAddress.Parse(client.Ip), _port);
				}
				else
				{
					iPEndPoint = new IPEndPoint(iPAddress, _port);
				}
				Logger.LogDebug(StringResources.Pi() + Logger.BuildPrivacyText(new PrivacyValue(iPEndPoint)));
				BaseClusterCommand helloResponse = _remoteConnectionManager.GetHelloResponse(iPEndPoint, SetupType.MultipleDisplays);
				// Both outcome lists are shared with sibling scan tasks, so they are changed under
				// _helloLock.
				lock (_helloLock)
				{
					if (helloResponse.Type == BaseClusterCommand.Types.Type.HelloResponse)
					{
						FoundClient foundClient = new FoundClient();
						foundClient.ClientId = helloResponse.HelloResponse.ClientId;
						foundClient.ClusterId = helloResponse.HelloResponse.ClusterId;
						foundClient.IpAddress = iPEndPoint.Address;
						foundClient.IsOnline = helloResponse.HelloResponse.IsOnline;
						_foundClients.Add(foundClient);
					}
					else
					{
						_helloFailedClients.Add(client.ClientId);
					}
				}
			}
			catch (Exception ex)
			{
				lock (_helloLock)
				{
					_helloFailedClients.Add(client.ClientId);
				}
				Logger.LogError(ex, StringResources.PJ() + Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.IP, client.Ip)));
			}
		}

		/// <summary>
		/// Returns, in stored order, the cluster's client records that still need probing: all
		/// peers minus those already found and minus those whose hello failed. For clients A
		/// (local), B and C, with C failed earlier, the result is [B].
		/// </summary>
		private List<SkvmRecentClusterClient> restSearchList()
		{
			List<string> list = myClientIdInClientIds(_currentMdrc);
			foreach (FoundClient foundClient in _foundClients)
			{
				list.Remove(foundClient.ClientId);
			}
			list.RemoveAll(hasError);
			List<SkvmRecentClusterClient> list2 = new List<SkvmRecentClusterClient>();
			foreach (SkvmRecentClusterClient recentClusterClient in _currentMdrc.RecentClusterClients)
			{
				if (list.Contains(recentClusterClient.ClientId))
				{
					list2.Add(recentClusterClient);
				}
			}
			return list2;
		}

		private AutoConnectResult reconnect()
		{
			Logger.LogDebug(StringResources.Pj());
			_phase = ResumePhase.MULTIPLE_DISPLAYS_RESUME_PHASE_RECONNECT;
			_core.AddRecentCluster(_currentMdrc);
			foreach (FoundClient foundClient in _foundClients)
			{
				_ct.ThrowIfCancellationRequested();
				// Only the first online client of this cluster is tried; every branch below
				// returns, so one attempt decides the reconnect phase.
				if (foundClient.IsOnline && foundClient.ClusterId.Equals(_currentMdrc.ClusterId))
				{
					// If core already holds a connection in resume-all mode, no new connect is
					// made, and resumeOthers chooses between success and the next cluster.
					if (_core.IsConnected() && ResumeManager.GetInstance().IsResumeAll())
					{
						return resumeOthers();
					}
					IPEndPoint iPEndPoint = new IPEndPoint(foundClient.IpAddress, _port);
					try
					{
						_core.GetSecurityManager().ApplySetup(SetupType.MultipleDisplays);
						Exception ex = _core.NewConnect(iPEndPoint.Address, SetupType.MultipleDisplays, false, false, _cts, true, true, foundClient.ClientId, foundClient.ClusterId);
						if (ex != null)
						{
							// NewConnect reports failure as a returned exception; it is
							// rethrown so the typed catches below handle it.
							throw ex;
						}
						return SKvmDidConnectIp(iPEndPoint);
					}
					catch (SKvmException.ClientNotExistException)
					{
						Logger.LogDebug(StringResources.mL());
						_core.RaiseNotification(StringResources.ml());
						_core.CancelRetryForCluster(_core.GetCluster().ClusterId);
						return resumeOthers();
					}
					catch (SKvmException.AlreadyConnectedException)
					{
						// An existing connection counts as success.
						return SKvmDidConnectIp(iPEndPoint);
					}
					catch (SKvmException.ConnectAuthFailedException)
					{
						// An authentication failure moves on without marking the run connected.
						Logger.LogDebug(StringResources.PK());
						return resumeOthers();
					}
					catch (Exception)
					{
						return SKvmDidNotConnectIp(iPEndPoint);
					}
				}
			}
			return finish();
		}

		private AutoConnectResult recreate()
		{
			Logger.LogDebug(StringResources.Pk());
			_phase = ResumePhase.MULTIPLE_DISPLAYS_RESUME_PHASE_RECREATE;
			try
			{
				List<SkvmRecentClusterClient>.Enumerator enumerator = _currentMdrc.RecentClusterClients.GetEnumerator();
				while (enumerator.MoveNext())
				{
					SkvmRecentClusterClient mdrcc = enumerator.Current;
					_ct.ThrowIfCancellationRequested();
					// Replaces each stored client's Ip with the address found for it when they
					// differ. The cluster record is then saved with those addresses through
					// AddRecentCluster.
					foreach (FoundClient item in _foundClients.Where((FoundClient g) => g.ClientId.Equals(mdrcc.ClientId)).Where((FoundClient g) => !g.IpAddress.ToString().Equals(mdrcc.Ip)))
					{
						mdrcc.Ip = item.IpAddress.ToString();
						Logger.LogDebug(StringResources.PL() + Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.ClientID, item.ClientId)) + StringResources.gg() + Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.IP, item.IpAddress)));
					}
				}
				_core.AddRecentCluster(_currentMdrc);
				return tryConnectIndividualClients();
			}
			catch (OperationCanceledException ex)
			{
				// Rethrown so the outer handler in StartWithRecentClusters turns it into cancel();
				// any other error moves on through resumeOthers.
				throw ex;
			}
			catch (Exception ex2)
			{
				Logger.LogError(StringResources.Pl() + ex2.Message);
				return resumeOthers();
			}
		}

		/// <summary>
		/// Takes one pending client per call. After the attempt,
		/// ContinueResumeProcessAfterConnecting in the RECREATE phase calls back here, so recursion
		/// drains the queue until it is empty and resumeOthers decides the outcome.
		/// </summary>
		private AutoConnectResult tryConnectIndividualClients()
		{
			if (_pendingClients.Count == 0)
			{
				Logger.LogDebug(StringResources.PM());
				return resumeOthers();
			}
			if (_isCancelled)
			{
				return cancel();
			}
			_ct.ThrowIfCancellationRequested();
			FoundClient foundClient = _pendingClients[0];
			_pendingClients.Remove(foundClient);
			Logger.LogDebug($"{StringResources.Pm()}{Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.IP, foundClient.IpAddress))}{StringResources.GetString244()}{_port}");
			IPEndPoint iPEndPoint = new IPEndPoint(foundClient.IpAddress, _port);
			try
			{
				_core.GetSecurityManager().ApplySetup(SetupType.MultipleDisplays);
				_core.GetCluster();
				// A client the connection manager already holds counts as connected, and no new
				// connect is made.
				if (_remoteConnectionManager.Exist(foundClient.ClientId))
				{
					return SKvmDidConnectIp(iPEndPoint);
				}
				Exception ex = _core.NewConnect(iPEndPoint.Address, SetupType.MultipleDisplays, false, true, _cts, true, true, foundClient.ClientId, StringResources.GetString21());
				if (ex != null)
				{
					throw ex;
				}
				return SKvmDidConnectIp(iPEndPoint);
			}
			catch (SKvmException.ClientNotExistException)
			{
				Logger.LogDebug(StringResources.mL());
				_core.RaiseNotification(StringResources.ml());
				_core.CancelRetryForCluster(_core.GetCluster().ClusterId);
				return resumeOthers();
			}
			catch (SKvmException.AlreadyConnectedException)
			{
				return SKvmDidConnectIp(iPEndPoint);
			}
			catch (Exception)
			{
				return SKvmDidNotConnectIp(iPEndPoint);
			}
		}

		public void Cancel()
		{
			_isCancelled = true;
		}

		public AutoConnectResult SKvmDidConnectIp(IPEndPoint ip)
		{
			// Records success, then continues by phase exactly as a failed attempt would.
			_connected = true;
			return ContinueResumeProcessAfterConnecting();
		}

		public AutoConnectResult SKvmDidNotConnectIp(IPEndPoint ip)
		{
			return ContinueResumeProcessAfterConnecting();
		}

		public void DoNothing()
		{
		}

		public AutoConnectResult ContinueResumeProcessAfterConnecting()
		{
			if (_phase == ResumePhase.MULTIPLE_DISPLAYS_RESUME_PHASE_RECONNECT)
			{
				return resumeOthers();
			}
			if (_phase == ResumePhase.MULTIPLE_DISPLAYS_RESUME_PHASE_RECREATE)
			{
				return tryConnectIndividualClients();
			}
			Logger.LogError(StringResources.PN());
			return finish();
		}

		/// <summary>
		/// One successful connection ends the whole run as a success named after the current
		/// cluster; otherwise the next cluster is tried.
		/// </summary>
		private AutoConnectResult resumeOthers()
		{
			if (_connected)
			{
				return repaint(_currentMdrc.ClusterName);
			}
			return nextClientOrRetry();
		}

		private AutoConnectResult cancel()
		{
			Logger.LogDebug(StringResources.Pn());
			return finish();
		}

		/// <summary>
		/// Posts a Finish transition and returns a result whose first flag is false and whose
		/// ClusterName is unset. StartWithRecentClusters treats this as no cluster resumed.
		/// </summary>
		private AutoConnectResult finish()
		{
			((ResumeManagerBase)ResumeManager.GetInstance()).ConnectAsync(new Input(Transition.Finish, null, null, default(CancellationToken)));
			return new AutoConnectResult(false, 0, 0);
		}

		/// <summary>
		/// Posts the same Finish transition as finish, but the first flag is true and ClusterName
		/// is set, which StartWithRecentClusters reads as success.
		/// </summary>
		private AutoConnectResult repaint(string retCluatename)
		{
			((ResumeManagerBase)ResumeManager.GetInstance()).ConnectAsync(new Input(Transition.Finish, null, null, default(CancellationToken)));
			return new AutoConnectResult(true, 0, 0)
			{
				ClusterName = retCluatename
			};
		}

		private bool hasError(string target)
		{
			return _helloFailedClients.Contains(target);
		}
	}
}
