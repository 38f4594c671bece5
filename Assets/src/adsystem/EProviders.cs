/*
 * Provider identifiers passed to the ad callbacks, with UNKNOWN as 0 and explicit values up to 14.
 */
namespace adsystem
{
	public enum EProviders
	{
		UNKNOWN = 0,
		ADCOLONY = 1,
		ADDUPLEX = 2,
		ADMOB = 3,
		ADWORDS = 4,
		AMAZON = 5,
		CHARTBOOST = 6,
		FLURRY = 7,
		IAD = 8,
		INMOBI = 9,
		MILLENNIAL = 10,
        DORTAREX = 11,
        SPONSORPAY = 12,
		TAPJOY = 13,
		TUNE = 14
	};
}
