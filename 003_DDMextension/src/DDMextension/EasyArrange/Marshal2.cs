using System.Runtime.InteropServices;

namespace DDMextension.EasyArrange;

/// <summary>
/// Marshal.GetActiveObject, which .NET leaves out: the running object of a program
/// (ole32 CLSIDFromProgID, oleaut32 GetActiveObject).
/// </summary>
public static class Marshal2
{
	/// <summary>
	/// The running object registered for progId, or null when the program is not installed or
	/// not running.
	/// </summary>
	public static object GetActiveObject(string progId)
	{
		if (CLSIDFromProgID(progId, out Guid clsid) < 0)
		{
			return null;
		}
		return GetActiveObject(ref clsid, IntPtr.Zero, out object obj) < 0 ? null : obj;
	}

	[DllImport("ole32.dll", CharSet = CharSet.Unicode)]
	private static extern int CLSIDFromProgID(string lpszProgID, out Guid pclsid);

	[DllImport("oleaut32.dll")]
	private static extern int GetActiveObject(ref Guid rclsid, IntPtr pvReserved, [MarshalAs(UnmanagedType.IUnknown)] out object ppunk);
}
