/*
 * Acts as a static hub between UI pages, a monitor-control engine and the other side of a
 * UI-to-WinForms channel. VCP get and set requests are merged into one shared list by CheckQueue
 * and drained one at a time by a single background worker, VcpDequeue, which calls
 * ClassUwpVcpEngine. Each publish path adds its request before it tries to start that worker,
 * under the same lock. Most other Publish_ methods build a CommunityDataStruct with a "Job" entry
 * plus named values, send it through UI2WinformCommunication, and some read named values back from
 * the reply. Local pages learn of changes through the static events raised here, and the
 * Subscribe_ pairs attach handlers straight to the engine's data events.
 */
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;
using DDMExtension.DDMHandler;
using DDM2._0_UX.ViewPage;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DDM2._0_UX
{
    public class ClassMessageBroker
    {
        /// <summary>
        /// Guards both vcpQueue and task; every read or write of either goes through this lock,
        /// including the worker's check that decides whether to stop.
        /// </summary>
        private static object locker = new object();

        private static object CheckQueueLocker = new object();

        /// <summary>
        /// Pending VCP requests in arrival order. Index 0 is taken next, and CheckQueue keeps out
        /// any entry that matches one already waiting.
        /// </summary>
        private static List<VcpStruct> vcpQueue = new List<VcpStruct>();

        /// <summary>
        /// Acts as a "worker running" flag rather than something that is awaited: it is set when a
        /// publish starts VcpDequeue and set back to null by the worker once it finds the list
        /// empty or hits an exception.
        /// </summary>
        private static Task task = null;

        public delegate void OnMonitorChangeHandler();

        public static event OnMonitorChangeHandler OnMonitorChangeEvent;

        public delegate void UIHandler(TargetJob job);

        public static event UIHandler UIEvent;

        public delegate void OnUIChangeHandler(VcpTypes type, int val, int max);

        public static event OnUIChangeHandler OnUIChangeEvent;

        public delegate void OnAppListUpdateHandler(Dictionary<string, ColorPreset> SelectedAppList);

        public static event OnAppListUpdateHandler OnAppListUpdate;

        public delegate void OnDropAppUpdateHandler(string key, Dictionary<string, ColorPreset> SelectedAppList, Dictionary<string, InstalledAppInfo> AppInstallsDic);

        public static event OnDropAppUpdateHandler OnDropAppUpdate;

        /// <summary>
        /// Arguments come from the NightLightState, stTime and edTime values in the reply read by
        /// Publish_UpdateNightLightState.
        /// </summary>
        public delegate void NightLightChangeHandler(bool isSchedualOn, TimeSpan st, TimeSpan ed);

        public static event NightLightChangeHandler OnNightLightChangeEvent;

        public delegate void OnHDRChangeHandler(bool HDREnable);

        public static event OnHDRChangeHandler OnHDRChangeEvent;

        public delegate void OnEAProfileUpdateHandler(ClassEAProfileInfo EAProfileInfo);
        public static event OnEAProfileUpdateHandler OnEAProfileUpdate;

        public delegate void OnEAProfileListUpdateHandler();
        public static event OnEAProfileListUpdateHandler OnEAProfileListUpdateEvent;

        /// <summary>
        /// Raised only through Publish_EAMAppListUpdate, which passes its five arguments through
        /// unchanged.
        /// </summary>
        public delegate void OnEAMAppListUpdateHandler(string fileName, string filePath, int index, UpdateAppListStatus status, EasyArrangeAppInfo appInfo);
        public static event OnEAMAppListUpdateHandler OnEAMAppListUpdate;

        public delegate void OnEAExpenderUpdateHandler();
        public static event OnEAExpenderUpdateHandler OnEAExpenderUpdate;

        /// <summary>
        /// Builds the message with DataPackage rather than AddVal and sends it. The reply from Send
        /// is not read here.
        /// </summary>
        public static void Publish_GetMonitorInfo()
        {
            CommunityDataStruct win_recv = new CommunityDataStruct();
            UI2WinformCommunication.GetInstance().DataPackage("Job", TargetJob.GetMonitor, ref win_recv);
            UI2WinformCommunication.GetInstance().Send(win_recv);
        }

        /// <summary>
        /// Only VcpCommand_Set and VcpCommand_Get do anything; any other type falls through the
        /// switch, and nothing is queued or logged.
        /// </summary>
        public static void Publish_GetSetVcp(MessageTypes type, object packet, bool bMatrixControl = false, List<int> MatrixControlID = null)
        {
            switch (type)
            {
                case MessageTypes.VcpCommand_Set:
                    VcpStruct vcpSet = (VcpStruct)packet;
                    vcpSet.controlmode = GetSetMode.Set;
                    // A null list stays null. Any other list is copied, so a later change by the
                    // caller to its own list does not alter the queued request.
                    if (MatrixControlID != null)
                        vcpSet.MatrixControlID = new List<int>(MatrixControlID);
                    else
                        vcpSet.MatrixControlID = MatrixControlID;
                    vcpSet.bMatrixControl = bMatrixControl;
                    CheckQueue(vcpSet);
                    Logger.LogLine(LogLevel.Debug, $"[Publish_GetSetVcp] VcpCommand: mode:Set, vcptype:{vcpSet.vcptype}, setval:{vcpSet.Value}");

                    // The request is queued before this check, so either a running worker will
                    // still find it or a new worker is started here. The matrix arguments of this
                    // method apply only to Set; the Get case keeps whatever the packet already
                    // holds.
                    lock (locker) { if (task == null) task = Task.Factory.StartNew(() => VcpDequeue()); }
                    break;
                case MessageTypes.VcpCommand_Get:
                    VcpStruct vcpGet = (VcpStruct)packet;
                    vcpGet.controlmode = GetSetMode.Get;

                    CheckQueue(vcpGet);
                    Logger.LogLine(LogLevel.Debug, $"[Publish_GetSetVcp] VcpCommand: mode:Get, vcptype:{vcpGet.vcptype}");
                    lock (locker) { if (task == null) task = Task.Factory.StartNew(() => VcpDequeue()); }
                    break;
            }
        }

        /// <summary>
        /// Fills in only mode, type and value, leaving MonitorIdx, SendID and retry as the struct's
        /// defaults.
        /// </summary>
        public static void Publish_SetVcp(VcpTypes vcptype_, double setval)
        {
            VcpStruct vcp = new VcpStruct
            {
                controlmode = GetSetMode.Set,
                vcptype = vcptype_,
                Value = (int)setval,
            };
            Logger.LogLine(LogLevel.Debug, $"[Publish_SetVcp] mode:Set, vcptype:{vcptype_}, setval:{setval}");

            CheckQueue(vcp);
            lock (locker) { if (task == null) task = Task.Factory.StartNew(() => VcpDequeue()); }
        }

        public static void Publish_GetVcp(VcpTypes vcptype_, int SendId = 0, int Retry = 0, int monitorID = -1)
        {
            // A monitorID of -1 is resolved here, when the request is published, to the monitor
            // selected at that moment. The worker resolves -1 again only if the stored index is
            // still -1.
            int iCurrMonitorIndex = monitorID == -1 ? ClassMonitorInfo.GetInstance().iCurrentMonitorSelectIndex : monitorID;
            VcpStruct vcp = new VcpStruct
            {
                controlmode = GetSetMode.Get,
                vcptype = vcptype_,
                Value = 0,
                SendID = SendId,
                retry = Retry,
                MonitorIdx = iCurrMonitorIndex
            };
            Logger.LogLine(LogLevel.Debug, $"[Publish_GetVcp] mode:Set, vcptype:{vcptype_}, SendId:{SendId}, retry:{Retry}, monitorID:{monitorID}");
            CheckQueue(vcp);
            lock (locker) { if (task == null) task = Task.Factory.StartNew(() => VcpDequeue()); }
        }

        /// <summary>
        /// Decides whether a request joins the queue. A request that matches an entry already
        /// waiting is never added a second time.
        /// </summary>
        public static void CheckQueue(VcpStruct _vcp)
        {
            // The scan takes the queue's own lock, so the worker cannot dequeue while an entry is
            // matched or replaced.
            lock (locker)
            {
                bool bRemoveInQueue = false;
                for (int i = 0; i < vcpQueue.Count; i++)
                {
                    // All seven fields must agree for a match. MatrixControlID is compared by
                    // reference, so it matches only when both sides are null or hold the same list
                    // instance.
                    if (vcpQueue[i].controlmode == _vcp.controlmode && vcpQueue[i].vcptype == _vcp.vcptype && vcpQueue[i].Value == _vcp.Value &&
                       vcpQueue[i].MatrixControlID == _vcp.MatrixControlID && vcpQueue[i].bMatrixControl == _vcp.bMatrixControl && vcpQueue[i].SendID == _vcp.SendID &&
                       vcpQueue[i].MonitorIdx == _vcp.MonitorIdx)
                    {
                        bRemoveInQueue = true;
                        // A duplicate that carries a higher retry count replaces the waiting entry
                        // in its current position. Example: a queued brightness Get with retry 0
                        // followed by the same Get with retry 3 leaves one entry, now with retry
                        // 3. A lower or equal count leaves the old entry as it is.
                        if (vcpQueue[i].retry < _vcp.retry)
                        {
                            vcpQueue[i] = _vcp;
                        }
                    }
                }
                if (!bRemoveInQueue)
                {
                    Enqueue(_vcp);
                }
                else
                {
                    Logger.LogLine(LogLevel.Debug, $"[vcpQueue][CheckQueue] vcp is in vcpQueue, skip.., vcp:{_vcp.vcptype}, mode:{_vcp.controlmode}, IDX:{_vcp.MonitorIdx}");
                }
            }
        }


        /// <summary>
        /// Returns a default-constructed VcpStruct when the list is empty, so the caller cannot
        /// tell "empty" from "default request" by the result alone. The worker checks Count first
        /// for that reason.
        /// </summary>
        public static VcpStruct DeQueue()
        {
            // The worker calls this while it already holds locker; Monitor-based locks are
            // reentrant on the same thread, so the nested lock does not block.
            lock (locker)
            {
                VcpStruct res = new VcpStruct();
                if (vcpQueue.Count > 0)
                {
                    res = vcpQueue[0];
                    vcpQueue.RemoveAt(0);
                    Logger.LogLine(LogLevel.Debug, $"[vcpQueue][DeQueue] vcp:{res.vcptype}, mode:{res.controlmode}, IDX:{res.MonitorIdx}");
                }
                return res;
            }
        }

        public static void Enqueue(VcpStruct _vcp)
        {
            lock (locker)
            {
                vcpQueue.Add(_vcp);
                Logger.LogLine(LogLevel.Debug, $"[vcpQueue][Enqueue] vcp:{_vcp.vcptype}, mode:{_vcp.controlmode}, IDX:{_vcp.MonitorIdx}");
            }
        }


        /// <summary>
        /// Started through Task.Factory.StartNew. Because this method is async void, the started
        /// task finishes at the first await that yields, while the loop itself goes on. That is why
        /// the task field, not the Task object, marks whether a worker is running.
        /// </summary>
        private static async void VcpDequeue()
        {
            try
            {
                Logger.LogLine(LogLevel.Debug, $"[vcpQueue][VcpDequeue]");
                bool exit = false;
                while (!exit)
                {
                    // Each pass takes at most one request under the lock and then handles it
                    // outside the lock, so publishers can keep adding requests while a VCP call is
                    // in progress.
                    VcpStruct _vcp = new VcpStruct();

                    // The empty check is made here, once per pass. When it sees zero items the
                    // loop ends and task is cleared under the same lock a publish call starts a
                    // worker under, so no request is left without one.
                    lock (locker)
                    {
                        if (vcpQueue.Count > 0)
                        {
                            exit = false;
                            _vcp = DeQueue();
                        }
                        else
                        {
                            exit = true;
                            task = null;
                        }
                    }

                    if (!exit)
                    {
                        // -1 means "the monitor selected now", resolved when the request is
                        // handled rather than when it was queued.
                        int iCurrMonitorIndex = _vcp.MonitorIdx == -1 ? ClassMonitorInfo.GetInstance().iCurrentMonitorSelectIndex : _vcp.MonitorIdx;

                        switch (_vcp.controlmode)
                        {
                            case GetSetMode.Set:
                                // The matrix call is made only when the flag is set and the list
                                // holds at least one ID; otherwise the plain single-monitor set is
                                // used. Each set is awaited, so sets go out one after another in
                                // queue order.
                                if (_vcp.bMatrixControl && _vcp.MatrixControlID != null && _vcp.MatrixControlID.Count > 0)
                                {
                                    bool res = await ClassUwpVcpEngine.GetInstance().SetVCPMatrixControl(_vcp.vcptype, _vcp.Value, iCurrMonitorIndex, _vcp.MatrixControlID);
                                }
                                else
                                {
                                    bool res = await ClassUwpVcpEngine.GetInstance().SetVCP(_vcp.vcptype, _vcp.Value, iCurrMonitorIndex);
                                }
                                break;
                            case GetSetMode.Get:
                                // The returned task is not awaited, so the loop moves straight on
                                // to the next request without waiting for this read to finish or
                                // looking at its value.
                                Task<int> val = ClassUwpVcpEngine.GetInstance().GetVCP(_vcp, iCurrMonitorIndex, _vcp.SendID);
                                break;
                        }
                    }
                }
            }
            catch
            {
                // After an exception task is cleared too, so a later publish can start a worker
                // again.
                lock (locker) task = null;
            }
        }

        /// <summary>
        /// Updates the selected index in both DDMHandler and ClassMonitorInfo in one chained
        /// assignment. A negative index stops after that: no device key is looked up and nothing is
        /// sent.
        /// </summary>
        public static void Publish_SetMonitorIndex2Winform(int MonitorIndex)
        {
            Logger.LogLine(LogLevel.Trace, "[Publish_SetMonitorIndex2Winform]" + MonitorIndex.ToString());
            DDMHandler.GetInstance().iCurrMonitorIndex = ClassMonitorInfo.GetInstance().iCurrentMonitorSelectIndex = MonitorIndex;
            if (MonitorIndex >= 0)
            {
                // A non-negative index must be a valid position in monitorInfos, because it is
                // used to look up the device ID before the ChangeMonitor message is sent.
                DDMHandler.GetInstance().sCurrMonitorKey = ClassMonitorInfo.GetInstance().monitorInfos[MonitorIndex].DeviceID;
                CommunityDataStruct win_recv = new CommunityDataStruct();
                win_recv.AddVal("Job", (byte)TargetJob.ChangeMonitor);
                win_recv.AddVal("MonitorID", MonitorIndex);
                UI2WinformCommunication.GetInstance().Send(win_recv);
            }
        }
        /// <summary>
        /// Makes the same index change as Publish_SetMonitorIndex2Winform but sends nothing over
        /// the channel. It raises OnMonitorChangeEvent only after the key and model name are
        /// stored, so handlers see the new monitor's values.
        /// </summary>
        public static void Publish_SetMonitorIndex(int MonitorIndex)
        {
            DDMHandler.GetInstance().iCurrMonitorIndex = ClassMonitorInfo.GetInstance().iCurrentMonitorSelectIndex = MonitorIndex;
            if (MonitorIndex >= 0)
            {
                DDMHandler.GetInstance().sCurrMonitorKey = ClassMonitorInfo.GetInstance().monitorInfos[MonitorIndex].DeviceID;
                MonitorAppDataHandler.GetInstance().MonitorKey = ClassMonitorInfo.GetInstance().monitorInfos[MonitorIndex].DeviceID;
                MonitorAppDataHandler.GetInstance().ModelName = ClassMonitorInfo.GetInstance().monitorInfos[MonitorIndex].name;
                OnMonitorChangeEvent?.Invoke();
            }
        }

        /// <summary>
        /// Reads the selection index without checking its range, then queues a brightness and a
        /// contrast read only for codes listed in the current monitor's capability map. Each
        /// request uses Publish_GetVcp's defaults: SendId 0, retry 0, current monitor.
        /// </summary>
        public static void Publish_RefreshBriConsVal()
        {
            if (ClassMonitorInfo.GetInstance()?.monitorInfos != null)
            {
                int iCurrMonitorIndex = ClassMonitorInfo.GetInstance().iCurrentMonitorSelectIndex;
                if (ClassMonitorInfo.GetInstance().monitorInfos[iCurrMonitorIndex].CapsDataMap.ContainsKey("10"))
                {
                    Publish_GetVcp(VcpTypes.BrightnessSettings);

                }
                if (ClassMonitorInfo.GetInstance().monitorInfos[iCurrMonitorIndex].CapsDataMap.ContainsKey("12"))
                {
                    Publish_GetVcp(VcpTypes.ContrastSettings);
                }
            }
        }
        public static void Publish_RefreshBri(int SendBriID)
        {
            if (ClassMonitorInfo.GetInstance()?.monitorInfos != null)
            {
                int iCurrMonitorIndex = ClassMonitorInfo.GetInstance().iCurrentMonitorSelectIndex;
                if (ClassMonitorInfo.GetInstance().monitorInfos[iCurrMonitorIndex].CapsDataMap.ContainsKey("10"))
                {
                    // Retry 3 lets this request replace a matching queued read that has a lower
                    // retry count, as CheckQueue allows.
                    Publish_GetVcp(VcpTypes.BrightnessSettings, SendBriID, 3);
                }
            }
        }
        public static void Publish_RefreshCons(int SendBriID)
        {
            if (ClassMonitorInfo.GetInstance()?.monitorInfos != null)
            {
                int iCurrMonitorIndex = ClassMonitorInfo.GetInstance().iCurrentMonitorSelectIndex;
                if (ClassMonitorInfo.GetInstance().monitorInfos[iCurrMonitorIndex].CapsDataMap.ContainsKey("12"))
                {
                    // The ID is passed on as SendId with the default retry of 0, unlike the
                    // brightness refresh above.
                    Publish_GetVcp(VcpTypes.ContrastSettings, SendBriID);
                }
            }
        }

        /// <summary>
        /// Checks only that the ClassMonitorInfo instance exists; no capability code is checked
        /// before the display-mode read is queued.
        /// </summary>
        public static void Publish_RefreshColorVal()
        {
            if (ClassMonitorInfo.GetInstance() != null)
            {
                Publish_GetVcp(VcpTypes.DisplayModes);
            }
        }
        public static void Publish_RefreshF2(int nowMonitorId)
        {
            if (ClassMonitorInfo.GetInstance() != null)
            {
                Logger.LogLine(LogLevel.Trace, $"[Publish_RefreshF2]nowMonitorId:{nowMonitorId}");
                CommunityDataStruct win_recv = new CommunityDataStruct();
                win_recv.AddVal("Job", (byte)TargetJob.RefreshF2Indicator);
                win_recv.AddVal("nowMonitorId", nowMonitorId);
                UI2WinformCommunication.GetInstance().Send(win_recv);
            }
        }

        /// <summary>
        /// Queues up to three reads, one for each of the three codes that appears in the current
        /// monitor's capability map, in the order shown.
        /// </summary>
        public static void Publish_RefresAudioVal()
        {
            if (ClassMonitorInfo.GetInstance()?.monitorInfos != null)
            {
                int iCurrMonitorIndex = ClassMonitorInfo.GetInstance().iCurrentMonitorSelectIndex;
                if (ClassMonitorInfo.GetInstance().monitorInfos[iCurrMonitorIndex].CapsDataMap.ContainsKey("62"))
                {
                    Publish_GetVcp(VcpTypes.AudioSpeakerVolume);
                }
                if (ClassMonitorInfo.GetInstance().monitorInfos[iCurrMonitorIndex].CapsDataMap.ContainsKey("8D"))
                {
                    Publish_GetVcp(VcpTypes.AudioMuteOrScreenBlank);
                }
                if (ClassMonitorInfo.GetInstance().monitorInfos[iCurrMonitorIndex].CapsDataMap.ContainsKey("EA"))
                {
                    Publish_GetVcp(VcpTypes.OnScreenDisplay);
                }
            }
        }

        /// <summary>
        /// Although marked async, this method has no await and runs synchronously to its end. The
        /// reply is read only when it has an "UpdateAppList" entry; that dictionary is stored as
        /// the current color presets and then passed with the reply's "AppList" to OnDropAppUpdate.
        /// </summary>
        public static async void Publish_DropApp(string ModelName, string sCurrMonitorKey, string fileName, string filePath, string fileparam, bool IsUWPApp = false)
        {
            CommunityDataStruct sendMsg = new CommunityDataStruct();
            sendMsg.AddVal("Job", (byte)TargetJob.SetSelectApp);
            sendMsg.AddVal("ModelName", ModelName);
            sendMsg.AddVal("Key", sCurrMonitorKey);
            sendMsg.AddVal("fileName", fileName);
            sendMsg.AddVal("filePath", filePath);
            sendMsg.AddVal("fileparam", fileparam);
            sendMsg.AddVal("IsUWPApp", IsUWPApp);

            CommunityDataStruct dcRes = UI2WinformCommunication.GetInstance().Send(sendMsg);
            if (dcRes.Value.ContainsKey("UpdateAppList"))
            {
                MonitorAppDataHandler.GetInstance().ColorPresetInfo = (Dictionary<string, ColorPreset>)dcRes.Value["UpdateAppList"];

                OnDropAppUpdate(sCurrMonitorKey, MonitorAppDataHandler.GetInstance().ColorPresetInfo, (Dictionary<string, InstalledAppInfo>)dcRes.Value["AppList"]);
            }


        }


        public static void Publish_UpdateAppList(string key, Dictionary<string, ColorPreset> SelectedApp)
        {
            #region send res to win
            // A key of length 0 or 1 skips sending and only raises OnAppListUpdate. A longer key
            // must exist in SelectedApp, since Dictionary's indexer throws KeyNotFoundException
            // for a missing key.
            if (key.Length > 1)
            {
                CommunityDataStruct sendMsg = new CommunityDataStruct();
                sendMsg.AddVal("Job", (byte)TargetJob.SetColorAM);
                sendMsg.AddVal("Key", key);
                sendMsg.AddVal("AMSetting", (ColorPreset)SelectedApp[key]);
                UI2WinformCommunication.GetInstance().Send(sendMsg);
            }
            #endregion

            OnAppListUpdate?.Invoke(SelectedApp);
        }

        public static void Publish_UpdateNightLightState(bool binit = false)
        {
            CommunityDataStruct cDataStruct = new CommunityDataStruct();
            cDataStruct.AddVal("Job", (byte)TargetJob.GetNightLightState);
            cDataStruct.AddVal("binit", binit);

            // Handlers are called only when the reply contains "NightLightState"; the stTime and
            // edTime entries are then read from the same reply.
            CommunityDataStruct recived = UI2WinformCommunication.GetInstance().Send(cDataStruct);
            if (recived.Value.ContainsKey("NightLightState"))
            {
                bool isON = (bool)recived.Value["NightLightState"];
                TimeSpan st = (TimeSpan)recived.Value["stTime"];
                TimeSpan ed = (TimeSpan)recived.Value["edTime"];
                if (OnNightLightChangeEvent != null) OnNightLightChangeEvent(isON,st,ed);
            }
        }

        /// <summary>
        /// An empty monitorKey or appExeName leaves that entry out of the message. "AppData" is
        /// always added, even when it is null.
        /// </summary>
        public static void Publish_ChangeColorMode(Dictionary<string, ColorPreset> Appdata = null,string monitorKey="",string appExeName="")
        {
            CommunityDataStruct SendData = new CommunityDataStruct();
            SendData.AddVal("Job", (byte)TargetJob.ChangeTo_DDM);
            if(monitorKey!="")SendData.AddVal("CurrentMonitorKey", monitorKey);
            if (appExeName != "") SendData.AddVal("AppExeName", appExeName);
            SendData.AddVal("AppData", Appdata);
            UI2WinformCommunication.GetInstance().Send(SendData);
        }


        /// <summary>
        /// Handlers attach straight to the engine's static event, so whatever the engine raises
        /// reaches them without going through this class.
        /// </summary>
        public static void Subscribe_RecvVcpData(ClassUwpVcpEngine.GetDataHandler subscriber)
        {
            ClassUwpVcpEngine.GetVCPDataEvent += subscriber;
        }

        public static void Unsubscribe_RecvVcpData(ClassUwpVcpEngine.GetDataHandler subscriber)
        {
            ClassUwpVcpEngine.GetVCPDataEvent -= subscriber;
        }

        /// <summary>
        /// Same as Subscribe_RecvVcpData, but for the engine's event whose handler type also
        /// carries an ID.
        /// </summary>
        public static void Subscribe_RecvVcpDataWithID(ClassUwpVcpEngine.GetDataWidHandler subscriber)
        {
            ClassUwpVcpEngine.GetVCPDataWidEvent += subscriber;
        }

        public static void Unsubscribe_RecvVcpDataWithID(ClassUwpVcpEngine.GetDataWidHandler subscriber)
        {
            ClassUwpVcpEngine.GetVCPDataWidEvent -= subscriber;
        }

        /// <summary>
        /// Tells the other side first, then raises UIEvent locally with the same job.
        /// </summary>
        public static void Publish_CloseUI()
        {
            Logger.LogLine(LogLevel.Debug, "Publish_CloseUI");
            Publish_UIShow(TargetJob.CloseWPF);
            if(UIEvent!=null)UIEvent(TargetJob.CloseWPF);
        }
        public static void Publish_OpenUI()
        {
            Publish_UIShow(TargetJob.ShowWPF);
            if (UIEvent != null) UIEvent(TargetJob.ShowWPF);
        }

        /// <summary>
        /// The full request, including OpenTarget and onMousePosition, goes only to the local
        /// DDMHandler. The message sent afterward through Publish_UIShow carries just the ShowWPF
        /// job.
        /// </summary>
        public static void TargetUIShow(HotkeyFunTable ui, bool onMousePosition)
        {
            CommunityDataStruct win_recv = new CommunityDataStruct();
            win_recv.AddVal("Job", (byte)TargetJob.ShowWPF);
            win_recv.AddVal("OpenTarget", ui);
            win_recv.AddVal("onMousePosition", onMousePosition);
            DDMHandler.Clinet_RecieveEvent(win_recv);

            Publish_UIShow(TargetJob.ShowWPF);
        }

        /// <summary>
        /// Sends a message that holds only the job code and ignores the reply.
        /// </summary>
        public static void Publish_UIShow(TargetJob job)
        {
            CommunityDataStruct win_recv = new CommunityDataStruct();
            win_recv.AddVal("Job", (byte)job);
            UI2WinformCommunication.GetInstance().Send(win_recv);
        }

        /// <summary>
        /// The hotkey type is sent as its int value, and the modifier flags are sent as separate
        /// booleans.
        /// </summary>
        public static void Publish_RegisterHotKey(HotKeyTypes type, int inputID, int keyCode, bool isControl, bool isAlt, bool isShift)
        {
            CommunityDataStruct win_recv = new CommunityDataStruct();
            win_recv.AddVal("Job", (byte)TargetJob.RegisterHotKey);
            win_recv.AddVal("type", ((int)type));
            win_recv.AddVal("inputID", inputID);
            win_recv.AddVal("keyCode", keyCode);
            win_recv.AddVal("isControl", isControl);
            win_recv.AddVal("isAlt", isAlt);
            win_recv.AddVal("isShift", isShift);
            UI2WinformCommunication.GetInstance().Send(win_recv);
        }

        /// <summary>
        /// Returns an empty string when the reply has no "ForeGroundApp" entry.
        /// </summary>
        public static string GetForeGroundApp()
        {
            Logger.LogLine(LogLevel.Debug, "GetForeGroundApp");
            CommunityDataStruct win_recv = new CommunityDataStruct();
            win_recv.AddVal("Job", (byte)TargetJob.GetForeGroundApp);
            CommunityDataStruct win_res = UI2WinformCommunication.GetInstance().Send(win_recv);
            if (win_res.Value.ContainsKey("ForeGroundApp"))
            {
                return (string)win_res.Value["ForeGroundApp"];
            }
            return "";
        }


        /// <summary>
        /// Sends the target monitor index to the other side; no local state or event is changed
        /// here.
        /// </summary>
        public static void Publish_ChangeUILocation(int MonitorLocationIndex)
        {
            CommunityDataStruct win_recv = new CommunityDataStruct();
            win_recv.AddVal("Job", (byte)TargetJob.ChangeUILocation);
            win_recv.AddVal("MonitorLocationIndex", MonitorLocationIndex);
            UI2WinformCommunication.GetInstance().Send(win_recv);
        }

        public static void Publish_EAProfileUpdate(ClassEAProfileInfo EAProfileInfo)
        {
            OnEAProfileUpdate?.Invoke(EAProfileInfo);
        }
        public static void Publish_EAProfileListUpdate()
        {
            OnEAProfileListUpdateEvent?.Invoke();
        }

        /// <summary>
        /// Passes all five arguments unchanged to the subscribers of OnEAMAppListUpdate.
        /// </summary>
        public static void Publish_EAMAppListUpdate(string fileName, string filePath, int index, UpdateAppListStatus status, EasyArrangeAppInfo appInfo)
        {
            OnEAMAppListUpdate(fileName, filePath, index, status, appInfo);
        }

        /// <summary>
        /// The same message object is given to the local DDMHandler first and then sent over the
        /// channel.
        /// </summary>
        public static void Publish_ChangeNetwokAccess(MyResult res)
        {
            CommunityDataStruct win_recv = new CommunityDataStruct();
            win_recv.AddVal("Job", TargetJob.ChangeNetwokAccess);
            win_recv.AddVal("MyResult", res);
            DDMHandler.Clinet_RecieveEvent(win_recv);
            UI2WinformCommunication.GetInstance().Send(win_recv);
        }
        public static void Publish_EAExpenderUpdate()
        {
            OnEAExpenderUpdate?.Invoke();
        }
    }
}
