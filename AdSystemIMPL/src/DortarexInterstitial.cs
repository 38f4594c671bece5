/*
 * Interstitial with a standard and a custom variant: both Show methods always return false, while
 * the Hide methods, SetButtonTexts and Release have empty bodies.
 */
namespace adsystem.impl
{
	public class DortarexInterstitial {
		public DortarexInterstitial(Communicator communicator, IDortarexInterstitial iDortarexInterstitial, Parameters config) {}
		public void Release() {}

	    public bool Show() { return false; }
	    public void Hide() {}
	    public bool ShowCustom() { return false; }
	    public void HideCustom() {}

	    public void SetButtonTexts(string install, string noThanks) {}
	}
}
