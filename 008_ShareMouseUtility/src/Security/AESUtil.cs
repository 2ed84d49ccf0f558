/*
 * Helpers that build an AES-256 object and move strings through it as Base64. NewAes derives the
 * key and IV with PBKDF2 (SHA-256, 100000 iterations) from the given salt and a new random GUID
 * each call. RandomString builds the salts AesHandler passes in. The encrypt and decrypt helpers
 * log any error and return an empty string instead of throwing.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace ShareMouseUtility.Security
{
    public static class AESUtil
    {
        public static Aes NewAes(string salt) 
        {
            if (salt == null) 
            {
                throw new ArgumentNullException(nameof(salt));
            }

            // The salt's ASCII bytes become the PBKDF2 salt; Rfc2898DeriveBytes rejects salts
            // under 8 bytes, and AesHandler passes exactly 8 characters.
            byte[] bytesToBeEncrypted = System.Text.Encoding.ASCII.GetBytes(salt);
            var pwdBytes = new Rfc2898DeriveBytes(Guid.NewGuid().ToString("D"), bytesToBeEncrypted, 100000, HashAlgorithmName.SHA256);
            Aes aes = Aes.Create();
            aes.KeySize = 256;
            // The key (32 bytes) is taken first, then the IV (BlockSize 128 bits, so 16 bytes), in
            // order from the same derived stream.
            aes.Key = pwdBytes.GetBytes(aes.KeySize / 8); // 256 bit AES Key
            aes.IV = pwdBytes.GetBytes(aes.BlockSize / 8);
            return aes;
        }

        /// <summary>
        /// Each character is drawn on its own from the 26 letters and 10 digits.
        /// </summary>
        public static string RandomString(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            return new string(Enumerable.Repeat(chars, length)
              .Select(s => s[GetNextRandomValue(0, s.Length)]).ToArray());
        }

        /// <summary>
        /// Returns a value in [min, max) from 4 cryptographic random bytes. Example: min 0, max 36
        /// and a random int of 1000 give 1000 % 36 = 28, the index of '2' in the alphabet. Math.Abs
        /// throws for int.MinValue, and the catch then leaves min.
        /// </summary>
        private static int GetNextRandomValue(int min, int max)
        {
         	int value = min;
            using(System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                byte[] randomNumber = new byte[4];
                rng.GetBytes(randomNumber);
                try
                {
                    value = Math.Abs(BitConverter.ToInt32(randomNumber, 0)) % (max - min) + min;
                }
                catch
                {
                }
            }
            return value;
        }        

        /// <summary>
        /// Disposing the StreamWriter closes the CryptoStream, which writes the final padded block,
        /// so the buffer is read only after that using block ends.
        /// </summary>
        public static string aesEncryptBase64(string SourceStr, Aes aes)
        {
            string encrypt = "";
            try
            {
                using (MemoryStream mStream = new MemoryStream())
                {
                    using (CryptoStream cStream = new CryptoStream(mStream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        using (StreamWriter sw = new StreamWriter(cStream))
                        {
                            sw.Write(SourceStr);
                        }
                        encrypt = Convert.ToBase64String(mStream.ToArray());
                    }
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e.ToString());
            }

            return encrypt;
        }

        /// <summary>
        /// Reverses aesEncryptBase64 with the same key and IV; bad Base64, a wrong key or a padding
        /// error is logged and gives an empty string.
        /// </summary>
        public static string aesDecryptBase64(string SourceStr, Aes aes)
        {
            string decrypt = "";
            try
            {
                using (MemoryStream mStream = new MemoryStream(Convert.FromBase64String(SourceStr)))
                {
                    using (CryptoStream cStream = new CryptoStream(mStream, aes.CreateDecryptor(), CryptoStreamMode.Read))
                    {
                        using (StreamReader sr = new StreamReader(cStream))
                        {
                            decrypt = sr.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e.ToString());
            }
            return decrypt;
        }
    }
}
