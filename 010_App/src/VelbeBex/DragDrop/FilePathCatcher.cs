using VelbeBex.DragDrop;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using App.Cluster;
using Resources;
using System.Text.RegularExpressions;
using Serilog;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Linq;
using System.Globalization;

namespace VelbeBex.DragDrop
{
    /// <summary>
    /// Finds where the user dropped a fake drag by watching every drive for a uniquely named marker
    /// file and reporting that file's folder.
    /// </summary>
    public class FilePathCatcher
    {
        private bool caught = false;
        public bool Caught { get => caught; private set => caught = value; }

        /// <summary>
        /// Base name from the caller. A random suffix turns it into the per-session name held in
        /// _catchFilename.
        /// </summary>
        private readonly string __catchFilename;

        private readonly SetDropPathDelegate _setDropPathDelegate;

        private readonly List<FileSystemWatcher> _watchers = [];
        private string _catchFilename;
        private DeviceWatcherForm _deviceWatcherForm;
        /// <summary>
        /// Keys and values are the same strings, so the map only serves as a set of allowed
        /// characters.
        /// </summary>
        private readonly Dictionary<string, string> pathCharWhiteList = new Dictionary<string, string>
        {
            { StringResources.GetString185(), StringResources.GetString185() },
            { StringResources.GetString186(), StringResources.GetString186() },
            { StringResources.GetString184(), StringResources.GetString184() },
            { StringResources.GetString126(), StringResources.GetString126() },
            { StringResources.GetString187(), StringResources.GetString187() },
            { StringResources.GetString188(), StringResources.GetString188() },
            { StringResources.GetString22(), StringResources.GetString22() },
            { StringResources.GetString189(), StringResources.GetString189() },
            { StringResources.GetString190(), StringResources.GetString190() },
            { StringResources.GetString191(), StringResources.GetString191() },
            { StringResources.GetString192(), StringResources.GetString192() },
            { StringResources.GetString193(), StringResources.GetString193() },
            { StringResources.GetString194(), StringResources.GetString194() },
            { StringResources.GetString195(), StringResources.GetString195() },
            { StringResources.GetString196(), StringResources.GetString196() },
            { StringResources.GetString197(), StringResources.GetString197() },
            { StringResources.GetString198(), StringResources.GetString198() },
            { StringResources.GetString199(), StringResources.GetString199() },
            { StringResources.GetString200(), StringResources.GetString200() },
            { StringResources.GetString201(), StringResources.GetString201() },
            { StringResources.GetString202(), StringResources.GetString202() },
            { StringResources.GetString203(), StringResources.GetString203() },
            { StringResources.GetString204(), StringResources.GetString204() },
            { StringResources.GetString205(), StringResources.GetString205() },
            { StringResources.GetString206(), StringResources.GetString206() },
            { StringResources.GetString207(), StringResources.GetString207() },
            { StringResources.GetString208(), StringResources.GetString208() },
            { StringResources.GetString209(), StringResources.GetString209() },
            { StringResources.GetString210(), StringResources.GetString210() },
            { StringResources.GetString211(), StringResources.GetString211() },
            { StringResources.GetString212(), StringResources.GetString212() },
            { StringResources.GetString213(), StringResources.GetString213() },
            { StringResources.GetString214(), StringResources.GetString214() },
            { StringResources.GetString215(), StringResources.GetString215() },
            { StringResources.GetString216(), StringResources.GetString216() },
            { StringResources.GetString217(), StringResources.GetString217() },
            { StringResources.GetString218(), StringResources.GetString218() },
            { StringResources.GetString219(), StringResources.GetString219() },
            { StringResources.GetString220(), StringResources.GetString220() },
            { StringResources.GetString221(), StringResources.GetString221() },
            { StringResources.GetString222(), StringResources.GetString222() },
            { StringResources.GetString223(), StringResources.GetString223() },
            { StringResources.GetString224(), StringResources.GetString224() },
            { StringResources.GetString225(), StringResources.GetString225() },
            { StringResources.GetString226(), StringResources.GetString226() },
            { StringResources.GetString227(), StringResources.GetString227() },
            { StringResources.GetString228(), StringResources.GetString228() },
            { StringResources.GetString229(), StringResources.GetString229() },
            { StringResources.GetString230(), StringResources.GetString230() },
            { StringResources.GetString231(), StringResources.GetString231() },
            { StringResources.GetString232(), StringResources.GetString232() },
            { StringResources.GetString233(), StringResources.GetString233() },
            { StringResources.GetString234(), StringResources.GetString234() },
            { StringResources.GetString235(), StringResources.GetString235() },
            { StringResources.GetString236(), StringResources.GetString236() },
            { StringResources.GetString237(), StringResources.GetString237() },
            { StringResources.GetString238(), StringResources.GetString238() },
            { StringResources.GetString239(), StringResources.GetString239() },
            { StringResources.GetString240(), StringResources.GetString240() },
            { StringResources.GetString241(), StringResources.GetString241() },
            { StringResources.GetString242(), StringResources.GetString242() },
            { StringResources.GetString243(), StringResources.GetString243() },
            { StringResources.GetString59(), StringResources.GetString59() },
            { StringResources.GetString244(), StringResources.GetString244() },
            { StringResources.GetString245(), StringResources.GetString245() },
            { StringResources.GetString68(), StringResources.GetString68() },
            { StringResources.GetString144(), StringResources.GetString144() },
            { StringResources.GetString77(), StringResources.GetString77() },
            { StringResources.GetString170(), StringResources.GetString170() },
        };

