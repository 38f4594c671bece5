/*
 * Takes a communicator and parameters; the constructor and Release have empty bodies.
 */
namespace adsystem.impl
{
	public class Advertisers
	{
		public Advertisers(Communicator communicator, Parameters parameters) {}
		public void Release() {}
	}
}
