/*
 * Routes incoming communication events by the "Job" entry of their dictionary payload: it
 * schedules a monitor refresh on the UI thread, applies the start-with-Windows setting, or logs a
 * client heartbeat. One instance, created on the first GetInstance call, is reused.
 * BasicRecieveEvent expects args.Value to be a Dictionary<string, object> and logs any failure
 * instead of rethrowing it.
 */
using DorreTia;
using DorreTia.Communication;
using DorreTia.Utility;
using System;
using System.Windows;

namespace DDM2._0_UX.DorreTia.Utility
{
    class BasicRecieveEventHandler
    {
        /// <summary>
        /// Stays null until the first GetInstance call creates the instance that every later call
        /// returns.
        /// </summary>
        private static BasicRecieveEventHandler _instance;

        /// <summary>
        /// Private, so instances can only come from GetInstance.
        /// </summary>
        private BasicRecieveEventHandler()
        {
        }

        internal static BasicRecieveEventHandler GetInstance()
        {
            if(_instance == null)
                _instance = new BasicRecieveEventHandler();
            return _instance;
        }

        internal void BasicRecieveEvent(CommunityDataStruct args)
        {
            Logger.LogLine(LogLevel.FILE, string.Format("{0} {1} IN", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name));
            // The casts throw if args.Value is not a Dictionary<string, object>, lacks "Job", or
            // holds another type there; each case lands in the catch below.
            try
            {
                // first Job 
                TargetJob job = (TargetJob)((System.Collections.Generic.Dictionary<string, object>)args.Value)["Job"];
                Logger.LogLine(LogLevel.FILE, string.Format("{0} {1} job={2}", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, job.ToString()));
                // A job other than these three cases matches no branch and the event is ignored.
                switch (job)
                {
                    case TargetJob.ConnectionChanged:
                        // BeginInvoke queues the refresh on the WPF UI thread and returns without
                        // waiting. The null-conditional calls skip any singleton that comes back
                        // null.
                        Application.Current.Dispatcher.BeginInvoke(
                            System.Windows.Threading.DispatcherPriority.Normal,
                            new Action(() => {
                                ApplicationSettings appSettings = ClassApplicationSettings.GetInstance();
                                appSettings?.NewMonitorConnected();
                                MMS.DDMMMS mms = MMS.ClassDDMMMS.GetInstance();
                                mms?.TriggerLoopAllMonitors();
                                MISCLibrary.SyncFirstPrimaryMonitorForSync2AllALSMonitors();
                                
                            }));
                        break;
                    // The command line's (or installer's) AutoStartup: the start with Windows is
                    // registered as it was set.
                    case TargetJob.AutoStartup:
                        // Only a "Command" of exactly "AutoStartup" applies the boolean "Result".
                        // A missing key or a value of the wrong type throws into the catch.
                        if ((string)((System.Collections.Generic.Dictionary<string, object>)args.Value)["Command"] == "AutoStartup")
                            new SetAutoStart().SetMeAutoStart((bool)((System.Collections.Generic.Dictionary<string, object>)args.Value)["Result"]);
                        break;
                    case TargetJob.ClientHeartBeat:
                        MessageObject mo;
                        // Heartbeats are only logged. A payload that fails to parse is dropped
                        // without any log line.
                        if (MessageObject.parseMessage(args, out mo))
                        {
                            Logger.LogLine(LogLevel.FILE, string.Format("{0} {1} mo.job={2}", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, mo.job));
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Only the exception message is written, so the stack trace is lost.
                Logger.LogLine(LogLevel.FILE, string.Format("{0} {1} exception, e = {2}", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
    }
}
