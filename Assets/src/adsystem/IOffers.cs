/*
 * Offer callbacks: an update with id, type, time left and data, a next-offer notice with time
 * until start, and expiry.
 */
namespace adsystem
{
    public interface IOffers
    {
        void OnOffersUpdate(int id, int type, int timeLeft, string data);
        void OnOffersUpdateNext(int type, int timeUntilStart);
        void OnOffersExpired();
    }
}
