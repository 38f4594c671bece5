/*
 * Interstitial callbacks in two parallel sets of five: show, close with the button, button with an
 * error, reload, and removal with a reason.
 */
namespace adsystem
{
    public interface IDortarexInterstitial
    {
        void OnDortarexInterstitialShow();
        void OnDortarexInterstitialClose(EDortarexInterstitialButton button);
        void OnDortarexInterstitialButtonWithError(EDortarexInterstitialButton button, EDortarexInterstitialError error);
        void OnDortarexInterstitialReloaded();
        void OnDortarexInterstitialRemoved(EDortarexInterstitialRemoveReason reason);

        /// <summary>
        /// The Custom callbacks mirror the five above in the same order, with identical parameter
        /// types.
        /// </summary>
        void OnDortarexInterstitialCustomShow();
        void OnDortarexInterstitialCustomClose(EDortarexInterstitialButton button);
        void OnDortarexInterstitialCustomButtonWithError(EDortarexInterstitialButton button, EDortarexInterstitialError error);
        void OnDortarexInterstitialCustomReloaded();
        void OnDortarexInterstitialCustomRemoved(EDortarexInterstitialRemoveReason reason);
    }
}
