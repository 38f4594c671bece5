/*
 * Key-value configuration passed to module constructors; both Set overloads have empty bodies.
 */
namespace adsystem.impl
{
	public class Parameters
	{
		public void Set(EKey key, string value) {}
		public void Set(EKey key, int value) {}

		public Parameters() {}
	}
}
