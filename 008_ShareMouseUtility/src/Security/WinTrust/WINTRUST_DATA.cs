namespace ShareMouseUtility.Security
{
    using System;
    using System.Runtime.InteropServices;
    using App.Cluster;

    /// <summary>
    /// The WINTRUST_DATA layout passed to WinVerifyTrust: verify one file, no UI, no revocation
    /// check (the chain is checked by TrustedCaValidator.IsValidCN). pFile points at an unmanaged
    /// copy of the file info, freed by Dispose.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct WINTRUST_DATA : IDisposable
    {
        public uint cbStruct;
        public IntPtr pPolicyCallbackData;
        public IntPtr pSIPClientData;
        public TrustUiOptions dwUIChoice;
        public ChainPolicyScope fdwRevocationChecks;
        public TrustSubjectKind dwUnionChoice;
        public IntPtr pFile;
        public TrustCacheAction dwStateAction;
        public IntPtr hWVTStateData;
        public IntPtr pwszURLReference;
        public TrustProviderFlags dwProvFlags;
        public TrustActionType dwUIContext;
        public IntPtr pSignatureSettings;

        public WINTRUST_DATA(WINTRUST_FILE_INFO fileInfo)
        {
            cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_DATA));
            pPolicyCallbackData = IntPtr.Zero;
            pSIPClientData = IntPtr.Zero;
            dwUIChoice = TrustUiOptions.NoUI;
            fdwRevocationChecks = ChainPolicyScope.None;
            dwUnionChoice = TrustSubjectKind.File;
            pFile = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_FILE_INFO)));
            Marshal.StructureToPtr(fileInfo, pFile, false);
            dwStateAction = TrustCacheAction.Ignore;
            hWVTStateData = IntPtr.Zero;
            pwszURLReference = IntPtr.Zero;
            dwProvFlags = TrustProviderFlags.RevocationCheckNone;
            dwUIContext = TrustActionType.Execute;
            pSignatureSettings = IntPtr.Zero;
        }

        public void Dispose()
        {
            if (pFile != IntPtr.Zero)
            {
                Marshal.DestroyStructure(pFile, typeof(WINTRUST_FILE_INFO));
                Marshal.FreeHGlobal(pFile);
                pFile = IntPtr.Zero;
            }
        }
    }
}
