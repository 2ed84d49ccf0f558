/*
 * Runs command-line commands in the background, one at a time. StartService drops duplicates,
 * appends new commands to a static queue in Ticks order and starts a BackgroundWorker. Its DoWork
 * loop dispatches each command by name to CliCmdHandler and prints a status per targeted monitor.
 * Commands that are not immediate wait in a second queue until monitors are listed,
 * NotifyIconHandler.status is Ready, no display change is reported and VCP is available. SHOW_DDM
 * and RESCAN_FINISH events restart the worker so those commands are tried again. After each
 * command it is recorded through ueh or removed from the stored CLI queue; Exit and ForceRestart
 * end the process.
 */
using DDMextension;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using static DDM2._0_UX.GlobalConstant;
using DDM2._0_UX.DorreTia.Utility.MMS;
using DDM2._0_UX.DorreTia.Utility;
using DDMextension.Utility.Cli;
using static DorreTia.CLI;
using System.Reflection.Metadata;
using Action = System.Action;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows.Controls;

namespace DDM2._0_UX
{
    /// <summary>
    /// Callers reach the one object through GetInstance because the constructor is private. The two
    /// command queues, the worker and qLock are static. They are shared by three groups: threads
    /// that call StartService, the event callback that restarts the worker, and the worker thread
    /// that drains the queues. Every enqueue and dequeue on the queues goes through qLock.
    /// </summary>
    public class CmdBackground
    {
        /// <summary>
        /// Set by the first GetInstance call and handed back on every later call. That first
        /// construction is also what creates the static queues and attaches the worker handlers.
        /// Code that touches qCmds or the worker therefore depends on GetInstance having run once.
        /// </summary>
        private static CmdBackground instance = null;

        private CmdBackground()
        {
            // The queues are static but assigned here, so they stay null until the first instance
            // exists. qCmds holds commands ready to run. qCmdsRequiredMonitorConnect holds
            // commands that DoWork took out and set aside because the monitor conditions were not
            // met at that moment.
            qCmds = new Queue<CliCmd>();
            qCmdsRequiredMonitorConnect = new Queue<CliCmd>();
            // Restore is called right after creation. The later IsOrderNumberLargeThanQueue checks
            // and the Add and Store pair in UpdateUserExecutedFile then start from whatever
            // Restore loaded instead of from a new, empty handler.
            ueh = new UserExecutedHandler();
            ueh?.Restore();
            cli = new CLI();
            // The completion and work handlers are attached to the static worker here. The
            // constructor runs once, so each handler is attached once and a command is never
            // processed twice by duplicate handlers. WorkerSupportsCancellation must be true for
            // the CancelAsync calls in the exit actions; BackgroundWorker throws
            // InvalidOperationException from CancelAsync otherwise.
            cmdService.DoWork += new DoWorkEventHandler(cmdService_DoWork);
            cmdService.RunWorkerCompleted += new RunWorkerCompletedEventHandler(cmdService_RunWorkerCompleted);
            cmdService.WorkerSupportsCancellation = true;

            // Subscribing to RecieveEvent routes handler events to BasicRecieveEvent, which can
            // restart the worker. If GetInstance returns null, no events arrive. In that case
            // parked commands get another try only when StartService is called again.
            DDMExtension.DDMHandler.DDMHandler ddmHandlerInstance = DDMExtension.DDMHandler.DDMHandler.GetInstance();
            if (ddmHandlerInstance != null)
            {
                ddmHandlerInstance.RecieveEvent += BasicRecieveEvent;
            }
        }
        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call.
        /// </summary>
        public static CmdBackground GetInstance()
        {
            if (instance == null)
            {
                instance = new CmdBackground();
            }
            return instance;
        }

        public void StartService(List<CliCmd> cmds)
        {
            // A null or empty batch returns before anything is logged or started. The worker is
            // therefore not restarted by an empty call, even if commands are still parked.
            if (cmds == null || cmds.Count == 0)
                return;

            // Sort the commands
            cmds.Sort((x, y) => (x.Ticks > y.Ticks) ? 1 : (x.Ticks < y.Ticks) ? -1 : 0);
            // The batch was sorted in place just above, ascending by Ticks; equal Ticks compare as
            // 0, and List.Sort is not stable, so ties have no fixed order. The lock covers the
            // whole foreach, so DoWork cannot dequeue, park or merge while the batch is checked
            // and appended.
            lock (qLock)
            foreach (var item in cmds)
            {
                // Check if item is already in either queue
                bool found = false;
                foreach (var cliCmd in qCmds)
                {
                    // A command is a duplicate only if both IsEquals on Cmd and the Ticks match,
                    // so the same command text with a different Ticks is queued again. Two
                    // identical entries with Ticks 100 in one batch add only the first: the second
                    // finds it already in qCmds.
                    if (item.Cmd.IsEquals(cliCmd.Cmd) && item.Ticks == cliCmd.Ticks)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    // The parked queue is searched as well. A command that is already waiting for
                    // monitors is not added a second time to qCmds.
                    foreach (var cliCmd in qCmdsRequiredMonitorConnect)
                    {
                        if (item.Cmd.IsEquals(cliCmd.Cmd) && item.Ticks == cliCmd.Ticks)
                        {
                            found = true;
                            break;
                        }
                    }
                }

                // New commands go to the tail of qCmds. A later batch therefore runs after what is
                // already queued, even if its Ticks are smaller. DoWork re-sorts by Ticks only
                // when it merges the parked queue back in.
                if (!found)
                    qCmds.Enqueue(item);
            }

            // Records whether the worker was busy when the batch arrived. If it was, the running
            // loop reads the queue counts on each pass and picks up the new commands itself. The
            // retry in RunAsyncCmdService matters when that loop is just ending.
            Logger.LogLine(LogLevel.ERROR, $"{this.GetType().Name} {MethodBase.GetCurrentMethod().Name} cmdService.IsBusy={cmdService.IsBusy}");
            RunAsyncCmdService();
        }

        /// <summary>
        /// Starts the worker from a separate thread. StartService and the event callback then
        /// return at once instead of waiting through up to twenty-one one-second retry sleeps.
        /// </summary>
        private void RunAsyncCmdService()
        {
            Thread thread = new Thread(() =>
            {
                // iRetry starts at 20 and the loop continues while it is not below 0. The worker
                // is therefore tried at most 21 times, one second apart, about 21 seconds in all.
                // After that the thread ends without starting it.
                int iRetry = 20;

                if (cmdService != null)
                {
                    do
                    {
                        // Locking on the worker makes the IsBusy test and RunWorkerAsync a single
                        // step for all threads running this lambda. RunWorkerAsync throws
                        // InvalidOperationException if the worker is already busy.
                        lock (cmdService)
                        if (!cmdService.IsBusy)
                        {
                            cmdService?.RunWorkerAsync();
                            // One successful start ends the retry loop at once, skipping the
                            // sleep, the count-down and the retry log line.
                            break;
                        }

                        // A busy worker may still be looping or may be about to leave DoWork.
                        // Waiting a second and testing again restarts it after the current run
                        // completes. Commands added after that run's last Count check are then not
                        // left in the queue.
                        Thread.Sleep(1000);
                        iRetry--;
                        Logger.LogLine(LogLevel.ERROR, $"{this.GetType().Name} {"RunAsyncCmdService"} iRetry={iRetry}");
                    }
                    while (!(iRetry < 0));
                }
            });
            // The thread is started and never joined, and nothing reports back to the caller
            // whether the worker was actually started.
            thread.Start();
        }
        /// <summary>
        /// One static worker serves the whole process. RunWorkerAsync is called from the plain
        /// thread made in RunAsyncCmdService, which has no synchronization context. Because of
        /// that, RunWorkerCompleted is raised on a thread-pool thread and not on the UI thread.
        /// This is why the UI work in DoWork is posted through the application Dispatcher.
        /// </summary>
        private static readonly BackgroundWorker cmdService = new BackgroundWorker();

        /// <summary>
        /// The CLI object is shared by several places. DoWork calls Wait and MonitorNumber on it.
        /// The import and export branches set its LogPath and hand it to ApplicationSettings or
        /// DDMMMSUX. RunWorkerCompleted calls FsClose on it once qCmds is empty.
        /// </summary>
        private CLI cli;
        /// <summary>
        /// Restored in the constructor. It is asked IsOrderNumberLargeThanQueue for each command,
        /// and UpdateUserExecutedFile adds to it and stores it after every all-user command.
        /// </summary>
        private UserExecutedHandler ueh { get; set; } = null;
        /// <summary>
        /// Created on the UI dispatcher by the first ExportOSD or ImportOSD command that passes the
        /// parameter check. It is reused by later ones and always built around the shared cli.
        /// </summary>
        private DDMMMSUX dmsUx { get; set; } = null;

        /// <summary>
        /// Commands ready to dispatch. StartService appends to it; DoWork dequeues from it and
        /// rebuilds it when parked commands are merged back.
        /// </summary>
        private static Queue<CliCmd> qCmds { get; set; }
        /// <summary>
        /// Commands dequeued while a monitor condition failed. The while condition in DoWork counts
        /// this queue too. The queue is emptied into qCmds once the conditions hold and a command
        /// reaches that point.
        /// </summary>
        private static Queue<CliCmd> qCmdsRequiredMonitorConnect { get; set; }
        /// <summary>
        /// Guards the duplicate scan and append in StartService, and each dequeue, park and merge
        /// in DoWork.
        /// </summary>
        private static readonly object qLock = new object();

        private void ShowToast(string content)
        {
            // Any exception from the toast handler is caught and logged here. BasicRecieveEvent,
            // the caller, then carries on normally.
            try
            {
                string title = "";
                // Null or empty content shows nothing. The title is always an empty string, so
                // only the content appears.
                if (!string.IsNullOrEmpty(content))
                {
                    ToastHandler th = ToastHandler.GetInstance();
                    th?.ShowToast(title, content);
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, $"{this.GetType().Name} {MethodBase.GetCurrentMethod().Name} exception, e = {ex.Message}");
            }
        }

