/*
 * Points listener; OnPointsReceived gets name, count and type and returns a bool.
 */
namespace adsystem.impl
{
	public interface IPoints
	{
		bool OnPointsReceived(string name, int count, int type);
	}
}
