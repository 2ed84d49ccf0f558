/*
 * Execute is 0 and Install is 1, so a default value means Execute.
 */
#pragma warning disable 1591
namespace App.Cluster {

internal enum TrustActionType {
    Execute = 0,
    Install = 1
}
}
