/*
 * Type-equivalent dispatch declaration of a PowerPoint document window, limited to its
 * presentation and its caption, which is also the default member.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.PowerPoint
{
    [Guid("91493457-5A91-11CF-8700-00AA0060263B")]
    [TypeIdentifier]
    [DefaultMember("Caption")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface DocumentWindow
    {
        /// <summary>
        /// Returned as an interface pointer, so it is typed as the Presentation declaration rather
        /// than as a bare object.
        /// </summary>
        [DispId(2005)]
        Presentation Presentation { [MethodImpl(MethodImplOptions.InternalCall), DispId(2005)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0)]
        string Caption { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
