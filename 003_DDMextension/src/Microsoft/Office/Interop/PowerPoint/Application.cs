using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// The running presentation program (its co-class, "PowerPoint.Application"), reached through
    /// _Application.
    /// </summary>
    [Guid("91493442-5A91-11CF-8700-00AA0060263B")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface Application : _Application
    {
    }

    /// <summary>
    /// A presentation; FullName is its path. Called through IDispatch by name.
    /// </summary>
    [Guid("9149349D-5A91-11CF-8700-00AA0060263B")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface Presentation
    {
        string FullName { [return: MarshalAs(UnmanagedType.BStr)] get; }
    }

    /// <summary>
    /// The base of the program's collections (DocumentWindows); they are walked with foreach.
    /// </summary>
    [Guid("91493450-5A91-11CF-8700-00AA0060263B")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface Collection
    {
    }
}
