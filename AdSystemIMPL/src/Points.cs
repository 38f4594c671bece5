/*
 * Takes a communicator and an IPoints listener; constructor and Release are empty.
 */
namespace adsystem.impl
{
	public sealed class Points {
		public Points(Communicator communicator, IPoints iPoints) {}
		public void Release() {}
	}
}
