/*
 * Signs request fields with HMAC-SHA512 and supplies random entropy strings for them. GenerateHmac
 * sorts the name/value pairs by key, joins them through the HashUnit format and hands the joined
 * text to ComputeHash. MakeRandomString draws its characters through SecureRandom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Platinum_DirectApi_Sample;
using Platinum_DirectApi_Sample.Properties;

namespace Platinum_DirectApi_Sample.Helper
{
    public class HmacGenerator
    {
        public static string GenerateHmac(string secretKey, Dictionary<string, string> nameValueCollection)
        {
            StringBuilder sb = new StringBuilder();

            // Keys are ordered with the default culture-sensitive string comparison, so the joined
            // text, and hence the signature, does not depend on dictionary insertion order.
            foreach (var key in nameValueCollection.Keys.OrderBy(x => x))
            {
                // A key whose lower-case form equals the RequestSignature resource is left out, so
                // a signature field never signs itself.
                if (key.ToLower() == Resources.RequestSignature) continue;
                sb.AppendFormat(Resources.HashUnit, key, nameValueCollection[key]);
            }

            // Any trailing '|' characters are stripped from the joined text before it is hashed.
            string hash = sb.ToString().TrimEnd(new char[] { '|' });
            return ComputeHash(secretKey, hash);
        }

        /// <summary>
        /// To compute secure hash value
        /// </summary>
        /// <param name="secretKey">Supplied from server</param>
        /// <param name="hash">concatenated delimited string</param>
        /// <returns>returns hash value</returns>
        public static string ComputeHash(string secretKey, string hash)
        {
            // The secret is upper-cased before UTF-8 encoding, so secrets that differ only in
            // letter case yield the same signature.
            var key = Encoding.UTF8.GetBytes(secretKey.ToUpper());
            var messageBytes = Encoding.UTF8.GetBytes(hash);

            string hashValue = string.Empty;

            using (var HMAC = new HMACSHA512(key))
            {
                var hashMessage = HMAC.ComputeHash(messageBytes);
                // The 64-byte SHA-512 MAC becomes an 88-character Base64 string.
                hashValue = Convert.ToBase64String(hashMessage);
            }

            return hashValue;
        }

        /// <summary>
        /// Generate random string
        /// </summary>
        /// <returns>returns random string</returns>
        public static string MakeRandomString()
        {
            SecureRandom secureRandom = null;
            try
            {
                secureRandom = new SecureRandom();

                StringBuilder builder = new StringBuilder();
                // Each of the RandomListIterativeCount iterations takes an index from SecureRandom
                // in 0..Length-1 and appends the RandomList entry at that index.
                for (int i = 0; i < Resources.RandomListIterativeCount; i++)
                {
                    int position = secureRandom.Next(0, Resources.RandomList.Length);
                    builder.Append(Resources.RandomList[position]);
                }
                return builder.ToString();
            }
            finally
            {
                // Disposal runs in finally, so the generator is released even if building the
                // string throws.
                secureRandom?.Dispose();
            }
        }
    }
}
