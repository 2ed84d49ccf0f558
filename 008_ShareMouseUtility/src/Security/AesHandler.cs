/*
 * Holds one AES session key shared by both ends of an RSA key exchange. EncryptSessionKey creates
 * a random AES key, RSA-encrypts its raw bytes with the given public key and returns them. It then
 * replaces the key with the SHA-256 of those bytes and the IV with the first 16 bytes of that same
 * hash. DecryptSessionKey RSA-decrypts the raw bytes with the private key and applies the same
 * derivation, so both ends hold equal key and IV. Encrypt and Decrypt return empty strings until
 * one of these calls has succeeded.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using System.Security.Cryptography;

namespace ShareMouseUtility.Security
{
    public class AesHandler
    {
        /// <summary>
        /// Null until a key call succeeds, and set back to null whenever one fails.
        /// </summary>
        private Aes _aesKey;

        public AesHandler()
        {
            _aesKey = null;
        }

        public byte[] EncryptSessionKey(string publicKey) 
        {
            try
            {
                byte[] result;
                using (RSACryptoServiceProvider rsaPub = RSAUtil.setRSAKey(publicKey))
                {
                    // The new AES object only serves as a container; its random key is sent below
                    // and then replaced.
                    _aesKey = AESUtil.NewAes(AESUtil.RandomString(8)); 
                    // The raw key goes to the peer before derivation; the peer repeats the same
                    // derivation in DecryptSessionKey.
                    result = RSAUtil.Encrypt(_aesKey.Key, rsaPub);

                    using (var DeriveKeyHash256 = SHA256.Create())
                    {
                        byte[] derivedAESKey = DeriveKeyHash256.ComputeHash(_aesKey.Key);
                        // navie way to get 128bit IV
                        byte[] derivedIVSaltHistory = DeriveKeyHash256.ComputeHash(_aesKey.Key);
                        byte[] iv128 = derivedIVSaltHistory.Take(16).ToArray();

                        _aesKey.KeySize = 256;
                        _aesKey.Key = derivedAESKey;
                        _aesKey.IV = iv128;
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                Serilog.Log.Error("Encrypt session key failed, " + e.Message);
                _aesKey = null;
                return null;                    
            }
        }

        public bool DecryptSessionKey(byte[] encryptedKey, string privateKey) 
        {
            try
            {
                // A fresh container whose key is overwritten at once by the decrypted raw key,
                // which must have a valid AES key length.
                _aesKey = AESUtil.NewAes(AESUtil.RandomString(8));                
                _aesKey.Key = RSAUtil.Decrypt(encryptedKey, privateKey);
                using (var DeriveKeyHash256 = SHA256.Create())
                {
                    // Same derivation as EncryptSessionKey, so both sides end with identical key
                    // and IV.
                    byte[] derivedAESKey = DeriveKeyHash256.ComputeHash(_aesKey.Key);
                    byte[] derivedIVSaltHistory = DeriveKeyHash256.ComputeHash(_aesKey.Key);
                    // navie way to get 128bit IV
                    byte[] iv128 = derivedIVSaltHistory.Take(16).ToArray();
                    _aesKey.KeySize = 256;
                    _aesKey.Key = derivedAESKey;
                    _aesKey.IV = iv128;
                }
                return true;
            }
            catch (Exception e)
            {
                Serilog.Log.Error("Decrypt session key failed, " + e.Message);
                _aesKey = null;
                return false;
            }
        }

        /// <summary>
        /// Returns an empty string while no session key exists; AESUtil already catches its own
        /// errors.
        /// </summary>
        public string Encrypt(string message) 
        {
            try
            {
                if (_aesKey == null)
                    return String.Empty;

                return AESUtil.aesEncryptBase64(message, _aesKey);
            }
            catch (Exception e)
            {
                Serilog.Log.Error("Encrypt message failed, " + e.Message);
                return String.Empty;
            }
        }

        public string Decrypt(string message) 
        {
            try
            {
                if (_aesKey == null)
                    return String.Empty;

                return AESUtil.aesDecryptBase64(message, _aesKey);
            }
            catch (Exception e)
            {
                Serilog.Log.Error("Decrypt message failed, " + e.Message);
                return String.Empty;
            }
        }
    }
}
