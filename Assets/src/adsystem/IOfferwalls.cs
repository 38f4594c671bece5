/*
 * Offerwall callbacks for points received from a provider, and for show and hide.
 */
namespace adsystem
{
	public interface IOfferwalls
	{
		void OnOfferwallPointsReceived(int points, EProviders provider);
        void OnOfferwallShow(EProviders provider);
        void OnOfferwallHide(EProviders provider);
    }
}
