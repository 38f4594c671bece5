/*
 * Banner listener passed to Banners; each event names the provider involved.
 */
namespace adsystem.impl
{
	public interface IBanners
	{
		void OnBannersOpen(EProviders provider);
		void OnBannersClose(EProviders provider);
		void OnBannersLoaded(EProviders provider);
		void OnBannersLoadFailed(EProviders provider);
	}
}
