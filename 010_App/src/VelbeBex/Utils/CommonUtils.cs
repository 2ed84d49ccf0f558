using System;
using System.Text;

namespace VelbeBex.Utils
{
    public static class CommonUtils
    {
        /// <summary>
        /// A position of the multiple-displays chain or of a single display's PbP windows: 0 to 3.
        /// </summary>
        public static bool IsValidPosition(int position) => position >= 0 && position < Common.Cluster.MAX_CLIENTS;

        /// <summary>
        /// The UTF-8 bytes of the text as lowercase hex; the PIN is hashed in this form on both
        /// sides of a pairing.
        /// </summary>
        public static string GetHex_5(string text)
        {
            return Convert.ToHexString(Encoding.UTF8.GetBytes(text ?? string.Empty)).ToLowerInvariant();
        }
    }
}
