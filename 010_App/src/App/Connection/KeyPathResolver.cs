using VelbeBex;

namespace App.Connection
{
    /// <summary>
    /// Where the key files live: the user's trust files in the authentication user folder, the
    /// machine key and its trust files in the authentication system folder (OpenSSH file names).
    /// </summary>
    internal class KeyPathResolver
    {
        private readonly ISKvmSettings _settings;

        public KeyPathResolver(ISKvmSettings settings)
        {
            _settings = settings;
        }

        public string GetAuthorizedKeysFilePath() => Path.Combine(_settings.AuthenticationUserFolder, "authorized_keys");

        public string GetKnownHostsFilePath() => Path.Combine(_settings.AuthenticationUserFolder, "known_hosts");

        public string GetMachineAuthorizedKeysFilePath() => Path.Combine(_settings.AuthenticationSystemFolder, "authorized_keys");

        public string GetMachineKnownHostsFilePath() => Path.Combine(_settings.AuthenticationSystemFolder, "known_hosts");

        public string GetMachineKeyFilePath() => Path.Combine(_settings.AuthenticationSystemFolder, "id_rsa");

        public string GetMachinePublicKeyFilePath() => Path.Combine(_settings.AuthenticationSystemFolder, "id_rsa.pub");
    }
}
