using System.Security.Cryptography;
using System.Text;
using Resources;

namespace App.Cluster
{
    /// <summary>
    /// Represents a helper class for SHA256 hashing strings.
    /// </summary>
    internal class Sha256Hasher
    {
        /// <summary>
        /// Computes the SHA256 hash of the input string and returns it as a hexadecimal string.
        /// </summary>
        /// <param name="input">The input string to compute the hash from.</param>
        /// <returns>The hexadecimal SHA256 hash of the input string.</returns>
        public static string ComputeSha256Hex(string input)
        {
            StringBuilder stringBuilder = new StringBuilder();
            using (SHA256 sha256 = SHA256.Create())
            {
                Encoding encoding = Encoding.UTF8;
                // UTF-8 bytes are hashed, so the same text always yields the same 32-byte digest
                // regardless of platform code page.
                foreach (byte hashByte in sha256.ComputeHash(encoding.GetBytes(input)))
                {
                    // Each byte is appended as formatted by the stored format string; a two-digit
                    // lowercase hex format would give a 64-character result.
                    stringBuilder.Append(hashByte.ToString(StringResources.GetString118()));
                }
            }

            // The builder stays empty only if no bytes are hashed, which SHA-256 never produces,
            // even for an empty input.
            return stringBuilder.ToString();
        }
    }
}
