/*
 * Starts and shuts down a WPF tray application and makes sure only one copy runs per session. The
 * constructor sets a process mitigation policy and, for official builds, checks the install path
 * and the signature of every file, then prepares ProgramData and the rendering settings. OnStartup
 * uses a named mutex and a session process count to decide whether this launch is the first. A
 * duplicate launch passes its arguments through a named pipe to the running copy and ends itself.
 * The first copy reads its arguments and settings, starts the pipe server, theme, tray icon and
 * KVM services, and starts a worker thread. That thread waits for monitor data, builds the main
 * menu on the UI thread, and applies the first-launch, telemetry and installer rules.
 */
using DorreTia;
using DorreTia.Communication;
using DorreTia.Utility;
using Microsoft.Win32;
using ModernWpf;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using Application = System.Windows.Application;
using Logger = DorreTia.Logger;

namespace DDM2._0_UX
{
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Named mutex held for the life of the process. OnStartup creates it with initial
        /// ownership, and a later launch in the same session sees createdNew as false.
        /// </summary>
        private static System.Threading.Mutex _mutex = null;
        /// <summary>
        /// Name of the single-instance mutex. Changing it would let an older and a newer build run
        /// side by side.
        /// </summary>
        private const string appName = "DDM2.0";
        private System.Windows.Window _showPinWindow;

        /// <summary>
        /// Settings snapshot loaded in OnStartup and reloaded in CheckRunOnceRule. initTheme,
        /// CheckStartUp and the telemetry rules read and write it, so none of them may run before
        /// OnStartup loads it.
        /// </summary>
        private global::DorreTia.UISetting.PersonalizeSetting personalizeSetting { get; set; }
        /// <summary>
        /// Version string of the executing assembly. The constructor uses it to decide whether the
        /// build is official, and OnStartup uses it to start both loggers.
        /// </summary>
        private string DDMVer = Assembly.GetExecutingAssembly().GetName().Version.ToString();

        /// <summary>
        /// Value of the Windows PROCESS_MITIGATION_POLICY enumeration that selects the redirection
        /// trust policy when passed to SetProcessMitigationPolicy.
        /// </summary>
        public const uint ProcessRedirectionTrustPolicy = 16;
        /// <summary>
        /// Bit 0 of the policy Flags. It turns on enforcement rather than audit-only mode.
        /// </summary>
        public const uint EnforceRedirectionTrust = 0x00000001;

        /// <summary>
        /// Sequential layout so the struct marshals as the single 32-bit Flags field that the
        /// native policy structure expects. Its size is passed as dwSize.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct PROCESS_MITIGATION_REDIRECTION_TRUST_POLICY
        {
            public UInt32 Flags;
        }

