/*
 * Points kind with explicit values: POINTS_DEFAULT is 0 and POINTS_PREMIUM is 1.
 */
namespace adsystem
{
	public enum EPointsTypes
	{
		POINTS_DEFAULT = 0,
		POINTS_PREMIUM = 1
	};
}
