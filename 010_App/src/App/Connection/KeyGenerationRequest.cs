using System;
using System.Security.Cryptography;

namespace App.Connection
{
    /// <summary>
    /// One RSA key kept in a Windows CAPI key container: its SSH key type, its length and the
    /// container that holds it (per user, or in the machine store).
    /// </summary>
    internal class KeyGenerationRequest
    {
        public string Type { get; }
        public int Bits { get; }
        public string ContainerName { get; }
        public bool MachineKeyStore { get; init; }

        public KeyGenerationRequest(string type, int bits, string containerName)
        {
            Type = type;
            Bits = bits;
            ContainerName = containerName;
        }

        /// <summary>
        /// An RSA type selects the full RSA provider; opening the container makes the key on
        /// first use and keeps it.
        /// </summary>
        public CspParameters CreateCspParameters()
        {
            var cspParameters = new CspParameters { KeyContainerName = ContainerName };
            if (Type.Contains("rsa", StringComparison.OrdinalIgnoreCase))
                cspParameters.ProviderType = 1; // PROV_RSA_FULL
            if (MachineKeyStore)
                cspParameters.Flags |= CspProviderFlags.UseMachineKeyStore;
            return cspParameters;
        }
    }
}
