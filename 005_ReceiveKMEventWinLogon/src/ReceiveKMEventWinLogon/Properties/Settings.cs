using System.Configuration;

namespace ReceiveKMEventWinLogon.Properties
{
    /// <summary>
    /// The logon-screen program's own settings (the user.config of its account).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LocalClientId
        {
            get => (string)this[nameof(LocalClientId)];
            set => this[nameof(LocalClientId)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LocalSystemClientId
        {
            get => (string)this[nameof(LocalSystemClientId)];
            set => this[nameof(LocalSystemClientId)] = value;
        }

        /// <summary>"true" when the network KVM runs on the logon screen.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("false")]
        public string isNetworkKVMOn
        {
            get => (string)this[nameof(isNetworkKVMOn)];
            set => this[nameof(isNetworkKVMOn)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string AuthenticationKeyExpiryDate
        {
            get => (string)this[nameof(AuthenticationKeyExpiryDate)];
            set => this[nameof(AuthenticationKeyExpiryDate)] = value;
        }
    }
}
