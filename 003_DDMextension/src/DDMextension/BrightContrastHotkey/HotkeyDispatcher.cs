using System.Runtime.InteropServices;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Utility;
using Newtonsoft.Json.Linq;

namespace DDMextension.BrightContrastHotkey
{
    /// <summary>
    /// The engine's global brightness and contrast hotkeys. The keys stored for the functions
    /// 15-18 (DDMUserSettings.getHotKey; the order of HotkeyBriPage's four boxes: brightness up,
    /// brightness down, contrast up, contrast down) are registered with Windows on a message-only
    /// window, under the function's number; WM_HOTKEY steps the monitor through BCHKHandler. The
    /// UI hands a new key over with hotkeyCommunicate (function, -, its HotkeyWinform) and is
    /// answered with hotkeyRegistryWin32Result. A stored hotkey is the list of the virtual-key
    /// codes pressed: Ctrl (0x11), Alt (0x12), Shift (0x10) as held, then the key. The keys of
    /// the main menu (function 1) and the menu launcher (2), set on the Personalize page, are
    /// registered the same way and open that window (ApplicationStartUp.openUI), and so are the
    /// KVM's keys (the network KVM's handed over with NetworkKvmHotkeySetting; its switch key
    /// switches the PC).
    /// </summary>
    internal class HotkeyDispatcher : System.Windows.Forms.NativeWindow
    {
        public const int BrightnessUp = 15, BrightnessDown = 16, ContrastUp = 17, ContrastDown = 18;
        // Also the KVM's keys: the network KVM's toggles (5, 6) and the KVM hotkeys 21-28 (29 and
        // 30 name pages, not keys).
        private static readonly int[] Functions = new[] { (int)HotkeyFunTable.FullUIOpen, (int)HotkeyFunTable.BasicUIOpen, BrightnessUp, BrightnessDown, ContrastUp, ContrastDown, (int)HotkeyFunTable.SEAMLESS_TOGGLE, (int)HotkeyFunTable.SINGLE_HOST_TOGGLE }
            .Concat(Enumerable.Range((int)HotkeyFunTable.OSD, HotkeyFunTable.HKToggleDisplayAssignment - HotkeyFunTable.OSD + 1)).ToArray();

        private const int WM_HOTKEY = 0x0312;
        private const int WM_RUN = 0x8000 + 0x48; // WM_APP range: runs the queued work on the window's thread
        private const uint MOD_ALT = 0x1, MOD_CONTROL = 0x2, MOD_SHIFT = 0x4;
        private const int VK_SHIFT = 0x10, VK_CONTROL = 0x11, VK_MENU = 0x12;
        private static readonly IntPtr HWND_MESSAGE = new IntPtr(-3);

        private static readonly HotkeyDispatcher INSTANCE = new HotkeyDispatcher();
        private readonly object runLock = new object();
        private Func<bool> work;
        private bool workResult;
        private Thread thread;

        public static HotkeyDispatcher GetInstance()
        {
            return INSTANCE;
        }

        /// <summary>
        /// Creates the window on a thread of its own and registers the stored keys; after each
        /// scan BCHKHandler reads the monitors anew.
        /// </summary>
        public void Start()
        {
            lock (runLock)
            {
                if (thread != null)
                    return;
                var ready = new ManualResetEventSlim();
                thread = new Thread(() =>
                {
                    CreateHandle(new System.Windows.Forms.CreateParams { Parent = HWND_MESSAGE });
                    ready.Set();
                    System.Windows.Forms.Application.Run();
                }) { IsBackground = true, Name = "DDM hotkeys" };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.Wait();
            }
            MessageBroker.RecieveNotifyEvent += OnEngineNotify;
            RegisterStored();
        }

        /// <summary>
        /// Registers each function's stored keys (at start, and with WINFORM_OPERA_TRAY when a
        /// hotkey box's editing ends).
        /// </summary>
        public void RegisterStored()
        {
            if (thread == null)
                return;
            foreach (int function in Functions)
                Register(function, DDMUserSettings.getHotKey(function));
        }

        /// <summary>
        /// WINFORM_TRAY_UNREGISTE: frees the function's keys while its box is edited, so that
        /// pressing them reaches the box instead of stepping the monitor.
        /// </summary>
        public void Unregister(int function)
        {
            if (Functions.Contains(function) && thread != null)
                Register(function, new List<int>());
        }

