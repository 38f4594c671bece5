/*
 * Holds references to the shoot, hide and scope UI buttons.
 */
using UnityEngine;

public class GameActionButtons : MonoBehaviour {

	public tk2dUIItem shootButton;
	public tk2dUIItem hideButton;
	public tk2dUIItem scopeButton;
}
