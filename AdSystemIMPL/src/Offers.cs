/*
 * Takes a communicator and an IOffers listener; constructor and Release are empty.
 */
namespace adsystem.impl
{
	public sealed class Offers {
		public Offers(Communicator communicator, IOffers iOffers) {}
		public void Release() {}
	}
}
