using System.Diagnostics;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text.Json;
using DDMExtension.Utility;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.Utility;

namespace DDMextension.BackGroundWorker
{
    /// <summary>
    /// The engine's answers to the settings page's update jobs. The updates on offer are the
    /// lists kept under the user's data folder (SWJonFile: the program's newest UpdateInfo,
    /// FWJsonFile: a list of UpdateInfo by model, each with its package's url); the first commit
    /// names no update server, so nothing here fills them. A package is downloaded to the
    /// folder's "OTA" and started from there to install it.
    /// </summary>
    public static partial class OTAService
    {
        private static CancellationTokenSource download;
        /// <summary>The program's package downloaded last (Agree_DDM_InstallFunction starts it).</summary>
        private static string swPackage;

        private static string Folder => ProgramDataHandler.UserProfilePth;

        public static void Job(TargetJob job, Dictionary<string, object> values, CommunityDataStruct reply)
        {
            UpdateInfo info = (values.TryGetValue("updateInfo", out object i) ? i : values.GetValueOrDefault("FWUpdateInfo")) as UpdateInfo;
            switch (job)
            {
                case TargetJob.UpdateHandle:
                    UpdateList(values.GetValueOrDefault("DDMVer") as string ?? "", reply);
                    break;
                case TargetJob.OTACheckUpdateReport:
                case TargetJob.DDMUpdateCheckUpdateReport:
                    if (info == null)
                        break;
                    string url = job == TargetJob.DDMUpdateCheckUpdateReport ? info.url : ReadFW().Find(f => f.ModelName == info.ModelName)?.url ?? "";
                    bool downloaded = url.Length > 0 && File.Exists(PackagePath(url));
                    if (downloaded && job == TargetJob.DDMUpdateCheckUpdateReport)
                        swPackage = PackagePath(url);
                    info.url = url;
                    Notify(job, ("Status", downloaded ? UpdateStatue.Complete : UpdateStatue.Available), ("updateInfo", info), ("url", url));
                    break;
                case TargetJob.Agree_DDM_ReDownload:
                case TargetJob.Agree_DDM_Update:
                    string from = values.GetValueOrDefault("url") as string ?? info?.url ?? "";
                    if (from.Length > 0)
                        Download(from, job == TargetJob.Agree_DDM_Update);
                    break;
                case TargetJob.UpdateProgressDialogClose:
                    download?.Cancel();
                    break;
                case TargetJob.ExecuteUpdateFW:
                    string fw = ReadFW().Find(f => f.ModelName == info?.ModelName)?.url ?? "";
                    if (fw.Length > 0)
                        Install(PackagePath(fw));
                    break;
                case TargetJob.Agree_DDM_InstallFunction:
                    Install(swPackage);
                    break;
                case TargetJob.SetAutoCheckUpdate:
                case TargetJob.AutomaticupdateOpt:
                    autoCheck = Convert.ToBoolean(values.GetValueOrDefault("Enable"));
                    break;
            }
        }

        /// <summary>
        /// The update dialog at its download's end hands Agree_DDM_ReDownload to DDMHandler's
        /// receivers: the package is there, so the report that opens the install dialog (Complete).
        /// </summary>
        public static void DownloadEnd(CommunityDataStruct data)
        {
            if (data.Value.TryGetValue("Job", out object job) && Convert.ToByte(job) == (byte)TargetJob.Agree_DDM_ReDownload)
                Job(TargetJob.OTACheckUpdateReport, data.Value, new CommunityDataStruct());
        }

        /// <summary>
        /// UpdateHandle: whether the update check may go out (network data access allowed and a
        /// network up), each monitor's firmware (FromVersion read from it, ToVersion the offer for
        /// its model when that is another version, else none) and the program's offer.
        /// </summary>
        private static void UpdateList(string version, CommunityDataStruct reply)
        {
            reply.AddVal("connectstate", NetworkAccessHandler.CheckNetworkAvailable() && NetworkInterface.GetIsNetworkAvailable());
            List<UpdateInfo> offers = ReadFW();
            List<UpdateInfo> firmware = new List<UpdateInfo>();
            foreach (MonitorInfo monitor in MISCEX.GetMonitorInfos() ?? Array.Empty<MonitorInfo>())
            {
                string current = new DiagnosticReport().getFW(monitor);
                UpdateInfo offer = offers.Find(f => f.ModelName == monitor.name);
                string to = offer != null && offer.ToVersion != current ? offer.ToVersion : "";
                firmware.Add(new UpdateInfo(monitor.name, current, to, MonitorInfo.GetDDMSettingParams(monitor).serviceTag, to.Length > 0 ? offer.url : ""));
            }
            UpdateInfo program = Read<UpdateInfo>(SWJonFile);
            bool newer = program != null && Version.TryParse(program.ToVersion, out Version to2) && Version.TryParse(version, out Version from) && to2 > from;
            reply.AddVal("FWUpdateList", firmware);
            reply.AddVal("DDMSWUpdateInfo", new UpdateInfo("DDM", version, newer ? program.ToVersion : version, "", newer ? program.url : ""));
            reply.AddVal("Lastcheck", DateTime.Now);
        }

