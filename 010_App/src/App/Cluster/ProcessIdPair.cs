/*
 * Pairs two uint process ids, ownerpid and childpid, as plain public fields.
 */
#pragma warning disable 1591
namespace App.Cluster {

internal struct ProcessIdPair
{
    public uint ownerpid;

    public uint childpid;
}
}
