using System.Text.Json.Serialization;
using DorreTia.Monitor;
using DorreTia.Utility;
using DorreTia.Utility.KVM;

namespace DorreTia.UISetting
{
    /// <summary>
    /// A PC of the USB KVM: its name, the monitor input it is cabled to and the USB upstream port
    /// its keyboard and mouse hang on.
    /// </summary>
    public class KVMPCParam
    {
        public string name { get; set; } = "";
        public int inputId { get; set; }
        public USBUpstreamPort usbUpStreamPort { get; set; } = USBUpstreamPort.NotSet;
        /// <summary>The user emptied the name on purpose, so the input's name is cleared too.</summary>
        public bool bIsUserSetInputName2Empty { get; set; }
    }

    /// <summary>
    /// A monitor's KVM setting: the kind chosen, the USB KVM's PCs and layout, and how far each
    /// wizard got. ClassKVMSetting hands out one instance per monitor, so the pages share it;
    /// SavePreference stores it.
    /// </summary>
    public class KVMSetting
    {
        /// <summary>The monitor (model, service tag) the setting is kept under.</summary>
        public DDMSettingParams dsp { get; set; } = new DDMSettingParams();
        public KVMType KVMMode { get; set; } = KVMType.USB;
        /// <summary>The PxP mode (0xE9) of the USB KVM; negative while none was chosen.</summary>
        public int PxPMode { get; set; } = -1;
        public List<KVMPCParam> PCList { get; set; } = new List<KVMPCParam>();
        /// <summary>The PC (index into PCList) shown in a single layout.</summary>
        public int iPCIndex { get; set; }
        public bool bIsFinishUSBKVM { get; set; }
        public bool bIsFinishNetworkKVM { get; set; }
        public bool bIsSetupWizardPage { get; set; }
        public bool bIsDownloadWizardPage { get; set; }
        public bool bIsSelectPxPWizardPage { get; set; }

        /// <summary>Back to a setting no wizard ran on (the monitor stays).</summary>
        public void Clear()
        {
            Clone(new KVMSetting { dsp = dsp });
        }

        /// <summary>Takes the values of setting (another instance, or this one).</summary>
        public void Clone(KVMSetting setting)
        {
            dsp = setting.dsp;
            KVMMode = setting.KVMMode;
            PxPMode = setting.PxPMode;
            PCList = setting.PCList.Select(pc => new KVMPCParam { name = pc.name, inputId = pc.inputId, usbUpStreamPort = pc.usbUpStreamPort, bIsUserSetInputName2Empty = pc.bIsUserSetInputName2Empty }).ToList();
            iPCIndex = setting.iPCIndex;
            bIsFinishUSBKVM = setting.bIsFinishUSBKVM;
            bIsFinishNetworkKVM = setting.bIsFinishNetworkKVM;
            bIsSetupWizardPage = setting.bIsSetupWizardPage;
            bIsDownloadWizardPage = setting.bIsDownloadWizardPage;
            bIsSelectPxPWizardPage = setting.bIsSelectPxPWizardPage;
        }

        /// <summary>Keeps the first count PCs, adding new ones (no input, no port) up to count.</summary>
        public void ChangePCCount(int count)
        {
            if (PCList.Count > count)
                PCList.RemoveRange(count, PCList.Count - count);
            while (PCList.Count < count)
                PCList.Add(new KVMPCParam());
            if (iPCIndex >= PCList.Count)
                iPCIndex = 0;
        }

        /// <summary>The inputs of inputs that no other PC than the one at pcIndex is cabled to.</summary>
        public List<int> getUsableInputList(int pcIndex, List<int> inputs)
        {
            return inputs.Where(input => !PCList.Where((pc, i) => i != pcIndex).Any(pc => pc.inputId == input)).ToList();
        }

        public void NextPCIndex()
        {
            SetPCIndex(PCList.Count == 0 ? 0 : (iPCIndex + 1) % PCList.Count);
        }

        public void SetPCIndex(int index)
        {
            iPCIndex = index >= 0 && index < PCList.Count ? index : 0;
        }

        /// <summary>
        /// Stores the setting under its monitor, and the PCs' inputs as the monitor's USB KVM PCs
        /// (DDMMonitorSettings, which the menu launcher's KVM panel offers).
        /// </summary>
        public void SavePreference()
        {
            ClassKVMSetting.GetInstance().Save(this);
            DDMMonitorSettings.setUSBKVMPCs(dsp.model, dsp.serviceTag, PCList.Select(pc => pc.inputId).ToList());
        }
    }

    /// <summary>
    /// Hands out each monitor's KVM setting, kept per model and service tag as JSON in
    /// "KVMSetting.json" under ProgramDataHandler.UserProfilePth. A monitor's setting is read once
    /// and then the same instance is handed out.
    /// </summary>
    public class ClassKVMSetting
    {
        private const string FileName = "KVMSetting.json";
        private static readonly object _lock = new object();
        private static readonly ClassKVMSetting INSTANCE = new ClassKVMSetting();
        private readonly Dictionary<string, KVMSetting> _settings = new Dictionary<string, KVMSetting>();

        public static ClassKVMSetting GetInstance() => INSTANCE;

        /// <summary>The monitor's setting (the stored one, else a new one); null when there is no monitor.</summary>
        public KVMSetting GetKVMSetting(MonitorInfo info)
        {
            if (info == null)
                return null;
            DDMSettingParams dsp = MonitorInfo.GetDDMSettingParams(info);
            lock (_lock)
            {
                if (!_settings.TryGetValue(Key(dsp), out KVMSetting setting))
                {
                    if (!SettingsFile.Load<Dictionary<string, KVMSetting>>(FileName).TryGetValue(Key(dsp), out setting) || setting == null)
                        setting = new KVMSetting();
                    setting.dsp = dsp;
                    _settings[Key(dsp)] = setting;
                }
                return setting;
            }
        }

        internal void Save(KVMSetting setting)
        {
            lock (_lock)
            {
                Dictionary<string, KVMSetting> stored = SettingsFile.Load<Dictionary<string, KVMSetting>>(FileName);
                stored[Key(setting.dsp)] = setting;
                SettingsFile.Save(FileName, stored);
            }
        }

        private static string Key(DDMSettingParams dsp) => dsp.model + "_" + dsp.serviceTag;
    }
}
