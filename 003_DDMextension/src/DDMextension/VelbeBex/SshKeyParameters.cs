/*
 * Holds an SSH key's type, size, container name and key-store choice, and maps them onto
 * CspParameters for a Windows cryptographic service provider.
 */
using System;
using System.Security.Cryptography;

namespace DDMextension.VelbeBex;

internal class SshKeyParameters
{
    public string Type { get; }
    public int Bits { get; }
    public string ContainerName { get; }
    public bool MachineKeyStore { get; }

    /// <summary>
    /// This overload places the key container in the per-user store.
    /// </summary>
    public SshKeyParameters(string type, int bits, string containerName)
    {
        Type = type;
        Bits = bits;
        ContainerName = containerName;
        MachineKeyStore = false;
    }
    public SshKeyParameters(string type, int bits, string containerName, bool machineKeyStore)
    {
        Type = type;
        Bits = bits;
        ContainerName = containerName;
        MachineKeyStore = machineKeyStore;
    }

    public CspParameters ToCspParameters()
    {
        var cspParams = new CspParameters { KeyContainerName = ContainerName };
        // The match is a case-insensitive substring test, so "ssh-rsa" or "RSA" both qualify;
        // other types keep the constructor's default provider type.
        if (Type.Contains("rsa", StringComparison.OrdinalIgnoreCase))
            cspParams.ProviderType = 1; // PROV_RSA_FULL
        // Without this flag, the container is opened in the current user's key store.
        if (MachineKeyStore)
            cspParams.Flags |= CspProviderFlags.UseMachineKeyStore;
        return cspParams;
    }
}
