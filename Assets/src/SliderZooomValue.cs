/*
 * Rewrites its text mesh every frame with the in-game zoom sensitivity, shown to three decimals.
 */
using UnityEngine;

public class SliderZooomValue : MonoBehaviour
{
 void Update ()
 {
  base.GetComponent<tk2dTextMesh>().text = SensitivityZoomController.GetInGameSensitivity().ToString("F3");
 }
}
