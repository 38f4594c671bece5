/*
 * Image format codes with explicit values: UNKNOWN is 0, JPEG is 1 and PNG is 2.
 */
namespace adsystem
{
	public enum ETextureTypes
	{
		UNKNOWN = 0,
		JPEG = 1,
		PNG = 2
	};
}
