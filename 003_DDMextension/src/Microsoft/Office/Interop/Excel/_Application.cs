/*
 * Type-equivalent dispatch declaration of Excel's application object, limited to its Windows
 * collection and its default string property.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [Guid("000208D5-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    [DefaultMember("_Default")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _Application
    {
        [DispId(430)]
        Windows Windows { [MethodImpl(MethodImplOptions.InternalCall), DispId(430)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// DispId 0 is the dispatch default member, matching DefaultMember("_Default"); the BSTR
        /// result is returned as a string.
        /// </summary>
        [DispId(0)]
        string _Default { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
