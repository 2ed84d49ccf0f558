/*
 * Values are implicit, Ignore 0 through AutoCacheFlush 4, so reordering members renumbers them.
 */
#pragma warning disable 1591
namespace App.Cluster {

internal enum TrustCacheAction
{
    Ignore,
    Verify,
    Close,
    AutoCache,
    AutoCacheFlush
}
}
