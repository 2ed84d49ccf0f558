/*
 * Word's Windows collection as a type-equivalent dispatch interface, enumerable through
 * IEnumerable, with its enumerator as the only member declared.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;
namespace Microsoft.Office.Interop.Word
{
    [Guid("00020961-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    [DefaultMember("Item")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Windows : IEnumerable
    {
        /// <summary>
        /// DispId -4 asks Word for IEnumVARIANT, and EnumeratorToEnumVariantMarshaler adapts it so
        /// a foreach yields each window as an object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        IEnumerator GetEnumerator();
    }
}
