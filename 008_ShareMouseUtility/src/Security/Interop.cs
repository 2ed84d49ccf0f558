namespace ShareMouseUtility.Security
{
    using Microsoft.Win32.SafeHandles;
    using System;
    using System.Runtime.InteropServices;
    using System.Text;


    /// <summary>
    /// These are P/Invoke declarations for the Win32 calls used by the file checks. SetLastError
    /// lets callers read the Win32 error with Marshal.GetLastWin32Error.
    /// </summary>
    internal class Interop
    {
        /// <summary>
        /// [Visibility] Internal
        /// This function is used to instantiate a safe file handle
        /// <param name="lpFileName">[MSDN][in] Pointer to a null-terminated string that specifies the name of the object (file, stream, and so on) to be created or opened. </param>
        /// <param name="dwDesiredAccess">[MSDN][in] Either one of following three is applicable (for more details on these 'access right' -> https://docs.microsoft.com/en-us/windows/win32/fileio/file-access-rights-constants
        ///     0 This value is used to query file attributes which can be applied to device and file. By this, callers can check for the existence of the file or device without opening a specific device or file, and callers can query file attributes without requesting read or write access.
        ///     GENERIC_READ Specify read access indicating that both SYNCHRONIZE (Required to wait for the object to be in the signaled state) and FILE_READ_ATTRIBUTES (Read file attributes (for example, date or time)) are on
        ///     GENERIC_WRITE Specify write access indicating that FILE_WRITE_ATTRIBUTES (Write file attributes) and FILE_WRITE_EA (Write extended attributes) and SYNCHRONIZE (Required to wait for the object to be in the signaled state) are on
        /// </param>
        /// <param name="dwShareMode">[MSDN][in] The requested sharing mode of the file or device.</param>
        /// <param name="lpSecurityAttributes">[MSDN][in, optional] pointer to a SECURITY_ATTRIBUTES structure that contains an optional security | Not used here.</param>
        /// <param name="dwCreationDisposition">The action to take on files that exist, and which action to take when files do not exist</param>
        /// <param name="dwFlagsAndAttributes">[MSDN][in] The file or device attributes and flags, FILE_ATTRIBUTE_NORMAL being the most common default value for files.</param>
        /// <param name="hTemplateFile">[MSDN][in] A valid handle to a template file with the GENERIC_READ access right. The template file supplies file attributes and EA for the file being created.</param>
        /// <returns>[MSDN][out] If the function succeeds, the return value is an open handle to the specified file, device, named pipe, or mail slot.</returns>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode,
                                                         IntPtr lpSecurityAttributes, uint dwCreationDisposition,
                                                         uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        /// <summary>
        /// [Visibility] Internal
        /// </summary>
        /// <param name="hDevice">[MSDN][in] A handle to the device on which the operation is to be performed. The device is typically a volume, directory, file, or stream. To retrieve a device handle, use the CreateFile function. For asynchronous operation, this handle should be created with FILE_FLAG_OVERLAPPED.</param>
        /// <param name="dwIoControlCode">[MSDN][in] The control code for the operation. This value identifies the specific operation to be performed and the type of device on which to perform it. Refer to https://docs.microsoft.com/en-us/windows/win32/api/winioctl/ for the available Operations - by taking FSCTL_GET_REPARSE_POINT as instance (https://docs.microsoft.com/en-us/windows/win32/api/winioctl/ni-winioctl-fsctl_get_reparse_point)</param>
        /// <param name="lpInBuffer">[MSDN][in, optional] A pointer to the input buffer that contains the data required to perform the operation. The format of this data depends on the value of the dwIoControlCode parameter. By taking FSCTL_GET_REPARSE_POINT as instance, this buffer is not used and should be null.</param>
        /// <param name="nInBufferSize">[MSDN][in] The size of the input buffer, in bytes. The format of this data depends on the value of the dwIoControlCode parameter.</param>
        /// <param name="lpOutBuffer">[MSDN][out, optional] A pointer to the output buffer that is to receive the data returned by the operation.</param>
        /// <param name="nOutBufferSize">[MSDN][in] The size of the output buffer, in bytes.</param>
        /// <param name="lpBytesReturned">[MSDN][out, optional] A pointer to a variable that receives the size, in bytes, of the data stored in the output buffer.</param>
        /// <param name="lpOverlapped">[MSDN][in, out, optional] A pointer to an OVERLAPPED structure.</param>
        /// <returns></returns>
        /// <remarks> More @ https://docs.microsoft.com/en-us/windows/win32/api/ioapiset/nf-ioapiset-deviceiocontrol</remarks>

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern bool DeviceIoControl([In] SafeFileHandle hDevice, [In] uint dwIoControlCode,
                                                    [In] IntPtr lpInBuffer, [In] uint nInBufferSize, [Out] IntPtr lpOutBuffer,
                                                    [In] uint nOutBufferSize, out int lpBytesReturned, [In] IntPtr lpOverlapped);

        /// <summary>
        /// [Visibility] Internal
        /// </summary>
        /// <param name="hFile"></param>
        /// <param name="lpFileInformation"></param>
        /// <returns></returns>
        /// <remarks> More @ https://docs.microsoft.com/en-us/windows/win32/api/fileapi/nf-fileapi-getfileinformationbyhandle </remarks>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool GetFileInformationByHandle(SafeFileHandle hFile,
                                        out BY_HANDLE_FILE_INFORMATION lpFileInformation);
        // Information about a file or directory @ https://docs.microsoft.com/fr-fr/windows/win32/api/fileapi/ns-fileapi-by_handle_file_information
        public struct BY_HANDLE_FILE_INFORMATION
        {
            /// <summary>
            /// The field order and types must match the native structure exactly, because it is
            /// filled by position.
            /// </summary>
            public uint FileAttributes;
            public FILETIME CreationTime;
            public FILETIME LastAccessTime;
            public FILETIME LastWriteTime;
            public uint VolumeSerialNumber;
            public uint FileSizeHigh;
            public uint FileSizeLow;
            /// <summary>
            /// The number of hard links that name this file. A value above 1 is what SecureFileUtil
            /// reports as a hard link.
            /// </summary>
            public uint NumberOfLinks; // useful when considering hardlink, mentioned in https://devblogs.microsoft.com/oldnewthing/20071213-00/?p=24283
            public uint FileIndexHigh;
            public uint FileIndexLow;
        }

        /// <summary>
        /// Contains a 64-bit value representing the number of 100-nanosecond intervals since January 1, 1601 (UTC).
        /// Defined @ `https://docs.microsoft.com/fr-fr/windows/win32/api/minwinbase/ns-minwinbase-filetime`
        /// </summary>
        public struct FILETIME
        {
            /// <summary>
            /// The low 32 bits come first, as in the native layout. Swapping the fields would break
            /// the offsets of every field after them in BY_HANDLE_FILE_INFORMATION.
            /// </summary>
            public uint dwLowDateTime;
            public uint dwHighDateTime;
        }
    

        /* [MSDN]https://docs.microsoft.com/en-us/windows/win32/api/fileapi/nf-fileapi-getvolumepathnamea
         * The input path must be a valid path to a folder or a file, and the string can be relative. For example, the string \\.\C:\test 
         * returns the path \\.\C:\ and the string test\sampletext.txt returns the path C:\. If this string is NULL, the function fails 
         * with ERROR_INVALID_PARAMETER.
         * 
         * The buffer that receives the path of the volume, that is, the drive-letter string, volume-GUID path, or mounted folder (containing 
         * the file name with which the input path begins). This buffer has the same size as the input path buffer.
         */
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern bool GetVolumePathName(string lpszFileName,
                                                      [Out] StringBuilder lpszVolumePathName,
                                                      UInt32 cchBufferLength);

        /// <summary>
        /// Returns -1 when no name can be found. stringLength is the buffer size in characters on
        /// input and the copied length on output, so it must be reset before each call.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr FindFirstFileNameW(string lpFileName, uint dwFlags, ref uint stringLength, StringBuilder fileName);

        // FindNextFileNameW @ https://docs.microsoft.com/en-us/windows/win32/api/fileapi/nf-fileapi-findnextfilenamew
        /*
         [in] hFindStream
         A file search handle returned by a successful call to the FindFirstFileNameW function.

        [in, out] StringLength
         On input, the size of LinkName, in characters. On output, the number of characters copied into the buffer pointed to by LinkName, not including the terminating null character.

        [out] LinkName
         A pointer to the hard link name found by the function.

        Return value
            If the function succeeds, the return value is a nonzero value.
            If the function fails, the return value is zero. To get extended error information, call GetLastError.
        * */
        // Definition from @ https://pinvoke.net/default.aspx/kernel32.FindNextFileNameW
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true, PreserveSig = true, ExactSpelling = true)]
        internal static extern bool FindNextFileNameW(IntPtr hFindStream, ref uint stringLength, StringBuilder fileName);


        /* Finding Links for a File
         * @ https://msdn.microsoft.com/en-us/library/aa363817(VS.85).aspx
         * [in] hndFindFile - A file search handle returned by a successful call to the FindFirstFileNameW function.
         */
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool FindClose(IntPtr hndFindFile);

    }
}
