/*
 * Decides whether a file on disk is an acceptable signed binary, using three checks: a
 * WinVerifyTrust signature check, a certificate chain build with a match against one of two fixed
 * subjects, and a test that the file's folder equals a path from
 * BinaryCheckHelper.GetRegInstallPath. WINTRUST_FILE_INFO and UnmanagedPointer hold the unmanaged
 * memory that the WinVerifyTrust call reads. That memory is released when their using blocks end.
 * CheckIsValidDDM and CheckIsValidDDMService combine all three results and pass only when every
 * one holds.
 */
namespace ShareMouseUtility.Security
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Security.AccessControl;
    using System.Security.Cryptography.X509Certificates;
    using Serilog;
    using AllocMethod = App.Cluster.UnmanagedAllocationKind;
    internal class TrustedCaValidator
    {
        /// <summary>
        /// PreserveSig returns the raw status code and never throws. Zero means the signature was
        /// verified.
        /// </summary>
        [DllImport("Wintrust.dll", PreserveSig = true, SetLastError = false)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern uint WinVerifyTrust(IntPtr hWnd, IntPtr pgActionID, IntPtr pWinTrustData);

        /// <summary>
        /// Copies the action GUID and the trust data into unmanaged blocks, calls the native
        /// function, logs the outcome and returns the raw code unchanged.
        /// </summary>
        private static uint WinVerifyTrust(string fileName)
        {
            if (!File.Exists(fileName))
            {
                // A missing file gets a fixed nonzero code without calling the API, so IsTrusted
                // returns false for it.
                return 0x0000400F;
            }

            Guid wintrust_action_generic_verify_v2 = new Guid("{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}");
            uint result = 0;
            // The unmanaged blocks must outlive the native call. The using blocks dispose them in
            // reverse order only after WinVerifyTrust returns.
            using (WINTRUST_FILE_INFO wintrust_file_info = new WINTRUST_FILE_INFO(fileName, Guid.Empty))
            using (UnmanagedPointer guidPtr = new UnmanagedPointer(Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid))), AllocMethod.HGlobal))
            using (UnmanagedPointer wvtDataPtr = new UnmanagedPointer(Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_DATA))), AllocMethod.HGlobal))
            {
                using WINTRUST_DATA wintrust_data = new WINTRUST_DATA(wintrust_file_info);
                IntPtr pGuid = guidPtr;
                IntPtr pData = wvtDataPtr;
                // This copies the GUID and the data struct into the blocks whose addresses are
                // passed to the API.
                Marshal.StructureToPtr(wintrust_action_generic_verify_v2, pGuid, true);
                Marshal.StructureToPtr(wintrust_data, pData, true);
                // No window handle is passed.
                result = WinVerifyTrust(IntPtr.Zero, pGuid, pData);
            }
            if (result == 0)
            {
                Log.Debug($"Succeeded in verify signature certificate of '{fileName}'.");
            }
            else
            {
                Log.Debug($"Failed to verify signature certificate of '{fileName}'. WinVerifyTrust result={result}");
            }
            return result;
        }
        /// <summary>
        /// Returns true only for a zero result.
        /// </summary>
        public static bool IsTrusted(string fileName)
        {
            return WinVerifyTrust(fileName) == 0;
        }

        /// <summary>
        /// First maps cnName to the expected subject string. Any name other than the two accepted
        /// ones returns false before any certificate is read.
        /// </summary>
        public static bool IsValidCN(string filePath, string cnName)
        {
            if (!File.Exists(filePath))
            {
                Log.Debug($"File not found");
                return false;
            }
            string subject = "";
            switch (cnName)
            {
                case "Torritix":
                    subject = "CN=Torritix Inc";
                    break;
                case "Ralrivo":
                    subject = "CN=Ralrivo Corporation, O=Ralrivo Corporation";
                    break;
                default:
                    return false;
            }

            X509Certificate2 cert;
            try
            {
                // Reads the signer certificate from the file's embedded signature. An unsigned
                // file makes this throw, and the catch turns that into false.
                cert = new X509Certificate2(X509Certificate2.CreateFromSignedFile(filePath));
            }
            catch (Exception ex)
            {
                Log.Error($"No digital signature found: " + ex.Message);
                return false;
            }

            // This first attempt checks revocation online for the whole chain, allows up to one
            // minute for URL retrieval and ignores expired certificates.
            X509Chain chain = new X509Chain
            {
                ChainPolicy =
                {
                    RevocationFlag = X509RevocationFlag.EntireChain,
                    RevocationMode = X509RevocationMode.Online,
                    UrlRetrievalTimeout = new TimeSpan(0, 1, 0),
                    VerificationFlags = X509VerificationFlags.IgnoreNotTimeValid
                }
            };

            // Only a chain that builds goes on to the subject comparison.
            if (chain.Build(cert))
            {
                Log.Debug($"Publisher Information : {cert.SubjectName.Name}");
                Log.Debug($"Valid From: {cert.GetEffectiveDateString()}");
                Log.Debug($"Valid To: {cert.GetExpirationDateString()}");
                Log.Debug($"Issued By: {cert.Issuer}");
                // Spaces are removed from both strings before each name part is compared, so spacing in
                // the distinguished name does not matter. Every expected part must equal a whole
                // part of the subject.
                if (SubjectMatches(cert, subject))
                {
                    return true;
                }
                Log.Debug($"Certificate does not contain required {cnName} information (Online)");
            }
            else
            {
                Log.Debug($"Chain Not Valid (certificate is self-signed) (Online)");

                // This fallback checks revocation offline only and ignores several
                // unknown-revocation and nesting-time conditions. Unlike the first attempt, it
                // does not pass IgnoreNotTimeValid.
                X509Chain chain2 = new X509Chain
                {
                    ChainPolicy =
                    {
                        RevocationFlag = X509RevocationFlag.EntireChain,
                        RevocationMode = X509RevocationMode.Offline,
                        VerificationFlags = X509VerificationFlags.IgnoreCtlNotTimeValid
                        | X509VerificationFlags.IgnoreNotTimeNested
                        | X509VerificationFlags.IgnoreEndRevocationUnknown
                        | X509VerificationFlags.IgnoreCtlSignerRevocationUnknown
                        | X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown
                    }
                };
                if (chain2.Build(cert))
                {
                    Log.Debug($"Publisher Information : {cert.SubjectName.Name}");
                    Log.Debug($"Valid From: {cert.GetEffectiveDateString()}");
                    Log.Debug($"Valid To: {cert.GetExpirationDateString()}");
                    Log.Debug($"Issued By: {cert.Issuer}");

                    if (SubjectMatches(cert, subject))
                    {
                        return true;
                    }
                    Log.Debug($"Certificate does not contain required {cnName} information (Offline)");
                }
                else
                {
                    Log.Debug($"Chain Not Valid (certificate is self-signed) (Offline)");
                }
            }
            // Reached when neither chain builds or when a built chain's subject does not match.
            return false;
        }

        /// <summary>
        /// Decodes the certificate subject with one name part per line. Each comma-separated part
        /// of the expected subject must then appear among those lines, and extra parts in the
        /// certificate are allowed. For example, an expected "CN=A B, O=C" becomes "CN=AB" and
        /// "O=C". Both match lines "CN=A B", "O=C" and "C=US", so the result is true. The
        /// comparison is ordinal and case-sensitive.
        /// </summary>
        private static bool SubjectMatches(X509Certificate2 cert, string subject)
        {
            string[] actual = cert.SubjectName.Decode(X500DistinguishedNameFlags.UseNewLines)
                .Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string part in subject.Split(','))
            {
                string expected = part.Replace(" ", "");
                bool found = false;
                foreach (string rdn in actual)
                {
                    if (rdn.Replace(" ", "").Equals(expected))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// All three checks always run, and IsValidCN may read the certificate twice. The folder
        /// comparison is an exact string match, so different letter case or a trailing separator
        /// makes it fail.
        /// </summary>
        public static bool CheckIsValidDDM(string ddmpath)
        {
            bool isTrusted = IsTrusted(ddmpath);
            bool hasValidCN = IsValidCN(ddmpath, "Torritix") || IsValidCN(ddmpath, "Ralrivo");
            string inspath = Path.GetDirectoryName(ddmpath);
            return (BinaryCheckHelper.GetRegInstallPath().Equals(inspath)) && hasValidCN && isTrusted;

        }
        public static bool CheckIsValidDDMService(string servicePath, string subdirPath)
        {

            bool isTrusted = IsTrusted(servicePath);
            bool hasValidCN = IsValidCN(servicePath, "Torritix") || IsValidCN(servicePath, "Ralrivo");
            string inspath = Path.GetDirectoryName(servicePath);
            // Example: an install path "D:\App" with subdir "svc" gives "D:\App\svc". A service at
            // "D:\App\svc\x.exe" then passes the folder test.
            string combinedPath = Path.Combine(BinaryCheckHelper.GetRegInstallPath(), subdirPath);
            return combinedPath.Equals(inspath) && hasValidCN && isTrusted;
        }
    }
    /// <summary>
    /// Laid out for the native call. cbStruct holds the struct's own marshalled size.
    /// pgKnownSubject is allocated only for a non-empty GUID, and the only caller shown passes
    /// Guid.Empty, so it stays zero.
    /// </summary>
    internal struct WINTRUST_FILE_INFO : IDisposable //struct for WinVerifyTrust
    {
        public uint cbStruct;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pcwszFilePath;
        public IntPtr hFile;
        public IntPtr pgKnownSubject;

        public WINTRUST_FILE_INFO(string fileName, Guid subject)
        {
            cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO));
            pcwszFilePath = fileName;
            if (subject != Guid.Empty)
            {
                pgKnownSubject = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid)));
                Marshal.StructureToPtr(subject, pgKnownSubject, true);
            }
            else
            {
                pgKnownSubject = IntPtr.Zero;
            }
            hFile = IntPtr.Zero;
        }
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Frees the GUID block only when one was allocated.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (pgKnownSubject != IntPtr.Zero)
            {
                Marshal.DestroyStructure(pgKnownSubject, typeof(Guid));
                Marshal.FreeHGlobal(pgKnownSubject);
            }
        }
    }
    /// <summary>
    /// Owns one unmanaged block and frees it with the release call that matches how it was
    /// allocated. The finalizer frees it if Dispose is never called.
    /// </summary>
    internal sealed class UnmanagedPointer : IDisposable
    { //method for WinVerifyTrust memory buffer

        private IntPtr m_ptr;
        private AllocMethod m_meth;

        internal UnmanagedPointer(IntPtr ptr, AllocMethod method)
        {
            m_meth = method;
            m_ptr = ptr;
        }

        ~UnmanagedPointer()
        {
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            if (m_ptr != IntPtr.Zero)
            {
                if (m_meth == AllocMethod.HGlobal)
                {
                    Marshal.FreeHGlobal(m_ptr);
                }
                else if (m_meth == AllocMethod.CoTaskMem)
                {
                    Marshal.FreeCoTaskMem(m_ptr);
                }
                // Zeroing the pointer makes a second Dispose do nothing.
                m_ptr = IntPtr.Zero;
            }
            if (disposing)
            {
                // After an explicit Dispose the finalizer is no longer needed.
                GC.SuppressFinalize(this);
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Lets the wrapper be passed where an IntPtr is expected. After Dispose this yields zero.
        /// </summary>
        public static implicit operator IntPtr(UnmanagedPointer ptr)
        {
            return ptr.m_ptr;
        }
    }
}
