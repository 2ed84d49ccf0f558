using System;
using System.Security.Cryptography;

using Renci.SshNet;
using Renci.SshNet.Security;
using Renci.SshNet.Security.Cryptography;

using App.Cluster;
using Resources;

namespace App.Connection
{
    internal class RsaKeyHelper
    {
        private RsaKeyHelper()
        {
        }

        public static void ExportPublicKeys(KeyGenerationRequest[] requests)
        {
            foreach (KeyGenerationRequest request in requests)
            {
                ExportPublicKey(request);
            }
        }

        public static string ExportPublicKey(KeyGenerationRequest request)
        {
            string publicKey = string.Empty;
            try
            {
                if (request.Type.Contains(StringResources.GetString455(), StringComparison.OrdinalIgnoreCase))
                {
                    using (var rsa = new RSACryptoServiceProvider(request.Bits, request.CreateCspParameters()))
                    {
                        var keyPair = new Microsoft.DevTunnels.Ssh.Algorithms.Rsa.KeyPair(request.Bits);
                        keyPair.ImportParameters(rsa.ExportParameters(false));
                        publicKey = keyPair.GetPublicKeyBytes(request.Type).ToBase64();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e, StringResources.GetString456());
            }
            return publicKey;
        }

        public static IPrivateKeySource CreatePrivateKeySource(KeyGenerationRequest request)
        {
            IPrivateKeySource keySource = null;
            try
            {
                if (request.Type.Contains(StringResources.GetString455(), StringComparison.OrdinalIgnoreCase))
                {
                    using (var rsa = new RSACryptoServiceProvider(request.Bits, request.CreateCspParameters()))
                    {
                        var rsaKey = new RsaKey(rsa.ExportRSAPrivateKey());
                        var signature = new RsaDigitalSignature(rsaKey, HashAlgorithmName.SHA256);
                        keySource = new RsaPrivateKeySource(rsaKey, StringResources.GetString457(), signature);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e, StringResources.GetString458());
            }
            return keySource;
        }

        public static string ExportCspBlob(KeyGenerationRequest request)
        {
            string cspBlob = string.Empty;
            try
            {
                if (request.Type.Contains(StringResources.GetString455(), StringComparison.OrdinalIgnoreCase))
                {
                    using (var rsa = new RSACryptoServiceProvider(request.Bits, request.CreateCspParameters()))
                    {
                        cspBlob = Convert.ToBase64String(rsa.ExportCspBlob(true));
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e, StringResources.GetString459());
            }
            return cspBlob;
        }

        public static RSAParameters ExportRsaParameters(KeyGenerationRequest request)
        {
            RSAParameters parameters = default(RSAParameters);
            try
            {
                if (request.Type.Contains(StringResources.GetString455(), StringComparison.OrdinalIgnoreCase))
                {
                    using (var rsa = new RSACryptoServiceProvider(request.Bits, request.CreateCspParameters()))
                    {
                        parameters = rsa.ExportParameters(true);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e, StringResources.GetString460());
            }
            return parameters;
        }

        public static void ClearKeyContainers(KeyGenerationRequest[] requests)
        {
            foreach (KeyGenerationRequest request in requests)
            {
                try
                {
                    if (request.Type.Contains(StringResources.GetString455(), StringComparison.OrdinalIgnoreCase))
                    {
                        using (var rsa = new RSACryptoServiceProvider(request.Bits, request.CreateCspParameters()))
                        {
                            rsa.PersistKeyInCsp = false;
                            rsa.Clear();
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e, StringResources.GetString461());
                }
            }
        }
    }
}
