using DDMExtension.Utility;
using DorreTia;
using DorreTia.Monitor;
using DorreTia.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace DDM2._0_UX.DorreTia.Utility.MMS
{
    /// <summary>
    /// Gives the monitors the OSD clone scan queued (ClassDDMMMS.TriggerLoopAllMonitors, or the
    /// user's Yes on its toast) their model's OSD clone file, as DDMMMSUX.Import stored it
    /// (OSDClone\OSDClone_&lt;model&gt;.bin): one monitor at a time, off the caller's thread. The
    /// file is checked again (size, SHA-256, version; a version 0 file is upgraded) and its OSD
    /// data written to the monitor over DDC/CI; a monitor that took it is marked imported, so the
    /// next scan leaves it alone.
    /// </summary>
    internal class MMSImportTask
    {
        private static readonly object queueLock = new object();
        private static readonly List<MMSImportMonitor> queue = new List<MMSImportMonitor>();
        /// <summary>The request being written; it counts as queued until it is done.</summary>
        private static MMSImportMonitor current;
        private static Thread worker;

        /// <summary>Held weakly, as DDMMMSUX holds it: the command line's output of the last import command.</summary>
        private WeakReference weak_CLI = new WeakReference(null);

        internal void SetCli(CLI cli)
        {
            weak_CLI = new WeakReference(cli);
        }

        internal static void Enqueue(MMSImportMonitor request)
        {
            lock (queueLock)
                queue.Add(request);
        }

        internal static bool IsMonitorInImportQueue(MonitorInfo info, string serviceTag)
        {
            lock (queueLock)
                return queue.Append(current).Any(r => r != null && r.info?.name == info?.name && r.serviceTag == serviceTag);
        }

        internal static bool IsModelImporting(string model)
        {
            lock (queueLock)
                return queue.Append(current).Any(r => r != null && string.Equals(r.info?.name, model, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Starts the worker unless one runs; a running worker takes the new requests too.</summary>
        internal void StartService()
        {
            lock (queueLock)
            {
                if (worker != null || queue.Count == 0)
                    return;
                worker = new Thread(Run) { IsBackground = true };
                worker.Start();
            }
        }

        private void Run()
        {
            while (true)
            {
                MMSImportMonitor request;
                lock (queueLock)
                {
                    if (queue.Count == 0)
                    {
                        current = null;
                        worker = null;
                        return;
                    }
                    request = current = queue[0];
                    queue.RemoveAt(0);
                }
                try
                {
                    Import(request);
                }
                catch (Exception e)
                {
                    Logger.LogLine(LogLevel.ERROR, $"{GetType().Name} Import exception, e = {e.Message}");
                }
            }
        }

        private void Import(MMSImportMonitor request)
        {
            MonitorInfo info = request.info;
            string error;
            byte[] data = ReadOSDCloneFile(DDMMMSUX.GetOSDCloneBinFilePath(info.name), out int version, out _, out _);
            if (data == null)
            {
                error = "The OSD clone file is missing or corrupted";
            }
            else
            {
                try
                {
                    error = ClassVcpEngine.SDKConnect(ref info, true) ? ClassDDMMMS.GetInstance().WriteMMSToMonitor(info, version, data) : "SDKConnect failed";
                }
                finally
                {
                    ClassVcpEngine.SDKDisconnect();
                }
            }

            if (string.IsNullOrEmpty(error))
                DDMSettings.setMonitorSetttingsImported(info.name, request.serviceTag, true);
            string result = $"ImportMMSSettings {info.name} {request.serviceTag} = " + (string.IsNullOrEmpty(error) ? "OK" : "Fail, " + error);
            Logger.LogLine(LogLevel.Info, $"{GetType().Name} {result}");
            (weak_CLI.Target as CLI)?.ConsoleWriteLine(result);
        }

        /// <summary>
        /// The OSD data (86 bytes, in the version 1 layout) of an OSD clone file, with the file's
        /// version, model and service tag; null when the file can't be read or fails its checks:
        /// its length (144 for version 0, 154 for version 1), its SHA-256 (the last 32 bytes, over
        /// all before them) and its version.
        /// </summary>
        internal static byte[] ReadOSDCloneFile(string path, out int version, out string model, out string serviceTag)
        {
            version = -1;
            model = serviceTag = null;
            byte[] file;
            try
            {
                file = File.ReadAllBytes(path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                Logger.LogLine(LogLevel.ERROR, $"MMSImportTask ReadOSDCloneFile {path}: {e.Message}");
                return null;
            }
            if (!MMSConfig.EXPORTED_FILE_LENGTH.Contains(file.Length)
                || !MISCEX.GetSHA256(file.Take(file.Length - 32).ToArray()).SequenceEqual(file.Skip(file.Length - 32)))
                return null;
            version = MMSConfig.GetInputFileVersion(file);
            if (version < 0)
                return null;
            byte[] layout = file;
            if (version < MMSConfig.EXPORTED_FILE_VERSION)
                MMSConfig.UpgradeInputFile(file, out layout, version);
            model = Encoding.ASCII.GetString(MISCEX.TrimByteArrayEndZero(layout.Skip(4).Take(16).ToArray()));
            serviceTag = Encoding.ASCII.GetString(MISCEX.TrimByteArrayEndZero(layout.Skip(20).Take(16).ToArray()));
            return layout.Skip(36).Take(86).ToArray();
        }
    }
}
