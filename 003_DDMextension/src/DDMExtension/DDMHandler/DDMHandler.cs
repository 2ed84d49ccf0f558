using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.Utility;

namespace DDMExtension.DDMHandler
{
    /// <summary>
    /// The program's background engine, in the program's own process. The UI asks it for monitor
    /// work with SendRequest2DLL, which answers at once; the engine's messages for the UI come out
    /// of RecieveEvent. CreateWndInstance starts it.
    /// </summary>
    public class DDMHandler
    {
        private static readonly object instanceLock = new object();
        private static DDMHandler INSTANCE;

        /// <summary>The program was started by Windows at sign-in.</summary>
        public static bool runStartUp;

        /// <summary>The engine's start (the first scan) has finished.</summary>
        public static bool runFinished;

        private static bool contentDialogShow;

        /// <summary>The engine's services; set by CreateWndInstance.</summary>
        public static ApplicationStartUp AppStartUp { get; private set; }

        public delegate void DDMRecvDataHandler(CommunityDataStruct args);
        public event DDMRecvDataHandler RecieveEvent;

        public TelemetryHandler TelemetryHandler { get; } = new TelemetryHandler();

        private DDMHandler()
        {
            MessageBroker.RecieveRequestEvent += Engine_RecieveRequest;
            MessageBroker.RecieveNotifyEvent += Clinet_RecieveEvent;
            RecieveEvent += DDMextension.BackGroundWorker.OTAService.DownloadEnd;
            ClassMonitorControllerBase.Scanner = ClassMainBackground.GetInstance().ForceRescan;
        }

        public static DDMHandler GetInstance()
        {
            lock (instanceLock)
                return INSTANCE ??= new DDMHandler();
        }

        /// <summary>The monitors the engine found; null before the first scan or when none is left.</summary>
        public MonitorInfo[] monitorInfos
        {
            get => ClassMonitorControllerBase.GetInstance().MonitorInfos;
            set => ClassMonitorControllerBase.GetInstance().MonitorInfos = value;
        }

        /// <summary>The monitor the UI works on.</summary>
        public int iCurrMonitorIndex
        {
            get => ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx;
            set => ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx = value;
        }

        /// <summary>The device id of that monitor.</summary>
        public string sCurrMonitorKey { get; set; } = "";

        public static void setContentDialogShow(bool show)
        {
            contentDialogShow = show;
        }

        public static bool getContentDialogShow()
        {
            return contentDialogShow;
        }

        /// <summary>
        /// Starts the engine once: its services and the first monitor scan.
        /// </summary>
        public static void CreateWndInstance()
        {
            GetInstance();
            lock (instanceLock)
            {
                if (AppStartUp != null)
                    return;
                AppStartUp = new ApplicationStartUp();
            }
            AppStartUp.Start();
        }

        /// <summary>
        /// A request to the engine; the reply is filled by the job's handler (empty when none).
        /// </summary>
        public CommunityDataStruct SendRequest2DLL(CommunityDataStruct data)
        {
            return MessageBroker.Request(data);
        }

        /// <summary>
        /// Hands a message to the UI's receivers, as the engine's own messages are (and to OTAService,
        /// which takes the update dialog's download end).
        /// </summary>
        public static void Clinet_RecieveEvent(CommunityDataStruct data)
        {
            DDMRecvDataHandler receivers = GetInstance().RecieveEvent;
            if (receivers == null)
                return;
            foreach (DDMRecvDataHandler receiver in receivers.GetInvocationList())
            {
                try
                {
                    receiver(data);
                }
                catch (Exception ex)
                {
                    Logger.LogLine(LogLevel.ERROR, "[DDMHandler] receiver: " + ex);
                }
            }
        }

