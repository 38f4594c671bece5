/*
 * Market selector with explicit values: GOOGLE is 0 and AMAZON is 1.
 */
namespace adsystem
{
	public enum EMarket
	{
		GOOGLE = 0,
		AMAZON = 1
	};
}
