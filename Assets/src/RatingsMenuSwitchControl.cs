/*
 * Controls the left and right arrows that page the rating menu held by the parent MenuRating.
 * Pressing an arrow makes the fill renderer of the first or third menu element visible, and
 * releasing it moves the menu and plays a swipe sound. Off hides the arrows, disables their
 * colliders and snaps them back to their rest positions. On re-enables them and runs Showing,
 * which fades them in while easing them outward to those rest positions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RatingsMenuSwitchControl : MonoBehaviour
{
	private MenuRating previewMenuElements;
	private List<GameObject> elements;
	private tk2dSprite leftSprite;
	private tk2dSprite rightSprite;
	public tk2dUIItem leftBtn;
	public tk2dUIItem rightBtn;
	/// <summary>
	/// Set once the first press has recorded the rest positions; an Off before any press records
	/// them without setting this flag.
	/// </summary>
	private bool Init;
	private Vector3[] startPositions = new Vector3[2];
	public float fadeTime;
	/// <summary>
	/// SmoothDamp velocity state for the two alphas and the two positions, carried from frame to
	/// frame.
	/// </summary>
	private float[] velo = new float[2];
	private Vector3[] veloV3 = new Vector3[2];
	private bool allowPlay = true;

	void Start () {
		this.previewMenuElements = this.transform.parent.GetComponent<MenuRating> ();
        leftBtn.OnDown += this.OnLeftBtnDown;
        rightBtn.OnDown += this.OnRightBtnDown;
        leftBtn.OnUp += this.OnLeftBtnUp;
        rightBtn.OnUp += this.OnRightBtnUp;


        leftSprite = leftBtn.GetComponentInChildren<tk2dSprite>();
		rightSprite = rightBtn.GetComponentInChildren<tk2dSprite> ();
	}

	void OnLeftBtnDown()
	{
		elements = this.previewMenuElements.GetElements ();
		// The left arrow reveals the fill of element 0 and the right arrow that of element 2, so
		// GetElements must return at least three elements.
		elements [0].GetComponentInChildren<PreviewMenuFill> ().GetComponent<Renderer> ().enabled = true;
		if (!Init) {
			startPositions[0] = leftBtn.transform.localPosition;
			startPositions [1] = rightBtn.transform.localPosition;
			Init = true;
		}
	}

	void OnLeftBtnUp()
	{
        previewMenuElements.Move (true);
        Sounds.menu.PlaySound("swipe");
	}

	void OnRightBtnDown () {
		elements = this.previewMenuElements.GetElements ();
		elements [2].GetComponentInChildren<PreviewMenuFill> ().GetComponent<Renderer> ().enabled = true;
		if (!Init) {
			startPositions[0] = leftBtn.transform.localPosition;
			startPositions [1] = rightBtn.transform.localPosition;
			Init = true;
		}
	}

	void OnRightBtnUp()
	{
        previewMenuElements.Move (false);
        Sounds.menu.PlaySound("swipe");
	}

	private void SetBtnsInvisible()
	{
		// Before Init is set, the alpha is left untouched.
		if (Init) {
			leftSprite.color = new Color (leftSprite.color.r, leftSprite.color.g, leftSprite.color.b, 0);
			rightSprite.color = new Color (rightSprite.color.r, rightSprite.color.g, rightSprite.color.b, 0);
		}
	}

	public void Off()
	{
		allowPlay = false;
		SetBtnsInvisible();
		leftBtn.GetComponent<Collider> ().enabled = false;
		rightBtn.GetComponent<Collider> ().enabled = false;

		// If no rest position has been recorded yet, the current one is stored so that Showing has
		// a target to return to.
		if (!Init) {
			startPositions [0] = leftBtn.transform.localPosition;
			startPositions [1] = rightBtn.transform.localPosition;
		}
		else
		{
			leftBtn.transform.localPosition = startPositions[0];
			rightBtn.transform.localPosition = startPositions[1];
		}
	}

	public void On()
	{
		allowPlay = true;
		SetBtnsInvisible();
		leftBtn.GetComponent<Collider> ().enabled = true;
		rightBtn.GetComponent<Collider> ().enabled = true;
		StartCoroutine (Showing ());
	}

	IEnumerator Showing()
	{
		// The arrows start 15 units toward each other and then ease back outward.
		Vector3 offset = new Vector3 (15, 0, 0);
		leftBtn.transform.localPosition += offset;
		rightBtn.transform.localPosition -= offset;

		float timer = 0;

		// The smoothing time shrinks as timer grows, so the easing tightens toward the end. A
		// later Off clears allowPlay and stops the loop on its next pass.
		while (timer < this.fadeTime) {
			if (!allowPlay) {
				break;
			}
			leftSprite.color = new Color (leftSprite.color.r, leftSprite.color.g, leftSprite.color.b, Mathf.SmoothDamp (leftSprite.color.a, 1, ref velo [0], fadeTime - timer));
			rightSprite.color = new Color (rightSprite.color.r, rightSprite.color.g, rightSprite.color.b, Mathf.SmoothDamp (leftSprite.color.a, 1, ref velo [1], fadeTime - timer));
			leftBtn.transform.localPosition = Vector3.SmoothDamp (leftBtn.transform.localPosition, startPositions [0], ref veloV3 [0], fadeTime - timer);
			rightBtn.transform.localPosition = Vector3.SmoothDamp (rightBtn.transform.localPosition, startPositions [1], ref veloV3 [1], fadeTime - timer);

			// Waits one frame; timer then advances by that frame's deltaTime.
			yield return 0;
			timer += Time.deltaTime;
		}
	}
}
