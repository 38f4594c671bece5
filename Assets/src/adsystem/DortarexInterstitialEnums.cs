/*
 * Enums for the Dortarex interstitial callbacks. The button and error enums start at -1 for none,
 * so BUTTON_INSTALL and ERROR_NO_INTERNET_CONNECTION are both 0.
 */
using AOT;

namespace adsystem
{
    public enum EDortarexInterstitialButton
    {
        BUTTON_NONE = -1,
        BUTTON_INSTALL,
        BUTTON_CLOSE,
        BUTTON_LINK
    };

    public enum EDortarexInterstitialError
    {
        ERROR_NONE = -1,
        ERROR_NO_INTERNET_CONNECTION
    };

    public enum EDortarexInterstitialRemoveReason
    {
        REASON_UNKNOWN = 0,
        REASON_USED,
        REASON_EXPIRED,
        REASON_LOAD_FAILED,
        REASON_LANGUAGE_CHANGED
    };
}
