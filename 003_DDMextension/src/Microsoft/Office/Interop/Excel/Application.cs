using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// The running spreadsheet program (its co-class, "Excel.Application"), reached through
    /// _Application.
    /// </summary>
    [Guid("000208D5-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface Application : _Application
    {
    }

    /// <summary>
    /// A sheet; Parent is the workbook that holds it. Called through IDispatch by name.
    /// </summary>
    [Guid("000208D8-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface Worksheet
    {
        object Parent { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    }

    /// <summary>
    /// A workbook; FullName is its path. Called through IDispatch by name.
    /// </summary>
    [Guid("000208DA-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface Workbook
    {
        string FullName { [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
