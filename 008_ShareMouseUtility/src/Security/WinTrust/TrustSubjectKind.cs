/*
 * Numbering starts at 1, so a default 0 matches no member.
 */
#pragma warning disable 1591
namespace App.Cluster {

internal enum TrustSubjectKind
{
    File = 1,
    Catalog = 2,
    Blob = 3,
    Signer = 4,
    Cert = 5,
}
}