        /// <summary>
        /// hotkeyCommunicate: registers the UI's key for one of the functions (key -1 clears it),
        /// stores it when Windows took it, and reports the result to the UI.
        /// </summary>
        public void SetHotkey(int function, object hotkey)
        {
            if (!Functions.Contains(function) || hotkey == null || thread == null)
                return;
            JObject hk = JObject.FromObject(hotkey);
            var keys = new List<int>();
            if (hk.Value<bool?>("isControl") == true) keys.Add(VK_CONTROL);
            if (hk.Value<bool?>("isAlt") == true) keys.Add(VK_MENU);
            if (hk.Value<bool?>("isShift") == true) keys.Add(VK_SHIFT);
            int key = hk.Value<int?>("key") ?? -1;
            if (key > 0)
                keys.Add(key);
            else
                keys.Clear();
            bool registered = Register(function, keys);
            if (registered)
                DDMUserSettings.setHotKey(function, keys);
            Logger.LogLine(LogLevel.INFO, $"[HotkeyDispatcher] function {function} keys {string.Join(",", keys)} registered={registered}");
            ClassMessage.sendMessage2WPF(TargetJob.hotkeyRegistryWin32Result, function, registered ? 1 : 0,
                new JObject { ["bRegistryResult"] = registered, ["hk"] = hk }.ToString());
        }

        /// <summary>
        /// Binds the keys to the function in place of its earlier keys; no key unbinds it (true).
        /// False when Windows refuses, e.g. another program holds the keys.
        /// </summary>
        private bool Register(int function, List<int> keys)
        {
            uint modifiers = 0;
            int key = 0;
            foreach (int code in keys)
            {
                if (code == VK_CONTROL) modifiers |= MOD_CONTROL;
                else if (code == VK_MENU) modifiers |= MOD_ALT;
                else if (code == VK_SHIFT) modifiers |= MOD_SHIFT;
                else key = code;
            }
            return Run(() =>
            {
                UnregisterHotKey(Handle, function);
                return key <= 0 || RegisterHotKey(Handle, function, modifiers, (uint)key);
            });
        }

        // RegisterHotKey binds to the window's own thread: the work is run there.
        private bool Run(Func<bool> f)
        {
            lock (runLock)
            {
                work = f;
                SendMessage(Handle, WM_RUN, IntPtr.Zero, IntPtr.Zero);
                return workResult;
            }
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                case WM_RUN:
                    workResult = work();
                    return;
                case WM_HOTKEY:
                    Dispatch((int)m.WParam);
                    return;
            }
            base.WndProc(ref m);
        }

        private static void Dispatch(int function)
        {
            try
            {
                BCHKHandler handler = BCHKHandler.GetInstance();
                switch (function)
                {
                    case BrightnessUp: handler.CountBright_up(); break;
                    case BrightnessDown: handler.CountBright_down(); break;
                    case ContrastUp: handler.CountContrast_up(); break;
                    case ContrastDown: handler.CountContrast_down(); break;
                    case (int)HotkeyFunTable.FullUIOpen:
                    case (int)HotkeyFunTable.BasicUIOpen:
                        DDMExtension.ApplicationStartUp.openUI((HotkeyFunTable)function);
                        break;
                    case (int)HotkeyFunTable.KVM_SWITCH:
                        SwitchToNextPC();
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, $"[HotkeyDispatcher] function {function}: {ex}");
            }
        }

        /// <summary>
        /// The network KVM's switch key does what its panel's switch button does: the PC of the
        /// next PbP window becomes the monitor's main source.
        /// </summary>
        private static void SwitchToNextPC()
        {
            var manager = DDMextension.VelbeBex.DDMSKvmSystemManager.GetInstance();
            int[] sources = manager.GetInputSources().Where(source => source != 0).ToArray();
            if (sources.Length < 2)
                return;
            manager.SetMainSource(sources[(Array.IndexOf(sources, manager.PrimarySource) + 1) % sources.Length]);
            global::VelbeBex.SKvmControl.GetInstance()?.UpdateUI();
        }

        // A new monitor list: the handler's cached values are read anew (BCHKHandler.Reconnect).
        private static void OnEngineNotify(CommunityDataStruct data)
        {
            if (data?.Value == null || !data.Value.TryGetValue("Job", out object value))
                return;
            TargetJob job = (TargetJob)Convert.ToByte(value);
            if (job != TargetJob.ConnectionChanged && job != TargetJob.RESCAN_FINISH)
                return;
            try
            {
                BCHKHandler.GetInstance().Reconnect();
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, "[HotkeyDispatcher] reconnect: " + ex);
            }
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
    }
}
