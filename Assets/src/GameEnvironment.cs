/*
 * Static slots holding a map prefab and a version number for each game environment. Every slot
 * starts with no prefab and version 2.
 */
using UnityEngine;

public static class GameEnvironment
{
	public class BundleOptions
	{
		public GameObject mapPrefab = null;
		public int version = 2;
	}
	public static BundleOptions environmentGame = new BundleOptions();
	public static BundleOptions environmentGame2 = new BundleOptions();
	public static BundleOptions environmentGame3 = new BundleOptions();
	public static BundleOptions environmentGame5 = new BundleOptions();
}
