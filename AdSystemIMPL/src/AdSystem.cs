/*
 * Ad system entry point: both static accessors return null, the private constructor ignores its
 * count, and every instance method has an empty body or returns zero.
 */
namespace adsystem.impl
{
	public class AdSystem
	{
		public static AdSystem CreateAdSystemInstance(int callbacksCount) 	{ return null; }
		public static AdSystem GetAdSystemInstance()						{ return null; }

		private AdSystem(int callbacksCount) {}

		public void SetApplicationCanvasId(string canvasId) {}
		public void SetBannersCanvasId(string canvasId) {}

		public int ExecuteCallbacks() { return 0; }

		//Lifecycle callbacks
		public void ApplicationLaunching() {}
		public void ApplicationActivated() {}
		public void ApplicationDeactivated() {}
		public void ApplicationClosing() {}
	}
}
