/*
 * Exports the application's settings to a JSON file, imports one back and applies it to each
 * connected monitor whose model matches the file. Import loads the file into ass, and
 * NewMonitorConnected loads a stored per-model file into ass; both put the monitor list into
 * infos. Loop takes monitors from infos one at a time, and HasNotifiedTheSameServiceTag starts the
 * chain ApplyVCPs, ApplyApplicationSettings, ApplyUserSettings, ApplyMonitorSettings and
 * AddMonitorServiceTagToImportedTxt, which returns to Loop. When infos is empty, IsSettingsChange
 * ends the run with a restart or a result. Worker threads report through
 * OnImportStatusChangeEvent, and toast or dialog callbacks bring the user's answers back.
 */
namespace DDM2._0_UX.DorreTia.Utility
{
    using global::DorreTia;
    using global::DorreTia.Communication;
    using DDM2._0_UX.UI.UIComponent;
    using global::DorreTia.Monitor;
    using DDMExtension.Utility;
    using global::DorreTia.Utility;
    using DDMextension.Utility.Cli;
    using global::DorreTia.Utility.Securiry;
    using static global::DorreTia.Utility.DisplayConfigStructure;
    using Microsoft.Toolkit.Uwp.Notifications;
    using Microsoft.Win32;
    using ModernWpf;
    using ModernWpf.Controls;
    using ModernWpf.SampleApp.ControlPages;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using Monitor = global::DorreTia.Monitor;

    /// <summary>
    /// The UI thread, toast callbacks and several worker threads share the instance state without a
    /// lock of the class's own. Only the file import and export workers take
    /// lockImportExportThread. Reset returns the per-run fields to their start values.
    /// </summary>
    public class ApplicationSettings
    {
        /// <summary>
        /// The lock is static, so the file workers of every instance run one at a time. The CLI
        /// read or write runs inside it, and so do Loop and everything it calls synchronously from
        /// the import worker.
        /// </summary>
        private static readonly object lockImportExportThread = new object();
        /// <summary>
        /// Settings parsed from the import file or from the stored per-model file. Every apply step
        /// reads them, and while this is null those steps report failure or move on.
        /// </summary>
        private DDMSettings ass = null;
        /// <summary>
        /// The monitor being handled now. Loop and NewMonitorConnected take it from the head of
        /// infos, and ApplyVCPs may replace it with a fresh lookup by service tag.
        /// </summary>
        Monitor.MonitorInfo processInfo { get; set; } = null;
        /// <summary>
        /// Queue of monitors still to visit in this run, consumed from index 0. Null means it has
        /// not been filled yet; Loop then copies the current monitor list into it, which covers
        /// imports that did not come through Import.
        /// </summary>
        private List<Monitor.MonitorInfo> infos = null;
        /// <summary>
        /// Filter string in the file-dialog form, a description, then a bar, then a pattern. It is
        /// passed to the open and save dialogs.
        /// </summary>
        public const string JSON_FILE_FILTER = "JSON files (*.json)|*.json";
        /// <summary>
        /// Every toast this class shows carries this tag. The History.Remove calls at the start of
        /// Export and Import use it to clear any earlier toast.
        /// </summary>
        public const string NOTIFICATION_TAG = "40876500";
        /// <summary>
        /// Path of the last import or export. getFilePath returns it for the CLI result lines, and
        /// the restart message prints it.
        /// </summary>
        string filePath = "";
        /// <summary>
        /// These three flags record which stages have run in this import. The application and user
        /// flags keep those two stages to one pass per run, however many monitors match.
        /// IsSettingsChange reads all three to choose between a restart, the no-monitor result and
        /// the OK result.
        /// </summary>
        bool bIsApplicationSettingsApplied = false;
        bool bIsUserSettingsApplied = false;
        bool bIsMonitorSettngsApplied = false;
        /// <summary>
        /// True when the run came from the command line. Together with
        /// bIsTriggerFromNewMonitorConnected it sends messages to toasts instead of in-app dialogs.
        /// </summary>
        private bool bIsCommandFromCli { get; set; } = false;
        /// <summary>
        /// Re-read from DDMUserSettings at every entry point. When it is false the run stays
        /// silent: nothing is asked, failures move straight on to the next monitor, and success
        /// ends in an immediate restart.
        /// </summary>
        private bool isImportRequirePermission = true;
        /// <summary>
        /// Set in ApplyUserSettings when profiles existed locally before the import and the user
        /// settings import succeeded. It adds one line to the restart message.
        /// </summary>
        private bool showEAMMessage = false;
        /// <summary>
        /// Writes the queued VCP values in ApplyVCPs. Its delegate is routed to OnChildDelegate.
        /// </summary>
        VCPSetAndVerifyService vsvs;
        /// <summary>
        /// True for runs started by NewMonitorConnected. Loop then uses the stored yes/no answer
        /// instead of comparing service tags, and messages become toasts.
        /// </summary>
        private bool bIsTriggerFromNewMonitorConnected { get; set; } = false;
        /// <summary>
        /// Read by IsImportRunning. ApplyVCPs sets it. Reset, Export, IsSettingsChange and the
        /// result and error message methods clear it. While it is set, Import and
        /// NewMonitorConnected return at once.
        /// </summary>
        private bool bIsImportRunning { get; set; } = false;
        /// <summary>
        /// Cached owner window for dialogs. Export and Import clear it, so GetCurrentActivedWindow
        /// picks the window that is showing at that time.
        /// </summary>
        private Window currentActivedWindow { get; set; } = null;
        /// <summary>
        /// Command line object set through SetCli. File reads and writes and console output go
        /// through it, and GetCli returns null until it has been set.
        /// </summary>
        private CLI cli;
        internal spinnerContentDialog progressRingDialog;
        internal CustomDialog cd;
        /// <summary>
        /// Builds the dialogs used for prompts and progress and hooks the VCP service delegate. It
        /// also makes sure the per-user ApplicationSettingsImport folder exists, because
        /// NewMonitorConnected and MonitorModelJsonExist look for &lt;model&gt;.json there.
        /// </summary>
        internal ApplicationSettings()
        {
            cd = new CustomDialog();
            progressRingDialog = new spinnerContentDialog();
            progressRingDialog.SetOwner(FormHandler.GetInstance()?.GetCurrentShowWindow());
            vsvs = new VCPSetAndVerifyService();
            vsvs.onDelegate += OnChildDelegate;
            string SGusrPth = Path.Combine(ProgramDataHandler.UserProfilePth, "ApplicationSettingsImport");
            if (!Directory.Exists(SGusrPth))
            {
                Directory.CreateDirectory(SGusrPth);
            }
        }

        /// <summary>
        /// Returns the per-run state to its start values: the settings, the monitor queue, the
        /// stage flags, the CLI flag and the running guard. isImportRequirePermission, the
        /// new-monitor flag, filePath and cli keep their values.
        /// </summary>
        internal void Reset()
        {
            ass = null;
            infos = null;
            processInfo = null;
            bIsApplicationSettingsApplied = false;
            bIsUserSettingsApplied = false;
            bIsMonitorSettngsApplied = false;
            bIsCommandFromCli = false;
            bIsImportRunning = false;
        }