        /// <summary>Downloads url's package, telling the update dialog its progress (UpdateDownloadStatue) until 100 or a stop.</summary>
        private static void Download(string url, bool program)
        {
            download?.Cancel();
            CancellationTokenSource cancel = download = new CancellationTokenSource();
            string path = PackagePath(url);
            Task.Run(async () =>
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    using HttpClient client = new HttpClient();
                    using HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancel.Token);
                    response.EnsureSuccessStatusCode();
                    long total = response.Content.Headers.ContentLength ?? -1, read = 0;
                    using (Stream input = await response.Content.ReadAsStreamAsync(cancel.Token))
                    using (FileStream output = File.Create(path + ".part"))
                    {
                        byte[] buffer = new byte[81920];
                        int count, shown = -1;
                        while ((count = await input.ReadAsync(buffer, cancel.Token)) > 0)
                        {
                            await output.WriteAsync(buffer.AsMemory(0, count), cancel.Token);
                            read += count;
                            int progress = total > 0 ? (int)(read * 99 / total) : 0;
                            if (progress != shown)
                                Notify(TargetJob.UpdateDownloadStatue, ("Status", UpdateStatue.Downloading), ("progress", shown = progress));
                        }
                    }
                    File.Move(path + ".part", path, true);
                    if (program)
                        swPackage = path;
                    Notify(TargetJob.UpdateDownloadStatue, ("Status", UpdateStatue.Downloading), ("progress", 100));
                }
                catch (OperationCanceledException)
                {
                    Notify(TargetJob.UpdateDownloadStatue, ("Status", UpdateStatue.Stop), ("ErrType", "UserCancel"), ("ErrMsg", ""));
                }
                catch (HttpRequestException ex)
                {
                    Logger.LogLine(LogLevel.ERROR, "[OTAService] download " + url + ": " + ex.Message);
                    Notify(TargetJob.UpdateDownloadStatue, ("Status", UpdateStatue.Stop), ("ErrType", "NetworkCancel"), ("ErrMsg", ex.Message));
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    Logger.LogLine(LogLevel.ERROR, "[OTAService] download " + url + ": " + ex.Message);
                    Notify(TargetJob.UpdateDownloadStatue, ("Status", UpdateStatue.Stop), ("ErrType", "Others"), ("ErrMsg", ex.Message));
                }
            });
        }

        private static void Install(string package)
        {
            if (string.IsNullOrEmpty(package) || !File.Exists(package))
                return;
            try
            {
                Process.Start(new ProcessStartInfo(package) { UseShellExecute = true })?.Dispose();
            }
            catch (Exception ex) when (ex is System.ComponentModel.Win32Exception || ex is InvalidOperationException)
            {
                Logger.LogLine(LogLevel.ERROR, "[OTAService] install " + package + ": " + ex.Message);
            }
        }

        private static string PackagePath(string url)
        {
            return Path.Combine(Folder, "OTA", Uri.TryCreate(url, UriKind.Absolute, out Uri uri) ? Path.GetFileName(uri.LocalPath) : Path.GetFileName(url));
        }

        private static List<UpdateInfo> ReadFW() => Read<List<UpdateInfo>>(FWJsonFile) ?? new List<UpdateInfo>();

        private static T Read<T>(string file) where T : class
        {
            try
            {
                string path = Path.Combine(Folder, file);
                return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path)) : null;
            }
            catch (Exception ex) when (ex is JsonException || ex is IOException || ex is UnauthorizedAccessException)
            {
                Logger.LogLine(LogLevel.ERROR, "[OTAService] " + file + ": " + ex.Message);
                return null;
            }
        }

        private static void Notify(TargetJob job, params (string key, object value)[] values)
        {
            CommunityDataStruct data = new CommunityDataStruct();
            data.AddVal("Job", job);
            foreach ((string key, object value) in values)
                data.AddVal(key, value);
            MessageBroker.Notify(data);
        }
    }
}
