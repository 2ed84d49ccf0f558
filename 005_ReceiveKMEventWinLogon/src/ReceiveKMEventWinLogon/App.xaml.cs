/*
 * Starts the logon-time process and picks one of three paths from the command line and the login
 * check. With a first argument of "TRUE" it either shows a localized notice and ends the process
 * when the notice finishes, or ends the process at once if auto start is off. Otherwise CheckLogin
 * decides the mode. Network KVM mode hooks display-change events, resets the VCP data state,
 * connects monitors and drives the system manager. Default mode starts key management and the
 * mouse handler. The static handlers are shared with the event callbacks, and DisplayChanged
 * starts the logon control handler once a model name is known.
 */
using ReceiveKMEventWinLogon;
using DDMExtension.DDMHandler;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.Utility;
using DDMextension.VelbeBex;
using VcpDataState = DDMextension.VelbeBex.VcpDataState;
using ShareMouseCore;
using ShareMouseUtility;
using ShareMouseUtility.KVM;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows;
using ShareMouseUtility.Security;

namespace ReceiveKMEventWinLogon
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            
        }
        /// <summary>
        /// Serializes starts of the logon control handler coming from DisplayChanged callbacks.
        /// </summary>
        private readonly object startupObj = new();
        /// <summary>
        /// Assembly version passed to SystemServiceLogger.InitLogger; it is an empty string when
        /// the assembly has no version.
        /// </summary>
        public static string version = Assembly.GetExecutingAssembly().GetName().Version?.ToString() ?? "";
        private static MouseHandler _mouseHandler;
        private static DDMSKvmSystemManager _systemManager;
        /// <summary>
        /// Set only in default mode; its Renewed event hands new keys to the mouse handler.
        /// </summary>
        private static SKvmKeyManagement _skvmKeyManagement;
        /// <summary>
        /// Created before the mode is chosen, so both modes share it; the event callbacks use it
        /// without null checks and rely on that order.
        /// </summary>
        private static SKvmLogonControlHandler _skvmLogonControlHandler;
        private static DdmLogonNoticeHandler _ddmLogonNoticeHandler;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
           

        }
        /// <summary>
        /// Nothing after the install-path checks runs unless SetProcessMitagationPolicy returns
        /// true.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {

            ProgramDataHandler.CheckPth();
            ProgramDataHandler.CheckProgramPth();
            BinaryCheckHelper.CheckInstallPath("TorritixDisplayManagerNetworkKVMService\\ReceiveKMEventWinLogon");

            if (MitagationPolices.SetProcessMitagationPolicy())
            {
                // A first argument of exactly "TRUE" selects the notice path; no argument or any
                // other value falls through to the logon service path.
                if ((Environment.GetCommandLineArgs().Length > 1 && Environment.GetCommandLineArgs()[1] == "TRUE"))// ddm auto start
                {
                    if (DDMUserSettings.isAutoStart())
                    {
                        var lang = DDMUserSettings.getLanguage();
                        // The stored language value is cast to the Languages enum to choose the
                        // localized notice text.
                        string noticeString = LanguageLibrary.GetLocalizationString("DDMBootNotice",(DDMUserSettings.Languages)lang);
                        writeEventLog("Show DDM Notice");
                        _ddmLogonNoticeHandler = new DdmLogonNoticeHandler(noticeString);
                        _ddmLogonNoticeHandler.Finished += OnDdmLogonNoticeFinished;
                        // OnStartup returns right after this; the process ends later in
                        // OnDdmLogonNoticeFinished.
                        _ddmLogonNoticeHandler.Start();
                    }
                    else
                    {
                        // With auto start off, the process ends without showing anything.
                        System.Diagnostics.Process.GetCurrentProcess().Kill();
                        Environment.Exit(0);
                    }
                    return;
                }
                else
                {
                    writeEventLog("Skvm(logon) on startup.");
                    ProgramDataHandler.SetSystmService(true);
                    SystemServiceLogger.InitLogger(version);
                    Logger.LogLine(LogLevel.Info, "Skvm(logon) on startup.");
                    // A false result leads to network KVM mode and a true result leads to default
                    // mode.
                    var check = CheckLogin();
                    Logger.LogLine(LogLevel.Info, $"Skvm(logon) checkLogin result {check}");

                    _systemManager = DDMSKvmSystemManager.GetInstance();
                    // Subscribed before the mode is chosen, so display changes in either mode
                    // reach _systemManager_DisplayChanged.
                    _systemManager.DisplayChanged += _systemManager_DisplayChanged;
                    _skvmLogonControlHandler = new SKvmLogonControlHandler(_systemManager);

                    if (!check)
                    {
                        var settings = new DDMSKvmSettings();
                        var isServerMode = settings.isNetworkKVMOn;
                        Logger.LogLine(LogLevel.Info, $"Skvm(logon) isNetworkKVMOn={isServerMode}");
                        // With no login and network KVM off, there is nothing to serve and the
                        // application shuts down.
                        if (isServerMode == false)
                        {
                            writeEventLog("Skvm(logon) disabled for running");
                            Current.Shutdown();
                            return;
                        }
                        writeEventLog("Skvm(logon) ran in network kvm mode.");
                        // Later display-change notices arrive in BasicRecieveEvent, which repeats
                        // the monitor setup below.
                        DDMExtension.DDMHandler.DDMHandler.GetInstance().RecieveEvent+= BasicRecieveEvent;
                        DDMExtension.ClassMainBackground.GetInstance().WatchDisplayChanges();

                        VcpDataState.Init init = new VcpDataState.Init(_systemManager, new VcpDataOp());
                        // The VCP data state is reset to Init before monitors are connected and
                        // before any ConfDisplay transition.
                        _systemManager.SetVcpDataState(init);


                        CancellationTokenSource cts = new CancellationTokenSource();
                        CancellationToken token = cts.Token;
                        ClassMonitorControllerBase classMonitorController = ClassMonitorControllerBase.GetInstance();
                        classMonitorController.initialMonitor();
                        classMonitorController.ConnMonitor(token);

                        // When at least one monitor is found, the manager moves to ConfDisplay; a
                        // null or empty list stops the logon control handler instead.
                        if (classMonitorController.MonitorInfos != null && classMonitorController.MonitorInfos.Length > 0)
                        {
                            _systemManager.DoTransition(Transition.ConfDisplay);
                        }
                        else
                        {
                            _skvmLogonControlHandler.Stop();
                        }
                    }
                    else if (check == true)
                    {
                        writeEventLog("Skvm(logon) ran in default mode.");
                        LogHelper.SetDdmLogFolder();
                        LogHelper.InitLogger("ReceiveKMEventWinLogon");
                        _skvmKeyManagement = new SKvmKeyManagement(_skvmLogonControlHandler);
                        _mouseHandler = new MouseHandler(_skvmKeyManagement);
                        _mouseHandler.Start("7934E686-FD07-4653-9544-FA7F3BC4605F");
                        // Hooked before _skvmKeyManagement.Start, so renewals raised by that start
                        // reach the mouse handler.
                        _skvmKeyManagement.Renewed += _mouseHandler.OnKeysRenewed;
                        _skvmKeyManagement.Start();
                    }
                }

               
            }
        }
        /// <summary>
        /// The notice result is only logged; the process is killed whatever its value is.
        /// </summary>
        private void OnDdmLogonNoticeFinished(object? sender, bool e)
        {

            writeEventLog($"Exit DDM Notice ({e})");
            System.Diagnostics.Process.GetCurrentProcess().Kill();
            Environment.Exit(0);
        }
        /// <summary>
        /// Writes an Information entry to the ShareMouseService2 event log and creates the source
        /// the first time it is missing. Creating a source normally needs administrative rights,
        /// and any exception here reaches the caller.
        /// </summary>
        private void writeEventLog(string msg)
        {
            string strLog = "ShareMouseService2";
            string strSource = "ReceiveKMEventWinLogon";
            if (!System.Diagnostics.EventLog.SourceExists(strSource))
            {
                System.Diagnostics.EventLog.CreateEventSource(strSource, strLog);
            }
            using (System.Diagnostics.EventLog ReadLog = new System.Diagnostics.EventLog(strLog))
            {
                ReadLog.Source = strSource;
                ReadLog.WriteEntry(msg, System.Diagnostics.EventLogEntryType.Information);
            }
        }

        /// <summary>
        /// Handles DDMHandler events in network KVM mode, and only TargetJobDisplayChange acts, by
        /// repeating the startup monitor setup. A non-dictionary value, a missing Job key or a
        /// wrong type throws, and the exception is caught and only logged.
        /// </summary>
        internal void BasicRecieveEvent(CommunityDataStruct args)
        {
            Logger.LogLine(LogLevel.Info, String.Format("{0} {1} IN", this.GetType().Name, MethodBase.GetCurrentMethod().Name));

            try
            {
                var datas = args.Value as Dictionary<string, object>;
                TargetJob job = (TargetJob)(datas["Job"]);
                Logger.LogLine(LogLevel.Info, String.Format("{0} {1} job={2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, job.ToString()));
                if (job == TargetJob.TargetJobDisplayChange)
                {
                    writeEventLog("Skvm(logon) catch display change");
                    Logger.LogLine(LogLevel.Info, "Skvm(logon) catch display change");
                    // Removing the handler before adding it keeps a single subscription however
                    // many display changes arrive.
                    _systemManager.DisplayChanged -= _systemManager_DisplayChanged;
                    _systemManager.DisplayChanged += _systemManager_DisplayChanged;
                    CancellationTokenSource cts = new CancellationTokenSource();
                    CancellationToken token = cts.Token;
                    // A fresh Init state replaces the current one so each display change restarts
                    // the VCP flow.
                    _systemManager.SetVcpDataState(new VcpDataState.Init(_systemManager, new VcpDataOp()));

                    ClassMonitorControllerBase classMonitorController = ClassMonitorControllerBase.GetInstance();
                    classMonitorController.initialMonitor();
                    classMonitorController.ConnMonitor(token);
                    if (classMonitorController.MonitorInfos != null && classMonitorController.MonitorInfos.Length > 0)
                    {
                        _systemManager.DoTransition(Transition.ConfDisplay);
                    }
                    else
                    {
                        _skvmLogonControlHandler.Stop();
                    }
                    Logger.LogLine(LogLevel.Info, "DisplaySettingsChanged _systemManager.ModelName " + _systemManager.ModelName);
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Info, String.Format("{0} {1} exception, e = {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Starts the logon control handler only when the sender is not null and reports a
        /// non-empty ModelName; an empty name means the display is not identified yet.
        /// </summary>
        private void _systemManager_DisplayChanged(object? sender, VelbeBex.Common.DisplayChangedItem e)
        {
            if (sender != null)
            {
                Logger.LogLine(LogLevel.Info, "KMEventWinLogon displayChanged , model name " + ((VelbeBex.SKvmSystemManager)sender).ModelName);
                if (!string.IsNullOrEmpty(((VelbeBex.SKvmSystemManager)sender).ModelName))
                {
                    lock (startupObj)
                    {
                        // Held under the lock so overlapping display-change callbacks do not start
                        // the handler at the same time.
                        _skvmLogonControlHandler.Start();
                    }
                }
            }
        }
    }
}
