using System;
using System.Text;

namespace VelbeBex.Utils
{
    internal static class CommonUtils
    {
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
