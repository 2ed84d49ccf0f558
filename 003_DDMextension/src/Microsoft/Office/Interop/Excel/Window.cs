/*
 * Local type-equivalent declaration of Excel's Window dispatch interface, exposing only the active
 * sheet and the window handle; calls bind by DispId, so these IDs must match Excel's own.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [Guid("00020893-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface Window
    {
        #region Members List
        /// <summary>
        /// ActiveSheet arrives as an untyped IDispatch object, so the caller must cast it or bind
        /// late.
        /// </summary>
        [DispId(307)]
        object ActiveSheet { [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig), DispId(307)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(1950)]
        int Hwnd { [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig), DispId(1950)] get; }
        #endregion
    }
}
