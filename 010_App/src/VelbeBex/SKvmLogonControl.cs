namespace VelbeBex
{
    /// <summary>
    /// The logon-screen program's network KVM: one logon core (SKvmLogonCore, the machine's key,
    /// no PIN) made by Initialize from the program's settings and system manager.
    /// </summary>
    public class SKvmLogonControl
    {
        private static readonly object _padlock = new object();
        private static SKvmLogonControl _instance;

        private readonly SKvmLogonCore _core;
        private readonly ISKvmSettings _settings;

        /// <summary>
        /// Only the first call makes the core; later calls keep it.
        /// </summary>
        public static void Initialize(ISKvmSettings settings, SKvmSystemManager systemManager)
        {
            lock (_padlock)
            {
                _instance ??= new SKvmLogonControl(settings, systemManager);
            }
        }

        /// <summary>
        /// Null before Initialize.
        /// </summary>
        public static SKvmLogonControl GetInstance()
        {
            lock (_padlock)
            {
                return _instance;
            }
        }

        private SKvmLogonControl(ISKvmSettings settings, SKvmSystemManager systemManager)
        {
            _settings = settings;
            _core = new SKvmLogonCore(settings, systemManager);
            _core.CheckPrivacyFlag(settings);
        }

        public bool IsRunning() => _core.Running;

        public bool isNetworkKVMOn() => _settings.isNetworkKVMOn;

        public void Start() => _core.Start();

        public void Stop() => _core.Stop();

        public void DisconnectSelf() => _core.DisconnectSelf();

        public void RenewSecurityKeys() => _core.RenewSecurityKeys();
    }
}
