using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// The running word processor (its co-class, "Word.Application"), reached through _Application.
    /// </summary>
    [Guid("00020970-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface Application : _Application
    {
    }

    /// <summary>
    /// A document open in a window; FullName is its path. Called through IDispatch by name.
    /// </summary>
    [Guid("0002096B-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface Document
    {
        string FullName { [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
