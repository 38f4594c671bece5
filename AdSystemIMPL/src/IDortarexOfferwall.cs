/*
 * Offerwall listener: a load reports its ad count, or a failure.
 */
namespace adsystem.impl
{
    public interface IDortarexOfferwall {
        void OnDortarexOfferwallLoaded(int adCount);
        void OnDortarexOfferwallLoadFailed();
    };
}
