/*
 * Type-equivalent dispatch declaration of a Word window: its document, a caption that can be read
 * and set, and its native window handle.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    [Guid("00020962-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    [DefaultMember("Caption")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Window
    {
        [DispId(2)]
        Document Document { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Caption is the default member (DispId 0) and the only settable property in this
        /// interface; the setter marshals the string in as a BSTR.
        /// </summary>
        [DispId(0)]
        string Caption { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// The handle comes back as a 32-bit int rather than an IntPtr.
        /// </summary>
        [DispId(39)]
        int Hwnd { [MethodImpl(MethodImplOptions.InternalCall), DispId(39)] get; }
    }
}
