/*
 * Keeps the sibling GUIScroll's minimum x in step with the screen width, setting it once in Awake
 * and again every frame in Update.
 */
using UnityEngine;

public class GuiScrollMaxValueViaScreen:MonoBehaviour
{

  
	public bool minXValue = false;
	public bool minXValueInverted = false;
	public float minXValueOffset;
  void Awake()
  {
    GUIScroll scroll = GetComponent<GUIScroll>();
    // k is the gap between 2048 and twice the right screen extent. For example, xMax 900 gives k
    // 248 and a limit of 1800, which is negated when minXValueInverted is set and then has
    // minXValueOffset added.
    float k = Mathf.Abs(2048 - tk2dCamera.Instance.ScreenExtents.xMax * 2);
    scroll.minLocalPositions.x = (2048-k)*(minXValueInverted?-1:1)+minXValueOffset;
  }
	
	void Update()
  {
    GUIScroll scroll = GetComponent<GUIScroll>();
    float k = Mathf.Abs(2048 - tk2dCamera.Instance.ScreenExtents.xMax * 2);
    scroll.minLocalPositions.x = (2048-k)*(minXValueInverted?-1:1)+minXValueOffset;
  }
}
