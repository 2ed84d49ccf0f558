/*
 * Takes the network KVM session down and brings it back up around suspend and session switches.
 * Both paths do nothing if the session is not running. A shared lock covers the running check
 * together with the listen and service-connection steps. On disconnect, the service connection is
 * stopped only on a session switch; on reconnect, it is restarted only on a session switch.
 * Reconnect then resumes recent clusters on the preferred network, and a BindPortFailedException
 * during reconnect stops the session. The suspend and resume wrappers only log failures.
 */
using System;
using DorreTia;

namespace DDMextension.VelbeBex
{
    using global::VelbeBex;
    using global::VelbeBex.Common;
    using global::VelbeBex.Net;
    using static global::VelbeBex.Common.SKvmException;

    internal class SKvmSuspendHelper
    {
        private static object _lock = new object();
        /// <summary>
        /// Order: stop the service connection (session switch only), stop listening, then, outside
        /// the lock, cancel any pending resume and single-display auto-connect and disconnect this
        /// machine.
        /// </summary>
        public static void DisconnectAll(bool senssionSwitched)
        {
            try
            {
                SKvmControl skvmControl = SKvmControl.GetInstance();
                lock (_lock)
                {
                    if (!skvmControl.IsRunning())
                        return;
                    if (senssionSwitched)
                    {
                        skvmControl.StopServiceConnection();
                    }
                    skvmControl.StopListen();
                }
                skvmControl.CancelResume();
                skvmControl.CancelAutoConnectSingleDisplay();
                skvmControl.DisconnectSelf();
            }
            catch (Exception e)
            {
                Logger.LogLine("[SKVM] Disconnect all failed exception=$" + e.Message, LogLevel.DEBUG);
            }
        }

        /// <summary>
        /// async void: callers cannot await the resume, so every exception is caught and logged
        /// inside the method.
        /// </summary>
        public static async void ReconnectAll(bool senssionSwitched)
        {
            try
            {
                SKvmControl skvmControl = SKvmControl.GetInstance();
                lock (_lock)
                {
                    if (!skvmControl.IsRunning())
                        return;
                    skvmControl.StartListen();
                    if (senssionSwitched)
                    {
                        skvmControl.StartServiceConnection();
                    }

                }
                SKvmSetup setup = skvmControl.GetSetup();
                string networkName = SKvmUiUtils.GetPreferredNetwork();
                // With no preferred network, listening has already started but no clusters are
                // resumed.
                if (string.IsNullOrEmpty(networkName))
                {
                    Logger.LogLine(LogLevel.ERROR, "[SKVM] Can't find any network, cancel resume");
                    return;
                }
                AutoConnectResult result = await skvmControl.ResumeAllRecentClustersWithInterface(networkName, default);
                // A null result means nothing is logged about resumed clients.
                if (result != null)
                {
                    Logger.LogLine($"[SKVM] Resume {result.ConnectedClientCount} clients in {result.ClusterName}", LogLevel.DEBUG);
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine("[SKVM] Reconnect all failed exception=$" + ex.Message, LogLevel.DEBUG);

                // If the listening port could not be bound, the whole session is stopped rather
                // than left running.
                if (ex is BindPortFailedException)
                    StopSKVM();
            }
        }

        private static void StopSKVM()
        {
            try
            {
                SKvmControl skvmControl = SKvmControl.GetInstance();
                if (skvmControl.IsRunning())
                    skvmControl.Stop();
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.DEBUG, "[SKVM] Stop SKVM failed, $" + e.Message);
            }
        }

        /// <summary>
        /// Suspend and resume are passed straight to the control object; errors are logged at DEBUG
        /// and not rethrown.
        /// </summary>
        public static void SuspendSKVM()
        {
            try
            {
                SKvmControl skvmControl = SKvmControl.GetInstance();
                skvmControl.Suspend();
            }
            catch (Exception e)
            {
                Logger.LogLine("[SKVM] Suspend SKVM failed exception=$" + e.Message, LogLevel.DEBUG);
            }
        }

        public static void ResumeSKVM()
        {
            try
            {
                SKvmControl skvmControl = SKvmControl.GetInstance();
                skvmControl.Resume();
            }
            catch (Exception e)
            {
                Logger.LogLine("[SKVM] Resume SKVM failed exception=$" + e.Message, LogLevel.DEBUG);
            }
        }
    }
}