        public FilePathCatcher(string catchFilename, SetDropPathDelegate setDropPathDelegate)
        {
            Caught = false;
            __catchFilename = catchFilename;
            _setDropPathDelegate = setDropPathDelegate;
            _catchFilename = string.Empty;
            _deviceWatcherForm = new DeviceWatcherForm();
        }
        /// <summary>
        /// 获取catch file路径
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WatcherOnCreated(object sender, FileSystemEventArgs e)
        {
            try
            {
                // Set before the path is processed, so Caught is true even when handling then
                // throws.
                Caught = true;
                string path = e.FullPath.ToStringDir();
                SetDropPath(path);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, StringResources.HB());
            }
        }

        /// <summary>
        /// 根据catch处理路径 
        /// </summary>
        /// <param name="path"></param>
        private void SetDropPath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }
            Logger.LogInfo(StringResources.Hb()+path);
            var regex = new Regex(StringResources.GN());
            // Only a path matching this pattern has its file removed. Any other path still sets
            // the drop folder below.
            if (regex.IsMatch(path))
            {
                FileInfo fileInfo = new FileInfo(path);
                if (fileInfo.Exists)
                {
                    // Blocks this watcher's thread until the file can be opened exclusively, is
                    // gone, or about 10 s have passed.
                    int waits = 0;
                    while (File.Exists(path) && IsFileLocked(fileInfo) && ++waits < 100)
                    {
                        // 等待一段时间再尝试
                        Thread.Sleep(100);
                    }
                    fileInfo.Delete();  // 删除文件
                }
            }
            var dir = Path.GetDirectoryName(path);
            Logger.LogInfo(StringResources.HC()+dir);
            // The reported drop path is the marker's folder joined with a fixed name, not the
            // marker file itself.
            _setDropPathDelegate(Path.Combine(dir, StringResources.GetString21()));
        }
        protected virtual bool IsFileLocked(FileInfo file)
        {
            FileStream stream = null;

            try
            {
                // FileShare.None fails while any other handle is open, which is why this detects a
                // file that is still in use.
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                Logger.LogError(StringResources.Hc()+file.FullName+StringResources.HD());
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist(has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }
        public void Start()
        {
            Logger.LogDebug(StringResources.Hd());
            try
            {
                Caught = false;
                // The name is fixed before the temp file is made and before the watchers use it as
                // their Filter, so all three agree on one name.
                InitDropFile();
                CreateTempFile();
                Logger.LogDebug(StringResources.HE() + _catchFilename);
                // One recursive watcher per root, so a marker created anywhere on any drive is
                // seen.
                foreach (string drive in Directory.GetLogicalDrives())
                {
                    if (Directory.Exists(drive))
                    {
                        var watcher = new FileSystemWatcher
                        {
                            Filter = _catchFilename,
                            NotifyFilter = NotifyFilters.FileName
                        };
                        watcher.Created += WatcherOnCreated;
                        watcher.IncludeSubdirectories = true;
                        watcher.Path = drive;
                        watcher.EnableRaisingEvents = true;
                        _watchers.Add(watcher);

                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, StringResources.He());
            }
            // The device form has to be shown and registered on the UI thread, so Invoke blocks
            // until that is done.
            System.Windows.Application.Current.Dispatcher.Invoke(RegisterDeviceWatcherForm);
        }

        private void CreateTempFile()
        {
            FileStream fileStream = null;
            try
            {
                fileStream = new FileStream(GetTempFilePath(), FileMode.Create);
            }
            catch (IOException ioException)
            {
                Logger.LogError(ioException, StringResources.HF());
            }
            finally
            {
                fileStream?.Close();
            }
        }

        public string GetTempFilePath()
        {
            if (string.IsNullOrEmpty(_catchFilename))
            {
                // Creates the name on first use, so callers may ask for the path before Start.
                InitDropFile();
            }

            return Path.Combine(Path.GetTempPath(), _catchFilename);
        }

        private void InitDropFile()
        {
            if (!string.IsNullOrEmpty(_catchFilename))
            {
                //写过catchName 不再写入
                return;
            }
            // Suffix has six digits in the range 100000 to 999998, since the upper bound is
            // exclusive. A base of "x" gives "x123456".
            var suffix = RandomNumberGenerator.GetInt32(100000, 999999);
            _catchFilename = __catchFilename + suffix;
            Logger.LogDebug(StringResources.Hf()+_catchFilename);
        }
        public void Stop()
        {
            Logger.LogDebug(StringResources.HG());
            Caught = false;
            // Device events are unhooked before the watchers are disposed, so an arriving drive
            // cannot add a watcher to a list being cleared.
            System.Windows.Application.Current.Dispatcher.Invoke(UnregisterDeviceWatcherForm);
            foreach (var watcher in _watchers)
            {
                watcher.Created -= WatcherOnCreated;
                watcher.Dispose();
            }
            _watchers.Clear();
            // Clearing the name makes the next Start or GetTempFilePath pick a new random suffix.
            _catchFilename = null;
        }

        private string StripInvalidPathChars(string strFileName)
        {
            string newName = strFileName.Replace(StringResources.GetString179(), string.Empty);
            newName = newName.Replace(StringResources.GetString180(), string.Empty);
            newName = newName.Replace(StringResources.GetString143(), string.Empty);
            newName = newName.Replace(StringResources.GetString181(), string.Empty);
            newName = newName.Replace(StringResources.GetString182(), string.Empty);
            newName = newName.Replace(StringResources.GetString183(), string.Empty);

            StringBuilder output = new StringBuilder();
            for (int i = 0; i < newName.Length; i++)
            {
                UnicodeCategory uc = char.GetUnicodeCategory(newName, i);
                switch (uc)
                {
                    // Unpaired surrogates and unassigned code points are dropped. A valid pair is
                    // copied whole by the default branch.
                    case UnicodeCategory.Surrogate:
                        continue;
                    case UnicodeCategory.OtherNotAssigned:
                        continue;
                    default:
                        output.Append(newName[i]);
                        if (char.IsHighSurrogate(newName, i))
                        {
                            i++;
                            output.Append(newName[i]);
                        }
                        break;
                }
            }
            return output.ToString();
        }

        public void Pause()
        {
            Logger.LogDebug(StringResources.Hg());
            foreach (var watcher in _watchers)
            {
                // Watchers are kept, not disposed, so Continue can turn them back on.
                watcher.EnableRaisingEvents = false;
            }
        }

        public void Continue()
        {
            Logger.LogDebug(StringResources.HH());
            List<FileSystemWatcher> invalidDrives = [];
            foreach (var watcher in _watchers)
            {
                // Drives that disappeared while paused are collected first and removed after the
                // loop, because the list cannot change while it is being enumerated.
                if (!Directory.Exists(watcher.Path))
                {
                    //这个盘不存在了 卸载
                    invalidDrives.Add(watcher);
                    continue;

                }
                watcher.EnableRaisingEvents = true;
            }
            foreach (var drive in invalidDrives)
            {
                drive.Created -= WatcherOnCreated;
                drive.Dispose();
                _watchers.Remove(drive);
            }
        }



        private void OnDeviceArrival(object? sender, string newArriveDrive)
        {
            var arrivedDrive = newArriveDrive;

            Logger.LogDebug(StringResources.Hh()+arrivedDrive);
            // Device is connected
            if (!Directory.Exists(arrivedDrive))
            {
                Logger.LogDebug(StringResources.Hh()+arrivedDrive+StringResources.gO());
                return;
            }
            // A drive that is already watched is skipped, so a repeated arrival event does not add
            // a second watcher.
            if (_watchers.Any(x=>x.Path == arrivedDrive))
            {
                Logger.LogDebug(StringResources.Hh()+arrivedDrive+StringResources.HI());
                return;
            }
            var watcher = new FileSystemWatcher
            {
                Filter = _catchFilename,
                NotifyFilter = NotifyFilters.FileName
            };
            watcher.Created += WatcherOnCreated;
            watcher.IncludeSubdirectories = true;
            watcher.Path = arrivedDrive;
            watcher.EnableRaisingEvents = true;
            _watchers.Add(watcher);
        }
        private void OnDeviceQueryRemove(object? sender, EventArgs e)
        {
            Logger.LogDebug(StringResources.Hi());
            // Watching is paused during a removal query, so open watcher handles do not hold the
            // drive.
            Pause();
        }
        private void OnDeviceQueryRemoveFailed(object? sender, EventArgs e)
        {
            // The eject was cancelled, so the paused watchers are turned on again.
            Continue();
        }
        private void OnDeviceRemoved(object? sender, string newRemovedDrive)
        {
            var removedDrive = newRemovedDrive;

            Logger.LogDebug(StringResources.HJ() + removedDrive);
            var watcher = _watchers.Find(x => x.Path == removedDrive);
            if (watcher != null)
            {
                watcher.Created -= WatcherOnCreated;
                watcher.Dispose();
                _watchers.Remove(watcher);
            }
            // Resumes the remaining watchers and also drops any others whose drive is gone.
            Continue();
        }
        private void RegisterDeviceWatcherForm()
        {
            _deviceWatcherForm.DeviceArrival += OnDeviceArrival;
            _deviceWatcherForm.DeviceQueryRemove += OnDeviceQueryRemove;
            _deviceWatcherForm.DeviceQueryRemoveFailed += OnDeviceQueryRemoveFailed;
            _deviceWatcherForm.DeviceRemoved += OnDeviceRemoved;
            // The form is shown briefly so it has a window handle when registering, then hidden
            // again.
            _deviceWatcherForm.Show();
            _deviceWatcherForm.ReigisterAll();
            _deviceWatcherForm.Hide();
        }
        private void UnregisterDeviceWatcherForm()
        {
            _deviceWatcherForm.DeviceArrival -= OnDeviceArrival;
            _deviceWatcherForm.DeviceQueryRemove -= OnDeviceQueryRemove;
            _deviceWatcherForm.DeviceQueryRemoveFailed -= OnDeviceQueryRemoveFailed;
            _deviceWatcherForm.DeviceRemoved -= OnDeviceRemoved;
            _deviceWatcherForm.UnregisterAll();
            _deviceWatcherForm.Hide();
        }
        public delegate void SetDropPathDelegate(string path);
    }
}
