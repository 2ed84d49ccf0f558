/*
 * Values run from 1 to 4, so a default 0 names none of them.
 */
#pragma warning disable 1591
namespace App.Cluster {

internal enum TrustUiOptions
{
    All = 1,
    NoUI = 2,
    NoBad = 3,
    NoGood = 4
}
}