        /// <summary>
        /// Loaded only from System32, so a kernel32.dll placed beside the executable is never
        /// picked up. SetLastError lets the constructor read the Win32 error code after a failed
        /// call.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true), DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern bool SetProcessMitigationPolicy(
            UInt32 MitigationPolicy,
            ref PROCESS_MITIGATION_REDIRECTION_TRUST_POLICY lpBuffer,
            UInt32 dwSize);


        /// <summary>
        /// Runs before any startup event, so the policy and the signature checks apply before
        /// OnStartup runs the single-instance check. An exception thrown by the signature loops is
        /// not caught here and leaves the constructor.
        /// </summary>
        public App()
        {


            PROCESS_MITIGATION_REDIRECTION_TRUST_POLICY policy = new PROCESS_MITIGATION_REDIRECTION_TRUST_POLICY
            {
                Flags = EnforceRedirectionTrust
            };
            // The struct holds one UInt32, so this is 4 bytes, the size the native call checks
            // against the policy type.
            int size = Marshal.SizeOf(typeof(PROCESS_MITIGATION_REDIRECTION_TRUST_POLICY));

            // If the redirection-trust policy cannot be set, a message is shown. The later
            // constructor work runs either way: path and signature checks, ProgramData setup,
            // render mode and the pointer switch.
            if (!SetProcessMitigationPolicy(ProcessRedirectionTrustPolicy, ref policy, (uint)size))
            {
                // Read right after the failed call, because another P/Invoke in between could
                // overwrite the last error.
                int win32Error = Marshal.GetLastWin32Error();
                System.Windows.Forms.MessageBox.Show($"Failed to set process mitigation policy :{win32Error}");
            }

            {

                // Runs before logging starts, so the logger has its paths ready when it is first
                // used below.
                ProgramDataHandler.CheckPth();

                // Sets Logger.IsInstallerVersionOfficial from the assembly version. Only official
                // builds pass through the path and signature checks below.
                Logger.InitInstallerVersionAndOfficialFlag(DDMVer);
                if (Logger.IsInstallerVersionOfficial)
                {
                    string DDMFolder = null;
                    try
                    {
                        // Folder of the running executable. It is compared with the installer's
                        // InstallPath value and is then the root of the signature scan.
                        DDMFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        // Registry.GetValue returns null when the key or value is missing.
                        // installPath.Equals then throws, and the catch below logs the error and
                        // exits, the same as a mismatched path.
                        string installPath = (string)(Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\TORRITIX\Torritix Display Manager", "InstallPath", null));
                        // Case-insensitive, because Windows paths are case-insensitive and the
                        // registry may store a different case than Location reports.
                        if (!installPath.Equals(DDMFolder, StringComparison.OrdinalIgnoreCase))
                        {
                            Logger.LogLine(LogLevel.Error, $"InstallPath from Registry : {installPath}");
                            Logger.LogLine(LogLevel.Error, $"Launch DDM from invalid path : {DDMFolder}");
                            Logger.LogLine(LogLevel.Error, $"Exit DDM...");
                            DDM2._0_UX.DorreTia.Utility.MISC.ExitDDM();
                        }
                        else
                        {
                            Logger.LogLine(LogLevel.Info, $"InstallPath from Registry : {installPath}");
                            Logger.LogLine(LogLevel.Info, $"Launch DDM from valid path : {DDMFolder}");
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogLine(LogLevel.Error, $"In check DDM executaing path. " + $" {ex}");
                        DDM2._0_UX.DorreTia.Utility.MISC.ExitDDM();
                    }

                    // Skipped only when reading the location failed before DDMFolder was set. In
                    // that case the catch has already asked the app to exit.
                    if (!string.IsNullOrEmpty(DDMFolder))
                    {
                        DirectoryInfo DDMDirInfo = new DirectoryInfo(DDMFolder);

                        FileInfo[] DDMDllFiles;
                        // Searches the whole install tree, subfolders included. Any DLL that fails
                        // the trusted CA check throws and stops the constructor.
                        DDMDllFiles = DDMDirInfo.GetFiles("*.dll", System.IO.SearchOption.AllDirectories);
                        Logger.LogLine(LogLevel.Info, $"   Num of dll is {DDMDllFiles.Length}");
                        foreach (FileInfo TheDDMDllFile in DDMDllFiles)
                        {
                            if (!File.Exists(TheDDMDllFile.FullName))
                                throw new Exception(String.Format("{0} not found!", TheDDMDllFile.Name));
                            else if (!ShareMouseUtility.Security.TrustedCaValidator.IsTrusted(TheDDMDllFile.FullName))
                                throw new Exception(String.Format("{0} is not signed with trusted CA", TheDDMDllFile.FullName));
                        }

                        // Reuses the array variable for executables. The same signature rule
                        // applies to every .exe in the tree.
                        DDMDllFiles = DDMDirInfo.GetFiles("*.exe", System.IO.SearchOption.AllDirectories);
                        Logger.LogLine(LogLevel.Info, $"   Num of exe is {DDMDllFiles.Length}");
                        foreach (FileInfo TheDDMDllFile in DDMDllFiles)
                        {
                            if (!File.Exists(TheDDMDllFile.FullName))
                                throw new Exception(String.Format("{0} not found!", TheDDMDllFile.Name));
                            else if (!ShareMouseUtility.Security.TrustedCaValidator.IsTrusted(TheDDMDllFile.FullName))
                                throw new Exception(String.Format("{0} is not signed with trusted CA", TheDDMDllFile.FullName));
                        }
                    }
                }
                else
                {
                    Logger.LogLine(LogLevel.Info, $"-------------------");
                    Logger.LogLine(LogLevel.Info, $"Do NOT verify signature, because the running DDM is not official release.");
                }

                // Runs for official and unofficial builds alike, after the signature checks, so
                // program data is prepared only once those checks have passed.
                ProgramDataHandler.CheckProgramPth();

                // Forces software rendering for the whole process. It is set before any window is
                // created, so every window uses it.
                RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
                // Turns on WPF pointer-based stylus input through the AppContext switch. The
                // switch must be set before the input stack starts, which is why it is done in the
                // constructor.
                AppContext.SetSwitch("Switch.System.Windows.Input.Stylus.EnablePointerSupport", true);
            }
        }

        /// <summary>
        /// Subscribed in OnStartup. It reacts only to HighContrast changes and ignores every other
        /// SystemParameters property.
        /// </summary>
        private void SystemParameters_StaticPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HighContrast")
                DDM2._0_UX.DorreTia.Utility.MISC.CheckHighContrast();
        }

        /// <summary>
        /// Uses reflection on internal WPF members. InputManager.Current's StylusLogic removes
        /// tablets one at a time through OnTabletRemoved(0).
        /// </summary>
        public static void DisableWPFTabletSupport()
        {
            System.Windows.Input.TabletDeviceCollection tabletDevices = System.Windows.Input.Tablet.TabletDevices;

            // With no tablet devices there is nothing to remove and no reflection is done.
            if (tabletDevices.Count > 0)
            {
                Type inputManagerType = typeof(System.Windows.Input.InputManager);
                // Get StylusLogic from the InputManager.Current instance
                object stylusLogic = inputManagerType.InvokeMember("StylusLogic",
                        System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty,
                        null, System.Windows.Input.InputManager.Current, null);
                if (stylusLogic != null)
                {
                    // Get the type of the object so that OnTabletRemoved can be invoked
                    Type stylusLogicType = stylusLogic.GetType();
                    // Remove each of the tablet devices
                    while (tabletDevices.Count > 0)
                    {
                        // Always removes index 0. The loop ends only because each call shrinks
                        // tabletDevices, so the next pass sees the next device at index 0.
                        stylusLogicType.InvokeMember("OnTabletRemoved",
                            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod,
                            null, stylusLogic, new object[] { (uint)0 });
                    }
                }
            }
        }

        /// <summary>
        /// Logs the startup arguments: the count first, then each argument on its own line.
        /// </summary>
        private void ApplicationStartUp(object sender, StartupEventArgs e)
        {
            Logger.LogLine(LogLevel.Info, string.Format("{0} ApplicationStartUp, e.Args.Length = {1}", GetType().Name, e.Args.Length));
            foreach (var arg in e.Args) { Logger.LogLine(LogLevel.Info, string.Format("{0} ApplicationStartUp, arg = {1}", GetType().Name, arg)); }

            Logger.LogLine(LogLevel.Info, string.Format("{0} ApplicationStartUp, e.Args = {1}", GetType().Name, e.Args));
        }

        /// <summary>
        /// Called only in OnStartup's first-instance branch, after the loggers start, so these
        /// handlers can write their log lines.
        /// </summary>
        void SetupExceptionHandling()
        {
            // An AppDomain unhandled exception cannot be cancelled. It is only logged here, and
            // the runtime still ends the process.
            AppDomain.CurrentDomain.UnhandledException += (s, e) =>
                LogUnhandledException((Exception)e.ExceptionObject, "AppDomain.CurrentDomain.UnhandledException");

            DispatcherUnhandledException += (s, e) =>
            {
                LogUnhandledException(e.Exception, "Application.Current.DispatcherUnhandledException");
                // Marking the exception handled keeps the dispatcher running, so an exception on
                // the UI thread is logged without closing the tray app.
                e.Handled = true;
            };

            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += (s, e) =>
            {
                LogUnhandledException(e.Exception, "TaskScheduler.UnobservedTaskException");
                // SetObserved stops an unobserved task exception from being escalated by the
                // runtime.
                e.SetObserved();
            };
        }

        /// <summary>
        /// Builds a header from the assembly name and version. If that fails, it keeps the
        /// source-based text. The finally block always logs both the exception and the header, even
        /// when reading the assembly name throws.
        /// </summary>
        void LogUnhandledException(Exception exception, string source)
        {
            string message = "Unhandled exception (" + source + ")";
            try
            {
                var assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName();
                message = string.Format("Unhandled exception in {0} v{1}", assemblyName.Name, assemblyName.Version);
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[Exception in LogUnhandledException]" + ex.ToString());
            }
            finally
            {
                Logger.LogLine(LogLevel.Error, "[Exception in LogUnhandledException] exception: " + exception.ToString());
                Logger.LogLine(LogLevel.Error, "[Exception in LogUnhandledException] message: " + message);
            }
        }

        /// <summary>
        /// Changes the language first, then swaps the second merged resource dictionary for the
        /// dark or light XAML and sets the ModernWpf theme to match. A theme value other than these
        /// two changes neither. Any failure, such as fewer than two merged dictionaries, is caught
        /// and logged.
        /// </summary>
        void initTheme()
        {
            try
            {
                LanguageLibrary.changeLanguage(personalizeSetting.Language, false);
                LanguageHandler.checkLanguage();
                if (personalizeSetting.Theme == global::DorreTia.UISetting.ColorTheme.DarkMode)
                {
                    Logger.LogLine(LogLevel.Info, "initTheme Dark. ");
                    ModernWpf.ThemeManager.Current.ApplicationTheme = ModernWpf.ApplicationTheme.Dark;
                    // theme dark
                    Application.Current.Resources.MergedDictionaries[1].Source = new Uri("pack://application:,,,/UI/Theme/Dark.xaml", UriKind.RelativeOrAbsolute);
                }
                else if (personalizeSetting.Theme == global::DorreTia.UISetting.ColorTheme.LightMode)
                {
                    Logger.LogLine(LogLevel.Info, "initTheme Light. ");
                    // theme light
                    Application.Current.Resources.MergedDictionaries[1].Source = new Uri("pack://application:,,,/UI/Theme/Light.xaml", UriKind.RelativeOrAbsolute);
                    ModernWpf.ThemeManager.Current.ApplicationTheme = ModernWpf.ApplicationTheme.Light;
                }
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.Error, "[initTheme] error:" + e.ToString());
            }
        }

        /// <summary>
        /// Applies the saved runStartup setting through SetAutoStart. It reads personalizeSetting,
        /// so it has to run after OnStartup loads the settings.
        /// </summary>
        private void CheckStartUp()
        {
            DDM2._0_UX.DorreTia.Utility.SetAutoStart setAutoStart = new DDM2._0_UX.DorreTia.Utility.SetAutoStart();
            setAutoStart.SetMeAutoStart(personalizeSetting.runStartup);
        }

        /// <summary>
        /// Tray icon click handler. When the app is visible and curPage is "Full", it publishes
        /// open. When it is visible on any other page, it publishes close. When it is hidden, it
        /// always publishes open.
        /// </summary>
        void IconClickEvent()
        {
            if (FormHandler.GetInstance().APPVisable)
            {
                if (FormHandler.GetInstance().curPage == "Full")
                {
                    Logger.LogLine(LogLevel.Info, "Click NotifyIcon to open UI");
                    ClassMessageBroker.Publish_OpenUI();
                }
                else
                {
                    Logger.LogLine(LogLevel.Info, "Click NotifyIcon to close UI");
                    ClassMessageBroker.Publish_CloseUI();
                }
            }
            else
            {
                Logger.LogLine(LogLevel.Info, "Click NotifyIcon to open UI");
                ClassMessageBroker.Publish_OpenUI();
            }
        }

        /// <summary>
        /// async only so a duplicate launch can await the pipe client. The first-instance branch
        /// has no await, so all of it runs on the UI thread before the method returns.
        /// </summary>
        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var args = e?.Args;
            // Starts as true, so if creating the mutex throws, the launch is still treated as the
            // first copy unless the process count below says otherwise.
            bool createdNew = true;
            if (args != null)
            {
                foreach (var arg in args)
                {
                    if (arg.IsEquals("/ForceRestartFromPreviousDDM"))
                    {
                        Logger.LogLine(LogLevel.Error, $"{GetType().Name} {nameof(OnStartup)}, arg=/ForceRestartFromPreviousDDM");
                        // A forced restart delays the mutex check by five seconds, so the check
                        // below runs five seconds later.
                        Thread.Sleep(5000);
                    }
                }
            }
            try
            {
                // Requests initial ownership. createdNew is false when another process in the same
                // namespace already holds a mutex with this name.
                _mutex = new System.Threading.Mutex(true, appName, out createdNew);
                Logger.LogLine(LogLevel.Error, $"{GetType().Name} {nameof(OnStartup)} Mutex({appName})={createdNew}");
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, $"{GetType().Name} {nameof(OnStartup)} exception, e = {ex.Message}");
            }

            if (createdNew)
            {
                // Second test for the first copy: more than one matching process in the current
                // session turns a fresh mutex into a duplicate. With a count of 1 (this process)
                // it stays true, and with 2 it becomes false.
                createdNew = (global::DorreTia.Utility.ProcessUtil.GetDDMProcessesMatchCurrentSession().Count <= 1);
            }

            Logger.LogLine(LogLevel.Error, $"{GetType().Name} {MethodBase.GetCurrentMethod().Name} createdNew={createdNew}");

            if (!createdNew)
            {
                // A duplicate launch forwards its arguments through the pipe to the running
                // instance and then terminates itself.
                await CreateClient(args);
                Process.GetCurrentProcess().Kill();
                Environment.Exit(0);
            }
            else
            {
                // Loggers and exception hooks are started only in the first copy, so a duplicate
                // launch never writes to them.
                Logger.InitLogger(DDMVer);
                TelemetryLogger.InitLogger(DDMVer);
                SetupExceptionHandling();
                Logger.LogLine(LogLevel.Error, "---------------------------OnStartup---------------------------------");

                global::DorreTia.Utility.MISCLibrary.GetSystemProductName();
                global::DorreTia.Utility.MISCLibrary.GetSystemIdentifier();
                global::DorreTia.Utility.MISCLibrary.GetProcessorNameString();
                DDM2._0_UX.DorreTia.Utility.ToastHandler.ClearHistoryToast();
                if (args != null)
                {
                    Logger.LogLine(LogLevel.Info, string.Format("{0} ApplicationStartUp, args.Length = {1}", GetType().Name, args.Length));
                    foreach (var arg in args) { Logger.LogLine(LogLevel.Info, string.Format("{0} ApplicationStartUp, arg = {1}", GetType().Name, arg)); }
                }
                // Requires build 17763 or later. On an older build it shows a message and exits
                // before any server or UI is created.
                bool bCheckOSBuildVersion = CheckOSBuildVersion();
                if (!bCheckOSBuildVersion)
                {
                    System.Windows.MessageBox.Show("Windows version must be win10 1809 or above.");
                    Environment.Exit(0);
                }

                string totalArgs = "";
                if (args != null)
                {
                    totalArgs = string.Join(" ", args);
                    Logger.LogLine(LogLevel.Error, string.Format("{0} ApplicationStartUp, e.Args = {1}", GetType().Name, totalArgs));

                }
                // get args
                bool runStartUp = false;
                bool InstallLaunch = false;
                bool displaymodel = false;
                bool rightclickopen = false;
                // Each argument is matched by substring. AutoLaunch and InstallLaunch are
                // case-sensitive, and the other two are lower-cased first. The else-if chain gives
                // the first match priority, so an argument containing both AutoLaunch and
                // InstallLaunch sets only runStartUp.
                for (int i = 0; i < e.Args.Length; i++)
                {
                    if (e.Args[i].ToString().Contains("AutoLaunch"))
                    {
                        runStartUp = true;
                    }
                    else if (e.Args[i].ToString().Contains("InstallLaunch"))
                    {
                        InstallLaunch = true;
                    }
                    else if (e.Args[i].ToString().ToLower().Contains("displaymodel"))
                    {
                        displaymodel = true;
                    }
                    else if (e.Args[i].ToString().ToLower().Contains("rightclickopen"))
                    {
                        rightclickopen = true;
                    }
                    // Checked apart from the chain above. It asks the app to exit and stops
                    // scanning, so flags from later arguments are never read.
                    if (e.Args[i].ToString().ToLower().Contains("uninstallexitddm"))
                    {
                        DDM2._0_UX.DorreTia.Utility.MISC.ExitDDM();
                        break;
                    }
                }

                try
                {
                    SystemParameters.StaticPropertyChanged += SystemParameters_StaticPropertyChanged;
                    // Reruns the brightness/contrast schedule and the memory profile only when the
                    // last session switch was an unlock and the system is not suspended. A time
                    // change during resume is only logged.
                    Microsoft.Win32.SystemEvents.TimeChanged += (sender, o) =>
                    {
                        if (DDMextension.BriConScheduleHandler.BriConScheduleHandler.GetInstance().GetCurrentSessionSwitchStatus() == Microsoft.Win32.SessionSwitchReason.SessionUnlock
                        && !DDMextension.BriConScheduleHandler.BriConScheduleHandler.GetInstance().GetIsPowerSuspend())
                        {
                            Logger.LogLine(LogLevel.Info, "SystemEvents.TimeChanged occurred. Reinitialize Schedule Brightness/Contrast");
                            // Clears the cached culture data so the schedule sees the new time
                            // zone and format settings.
                            CultureInfo.CurrentCulture.ClearCachedData();
                            DDMextension.BriConScheduleHandler.BriConScheduleHandler.GetInstance().DoJob(new object[1] { DDMextension.BriConScheduleHandler.Job.SystemTimeChanged });
                            DDMextension.EasyArrange.EasyMemoryProfileHandler.EasyMemoryProfileHandler.GetInstance().ProfileChange();
                        }
                        else
                        {
                            Logger.LogLine(LogLevel.Info, "SystemEvents.TimeChanged occurred. Because System do not resume completely, do nothing for Schedule Brightness/Contrast.");
                        }
                    };
                }
                catch (Exception ex)
                {
                    Logger.LogLine(LogLevel.Error, "[StaticPropertyChanged]error:" + ex.ToString());
                }
                // Initialised before the settings are read on the next line.
                RegistryHandler.init();
                personalizeSetting = global::DorreTia.UISetting.ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting();

                // check startUp
                try
                {
                    // The environment variable marks a restart. It is reset to "0" right after
                    // reading, so later reads in this process, and processes it starts, do not see
                    // the restart again.
                    string wasRestarted = System.Environment.GetEnvironmentVariable("DDM_RESTART") ?? "0";
                    System.Environment.SetEnvironmentVariable("DDM_RESTART", "0");
                    Logger.LogLine(LogLevel.Error, "DDM_RESTART:" + wasRestarted);

                    if (runStartUp)
                    {
                        DDMExtension.DDMHandler.DDMHandler.runStartUp = true;
                    }
                    else
                    {
                        DDMExtension.DDMHandler.DDMHandler.runStartUp = false;
                        runStartUp = false;
                    }

                    // Applies the saved auto-start choice. This happens before the restart check
                    // below, so a restart does not change the registration.
                    CheckStartUp();
                    if (wasRestarted == "1")
                    {
                        Logger.LogLine(LogLevel.Error, "DDM_RESTART is 1, set InstallLaunch, runStartUp to FALSE.");
                        // A restarted process is treated as a plain launch. runStartUp and
                        // InstallLaunch are both cleared, which lets the splash condition below
                        // show the UI.
                        InstallLaunch = DDMExtension.DDMHandler.DDMHandler.runStartUp = runStartUp = false;
                    }
                    Logger.LogLine(LogLevel.Error, "Run StartUp:" + runStartUp.ToString());
                    Logger.LogLine(LogLevel.Error, "InstallLaunch:" + InstallLaunch.ToString());
                }
                catch (Exception ex)
                {
                    Logger.LogLine(LogLevel.Error, "[CheckStartUp]error:" + ex.ToString());
                }

                FormHandler formHandler = FormHandler.GetInstance();

                // create server
                Logger.LogLine(LogLevel.Error, "Main Create Server. ");
                // Starts the named pipe server with this launch's arguments. Later duplicate
                // launches send theirs to it through CreateClient.
                CreateServer(e.Args);


                // init theme
                initTheme();
                DDM2._0_UX.DorreTia.Utility.MISC.CheckHighContrast();

                // NotifyIcon
                global::DorreTia.Utility.NotifyIconHandler notifyIconHandler = global::DorreTia.Utility.NotifyIconHandler.GetInstance();
                // The handler is attached only if the singleton exists. The first GetInstance call
                // above creates it.
                if (global::DorreTia.Utility.NotifyIconHandler.GetInstance() != null)
                    global::DorreTia.Utility.NotifyIconHandler.GetInstance().IconClickEvent += new NotifyIconHandler.IconClickHandler(IconClickEvent);
                Logger.LogLine(LogLevel.Info, "IconClickEvent Finish. ");

                // start ddm basic ui function
                DDMExtension.DDMHandler.DDMHandler.GetInstance().RecieveEvent += DDM2._0_UX.DorreTia.Utility.BasicRecieveEventHandler.GetInstance().BasicRecieveEvent;

                // Queued at Normal priority from the UI thread, so CreateBasicUI runs only after
                // OnStartup returns to the dispatcher. The statements below, including the splash,
                // run first.
                Application.Current.Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        formHandler.CreateBasicUI();
                    }));
                DDMExtension.DDMHandler.DDMHandler.CreateWndInstance();
                Logger.LogLine(LogLevel.Info, "BasicUI new. ");
                Logger.LogLine(LogLevel.Info, "APPVisable: " + formHandler.APPVisable.ToString());

                // Becomes true only when network KVM is enabled and not disabled, that is, when
                // the KVM handlers below were started.
                bool isNetworkKvmEnable = false;
                // service NTK for API start.
                if (global::DorreTia.Utility.DDMNetworkKVMSettings.isNetworkKVMEnable())
                {
                    if (global::DorreTia.Utility.DDMNetworkKVMSettings.isNetworkKVMDisable())
                    {
                        // do nothing now
                    }
                    else
                    {
                        SKvmControlHandler.GetInstance(null, null);
                        DDMextension.VelbeBex.DDMSKvmSystemManager.GetInstance();
                        DDMextension.VelbeBex.DDMSKvmSystemManager.GetInstance().AttachSysEventHandlers();
                        isNetworkKvmEnable = true;
                    }
                    // Network KVM is stored as on only when its services started here and its on
                    // setting is set. Enabled but disabled stores it as off.
                    global::DorreTia.Utility.DDMNetworkUserSettings.setNetworkKVMOn(isNetworkKvmEnable && global::DorreTia.Utility.DDMNetworkKVMSettings.isNetowrkKVMOn());
                }
                //service NTK for API End.

                IniFile MyIni = new IniFile(Path.Combine(ProgramDataHandler.ProgramDataRootPth, "ddm.ini"));
                string Silent = MyIni.Read("Silent", "RunOnce");

                // Silent mode counts only for a "verysilent" install on the first launch. A plain
                // "silent" value still lets the splash show.
                bool bSilent = Silent == "verysilent";
                bSilent = bSilent && personalizeSetting.bFirstLaunch;

                // autorun or installer launch; power on, resume, add/remove, unlock
                if (!runStartUp && !InstallLaunch && global::DorreTia.Utility.NotifyIconHandler.status == MainBackgroundStatus.Processing && !bSilent)
                {
                    if (displaymodel) formHandler.SplashFullForm.SplashFullShow(false, false);
                    else if (rightclickopen || e.Args.Length == 0) formHandler.SplashBasicForm.SplashBasicShow(false, true);
                }


                // Worker thread that waits without blocking the UI thread. It then hands the
                // main-menu setup back to the dispatcher.
                Thread thread = new Thread(() =>
                {
                    try
                    {
                        // Polls once a second until the tray status leaves Processing.
                        while (global::DorreTia.Utility.NotifyIconHandler.status == MainBackgroundStatus.Processing)
                        {
                            Thread.Sleep(1000);
                        }

                        DDMExtension.DDMHandler.DDMHandler ddmHandler = DDMExtension.DDMHandler.DDMHandler.GetInstance();
                        // Then polls every two seconds until the handler has monitor data. It
                        // fetches the singleton again each pass in case the instance changes.
                        while (ddmHandler.monitorInfos == null)
                        {
                            Thread.Sleep(2000);
                            ddmHandler = DDMExtension.DDMHandler.DDMHandler.GetInstance();

                        }

                        // Captured by the closure below. It is false for the first-launch
                        // telemetry check and true for the check after the run messages.
                        bool ShowMain = false;
                        Application.Current.Dispatcher.BeginInvoke(
                            DispatcherPriority.Normal,
                            new Action(() =>
                            {
                                formHandler.CreateMainMenu();
                                // The UI is up: the commands held for it (CmdBackground) get another pass.
                                CommunityDataStruct shown = new CommunityDataStruct();
                                shown.AddVal("Job", TargetJob.SHOW_DDM);
                                DDMExtension.DDMHandler.DDMHandler.Clinet_RecieveEvent(shown);
                                // Checked again on the UI thread before the run messages and
                                // installer rules are applied.
                                if (ddmHandler.monitorInfos != null)
                                {
                                    CommunityDataStruct sendData;
                                    // First launch only: CheckRunOnceRule clears bFirstLaunch and
                                    // applies the ini rules, the RunOnce message is sent, and
                                    // telemetry is checked with the UI still hidden.
                                    if (personalizeSetting.bFirstLaunch)
                                    {
                                        CheckRunOnceRule(MyIni, Silent);

                                        sendData = new CommunityDataStruct();
                                        sendData.AddVal("Job", (byte)UI2DDM.DDM2UI.RunOnce);
                                        sendData.AddVal("Type", "RunOnce");
                                        UI2WinformCommunication.GetInstance().Send(sendData);

                                        formHandler.BasicUIForm.CheckTelemetry(ShowMain);    // TelemetryUI not Display (at Background) in First-Launch
                                    }
                                    // Sent on every start, first launch included, after the
                                    // optional RunOnce message.
                                    sendData = new CommunityDataStruct();
                                    sendData.AddVal("Job", (byte)UI2DDM.DDM2UI.RunOnce);
                                    sendData.AddVal("Type", "Run");
                                    UI2WinformCommunication.GetInstance().Send(sendData);

                                    CommunityDataStruct exdata = new CommunityDataStruct();
                                    exdata.AddVal("Job", (byte)UI2DDM.DDM2UI.ExCon_Startup);
                                    DDMExtension.DDMHandler.DDMHandler.Clinet_RecieveEvent(exdata);

                                    ShowMain = true;
                                    formHandler.BasicUIForm.CheckTelemetry(ShowMain);        // TelemetryUI Prompt after first launch (If First-Launch , will be Displayed)

                                    object regValue = RegistryHandler.ReadRegistry("", "DDMVer");
                                    string oldVersion = "2.0.0.0";
                                    if (regValue != null)
                                    {
                                        if (RegistryHandler.isVaildDDMVersion(regValue))
                                            oldVersion = regValue.ToString();
                                    }

                                    System.Version curVersion = new System.Version(Logger.version);
                                    System.Version preVersion = new System.Version(oldVersion);
                                    if (regValue == null || curVersion.CompareTo(preVersion) > 0)
                                    {
                                        string uninstnode = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Torritix Display Manager 2";
                                        RegistryKey hklm = Registry.LocalMachine;
                                        RegistryKey hkUninstnode = hklm.OpenSubKey(uninstnode);
                                        if (hkUninstnode != null)
                                        {
                                            object CLIKey = hkUninstnode?.GetValue(@"UserInputCLI");
                                            if (CLIKey != null)
                                            {
                                                // The installer string is split on '/' and each part
                                                // on '='. "/noupdate/telemetryconsent=false" gives
                                                // "", "noupdate" and "telemetryconsent=false". The
                                                // empty first part matches no case in
                                                // applyInstallerCLI.
                                                string[] values = CLIKey.ToString().Split('/');
                                                foreach (string val in values)
                                                {
                                                    string[] cmd = val.Split('=');
                                                    applyInstallerCLI(cmd);
                                                }
                                            }
                                        }
                                        // Written after the options are applied, so the same
                                        // version skips them on the next start.
                                        RegistryHandler.WriteRegistry("", "DDMVer", Logger.version);
                                    }
                                }
                            }));
                    }
                    catch (Exception ex)
                    {
                        // Any exception from the polling loops is logged at Info level. Exceptions
                        // inside the queued UI action are raised on the dispatcher, where
                        // SetupExceptionHandling logs them.
                        Logger.LogLine("[App]: " + ex.ToString(), LogLevel.Info);
                    }
                });
                thread.Start();
                // Runs on the UI thread right after the worker starts, without waiting for it.
                EADataObject.CreateEALayoutFile();
            }
        }

        /// <summary>
        /// Maps one installer option, as the name and optional value from a "name=value" pair, onto
        /// the CLI handlers. The name and value are compared in lower case, and an unknown name
        /// does nothing.
        /// </summary>
        private void applyInstallerCLI(string[] command)
        {
            if (command == null || command.Length == 0)
                return;

            CliCmd cliCmd = new CliCmd();

            // "noupdate" and "lockupdate" take no value. The other three names act only when a
            // value follows the '='.
            switch (command[0].ToLower())
            {
                case "noupdate":
                    global::DorreTia.CLI.Noupdate(true);
                    break;
                case "lockupdate":
                    DDMextension.Utility.Cli.CliCmdHandler.Lockupdate(true);
                    break;
                case "telemetryconsent":
                    if (command.Length > 1)
                    {
                        // true, false and disable become the handler parameters On, Off and
                        // Disable.
                        switch (command[1].ToLower())
                        {
                            case "true":
                                cliCmd.Params = new List<string>() { "On" };
                                break;
                            case "false":
                                cliCmd.Params = new List<string>() { "Off" };
                                break;
                            case "disable":
                                cliCmd.Params = new List<string>() { "Disable" };
                                break;
                        }
                        DDMextension.Utility.Cli.CliCmdHandler.Telemetry(cliCmd);
                    }
                    break;
                case "autostartup":
                    if (command.Length > 1)
                    {
                        // Only on and off become the auto-start parameter, passed on in lower
                        // case.
                        switch (command[1].ToLower())
                        {
                            case "on":
                            case "off":
                                cliCmd.Params = new List<string>() { command[1].ToLower() };
                                break;
                        }
                        DDMextension.Utility.Cli.CliCmdHandler.AutoStartup(cliCmd);
                    }
                    break;
                case "notifyupdate":
                    if (command.Length > 1)
                    {
                        // Uses the same mapping as the NotifyUpdate ini rule: true turns update
                        // notices on, false turns them off, and disable locks updating.
                        switch (command[1].ToLower())
                        {
                            case "true":
                                global::DorreTia.CLI.Noupdate(false);
                                break;
                            case "false":
                                global::DorreTia.CLI.Noupdate(true);
                                break;
                            case "disable":
                                global::DorreTia.CLI.Lockupdate(true);
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// First-launch rules. The settings are reloaded, and bFirstLaunch is cleared and saved
        /// before the ini rules run, so if a rule throws, the catch only logs it and the rules are
        /// not retried on the next start.
        /// </summary>
        void CheckRunOnceRule(IniFile MyIni, string Silent)
        {
            personalizeSetting = global::DorreTia.UISetting.ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting();
            try
            {
                personalizeSetting.bFirstLaunch = false;
                personalizeSetting.SaveFirstLaunch();

                // check notify update rule
                CheckNotifyUpdateRule(MyIni);


                // check telemetry rule
                CheckTelemetryRule(MyIni, Silent);

                // The one-time telemetry ping check runs after the telemetry consent has been
                // applied.
                DDMExtension.DDMHandler.DDMHandler.GetInstance().TelemetryHandler.CheckSendOneTimePing();
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.Error, "[CheckRunOnceRule] " + e);
            }
        }

        /// <summary>
        /// Maps the installer's NotifyUpdate ini value. "true" and "false" set Noupdate to the
        /// opposite value, "disable" locks updating, and any other value leaves the setting
        /// unchanged.
        /// </summary>
        void CheckNotifyUpdateRule(IniFile MyIni)
        {
            string NotifyUpdate = MyIni.Read("NotifyUpdate", "RunOnce");
            Logger.LogLine(LogLevel.Error, "ini NotifyUpdate:" + NotifyUpdate);

            if (NotifyUpdate == "true")
            {
                global::DorreTia.CLI.Noupdate(false);
            }
            else if (NotifyUpdate == "false")
            {
                global::DorreTia.CLI.Noupdate(true);
            }
            else if (NotifyUpdate == "disable")
            {
                global::DorreTia.CLI.Lockupdate(true);
            }
        }

        /// <summary>
        /// Applies the installer's telemetry consent. false, true and disable set the allow flag
        /// directly, and disable also hides the telemetry UI and marks telemetry as disabled. For
        /// "null" or an empty value, bTelemetryinit is set first, then the preinstall marker and
        /// OOBE choices may decide, and a silent install falls back to asking later.
        /// </summary>
        void CheckTelemetryRule(IniFile MyIni, string Silent)
        {
            Logger.LogLine(LogLevel.Error, "ini RunOnce Silent:" + Silent);
            string TelemetryConsent = MyIni.Read("TelemetryConsent", "RunOnce");
            Logger.LogLine(LogLevel.Error, "ini RunOnce TelemetryConsent:" + TelemetryConsent);
            if (TelemetryConsent == "false")
            {
                Logger.LogLine(LogLevel.Error, "TelemetryConsent:" + TelemetryConsent);
                personalizeSetting.bTelemetryinit = false;// i dont know why still enter here to set true, I want to force disable it
                personalizeSetting.SaveTelemetryInit();

                personalizeSetting.bAllowTelemetry = false;
                personalizeSetting.SaveAllowTelemetry();
            }
            else if (TelemetryConsent == "true")
            {
                Logger.LogLine(LogLevel.Error, "TelemetryConsent:" + TelemetryConsent);
                personalizeSetting.bTelemetryinit = false;// i dont know why still enter here to set true,I want to force enable it
                personalizeSetting.SaveTelemetryInit();
                Logger.LogLine(LogLevel.Error, "read bTelemetryinit:" + personalizeSetting.bTelemetryinit.ToString());

                personalizeSetting.bAllowTelemetry = true;
                personalizeSetting.SaveAllowTelemetry();
            }
            else if (TelemetryConsent == "disable")
            {
                Logger.LogLine(LogLevel.Error, "TelemetryConsent:" + TelemetryConsent);
                personalizeSetting.bTelemetryinit = false;// i dont know why still enter here to set true,I want to force disable it
                personalizeSetting.SaveTelemetryInit();

                personalizeSetting.bAllowTelemetry = false;
                personalizeSetting.bShowTelemetryUI = false;
                personalizeSetting.SaveAllowTelemetry();
                personalizeSetting.SaveShowTelemetryUI();

                // Beyond the saved flags, the telemetry handler is told telemetry is disabled for
                // this run.
                DDMExtension.DDMHandler.DDMHandler.GetInstance().TelemetryHandler.SetIsTelemetryDisable(true);
            }
            else if (TelemetryConsent == "null" || TelemetryConsent == "")
            {
                Logger.LogLine(LogLevel.Error, "TelemetryConsent:" + TelemetryConsent);
                personalizeSetting.bTelemetryinit = true;
                personalizeSetting.SaveTelemetryInit();

                string systemManufacturer = "";
                try
                {
                    systemManufacturer = (string)(Registry.GetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\SystemInformation", "SystemManufacturer", ""));
                    Logger.LogLine(LogLevel.Error, "SystemManufacturer:" + systemManufacturer);
                }
                catch (Exception e)
                {
                    Logger.LogLine(LogLevel.Error, "read SystemManufacturer Exception:" + e);
                }
                // The parent of the System folder, for example C:\Windows from
                // C:\Windows\System32, so the marker file is read from that folder.
                string csupPath = Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.System))?.ToString() + "\\csup.txt";
                Logger.LogLine(LogLevel.Info, "csupPath:" + csupPath);

                bool bReadCsupContentSucceed = false;
                bool bCheckforeUserChoice = false;
                bool bFeedBackUser = false;

                // The marker is used only when the system manufacturer value contains the vendor
                // string, compared case-insensitively. An unread value stays "" and fails this
                // test.
                bool bTorritixSystemManufacturer = systemManufacturer.IndexOf("torritix", StringComparison.OrdinalIgnoreCase) >= 0;
                Logger.LogLine(LogLevel.Error, "bTorritixSystemManufacturer:" + bTorritixSystemManufacturer.ToString());
                if (System.IO.File.Exists(csupPath) && bTorritixSystemManufacturer)
                {
                    string csupContext = File.ReadAllText(csupPath);
                    // The marker is read as month-day-year separated by '-'. Any other number of
                    // parts is ignored, but a part that is not a number makes int.Parse throw, and
                    // the exception reaches CheckRunOnceRule's catch.
                    string[] arrayDate = csupContext.Split('-');
                    if (arrayDate.Length == 3)
                    {
                        bReadCsupContentSucceed = true;
                        int month = int.Parse(arrayDate[0]);
                        int day = int.Parse(arrayDate[1]);
                        int year = int.Parse(arrayDate[2]);
                        Logger.LogLine(LogLevel.Error, "month:" + month.ToString());
                        Logger.LogLine(LogLevel.Error, "day:" + day.ToString());
                        Logger.LogLine(LogLevel.Error, "year:" + year.ToString());

                        // The OOBE user choices are consulted only when the marker date is on or
                        // after a fixed cutoff day. The year is compared first, then the month,
                        // then the day.
                        if (year > 2021)
                        {
                            bCheckforeUserChoice = true;
                        }
                        else if (year == 2021)
                        {
                            if (month > 11)
                            {
                                bCheckforeUserChoice = true;
                            }
                            else if (month == 11)
                            {
                                if (day >= 24)
                                    bCheckforeUserChoice = true;
                                else
                                    bCheckforeUserChoice = false;
                            }
                            else
                            {
                                bCheckforeUserChoice = false;
                            }
                        }
                        else
                            bCheckforeUserChoice = false;

                        if (bCheckforeUserChoice)
                        {

                            //read C:\Windows\System32\oobe\info\userchoices.xml
                            string userChoicesPath = Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.System))?.ToString() + "\\system32\\oobe\\info\\userchoices.xml";
                            if (System.IO.File.Exists(userChoicesPath))
                            {
                                // [GOAL] Fix Klockwork : SQL.INJECTION.XXE
                                XmlReaderSettings readerSettings = new XmlReaderSettings()
                                {
                                    ValidationType = ValidationType.Schema,
                                    XmlResolver = null
                                };
                                readerSettings.ValidationEventHandler += new System.Xml.Schema.ValidationEventHandler(ValidationEventHandler);
                                using (var reader = XmlReader.Create(userChoicesPath, readerSettings))
                                {
                                    // Uses only the first customerinfo element and the first value
                                    // element after it.
                                    if (reader.ReadToFollowing("customerinfo"))
                                    {
                                        reader.ReadToFollowing("value");
                                        string customerinfoValue = reader.ReadElementContentAsString();
                                        Logger.LogLine(LogLevel.Error, "csupExceed value:" + customerinfoValue);
                                        // Telemetry is allowed only when the OOBE answer is "true"
                                        // and the telemetry UI is still enabled. Any other case
                                        // disallows it. Both cases clear bTelemetryinit and set
                                        // bFeedBackUser, so the silent rule below is skipped.
                                        if (customerinfoValue == "true" && personalizeSetting.bShowTelemetryUI)
                                        {
                                            Logger.LogLine(LogLevel.Error, "csupExceed set bAllowTelemetry true");
                                            personalizeSetting.bAllowTelemetry = true;
                                            personalizeSetting.SaveAllowTelemetry();
                                            personalizeSetting.bTelemetryinit = false;
                                            personalizeSetting.SaveTelemetryInit();
                                            bFeedBackUser = true;
                                        }
                                        else
                                        {
                                            Logger.LogLine(LogLevel.Error, "bShowTelemetryUI" + personalizeSetting.bShowTelemetryUI.ToString());
                                            Logger.LogLine(LogLevel.Error, "csupExceed set bAllowTelemetry false");
                                            personalizeSetting.bAllowTelemetry = false;
                                            personalizeSetting.SaveAllowTelemetry();
                                            personalizeSetting.bTelemetryinit = false;
                                            personalizeSetting.SaveTelemetryInit();
                                            bFeedBackUser = true;
                                        }

                                    }
                                    else
                                    {
                                        Logger.LogLine(LogLevel.Error, "customerinfo not exist in userchoices.xml");
                                    }
                                }
                            }
                        }
                    }
                }
                // Applies only when the installer ran silently and no OOBE choice decided.
                // bSilentShowTelemetry is set so telemetry consent is asked for later.
                if (Silent == "silent" || Silent == "verysilent")
                {
                    if (!bFeedBackUser)
                    {
                        personalizeSetting.bTelemetryinit = false; // hard coding for installer always ask, because installer cant display telemetry
                        personalizeSetting.SaveTelemetryInit();
                        Logger.LogLine(LogLevel.Error, "Silent:" + Silent);
                        personalizeSetting.bSilentShowTelemetry = true;
                        personalizeSetting.SaveSilentShowTelemetry();
                        Logger.LogLine(LogLevel.Error, "bSilentShowTelemetry:" + personalizeSetting.bSilentShowTelemetry.ToString());
                    }
                }
            }
        }
        /// <summary>
        /// Attached only to the userchoices.xml reader. It logs the validation failure, and reading
        /// goes on.
        /// </summary>
        private static void ValidationEventHandler(object sender, System.Xml.Schema.ValidationEventArgs e)
        {
            // XML is not valid, you can perform error handling here if need 
            Logger.LogLine(LogLevel.Error, "userchoices.xml schema validation failed! " + e.Message);
        }

        /// <summary>
        /// Starts the single-instance pipe server with this launch's arguments. The
        /// null-conditional call skips the start when GetInstance returns null.
        /// </summary>
        void CreateServer(string[] args)
        {
            NamedPipeClientServer.GetInstance()?.StartServer(args);
        }

        /// <summary>
        /// Used by a duplicate launch to send its arguments to the running copy. OnStartup awaits
        /// it before killing the process.
        /// </summary>
        async Task CreateClient(string[] args)
        {
            await NamedPipeClientServer.GetInstance()?.StartClient(args);
        }
        /// <summary>
        /// Returns true only for build 17763 or later. A failure to read the version is logged, and
        /// the method returns false, which makes OnStartup exit.
        /// </summary>
        public bool CheckOSBuildVersion()
        {
            try
            {
                int OSBuildVersion = Environment.OSVersion.Version.Build;
                Logger.LogLine(LogLevel.Info, "OS Build Version: " + OSBuildVersion.ToString() + "\n");
                if (OSBuildVersion >= 17763) return true;//win 10 1809
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.Info, "[CheckOSBuildVersion] error:" + e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Detaches the KVM system event handlers only under the same enable-and-not-disabled
        /// condition that attached them in OnStartup. Then it disposes the tray icon and clears
        /// toasts before the base exit logic.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            // Service NTK for API start
            if (global::DorreTia.Utility.DDMNetworkKVMSettings.isNetworkKVMEnable())
            {
                if (!global::DorreTia.Utility.DDMNetworkKVMSettings.isNetworkKVMDisable())
                {
                    DDMextension.VelbeBex.DDMSKvmSystemManager.GetInstance().DetachSysEventHandlers();
                }
            }
            // Service NTK for API end
            global::DorreTia.Utility.NotifyIconHandler.GetInstance().dispose();
            DDM2._0_UX.DorreTia.Utility.ToastHandler.ClearToast();
            base.OnExit(e);
        }

        /// <summary>
        /// Cancels logoff or shutdown only while network KVM is enabled, not disabled, its session
        /// is online and no reboot is needed. Otherwise the session ends normally.
        /// </summary>
        protected override void OnSessionEnding(SessionEndingCancelEventArgs e)
        {
            if(global::DorreTia.Utility.DDMNetworkKVMSettings.isNetworkKVMEnable() && !global::DorreTia.Utility.DDMNetworkKVMSettings.isNetworkKVMDisable()
                && SKvmControlHandler.GetInstance(null, null).IsSessionOnline() && !SKvmControlHandler.GetInstance(null, null).IsRebootRequired())
            {
                Logger.LogLine(LogLevel.Error,"[SKVM ] Cancel session ending as SKVM is still online");
                e.Cancel = true;
            }
            base.OnSessionEnding(e);
        }

    }


}
