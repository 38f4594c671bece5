/*
 * Writes the stamina cost of SniperArena.gametoload into the attached text mesh once at start, and
 * Commit applies it.
 */
using UnityEngine;

public class StaminaValueToTextMesh : MonoBehaviour {

	void Start () 
	{
        tk2dTextMesh thisText = GetComponent<tk2dTextMesh>();
        thisText.text =  ServerData.GetStaminaCost(SniperArena.gametoload).ToString();
        thisText.Commit();
	}
}