        /// <summary>
        /// Handles events from the extension handler on whatever thread raises them. args.Value
        /// must be a Dictionary&lt;string, object&gt; whose Job entry holds a TargetJob. Any other
        /// shape throws an InvalidCastException or a KeyNotFoundException, which the catch below
        /// logs; the event is then dropped.
        /// </summary>
        private void BasicRecieveEvent(CommunityDataStruct args)
        {
            try
            {
                TargetJob ReceiveJob = (TargetJob)((Dictionary<string, object>)args.Value)["Job"];

                switch (ReceiveJob)
                {
                    // SHOW_DDM and RESCAN_FINISH share one path: both restart the worker. The new
                    // run reads the monitor list again, so commands parked in
                    // qCmdsRequiredMonitorConnect are dequeued and tested against conditions that
                    // may now pass.
                    case TargetJob.SHOW_DDM:
                    case TargetJob.RESCAN_FINISH:
                        Logger.LogLine(LogLevel.ERROR, $"{this.GetType().Name} {MethodBase.GetCurrentMethod().Name}, job={ReceiveJob}, NotifyIconHandler.status={NotifyIconHandler.status}");
                        RunAsyncCmdService();
                        break;

                    case TargetJob.CLI_TOKEN_NOTIFICATION:
                        {
                            // Only a message that parseMessage accepts is acted on. When it
                            // returns false the event is ignored without a log line.
                            if (MessageObject.parseMessage(args, out MessageObject messageObject))
                            {
                                switch (messageObject.job)
                                {
                                    // obj is cast with as, so a non-string obj becomes null and
                                    // ShowToast then shows nothing. Any other job in a token
                                    // notification is ignored.
                                    case TargetJob.TEST_MODE_FORCE_RESET:
                                        {
                                            ShowToast(messageObject.obj as string);
                                            break;
                                        }

                                    default:
                                        break;
                                }
                            }
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, $"{this.GetType().Name} {MethodBase.GetCurrentMethod().Name} exception, e = {ex.Message}");
            }
        }

        /// <summary>
        /// Adds the command under its OrderNumber and then stores the handler. The record is
        /// therefore written right after each all-user command. Add must come first for the entry
        /// to be part of what Store writes.
        /// </summary>
        private void UpdateUserExecutedFile(CliCmd cmd)
        {
            ueh?.Add(cmd, cmd.OrderNumber);
            ueh?.Store();
        }

        /// <summary>
        /// Removes a finished command from one of two stored CLI queues.
        /// IsCmdExecuteWithAdministratorPrivilege chooses between the admin and the user queue.
        /// Each call builds a fresh handler, restores it, removes the command and stores it. The
        /// removal therefore applies to what Restore loaded at that moment and not to a list kept
        /// in memory.
        /// </summary>
        private static void RemoveFromCliQueue(CliCmd cmd)
        {
            NamedPipeClientServer.GetInstance()?.SetUserFileSystemWatcher(false);
            if (cmd.IsCmdExecuteWithAdministratorPrivilege())
            {
                CliQueueHandlerAdmin cliQueueHandlerAdmin = new CliQueueHandlerAdmin();
                // Restore must come before Remove so the command is looked up in the loaded list.
                // Store then writes that list back without it. The user branch below follows the
                // same order.
                cliQueueHandlerAdmin.Restore();
                ((CliQueueHandlerBase)cliQueueHandlerAdmin).Remove(cmd);
                cliQueueHandlerAdmin.Store();
            }
            else
            {
                CliQueueHandlerUser cliQueueHandlerUser = new CliQueueHandlerUser();
                cliQueueHandlerUser.Restore();
                ((CliQueueHandlerBase)cliQueueHandlerUser).Remove(cmd);
                cliQueueHandlerUser.Store();
            }
            // The watcher is turned back on only after Store has finished, so it stays off for the
            // whole restore-remove-store sequence of whichever branch ran.
            NamedPipeClientServer.GetInstance()?.SetUserFileSystemWatcher(true);
        }

        /// <summary>
        /// Returns a new list with both queues' commands, sorted ascending by Ticks. The queues
        /// themselves are not modified, and a null or empty queue contributes nothing, so the
        /// result is never null. For example, qCmds with Ticks 30 and the parked queue with Ticks
        /// 10 and 20 give 10, 20, 30. The parameters shadow the static queues of the same names.
        /// </summary>
        List<CliCmd> Combine2QueueAndSort(Queue<CliCmd> qCmds, Queue<CliCmd> qCmdsRequiredMonitorConnect)
        {
            List<CliCmd> lCmds = new List<CliCmd>();
            List<CliCmd> lCmdsRequiredMonitorConnect = new List<CliCmd>();
            List<CliCmd> lNewCmds = new List<CliCmd>();

            if (qCmds != null && qCmds.Count > 0)
            {
                lCmds = qCmds.ToList();
            }
            if (qCmdsRequiredMonitorConnect != null && qCmdsRequiredMonitorConnect.Count > 0)
            {
                lCmdsRequiredMonitorConnect = qCmdsRequiredMonitorConnect.ToList();
            }
            lNewCmds.AddRange(lCmds);
            lNewCmds.AddRange(lCmdsRequiredMonitorConnect);


            if (lNewCmds.Count > 0)
            {
                // The same Ticks ordering as StartService. Ties compare as 0 and keep no
                // guaranteed order after the sort.
                lNewCmds.Sort((x, y) => (x.Ticks > y.Ticks) ? 1 : (x.Ticks < y.Ticks) ? -1 : 0);
            }

            return lNewCmds;
        }

        private void cmdService_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs when DoWork returns. That happens when the queues empty, when a not-ready
            // command is parked with nothing else ready, on cancellation, or after a failed
            // dequeue.
            Logger.LogLine(LogLevel.ERROR, $"{this.GetType().Name} {MethodBase.GetCurrentMethod().Name} IN, qCmds.Count={qCmds.Count}");

            // FsClose is called only when qCmds is empty. A run that stopped with commands left
            // only in the parked queue still reaches it, because that queue is not checked here.
            if (qCmds.Count == 0)
            {
                cli.FsClose();
            }
        }

