using UnityEngine;

// Once started (scrolling = true), glides its scroll area to the top of the list.
public class ScrollAnimation : MonoBehaviour
{
	public bool scrolling;
	public float speed = 2f;

	void Update()
	{
		if (scrolling)
		{
			tk2dUIScrollableArea area = GetComponent<tk2dUIScrollableArea>();
			// speed is in scroll fraction per second: at 2, a list scrolled to the bottom reaches
			// the top in half a second.
			area.SetScrollPercentWithoutEvent(Mathf.MoveTowards(area.Value, 0f, speed * Time.deltaTime));
			// Stops by itself once the top is reached.
			scrolling = area.Value > 0f;
		}
	}
}
