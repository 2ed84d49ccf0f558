/*
 * Picks an unmanaged memory kind: HGlobal, the default 0, or CoTaskMem.
 */
#pragma warning disable 1591
namespace App.Cluster {

internal enum UnmanagedAllocationKind
{
    HGlobal = 0,
    CoTaskMem = 1
}
}
