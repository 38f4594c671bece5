/*
 * Interstitial buttons; BUTTON_NONE is -1, so INSTALL, CLOSE and LINK are 0, 1 and 2.
 */
namespace adsystem.impl
{
    public enum EDortarexInterstitialButton {
        BUTTON_NONE = -1,
        BUTTON_INSTALL,
        BUTTON_CLOSE,
        BUTTON_LINK
    };
}
