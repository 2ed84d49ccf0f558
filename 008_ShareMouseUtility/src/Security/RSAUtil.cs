namespace ShareMouseUtility.Security
{
    using System.Security.Cryptography;

    /// <summary>
    /// Utility C# class to do RSA key (asymmetric) generation and the encryption and decryption operations
    /// </summary>
    internal static class RSAUtil
    {
        /// <summary>
        /// The caller owns and disposes the returned provider. A 4096-bit key with OAEP SHA-1 can
        /// encrypt at most 512 − 2 × 20 − 2 = 470 bytes.
        /// </summary>
        public static RSACryptoServiceProvider GenRsaKey() 
        {
            /*
             * [NOTE] Asymmetric encryption has a significantly higher cost and slower performance. The general usage is
             * to transfer the symmetric key (or the encryption result and iv variable) which is used to do symmetric encryption.
             */
            return new RSACryptoServiceProvider(4096);
        }

        /// <summary>
        /// The XML key replaces the one from the constructor, so the key size is taken from the
        /// imported key.
        /// </summary>
        public static RSACryptoServiceProvider setRSAKey(string publicKey)
        {
            RSACryptoServiceProvider rSA = new RSACryptoServiceProvider(4096);
            rSA.FromXmlString(publicKey);
            return rSA;
        }

        /// <summary>
        /// The padding must match Decrypt, which also uses OAEP SHA-1.
        /// </summary>
        public static byte[] Encrypt(byte[] bSK, RSACryptoServiceProvider rsa)
        {
            return rsa.Encrypt(bSK, RSAEncryptionPadding.OaepSHA1);
        }

        /// <summary>
        /// The XML must include the private key parameters, otherwise Decrypt throws a
        /// CryptographicException.
        /// </summary>
        public static byte[] Decrypt(byte[] bEncryptSK, string privatekey)
        {
            using (var rsa = new RSACryptoServiceProvider(4096))
            {
                rsa.FromXmlString(privatekey);
                return rsa.Decrypt(bEncryptSK, RSAEncryptionPadding.OaepSHA1);
            }
        }
    }
}
