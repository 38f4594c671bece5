/*
 * Image format of an offerwall texture; UNKNOWN, 0, is the default.
 */
namespace adsystem.impl
{
    public enum ETextureTypes
    {
        UNKNOWN = 0,
        JPEG,
        PNG,
    };
}
