namespace ShareMouseUtility.Security
{
    using Microsoft.Win32.SafeHandles;
    using Serilog;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// This class provides some wrapper static functions to handle the underlying file system objects
    /// Path check is performed using Windows API such as CreateFile, DeviceIoControl, 
    /// Get ReparsePoint, Reparse source path and Print name buffer and check any REPARSE_TAG
    /// which indicates symboliclink, junctionpoint and mountpoint are detected
    /// 
    /// Pls note the following behavior
    /// - If input filepath does not contain any REPARSE_TAG (no softlink, junction etc...) then it functions normally
    /// - If parent directory or current file contain soft link folder/junction/mountpoint etc., get ReparsePoint and
    ///     Reparse source path and Print name buffer will detect it and indicate the path is redirected
    /// </summary>
    internal class SecureFileUtil
    {
        /// <summary>
        /// This method will also generate file at the given file path if not existed
        /// and also return the opened File Stream
        /// </summary>
        /// <param name="filePath">target file path</param>
        /// <returns>opened File Stream</returns>
        public static FileStream CreateFileStream(string filePath)
        {
            // Runs the redirection check on an existing file before opening it, so a redirected
            // path throws an IOException instead of being opened.
            SecureFileUtil.CreateFile(filePath);
            // File.Create truncates an existing file to zero length. The caller owns the returned
            // stream and must dispose it.
            return File.Create(filePath);
        }

        /// <summary>
        /// This method duplicates the Directory.CreateDirectory,but extended with SymbolicLink,JuntionPoint etc. checking before creation
        /// </summary>
        /// <param name="filePath"> Directory path to be created.</param>
        public static void CreateDirectory(string filePath)
        {
            // A directory that does not exist yet is created after its nearest existing ancestor
            // has been checked. An existing directory is checked itself.
            if (!Directory.Exists(filePath))
            {
                SecureFileUtil.IsExistingAncestorValid(filePath);
                Directory.CreateDirectory(filePath);
                return;
            }
            // The return value is ignored because IsPathValid never returns false. It either
            // returns true or throws an IOException.
            SecureFileUtil.IsPathValid(filePath);
        }

        /// <summary>
        /// This method duplicates the Directory.Delete,but extended with SymbolicLink, junction etc. checking before deletion
        /// </summary>
        /// <param name="filePath"> File path to be deleted</param>
        public static void DeleteDirectory(string filePath)
        {
            if (Directory.Exists(filePath))
            {
                // An empty message means the path passed. On any other result the delete is
                // skipped without throwing.
                if (string.IsNullOrEmpty(SecureFileUtil.CheckPathValid(filePath)))
                {
                    Directory.Delete(filePath, true);
                }
            }
        }

        /// <summary>
        /// This method will create file. It is extended with SymbolicLink, junction checking before creating file
        /// If input file path does not contain those symbolicLink, junction, it will act normally, if it is detected
        /// The paths has some redirection, it will throw error <IOException>
        /// </summary>
        /// <param name="filePath"> target file name with full path</param>
        public static void CreateFile(string filePath)
        {
            // An existing file is only checked and left untouched. It is never truncated here.
            if (File.Exists(filePath))
            {
                SecureFileUtil.IsPathValid(filePath);
                return;
            }
            // The missing parent directories are created before the file, because File.Create does
            // not create them.
            string directoryName = Path.GetDirectoryName(filePath);
            SecureFileUtil.IsExistingAncestorValid(filePath);
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
            // The stream is disposed at once so the new empty file is not left locked.
            File.Create(filePath).Dispose();
        }

        /// <summary>
        /// This method will delete file. It is extended with Symbolic link checking which applies for junction as well before deleting file
        /// If input file path does not contain symbolicLink , it will act normally, if it is detected
        /// The paths has symbolic link, it will throw error <IOException>
        /// </summary>
        /// <param name="filePath"></param>
        public static void DeleteFile(string filePath) 
        {
            if (File.Exists(filePath))
            {
                if (SecureFileUtil.IsPathValid(filePath))
                {
                    File.Delete(filePath);
                }
            }
            // if the file does not exist, then do nothing
        }

