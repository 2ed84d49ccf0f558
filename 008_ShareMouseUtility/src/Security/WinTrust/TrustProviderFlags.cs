/*
 * Each member is its own bit, from 0x1 to 0x1000 with 0x8 unused, so callers combine them with OR.
 * Without a [Flags] attribute, a combined value prints as a number.
 */
#pragma warning disable 1591
namespace App.Cluster {
	
	internal enum TrustProviderFlags
	{
 		UseIE4Trust = 0x00000001,
		
		NoIE4Chain = 0x00000002,
		
		NoPolicyUsage = 0x00000004,
		
		RevocationCheckNone = 0x00000010,

		RevocationCheckEndCert = 0x00000020,

		RevocationCheckChain = 0x00000040,

		RecovationCheckChainExcludeRoot = 0x00000080,

		Safer = 0x00000100,

		HashOnly = 0x00000200,

		UseDefaultOSVerCheck = 0x00000400,

		LifetimeSigning = 0x00000800,
		
		CacheOnlyUrlRetrieval = 0x00001000
	}
}
