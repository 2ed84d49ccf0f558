using System.Net;
using System.Net.NetworkInformation;

namespace VelbeBex;

/// <summary>
/// A client found on the network; only plain fields with no checks.
/// </summary>
public class FoundClient
{
    public string ClusterId;

    public string ClientId;

    public IPAddress IpAddress;

    /// <summary>
    /// Online status
    /// </summary>
    public bool IsOnline = false;

    /// <summary>
    /// Same physical monitor as us.
    /// </summary>
    public bool IsSameMoniter = false;
}
