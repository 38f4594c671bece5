/*
 * Marks a tab with the squad menu section it stands for.
 */
using UnityEngine;

public class SquadMenuTab : MonoBehaviour {
    public MenuSquad.Sections section;
}