        /// <summary>
        /// The engine's own jobs.
        /// </summary>
        private void Engine_RecieveRequest(CommunityDataStruct request, ref CommunityDataStruct reply)
        {
            Dictionary<string, object> values = request?.Value;
            if (values == null || !values.TryGetValue("Job", out object jobValue))
                return;
            TargetJob job = (TargetJob)Convert.ToByte(jobValue);
            switch (job)
            {
                case TargetJob.GetVcp:
                    VcpRequest(values, reply);
                    break;
                case TargetJob.ChangeMonitor:
                    if (values.TryGetValue("MonitorID", out object id))
                    {
                        iCurrMonitorIndex = Convert.ToInt32(id);
                        sCurrMonitorKey = ClassMonitorControllerBase.GetInstance().GetCurrMonitorInfo()?.DeviceID ?? "";
                        // The UI rebuilds its panels for the monitor on UpdateAll with "MonitorId".
                        CommunityDataStruct update = new CommunityDataStruct();
                        update.AddVal("Job", TargetJob.UpdateAll);
                        update.AddVal("MonitorId", iCurrMonitorIndex);
                        MessageBroker.Notify(update);
                    }
                    break;
                case TargetJob.GetForeGroundApp:
                    reply.AddVal("ForeGroundApp", EngineJobs.ForeGroundApp());
                    break;
                case TargetJob.GetNightLightState:
                    EngineJobs.NightLightState(reply);
                    break;
                case TargetJob.RefreshF2Indicator:
                    if (values.TryGetValue("nowMonitorId", out object f2Monitor))
                        EngineJobs.RefreshF2(Convert.ToInt32(f2Monitor));
                    break;
                case (TargetJob)51: // the tray's Refresh
                    ApplicationStartUp.worker.ForceRescan();
                    break;
                case TargetJob.MonitorSettingsChangedMessage:
                    if (values.TryGetValue("Parameters", out object parameters) && parameters is object[] scheduleJob)
                        EngineJobs.Schedule(scheduleJob);
                    break;
                case TargetJob.Message:
                    if (MessageObject.parseMessage(request, out MessageObject message))
                        EngineJobs.Message(message);
                    break;
                case (TargetJob)71: // the tray's save current window layout
                case (TargetJob)72: // the tray's restore saved window layout
                case (TargetJob)93: // the tray's snap toggle
                case (TargetJob)120: // the tray's auto restore window layout
                    EngineJobs.WindowLayout(job, values);
                    break;
                case TargetJob.UpdateHandle:
                case TargetJob.OTACheckUpdateReport:
                case TargetJob.DDMUpdateCheckUpdateReport:
                case TargetJob.Agree_DDM_ReDownload:
                case TargetJob.Agree_DDM_Update:
                case TargetJob.UpdateProgressDialogClose:
                case TargetJob.ExecuteUpdateFW:
                case TargetJob.Agree_DDM_InstallFunction:
                case TargetJob.SetAutoCheckUpdate:
                case TargetJob.AutomaticupdateOpt:
                    DDMextension.BackGroundWorker.OTAService.Job(job, values, reply);
                    break;
                case TargetJob.UpdateEAMPreview:
                    if (values.TryGetValue("Preview", out object preview) && preview is ClassEAProfileInfo profile)
                    {
                        int monitor = values.TryGetValue("MonitorIndex", out object index) ? Convert.ToInt32(index) : iCurrMonitorIndex;
                        Task.Run(() => AppStartUp?.EAMPreivew(profile, monitor));
                    }
                    break;
            }
        }

        /// <summary>
        /// GetVcp (job 4): reads (GETSET 0) or writes (GETSET 1) the code VCPTYPE of monitor MonitorID, or
        /// of each monitor of MatrixControl, trying Retry more times; a read answers NOW, MAX and
        /// IsSuccess.
        /// </summary>
        private static void VcpRequest(Dictionary<string, object> values, CommunityDataStruct reply)
        {
            VcpTypes vcptype = (VcpTypes)Convert.ToByte(values["VCPTYPE"]);
            bool set = Convert.ToByte(values["GETSET"]) == 1;
            int monitor = values.TryGetValue("MonitorID", out object id) ? Convert.ToInt32(id) : -1;
            int retry = values.TryGetValue("Retry", out object r) ? Convert.ToInt32(r) : 0;
            ClassMonitorControllerBase controller = ClassMonitorControllerBase.GetInstance();
            int now = 0, max = 0;
            if (!set)
            {
                bool ok = controller.VcpSetCmd(monitor, GetSetMode.VcpGet, vcptype, ref now, ref max, 0, retry, true);
                reply.AddVal("NOW", now);
                reply.AddVal("MAX", max);
                reply.AddVal("IsSuccess", ok);
                return;
            }
            int value = values.TryGetValue("SetVal", out object v) ? Convert.ToInt32(v) : 0;
            List<int> targets = values.TryGetValue("MatrixControl", out object m) && m is List<int> matrix && matrix.Count > 0
                ? matrix : new List<int> { monitor };
            foreach (int target in targets)
            {
                // The monitors that follow this one (ALS sync) and the UI hear of the new value.
                if (controller.VcpSetCmd(target, GetSetMode.VcpSet, vcptype, ref now, ref max, value, retry, true))
                    ApplicationStartUp.worker.OnVcpStatusChange(target, TargetJob.TargetAll, vcptype, now, max);
            }
        }
    }
}
