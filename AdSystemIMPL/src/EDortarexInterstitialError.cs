/*
 * Interstitial button errors; ERROR_NONE is -1, which makes ERROR_NO_INTERNET_CONNECTION 0.
 */
namespace adsystem.impl
{
    public enum EDortarexInterstitialError {
        ERROR_NONE = -1,
        ERROR_NO_INTERNET_CONNECTION
    };
}
