/*
 * Banner control whose Show and Hide are empty and whose AllowedToShow always returns false.
 */
namespace adsystem.impl
{
	public sealed class Banners
	{
		public Banners(Communicator communicator, IBanners listener, Parameters parameters) {}
		public void Release() {}

		public void Show() {}
		public void Hide() {}
		public bool AllowedToShow() { return false; }
	}
}
