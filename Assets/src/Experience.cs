/*
 * Holds the experience thresholds sent by the server and turns an experience value into a level.
 */
using Sfs2X.Entities.Data;

// levels[i]: experience at which level i + 1 begins (levels[0] == 0)
public static class Experience {
	public static int Value;
	public static int[] levels = new int[0];

	public static void SetupLevels(ISFSArray arr) {
		levels = new int[arr.Size()];
		for (int i = 0; i < levels.Length; i++)
			levels[i] = arr.GetSFSObject(i).GetInt("experience");
	}

	/// <summary>
	/// Counts the thresholds reached in order: with levels {0, 100, 250}, 150 gives 2. Before
	/// SetupLevels it returns 0.
	/// </summary>
	public static int GetLevel(int experience) {
		int level = 0;
		while (level < levels.Length && experience >= levels[level])
			level++;
		return level;
	}
}
