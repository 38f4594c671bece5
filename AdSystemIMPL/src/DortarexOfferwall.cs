/*
 * Offerwall list whose GetAdCount returns 0 and GetAdByIndex returns null for every index;
 * RefreshAdsList and Release are empty.
 */
namespace adsystem.impl
{
	//dortarex offerwall
	public sealed class DortarexOfferwall {
		public DortarexOfferwall(Communicator communicator, IDortarexOfferwall iDortarexOfferwall, Parameters parameters) {}
		public void Release() {}

		public DortarexOfferwallAd GetAdByIndex(int index) { return null; }
		public int GetAdCount() { return 0; }
		public void RefreshAdsList() {}
	}
}
