using UnityEngine;

// The enemy models of the three poses, downloaded by Matchmaking for the battle.
public static class EnemyCharacter
{
    public class BundleOptions
    {
        public GameObject sitPrefab;
        public GameObject standPrefab;
        public GameObject lyingPrefab;
    }

    /// <summary>
    /// The prefabs stay null until the download sets them.
    /// </summary>
    public static BundleOptions enemy = new BundleOptions();
}
