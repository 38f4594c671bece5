// The drones of the preview carousel; no server data names them, so their list is fixed here
public class Drone
{
	public static Drone[] drones = { new Drone(0), new Drone(1), new Drone(2), new Drone(3) };
	/// <summary>
	/// Index into drones of the one picked.
	/// </summary>
	public static int active = 1;
	public int type;
	public int cup;

	private Drone(int type)
	{
		this.type = type;
		// A drone's cup always equals its type.
		cup = type;
	}
}
