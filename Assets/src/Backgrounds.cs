/*
 * One shared list that collects the menu's background transforms as they are added.
 */
using System.Collections.Generic;
using UnityEngine;

// Keeps the menu's background objects.
public class Backgrounds
{
    public static readonly Backgrounds Instance = new Backgrounds();

    private List<Transform> backgrounds = new List<Transform>();

    public void Add(Transform background)
    {
        backgrounds.Add(background);
    }
}