        /// <summary>
        /// Drains the queues until both are empty, cancellation is seen, a dequeue fails, or a
        /// not-ready command is parked with qCmds empty. For each command it decides whether to run
        /// or park it, checks the target index and dispatches by name. It then records or removes
        /// the command, applies any exit action and pauses before the next one.
        /// </summary>
        private void cmdService_DoWork(object sender, DoWorkEventArgs eventArgs)
        {
            Logger.LogLine(LogLevel.ERROR, $"{this.GetType().Name} {MethodBase.GetCurrentMethod().Name} IN, qCmds.Count={qCmds.Count}, qCmdsRequiredMonitorConnect.Count={qCmdsRequiredMonitorConnect.Count}");

            // The monitor list is read once per run. Monitors that appear during this run are not
            // seen until the worker is started again, for example by a RESCAN_FINISH event. A null
            // controller or list parks every command that is not immediate.
            MonitorInfo[] lmi = ClassMonitorControllerBase.GetInstance()?.MonitorInfos;

            // Either queue keeps the loop going. With only parked commands left, each pass
            // dequeues one, and the park branch below breaks out if it is still not ready.
            while (qCmds.Count > 0 || qCmdsRequiredMonitorConnect.Count > 0)
            {
                // Make sure this thread is not canceled
                if (cmdService.CancellationPending)
                {
                    break;
                }

                CliCmd cmd = null;
                ExtraAction eAction = ExtraAction.None;

                // Ready commands are taken before parked ones. A parked command is dequeued here
                // only once qCmds is empty, and it is tested again on the spot.
                if (qCmds.Count > 0)
                {
                    // Count is read before the lock is taken, so the queue can be empty by the
                    // time Dequeue runs. The InvalidOperationException is then logged, cmd stays
                    // null, and the run ends just below.
                    try
                    {
                        lock (qLock)
                            cmd = qCmds.Dequeue();
                    }
                    catch (Exception ex)
                    {
                        Logger.LogLine(LogLevel.ERROR, $"{this.GetType().Name} {MethodBase.GetCurrentMethod().Name} qCmds.Dequeue() exception, e = {ex.Message}");
                    }
                }
                else
                {
                    if (qCmdsRequiredMonitorConnect.Count > 0)
                    {
                        try
                        {
                            lock (qLock)
                                cmd = qCmdsRequiredMonitorConnect.Dequeue();
                        }
                        catch (Exception ex)
                        {
                            Logger.LogLine(LogLevel.ERROR, $"{this.GetType().Name} {MethodBase.GetCurrentMethod().Name} qCmdsRequiredMonitorConnect.Dequeue() exception, e = {ex.Message}");
                        }
                    }
                }
                // A failed dequeue ends the run instead of retrying. Whatever is still queued
                // waits for the next start of the worker.
                if (cmd == null)
                    break;

                // Commands marked to run immediately skip the monitor checks entirely and go
                // straight to the order-number and index checks.
                if (!cmd.IsCmdExecuteImmediately())
                {
                    // Monitor m_id & ServiceTag is not empty means already enumerated monitor.
                    if ((lmi == null || lmi.Length == 0) ||
                         NotifyIconHandler.status != MainBackgroundStatus.Ready ||
                       (ClassVcpEngine.GetDisplaySettingsChanged()) ||
                       (!ClassVcpEngine.GetVCPAviable()))
                    {
                        // Any one failing condition parks the command: no monitor list, a status
                        // other than Ready, a reported display settings change, or VCP not
                        // available. The condition values are read live for each command, but the
                        // monitor list is the snapshot from the start of the run.
                        lock (qLock)
                            qCmdsRequiredMonitorConnect.Enqueue(cmd);
                        // With more ready commands waiting, the loop continues, since those may be
                        // immediate ones that can still run. With qCmds empty it must break. The
                        // while condition still counts the parked queue, so without the break it
                        // would dequeue and re-park the same command with no end.
                        if (qCmds.Count > 0)
                            continue;
                        else
                            break;
                    }
                    else
                    {
                        // The conditions hold now. If earlier commands are still parked, this one
                        // is parked behind them and both queues are rebuilt into qCmds in Ticks
                        // order, so the older ones run first. Example: parked A with Ticks 10,
                        // current B with 20 and qCmds C with 30 give qCmds A, B, C and an empty
                        // parked queue. The lock covers the whole rebuild.
                        lock (qLock)
                        if (qCmdsRequiredMonitorConnect.Count > 0)
                        {
                            qCmdsRequiredMonitorConnect.Enqueue(cmd);

                            // The list holds at least the command just parked, so this path always
                            // goes on to rebuild qCmds and continue.
                            List<CliCmd> lNewCmds = Combine2QueueAndSort(qCmds, qCmdsRequiredMonitorConnect);
                            if (lNewCmds != null && lNewCmds.Count > 0)
                            {
                                Logger.LogLine(LogLevel.ERROR, $"{this.GetType().Name} {MethodBase.GetCurrentMethod().Name} monitor connected and qCmdsRequiredMonitorConnect.Count > 0. qCmds={qCmds.Count}, qCmdsRequiredMonitorConnect={qCmdsRequiredMonitorConnect.Count}");

                                // Both queues are cleared before refilling. Each command then sits
                                // once in qCmds, and none is left in the parked queue.
                                qCmds.Clear();
                                qCmdsRequiredMonitorConnect.Clear();
                                foreach (CliCmd cmdNew in lNewCmds)
                                {
                                    qCmds.Enqueue(cmdNew);
                                }
                                // continue restarts the loop so the earliest command is dequeued
                                // first. It passes the checks again and runs, because the parked
                                // queue is now empty.
                                continue;
                            }
                        }
                    }
                }

                // These locals serve only the FULL-level log lines below. The branches read the
                // same values from cmd directly.
                string Cmd = cmd.Cmd;
                int PreIndex = cmd.PreIndex;
                string ModelName = cmd.ModelName;
                string ServiceTag = cmd.ServiceTag;
                List<string> Params = cmd.Params;
                uint OrderNumber = cmd.OrderNumber;

                // Asked once here for logging. The dispatch condition below asks ueh again with
                // the same command.
                bool IsOrderNumberLargeThanQueue = ueh.IsOrderNumberLargeThanQueue(cmd);

                // Built for every command but used only by the folded output of ReadActiveInput.
                string consoleOutput = cmd.GetConsoleOutputComposeAll();

                Logger.LogLine(LogLevel.FULL, $"{this.GetType().Name} {MethodBase.GetCurrentMethod().Name}, Cmd={Cmd}, PreIndex={PreIndex}, ModelName={ModelName}, ServiceTag={ServiceTag}, Params={Params}, OrderNumber={OrderNumber}");
                Logger.LogLine(LogLevel.FULL, $"{this.GetType().Name} {MethodBase.GetCurrentMethod().Name}, eAction={eAction}, IsOrderNumberLargeThanQueue={IsOrderNumberLargeThanQueue}");

                try
                {
                // When ueh reports IsOrderNumberLargeThanQueue for the command, nothing is
                // dispatched and no status is printed. The bookkeeping after the try still records
                // or removes the command, so it is not run later either.
                if (eAction == ExtraAction.None && !ueh.IsOrderNumberLargeThanQueue(cmd))
                {
                    bool fValid = true;
                    // Starts at int.MinValue cast to CliStatusCode, and keeps that value until a
                    // branch stores a handler result. Branches that print one folded line print
                    // whatever value it last held.
                    CliStatusCode eRetCode = unchecked((CliStatusCode)int.MinValue);

                    // IsPreindexLegal tests the command's index against the monitor snapshot. On
                    // failure only INVALID_MONITOR_OR_INDEX is printed and none of the named
                    // branches below runs.
                    fValid = cmd.IsPreindexLegal(lmi);
                    if (!fValid)
                    {
                        CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                    }

                    if (fValid)
                    {
                        #region Notification and Osd
                        if (cmd.IsCmdEquals("Log"))
                        {
                            //Parameter                             Description
                            //D                   Disable Log
                            //E                   Enable  Log
                            //L                   Show Log File

                            // DDM.exe Log E, DDM.exe Log NA, DDM.exe Log DA, DDM.exe Log
                            eRetCode = CliCmdHandler.Log(cmd);
                            // Log takes the whole command and reads its parameters itself. It is
                            // not tied to any monitor, so a single status line is printed.
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                        }
                        else if (cmd.IsCmdEquals("Console"))
                        {
                            // DDM.exe Console
                            CliCmdHandler.ConsoleShow(cmd);
                        }
                        else if (cmd.IsCmdEquals("DisplayModel"))
                        {
                            // DDM.exe DisplayModel dc35j
                            string StrTarget = cmd?.GetNthParam(0);
                            // Without a model parameter the branch does nothing and prints
                            // nothing. The command is still recorded or removed afterwards.
                            if (!string.IsNullOrEmpty(StrTarget))
                            {
                                // Waits up to 600 polls of 500 ms, 300 seconds in all, for
                                // FullUIForm to exist. fh is tested with ?., so a null FormHandler
                                // also waits the full time and then counts as a timeout. The wait
                                // blocks the worker thread and every later command.
                                int iRetry = 600;
                                FormHandler fh = FormHandler.GetInstance();
                                while (fh?.FullUIForm == null && iRetry > 0)
                                {
                                    Thread.Sleep(500);
                                    Logger.LogLine(LogLevel.ERROR, $"Form is null, wait...");
                                    iRetry--;
                                }

                                // Then it waits up to 20 more polls of 500 ms, 10 seconds, while
                                // the main status is Processing. The counter is reset so this wait
                                // does not depend on how long the first one took.
                                iRetry = 20;
                                while (NotifyIconHandler.status == MainBackgroundStatus.Processing && iRetry > 0)
                                {
                                    Thread.Sleep(500);
                                    iRetry--;
                                }

                                // Either wait running out gives ECG2_DDMFormatIsBusy and no form
                                // is shown. Otherwise both splash forms are hidden and the full
                                // form is shown with the model string as its target.
                                if (fh?.FullUIForm == null || NotifyIconHandler.status == MainBackgroundStatus.Processing)
                                {
                                    eRetCode = CliStatusCode.ECG2_DDMFormatIsBusy;
                                    Logger.LogLine(LogLevel.ERROR, $"Wait timeout. DisplayModel return fail.");
                                }
                                else
                                {
                                    fh?.SplashFullForm.SplashFullHide();
                                    fh?.SplashBasicForm.SplashBasicHide();

                                    fh?.FullUIForm.FullUIShow(true, StrTarget);
                                }
                            }
                        }

                        else if (cmd.IsCmdEquals("Inventory"))
                        {
                            // DDM.exe Inventory
                            eRetCode = CliCmdHandler.Inventory(cmd);
                            // Inventory gets the whole command and reports one status, with no
                            // per-monitor loop.
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                        }
                        else if (cmd.IsCmdEquals("SurveyOnly"))
                        {
                            // SurveyOnly prints its status first. Only a successful survey sets
                            // DDM_Exit, so the process is killed after this command's bookkeeping.
                            // A failed survey leaves the process running.
                            eRetCode = CliCmdHandler.SurveyOnly(cmd);
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                            if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                eAction = ExtraAction.DDM_Exit;
                        }
                        else if (cmd.IsCmdEquals("SaveDiagnosticReport"))
                        {
                            // Handled as one call with one status line. The handler reads any path
                            // or option from the command.
                            eRetCode = CliCmdHandler.SaveDiagnosticReport(cmd);
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                        }
                        else if (cmd.IsCmdEquals("CountMonitorsCI"))
                        {
                            // DDM.exe CountMonitorsCI
                            int iValue = CliCmdHandler.CountMonitorCI();
                            // The count is printed as text instead of a status code. CountMonitors
                            // further down counts through cli.MonitorNumber.
                            CliCmdHandler.OutputStatus(cmd, iValue.ToString());
                        }
                        else if (cmd.IsCmdEquals("ReadAssetAttributes"))
                        {
                            // DDM.exe ReadAssetAttributes
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            // Per-monitor reads work like this: monitors matching the command's
                            // index and service tag are read one at a time, and each gets a line
                            // with its response on success or its code on failure. If two monitors
                            // match and the second fails, the output is the first response and
                            // then an error code.
                            foreach (MonitorInfo mi in li)
                            {
                                string rsp;
                                eRetCode = CliCmdHandler.ReadAssetAttributes(mi, out rsp);
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    CliCmdHandler.OutputStatus(cmd, rsp);
                                }
                                else
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            // An empty match list prints INVALID_MONITOR_OR_INDEX once. Each
                            // per-monitor branch below ends with this same check.
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("ReadEDID"))
                        {
                            // DDM.exe ReadEDID
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // The EDID comes from the MonitorInfo in the snapshot, without a
                                // handler call, so there is no status code; the stored string is
                                // printed as it is.
                                string Rsp = mi.edid;
                                CliCmdHandler.OutputStatus(cmd, Rsp);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("ReadCurrentResolutionRefreshRate"))
                        {
                            // DDM.exe ReadCurrentResolutionRefreshRate
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.ReadCurrentResolutionRefreshRate(mi, cmd);
                                // This loop prints only failures. A success writes no line here,
                                // and the handler receives the command as well as the monitor.
                                if (eRetCode != CliStatusCode.ECG2_Occur_No_Error)
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("ReadAllResolutionRefreshRate"))
                        {
                            // DDM.exe ReadAllResolutionRefreshRate
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.ReadAllResolutionRefreshRate(mi, cmd);
                                // As with the current mode, only failures print from this loop; a
                                // successful read adds no line here.
                                if (eRetCode != CliStatusCode.ECG2_Occur_No_Error)
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("WriteResolution"))
                        {
                            // DDM.exe WriteResolution -Res 1024x768
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            // Write branches like this one print the code for every monitor,
                            // success included, so N matched monitors give N lines.
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.WriteResolution(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("WriteRefreshRate"))
                        {
                            // DDM.exe WriteRefreshRate -RR 70
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            // The refresh rate comes from the command's parameters inside the
                            // handler, and each monitor's result is printed.
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.WriteRefreshRate(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("WriteResolutionRefreshRate"))
                        {
                            // DDM.exe WriteResolutionRefreshRate -Res 1024x768 -RR 70
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            // Resolution and refresh rate are written in one handler call per
                            // monitor, each followed by its own status line.
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.WriteResolutionRefreshRate(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }

                        else if (cmd.IsCmdEquals("ReadDecodedEDID"))
                        {
                            //Parameter                             Description
                            //-Index 1 correspond to sub-index.

                            // DDM.exe ReadDecodedEDID
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            // The decoded text is produced by the handler for each monitor. On
                            // success it is printed instead of a code.
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.ReadDecodedEDID(mi, out string Rsp);
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    CliCmdHandler.OutputStatus(cmd, Rsp);
                                }
                                else
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("ReadMonitorActiveHours"))
                        {
                            //Parameter                             Description
                            //-Index 1 correspond to sub-index.
                            //0xC0 bit 4 mark D6
                            //Monitor supports F0 and F1 to read and set

                            // DDM.exe ReadMonitorActiveHours
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.ReadMonitorActiveHours(mi, out int rspValue);
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    // The active hours come back as an int and are printed with
                                    // ToString, for example 1234 is printed as 1234.
                                    CliCmdHandler.OutputStatus(cmd, rspValue.ToString());
                                }
                                else
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("ReadManufacturedDate"))
                        {
                            //Parameter                             Description
                            //-Index 1 correspond to sub-index.

                            // DDM.exe ReadManufacturedDate
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            // The manufactured date is returned as a string and printed as it is;
                            // a failure prints the code instead.
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.ReadManufacturedDate(mi, out string rsp);
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    CliCmdHandler.OutputStatus(cmd, rsp);
                                }
                                else
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("ReadTechnologyType"))
                        {
                            //Parameter                             Description
                            //-Index 1 correspond to sub-index.
                            //MCCS Spec. for CRTs 2.1
                            //MCCS Spec. for LCDs 1.3

                            // DDM.exe ReadTechnologyType
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            // The technology type string is printed for each matched monitor, or
                            // the code when the read fails.
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.ReadTechnologyType(mi, out string rsp);
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    CliCmdHandler.OutputStatus(cmd, rsp);
                                }
                                else
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("PostAdminMessage"))
                        {
                            // DDM.exe PostAdminMessage
                            // DDM.exe PostAdminMessage (string) ...
                            string strPostInformation = String.Join(" ", cmd.Params);
                            // All parameters are joined with single spaces, so Hello and world
                            // give Hello world. No parameters give an empty string.
                            if (!string.IsNullOrEmpty(strPostInformation))
                            {
                                ToastHandler th = ToastHandler.GetInstance();
                                th.ShowToast("", strPostInformation);
                            }
                            // An empty message prints ECG2_InvalidParameter and shows no toast.
                            // Any other message is reported as ECG2_Occur_No_Error once the toast
                            // call returns.
                            CliCmdHandler.OutputStatus(cmd, string.IsNullOrEmpty(strPostInformation) ? CliStatusCode.ECG2_InvalidParameter : CliStatusCode.ECG2_Occur_No_Error);
                        }
                        else if (cmd.IsCmdEquals("AssetReport"))
                        {
                            // DDM.exe AssetReport
                            eRetCode = CliCmdHandler.AssetReport(cmd);
                            // AssetReport runs once for the command and prints one status, with no
                            // monitor loop here.
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                        }
                        else if (cmd.IsCmdEquals("ReadSerialNumber"))
                        {
                            // DDM.exe ReadSerialNumber
                            if (lmi != null)
                            {
                                // ReadSerialNumber walks the whole snapshot rather than the index
                                // and service tag match, so every listed monitor is reported
                                // whatever index was given. A null snapshot prints nothing at all.
                                foreach (MonitorInfo mi in lmi)
                                {
                                    eRetCode = CliCmdHandler.ReadSerialNumber(mi, out string rsp);
                                    if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                    {
                                        CliCmdHandler.OutputStatus(cmd, rsp);
                                    }
                                    else
                                    {
                                        CliCmdHandler.OutputStatus(cmd, eRetCode);
                                    }
                                }
                                // An empty snapshot makes the loop print nothing, so this line
                                // reports INVALID_MONITOR_OR_INDEX instead.
                                if (lmi.Length == 0)
                                    CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                            }
                        }
                        else if (cmd.IsCmdEquals("ReadServiceTag"))
                        {
                            // DDM.exe ReadServiceTag
                            if (lmi != null)
                            {
                                // The same whole-snapshot walk as ReadSerialNumber: one line per
                                // listed monitor, and no output when the snapshot is null.
                                foreach (MonitorInfo mi in lmi)
                                {
                                    eRetCode = CliCmdHandler.ReadServiceTag(mi, out string rsp);
                                    if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                    {
                                        CliCmdHandler.OutputStatus(cmd, rsp);
                                    }
                                    else
                                    {
                                        CliCmdHandler.OutputStatus(cmd, eRetCode);
                                    }
                                }
                                if (lmi.Length == 0)
                                    CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                            }
                        }
                        else if (cmd.IsCmdEquals("ReadCapabilities"))
                        {
                            // DDM.exe ReadCapabilities
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            // Capabilities are read per matched monitor. The returned string is
                            // printed on success, or the code on failure.
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.ReadCapabilities(mi, out string rsp);
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    CliCmdHandler.OutputStatus(cmd, rsp);
                                }
                                else
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("ReadSupportedControls"))
                        {
                            // DDM.exe ReadSupportedControls
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            // Supported controls are read per matched monitor and printed the same
                            // way as capabilities.
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.ReadSupportedControls(mi, out string rsp);
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    CliCmdHandler.OutputStatus(cmd, rsp);
                                }
                                else
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("RestoreFactoryDefaults"))
                        {
                            // DDM.exe RestoreFactoryDefaults
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            // Each matched monitor is reset and its code printed before the pause
                            // below.
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.RestoreFactoryDefaults(mi);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                                // Two seconds pass after each monitor's reset. Resetting three
                                // monitors therefore takes at least six seconds plus the handler
                                // calls, and the worker thread is blocked for all of it.
                                Thread.Sleep(2000);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("AutoSetup"))
                        {
                            // DDM.exe AutoSetup
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, true);
                            // fOneLine decides between one line per monitor and a single folded
                            // line. When it is true, the loop prints nothing and the last
                            // monitor's code is printed once afterwards. For three monitors giving
                            // success, failure and success, that single line shows success.
                            bool fOneLine = CliCmdHandler.IsOutputOnly1LineWhenPreindexNotSpecific(li, cmd);
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.AutoSetup(mi);
                                if (!fOneLine)
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            // With no matched monitor, INVALID_MONITOR_OR_INDEX is printed and the
                            // folded line is not.
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                            else if (fOneLine)
                            {
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                        }
                        else if (cmd.IsCmdEquals("RestoreLevelDefaults"))
                        {
                            // DDM.exe RestoreLevelDefaults
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, true);
                            // Uses the same fold as AutoSetup. The folded line carries only the
                            // code of the last monitor handled.
                            bool fOneLine = CliCmdHandler.IsOutputOnly1LineWhenPreindexNotSpecific(li, cmd);
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.RestoreLevelDefaults(mi);
                                if (!fOneLine)
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                            else if (fOneLine)
                            {
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                        }
                        else if (cmd.IsCmdEquals("RestoreColorDefaults"))
                        {
                            // DDM.exe RestoreColorDefaults
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, true);
                            // Folded the same way. Printing per monitor happens only when
                            // IsOutputOnly1LineWhenPreindexNotSpecific returns false.
                            bool fOneLine = CliCmdHandler.IsOutputOnly1LineWhenPreindexNotSpecific(li, cmd);
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.RestoreColorDefaults(mi);
                                if (!fOneLine)
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                            else if (fOneLine)
                            {
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                        }
                        else if (cmd.IsCmdEquals("SaveCurrentSettings"))
                        {
                            // DDM.exe SaveCurrentSettings
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            // Each monitor's save result gets its own line; this branch is not
                            // folded.
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.SaveCurrentSettings(mi);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("ReadPossible"))
                        {
                            // DDM.exe ReadPossible -CN 0
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            // ReadPossible, ReadMax and ReadControl pass the command so the
                            // handler can read its control parameter. Per monitor, the returned
                            // string is printed on success and the code on failure.
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.ReadPossible(mi, cmd, out string rspValue);
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    CliCmdHandler.OutputStatus(cmd, rspValue);
                                }
                                else
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("ReadMax"))
                        {
                            // DDM.exe ReadMax -CN 0
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // Same shape as ReadPossible, but with the maximum value returned
                                // in rspValue.
                                eRetCode = CliCmdHandler.ReadMax(mi, cmd, out string rspValue);
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    CliCmdHandler.OutputStatus(cmd, rspValue);
                                }
                                else
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("ReadControl"))
                        {
                            // DDM.exe ReadControl -CN 0
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // The current control value comes back as a string and is printed
                                // as it is.
                                eRetCode = CliCmdHandler.ReadControl(mi, cmd, out string Value);
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    CliCmdHandler.OutputStatus(cmd, Value);
                                }
                                else
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("WriteControl"))
                        {
                            // DDM.exe WriteControl -CN 0 -CV 64
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            // WriteControl prints a code per monitor. The control and value are
                            // read from the command inside the handler.
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.WriteControl(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("Increasecontrol"))
                        {
                            // DDM.exe Increasecontrol -CN 0 -STEP 20
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            // Increasecontrol folds its output with fOneLine, like AutoSetup, even
                            // though the list was built with the second argument false.
                            bool fOneLine = CliCmdHandler.IsOutputOnly1LineWhenPreindexNotSpecific(li, cmd);
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.Increasecontrol(mi, cmd);
                                if (!fOneLine)
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                            else if (fOneLine)
                            {
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                        }
                        else if (cmd.IsCmdEquals("Decreasecontrol"))
                        {
                            // DDM.exe Decreasecontrol -CN 0 -STEP 20
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            // Each monitor's result is printed; this branch has no fOneLine fold.
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.Decreasecontrol(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("WriteBrightnessLevel"))
                        {
                            // 302034564 DDM.exe WriteBrightnessLevel -STEP 50
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, true);
                            // The list is built with the second argument true, as in the other
                            // folded write branches.
                            bool fOneLine = CliCmdHandler.IsOutputOnly1LineWhenPreindexNotSpecific(li, cmd);
                            foreach (MonitorInfo mi in li)
                            {
                                // Monitors with Windows HDR on, or with IsMonitorF2_6On true, are
                                // skipped without a line and without touching eRetCode. The folded
                                // line therefore carries the last monitor that was actually
                                // written.
                                if (mi.IsWindowsHDROn || MISCLibrary.IsMonitorF2_6On(mi))
                                    continue;

                                eRetCode = CliCmdHandler.WriteBrightnessLevel(mi, cmd);
                                if (!fOneLine)
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                            else if (fOneLine)
                            {
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                        }
                        else if (cmd.IsCmdEquals("ReadBrightnessLevel"))
                        {
                            // 302034564 DDM.exe ReadBrightnessLevel
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            // Brightness is read per matched monitor and printed as the returned
                            // string, or the code on failure.
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.ReadBrightnessLevel(mi, out string rsp);
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    CliCmdHandler.OutputStatus(cmd, rsp);
                                }
                                else
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("WriteContrastLevel"))
                        {
                            // 302034564 DDM.exe WriteContrastLevel -STEP 50
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, true);
                            bool fOneLine = CliCmdHandler.IsOutputOnly1LineWhenPreindexNotSpecific(li, cmd);
                            foreach (MonitorInfo mi in li)
                            {
                                // The same skip rule as brightness: HDR or IsMonitorF2_6On
                                // monitors are passed over without a line.
                                if (mi.IsWindowsHDROn || MISCLibrary.IsMonitorF2_6On(mi))
                                    continue;

                                eRetCode = CliCmdHandler.WriteContrastLevel(mi, cmd);
                                if (!fOneLine)
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                            else if (fOneLine)
                            {
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                        }
                        else if (cmd.IsCmdEquals("ReadContrastLevel"))
                        {
                            // 302034564 DDM.exe ReadContrastLevel
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            // Contrast reads follow the same per-monitor pattern as the brightness
                            // read above.
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.ReadContrastLevel(mi, out string rsp);
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    CliCmdHandler.OutputStatus(cmd, rsp);
                                }
                                else
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("ReadColorPreset"))
                        {
                            // DDM.exe ReadColorPreset
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            // The current preset name is printed per matched monitor, or the code
                            // when the read fails.
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.ReadColorPreset(mi, out string rsp);
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    CliCmdHandler.OutputStatus(cmd, rsp);
                                }
                                else
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("WriteColorPreset"))
                        {
                            //Parameter                             Description
                            //ColorPresetSetting                    [sRGB] [DCI-P3] [-6500K] [-D65] [-5000K]
                            //                                      [D50] [9300K] [-10000K] [-12000K]
                            //                                      [NativeColor] [-7500K] [MobileMode]
                            //                                      [AdobeRGB] [Gamma2.2] [Gaming] [ReadingMode]
                            //-Index 1 correspond to sub-index. Offset range between 0 and 40.
                            //-7500K support preference F2_6 (1)
                            //NativeRGB support preference F2_6 (7)

                            // DDM.exe WriteColorPreset -CP DCI-P3
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, true);
                            // Folded like the other write branches that use the second argument
                            // true. The preset name comes from the command's parameters inside the
                            // handler.
                            bool fOneLine = CliCmdHandler.IsOutputOnly1LineWhenPreindexNotSpecific(li, cmd);
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.WriteColorPreset(mi, cmd);
                                if (!fOneLine)
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                            else if (fOneLine)
                            {
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                        }
                        else if (cmd.IsCmdEquals("AutoColorPreset"))
                        {
                            // DDM.exe AutoColorPreset
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, true);
                            // AutoColorPreset gets the command for each monitor and folds its
                            // results through fOneLine.
                            bool fOneLine = CliCmdHandler.IsOutputOnly1LineWhenPreindexNotSpecific(li, cmd);
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.AutoColorPreset(mi, cmd);
                                if (!fOneLine)
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                            else if (fOneLine)
                            {
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                        }
                        else if (cmd.IsCmdEquals("WritePower"))
                        {
                            // DDM.exe WritePower <[0][4][5][N]>
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, true);
                            // WritePower folds its output too. The power value comes from the
                            // command inside the handler.
                            bool fOneLine = CliCmdHandler.IsOutputOnly1LineWhenPreindexNotSpecific(li, cmd);
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.WritePower(mi, cmd);
                                if (!fOneLine)
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                            else if (fOneLine)
                            {
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                        }
                        else if (cmd.IsCmdEquals("WriteActiveInput"))
                        {
                            // DDM.exe WriteActiveInput HDMI1
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.WriteActiveInput(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                                // A one-second pause follows each successful input switch before
                                // the next monitor is handled. Failures move on at once.
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    Thread.Sleep(1000);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("ReadActiveInput"))
                        {
                            // DDM.exe ReadActiveInput
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, true);
                            // Unlike the other folding branches, the extra argument 1 is passed to
                            // IsOutputOnly1LineWhenPreindexNotSpecific here.
                            bool fOneLine = CliCmdHandler.IsOutputOnly1LineWhenPreindexNotSpecific(li, cmd, 1);
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.ReadActiveInput(mi, out string rsp);
                                // Not folded: each monitor prints its input string on success or
                                // its code on failure.
                                if (!fOneLine)
                                {
                                    if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                    {
                                        CliCmdHandler.OutputStatus(cmd, rsp);
                                    }
                                    else
                                    {
                                        CliCmdHandler.OutputStatus(cmd, eRetCode);
                                    }
                                }
                                else
                                {
                                    // Folded, but each monitor still produces output. A success is
                                    // written with Output straight to cmd.LogPath in the name,
                                    // service tag and command format instead of through
                                    // OutputStatus.
                                    if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                    {
                                        // For example, a monitor named M1 with service tag ABC,
                                        // consoleOutput X and input HDMI1 gives M1_ABC:X = HDMI1.
                                        rsp = $"{mi.name}_{mi.ServiceTag}:{consoleOutput} = {rsp}";
                                        CliCmdHandler.Output(cmd.LogPath, rsp);
                                    }
                                    else
                                    {
                                        // On failure the status code is printed through
                                        // OutputStatus for that monitor.
                                        rsp = $"{mi.name}_{mi.ServiceTag}:{consoleOutput} = {"Error"}";
                                        CliCmdHandler.OutputStatus(cmd, eRetCode);
                                    }
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("SwapVideo"))
                        {
                            // DDM.exe SwapVideo All <1,0>
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // SwapVideo passes the command so the handler can read its
                                // arguments. Each matched monitor prints its code.
                                eRetCode = CliCmdHandler.SwapVideo(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("SwapUSB"))
                        {
                            // DDM.exe SwapUSB All
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // SwapUSB gets only the monitor, no command parameters, and prints
                                // one code per monitor.
                                eRetCode = CliCmdHandler.SwapUSB(mi);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("WriteSubInput"))
                        {
                            // DDM.exe WriteSubInput HDMI1
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // The sub input name is read from the command inside the handler,
                                // and each monitor prints its result.
                                eRetCode = CliCmdHandler.WriteSubInput(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("WritePxP"))
                        {
                            //Parameter                             Description
                            //Setting                               [Main] [Sub] [Center]

                            // DDM.exe WritePxP All
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // The PxP setting comes from the command's parameters. Each
                                // monitor prints its code.
                                eRetCode = CliCmdHandler.WritePxP(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("WritePxPMode"))
                        {
                            //    Parameter                             Description
                            //    Setting                               [None] [PiP] [PbP] [Off]
                            //
                            //DDM.exe WritePxPMode All

                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // The PxP mode is read from the command inside the handler, one
                                // call and one line per monitor.
                                eRetCode = CliCmdHandler.WritePxPMode(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("Zoom"))
                        {
                            // DDM.exe 	Zoom
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // Zoom gets only the monitor, and each matched monitor prints its
                                // code.
                                eRetCode = CliCmdHandler.Zoom(mi);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("WriteVolume"))
                        {
                            // DDM.exe WriteVolume -Step 50
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // The volume step is read from the command inside the handler.
                                // Each monitor prints its result.
                                eRetCode = CliCmdHandler.WriteVolume(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("WriteUC"))
                        {
                            //Parameter                             Description
                            //Setting                               [Reset] [Lecture] [Game] [Movie] [User]
                            //Index 1 correspond to sub-index.

                            // DDM.exe WriteUC Movie
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, true);
                            // Built with the second argument true, but printed per monitor rather
                            // than folded.
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.WriteUC(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("WriteOSDLanguage"))
                        {
                            // DDM.exe WriteOSDLanguage
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // The language is read from the command per monitor, and every
                                // result is printed.
                                eRetCode = CliCmdHandler.WriteOSDLanguage(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("ExportSettings"))
                        {
                            // DDM.exe ExportSettings path
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            // Each matched monitor is exported separately, and the parameter check
                            // below is repeated for each one.
                            foreach (MonitorInfo info in li)
                            {
                                // CheckImportExportSettingsParam validates the command's path
                                // parameter. On failure the code is printed and
                                // ApplicationSettings is asked to show its invalid-characters
                                // message for that monitor and path.
                                eRetCode = CliCmdHandler.CheckImportExportSettingsParam(cmd);
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    // The export is posted to the UI dispatcher with BeginInvoke,
                                    // so DoWork does not wait for it and moves on to the next
                                    // monitor and command. The export's result is reported later
                                    // through OnExportFinishEvent, not by this loop.
                                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Delegate)(() => {
                                        ApplicationSettings appSettings = ClassApplicationSettings.GetInstance();
                                        lock (appSettings)
                                        {
                                            // Removing before adding keeps at most one
                                            // subscription of OnCLIApplicationSettingsExportFinish
                                            // for this settings instance, however many exports
                                            // run. Removing a delegate that is not subscribed does
                                            // nothing.
                                            ApplicationSettings.OnExportFinishEvent -= new ApplicationSettings.OnExportFinishHandler(appSettings.OnCLIApplicationSettingsExportFinish);
                                            ApplicationSettings.OnExportFinishEvent += new ApplicationSettings.OnExportFinishHandler(appSettings.OnCLIApplicationSettingsExportFinish);
                                            // The CLI instance is handed over so the finish
                                            // handler can write its result to it, to this
                                            // command's log path.
                                            this.cli.LogPath = cmd.LogPath;
                                            appSettings?.SetCli(this.cli);
                                            appSettings?.Export(true, cmd.GetNthParam(0), info);
                                        }
                                    }));
                                }
                                else
                                {
                                    // The code is printed before the message is shown, so the
                                    // failure is in the log even if the message call has no
                                    // settings instance.
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                    var ui = ClassApplicationSettings.GetInstance();
                                    // The message goes to this command's log path too.
                                    this.cli.LogPath = cmd.LogPath;
                                    ui?.SetCli(this.cli);
                                    ui?.ShowApplicationSettingsImportExportHasInvalidCharacters(info, cmd.GetNthParam(0));
                                }
                            }
                            // INVALID_MONITOR_OR_INDEX is printed only when no monitor matched, in
                            // which case no export was posted.
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("ImportSettings"))
                        {
                            // DDM.exe ImportSettings path
                            eRetCode = CliCmdHandler.CheckImportExportSettingsParam(cmd);
                            // Checked once, not per monitor, because the import is not tied to the
                            // matched monitor list.
                            if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                            {
                                // Like the export, the import is posted to the UI dispatcher, and
                                // DoWork continues without waiting for its outcome.
                                System.Windows.Application.Current.Dispatcher.BeginInvoke((Delegate)(() => {
                                    ApplicationSettings appSettings = ClassApplicationSettings.GetInstance();
                                    this.cli.LogPath = cmd.LogPath;
                                    appSettings?.SetCli(this.cli);
                                    lock (appSettings)
                                    {
                                        // Both the export-finish and import-status handlers are
                                        // re-subscribed with the remove-then-add pattern, so
                                        // neither is attached twice however many imports run.
                                        ApplicationSettings.OnExportFinishEvent -= new ApplicationSettings.OnExportFinishHandler(appSettings.OnCLIApplicationSettingsExportFinish);
                                        ApplicationSettings.OnExportFinishEvent += new ApplicationSettings.OnExportFinishHandler(appSettings.OnCLIApplicationSettingsExportFinish);
                                        ApplicationSettings.OnImportStatusChangeEvent -= new ApplicationSettings.OnImportStatusChangeHandler(appSettings.OnCLIApplicationSettingsImportStatusChange);
                                        ApplicationSettings.OnImportStatusChangeEvent += new ApplicationSettings.OnImportStatusChangeHandler(appSettings.OnCLIApplicationSettingsImportStatusChange);
                                        // Reset runs before Import on the same settings instance,
                                        // inside the same lock.
                                        appSettings?.Reset();
                                        appSettings?.Import(true, cmd.GetNthParam(0));
                                    }
                                }));
                            }
                            else
                            {
                                // A bad path prints the code here. The follow-up message gets null
                                // as its monitor because the import names none.
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                                var ui = ClassApplicationSettings.GetInstance();
                                // The message goes to this command's log path too.
                                this.cli.LogPath = cmd.LogPath;
                                ui?.SetCli(this.cli);
                                ui?.ShowApplicationSettingsImportExportHasInvalidCharacters(null, cmd.GetNthParam(0));
                            }
                        }
                        else if (cmd.IsCmdEquals("OSD"))
                        {
                            // DDM.exe OSD
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, true);
                            // The OSD action is folded through fOneLine like the other write
                            // branches that use the second argument true.
                            bool fOneLine = CliCmdHandler.IsOutputOnly1LineWhenPreindexNotSpecific(li, cmd);
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.OSD(mi, cmd);
                                if (!fOneLine)
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                            else if (fOneLine)
                            {
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                        }
                        else if (cmd.IsCmdEquals("WritePrivacy"))
                        {
                            // DDM.exe WritePrivacy
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, true);
                            // WritePrivacy folds its results the same way; the setting is read
                            // from the command.
                            bool fOneLine = CliCmdHandler.IsOutputOnly1LineWhenPreindexNotSpecific(li, cmd);
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.WritePrivacy(mi, cmd);
                                if (!fOneLine)
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                            else if (fOneLine)
                            {
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                        }
                        else if (cmd.IsCmdEquals("ReadFirmwareVersion"))
                        {
                            // DDM.exe ReadFirmwareVersion
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // The firmware version string is printed per matched monitor, or
                                // the code on failure.
                                eRetCode = CliCmdHandler.ReadFirmwareVersion(mi, out string rsp);
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    CliCmdHandler.OutputStatus(cmd, rsp);
                                }
                                else
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("ReadPrivacy"))
                        {
                            // DDM.exe ReadPrivacy
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // The privacy state string is printed per matched monitor, or the
                                // code on failure.
                                eRetCode = CliCmdHandler.ReadPrivacy(mi, out string rsp);
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    CliCmdHandler.OutputStatus(cmd, rsp);
                                }
                                else
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("Rescan"))
                        {
                            // DDM.exe Rescan
                            eRetCode = CliCmdHandler.Rescan();
                            // Rescan runs once for the whole system and prints one status line.
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                        }
                        else if (cmd.IsCmdEquals("AutoBrightness"))
                        {
                            // DDM.exe AutoBrightness
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // AutoBrightness gets the command for each monitor, and every
                                // result is printed.
                                eRetCode = CliCmdHandler.AutoBrightness(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("AutoColorTemp"))
                        {
                            // DDM.exe AutoColorTemp
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // AutoColorTemp reads its setting from the command for each
                                // monitor and prints every result.
                                eRetCode = CliCmdHandler.AutoColorTemp(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("PrimaryMonitorforSync"))
                        {
                            //Parameter                             Description
                            //Orientation                           Landscape, Portrait

                            // DDM.exe PrimaryMonitorforSync
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // The orientation parameter is read from the command inside the
                                // handler, and each monitor prints its code.
                                eRetCode = CliCmdHandler.PrimaryMonitorforSync(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("AutoBrightnessRangeLevel"))
                        {
                            //Parameter                             Description
                            //TwoStep                               0 – Dim (0 – 100)
                            //                                      1 – Normal (0 – 100)
                            //FourStep                              0 – Dark (0 – 50)
                            //                                      1 – Dim (25 – 75)
                            //                                      2 – Normal (50 – 100)
                            //                                      3 – Light (75 – 100)

                            // DDM.exe AutoBrightnessRangeLevel
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // The range level described above is read from the command by the
                                // handler, and each monitor prints its code.
                                eRetCode = CliCmdHandler.AutoBrightnessRangeLevel(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }

                        else if (cmd.IsCmdEquals("ReadUsbCPrioritization"))
                        {
                            // DDM.exe ReadUsbCPrioritization
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // The command is passed to the read as well. The prioritization
                                // string is printed on success, or the code on failure.
                                eRetCode = CliCmdHandler.ReadUsbCPrioritization(mi, cmd, out string rsp);
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    CliCmdHandler.OutputStatus(cmd, rsp);
                                }
                                else
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("WriteUsbCPrioritization"))
                        {
                            //Parameter                             Description
                            //USBCSetting                           [HighSpeed] [Performance]

                            // DDM.exe WriteUsbCPrioritization HighSpeed
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // The USB-C setting comes from the command's first parameters.
                                // Each monitor prints its result.
                                eRetCode = CliCmdHandler.WriteUsbCPrioritization(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("Speaker"))
                        {
                            // DDM.exe Speaker
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // Speaker, Microphone and SpeakerMicrophone each pass the command
                                // to their handler and print a code per monitor.
                                eRetCode = CliCmdHandler.Speaker(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("Microphone"))
                        {
                            // DDM.exe Microphone
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.Microphone(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("SpeakerMicrophone"))
                        {
                            // DDM.exe SpeakerMicrophone
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                eRetCode = CliCmdHandler.SpeakerMicrophone(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("ReadAudioProfile"))
                        {
                            // DDM.exe ReadAudioProfile
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // The audio profile string is printed per monitor, or the code
                                // when the read fails.
                                eRetCode = CliCmdHandler.ReadAudioProfile(mi, out string rsp);
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    CliCmdHandler.OutputStatus(cmd, rsp);
                                }
                                else
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("WriteAudioProfile"))
                        {
                            // DDM.exe WriteAudioProfile
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // The profile to write is read from the command, and each monitor
                                // prints its result.
                                eRetCode = CliCmdHandler.WriteAudioProfile(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("CountMonitors"))
                        {
                            // DDM.exe CountMonitors
                            int iValue = cli.MonitorNumber();
                            // Counted by cli.MonitorNumber rather than from the snapshot or
                            // CountMonitorCI, then printed as text.
                            CliCmdHandler.OutputStatus(cmd, iValue.ToString());
                        }
                        else if (cmd.IsCmdEquals("ReadDisplayMode"))
                        {
                            // DDM.exe ReadDisplayMode
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // The display mode string is printed per matched monitor, or the
                                // code on failure.
                                eRetCode = CliCmdHandler.ReadDisplayMode(mi, out string rsp);
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    CliCmdHandler.OutputStatus(cmd, rsp);
                                }
                                else
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("WriteOptimalResolution"))
                        {
                            // DDM.exe WriteOptimalResolution
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // WriteOptimalResolution gets only the monitor, no parameters, and
                                // prints one code per monitor.
                                eRetCode = CliCmdHandler.WriteOptimalResolution(mi);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("ReadOrientation"))
                        {
                            // DDM.exe ReadOrientation
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // The orientation string is printed per matched monitor, or the
                                // code on failure.
                                eRetCode = CliCmdHandler.ReadOrientation(mi, out string rsp);
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    CliCmdHandler.OutputStatus(cmd, rsp);
                                }
                                else
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("Rotate"))
                        {
                            // DDM.exe Rotate
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // Rotate reads its angle or setting from the command inside the
                                // handler. Each monitor prints its code.
                                eRetCode = CliCmdHandler.Rotate(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("WriteEALayout"))
                        {
                            // DDM.exe WriteEALayout
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // The layout is read from the command for each matched monitor,
                                // and every result is printed.
                                eRetCode = CliCmdHandler.WriteEALayout(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("WriteMonitorPower"))
                        {
                            // DDM.exe WriteMonitorPower On
                            eRetCode = CliCmdHandler.WriteMonitorPower(cmd);
                            // Given only the command, with no matched monitor list, and prints one
                            // status line.
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                        }
                        else if (cmd.IsCmdEquals("LiveUpdate"))
                        {
                            // DDM.exe LiveUpdate
                            eRetCode = CliCmdHandler.LiveUpdate(cmd);
                        }
                        else if (cmd.IsCmdEquals("ForceRestart"))
                        {
                            // DDM.exe ForceRestart
                            if (DDMExtension.ApplicationStartUp.worker?.IsDDMLocked() ?? false)
                            {
                                // IsDDMLocked is checked through ?. and ?? false, so a missing
                                // worker counts as unlocked. When it is locked, the English
                                // FirmwareUpdateIsInProgress text is logged and printed, and no
                                // restart is flagged.
                                string rsp = LanguageLibrary.GetLocalizationString("FirmwareUpdateIsInProgress", DDMUserSettings.Languages.English);
                                Logger.LogLine(LogLevel.ERROR, rsp);
                                CliCmdHandler.OutputStatus(cmd, rsp);
                            }
                            else
                            {
                                // This only flags the restart. The restart itself happens in the
                                // switch after the bookkeeping, so this command is recorded or
                                // removed before the process restarts.
                                eAction = ExtraAction.DDM_ForceRestart;
                            }
                        }
                        else if (cmd.IsCmdEquals("Exit"))
                        {
                            //Parameter                             Description
                            //-force                                If the process needs to be terminated (Argument available since v2.3.1.8)

                            // DDM.exe Exit
                            if (DDMExtension.ApplicationStartUp.worker?.IsDDMLocked() ?? false)
                            {
                                // Same lock guard as ForceRestart; Exit is refused with the same
                                // printed text while IsDDMLocked is true.
                                string rsp = LanguageLibrary.GetLocalizationString("FirmwareUpdateIsInProgress", DDMUserSettings.Languages.English);
                                Logger.LogLine(LogLevel.ERROR, rsp);
                                CliCmdHandler.OutputStatus(cmd, rsp);
                            }
                            else
                            {
                                // Toasts are cleared before the exit is flagged. The process is
                                // killed in the switch at the end of this loop pass, after the
                                // bookkeeping.
                                ToastHandler.ClearToast();
                                eAction = ExtraAction.DDM_Exit;
                            }
                        }
                        else if (cmd.IsCmdEquals("DebugWrite"))
                        {
                            // DDM.exe DebugWrite
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // DebugWrite passes the command to the handler and prints each
                                // monitor's code.
                                eRetCode = CliCmdHandler.DebugWrite(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("DebugRead"))
                        {

                            // DDM.exe DebugRead
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // DebugRead returns a string per monitor, printed on success;
                                // failures print the code.
                                eRetCode = CliCmdHandler.DebugRead(mi, cmd, out string rsp);
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    CliCmdHandler.OutputStatus(cmd, rsp);
                                }
                                else
                                {
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("Wait"))
                        {
                            //Parameter                             Description
                            //Milliseconds                          Sleep timer. Unit in seconds.
                            //(Available since v2.3.1.2)

                            // DDM.exe Wait 2
                            if (cmd.Params.Count > 0)
                            {
                                // Wait blocks this worker thread. Every later command, ready or
                                // parked, is delayed by the full wait.
                                int iWaitMilliseconds = 0;
                                if (int.TryParse(cmd.GetNthParam(0), out iWaitMilliseconds) && iWaitMilliseconds >= 0 && iWaitMilliseconds <= int.MaxValue / 1000)
                                {
                                    // The parameter is in seconds; for example, 2 gives 2000 ms.
                                    // Negative values and values above 2147483, which would overflow
                                    // int when multiplied by 1000, are refused.
                                    cli.Wait(iWaitMilliseconds * 1000);
                                    // Success is printed only after the wait has finished, so the
                                    // status line marks its end.
                                    CliCmdHandler.OutputStatus(cmd, CliStatusCode.ECG2_Occur_No_Error);
                                }
                                else
                                {
                                    // TryParse rejects non-numbers, so Wait abc prints
                                    // ECG2_InvalidParameter.
                                    CliCmdHandler.OutputStatus(cmd, CliStatusCode.ECG2_InvalidParameter);
                                }
                            }
                            else
                            {
                                // A Wait with no parameter at all also prints
                                // ECG2_InvalidParameter.
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.ECG2_InvalidParameter);
                            }
                        }
                        else if (cmd.IsCmdEquals("TestMode"))
                        {
                            // DDM.exe TestMode
                            if (DDMExtension.ApplicationStartUp.worker?.IsDDMLocked() ?? false)
                            {
                                // Same lock guard as ForceRestart: TestMode runs only when
                                // IsDDMLocked is not true.
                                string rsp = LanguageLibrary.GetLocalizationString("FirmwareUpdateIsInProgress", DDMUserSettings.Languages.English);
                                Logger.LogLine(LogLevel.ERROR, rsp);
                                CliCmdHandler.OutputStatus(cmd, rsp);
                            }
                            else
                            {
                                eRetCode = CliCmdHandler.TestMode(cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                        }
                        else if (cmd.IsCmdEquals("USBPassthrough"))
                        {
                            // DDM.exe USBPassthrough
                            if (DDMExtension.ApplicationStartUp.worker?.IsDDMLocked() ?? false)
                            {
                                string rsp = LanguageLibrary.GetLocalizationString("FirmwareUpdateIsInProgress", DDMUserSettings.Languages.English);
                                Logger.LogLine(LogLevel.ERROR, rsp);
                                CliCmdHandler.OutputStatus(cmd, rsp);
                            }
                            else
                            {   
                                // USBPassthrough prints its own status, and then a rescan runs
                                // with a second status line.
                                eRetCode = CliCmdHandler.USBPassthrough(cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);

                                // A new CliCmd with only Cmd set to Rescan labels the second
                                // status line. It takes none of the original command's other
                                // fields.
                                CliCmd cliCmd = new CliCmd();
                                cliCmd.Cmd = "Rescan";
                                eRetCode = CliCmdHandler.Rescan();
                                CliCmdHandler.OutputStatus(cliCmd, eRetCode);
                            }
                        }
                        else if (cmd.IsCmdEquals("Writeloglevel"))
                        {
                            //Paramter                              Description
                            //Setting                               [Info] [Warning] [Error] [Full]

                            // DDM.exe Writeloglevel Full
                            eRetCode = CliCmdHandler.Writeloglevel(cmd);
                            // Writeloglevel reads the level name from the command and prints one
                            // status.
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                        }
                        else if (cmd.IsCmdEquals("NoUpdate"))
                        {
                            //Parameter                             Description
                            //Setting                               [ON] [OFF]

                            //DDM.exe NoUpdate <[ON][OFF]>
                            eRetCode = CliCmdHandler.NoUpdate(cmd);
                        }
                        else if (cmd.IsCmdEquals("Telemetry") || cmd.IsCmdEquals("TelemetryOnOff") || cmd.IsCmdEquals("TelemetryEnableDisable"))
                        {
                            // DDM.exe Telemetry <[ON][OFF]>
                            eRetCode = CliCmdHandler.Telemetry(cmd);
                            // Three command names reach the same handler, and each prints one
                            // status.
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                        }
                        else if (cmd.IsCmdEquals("ScreenNotification"))
                        {
                            //Parameter                             Description
                            //Important                             Turn on/off Important
                            //Information                           Turn on/off Information
                            //Update                                Turn on/off Update

                            //DDM.exe ScreenNotification -Important ON -Information OFF -Update ON
                            eRetCode = CliCmdHandler.ScreenNotification(cmd);
                            // The three switches are read from the command's parameters by the
                            // handler, and one status is printed.
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                        }
                        else if (cmd.IsCmdEquals("LockRotate"))
                        {
                            //Parameter                             Description
                            //PBPMode                               [ON] [OFF]
                            //-COM                                  [DDM] [OSD]

                            // DDM.exe LockRotate
                            eRetCode = CliCmdHandler.LockRotate(cmd);
                            // LockRotate takes the whole command and prints a single status line.
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                        }
                        else if (cmd.IsCmdEquals("AutoStartup"))
                        {
                            //Parameter                             Description
                            //Setting                               [ON] [OFF]

                            // DDM.exe AutoStartup
                            eRetCode = CliCmdHandler.AutoStartup(cmd);
                            // AutoStartup is a single call with one printed status.
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                        }
                        else if (cmd.IsCmdEquals("PowerNap"))
                        {
                            //Parameter                             Description
                            //Setting                               [ON] [OFF]

                            // DDM.exe PowerNap
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // PowerNap reads ON or OFF from the command per matched monitor,
                                // and each result is printed.
                                eRetCode = CliCmdHandler.PowerNap(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("ColorManagement"))
                        {
                            //Parameter                             Description
                            //Setting                               [ON] [OFF]

                            // DDM.exe ColorManagement
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            foreach (MonitorInfo mi in li)
                            {
                                // ColorManagement works per matched monitor like PowerNap, one
                                // line each.
                                eRetCode = CliCmdHandler.ColorManagement(mi, cmd);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }
                        else if (cmd.IsCmdEquals("WriteAppLanguage"))
                        {
                            // DDM.exe WriteAppLanguage
                            eRetCode = CliCmdHandler.WriteAppLanguage(cmd);
                            // The language is read from the command, and one status is printed.
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                        }
                        else if (cmd.IsCmdEquals("Lockupdate"))
                        {
                            // DDM.exe Lockupdate
                            eRetCode = CliCmdHandler.Lockupdate(true);
                            // Lockupdate(true) has no IsDDMLocked guard, unlike Unlockupdate just
                            // below.
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                        }
                        else if (cmd.IsCmdEquals("Unlockupdate"))
                        {
                            // DDM.exe Unlockupdate
                            if (DDMExtension.ApplicationStartUp.worker?.IsDDMLocked() ?? false)
                            {
                                string rsp = LanguageLibrary.GetLocalizationString("FirmwareUpdateIsInProgress", DDMUserSettings.Languages.English);
                                Logger.LogLine(LogLevel.ERROR, rsp);
                                CliCmdHandler.OutputStatus(cmd, rsp);
                            }
                            else
                            {
                                // Reached only when IsDDMLocked is not true. Lockupdate(false)
                                // then runs and its code is printed.
                                eRetCode = CliCmdHandler.Lockupdate(false);
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                            }
                        }
                        else if (cmd.IsCmdEquals("ExportOSD"))
                        {
                            // DDM.exe ExportOSD path
                            List<MonitorInfo> li = cmd.GetMonitorInfosFitPreindexAndServicetag(lmi, false);
                            // Runs per matched monitor, and the path check is repeated for each
                            // one.
                            foreach (MonitorInfo info in li)
                            {
                                eRetCode = CliCmdHandler.CheckImportExportSettingsParam(cmd);
                                if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                                {
                                    // dmsUx is created and used only inside dispatcher callbacks,
                                    // so it is first built on the UI thread and reused after that.
                                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Delegate)(() => {
                                        if (dmsUx == null)
                                            dmsUx = new DDMMMSUX(this.cli);
                                        lock (dmsUx)
                                        {
                                            // bIsCommandFromCli and cli.LogPath are set on the
                                            // shared instances before each call, inside the lock
                                            // on dmsUx.
                                            dmsUx.bIsCommandFromCli = true;
                                            this.cli.LogPath = cmd.LogPath;
                                            // Only monitors whose bLimitedSW is MMS are exported.
                                            // Any other monitor prints OtherFailure from inside
                                            // the callback.
                                            if (info.bLimitedSW == LimitedSWType.MMS)
                                            {
                                                dmsUx.Export(info, cmd.GetNthParam(0));
                                            }
                                            else
                                            {
                                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.OtherFailure);
                                            }
                                        }
                                    }));
                                }
                                else
                                {
                                    // A bad path prints the code, and ApplicationSettings shows
                                    // its invalid-characters message for this monitor.
                                    CliCmdHandler.OutputStatus(cmd, eRetCode);
                                    var ui = ClassApplicationSettings.GetInstance();
                                    // The message goes to this command's log path too.
                                    this.cli.LogPath = cmd.LogPath;
                                    ui?.SetCli(this.cli);
                                    ui?.ShowApplicationSettingsImportExportHasInvalidCharacters(info, cmd.GetNthParam(0));
                                }
                            }
                            if (li.Count == 0)
                                CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }

                        else if (cmd.IsCmdEquals("ImportOSD"))
                        {
                            // DDM.exe ImportOSD path
                            eRetCode = CliCmdHandler.CheckImportExportSettingsParam(cmd);
                            // Checked once, because ImportOSD is not tied to a monitor list.
                            if (eRetCode == CliStatusCode.ECG2_Occur_No_Error)
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke((Delegate)(() => {
                                    if (dmsUx == null)
                                        dmsUx = new DDMMMSUX(this.cli);
                                    lock (dmsUx)
                                    {
                                        dmsUx.bIsCommandFromCli = true;
                                        this.cli.LogPath = cmd.LogPath;
                                        // Import gets only the path. The outcome is reported by
                                        // DDMMMSUX, not by this loop.
                                        dmsUx.Import(cmd.GetNthParam(0));
                                    }
                                }));
                            }
                            else
                            {
                                // A bad path prints the code, and the message is shown with null
                                // as its monitor.
                                CliCmdHandler.OutputStatus(cmd, eRetCode);
                                var ui = ClassApplicationSettings.GetInstance();
                                // The message goes to this command's log path too.
                                this.cli.LogPath = cmd.LogPath;
                                ui?.SetCli(this.cli);
                                ui?.ShowApplicationSettingsImportExportHasInvalidCharacters(null, cmd.GetNthParam(0));
                            }
                        }
                        else if (cmd.IsCmdEquals("WriteImportPermission"))
                        {
                            //Paramter                              Description
                            //Setting                               [Everyone] [AdministratorsOnly]

                            // DDM.exe WriteImportPermission Everyone
                            eRetCode = CliCmdHandler.WriteImportPermission(cmd);
                            // The permission value is read from the command, and one status is
                            // printed.
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                        }
                        else if (cmd.IsCmdEquals("NetworkKVMFeature"))
                        {
                            //Paramter                              Description
                            //Setting                               [On] [Off]

                            // DDM.exe NetworkKVMFeature
                            eRetCode = CliCmdHandler.NetworkKVMFeature(cmd);
                            // Turns the NetworkKVM feature on or off from the command, with one
                            // status line.
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                        }
                        else if (cmd.IsCmdEquals("NetworkKVM"))
                        {
                            //Paramter                              Description
                            //Setting                               [On] [Off]

                            // DDM.exe NetworkKVM On
                            eRetCode = CliCmdHandler.NetworkKVM(cmd);
                            // Sets NetworkKVM on or off from the command's first parameter and
                            // prints the result.
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                        }
                        else if (cmd.IsCmdEquals("NetworkKVMAutoConnect"))
                        {
                            //Paramter                              Description
                            //Setting                               [On] [Off]

                            // DDM.exe NetworkKVMAutoConnect
                            eRetCode = CliCmdHandler.NetworkKVMAutoConnect(cmd);
                            // The auto-connect switch is read from the command and reported with
                            // one status.
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                        }
                        else if (cmd.IsCmdEquals("NetworkKVMContentTransfer"))
                        {
                            //Paramter                              Description
                            //Setting                               [On] [Off]

                            // DDM.exe NetworkKVMContentTransfer
                            eRetCode = CliCmdHandler.NetworkKVMContentTransfer(cmd);
                            // The content transfer switch is read from the command and reported
                            // with one status.
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                        }
                        else if (cmd.IsCmdEquals("NetworkKVMIncomingPort"))
                        {
                            //Paramter                              Description
                            //Port_value                            Design by Interactive UI

                            // DDM.exe NetworkKVMIncomingPort
                            eRetCode = CliCmdHandler.NetworkKVMIncomingPort(cmd);
                            // The port value comes from the command's parameters and is handled in
                            // one call.
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                        }
                        else if (cmd.IsCmdEquals("NetworkKVMOutgoingPort"))
                        {
                            //Paramter                              Description
                            //Port_value                            Design by Interactive UI

                            // DDM.exe NetworkKVMOutgoingPort
                            eRetCode = CliCmdHandler.NetworkKVMOutgoingPort(cmd);
                            // Same single-call pattern as the incoming port, for the outgoing
                            // port.
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                        }
                        else if (cmd.IsCmdEquals("NetworkKVMContentTransferPort"))
                        {
                            //Paramter                              Description
                            //Port_value                            Design by Interactive UI
                            // DDM.exe NetworkKVMContentTransferPort
                            eRetCode = CliCmdHandler.NetworkKVMContentTransferPort(cmd);
                            // Same single-call pattern, for the content transfer port.
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                        }
                        else if (cmd.IsCmdEquals("NetworkKVMAccessReset"))
                        {
                            // DDM.exe NetworkKVMAccessReset
                            eRetCode = CliCmdHandler.NetworkKVMAccessReset();
                            // NetworkKVMAccessReset takes no arguments, so none of the command's
                            // parameters reach it.
                            CliCmdHandler.OutputStatus(cmd, eRetCode);
                        }
                        else if (cmd.IsCmdEquals("FWUpdate"))
                        {
                            // DDM.exe FWUpdate
                            eRetCode = CliCmdHandler.FWUpdate(cmd);                            
                        }
                        else
                        {
                            // A name not matched by any branch above prints
                            // INVALID_MONITOR_OR_INDEX.
                            CliCmdHandler.OutputStatus(cmd, CliStatusCode.INVALID_MONITOR_OR_INDEX);
                        }

                        #endregion
                    }
                }
                }
                catch (Exception ex)
                {
                    // Any exception from a branch is logged and reported as ExecuteFailure.
                    // Control then falls through to the bookkeeping, so the failed command is
                    // recorded or removed like a successful one and is not retried.
                    Logger.LogLine(LogLevel.ERROR, $"{this.GetType().Name} {MethodBase.GetCurrentMethod().Name} exception, e = {ex.Message}");
                    CliCmdHandler.OutputStatus(cmd, CliStatusCode.ExecuteFailure);
                }

                // Every command that reaches this point either goes into ueh, when it is for all
                // users, or is removed from the stored admin or user CLI queue. This happens
                // before the exit actions below, so Exit and ForceRestart are handled here first
                // too.
                if (cmd.IsCmdExecuteForAllUser())
                {
                    UpdateUserExecutedFile(cmd);
                }
                else
                {
                    RemoveFromCliQueue(cmd);
                }

                // In the branches above, eAction is set only by SurveyOnly, ForceRestart and Exit.
                switch (eAction)
                {
                    case ExtraAction.DDM_Exit:
                        // The notify icon is disposed first and then the current process is
                        // killed. Exceptions in the kill step are swallowed by the empty catch.
                        NotifyIconHandler.GetInstance()?.dispose();
                        Process currentProcess = Process.GetCurrentProcess();
                        try
                        {
                            currentProcess?.Kill();

                            cmdService?.CancelAsync();
                        }
                        catch
                        {

                        }
                        break;

                    case ExtraAction.DDM_ExitCode1:
                        try
                        {
                            // Ends the process with exit code 1 through Environment.Exit; errors
                            // are swallowed like in the other cases.
                            System.Environment.Exit(1);
                            cmdService?.CancelAsync();
                        }
                        catch
                        {

                        }
                        break;

                    case ExtraAction.DDM_ForceRestart:
                        // Disposes the notify icon and asks the worker to stop, so the loop ends
                        // at its next CancellationPending check. It then calls ForceRestart. Any
                        // exception is swallowed.
                        NotifyIconHandler.GetInstance()?.dispose();
                        try
                        {
                            cmdService?.CancelAsync();
                            CliCmdHandler.ForceRestart();
                        }
                        catch
                        {

                        }
                        break;
                }
                // A 300 ms pause separates consecutive commands, so ten commands add at least
                // three seconds to a run.
                Thread.Sleep(300);
            }

            // Reached whenever the loop ends. The counts show what is left over, such as commands
            // parked until the worker is next started.
            Logger.LogLine(LogLevel.ERROR, $"{this.GetType().Name} {MethodBase.GetCurrentMethod().Name} OUT, qCmds.Count={qCmds.Count}, qCmdsRequiredMonitorConnect.Count={qCmdsRequiredMonitorConnect.Count}");
        }
    }
}
