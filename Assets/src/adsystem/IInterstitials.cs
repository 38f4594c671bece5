/*
 * Interstitial callbacks for load start, load completion, load failure, show and hide, each given
 * the provider.
 */
namespace adsystem
{
	public interface IInterstitials
	{
		void OnInterstitialsLoadStarted(EProviders provider);
		void OnInterstitialsLoadCompleted(EProviders provider);
		void OnInterstitialsLoadFailed(EProviders provider);
        void OnInterstitialsShow(EProviders provider);
        void OnInterstitialsHide(EProviders provider);
	}
}
