/*
 * Tags a tab button with the section it opens; MenuPlatoons reads this on tab select and when
 * highlighting the current tab.
 */
using UnityEngine;

public class PlatoonMenuTab : MonoBehaviour {
    public MenuPlatoons.Sections section;
}
