/*
 * Component that tags its GameObject with one SniperArena.Items value.
 */
using UnityEngine;

public class ItemTypes : MonoBehaviour {
	public SniperArena.Items item;
}
