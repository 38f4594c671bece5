/*
 * Horizontal values 0–2 and vertical values 0, 4 and 8 use separate bits, so Right plus Bottom is
 * 10.
 */
namespace adsystem
{
	public enum EGravity
	{
		AdSystemGravityLeft =				0,
		AdSystemGravityHorizontalCenter =	1,
		AdSystemGravityRight =				2,
		
		AdSystemGravityTop =				0,
		AdSystemGravityVerticalCenter =		4,
		AdSystemGravityBottom =				8
	};
}