        /// <summary>
        /// This method will copy file from source path to destination path. It is extended with Symbolic link checking
        /// which applies for junction as well, SecurePathValidator is used to filter the source and destination path
        /// before copying.
        /// </summary>
        /// <param name="sourceFileName"></param>
        /// <param name="destFileName"></param>
        /// <param name="overwrite"></param>
        public static void CopyFile(string sourceFileName, string destFileName, bool overwrite)
        {
            // Both paths go through the allow-list filter before any file-system access. The copy
            // uses the filtered values.
            string newSourceFileName = SecurePathValidator.SecurityPathFilter(sourceFileName);
            string newDestFileName = SecurePathValidator.SecurityPathFilter(destFileName);
            // When the source is missing the copy is skipped without an error. A redirected source
            // throws from IsPathValid.
            if (File.Exists(newSourceFileName) && SecureFileUtil.IsPathValid(newSourceFileName)
                && SecureFileUtil.IsPathValid(newDestFileName) && SecureFileUtil.IsExistingAncestorValid(newDestFileName))
            {
                File.Copy(newSourceFileName, newDestFileName, overwrite);
            }
        }

        /// <summary>
        /// This is enum of PathRedirectionReturn
        /// </summary>
        public enum PathRedirectionReturn
        {
            /// <summary>
            /// There is no path redirection
            /// </summary>
            PathIsNormal,
            /// <summary>
            /// The current file path does not exist
            /// </summary>
            PathDoesNotExist,
            /// <summary>
            /// There is symboliclink path exist in the current file path
            /// </summary>
            SymbolicLinkDetected,
            /// <summary>
            /// There is junction path exist in the current file path
            /// </summary>
            JunctionMountpointDetected,
            /// <summary>
            /// There is hard link path exist in the current file path
            /// </summary>
            HardLinkDetected
        }

        /// <summary>
        /// Returns true or throws an IOException that carries the reason text. It never returns
        /// false.
        /// </summary>
        private static bool IsExistingAncestorValid(string path)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            while (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return string.IsNullOrEmpty(dir) || SecureFileUtil.IsPathValid(dir);
        }

        private static bool IsPathValid(string filePath)
        {
            string valid = SecureFileUtil.CheckPathValid(filePath);
            if (valid == string.Empty)
            {
                return true;
            }
            throw new IOException(valid);
        }

