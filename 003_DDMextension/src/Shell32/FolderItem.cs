/*
 * Type-equivalent declaration of a Shell folder item, with a name that can be read and set, and
 * its link object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Shell32
{
    [Guid("FAC32C80-CBE4-11CE-8350-444553540000")]
    [TypeIdentifier]
    [DefaultMember("Name")]
    [ComImport]
    public interface FolderItem
    {
        [DispId(0)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// A property despite its name, it returns an untyped IDispatch object; its DispId matches
        /// Folder.ParseName's, which is fine because IDs belong to each interface.
        /// </summary>
        [DispId(1610743813)]
        object GetLink { [MethodImpl(MethodImplOptions.InternalCall), DispId(1610743813)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    }
}
