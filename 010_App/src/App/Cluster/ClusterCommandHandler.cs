/*
 * Takes a decoded cluster command from a peer, runs the handler for its type and returns an
 * optional reply command, where null means no reply is sent. HandleCommand holds the
 * SyncLocks.PROCESS_CMD lock for the whole dispatch, so handlers called through it never overlap.
 * Each handler does one of several jobs: it updates the shared cluster model through the core
 * operations object, replays keyboard and mouse input either directly or through the service
 * connection, or passes work to the drag, download, clipboard and security helpers.
 * HandleSetActive also takes SyncLocks.CLUSTER inside the command lock while it changes the active
 * client.
 */
using Google.Protobuf.Collections;
using Resources;
using VelbeBex;
using VelbeBex.Clipboard;
using VelbeBex.Common.Proto;
using VelbeBex.DragDrop;
using VelbeBex.FileTransfer;
using VelbeBex.Net;
using VelbeBex.Service;
using VelbeBex.Utils;
using App.Connection;
using App.Resume;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace App.Cluster
{
    /// <summary>
    /// All collaborators are injected once and never replaced. Several handlers check the command's
    /// ClusterId against the core's current cluster and drop the command when the two differ.
    /// </summary>
    class ClusterCommandHandler
    {
        /// <summary>
        /// Turns the peer's virtual key code into a Keys value. Keys.None means the code has no
        /// mapping, and that key event is dropped.
        /// </summary>
        private readonly KeyMapper _keyMapper = new KeyMapper();

        private readonly RemoteDragIndicator _dragHandler;

        private readonly IDownloadManager _downloadManager;

        private readonly IDownloadServer _downloadServer;

        private readonly SecurityBase _securityManager;

        /// <summary>
        /// When this is non-null, keyboard and mouse input go through it rather than
        /// InputSimulator. It is also handed to CursorPositioner in HandleSetActive.
        /// </summary>
        private readonly IShareMouseServiceConnection _shareMouseServiceConnection;

        private readonly ISKvmSystemManager _systemManager;

        private IClusterOperations _core;
        /// <summary>
        /// HandleSetActive, the keyboard and mouse handlers, HandleDisconnect and
        /// HandleGetMonitorWindow read this injected cluster. The monitor-response, PBP, hotkey and
        /// notify handlers instead fetch the cluster from _core.GetCluster() on each call.
        /// </summary>
        private VelbeBex.Common.Cluster _cluster;
        private IRemoteConnectionManager _remoteConnectionManager;


        /// <summary>
        /// Only stores references. A null service connection selects the direct InputSimulator
        /// path. A null download server is tolerated: HandleDownload then returns no reply.
        /// </summary>
        public ClusterCommandHandler(IClusterOperations core, VelbeBex.Common.Cluster cluster, IRemoteConnectionManager remoteConnectionManager, RemoteDragIndicator dragHandler, IDownloadManager downloadManager, IDownloadServer downloadServer, SecurityBase securityManager, IShareMouseServiceConnection shareMouseServiceConnection, ISKvmSystemManager systemManager)
        {
            this._core = core;
            this._cluster = cluster;
            this._remoteConnectionManager = remoteConnectionManager;
            this._dragHandler = dragHandler;
            this._downloadManager = downloadManager;
            this._downloadServer = downloadServer;
            this._securityManager = securityManager;
            this._shareMouseServiceConnection = shareMouseServiceConnection;
            this._systemManager = systemManager;
        }

        /// <summary>
        /// Returns the reply to send back to the peer, or null. Input, drag, clipboard, PBP, hotkey
        /// and notify commands never produce a reply. Sync commands, leave and error reports also
        /// return null.
        /// </summary>
        public BaseClusterCommand HandleCommand(BaseClusterCommand command, System.Net.IPEndPoint localEndPoint, System.Net.IPEndPoint remoteEndPoint)
       {
            BaseClusterCommand response;
            // Every handler runs while holding this lock, so a slow handler delays every later
            // command. Only the relay send in HandleSshCopyId runs outside it, on a separate task.
            lock (SyncLocks.PROCESS_CMD)
           {
                try
               {
                    switch (command.Type)
                   {
                        case BaseClusterCommand.Types.Type.SyncData:
                            response = this.HandleSyncData(command.Id, command.SyncData);
                            break;
                        case BaseClusterCommand.Types.Type.SyncState:
                            response = this.HandleSyncState(command.Id, command.SyncState);
                            break;
                        case BaseClusterCommand.Types.Type.SyncFull:
                            response = this.HandleSyncFull(command.Id, command.SyncFull);
                            break;
                        case BaseClusterCommand.Types.Type.SetActive:
                            response = this.HandleSetActive(command.SetActive);
                            break;
                        case BaseClusterCommand.Types.Type.Keyboard:
                            // A connected service takes precedence over the direct path for input.
                            // The same choice is repeated for mouse commands below.
                            if (this._shareMouseServiceConnection != null)
                           {
                                this.HandleKeyboardViaService(command.Keyboard);
                            }
                            else
                           {
                                this.HandleKeyboard(command.Keyboard);
                            }
                            response = null;
                            break;
                        case BaseClusterCommand.Types.Type.Mouse:
                            if (this._shareMouseServiceConnection != null)
                           {
                                this.HandleMouseViaService(command.Mouse);
                            }
                            else
                           {
                                this.HandleMouse(command.Mouse);
                            }
                            response = null;
                            break;
                        case BaseClusterCommand.Types.Type.StartDrag:
                            this.HandleStartDrag(command.StartDrag);
                            response = null;
                            break;
                        case BaseClusterCommand.Types.Type.Download:
                            response = this.HandleDownload(command.Id, command.Download);
                            break;
                        case BaseClusterCommand.Types.Type.SyncClipboard:
                            this.HandleSyncClipboard(command.SyncClipboard);
                            response = null;
                            break;
                        case BaseClusterCommand.Types.Type.Disconnect:
                            response = this.HandleDisconnect(command.Id, command.Disconnect);
                            break;
                        case BaseClusterCommand.Types.Type.Leave:
                            response = this.HandleLeave(command.Id, command.Leave);
                            break;
                        case BaseClusterCommand.Types.Type.Alive:
                            response = this.HandleAlive(command.Id);
                            break;
                        case BaseClusterCommand.Types.Type.Identify:
                            response = this.HandleIdentify(command.Id);
                            break;
                        case BaseClusterCommand.Types.Type.NotifyError:
                            response = this.HandleNotifyError(command.NotifyError.Error);
                            break;
                        case BaseClusterCommand.Types.Type.SshCopyId:
                            response = this.HandleSshCopyId(command.Id, command.SshCopyId);
                            break;
                        case BaseClusterCommand.Types.Type.GetMonitorWindow:
                            response = HandleGetMonitorWindow(command.Id);
                            break;
                        case BaseClusterCommand.Types.Type.SshKeyScan:
                            response = this.HandleSshKeyScan(command.Id, command.SshKeyScan);
                            break;
                        case BaseClusterCommand.Types.Type.GetMonitorWindowResponse:
                            this.HandleGetMonitorWindowResponse(command.GetMonitorWindowResponse);
                            response = null;
                            break;
                        case BaseClusterCommand.Types.Type.UpdatePbpPositions:
                            this.HandleUpdatePbpPositions(command.UpdatePbpPositions);
                            response = null;
                            break;
                        case BaseClusterCommand.Types.Type.UpdatePbpMode:
                            this.HandleUpdatePbpMode(command.UpdatePbpMode);
                            response = null;
                            break;
                        case BaseClusterCommand.Types.Type.SyncHotkey:
                            this.HandleSyncHotkey(command.SyncHotkey);
                            response = null;
                            break;
                        case BaseClusterCommand.Types.Type.Notify:
                            this.HandleNotify(command.Notify);
                            response = null;
                            break;
                        default:
                            // An unrecognised type is answered with a BadProtocol error that
                            // carries the same command id, so the sender can match the error to
                            // its request.
                            Logger.LogDebug(StringResources.GetString300() + command.Type);
                            response = this.HandleUnknown(command.Id);
                            break;
                    }
                }
                catch (Exception ex)
               {
                    // Any exception from a handler is logged and swallowed. The peer then gets no
                    // reply at all, not an error command.
                    Logger.LogError(ex, StringResources.GetString301());
                    response = null;
                }
            }
            return response;
        }

        /// <summary>
        /// A keep-alive probe: the only work is echoing the id back in an acknowledgement.
        /// </summary>
        private BaseClusterCommand HandleAlive(ulong id)
       {
            return BaseCommandFactory.CreateAck(id);
        }

        /// <summary>
        /// The core does the identify work. The acknowledgement is built only after that call
        /// returns without throwing.
        /// </summary>
        private BaseClusterCommand HandleIdentify(ulong id)
       {
            this._core.HandleIdentify();
            return BaseCommandFactory.CreateAck(id);
        }

        private BaseClusterCommand HandleNotifyError(ErrorType error)
       {
            this._core.ReportError(error);
            return null;
        }

        /// <summary>
        /// Replaces both cluster state and cluster data in one step, then refreshes the UI.
        /// RefreshState runs only when the core is a CoreServiceImpl. The sync itself is not
        /// acknowledged.
        /// </summary>
        private BaseClusterCommand HandleSyncFull(ulong id, CommandSyncFull command)
       {
            Logger.LogDebug(StringResources.GetString302() + command);
            this._core.UpdateClusterState(command.ClusterState, command.ClusterData);
            this._core.UpdateUI();
            CoreServiceImpl coreService = _core as CoreServiceImpl;
            coreService?.RefreshState();
            return null;
        }

        /// <summary>
        /// Like HandleSyncFull but changes only the cluster state and leaves the cluster data as it
        /// is.
        /// </summary>
        private BaseClusterCommand HandleSyncState(ulong id, CommandSyncState command)
       {
            Logger.LogDebug(StringResources.GetString303() + command);
            this._core.SetClusterState(command.ClusterState);
            this._core.UpdateUI();
            CoreServiceImpl coreService = _core as CoreServiceImpl;
            coreService?.RefreshState();
            return null;
        }

        /// <summary>
        /// Like HandleSyncFull but changes only the cluster data and leaves the cluster state as it
        /// is.
        /// </summary>
        private BaseClusterCommand HandleSyncData(ulong id, CommandSyncData command)
       {
            Logger.LogDebug(StringResources.GetString304() + command);
            this._core.SetClusterData(command.ClusterData);
            this._core.UpdateUI();
            CoreServiceImpl coreService = _core as CoreServiceImpl;
            coreService?.RefreshState();
            return null;
        }

        private BaseClusterCommand HandleUnknown(ulong id)
       {
            return BaseCommandFactory.CreateError(id, ErrorType.BadProtocol, StringResources.GetString21(), StringResources.GetString21());
        }

        /// <summary>
        /// Moves input focus to command.ToClientId using a term counter so that stale requests
        /// lose. The three client ids are copied inside the cluster lock before SetActive runs, so
        /// the clipboard check below sees the client that was active before this change.
        /// </summary>
        private BaseClusterCommand HandleSetActive(CommandSetActive command)
       {
            string localClientId = string.Empty;
            string activeClientId = string.Empty;
            string toClientId = string.Empty;
            lock (SyncLocks.CLUSTER)
           {
                // Only strictly older terms are rejected; an equal term is accepted. For example,
                // with ActiveTerm 5, a command with Term 4 is ignored but Term 5 goes through.
                if (command.Term < this._cluster.ActiveTerm)
               {
                    Logger.LogDebug(StringResources.GetString305() + command.Term);
                    return null;
                }
                localClientId = this._cluster.Local.ClientId;
                activeClientId = this._cluster.ActiveClientId;
                toClientId = command.ToClientId;
                // The cursor is placed according to the setup type. For any other setup no cursor
                // is placed, but the active client is still updated.
                if (this._cluster.Setup == SetupType.Pbp)
               {
                    CursorPositioner.PlaceCursor(command.StartPercentX, command.StartPercentY, this._shareMouseServiceConnection);
                }
                else if (this._cluster.Setup == SetupType.MultipleDisplays)
               {
                    CursorPositioner.PlaceCursorAcrossDisplays(command.StartPercentX, command.StartPercentY, this._shareMouseServiceConnection);
                }
                else if (this._cluster.Setup == SetupType.SingleDisplay)
               {
                    // On a source change the cursor is placed from the monitor device name alone,
                    // and the start percentages are ignored.
                    if (command.Reason == CommandSetActive.Types.ActiveReason.ChangeSource)
                   {
                        CursorPositioner.PlaceCursor(this._core.GetMonitorDeviceName(), this._shareMouseServiceConnection);
                    }
                    else
                   {
                        CursorPositioner.PlaceCursor(this._core.GetMonitorDeviceName(), this._cluster, command.StartPercentX, command.StartPercentY, this._shareMouseServiceConnection);
                    }
                }
                // The new term is the larger of the two terms plus one. With ActiveTerm 5 and Term
                // 5 it becomes 6; with Term 9 it becomes 10. Each accepted switch therefore moves
                // past every term seen so far.
                ulong term = command.Term > this._cluster.ActiveTerm ? command.Term : this._cluster.ActiveTerm;
                this._cluster.SetActive(term + 1, command.ToClientId);
            }
            // Runs after the cluster lock is released, so the UI refresh does not hold the cluster
            // lock.
            this._core.UpdateUI();
            // Clipboard is pushed only for hotkey switches that leave the local machine. Example:
            // local "A", previously active "A", target "B" gives a sync to B. If the active client
            // was already "B", or the target is "A", nothing is sent.
            if(command.Reason == CommandSetActive.Types.ActiveReason.Hotkey && !String.IsNullOrEmpty(localClientId) && !String.IsNullOrEmpty(activeClientId) && !String.IsNullOrEmpty(toClientId) && localClientId == activeClientId && localClientId != toClientId) {
    
                this._core.TrySyncClipboard(toClientId);
            }
            return null;
        }

        /// <summary>
        /// Input is applied only while the cluster reports itself active. Key subtypes other than
        /// down and up are ignored.
        /// </summary>
        private void HandleKeyboard(CommandKeyboard command)
       {
            if (!_cluster.IsActive()) return;
            var k = _keyMapper.ToWindowsKey(command.VkCode);
            if (k == Keys.None)
           {
                Logger.LogError(StringResources.GetString306() + command.VkCode);
                return;
            }

            if (command.Type == CommandKeyboard.Types.SubType.Keydown)
           {
                InputSimulator.SendKeyDown(Convert.ToByte(k));
            }
            else if(command.Type == CommandKeyboard.Types.SubType.Keyup)
           {
                InputSimulator.SendKeyUp(Convert.ToByte(k));
            }
        }
        /// <summary>
        /// The service receives both the original command and the mapped key, so the same active
        /// and unmapped-key checks as HandleKeyboard happen here first.
        /// </summary>
        private void HandleKeyboardViaService(CommandKeyboard command)
       {
            if (!_cluster.IsActive()) return;
            var k = _keyMapper.ToWindowsKey(command.VkCode);
            if (k == Keys.None)
           {
                Logger.LogError(StringResources.GetString306() + command.VkCode);
                return;
            }
            this._shareMouseServiceConnection.Send(command, k);
        }

        /// <summary>
        /// Inactive clusters drop mouse input. Subtypes not listed in the switch do nothing.
        /// </summary>
        private void HandleMouse(CommandMouse command)
       {
            if (!_cluster.IsActive()) return;
            switch (command.Type)
           {
                case CommandMouse.Types.SubType.Move:
                    InputSimulator.MoveMouse(command.Dx, command.Dy);
                    break;
                case CommandMouse.Types.SubType.LeftDown:
                    InputSimulator.MouseLeftDown();
                    break;
                case CommandMouse.Types.SubType.LeftUp:
                    InputSimulator.MouseLeftUp();
                    break;
                case CommandMouse.Types.SubType.RightDown:
                    InputSimulator.MouseRightDown();
                    break;
                case CommandMouse.Types.SubType.RightUp:
                    InputSimulator.MouseRightUp();
                    break;
                case CommandMouse.Types.SubType.MiddleDown:
                    InputSimulator.MouseMiddleDown();
                    break;
                case CommandMouse.Types.SubType.MiddleUp:
                    InputSimulator.MouseMiddleUp();
                    break;
                case CommandMouse.Types.SubType.Wheel:
                    InputSimulator.MouseWheel(command.Delta);
                    break;
            }
        }
        /// <summary>
        /// The screen saver is stopped before every forwarded mouse command. The command is passed
        /// to the service undecoded rather than mapped to InputSimulator calls.
        /// </summary>
        private void HandleMouseViaService(CommandMouse command)
       {
            if (!_cluster.IsActive()) return;
            this._systemManager.StopScreenSaver();

            _shareMouseServiceConnection.Send(command);
        }

        /// <summary>
        /// Every branch acknowledges with the request id. If this machine is the one being
        /// disconnected, pending retries are cancelled and then all remote connections are removed.
        /// When a client asks to disconnect itself, only that client is dropped. Otherwise the
        /// named client is disconnected through the core.
        /// </summary>
        private BaseClusterCommand HandleDisconnect(ulong id, CommandDisconnect command)
       {
            Logger.LogInfo(StringResources.GetString307() + Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClientID, command.DisconnectClientId) }) + StringResources.GetString308() + Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClientID, command.SourceClientId) }));
            if (this._cluster.isLocalClient(command.DisconnectClientId, null))
           {
                Logger.LogVerbose(StringResources.GetString309());
                this._remoteConnectionManager.cancelretry();
                this._remoteConnectionManager.RemoveAll();
                return BaseCommandFactory.CreateAck(id);
            }
            else if (command.SourceClientId == command.DisconnectClientId)
           {
                this._core.DisconnectClient(command.DisconnectClientId);
                return BaseCommandFactory.CreateAck(id);
            }

            this._core.IsClientOnline(command.DisconnectClientId);
            this._core.DisconnectClient(command.DisconnectClientId);
            return BaseCommandFactory.CreateAck(id);
        }

        /// <summary>
        /// The core removes the leaving client. No acknowledgement is returned.
        /// </summary>
        private BaseClusterCommand HandleLeave(ulong id, CommandLeave command)
       {
            Logger.LogInfo(StringResources.GetString310() + Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClientID, command.LeaveClientId) }));
            this._core.LeaveClient(command.LeaveClientId);
            return null;
        }

        private void HandleStartDrag(CommandStartDrag command)
       {
            // A null result from DragData.From means the command carried no usable drag, and it is
            // ignored without logging.
            DragData dragData = DragData.From(command);
            if (dragData != null)
           {
                Logger.LogDebug(StringResources.GetString311());

                this._dragHandler.StartFakeDrag(dragData);
            }
        }

        private BaseClusterCommand HandleDownload(ulong id, CommandDownload command)
       {
            // The download server builds the reply from the destination client and source path.
            // The null-conditional makes the reply null when there is no server.
            return this._downloadServer?.GetResponse(id, command.DestClientId, command.SourceFilePath);
        }

        /// <summary>
        /// Parsing and writing to the clipboard are wrapped separately, so each failure is logged
        /// with its own message. Neither failure reaches HandleCommand. A parse that throws and a
        /// parse that returns null both stop before the clipboard is touched.
        /// </summary>
        private void HandleSyncClipboard(CommandSyncClipboard command)
       {
            Logger.LogDebug(StringResources.GetString312());
            // CalculateSize gives the protobuf-encoded size of the content, which is logged before
            // any parsing.
            Logger.LogDebug(StringResources.GetString313() + command.Content.CalculateSize());
            ClipboardData clipboardData = null;
            try
           {
                clipboardData = ClipboardData.From(command);
            }
            catch (Exception ex)
           {
                Logger.LogError(ex, StringResources.GetString314());
            }
            if (clipboardData == null)
           {
                Logger.LogError(StringResources.GetString315());
                return;
            }
            try
           {
                clipboardData.ToClipboard(ClipboardAccess.Instance);
            }
            catch (Exception ex)
           {
                Logger.LogError(ex, StringResources.GetString316());
            }
        }

        /// <summary>
        /// The response is always built from the source identities first. With RequestRelay set, it
        /// is sent to the source client on a thread-pool task and null is returned, so nothing goes
        /// back on this channel. Without it, the response is returned directly as the reply.
        /// </summary>
        private BaseClusterCommand HandleSshCopyId(ulong id, CommandSshCopyId command)
       {
            BaseClusterCommand response = _securityManager.CreateCommand(id, command.SourceIdentities);
            
            if (command.RequestRelay)
           {
                // This task runs after HandleCommand has released its lock. Any exception inside
                // it is not observed or logged here.
                Task.Run(() =>
                {
                    this._securityManager.SendCommand(command.SourceClientId, command.SourceIdentities, response);
                });
                return null;
            }

            return response;
        }

        private BaseClusterCommand HandleGetMonitorWindow(ulong id)
       {
            Logger.LogDebug(StringResources.GetString317());
            // The system manager is refreshed first, so the MonitorWindow read from the local
            // client reflects the current monitor layout.
            this._systemManager.Update();
            var local = _cluster.Local;
            var response = BaseCommandFactory.CreateMonitorWindowResponse(id, _cluster.ClusterId, local.ClientId, local.MonitorWindow);
            Logger.LogDebug(StringResources.GetString318() + local.MonitorWindow);
            return response;
        }

        private BaseClusterCommand HandleSshKeyScan(ulong id, CommandSshKeyScan command)
       {
            return this._securityManager.CreateKeyScanCommand(id, command);
        }

        /// <summary>
        /// Only the first reported position is used. The log shows -1 when the list is empty.
        /// Commands for another cluster are ignored. The boundary and UI are refreshed even when no
        /// position was applied.
        /// </summary>
        private void HandleGetMonitorWindowResponse(CommandGetMonitorWindowResponse command)
       {
            Logger.LogDebug(StringResources.GetString319() + Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClusterID, command.ClusterId) }) + StringResources.GetString320() + Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClientID, command.ClientId) }) + StringResources.GetString321() + (command.Positions.Count > 0 ? command.Positions[0] : -1));

            var cluster = this._core.GetCluster();
            if (command.ClusterId != cluster.ClusterId)
           {
                return;
            }
            
            if (command.Positions.Count > 0)
           {
                cluster.UpdateSingleDisplayClientPosition(command.ClientId, command.Positions[0]);
            }
            this._core.UpdateBoundary();
            this._core.UpdateUI();
        }

        private void HandleUpdatePbpPositions(CommandUpdatePbpPositions command)
       {
            Logger.LogDebug(StringResources.GetString322() + Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClusterID, command.ClusterId) }) + StringResources.GetString323() + command.InputSources);

            var cluster = this._core.GetCluster();
            if (command.ClusterId != cluster.ClusterId)
           {
                return;
            }
            
            // The local cluster positions are set before the system manager is told about the new
            // sources. Each call gets its own array copy of InputSources.
            cluster.SetSingleDisplayPositions(command.InputSources.ToArray());
            this._systemManager.PipPbpSourcesIsChanged(command.InputSources.ToArray());
        }

        /// <summary>
        /// Only forwards the mode to the system manager when the cluster id matches. No cluster
        /// field is changed here.
        /// </summary>
        private void HandleUpdatePbpMode(CommandUpdatePbpMode command)
       {
            Logger.LogDebug(StringResources.GetString324() + Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClusterID, command.ClusterId) }) + StringResources.GetString325() + command.PbpMode.ToString(StringResources.GetString205()));

            var cluster = this._core.GetCluster();
            if (command.ClusterId != cluster.ClusterId)
           {
                return;
            }

            this._systemManager.PipPbpModeIsChanged(command.PbpMode);
        }

        private void HandleSyncHotkey(CommandSyncHotkey command)
       {
            Logger.LogDebug(StringResources.GetString326() + Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClusterID, command.ClusterId) }) + StringResources.GetString327() + command.Hotkeys);

            var cluster = this._core.GetCluster();
            if (command.ClusterId != cluster.ClusterId)
           {
                return;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(StringResources.GetString328());
            // Logs the hotkeys currently held, before any incoming ones are applied, so the log
            // shows the state before the update.
            foreach (var hk in cluster.Hotkeys.Values)
           {
                sb.Append(StringResources.GetString246() + hk.GetDisplayString() + StringResources.GetString329());
            }
            Logger.LogDebug(sb.ToString());

            // 원격에서 받은 핫키 데이터 필터링
            List<HotkeyInfo> filteredHotkeys = new List<HotkeyInfo>();
            // Null entries and hotkeys that HotkeyFormatUtils rejects are dropped. Kept ones are
            // cloned, so the applied list does not share objects with the incoming message.
            // Example: three received, one null and one unusable, gives ApplyHotkeys with one.
            if (command?.Hotkeys != null)
            {
                foreach (var hotkey in command.Hotkeys)
                {
                    if (hotkey != null)
                    {
                        // 사용 가능한 핫키만 추가
                        if (HotkeyFormatUtils.IsUsableHotkey(hotkey))
                        {
                            filteredHotkeys.Add(hotkey.Clone());
                        }
                    }
                }
            }

            // 사용 가능한 핫키가 있는 경우 적용
            if (filteredHotkeys != null && filteredHotkeys.Count > 0)
            {
                this._core.ApplyHotkeys(filteredHotkeys);
            }
        }

        /// <summary>
        /// Has its own catch, so failures here are logged at debug level without exception details
        /// and never reach HandleCommand's error logging.
        /// </summary>
        private void HandleNotify(CommandNotify command)
        {
            try
            {
                Logger.LogDebug(StringResources.GetString330() + Logger.BuildPrivacyText(new PrivacyValue[] { new PrivacyValue(PrivacyType.ClusterID, command.ClusterId) }) + StringResources.GetString331() + command.NotificationKey + StringResources.GetString332() + command.SourceClientId + StringResources.GetString333() + command.ExtraInfo);

                // Only one notification key is acted on. Any other key is logged and ignored. The
                // cluster id is checked only for that key, and the notification is shown only when
                // the core is a CoreServiceImpl.
                if (command.NotificationKey == StringResources.GetString334())
                {
                    var cluster = this._core.GetCluster();
                    if (command.ClusterId != cluster.ClusterId)
                    {
                        return;
                    }

                    (_core as CoreServiceImpl)?.ShowNotification(command.NotificationKey);
                }
            }
            catch (Exception)
            {
                Logger.LogDebug(StringResources.GetString335());
            }
        }

    }
}
