using System.Linq;
using global::VelbeBex.Utils;

namespace DDMextension.VelbeBex
{
    internal static class SKvmUiUtils
    {
        /// <summary>
        /// The id of the network the network KVM prefers (the first one up, those with a gateway
        /// first, as the core's local address takes); null when none is up.
        /// </summary>
        public static string GetPreferredNetwork() => NetworkUtils.GetInstance().GetAvailableNetworks().FirstOrDefault()?.Id;
    }
}
