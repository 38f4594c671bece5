// The Armory area's part of the scenes: its menu screens and prefabs.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static IEnumerable<Entry> ArmoryScreens => new Entry[0];
    static Dictionary<string, Type[]> ArmoryPrefabs => new Dictionary<string, Type[]>();
}
