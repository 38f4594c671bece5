// The battle's part of the scenes: Matchmaking and the level scenes, and their prefabs.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static Dictionary<string, Entry[]> BattleScenes => new Dictionary<string, Entry[]>();
    static Dictionary<string, Type[]> BattlePrefabs => new Dictionary<string, Type[]>();
}
