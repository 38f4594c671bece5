/*
 * A single callback that takes a name, a count and an int type, and returns a bool.
 */
namespace adsystem
{
	public interface IPoints
    {
        bool OnPointsReceived(string name, int count, int type);
    }
}
