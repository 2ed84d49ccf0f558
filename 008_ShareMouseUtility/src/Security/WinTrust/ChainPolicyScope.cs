/*
 * A two-value scope: None is 0 and the default, WholeChain is 1.
 */
#pragma warning disable 1591
namespace App.Cluster {

internal enum ChainPolicyScope
{
		None = 0,

		WholeChain = 1,
}
}
