/*
 * Offerwall load callbacks: success reports an int ad count, and failure carries no data.
 */
using UnityEngine;

namespace adsystem
{
    public interface IDortarexOfferwall
    {
        void OnDortarexOfferwallLoaded(int adCount);
        void OnDortarexOfferwallLoadFailed();
    }
}
