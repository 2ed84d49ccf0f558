/*
 * Builds strings of a requested length, drawing each character independently from a resource
 * alphabet with the cryptographic random generator.
 */
using System.Linq;
using System.Security.Cryptography;
using Resources;

namespace App.Cluster
{
    /// <summary>
    /// Creates random strings from stored character sets.
    /// </summary>
    internal class RandomText
    {
        /// <summary>
        /// Private, so the class is used only through its static methods.
        /// </summary>
        private RandomText()
        {
        }

        public static string CreateRandomString(int length)
        {
            // Each repeated copy of the alphabet yields one uniformly random character, so length
            // zero gives an empty string.
            return new string((from charset in Enumerable.Repeat(StringResources.GetRandomTextAlphabet(), length) select charset[RandomNumberGenerator.GetInt32(charset.Length)]).ToArray());
        }

        public static string CreateRandomStringFromSet(int length)
        {
            // The range 0 to Length matches the single-argument draw above; only the alphabet
            // differs.
            return new string((from charset in Enumerable.Repeat(StringResources.GetRandomTextRangeAlphabet(), length) select charset[RandomNumberGenerator.GetInt32(0, charset.Length)]).ToArray());
        }
    }
}
