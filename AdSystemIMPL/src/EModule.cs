/*
 * Module bit flags, one bit each from bit 0 to bit 13, so values combine with |; NONE is 0 and
 * ANY, ~0, sets every bit.
 */
namespace adsystem.impl
{
	public enum EModule
	{
		ANY					= ~0,
		NONE				= 0,
		ADVERTISERS			= 1 << 0,
		BANNERS				= 1 << 1,
		COMMUNICATOR		= 1 << 2,
		DLC					= 1 << 3,
		EVENTS				= 1 << 4,
		INTERSTITIALS		= 1 << 5,
		DORTAREX_INTERSTITIAL = 1 << 6,
		DORTAREX_OFFERWALL = 1 << 7,

		OFFERS				= 1 << 8,
		OFFERWALLS			= 1 << 9,
		POINTS				= 1 << 10,
		SAVES				= 1 << 11,
		VIDEO				= 1 << 12,
		FRIENDS				= 1 << 13,
	}
}