        #region ExportSettings
        /// <summary>
        /// Signature of the export result. An empty string means success, and any other text is the
        /// failure reason.
        /// </summary>
        internal delegate void OnExportFinishHandler(string errorMsg);
        /// <summary>
        /// Raised on the export worker thread, or on the calling thread when the extension step
        /// throws. Handlers such as OnApplicationSettingsExportFinish move to the UI thread
        /// themselves.
        /// </summary>
        internal static event OnExportFinishHandler OnExportFinishEvent;
        /// <summary>
        /// Public entry for export. It records where the request came from and clears the
        /// new-monitor flag, so the result is shown as a toast only for CLI runs.
        /// </summary>
        internal void Export(bool bIsCommandFromCli, string filePath = null, Monitor.MonitorInfo info = null)
        {
            this.bIsCommandFromCli = bIsCommandFromCli;
            bIsTriggerFromNewMonitorConnected = false;
            Export(filePath, info);
        }
        /// <summary>
        /// Resolves and checks the target path on the calling thread, then writes the file on a
        /// worker thread that holds lockImportExportThread. A null filePath opens the save dialog,
        /// and cancelling it ends the call without raising any event.
        /// </summary>
        private void Export(string filePath = null, Monitor.MonitorInfo info = null)
        {
            isImportRequirePermission = DDMUserSettings.isImportRequirePermission();
            // An export also clears the import running guard and the cached owner window.
            bIsImportRunning = false;
            currentActivedWindow = null;
            string errorMsg = "";
            System.Windows.Forms.DialogResult result = System.Windows.Forms.DialogResult.OK;
            if (filePath == null)
            {
                result = MISC.CreateFileToExport(ref filePath, JSON_FILE_FILTER);
            }
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // A bad path is reported through the import status event under
                // ImportExportHasInvalidCharacters, so export failures use the same message path
                // as import failures.
                if (FileUtils.IsFilePathContainsInvalidChar(filePath))
                {
                    TriggerOnImportStatusChangeEvent(ImportStatus.ImportExportHasInvalidCharacters, null, 0, 0, filePath);
                    return;
                }
                string extension = null;
                try
                {
                    // Any other extension is kept and .json is appended: "a.txt" becomes
                    // "a.txt.json", "a" becomes "a.json", and "a.json" stays as it is.
                    extension = Path.GetExtension(filePath);
                    if ((extension == null) || !extension.IsEquals(".json"))
                    {
                        filePath += ".json";
                    }
                }
                catch (Exception ex)
                {
                    // Path.GetExtension throws on some malformed paths. Its message then goes
                    // straight to the export finish handlers.
                    OnExportFinishEvent?.Invoke(ex.Message);
                    return;
                }
                // The length is checked after the suffix has been added, so the path that is
                // measured is the path that gets written.
                if (!FileUtils.CheckFilePathLengthValid(filePath))
                {
                    TriggerOnImportStatusChangeEvent(ImportStatus.ImportExportFilePathLengthLargeThanXCharacters, null, 0, 0, filePath);
                    return;
                }

                try
                {
                    // Removes the earlier toast with the shared tag so an old result or prompt
                    // does not remain next to the new one. A failure here is only logged.
                    ToastNotificationManagerCompat.History.Remove(NOTIFICATION_TAG);
                }
                catch(Exception ep)
                {
                    Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} exception, e = {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ep.Message));
                }
                // The lambda captures the local filePath and info, so later calls cannot change
                // what this worker writes.
                Thread thrdA = new Thread(() => {
                    lock (lockImportExportThread)
                    {
                        // Stored inside the lock, so getFilePath reports the file of the run that
                        // is writing now.
                        this.filePath = filePath;
                        string tmpName = "";
                        string tmpServiceTag = "";
                        // By default the export uses the monitor the controller has selected. A
                        // given info replaces the index, the model and the service tag.
                        int monIDX = ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx;
                        if (info == null)
                        {
                            tmpName = MISC.GetCurrentModelName();
                            tmpServiceTag = MISC.GetCurrentServiceTag();
                        }
                        else
                        {
                            monIDX = MISCEX.GetMonitorIndex(info);
                            tmpName = info.name;
                            tmpServiceTag = info.ServiceTag;
                        }
                        // The export needs both the model name and the service tag. If either is
                        // empty, it fails with a fixed message.
                        if (!string.IsNullOrEmpty(tmpName) && !string.IsNullOrEmpty(tmpServiceTag))
                        {
                            // An empty string from ExportToFile means success. With no CLI set the
                            // result is null, and the check below does not count null as success.
                            errorMsg = GetCli()?.ExportToFile(monIDX, tmpName, tmpServiceTag, filePath);
                            // set monitor imported if export ok.
                            if ((errorMsg != null) && (errorMsg.Length == 0))
                            {
                                // After a successful export the model's imported marks are reset
                                // and this monitor's service tag is marked.
                                // serviceTagInModelImportTxt then reports the exporting monitor as
                                // already imported.
                                DDMSettings.clearMonitorSetttingsImported(tmpName, false);
                                DDMSettings.setMonitorSetttingsImported(tmpName, tmpServiceTag, false);
                            }
                        }
                        else
                        {
                            errorMsg = "Unhandle modelName or serviceTag";
                        }
                        // Raised inside the lock on the worker thread. Handlers must move UI work
                        // to the dispatcher themselves.
                        OnExportFinishEvent?.Invoke(errorMsg);
                    }
                });
                thrdA.Start();
            }
        }
        #endregion

        #region  ImportSettings

        /// <summary>
        /// Public import entry. If a run is already applying settings, it only logs and returns.
        /// Otherwise it records where the request came from and clears the new-monitor flag.
        /// </summary>
        internal void Import(bool bIsCommandFromCli, string filePath = null)
        {
            if (IsImportRunning())
            {
                Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1}, IsImportRunning()={2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, IsImportRunning()));
                return;
            }
            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} IN, bIsCommandFromCli={2}, filePath={3}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, bIsCommandFromCli, filePath));
            this.bIsCommandFromCli = bIsCommandFromCli;
            bIsTriggerFromNewMonitorConnected = false;
            Import(filePath);
        }

        /// <summary>
        /// Checks the file on the calling thread in a fixed order: existence, size, path length,
        /// invalid characters or the executable check, then the extension. The first failure is
        /// reported as a status event. Parsing and the per-monitor pass run on a worker under
        /// lockImportExportThread.
        /// </summary>
        private void Import(string filePath = null)
        {
            isImportRequirePermission = DDMUserSettings.isImportRequirePermission();
            currentActivedWindow = null;
            string errorMsg = "";

            System.Windows.Forms.DialogResult result = System.Windows.Forms.DialogResult.OK;
            if (filePath == null)
            {
                // A null path opens the open dialog. Cancelling ends the call without raising any
                // event.
                result = MISC.OpenFileToImport(ref filePath, JSON_FILE_FILTER);
            }
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                if (string.IsNullOrEmpty(filePath) || (!File.Exists(filePath)))
                {
                    TriggerOnImportStatusChangeEvent(ImportStatus.ImportFileIsNotExist, null, 0, 0, filePath);
                    return;
                }
                if (!FileUtils.IfFileSizeValid(filePath))
                {
                    TriggerOnImportStatusChangeEvent(ImportStatus.ImportFileLargeThanXMB, null, 0, 0, filePath);
                    return;
                }
                else if (!FileUtils.CheckFilePathLengthValid(filePath))
                {
                    TriggerOnImportStatusChangeEvent(ImportStatus.ImportExportFilePathLengthLargeThanXCharacters, null, 0, 0, filePath);
                    return;
                }
                else if (FileUtils.IsFilePathContainsInvalidChar(filePath) || FileUtils.IfFileIsExecutable(filePath))
                {
                    TriggerOnImportStatusChangeEvent(ImportStatus.ImportExportHasInvalidCharacters, null, 0, 0, filePath);
                    return;
                }
                else
                {
                    try
                    {
                        // Unlike Export, a wrong extension is rejected, not corrected. An
                        // exception from the extension lookup counts as the same failure.
                        string extension = Path.GetExtension(filePath);
                        if ((extension == null) || !extension.IsEquals(".json"))
                        {
                            TriggerOnImportStatusChangeEvent(ImportStatus.ImportFileInvalidExtension, null, 0, 0, filePath);
                            return;
                        }
                    }
                    catch (Exception)
                    {
                        TriggerOnImportStatusChangeEvent(ImportStatus.ImportFileInvalidExtension, null, 0, 0, filePath);
                        return;
                    }
                }
                try
                {
                    ToastNotificationManagerCompat.History.Remove(NOTIFICATION_TAG);
                }
                catch (Exception ep)
                {
                    Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} exception, e = {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ep.Message));
                }
                // Stored before the worker starts, so the CLI result lines can name the file even
                // if the worker fails early.
                this.filePath = filePath;
                Thread thrdA = new Thread(() => {
                    lock (lockImportExportThread)
                    {
                        // ImportFromFile fills ass through ref, and an empty string means the file
                        // parsed.
                        errorMsg = GetCli().ImportFromFile(filePath, ref ass);
                        // Copies the controller's monitor list into infos. Loop starts from index
                        // 0 of this copy, while info is the selected monitor, which the model
                        // check uses.
                        MonitorInfo[] miss = ClassMonitorControllerBase.GetInstance().MonitorInfos;
                        int monIDX = -1;
                        MonitorInfo info = null;
                        if (miss != null)
                        {
                            infos = new List<MonitorInfo>(miss);
                            monIDX = ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx;
                            info = infos[monIDX];
                        }
                        else
                        {
                            // With no monitors, infos stays null and Loop later rebuilds it from
                            // MISCEX.GetMonitorInfos.
                            infos = null;
                        }
                        if (errorMsg.Length == 0)
                        {
                            // Goes on when the file's model equals the selected monitor's name, or
                            // when no monitor is connected at all. Example: file model "A",
                            // selected monitor "B", monitors attached: the mismatch status is
                            // raised instead. With no selected monitor, key is null and Equals
                            // returns false.
                            string ModelName = ass.MonitorSettings.Model;
                            bool isAnyMonitorConnected = MISCLibrary.IsAnyMonitorConnected();
                            // Resets the model's imported marks before the pass, so monitors of
                            // this model that were marked earlier are handled again.
                            DDMSettings.clearMonitorSetttingsImported(ModelName, false);
                            var key = info?.name;
                            if (ModelName.Equals(key) || (!isAnyMonitorConnected))
                            {
                                Loop();
                            }
                            else
                            {
                                // For the mismatch status, ShowImportModelNotMatch runs Loop
                                // afterwards, so monitors of the file's model in infos are still
                                // visited. If no handler is attached, the worker returns.
                                if (!TriggerOnImportStatusChangeEvent(ImportStatus.ImportModelNotMatch, info, 0, monIDX, ModelName))
                                {
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // The console line always uses the English text, while the status
                            // event leads to the localized message in the UI.
                            string msg = LanguageLibrary.GetLocalizationString("MMSImportFileCorrupted", DDMUserSettings.Languages.English);
                            ConsoleWriteLine(msg);
                            TriggerOnImportStatusChangeEvent(ImportStatus.ImportFileIsCorrupt, processInfo, 0, monIDX, null);
                        }
                    }
                });
                thrdA.Start();
            }
        }

        #endregion
        #region CheckingConfig
        /// <summary>
        /// Looks for a stored per-model file for each connected monitor. For the first monitor
        /// whose service tag is not yet marked imported, it loads the file into ass and either
        /// applies it or asks; the other monitors stay in infos for Loop. The scan runs on a worker
        /// that does not take lockImportExportThread.
        /// </summary>
        internal void NewMonitorConnected()
        {
            if (IsImportRunning())
            {
                Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1}, IsImportRunning()={2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, IsImportRunning()));
                return;
            }
            isImportRequirePermission = DDMUserSettings.isImportRequirePermission();
            bIsTriggerFromNewMonitorConnected = true;
            Thread thrdA = new Thread(() => {
                var miss = MISCEX.GetMonitorInfos();
                if (miss != null)
                {
                    // infos is the shared queue: whatever is left in it after the returns below is
                    // what Loop visits next.
                    infos = new List<Monitor.MonitorInfo>(miss);
                    if (infos != null &&infos.Count > 0)
                    {
                        while (infos.Count > 0)
                        {
                            processInfo = infos[0];
                            infos.RemoveAt(0);
                            // A monitor with no <model>.json in the import folder is dropped from
                            // the queue.
                            if (MonitorModelJsonExist(processInfo))
                            {
                                DDMAppSettings appSettings = null;
                                DDMUserSettings userSettings = null;
                                DDMMonitorSettings monitorSettings = null;
                                string SGusrPth = Path.Combine(ProgramDataHandler.UserProfilePth, "ApplicationSettingsImport");
                                string filePath = Path.Combine(SGusrPth, processInfo.name + ".json");
                                // If the stored file cannot be read, the corrupt-file message is
                                // shown and the scan goes on to the next monitor.
                                if (DDMSettings.getSettingsforImport(filePath, ref appSettings, ref userSettings, ref monitorSettings))
                                {
                                    EDIDParser edidParser = new EDIDParser();
                                    string serviceTag = edidParser.GetServiceTag(processInfo.edid);
                                    // A monitor already marked imported for its model and EDID
                                    // service tag is skipped, so reconnecting it does not repeat
                                    // the import.
                                    if (!serviceTagInModelImportTxt(processInfo))
                                    {
                                        ass = new DDMSettings(appSettings, userSettings, monitorSettings);
                                        bool isApplicationSettingsImportDoNotPrompt = DDMMonitorSettings.isApplicationSettingsImportDoNotPrompt(ass.MonitorSettings.Model);
                                        // The file is applied without asking when permission is
                                        // not required, or when it is required and the model has
                                        // the do-not-prompt flag. Only the remaining case shows a
                                        // Yes/No prompt, and its answer reaches
                                        // HasNotifiedTheSameServiceTag.
                                        if (isImportRequirePermission)
                                        {
                                            if (isApplicationSettingsImportDoNotPrompt)
                                            {
                                                HasNotifiedTheSameServiceTag(true);
                                                return;
                                            }
                                            else
                                            {
                                                // The prompt joins two resource strings with a line
                                                // break and puts the monitor name in place of xxxx.
                                                string msg = LanguageLibrary.FindResourceString("ApplicationSettingsANewMonitorisDetected");
                                                msg += "\r\n" + LanguageLibrary.FindResourceString("ApplicationSettingsDoYouWantToImportForEaseUse");
                                                msg = msg?.Replace("xxxx", processInfo.name);
                                                ShowApplicationSettingsImportDoYouWantToImportForEaseOfUse(msg, processInfo);
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            HasNotifiedTheSameServiceTag(true);
                                            return;
                                        }
                                    }
                                }
                                else
                                {
                                    ShowApplicationSettingsFileCorrupt();
                                }
                            }
                        }
                        // Reached when a non-empty list has been scanned without starting an
                        // import. The guard is cleared so later triggers are accepted.
                        bIsImportRunning = false;
                    }
                }
            });
            thrdA.Start();
        }

        /// <summary>
        /// True when the monitor's model and the service tag read from its EDID are already marked
        /// imported. Any exception gives false, which lets the import go ahead.
        /// </summary>
        private bool serviceTagInModelImportTxt(MonitorInfo info)
        {
            bool ret = false;
            try
            {
                string model = info.name;
                EDIDParser edidParser = new EDIDParser();
                string serialNumber = edidParser.GetServiceTag(info.edid);
                ret = DDMSettings.isMonitorSetttingsImported(model, serialNumber, false);
            }
            catch (Exception e)
            {
                Log(string.Format("{0} {1} exception, e = {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return ret;
        }
        /// <summary>
        /// True when the import folder holds a file named after the monitor's model with .json
        /// added. A null info or any exception gives false.
        /// </summary>
        private bool MonitorModelJsonExist(MonitorInfo info)
        {
            bool ret = false;
            try
            {
                if (info == null)
                {
                    return false;
                }
                string model = info.name;
                string SGusrPth = Path.Combine(ProgramDataHandler.UserProfilePth, "ApplicationSettingsImport");
                string modelFilePath = Path.Combine(SGusrPth, model + ".json");
                ret = File.Exists(modelFilePath);
            }
            catch (Exception e)
            {
                Log(string.Format("{0} {1} exception, e = {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return ret;
        }
        /// <summary>
        /// Drives the import monitor by monitor. It waits for the system to settle, takes the next
        /// monitor from infos and, when the monitor's model matches ass, applies at once, uses the
        /// stored answer or prompts. A mismatch recurses to the next monitor, and an empty queue
        /// ends the run. Example: infos [A, B, C], ass for B's model: A is popped and recursion
        /// reaches B, which is applied or prompted. B's chain calls Loop, which pops C, recurses on
        /// the mismatch and finds the queue empty.
        /// </summary>
        internal void Loop()
        {
            try
            {
                var infosMISCRX = MISCEX.GetMonitorInfos();
                Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1}, infosMISCRX={2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, infosMISCRX?.Length));
                // Does nothing when no settings are loaded.
                if (ass != null)
                {
                    int iRetry = 0;
                    // Waits up to 60 tries, one second apart, for a non-empty monitor list, a
                    // Ready background status, no pending display change and VCP access. The
                    // monitor list is read again on each retry.
                    while (iRetry < 60)
                    {
                        var status = NotifyIconHandler.status;
                        var gdsc = ClassVcpEngine.GetDisplaySettingsChanged();
                        var vcpaviable = ClassVcpEngine.GetVCPAviable();
                        if (((infosMISCRX == null || infosMISCRX.Length == 0) || (status != MainBackgroundStatus.Ready)) || gdsc || (!vcpaviable))
                        {
                            infosMISCRX = MISCEX.GetMonitorInfos();
                            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1}, infosMISCRX={2}, status={3}, gdsc={4}, VCPAviable={5}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, infosMISCRX?.Length, status, gdsc, vcpaviable));
                            iRetry++;
                            Thread.Sleep(1000);
                            continue;
                        }
                        Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1}, Loop normal running.", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
                        // To make sure that ifths ss is import by command line tools directly, not from UI.
                        if (infos == null)
                            infos = new List<Monitor.MonitorInfo>(infosMISCRX);
                        // An empty queue means every monitor has been visited, so the run ends
                        // here.
                        if (infos.Count == 0)
                        {
                            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} IsSettingsChange 1 IN", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
                            IsSettingsChange();
                        }
                        else
                        {
                            // Waits up to 30 more seconds for readiness, then goes on whether or
                            // not it came.
                            int iRetryInfo = 30;
                            while ((iRetryInfo--) > 0)
                            {
                                if ((NotifyIconHandler.status != MainBackgroundStatus.Ready)
                                    || ClassVcpEngine.GetDisplaySettingsChanged()
                                    || (!ClassVcpEngine.GetVCPAviable()))
                                {
                                    Thread.Sleep(1000);
                                    continue;
                                }
                                break;
                            }
                            // The head is removed before it is handled, so each monitor is visited
                            // once per run.
                            processInfo = infos[0];
                            infos.RemoveAt(0);
                            if (processInfo != null)
                            {
                                // Only a monitor whose name equals the file's model is handled;
                                // any other recurses to the next one.
                                if (ass.MonitorSettings.Model.Equals(processInfo.name))
                                {
                                    // Without permission the file is applied at once.
                                    if (!isImportRequirePermission)
                                    {
                                        HasNotifiedTheSameServiceTag(true);
                                    }
                                    else
                                    {
                                        bool isApplicationSettingsImportDoNotPrompt = DDMMonitorSettings.isApplicationSettingsImportDoNotPrompt(ass.MonitorSettings.Model);
                                        // For new-monitor runs with the do-not-prompt flag, the
                                        // answer stored by the earlier dialog through
                                        // setApplicationSettingsImportYesOrNo decides. Otherwise
                                        // the question is sent as a status event.
                                        if (bIsTriggerFromNewMonitorConnected)
                                        {
                                            if (isApplicationSettingsImportDoNotPrompt)
                                            {
                                                bool isYes = DDMMonitorSettings.isApplicationSettingsImportYesOrNo(processInfo.name);
                                                HasNotifiedTheSameServiceTag(isYes);
                                            }
                                            else
                                            {
                                                string msg = LanguageLibrary.FindResourceString("ApplicationSettingsANewMonitorisDetected");
                                                msg += "\r\n" + LanguageLibrary.FindResourceString("ApplicationSettingsDoYouWantToImportForEaseUse");
                                                msg = msg?.Replace("xxxx", processInfo.name);
                                                TriggerOnImportStatusChangeEvent(ImportStatus.ApplicationSettingsDoYouWantToImportForEaseOfUse, processInfo, 0, 0, msg);
                                            }
                                        }
                                        else
                                        {
                                            // For file imports, a monitor whose EDID service tag
                                            // equals the file's gets the same-unit prompt, or is
                                            // applied directly when prompts are off for the model.
                                            // Any other monitor of that model gets the new-monitor
                                            // prompt, or is applied directly.
                                            EDIDParser edidParser = new EDIDParser();
                                            string serviceTag = edidParser.GetServiceTag(processInfo.edid);
                                            string msg = "";
                                            if (serviceTag.Equals(ass.MonitorSettings.ServiceTag))
                                            {
                                                if (!isApplicationSettingsImportDoNotPrompt)
                                                {
                                                    msg = LanguageLibrary.FindResourceString("ApplicationSettingsTheSameMonitorIsDetected");
                                                    msg = msg?.Replace("xxxx", processInfo.name);
                                                    TriggerOnImportStatusChangeEvent(ImportStatus.ApplicationSettingsHasNotifiedTheSameServiceTag, processInfo, 0, 0, msg);
                                                }
                                                else
                                                {
                                                    HasNotifiedTheSameServiceTag(true);
                                                }

                                            }
                                            else
                                            {
                                                if (isApplicationSettingsImportDoNotPrompt)
                                                {
                                                    HasNotifiedTheSameServiceTag(true);
                                                    // This return leaves the retry loop before the final
                                                    // break; HasNotifiedTheSameServiceTag has already
                                                    // continued the run.
                                                    return;
                                                }
                                                msg = LanguageLibrary.FindResourceString("ApplicationSettingsANewMonitorisDetected");
                                                msg += "\r\n" + LanguageLibrary.FindResourceString("ApplicationSettingsDoYouWantToImportForEaseUse");
                                                msg = msg?.Replace("xxxx", processInfo.name);
                                                TriggerOnImportStatusChangeEvent(ImportStatus.ApplicationSettingsDoYouWantToImportForEaseOfUse, processInfo, 0, 0, msg);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Recursion that skips a monitor of another model. It runs the
                                    // readiness wait again on the shorter queue.
                                    Loop();
                                }
                            }
                        }
                        // Leaves the retry loop after one handled attempt, so only 60 failed tries
                        // reach the check below.
                        break;
                    }
                    // After 60 failed readiness checks the run ends as if the queue were empty.
                    if (!(iRetry < 60))
                    {
                        Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1}, iRetry={2}, IsSettingsChange() IN", this.GetType().Name, MethodBase.GetCurrentMethod().Name, iRetry));
                        IsSettingsChange();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, string.Format("{0} Loop exception, e = {1}", this.GetType().Name, ex.Message));
            }
        }
        /// <summary>
        /// Acts on the answer for processInfo. Null skips the monitor. False marks it imported
        /// without changing anything and moves on. True marks it, records that monitor settings
        /// were applied and starts ApplyVCPs. A null ass reports failure for the monitor instead.
        /// </summary>
        internal void HasNotifiedTheSameServiceTag(bool? isYes)
        {
            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} IN, isYes={2}, processInfo.name={3}, ass.MonitorSettings.Model={4}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, isYes, processInfo?.name, ass?.MonitorSettings?.Model));
            if (ass == null)
            {
                Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Test 01"));
                string msgFMT = LanguageLibrary.FindResourceString("ApplicationSettingsImportToFails");
                msgFMT = msgFMT?.Replace("xxxx", processInfo?.name);
                TriggerOnImportStatusChangeEvent(ImportStatus.ApplicationSettingsImportToFails, processInfo, 0, 0, msgFMT);
                return;
            }
            if ((processInfo == null) || (ass == null))
            {
                // A null processInfo skips to the next monitor.
                Loop();
                return;
            }
            EDIDParser edidParser = new EDIDParser();
            string serviceTag = edidParser.GetServiceTag(processInfo.edid);
            if (!isYes.HasValue)
            {
                Loop();
            }
            else if (isYes == false)
            {
                // Marking the monitor on No keeps NewMonitorConnected from asking again when the
                // monitor reconnects.
                DDMSettings.setMonitorSetttingsImported(ass.MonitorSettings.Model, serviceTag, false);
                Loop();
            }
            else if (isYes == true)
            {
                // Set before anything is written, so IsSettingsChange reports OK instead of
                // no-monitor even if a later step fails.
                bIsMonitorSettngsApplied = true;
                // The monitor is marked before its values are written, so it counts as imported
                // even if a later step fails.
                DDMSettings.setMonitorSetttingsImported(ass.MonitorSettings.Model, serviceTag, false);
                ApplyVCPs();
            }
        }
        /// <summary>
        /// Toast action path that goes straight to the restart message.
        /// </summary>
        private void HasNotifiedApplicationSettingsImportCleanEasyMemorySettings()
        {
            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} IN", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
            ShowApplicationSettingsDDMRestart();
        }
        /// <summary>
        /// Writes the file's VCP values to processInfo on a new thread, then runs the settings
        /// chain. Values are sorted into buckets and written in a fixed order: resetVCPsList, then
        /// luminanceList, then presetModeList, then zeroizeceList.
        /// </summary>
        private void ApplyVCPs()
        {
            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} IN", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
            // Marks the run busy, so Import and NewMonitorConnected refuse to start until a
            // result, error or restart path clears the guard.
            bIsImportRunning = true;
            Thread thrdA = new Thread(() => {
                try
                {
                    if (ass == null)
                    {
                        Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Test 02"));
                        string msg = LanguageLibrary.FindResourceString("ApplicationSettingsImportToFails");
                        msg = msg?.Replace("xxxx", processInfo.name);
                        TriggerOnImportStatusChangeEvent(ImportStatus.ApplicationSettingsImportToFails, processInfo, 0, 0, msg);
                        return;
                    }
                    if (processInfo == null)
                    {
                        Loop();
                        return;
                    }
                    List<VCP> VCPs = ass.MonitorSettings.VCPs;
                    Queue<VCP> vcpsTmp = new Queue<VCP>(VCPs);
                    List<VCP> resetVCPsList = new List<VCP>();
                    List<VCP> presetModeList = new List<VCP>();
                    List<VCP> luminanceList = new List<VCP>();
                    List<VCP> zeroizeceList = new List<VCP>();
                    bool IsSetVCPSuccess = true;
                    int InputSourceRespect= 0;
                    // Values are processed only for monitors whose bLimitedSW is Fussion. For any
                    // other monitor nothing is written and IsSetVCPSuccess stays true, so the
                    // chain goes on.
                    if (processInfo.bLimitedSW == LimitedSWType.Fussion)
                    {
                        while (vcpsTmp.Count > 0)
                        {
                            VCP vcpTmp = vcpsTmp.Dequeue();
                            int iRetry2 = 0;
                            // Before each value, waits up to 60 seconds for readiness, then looks
                            // processInfo up again by service tag so the writes use the current
                            // monitor object.
                            while (iRetry2 < 60)
                            {
                                var status = NotifyIconHandler.status;
                                var gdsc = ClassVcpEngine.GetDisplaySettingsChanged();
                                var vcpaviable = ClassVcpEngine.GetVCPAviable();
                                if ((status != MainBackgroundStatus.Ready)
                                    || gdsc || (!vcpaviable))
                                {
                                    Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1}, status={2}, gdsc={3}, VCPAviable={4}, iRetry={5}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, status, gdsc, vcpaviable, iRetry2));
                                    iRetry2++;
                                    Thread.Sleep(1000);
                                    continue;
                                }
                                else
                                {
                                    processInfo = MISCLibrary.GetMonitorInfoByServiceTag(processInfo.ServiceTag);
                                    if (processInfo == null)
                                    {
                                        Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1}, GetMonitorInfoByServiceTag()=null", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
                                        // When the monitor can no longer be found, Int32.MaxValue
                                        // makes the check below treat the value as timed out.
                                        iRetry2 = Int32.MaxValue;
                                    }
                                    break;
                                }
                            }
                            // A timeout drops this value and marks the whole pass as failed, but
                            // the remaining values are still tried.
                            if (!(iRetry2 < 60))
                            {
                                IsSetVCPSuccess = false;
                                continue;
                            }
                            // Sorts the value by code. The first group of codes and the three
                            // color preset codes are skipped. 0x10, 0x12 and 0xF4 go to
                            // presetModeList, 0x16, 0x18 and 0x1A to luminanceList, 0x87 and a
                            // changed 0x60 to resetVCPsList, 0xE9 and 0xEA to zeroizeceList. All
                            // other codes are written at once.
                            switch (vcpTmp.Code)
                            {
                                case 0x02:
                                case 0x04:
                                case 0x05:
                                case 0x08:
                                case 0x52:
                                case 0x67:
                                case 0x68:
                                case 0xF1:
                                case 0xF2:
                                    break;
                                case 0x10:
                                case 0x12:
                                    presetModeList.Add(vcpTmp);
                                    break;
                                case 0x16:
                                case 0x18:
                                case 0x1A:
                                    luminanceList.Add(vcpTmp);
                                    break;
                                case 0x87:
                                    resetVCPsList.Add(vcpTmp);
                                    break;
                                case 0xEA:
                                    zeroizeceList.Add(vcpTmp);
                                    break;
                                case ColorPresetModeStruct.VCP_NoneStandardColorTempAdjustment:
                                case ColorPresetModeStruct.VCP_ColorPresetMode:
                                case ColorPresetModeStruct.VCP_StandardColorTempAdjustment:
                                    break;
                                // Maps the stored value through VCPE2 to a key and sets
                                // ColorPreset to 12. It then queues in luminanceList a write of
                                // the color preset, standard or non-standard color temperature
                                // code, using the first of VCPDC, VCPF0 and VCP14 that contains
                                // the key. A value missing from VCPE2 writes nothing.
                                case ColorPresetModeStruct.VCP_InputSourcePriority:
                                    if (ColorPresetModeStruct.VCPE2.ContainsKey(vcpTmp.Value[0]))
                                    {
                                        MISCEX.SetVCP(processInfo, VcpTypes.ColorPreset, 12);
                                        string VCPE2Key = ColorPresetModeStruct.VCPE2[vcpTmp.Value[0]];
                                        if (ColorPresetModeStruct.VCPDC.ContainsKey(VCPE2Key))
                                        {
                                            byte presetMode = ColorPresetModeStruct.VCPDC[VCPE2Key];
                                            VCP tmp = new VCP(ColorPresetModeStruct.VCP_ColorPresetMode, presetMode);
                                            luminanceList.Add(tmp);
                                        }
                                        else if (ColorPresetModeStruct.VCPF0.ContainsKey(VCPE2Key))
                                        {
                                            byte presetMode = ColorPresetModeStruct.VCPF0[VCPE2Key];
                                            VCP tmp = new VCP(ColorPresetModeStruct.VCP_StandardColorTempAdjustment, presetMode);
                                            luminanceList.Add(tmp);
                                        }
                                        else if (ColorPresetModeStruct.VCP14.ContainsKey(VCPE2Key))
                                        {
                                            byte presetMode = ColorPresetModeStruct.VCP14[VCPE2Key];
                                            VCP tmp = new VCP(ColorPresetModeStruct.VCP_NoneStandardColorTempAdjustment, presetMode);
                                            luminanceList.Add(tmp);
                                        }
                                    }
                                    break;
                                case 0x60:
                                    // Only the low byte is compared and written. Example: a stored
                                    // 0x0F11 becomes 0x11. If the current input reads 0x1211, its
                                    // low byte 0x11 matches and nothing is queued. A failed read
                                    // queues the value.
                                    vcpTmp.Value[0] = vcpTmp.Value[0] & 0xFF;
                                    int pValue = 0;
                                    int pLimitedMax = 0;
                                    if (MISCEX.GetVCP(processInfo, VcpTypes.InputSourceNow, ref pValue, ref pLimitedMax))
                                    {
                                        if ((pValue & 0xFF) == vcpTmp.Value[0])
                                        {
                                            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} current main input is equal as vcp.Value[0]", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
                                            break;
                                        }
                                    }
                                    resetVCPsList.Add(vcpTmp);
                                    break;
                                case 0xE9:
                                    zeroizeceList.Add(vcpTmp);
                                    break;
                                case 0xF4:
                                    presetModeList.Add(vcpTmp);
                                    break;
                                default:
                                    try
                                    {
                                        // The 0x66 value is kept in InputSourceRespect, and its
                                        // 0x02 bit later suppresses the 0x10 write.
                                        if (vcpTmp.Code == 0x66)
                                        {
                                            InputSourceRespect = vcpTmp.Value[0];
                                        }
                                        // The code is cast through byte, so only its low eight
                                        // bits select the VcpTypes value. A failed direct write is
                                        // queued in luminanceList for a second try through vsvs.
                                        // Exceptions are swallowed so one bad value does not stop
                                        // the rest.
                                        VcpTypes vcp = (VcpTypes)(byte)vcpTmp.Code;
                                        bool vcpRet = MISCEX.SetVCP(processInfo, vcp, vcpTmp.Value[0]);
                                        if (!vcpRet)
                                        {
                                            luminanceList.Add(vcpTmp);
                                            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} failed, vcp = {2}, value = {3}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, vcp, vcpTmp.Value[0]));
                                        }
                                    }
                                    catch { }
                                    break;
                            }

                        }

                        // Queued writes go through vsvs in this order. Each write's exception is
                        // swallowed, so one failure neither stops the others nor affects
                        // IsSetVCPSuccess.
                        foreach (VCP vcp in resetVCPsList)
                        {
                            try
                            {
                                vsvs.VCPSet(processInfo, (VcpTypes)(byte)vcp.Code, vcp.Value[0]);
                            }
                            catch { }
                        }
                        foreach (VCP vcp in luminanceList)
                        {
                            try
                            {
                                switch (vcp.Code)
                                {
                                    case 0x16:
                                    case 0x18:
                                    case 0x1A:
                                        // Codes 0x16, 0x18 and 0x1A use the VCPSet overload with
                                        // four arguments and pass the value twice.
                                        vsvs.VCPSet(processInfo, (VcpTypes)(byte)vcp.Code, vcp.Value[0], vcp.Value[0]);
                                        break;
                                    case 0xEA:
                                        // A code with several values writes each element of Value
                                        // in turn.
                                        foreach (int value in vcp.Value)
                                        {
                                            vsvs.VCPSet(processInfo, (VcpTypes)(byte)vcp.Code, value);
                                        }
                                        break;
                                    default:
                                        vsvs.VCPSet(processInfo, (VcpTypes)(byte)vcp.Code, vcp.Value[0]);
                                        break;
                                }
                            }
                            catch { }
                        }
                        foreach (VCP vcp in presetModeList)
                        {
                            try
                            {
                                switch (vcp.Code)
                                {
                                    case 0x10:
                                        // Example: InputSourceRespect 2 gives 2 & 0x02 = 2, so the
                                        // 0x10 write is skipped. A value of 0 or 1 lets it
                                        // through.
                                        if ((InputSourceRespect & 0x02) <= 0)
                                        {
                                            vsvs.VCPSet(processInfo, (VcpTypes)(byte)vcp.Code, vcp.Value[0], vcp.Value[0]);
                                        }
                                        break;
                                    case 0x12:
                                        vsvs.VCPSet(processInfo, (VcpTypes)(byte)vcp.Code, vcp.Value[0], vcp.Value[0]);
                                        break;
                                    case 0xF4:
                                        foreach (int value in vcp.Value)
                                        {
                                            vsvs.VCPSet(processInfo, (VcpTypes)(byte)vcp.Code, value);
                                        }
                                        break;
                                    default:
                                        vsvs.VCPSet(processInfo, (VcpTypes)(byte)vcp.Code, vcp.Value[0]);
                                        break;
                                }
                            }
                            catch { }
                        }
                        foreach (VCP vcp in zeroizeceList)
                        {
                            try
                            {
                                switch (vcp.Code)
                                {
                                    case 0xEA:
                                        foreach (int value in vcp.Value)
                                        {
                                            vsvs.VCPSet(processInfo, (VcpTypes)(byte)vcp.Code, value);
                                        }
                                        break;
                                    default:
                                        vsvs.VCPSet(processInfo, (VcpTypes)(byte)vcp.Code, vcp.Value[0]);
                                        break;
                                }

                            }
                            catch { }
                        }
                    }
                    // After a failed pass the run moves on silently when prompts are off.
                    // Otherwise it reports failure for this monitor, and that message's handler
                    // continues the run.
                    if (!IsSetVCPSuccess)
                    {
                        bool isApplicationSettingsImportDoNotPrompt = DDMMonitorSettings.isApplicationSettingsImportDoNotPrompt(ass.MonitorSettings.Model);
                        if ((!isImportRequirePermission) || isApplicationSettingsImportDoNotPrompt)
                        {
                            Loop();
                        }
                        else
                        {
                            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Test 03"));
                            string msgFMT = LanguageLibrary.FindResourceString("ApplicationSettingsImportToFails");
                            msgFMT = msgFMT?.Replace("xxxx", processInfo.name);
                            TriggerOnImportStatusChangeEvent(ImportStatus.ApplicationSettingsImportToFails, processInfo, 0, 0, msgFMT);
                        }
                    }
                    else
                    {
                        // this duration is letting monitor's firmware sync
                        Thread.Sleep(10000);
                        // The chain that follows runs on this same worker thread.
                        ApplyResolutionAndFrameRateToHost();
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} exception, e = {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
                }
            });
            thrdA.Start();
        }
        /// <summary>
        /// Passes straight to ApplyApplicationSettings. Resolution and refresh rate are written
        /// later, by importSpecificMonitorSettings.
        /// </summary>
        private void ApplyResolutionAndFrameRateToHost()
        {
            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} IN", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
            ApplyApplicationSettings();
        }
        /// <summary>
        /// Applies the file's application settings once per run. When another matching monitor gets
        /// here, the flag skips the work and the chain goes on. A failure moves to the next monitor
        /// when prompts are off, or raises the failure status.
        /// </summary>
        private void ApplyApplicationSettings()
        {
            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} IN", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
            bool ret = true;
            if (ass == null)
            {
                ret = false;
            }
            if (ret && (!bIsApplicationSettingsApplied))
            {
                // importSpecificAppSettings returns true, so the outcome depends on
                // DDMAppSettings.importAppSettings.
                ret = importSpecificAppSettings(ass.AppSettings);
                ret &= DDMAppSettings.importAppSettings(ass.AppSettings);
            }
            if (ret)
            {
                bIsApplicationSettingsApplied = true;
                ApplyUserSettings();
            }
            else
            {
                if (!isImportRequirePermission)
                {
                    Loop();
                }
                else
                {
                    Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Test 04"));
                    string msgFMT = LanguageLibrary.FindResourceString("ApplicationSettingsImportToFails");
                    msgFMT = msgFMT?.Replace("xxxx", processInfo.name);
                    TriggerOnImportStatusChangeEvent(ImportStatus.ApplicationSettingsImportToFails, processInfo, 0, 0, msgFMT);
                }                
            }
        }
        /// <summary>
        /// The same once-per-run pattern for user settings, followed by ApplyMonitorSettings.
        /// </summary>
        private void ApplyUserSettings()
        {
            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} IN", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
            bool ret = true;
            showEAMMessage = false;
            if (ass == null)
            {
                ret = false;
            }
            if (ret && (!bIsUserSettingsApplied))
            {
                // Example: two local profiles and a successful import give showEAMMessage true. No
                // local profiles, or a failed import, give false.
                showEAMMessage = DDMUserSettings.getProfiles().Count > 0;
                ret = importSpecificUserSettings(ass.UserSettings);
                ret &= DDMUserSettings.importUserSettings(ass.UserSettings);
                showEAMMessage &= ret;
            }
            if (ret)
            {
                bIsUserSettingsApplied = true;
                ApplyMonitorSettings();
            }
            else
            {
                if (!isImportRequirePermission)
                {
                    Loop();
                }
                else
                {
                    Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Test 05"));
                    string msgFMT = LanguageLibrary.FindResourceString("ApplicationSettingsImportToFails");
                    msgFMT = msgFMT?.Replace("xxxx", processInfo.name);
                    TriggerOnImportStatusChangeEvent(ImportStatus.ApplicationSettingsImportToFails, processInfo, 0, 0, msgFMT);
                }                
            }
        }
        /// <summary>
        /// Applies the monitor settings to processInfo for every matching monitor, then the display
        /// configuration, then sorts out the layout and profile records. Success marks the monitor
        /// and continues the run.
        /// </summary>
        private void ApplyMonitorSettings()
        {
            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} IN", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
            bool ret = true;
            if (ass == null)
            {
                ret = false;
            }
            if (ret)
            {   
                string serialNumber = ass.MonitorSettings.ServiceTag;
                EDIDParser edidParser = new EDIDParser();
                // The file's service tag is replaced by the connected monitor's EDID tag for this
                // call only, so the stored record belongs to the connected unit. Restoring it
                // afterwards keeps later comparisons in Loop working against the file's tag.
                ass.MonitorSettings.ServiceTag = edidParser.GetServiceTag(processInfo.edid); // replace by real service tag.
                ret = DDMMonitorSettings.importMonitorSettings(ass.MonitorSettings);
                ass.MonitorSettings.ServiceTag = serialNumber; // recovery it

                ret &= importSpecificMonitorSettings(processInfo, ass.MonitorSettings);
                // Runs even when one of the import steps above failed.
                afterImport();
            }
            if (ret)
            {
                AddMonitorServiceTagToImportedTxt();
            }
            else
            {
                if (!isImportRequirePermission)
                {
                    Loop();
                }else
                {
                    Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Test 06"));
                    string msgFMT = LanguageLibrary.FindResourceString("ApplicationSettingsImportToFails");
                    msgFMT = msgFMT?.Replace("xxxx", processInfo.name);
                    TriggerOnImportStatusChangeEvent(ImportStatus.ApplicationSettingsImportToFails, processInfo, 0, 0, msgFMT);
                }
            }
        }
        /// <summary>
        /// Collects the IDs of the file's layouts and profiles and passes both lists to
        /// sortoutLayoutMRUAndProfiles.
        /// </summary>
        private void afterImport()
        {            
            List<int> layoutIds = new List<int>();
            foreach(CustLayout item in ass.UserSettings.CustLayouts)
                layoutIds.Add(item.ID);
            List<int> eaProfileIds = new List<int>();
            foreach (EAProfile item in ass.UserSettings.Profiles)
                eaProfileIds.Add(item.ID);
            DDMMonitorSettings.sortoutLayoutMRUAndProfiles(layoutIds, eaProfileIds);
        }
        /// <summary>
        /// Marks processInfo imported by model and EDID service tag, closes the UI, then continues
        /// the run. It goes straight to Loop when prompts are off or the model has do-not-prompt.
        /// Otherwise it first records the last imported monitor, for example series S, model M and
        /// tag T give "S_M_T".
        /// </summary>
        private void AddMonitorServiceTagToImportedTxt()
        {
            bool ret = true;
            if (ass == null)
            {
                ret = false;
            }
            if (ret)
            {
                EDIDParser edidParser = new EDIDParser();
                ret = DDMSettings.setMonitorSetttingsImported(processInfo.name, edidParser.GetServiceTag(processInfo.edid), false);
            }
            if (ret)
            {
                ClassMessageBroker.Publish_CloseUI();
                
                bool isApplicationSettingsImportDoNotPrompt = DDMMonitorSettings.isApplicationSettingsImportDoNotPrompt(ass.MonitorSettings.Model);
                if ((!isImportRequirePermission) || isApplicationSettingsImportDoNotPrompt)
                {
                    Loop();
                }
                else
                {
                    string key = MISCLibrary.ClassifyModelSeries(processInfo);
                    DDMUserSettings.setLastImportedMonitor(key + "_" + processInfo.name + "_" + processInfo.ServiceTag);
                    string msg = LanguageLibrary.FindResourceString("ApplicationSettingsMonitorSettingsHaveBeenAppliedToSuccessfully");
                    msg = msg?.Replace("xxx", processInfo.name);
                    // Continues with Loop through ShowApplicationSettingsImport1Success.
                    ShowApplicationSettingsImport1Success(msg, processInfo);
                }            
            }
            else
            {
                if (!isImportRequirePermission)
                {
                    Loop();
                }
                else
                {
                    Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Test 07"));
                    string msgFMT = LanguageLibrary.FindResourceString("ApplicationSettingsImportToFails");
                    msgFMT = msgFMT?.Replace("xxxx", processInfo.name);
                    TriggerOnImportStatusChangeEvent(ImportStatus.ApplicationSettingsImportToFails, processInfo, 0, 0, msgFMT);
                }
            }
        }
        /// <summary>
        /// Ends a run once the queue is empty or readiness timed out. When both the application and
        /// user settings were applied, it restarts at once if prompts are off or the model has
        /// do-not-prompt, or else asks first and returns. Otherwise, or after the restart call
        /// returns, it reports no-monitor when no monitor was applied, or OK when one was and
        /// prompts are on, then clears the running guard.
        /// </summary>
        private void IsSettingsChange()
        {
            if (bIsApplicationSettingsApplied && bIsUserSettingsApplied)
            {
                bool isApplicationSettingsImportDoNotPrompt = DDMMonitorSettings.isApplicationSettingsImportDoNotPrompt(ass.MonitorSettings.Model);
                if ((!isImportRequirePermission) || isApplicationSettingsImportDoNotPrompt)
                {
                    RestartDDM();
                }
                else
                {
                    Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} IN", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
                    ShowApplicationSettingsDDMRestart(processInfo);
                    return;
                }
            }
            if (!bIsMonitorSettngsApplied)
            {
                TriggerOnImportStatusChangeEvent(ImportStatus.ImportNoMonitorImported, processInfo, 0, 0, null);
            }
            else
            {
                if (isImportRequirePermission)
                {
                    // ImportOK with empty text, which the result handlers read as success.
                    TriggerOnImportStatusChangeEvent(ImportStatus.ImportOK, processInfo, 0, 0, "");
                }
            }
            bIsImportRunning = false;
        }

        /// <summary>
        /// Disposes the tray icon and sets DDM_RESTART to 1 in this process's environment before
        /// CliCmdHandler.ForceRestart.
        /// </summary>
        public void RestartDDM()
        {
            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} RestartDDM IN", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
            NotifyIconHandler.GetInstance()?.dispose();
            Environment.SetEnvironmentVariable("DDM_RESTART", "1");
            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} ForceRestart IN", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
            CliCmdHandler.ForceRestart();
            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} RestartDDM OUT", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
        }


        private bool importSpecificAppSettings(DDMAppSettings das)
        {
            bool ret = true;
            return ret;
        }
        /// <summary>
        /// Adjusts the imported user settings before they are stored. Profiles from the file are
        /// cleared, and every ShowMonitorInfo hotkey takes this machine's binding. Example: the
        /// file binds it to one key set and this machine to another; the machine's set is kept.
        /// Always returns true.
        /// </summary>
        private bool importSpecificUserSettings(DDMUserSettings dus)
        {
            dus.Profiles.Clear();
            List<int> vk = new List<int>();
            vk = DDMUserSettings.getHotKey((int)HotkeyFunTable.ShowMonitorInfo);
            foreach (Hotkey hk in dus.Hotkeys)
            {
                if (hk.Function == (int)HotkeyFunTable.ShowMonitorInfo)
                {
                    hk.Keys = vk;
                }
            }
            bool ret = true;
            return ret;
        }

        /// <summary>
        /// For files of version 1.2 or later, waits eight seconds, then writes DPI scale, OS
        /// orientation, OSD rotation, resolution and refresh rate. It starts HDR setup without
        /// waiting, for the monitor MISCEX.GetMonitorInfo returns at that time. Older versions
        /// write nothing. The result is false only when one of these steps throws.
        /// </summary>
        private bool importSpecificMonitorSettings(MonitorInfo info, DDMMonitorSettings dms)
        {
            bool ret = true;
            try
            {
                if (dms.Version >= 1.2)
                {
                    Thread.Sleep(8000);
                    CLI cli = new CLI();
                    ret &= MISCLibrary.SetDisplayConfigSourceDpiScale(info, dms.Display.scale);
                    DisplayConfigRotation tmpDisplayConfigRotation = dms.Display.orientation;
                    ret &= cli.WriteOSOrientation(info, (int)tmpDisplayConfigRotation, true);
                    ret &= cli.RotateOSD(info, (int)tmpDisplayConfigRotation);
                    ret &= MISCLibrary.WriteResolution(info, dms.Display.devmode.dmPelsWidth, dms.Display.devmode.dmPelsHeight);
                    ret &= MISCLibrary.WriteRefreshRate(info, dms.Display.devmode.dmDisplayFrequency);
                    Task task = Task.Run(() => {
                        MonitorInfo info = MISCEX.GetMonitorInfo();
                        MISCLibrary.SetHDRStatus(info, dms.Display.SmartHDR);
                    });
                    ret = true;
                }
            }
            catch (Exception e)
            {
                ret = false;
                Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} exception, e = {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return ret;
        }
        #endregion
        #region Files
        /// <summary>
        /// Last path set by Export or Import; empty before either has run.
        /// </summary>
        internal string getFilePath()
        {
            return filePath;
        }
        #endregion

        #region WorkerThread
        /// <summary>
        /// Delegate for vsvs. It logs when firmware update completion is reported and returns
        /// Int32.MinValue for every job.
        /// </summary>
        private object OnChildDelegate(MessageObject mo)
        {
            object ret = Int32.MinValue;
            switch (mo.job)
            {
                case TargetJob.fwUpdateCompleted:
                    Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1}, RunWorkerCompleted", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
                    break;
            }
            return ret;
        }
        #endregion
        #region StatusHandler
        /// <summary>
        /// Arguments are a status, a monitor that may be null, two integers and a text whose
        /// meaning depends on the status. The text is a file path for file checks, a prompt or
        /// failure message for per-monitor statuses, and an error text for ImportOK.
        /// </summary>
        internal delegate void OnImportStatusChangeHandler(ImportStatus status, MonitorInfo info, int arg1, int arg2, string msg);
        internal static event OnImportStatusChangeHandler OnImportStatusChangeEvent;
        /// <summary>
        /// Raises the event and returns whether any handler was attached. Import uses a false
        /// result to stop its worker.
        /// </summary>
        private bool TriggerOnImportStatusChangeEvent(ImportStatus importNoMonitorImported, MonitorInfo info, int v1, int v2, string p)
        {
            bool ret = false;
            if (OnImportStatusChangeEvent != null)
            {
                OnImportStatusChangeEvent(importNoMonitorImported, info, v1, v2, p);
                ret = true;
            }
            return ret;
        }
        #endregion
        #region  WriteToConsole
        private static void Log(string msg)
        {
            Logger.LogLine(LogLevel.ERROR, msg);
        }
        /// <summary>
        /// Shows the main UI when the app window is hidden: the StartApp target when the popup is a
        /// MainMenu, the MonitorInfo target otherwise.
        /// </summary>
        private void BringoutUI(Window popupWindow = null)
        {
            FormHandler temp = FormHandler.GetInstance();
            if (temp != null)
            {
                if (!temp.APPVisable)
                {
                    if (popupWindow != null)
                    {
                        switch (popupWindow.GetType().Name)
                        {
                            case nameof(MainMenu):
                                ClassMessageBroker.TargetUIShow(HotkeyFunTable.StartApp, true);
                                break;
                            default:
                                ClassMessageBroker.TargetUIShow(HotkeyFunTable.MonitorInfo, true);
                                break;
                        }
                    }else
                    {
                        ClassMessageBroker.TargetUIShow(HotkeyFunTable.MonitorInfo, true);
                    }
                }
            }
        }
        /// <summary>
        /// Result of a file import. It clears the running guard and, when prompts are allowed,
        /// shows success for an empty errorMsg and failure otherwise. CLI and new-monitor runs get
        /// a toast; UI runs get a dialog.
        /// </summary>
        internal void ShowApplicationSettingsImportResult(Monitor.MonitorInfo info, string errorMsg)
        {
            bIsImportRunning = false;
            if(!isImportRequirePermission)
                return;
            string title = "";
            string msg = "";
            if (errorMsg.Length == 0)
            {
                msg = LanguageLibrary.FindResourceString("ApplicationSettingsImportSuccessed");
            }
            else
            {
                title = LanguageLibrary.FindResourceString("Error");
                msg = LanguageLibrary.FindResourceString("ApplicationSettingsImportFailed");
            }
            if (bIsCommandFromCli || bIsTriggerFromNewMonitorConnected)
            {
                // Example: model "M" and tag "T" in test mode give the title "M T"; outside test
                // mode the title is just "M".
                string testModeMonitor = ClassMonitorControllerBase.GetInstance()?.ddmConfig.bTestMode ?? false ? " " + info?.ServiceTag : "";
                title = info?.name + testModeMonitor;
                ToastButtonEx tbe1 = new ToastButtonEx { content = LanguageLibrary.FindResourceString("OK"), toastMsg = errorMsg.Length == 0 ? ToastMsg.ApplicationSettingsImportIsDone : ToastMsg.ApplicationSettingsImportIsFailed };
                ShowToast(NOTIFICATION_TAG, title, msg, tbe1, null);
            }
            else
            {
                string btn0 = LanguageLibrary.FindResourceString("OK");
                ShowDialog("", msg, btn0);
            }
        }
        /// <summary>
        /// Model mismatch. With prompts on, it shows the message and continues with Loop, either
        /// after OK in the dialog or at once on a new thread for the toast. With prompts off it
        /// just continues.
        /// </summary>
        internal void ShowImportModelNotMatch(Monitor.MonitorInfo info, string modelName)
        {
            if (isImportRequirePermission)
            {
                string msgFMT = LanguageLibrary.FindResourceString("ApplicationSettingsModelNotMatch");
                msgFMT = msgFMT?.Replace("xxxx", modelName);
                if (bIsCommandFromCli || bIsTriggerFromNewMonitorConnected)
                {
                    string testModeMonitor = ClassMonitorControllerBase.GetInstance()?.ddmConfig.bTestMode ?? false ? " " + info?.ServiceTag : "";
                    var title = info?.name + testModeMonitor;
                    ToastButtonEx tbe1 = new ToastButtonEx { content = Application.Current.FindResource("OK") as string, toastMsg = ToastMsg.ApplicationSettingsImportIsFailed };
                    ToastButtonEx tbe2 = null;
                    ShowToast(NOTIFICATION_TAG, title, msgFMT, tbe1, tbe2);
                    new Thread(() => Loop()).Start();
                }
                else
                {
                    string btn0 = LanguageLibrary.FindResourceString("OK");
                    ShowDialog("", msgFMT, btn0, () => Loop());
                }
            }
            else
            {
                new Thread(() => Loop()).Start();
            }
        }

        /// <summary>
        /// Toast button handler. It unsubscribes first, and ShowToast subscribes again for the next
        /// toast, so each toast has one handler. The action argument is an integer cast to
        /// ToastMsg. Cancel actions continue with Loop, OK on the restart message restarts, Yes and
        /// No go to HasNotifiedTheSameServiceTag, and result acknowledgements do nothing.
        /// </summary>
        private void OnToastActivated(ToastNotificationActivatedEventArgsCompat toastArgs)
        {
            ToastNotificationManagerCompat.OnActivated -= OnToastActivated;
            ToastArguments args = ToastArguments.Parse(toastArgs.Argument);
            if (args.Count > 0)
            {
                ToastMsg action = (ToastMsg)args.GetInt("action");
                switch (action)
                {
                    case ToastMsg.CompletedCancel:
                    case ToastMsg.ApplicationSettingsImportCancelClicked:
                    case ToastMsg.ApplicationSettingsImport2Cancel:
                        Loop();
                        break;
                    case ToastMsg.ApplicationSettingsExportSucceed:
                    case ToastMsg.ApplicationSettingsExportIsFailed:
                    case ToastMsg.ApplicationSettingsImportIsDone:
                    case ToastMsg.ApplicationSettingsImportIsFailed:
                        break;
                    case ToastMsg.ApplicationSettingsImportOKClicked:
                        RestartDDM();
                        break;
                    case ToastMsg.ApplicationSettingsHasNotifiedTheSameServiceTagYes:
                        HasNotifiedTheSameServiceTag(true);
                        break;
                    case ToastMsg.ApplicationSettingsHasNotifiedTheSameServiceTagNo:
                        HasNotifiedTheSameServiceTag(false);
                        break;
                    case ToastMsg.ApplicationSettingsImport2YES:
                        HasNotifiedTheSameServiceTag(true);
                        break;
                    case ToastMsg.ApplicationSettingsImport2NO:
                        HasNotifiedTheSameServiceTag(false);
                        break;
                    case ToastMsg.ApplicationSettingsImportCleanEasyMemorySettings:
                        HasNotifiedApplicationSettingsImportCleanEasyMemorySettings();
                        break;
                }
            }
        }

        /// <summary>
        /// Asks whether to apply the settings to a unit already seen. With prompts off, the import
        /// starts at once and nothing is asked. The answer returns
        /// through HasNotifiedTheSameServiceTag, from the toast through OnToastActivated or from
        /// the dialog callbacks.
        /// </summary>
        internal void ShowApplicationSettingsImportTheSameServiceTag(Monitor.MonitorInfo info, string msg)
        {
            if(!isImportRequirePermission)
            {
                HasNotifiedTheSameServiceTag(true);
                return;
            }
            // A null info falls back to the monitor being processed, whose name replaces xxxx.
            if(info == null)
                info = processInfo;
            string msgFMT = msg?.Replace("xxxx", info.name);
            string title = "";
            if (bIsCommandFromCli || bIsTriggerFromNewMonitorConnected)
            {
                string testModeMonitor = ClassMonitorControllerBase.GetInstance()?.ddmConfig.bTestMode ?? false ? " " + info?.ServiceTag : "";
                title = info?.name + testModeMonitor;
                ToastButtonEx tbe1 = new ToastButtonEx { content = LanguageLibrary.FindResourceString("Yes"), toastMsg = ToastMsg.ApplicationSettingsImport2YES };
                ToastButtonEx tbe2 = new ToastButtonEx { content = LanguageLibrary.FindResourceString("No"), toastMsg = ToastMsg.ApplicationSettingsImport2NO };
                ShowToast(NOTIFICATION_TAG, title, msgFMT, tbe1, tbe2);
            }
            else
            {
                string btn0 = LanguageLibrary.FindResourceString("Yes");
                string btn1 = LanguageLibrary.FindResourceString("No");
                ShowDialog("", msgFMT, btn0, () => HasNotifiedTheSameServiceTag(true), btn1, () => HasNotifiedTheSameServiceTag(false));
            }
        }
        /// <summary>
        /// New-monitor prompt. For toast runs the answer comes back through OnToastActivated. UI
        /// runs rebuild the custom dialog with No at index 0 and Yes at index 1, and Yes as the
        /// default.
        /// </summary>
        private void ShowApplicationSettingsImportDoYouWantToImportForEaseOfUse(string msg, Monitor.MonitorInfo infoIn = null)
        {
            if(!isImportRequirePermission)
            {
                HasNotifiedTheSameServiceTag(true);
                return;
            }
            Monitor.MonitorInfo info1 = infoIn ?? processInfo;
            string content = msg?.Replace("xxxx", info1.name);
            string title = "";
            string name1 = info1.name;
            if (bIsCommandFromCli || bIsTriggerFromNewMonitorConnected)
            {
                string testModeMonitor = ClassMonitorControllerBase.GetInstance()?.ddmConfig.bTestMode ?? false ? " " + info1?.ServiceTag : "";
                title = info1?.name + testModeMonitor;
                ToastButtonEx tbe1 = new ToastButtonEx { content = LanguageLibrary.FindResourceString("Yes"), toastMsg = ToastMsg.ApplicationSettingsHasNotifiedTheSameServiceTagYes };
                ToastButtonEx tbe2 = new ToastButtonEx { content = LanguageLibrary.FindResourceString("No"), toastMsg = ToastMsg.ApplicationSettingsHasNotifiedTheSameServiceTagNo };
                ShowToast(NOTIFICATION_TAG, title, content, tbe1, tbe2);
            }
            else
            {
                // Dialog work must run on the UI thread, so it is queued through the dispatcher.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    BringoutUI(GetCurrentActivedWindow());

                    if (progressRingDialog != null)
                    {
                        progressRingDialog.Hide();
                        DependencyObject dpObj = progressRingDialog.Parent;
                        // Clearing the parent ContentPresenter's content detaches the old control,
                        // so a new dialog can be placed there.
                        dpObj?.SetValue(ContentPresenter.ContentProperty, null);
                    }
                    if (cd != null)
                    {
                        cd.Hide();
                        DependencyObject dpObj = cd.Parent;
                        dpObj?.SetValue(ContentPresenter.ContentProperty, null);
                    }
                    cd = new CustomDialog();
                    {
                        cd.Owner = currentActivedWindow;
                        cd.SetContent(content);
                        cd.SetButton(0, LanguageLibrary.FindResourceString("No"));
                        cd.SetButton(1, LanguageLibrary.FindResourceString("Yes"));
                        cd.SetButtonCloseVisibility(Visibility.Visible);
                        cd.SetDefault(1); // set default button
                        DependencyObject dpObj = cd.Parent;
                        dpObj?.SetValue(ContentPresenter.ContentProperty, null);

                        BringoutUI(GetCurrentActivedWindow());
                        MISC.ClosePreviousPopup();
                        Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} ShowWaitDialog IN, content={2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, content));
                        cd.Closing += (s, e) =>
                        {
                            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} CustomDialog Closing.", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
                        };
                        cd.Unloaded += (s, e) =>
                        {
                            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} CustomDialog Unloaded.", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
                            // Reads the answer on a worker 500 ms after unload: index 1 means Yes,
                            // 0 means No, and any other index gives null. Yes or No is stored for
                            // the model name through setApplicationSettingsImportYesOrNo, which
                            // Loop reads on later new-monitor runs with do-not-prompt. Yes also
                            // shows the wait spinner. The answer then goes to
                            // HasNotifiedTheSameServiceTag on a further thread.
                            Thread thrdA = new Thread(() => {
                                Thread.Sleep(500);
                                bool? isYes = null;
                                if(cd.actionIndex == 1)
                                    isYes = true;
                                else if (cd.actionIndex == 0)
                                    isYes = false;
                                else
                                    isYes = null;
                                switch (cd.actionIndex)
                                {
                                    case 0:
                                    case 1:
                                        DDMMonitorSettings.setApplicationSettingsImportYesOrNo(name1, "", (bool)isYes);
                                        break;
                                    default:
                                        break;
                                }
                                if (cd.actionIndex == 1)
                                {
                                    progressRingDialog.ShowWaitDialog(LanguageLibrary.FindResourceString("PleaseWait"), 0, currentActivedWindow);
                                }
                                Thread thrdABC = new Thread(() => {
                                    HasNotifiedTheSameServiceTag(isYes);
                                });
                                thrdABC.Start();
                            });
                            thrdA.Start();
                        };
                        cd.SizeChanged += (s, e) =>
                        {
                            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} CustomDialog SizeChanged.", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
                        };
                        cd.Closed += (s, e) =>
                        {
                            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} CustomDialog Closed.", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
                        };
                        cd.ShowWaitDialog(GetCurrentActivedWindow());
                    }
                }));
            }
        }
        /// <summary>
        /// Failure for one monitor. It clears the running flag, then moves on: immediately and with
        /// no message when prompts are off, or after the user presses OK.
        /// </summary>
        internal void ShowApplicationSettingsImportToxxxxFails(Monitor.MonitorInfo info, string msg)
        {
            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} IN, msg={2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, msg));
            bIsImportRunning = false;
            if (!isImportRequirePermission)
            {
                new Thread(() => Loop()).Start();
                return;
            }
            if(info == null)
                info = processInfo;            
            string msgFMT = msg?.Replace("xxxx", info?.name);
            string title = "";
            if (bIsCommandFromCli || bIsTriggerFromNewMonitorConnected)
            {
                string testModeMonitor = ClassMonitorControllerBase.GetInstance()?.ddmConfig.bTestMode ?? false ? " " + info?.ServiceTag : "";
                title = info?.name + testModeMonitor;
                // The toast's OK maps to ApplicationSettingsImport2Cancel, which OnToastActivated
                // turns into Loop, so both paths continue the same way.
                ToastButtonEx tbe1 = new ToastButtonEx { content = LanguageLibrary.FindResourceString("OK"), toastMsg = ToastMsg.ApplicationSettingsImport2Cancel };
                ShowToast(NOTIFICATION_TAG, title, msgFMT, tbe1, null);
            }
            else
            {
                string btn0 = LanguageLibrary.FindResourceString("OK");
                ShowDialog("", msgFMT, btn0, () => Loop());
            }
        }

        /// <summary>
        /// Ignores both arguments and continues with the next monitor.
        /// </summary>
        internal void ShowApplicationSettingsImport1Success(string msg, Monitor.MonitorInfo infoIn = null)
        {
            Loop();
        }

        private void ShowApplicationSettingsImportCleanEasyMemorySettings(Monitor.MonitorInfo info = null)
        {
            bool isApplicationSettingsImportDoNotPrompt = DDMMonitorSettings.isApplicationSettingsImportDoNotPrompt(ass.MonitorSettings.Model);
            if(isImportRequirePermission && (!isApplicationSettingsImportDoNotPrompt))
            {
                if (info == null)
                    info = processInfo;
                string msg = LanguageLibrary.FindResourceString("ApplicationSettingsImportCleanEasyMemorySettings");
                msg = msg?.Replace("xxxx", info?.name);
                if (bIsCommandFromCli || bIsTriggerFromNewMonitorConnected)
                {
                    string testModeMonitor = ClassMonitorControllerBase.GetInstance()?.ddmConfig.bTestMode ?? false ? " " + info?.ServiceTag : "";
                    var title = info?.name + testModeMonitor;
                    ToastButtonEx tbe1 = new ToastButtonEx { content = LanguageLibrary.FindResourceString("OK"), toastMsg = ToastMsg.ApplicationSettingsImportCleanEasyMemorySettings };
                    ShowToast(NOTIFICATION_TAG, title, msg, tbe1, null);
                }
                else
                {
                    string btn0 = LanguageLibrary.FindResourceString("OK");
                    Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} 1 IN", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
                    ShowDialog("", msg, btn0, () => { ShowApplicationSettingsDDMRestart(info); });
                }
            }
            else
            {
                Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} 2 IN", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
                ShowApplicationSettingsDDMRestart(info);
            }            
        }
        /// <summary>
        /// Final success message. It clears the running guard, writes the CLI success line and
        /// builds the text from the applied line, the profile line when showEAMMessage is set and
        /// the restart line, each on its own line, with the model name in place of xxx. The restart
        /// is immediate when prompts are off or the model has do-not-prompt; otherwise OK on the
        /// toast or dialog triggers it.
        /// </summary>
        private void ShowApplicationSettingsDDMRestart(Monitor.MonitorInfo infoIn = null)
        {
            bIsImportRunning = false;
            ConsoleWriteLine($"ImportSettings {filePath} Ok.");
            Monitor.MonitorInfo info1 = infoIn ?? processInfo;
            string content = LanguageLibrary.FindResourceString("ApplicationSettingsMonitorSettingsHaveBeenAppliedToSuccessfully");
            string content2 = (showEAMMessage? LanguageLibrary.FindResourceString("ApplicationSettingsImportCleanEasyMemorySettings"):"");
            string content3 = LanguageLibrary.FindResourceString("ApplicationSettingsDDMRestart");
            string msg = content + (string.IsNullOrEmpty(content2) ? "" : "\r\n" + content2) + "\r\n" + content3;            
            msg = msg.Replace("xxx", ass.MonitorSettings.Model);
            string title = "";
            bool isApplicationSettingsImportDoNotPrompt = DDMMonitorSettings.isApplicationSettingsImportDoNotPrompt(ass.MonitorSettings.Model);
            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} IN, isImportRequirePermission={2}, isApplicationSettingsImportDoNotPrompt={3}, bIsCommandFromCli={4}, bIsTriggerFromNewMonitorConnected={5}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, isImportRequirePermission, isApplicationSettingsImportDoNotPrompt, bIsCommandFromCli, bIsTriggerFromNewMonitorConnected));
            if ((!isImportRequirePermission) || isApplicationSettingsImportDoNotPrompt)
            {
                RestartDDM();
            }
            else
            {
                if (bIsCommandFromCli || bIsTriggerFromNewMonitorConnected)
                {
                    string testModeMonitor = ClassMonitorControllerBase.GetInstance()?.ddmConfig.bTestMode ?? false ? " " + info1?.ServiceTag : "";
                    title = ass.MonitorSettings.Model + testModeMonitor;
                    ToastButtonEx tbe1 = new ToastButtonEx { content = LanguageLibrary.FindResourceString("OK"), toastMsg = ToastMsg.ApplicationSettingsImportOKClicked };
                    ShowToast(NOTIFICATION_TAG, title, msg, tbe1, null);
                }
                else
                {
                    string btn0 = LanguageLibrary.FindResourceString("OK");
                    ShowDialog("", msg, btn0, () => RestartDDM());
                }
            }
        }
        /// <summary>
        /// Corrupt stored or imported file. It clears the running guard and, with prompts on, shows
        /// the message for the given monitor or processInfo. Unlike the file-check messages below,
        /// it writes no console line.
        /// </summary>
        private void ShowApplicationSettingsFileCorrupt(Monitor.MonitorInfo info = null)
        {
            bIsImportRunning = false;
            if (!isImportRequirePermission)
                return;
            if (info == null)
                info = processInfo; 
            string contentFMT = LanguageLibrary.FindResourceString("MMSImportFileCorrupted");
            string msgFMT = contentFMT?.Replace("xxxx", info?.name);
            string title = "";
            if (bIsCommandFromCli || bIsTriggerFromNewMonitorConnected)
            {
                string testModeMonitor = ClassMonitorControllerBase.GetInstance()?.ddmConfig.bTestMode ?? false ? " " + info?.ServiceTag : "";
                title = info?.name + testModeMonitor;
                ToastButtonEx tbe1 = new ToastButtonEx { content = Application.Current.FindResource("OK") as string, toastMsg = ToastMsg.ApplicationSettingsImportIsFailed };
                ShowToast(NOTIFICATION_TAG, title, msgFMT, tbe1, null);
            }
            else
            {
                string btn0 = LanguageLibrary.FindResourceString("OK");
                ShowDialog("", msgFMT, btn0);
            }
        }

        /// <summary>
        /// The file-check failure messages share one pattern. Each clears the running guard, falls
        /// back to processInfo for the name and writes the text to the CLI console. It shows a
        /// toast or a dialog only when prompts are allowed.
        /// </summary>
        internal void ShowApplicationSettingsImportExportHasInvalidCharacters(Monitor.MonitorInfo info, string filePath)
        {
            bIsImportRunning = false;
            if (info == null)
                info = processInfo;
            string contentFMT = LanguageLibrary.FindResourceString("ImportExportHasInvalidCharacters");
            string msgFMT = contentFMT?.Replace("xxxx", info?.name);
            string title = "";
            ConsoleWriteLine(msgFMT);
            if (!isImportRequirePermission)
                return;
            if (bIsCommandFromCli || bIsTriggerFromNewMonitorConnected)
            {
                string testModeMonitor = ClassMonitorControllerBase.GetInstance()?.ddmConfig.bTestMode ?? false ? " " + info?.ServiceTag : "";
                title = info?.name + testModeMonitor;
                ToastButtonEx tbe1 = new ToastButtonEx { content = Application.Current.FindResource("OK") as string, toastMsg = ToastMsg.ApplicationSettingsImportIsFailed };
                ShowToast(NOTIFICATION_TAG, title, msgFMT, tbe1, null);
            }
            else
            {
                string btn0 = LanguageLibrary.FindResourceString("OK");
                ShowDialog("", msgFMT, btn0);
            }
        }

        /// <summary>
        /// The same pattern for a file rejected by FileUtils.IfFileSizeValid.
        /// </summary>
        internal void ShowApplicationSettingsImportFileLargeThanXMB(Monitor.MonitorInfo info, string filePath)
        {
            bIsImportRunning = false;
            if (info == null)
                info = processInfo;
            string contentFMT = LanguageLibrary.FindResourceString("ImportFileLargeThanXMB");
            string msgFMT = contentFMT?.Replace("xxxx", info?.name);
            string title = "";
            ConsoleWriteLine(msgFMT);
            if (!isImportRequirePermission)
                return;
            if (bIsCommandFromCli || bIsTriggerFromNewMonitorConnected)
            {
                string testModeMonitor = ClassMonitorControllerBase.GetInstance()?.ddmConfig.bTestMode ?? false ? " " + info?.ServiceTag : "";
                title = info?.name + testModeMonitor;
                ToastButtonEx tbe1 = new ToastButtonEx { content = Application.Current.FindResource("OK") as string, toastMsg = ToastMsg.ApplicationSettingsImportIsFailed };
                ShowToast(NOTIFICATION_TAG, title, msgFMT, tbe1, null);
            }
            else
            {
                string btn0 = LanguageLibrary.FindResourceString("OK");
                ShowDialog("", msgFMT, btn0);
            }
        }

        /// <summary>
        /// The same pattern for a file whose extension is not .json.
        /// </summary>
        internal void ShowApplicationSettingsImportFileInvalidExtension(Monitor.MonitorInfo info, string filePath)
        {
            bIsImportRunning = false;
            if (info == null)
                info = processInfo;
            string contentFMT = LanguageLibrary.FindResourceString("ImportFileInvalidExtension");
            string msgFMT = contentFMT?.Replace("xxxx", info?.name);
            string title = "";
            ConsoleWriteLine(msgFMT);
            if (!isImportRequirePermission)
                return;
            if (bIsCommandFromCli || bIsTriggerFromNewMonitorConnected)
            {
                string testModeMonitor = ClassMonitorControllerBase.GetInstance()?.ddmConfig.bTestMode ?? false ? " " + info?.ServiceTag : "";
                title = info?.name + testModeMonitor;
                ToastButtonEx tbe1 = new ToastButtonEx { content = Application.Current.FindResource("OK") as string, toastMsg = ToastMsg.ApplicationSettingsImportIsFailed };
                ShowToast(NOTIFICATION_TAG, title, msgFMT, tbe1, null);
            }
            else
            {
                string btn0 = LanguageLibrary.FindResourceString("OK");
                ShowDialog("", msgFMT, btn0);
            }
        }

        /// <summary>
        /// The same pattern for a path rejected by FileUtils.CheckFilePathLengthValid.
        /// </summary>
        internal void ShowApplicationSettingsImportExportFilePathLengthLargeThanXCharacters(Monitor.MonitorInfo info, string filePath)
        {
            bIsImportRunning = false;
            if (info == null)
                info = processInfo;
            string contentFMT = LanguageLibrary.FindResourceString("ImportExportFilePathLengthLargeThanXCharacters");
            string msgFMT = contentFMT?.Replace("xxxx", info?.name);
            string title = "";
            ConsoleWriteLine(msgFMT);
            if (!isImportRequirePermission)
                return;
            if (bIsCommandFromCli || bIsTriggerFromNewMonitorConnected)
            {
                string testModeMonitor = ClassMonitorControllerBase.GetInstance()?.ddmConfig.bTestMode ?? false ? " " + info?.ServiceTag : "";
                title = info?.name + testModeMonitor;
                ToastButtonEx tbe1 = new ToastButtonEx { content = Application.Current.FindResource("OK") as string, toastMsg = ToastMsg.ApplicationSettingsImportIsFailed };
                ShowToast(NOTIFICATION_TAG, title, msgFMT, tbe1, null);
            }
            else
            {
                string btn0 = LanguageLibrary.FindResourceString("OK");
                ShowDialog("", msgFMT, btn0);
            }
        }

        /// <summary>
        /// The same pattern for an empty path or a file that does not exist.
        /// </summary>
        internal void ShowApplicationSettingsImportFileIsNotExist(Monitor.MonitorInfo info, string filePath)
        {
            bIsImportRunning = false;
            if (info == null)
                info = processInfo;
            string contentFMT = LanguageLibrary.FindResourceString("ImportFileIsNotExist");
            string msgFMT = contentFMT?.Replace("xxxx", info?.name);
            string title = "";
            ConsoleWriteLine(msgFMT);
            if (!isImportRequirePermission)
                return;
            if (bIsCommandFromCli || bIsTriggerFromNewMonitorConnected)
            {
                string testModeMonitor = ClassMonitorControllerBase.GetInstance()?.ddmConfig.bTestMode ?? false ? " " + info?.ServiceTag : "";
                title = info?.name + testModeMonitor;
                ToastButtonEx tbe1 = new ToastButtonEx { content = Application.Current.FindResource("OK") as string, toastMsg = ToastMsg.ApplicationSettingsImportIsFailed };
                ShowToast(NOTIFICATION_TAG, title, msgFMT, tbe1, null);
            }
            else
            {
                string btn0 = LanguageLibrary.FindResourceString("OK");
                ShowDialog("", msgFMT, btn0);
            }
        }
        /// <summary>
        /// Export result on the UI thread. It clears the running guard, copies each monitor's
        /// current PresetMode VCP value into its ColorInfos and refreshes the ready notification.
        /// Then, when prompts are allowed, it shows success for a null or empty errorMsg and
        /// failure otherwise.
        /// </summary>
        internal void ShowApplicationSettingsExportResult(string errorMsg)
        {
            bIsImportRunning = false;
            MonitorInfo[] miss = MISCEX.GetMonitorInfos();
            if(miss != null)
            {
                foreach (var mi in miss)
                {
                    if(mi != null)
                    {
                        int prsetMode = mi.GetVCPValue(VcpTypes.PresetMode).Now;
                        mi.ColorInfos.PresetMode = prsetMode;
                    }
                }
            }
            new MISC().showReadyInfo2Notify();
            if (!isImportRequirePermission)
                return;
            string title = "";
            string msg;
            bool isOK = string.IsNullOrEmpty(errorMsg);
            if (isOK)
            {
                msg = LanguageLibrary.FindResourceString("ApplicationSettingsExportSuccessed");
            }
            else
            {
                title = LanguageLibrary.FindResourceString("Error");
                msg = LanguageLibrary.FindResourceString("ApplicationSettingsExportFailed");
            }
            ToastButtonEx tbe1 = new ToastButtonEx { content = Application.Current.FindResource("OK") as string, toastMsg = isOK ? ToastMsg.ApplicationSettingsExportSucceed : ToastMsg.ApplicationSettingsExportIsFailed };
            if (bIsCommandFromCli || bIsTriggerFromNewMonitorConnected)
            {
                ShowToast(NOTIFICATION_TAG, title, msg, tbe1, null);
            }
            else
            {
                string btn0 = LanguageLibrary.FindResourceString("OK");
                ShowDialog("", msg, btn0);
            }
        }

        /// <summary>
        /// Writes the message to the log and, when a CLI is set, to its console.
        /// </summary>
        private void ConsoleWriteLine(string msg)
        {
            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1}, msg = {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, msg));
            GetCli()?.ConsoleWriteLine(msg);
        }
        /// <summary>
        /// Sets the CLI used for file reads and writes and for console output.
        /// </summary>
        internal void SetCli(CLI cli)
        {
            this.cli = cli;
        }
        internal CLI GetCli()
        {
            return cli;
        }
        #endregion
        /// <summary>
        /// Export finish handler for UI runs. It moves to the dispatcher, closes the spinner and
        /// shows the result.
        /// </summary>
        internal async void OnApplicationSettingsExportFinish(string errorMsg)
        {
            await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                progressRingDialog.CloseDialog();
                ShowApplicationSettingsExportResult(errorMsg);
            }));
        }
        /// <summary>
        /// Export finish handler for CLI runs. It prints Ok for an empty errorMsg and Failed
        /// otherwise, with the path from getFilePath.
        /// </summary>
        internal void OnCLIApplicationSettingsExportFinish(string errorMsg)
        {
            string file = getFilePath();
            CLI cli = GetCli();
            if (errorMsg.Length == 0)
            {
                cli?.ConsoleWriteLine("ExportSettings " + file + " = Ok.");
            }
            else
            {
                cli?.ConsoleWriteLine("ExportSettings " + file + " = Failed.");
            }
        }
        /// <summary>
        /// UI handler for status events raised on worker threads. Each handled status is queued to
        /// the dispatcher, closes the spinner and calls the matching Show method;
        /// ImportNoMonitorImported only closes the spinner. ApplicationSettingsImportSuccessed
        /// closes the UI before that. Statuses with no case are ignored.
        /// </summary>
        internal async void OnApplicationSettingsImportStatusChange(ImportStatus status, Monitor.MonitorInfo info, int arg1, int arg2, string msg)
        {
            switch (status)
            {
                case ImportStatus.ImportOK:
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        progressRingDialog.CloseDialog();
                        ShowApplicationSettingsImportResult(info, msg);
                    }));
                    break;
                case ImportStatus.ImportModelNotMatch:
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        progressRingDialog.CloseDialog();
                        ShowImportModelNotMatch(info, msg);
                    }));
                    break;
                case ImportStatus.ApplicationSettingsHasNotifiedTheSameServiceTag:
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        progressRingDialog.CloseDialog();
                        ShowApplicationSettingsImportTheSameServiceTag(info, msg);
                    }));
                    break;
                case ImportStatus.ApplicationSettingsDoYouWantToImportForEaseOfUse:
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        progressRingDialog.CloseDialog();
                        // No info is passed here, so the prompt falls back to processInfo.
                        ShowApplicationSettingsImportDoYouWantToImportForEaseOfUse(msg);
                    }));
                    break;
                case ImportStatus.ApplicationSettingsImportToFails:
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        progressRingDialog.CloseDialog();
                        ShowApplicationSettingsImportToxxxxFails(info, msg);
                    }));
                    break;
                case ImportStatus.ApplicationSettingsImportSuccessed:
                    ClassMessageBroker.Publish_CloseUI();
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        progressRingDialog.CloseDialog();
                        ShowApplicationSettingsImport1Success(msg);
                    }));
                    break;
                case ImportStatus.ImportNoMonitorImported:
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        progressRingDialog.CloseDialog();
                    }));
                    break;
                case ImportStatus.ImportFileIsCorrupt:
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        progressRingDialog.CloseDialog();
                        ShowApplicationSettingsFileCorrupt(info);
                    }));
                    break;
                case ImportStatus.ImportExportHasInvalidCharacters:
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        progressRingDialog.CloseDialog();
                        ShowApplicationSettingsImportExportHasInvalidCharacters(info, msg);
                    }));
                    break;
                case ImportStatus.ImportFileLargeThanXMB:
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        progressRingDialog.CloseDialog();
                        ShowApplicationSettingsImportFileLargeThanXMB(info, msg);
                    }));
                    break;
                case ImportStatus.ImportFileInvalidExtension:
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        progressRingDialog.CloseDialog();
                        ShowApplicationSettingsImportFileInvalidExtension(info, msg);
                    }));
                    break;
                case ImportStatus.ImportExportFilePathLengthLargeThanXCharacters:
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        progressRingDialog.CloseDialog();
                        ShowApplicationSettingsImportExportFilePathLengthLargeThanXCharacters(info, msg);
                    }));
                    break;
                case ImportStatus.ImportFileIsNotExist:
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        progressRingDialog.CloseDialog();
                        ShowApplicationSettingsImportFileIsNotExist(info, msg);
                    }));
                    break;
            }
        }

        /// <summary>
        /// CLI handler that removes itself on its first call, so only one status is handled per
        /// subscription, even a status it has no case for. ImportOK with empty text prints Ok.
        /// ImportOK with other text and per-monitor failure print Failed, and no monitor prints
        /// Failed with a note.
        /// </summary>
        internal void OnCLIApplicationSettingsImportStatusChange(ImportStatus status, Monitor.MonitorInfo info, int arg1, int arg2, string msg)
        {
            OnImportStatusChangeEvent -= OnCLIApplicationSettingsImportStatusChange;
            string file = getFilePath();
            CLI cli = GetCli();
            switch (status)
            {
                case ImportStatus.ApplicationSettingsImportToFails:
                    cli?.ConsoleWriteLine("ImportSettings " + file + " = Failed.");
                    break;
                case ImportStatus.ImportOK:
                    if (msg.Length == 0)
                        cli?.ConsoleWriteLine("ImportSettings " + file + " = Ok.");
                    else
                        cli?.ConsoleWriteLine("ImportSettings " + file + " = Failed.");
                    break;
                case ImportStatus.ImportNoMonitorImported:
                    cli?.ConsoleWriteLine("ImportSettings " + file + " = Failed. No monitor imported.");
                    break;
            }
        }
        #region class function

        /// <summary>
        /// The entry points read this to refuse overlapping runs.
        /// </summary>
        public bool IsImportRunning()
        {
            return bIsImportRunning;
        }
        /// <summary>
        /// Shows a custom dialog on the UI thread with up to two buttons, replacing any spinner or
        /// earlier dialog. When it unloads, a worker waits 500 ms and reads actionIndex. For index
        /// 0 or 1 with a label and an action, it runs that action on another thread, showing the
        /// wait spinner first unless the label equals "No". Other indexes run nothing.
        /// </summary>
        private void ShowDialog(string title, string content, string btn0, Action action0 = null, string btn1 = "", Action action1 = null, int setBtnDefault = 0)
        {
            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} IN, content={2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, content));
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                BringoutUI(GetCurrentActivedWindow());

                if (progressRingDialog != null)
                {
                    progressRingDialog.Hide();
                    DependencyObject dpObj = progressRingDialog.Parent;
                    dpObj?.SetValue(ContentPresenter.ContentProperty, null);
                }
                if (cd != null)
                {
                    cd.Hide();
                    DependencyObject dpObj2 = cd.Parent;
                    dpObj2?.SetValue(ContentPresenter.ContentProperty, null);
                }
                // A fresh dialog is built on each call, so the handlers attached below belong to
                // this dialog only.
                cd = new CustomDialog();
                {
                    cd.Owner = currentActivedWindow;
                    if (!string.IsNullOrEmpty(title))
                    {
                        cd.SetTitle(title);
                    }

                    if (!string.IsNullOrEmpty(content))
                    {
                        cd.SetContent(content);
                    }

                    if (!string.IsNullOrEmpty(btn0))
                    {
                        cd.SetButton(0, btn0);
                    }

                    if (!string.IsNullOrEmpty(btn1))
                    {
                        cd.SetButton(1, btn1);
                    }

                    cd.SetDefault(setBtnDefault); // set default button
                    DependencyObject dpObj2 = cd.Parent;
                    dpObj2?.SetValue(ContentPresenter.ContentProperty, null);

                    BringoutUI(GetCurrentActivedWindow());
                    MISC.ClosePreviousPopup();
                    Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} ShowWaitDialog IN, content={2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, content));
                    cd.Closing += (s, e) =>
                    {
                        Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} CustomDialog Closing.", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
                    };
                    cd.Unloaded += (s, e) =>
                    {
                        Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} CustomDialog Unloaded.", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
                        Thread thrdA = new Thread(() => {
                            Thread.Sleep(500);
                            switch (cd.actionIndex)
                            {
                                case 0:
                                    if (!string.IsNullOrEmpty(btn0) && action0 != null)
                                    {
                                        Thread thrdB = new Thread(() => {
                                            if (!btn0.IsEquals("No"))
                                            {
                                                progressRingDialog.ShowWaitDialog(LanguageLibrary.FindResourceString("PleaseWait"), 0, currentActivedWindow);
                                            }
                                            action0?.Invoke();
                                        });
                                        thrdB.Start();
                                    }
                                    break;
                                case 1:
                                    if (!string.IsNullOrEmpty(btn1) && action1 != null)
                                    {
                                        Thread thrdB = new Thread(() => {
                                            if (!btn1.IsEquals("No"))
                                            {
                                                progressRingDialog.ShowWaitDialog(LanguageLibrary.FindResourceString("PleaseWait"), 0, currentActivedWindow);
                                            }
                                            action1?.Invoke();
                                        });
                                        thrdB.Start();
                                    }
                                    break;
                            }
                        });
                        thrdA.Start();
                    };
                    cd.SizeChanged += (s, e) =>
                    {
                        Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} CustomDialog SizeChanged.", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
                    };
                    cd.Closed += (s, e) =>
                    {
                        Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} CustomDialog Closed.", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
                    };
                    cd.ShowWaitDialog(GetCurrentActivedWindow());
                    Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} ShowWaitDialog OUT, cd.actionIndex={2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, cd.actionIndex));

                }
            }));
        }
        /// <summary>
        /// Shows a toast only when the process was not launched by a toast activation; otherwise it
        /// only logs. Removing OnToastActivated and then adding it keeps a single subscription, and
        /// the toast is created on the UI thread.
        /// </summary>
        private void ShowToast(string tag, string title, string content, ToastButtonEx tbe1, ToastButtonEx tbe2 = null)
        {
            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1}, tag={2}, title={3}, content={4}, tbe1.toastMsg={5}, tbe2.toastMsg={6}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, tag, title, content, tbe1?.toastMsg, tbe2?.toastMsg));
            if (!ToastNotificationManagerCompat.WasCurrentProcessToastActivated())
            {
                ToastNotificationManagerCompat.OnActivated -= OnToastActivated;
                ToastNotificationManagerCompat.OnActivated += OnToastActivated;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ToastHandler.GetInstance()?.ShowToast(tag, title, content, tbe1, tbe2);
                }));
            }
            else
            {
                Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} ToastNotificationManagerCompat.WasCurrentProcessToastActivated() return true", this.GetType().Name, MethodBase.GetCurrentMethod().Name));
            }
        }
        /// <summary>
        /// Caches the first window found. Export and Import clear the cache, so each run uses the
        /// window that is showing when it first needs one.
        /// </summary>
        private Window GetCurrentActivedWindow()
        {
            if (currentActivedWindow == null)
            {
                currentActivedWindow = FormHandler.GetInstance()?.GetCurrentShowWindow();
            }
            return currentActivedWindow;
        }
        #endregion
    }
}
