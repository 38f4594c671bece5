/*
 * Providers numbered 0 to 13; COUNT, 14, is the provider count, not a provider.
 */
namespace adsystem.impl
{
	public enum EProviders
	{
		ADCOLONY = 0,
		ADDUPLEX,
		ADMOB,
		AMAZON,
		CHARTBOOST,
		FLURRY,
		IAD,
		INMOBI,
		LEADBOLT,
		MILLENNIAL,
		DORTAREX,
		SPONSORPAY,
		TAPJOY,
		TUNE,

		COUNT
	}
}
