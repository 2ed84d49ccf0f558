/*
 * Declares kernel32 entry points and the structures they fill, so managed code can open files by
 * path, read per-file identity and size data, find a path's volume mount point, send device
 * control codes and list a file's hard-link names. Search handles from FindFirstFileNameW are raw
 * and must be released with FindClose.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;



namespace App.FileSystem;

internal class NativeFileMethods
{
	/// <summary>
	/// Holds a 64-bit FILETIME as two halves; the full value is high shifted left 32 bits plus low.
	/// </summary>
	public struct FileTime
	{
		public uint dwLowDateTime;

		public uint dwHighDateTime;
	}

	/// <summary>
	/// Field order must match BY_HANDLE_FILE_INFORMATION, because it is marshalled by layout; file
	/// size is FileSizeHigh shifted left 32 plus FileSizeLow.
	/// </summary>
	public struct FileInformation
	{
		public uint FileAttributes;

		public FileTime CreationTime;

		public FileTime LastAccessTime;

		public FileTime LastWriteTime;

		public uint VolumeSerialNumber;

		public uint FileSizeHigh;

		public uint FileSizeLow;

		public uint NumberOfLinks;

		public uint FileIndexHigh;

		public uint FileIndexLow;
	}


	/// <summary>
	/// On failure the handle's IsInvalid is true, and the error comes from
	/// Marshal.GetLastWin32Error.
	/// </summary>
	[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	internal static extern SafeFileHandle CreateFile(string fileName, uint desiredAccess, uint shareMode, nint securityAttributes, uint creationDisposition, uint flagsAndAttributes, nint templateFile);

	[DllImport("kernel32.dll", SetLastError = true)]
	internal static extern bool GetFileInformationByHandle(SafeFileHandle file, out FileInformation fileInformation);

	[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
	internal static extern bool DeviceIoControl([In] SafeFileHandle device, [In] uint ioControlCode, [In] nint inBuffer, [In] uint inBufferSize, [Out] nint outBuffer, [In] uint outBufferSize, out int bytesReturned, [In] nint overlapped);

	[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	internal static extern bool GetVolumePathName(string fileName, [Out] StringBuilder volumePathName, uint bufferLength);

	/// <summary>
	/// stringLength passes the buffer capacity in characters and returns the needed length, so a
	/// too-small builder can be resized and the call retried.
	/// </summary>
	[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	internal static extern nint FindFirstFileNameW(string fileName, uint flags, ref uint stringLength, StringBuilder linkName);

	[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	internal static extern bool FindNextFileNameW(nint findStream, ref uint stringLength, StringBuilder linkName);

	[DllImport("kernel32.dll", SetLastError = true)]
	internal static extern bool FindClose(nint findFile);
}
