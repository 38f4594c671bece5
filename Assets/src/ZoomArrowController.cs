/*
 * Shows or hides a zoom arrow depending on whether the parent GameScope's zoom bar rotation sits
 * at the min or max zoom limit.
 */
using UnityEngine;

public class ZoomArrowController : MonoBehaviour {

  public bool min;

  GameScope scope;
  Renderer renderer;
  float old;

  void Start () {
    scope = GetComponentInParent<GameScope>();
    renderer = GetComponent<Renderer>();
  }

  void Update () {
    // remove float garbage from zoom bar value
    float zoomBarValue = min ? scope.zoomLimits.min : scope.zoomLimits.max;
    // Subtracting 360 moves eulerAngles z into negative degrees, and the int casts ignore
    // fractions. The renderer is flipped only when its state equals the match result, so it is
    // hidden at the limit and shown elsewhere.
    if ((int)zoomBarValue == (int)(scope.zoomBar.localRotation.eulerAngles.z - 360) == renderer.enabled) {
      renderer.enabled = !renderer.enabled;
    }
  }

}