        /// <summary>
        /// This method is the actually handling the path check to invoke check path redirection and check parent folder redirection
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private static string CheckPathValid(string filePath)
        {
            // Returns an empty string for an accepted path and a reason otherwise. Any exception
            // is turned into a reason string, so callers see a failure as a rejection and not as a
            // throw.
            try
            {
                // A path that does not exist is reported as accepted, with an empty string.
                if (Directory.Exists(filePath) || File.Exists(filePath))
                {
                    PathRedirectionReturn redirection = CheckPathRedirection(filePath);
                    if (redirection != PathRedirectionReturn.PathIsNormal)
                    {
                        return $@"[CheckPathValid] ""{filePath}"" is {redirection}";
                    }
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                // The full exception text is kept in the message so the IOException raised by
                // IsPathValid shows why the check failed.
                return "[CheckPathValid] filePath=\"" + filePath + "\" " + ex.ToString();
            }
        }

        /// <summary>
        /// This method will check if the input file path does not exist or it has any redirection path
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static PathRedirectionReturn CheckPathRedirection(string filePath)
        {
            // The null check comes first so that null gives ArgumentNullException rather than the
            // broader ArgumentException below.
            if (filePath is null)
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentException("Path name cannot be null, empty, or whitespace", nameof(filePath));
            }
            PathRedirectionReturn pathRedirectionReturn = PathRedirectionReturn.PathIsNormal;
            // The path is opened with GENERIC_READ and shares read and write. Backup semantics
            // allow a directory to be opened, and the open-reparse-point flag opens the link
            // itself instead of the object it points to.
            try
            {
                // FILE_FLAG_BACKUP_SEMANTICS | FILE_FLAG_OPEN_REPARSE_POINT
                using (SafeFileHandle safeFileHandle = Interop.CreateFile(filePath, 0x80000000, Convert.ToUInt32(System.IO.FileShare.ReadWrite), IntPtr.Zero, Convert.ToUInt32(System.IO.FileMode.Open), 0x02000000 | 0x00200000, IntPtr.Zero))
                {
                    if (safeFileHandle is null)
                    {
                        throw new Exception("InvalidFileHandleException(\"Received a null file handle while trying to access \" " + filePath + ")");
                    }
                    // A path that cannot be opened, for example because it is missing or access is
                    // denied, ends up as an exception. It is never treated as normal.
                    if (safeFileHandle.IsInvalid)
                    {
                        throw new Exception("InvalidFileHandleException(\"Received an invalid file handle while trying to access \" " + filePath + ")");
                    }

                    // Only implement the tests if the file path specified does in fact exist (if it exists the file or directory handle will be valid)
                    int result = Marshal.SizeOf(typeof(ReparseDataBuffer)) + 8;
                    // Example: the struct is 4 + 6 × 2 + 16368 = 16384 bytes, so 16392 bytes are
                    // allocated. The finally block frees them on every path.
                    IntPtr intPtr = Marshal.AllocHGlobal(result);
                    try
                    {
                        int bytesReturned;
                        // FSCTL_GET_REPARSE_POINT
                        if (Interop.DeviceIoControl(safeFileHandle, 0x000900a8, IntPtr.Zero, 0u, intPtr, (uint)result, out bytesReturned, IntPtr.Zero))
                        {

                            ReparseDataBuffer reparseDataBuffer = (ReparseDataBuffer)Marshal.PtrToStructure(intPtr, default(ReparseDataBuffer).GetType());
                            // Only the symbolic-link and mount-point tags are recognised. Any
                            // other reparse tag, or a failed call for a plain file with no reparse
                            // data, leaves the result as PathIsNormal.
                            if (reparseDataBuffer.ReparseTag == 0xA000000c)
                            {
                                // Symbolic link reparse tag
                                pathRedirectionReturn = PathRedirectionReturn.SymbolicLinkDetected;
                            }
                            else if (reparseDataBuffer.ReparseTag == 0xA0000003)
                            {
                                /*This is a volume mountpoint or just a plain junction created with the mkdir command 
                                 * Keeping in mind that Directory Junctions (Created with MKLINK) are just mountpoints 
                                 * and are handled the same way other junctions are handled in NTFS*/
                                pathRedirectionReturn = PathRedirectionReturn.JunctionMountpointDetected;
                            }
                        }
                        else
                        {
                            int lastError = Marshal.GetLastWin32Error();
                        }
                        // The link count is only checked when no symbolic link or junction was
                        // found on the path itself.
                        if ((pathRedirectionReturn != PathRedirectionReturn.JunctionMountpointDetected) && (pathRedirectionReturn != PathRedirectionReturn.SymbolicLinkDetected))
                        {
                            int linkNum = 0;
                            Interop.BY_HANDLE_FILE_INFORMATION fileInfo;
                            // If the file information cannot be read, the link count stays 0 and
                            // no hard link is reported.
                            if (Interop.GetFileInformationByHandle(safeFileHandle, out fileInfo))
                            {
                                linkNum = (int)fileInfo.NumberOfLinks;
                            }
                            // A count above 1 means the same file data has more than one name.
                            if(linkNum > 1)
                            {
                                string[] links = GetFileLinks(filePath);
                                // The comparison is exact and case-sensitive, so only a name
                                // spelled identically to the input is removed.
                                links = Array.FindAll(links, s => s != filePath);
                                string hardlinks = string.Join(", ", links);
                                pathRedirectionReturn = PathRedirectionReturn.HardLinkDetected;
                            }
                        }
                        // Symbolic link, hard link and junction results pass through unchanged.
                        // Any other value is reset to PathIsNormal.
                        switch (pathRedirectionReturn)
                        {
                            case PathRedirectionReturn.SymbolicLinkDetected:
                                {
                                    break;
                                }
                            case PathRedirectionReturn.HardLinkDetected:
                                {
                                    break;
                                }
                            case PathRedirectionReturn.JunctionMountpointDetected:
                            default:
                                {
                                    if (pathRedirectionReturn != PathRedirectionReturn.JunctionMountpointDetected)
                                    {
                                        pathRedirectionReturn = PathRedirectionReturn.PathIsNormal;
                                    }
                                    break;
                                }
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(intPtr);
                    }
                }
                // The parent folders are only walked when the path itself is normal. The first
                // finding on the path itself is returned as it is.
                if (pathRedirectionReturn == PathRedirectionReturn.PathIsNormal)
                {
                    return CheckParentFolderRedirection(filePath);
                }
            }
            catch (ArgumentNullException)
            {
                // Argument errors are rethrown unchanged. ArgumentNullException has to be caught
                // before ArgumentException because it derives from it.
                throw;
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Every other failure, including a handle that cannot be opened, becomes a generic
                // Exception that carries the original text.
                throw new Exception("PathCheckRedirectionException(\"CheckPathRedirection - Received exception while attempting to check for path redirection \" " + ex.ToString() + ")");
            }

            return pathRedirectionReturn;
        }

        /// <summary>
        /// This function will check if the input file path contains path redirection including symbolic link, 
        /// junction or mountpoint
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private static PathRedirectionReturn CheckParentFolderRedirection(string filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            if (string.IsNullOrWhiteSpace(filePath) || string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentException(@"Path name cannot be empty", nameof(filePath));
            }
            PathRedirectionReturn pathRedirectionReturn = PathRedirectionReturn.PathIsNormal;

            // Example: for C:\a\b\f.txt the loop checks C:\a\b, then C:\a, then C:\. A root path
            // has no parent and counts as normal.
            var di = Directory.GetParent(filePath);

            if (di == null)
            {
                return PathRedirectionReturn.PathIsNormal;
            }

            try
            {
                // The walk stops at the first symbolic link or junction, or after the drive root
                // has been checked.
                while ((pathRedirectionReturn != PathRedirectionReturn.SymbolicLinkDetected) &&
                        (pathRedirectionReturn != PathRedirectionReturn.JunctionMountpointDetected) &&
                         (di != null))
                {
                    // A missing ancestor ends the walk at once with PathDoesNotExist.
                    if (!Directory.Exists(di.FullName))
                    {
                        return PathRedirectionReturn.PathDoesNotExist;
                    }

                    using (SafeFileHandle sfh = Interop.CreateFile(di.FullName, 0x80000000, Convert.ToUInt32(System.IO.FileShare.ReadWrite),
                                                IntPtr.Zero, Convert.ToUInt32(System.IO.FileMode.Open),
                                                0x02000000 // FILE_FLAG_BACKUP_SEMANTICS
                                                | 0x00200000, IntPtr.Zero)) // FILE_FLAG_OPEN_REPARSE_POINT
                    {
                        if (sfh == null)
                        {
                            throw new Exception("InvalidFileHandleException(\"Received a null file handle while trying to access parent folder \" " + di.FullName);
                        }

                        if (sfh.IsInvalid)
                        {
                            throw new Exception("InvalidFileHandleException(\"Received a invalid file handle while trying to access parent folder \" " + di.FullName);
                        }

                        // If i get here its because the handle is not null, and the handle is valid and the target exists so proceed to check if its a link or not
                        int buffer_size = Marshal.SizeOf(typeof(ReparseDataBuffer)) + 8;
                        IntPtr outBuffer = Marshal.AllocHGlobal(buffer_size);

                        try
                        {
                            int bytesReturned;
                            // Only reparse tags are checked for ancestors. Hard links are not
                            // counted for folders.
                            if (Interop.DeviceIoControl(sfh, 0x000900a8, IntPtr.Zero, 0, outBuffer, (uint)buffer_size, out bytesReturned, IntPtr.Zero))
                            {
                                ReparseDataBuffer rp =
                                    (ReparseDataBuffer)Marshal.PtrToStructure(outBuffer, default(ReparseDataBuffer).GetType());
                                if (rp.ReparseTag == 0xA000000c) // IO_REPARSE_TAG_SYMLINK
                                {
                                    pathRedirectionReturn = PathRedirectionReturn.SymbolicLinkDetected;
                                }
                                else if (rp.ReparseTag == 0xA0000003) // IO_REPARSE_TAG_MOUNT_POINT
                                {
                                    pathRedirectionReturn = PathRedirectionReturn.JunctionMountpointDetected;
                                }
                            }
                        }
                        finally
                        {
                            Marshal.FreeHGlobal(outBuffer);
                        }
                    }


                    // Set up for next iteration

                    di = Directory.GetParent(di.FullName);
                }

            }
            catch (Exception ex)
            {
                throw new Exception("PathCheckRedirectionException(\"Received exception while attempting to check for path redirection of the following path \" " + di.FullName + "\n" + ex.ToString());
            }

            return pathRedirectionReturn;
        }

        /// <summary>
        /// Returns every name of the file as a full path on its volume, including the input path
        /// itself. Returns an empty array when the search cannot start.
        /// </summary>
        private static string[] GetFileLinks(string filepath)
        {
            List<string> list = new List<string>();
            /* [MSDN] Parameters  https://docs.microsoft.com/en-us/windows/win32/api/fileapi/nf-fileapi-findfirstfilenamew
             * The name of the file including its path for which to search for hard links.
             * Do not exceed the MAX_PATH definition.
             *As an extension, you can specify a path using the \\?\ path syntax to indicate that the path exceeds MAX_PATH characters. 
             * For more information, see File paths greater than MAX_PATH.
             * */
            IntPtr hndFindFile = IntPtr.Zero;
            try
            {
                // Sizes are counted in characters. 256 characters must hold the volume path and
                // each link name.
                UInt32 bufferLength = 256;
                StringBuilder buffer = new StringBuilder(256);
                // The volume root, for example C:\, is prefixed to every link name because the
                // link names come back relative to the volume.
                Interop.GetVolumePathName(filepath, buffer, bufferLength);
                string volumePath = buffer.ToString();
                // The same buffer is cleared before it is reused for the link names.
                buffer.Length = 0;

                bufferLength = 256;
                // The length is both input and output, so it is reset to the buffer capacity
                // before each call.
                hndFindFile = Interop.FindFirstFileNameW(filepath, 0, ref bufferLength, buffer);
                // -1 is INVALID_HANDLE_VALUE, which is returned when there is no link or the
                // search fails.
                if (hndFindFile.ToInt64() != -1)
                {
                    do
                    {
                        StringBuilder builder = new StringBuilder(volumePath, 256);
                        // Example: "C:\" + "\dir\f.txt" gives "C:\\dir\f.txt". Collapsing the
                        // doubled separator gives "C:\dir\f.txt".
                        builder = builder.Append(buffer.ToString()).Replace("\\\\", "\\");
                        list.Add(builder.ToString());
                        buffer.Length = 0;
                        // This is reset again because the previous call overwrote the length with
                        // the number of characters copied.
                        bufferLength = 256;
                    } while (Convert.ToBoolean(Interop.FindNextFileNameW(hndFindFile, ref bufferLength, buffer)));
                    return list.ToArray();
                }
                return new string[] { };
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // The search handle is closed only when it was set. A -1 handle is also passed to
                // FindClose.
                if (hndFindFile != IntPtr.Zero)
                {
                    Interop.FindClose(hndFindFile);
                }
            }
        }

        /// <summary>
        /// The layout must match the native reparse data header so that ReparseTag is read from the
        /// first 4 bytes. The other fields only fix the size.
        /// </summary>
        private struct ReparseDataBuffer
        {
            public uint ReparseTag;
            private ushort ReparseDataLength;
            private ushort Reserved;
            private ushort SubstituteNameOffset;
            private ushort SubstituteNameLength;
            private ushort PrintNameOffset;
            private ushort PrintNameLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16368)]
            private byte[] PathBuffer;
        }
    }
}
