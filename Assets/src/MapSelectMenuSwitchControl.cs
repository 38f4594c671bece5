/*
 * Drives the carousel's arrow and up/down buttons: releasing the left or right arrow calls
 * Move(true) or Move(false) on the parent MapSelectMenu and plays a swipe sound, while up and down
 * scroll the centred page's MenuMapsScroll. MapSelectMenu calls Off when a slide starts, which
 * hides the buttons and disables the arrow colliders, and On when the slide ends. On re-enables
 * the colliders and starts Showing, which fades the arrows in and slides them back to their
 * recorded start positions. Those positions are captured on the first arrow press, and by every
 * Off call before that press.
 */
using System.Collections;
using static SniperArena;
using UnityEngine;
using System.Collections.Generic;

public class MapSelectMenuSwitchControl : MonoBehaviour
{
	public tk2dUIItem leftBtn;
	public tk2dUIItem rightBtn;

	public tk2dUIItem upBtn;
	public tk2dUIItem downBtn;
	
	/// <summary>
	/// The MapSelectMenu on the parent object, found in Start.
	/// </summary>
	private MapSelectMenu previewMenuElements;
	
	/// <summary>
	/// Resting local positions of the left and right arrows; Showing eases the arrows back to them.
	/// </summary>
	private Vector3[] startPositions = new Vector3[2];
	private tk2dSprite leftSprite;
	private tk2dSprite rightSprite;
	
	private tk2dSprite upSprite;
	private tk2dSprite downSprite;
	
	/// <summary>
	/// Length in seconds of the fade-in in Showing, also the budget for its SmoothDamp times.
	/// </summary>
	public float fadeTime;
	/// <summary>
	/// SmoothDamp velocities for the left and right arrow alphas; veloV3 holds those for their
	/// positions.
	/// </summary>
	private float[] velo = new float[2];
	private Vector3[] veloV3 = new Vector3[2];
	
	/// <summary>
	/// Cleared by Off; Showing stops at its next frame once it sees false.
	/// </summary>
	private bool allowPlay = true;
	
	private List<GameObject> elements;
	/// <summary>
	/// Set once an arrow press has recorded the start positions; SetBtnsInvisible and Off check it.
	/// </summary>
	private bool Init;
	
	void Start ()
	{
		previewMenuElements = transform.parent.GetComponent<MapSelectMenu>();
		leftBtn.OnDown += OnLeftBtnDown;
		rightBtn.OnDown += OnRightBtnDown;
		
		leftBtn.OnUp += OnLeftBtnUp;
		rightBtn.OnUp += OnRightBtnUp;

		upBtn.OnClick += OnUp;
		downBtn.OnClick += OnDown;
		
		leftSprite = leftBtn.GetComponentInChildren<tk2dSprite>();
		rightSprite = rightBtn.GetComponentInChildren<tk2dSprite>();
		
		upSprite = upBtn.GetComponentInChildren<tk2dSprite>();
		downSprite = downBtn.GetComponentInChildren<tk2dSprite>();
	}
	
	/// <summary>
	/// Only records the arrow start positions on the first press; the move itself happens on
	/// release.
	/// </summary>
	void OnLeftBtnDown()
	{
		elements = previewMenuElements.GetElements();
		
		if (!Init)
		{
			startPositions[0] = leftBtn.transform.localPosition;
			startPositions[1] = rightBtn.transform.localPosition;
			Init = true;
		}

	}
	
	void OnLeftBtnUp()
	{
		// The left arrow calls Move(true), which rotates the last page into view; Move ignores the
		// call while a slide runs, but the sound still plays.
		previewMenuElements.Move(true);
		Sounds.menu.PlaySound("swipe");
	}
	
	void OnRightBtnDown()
	{
		elements = previewMenuElements.GetElements();
		
		if (!Init)
		{
			startPositions[0] = leftBtn.transform.localPosition;
			startPositions[1] = rightBtn.transform.localPosition;
			Init = true;
		}
	}
	
	void OnRightBtnUp()
	{
		previewMenuElements.Move(false);
		Sounds.menu.PlaySound("swipe");
	}

	/// <summary>
	/// The up and down buttons pass -1 and 1 to the centred page's scroll.
	/// </summary>
	void OnUp()
	{	
		previewMenuElements.elementMiddle.GetComponentInChildren<MenuMapsScroll>().ChangePos(-1);
	}
	void OnDown()
	{
		previewMenuElements.elementMiddle.GetComponentInChildren<MenuMapsScroll>().ChangePos(1);
	}

	/// <summary>
	/// Hides only the up and down arrows by setting their alpha to zero.
	/// </summary>
	public void SetBtnsInvisible2()
	{
		upSprite.color = new Color(upSprite.color.r,upSprite.color.g,upSprite.color.b, 0);
		downSprite.color = new Color(downSprite.color.r,downSprite.color.g,downSprite.color.b, 0);
	}
	
	/// <summary>
	/// Nothing is hidden before the first arrow press, because Init is still false then.
	/// </summary>
	void SetBtnsInvisible()
	{
		if (Init)
		{			
		leftSprite.color = new Color(leftSprite.color.r,leftSprite.color.g,leftSprite.color.b, 0);
		rightSprite.color = new Color(rightSprite.color.r,rightSprite.color.g,rightSprite.color.b, 0);
			upSprite.color = new Color(upSprite.color.r,upSprite.color.g,upSprite.color.b, 0);
			downSprite.color = new Color(downSprite.color.r,downSprite.color.g,downSprite.color.b, 0);
		}
	}
	
	/// <summary>
	/// Blocks input for a slide: the arrows become unclickable and, once initialised, return to
	/// their start positions, so a Showing that was cut short leaves them in place.
	/// </summary>
	public void Off()
	{	
		allowPlay = false;
		
		SetBtnsInvisible();
		
		leftBtn.GetComponent<Collider>().enabled = false;
		rightBtn.GetComponent<Collider>().enabled = false;
		
		// Until the first press, each Off re-records the current positions as start positions;
		// Init stays false.
		if (!Init)
		{
			startPositions[0] = leftBtn.transform.localPosition;
			startPositions[1] = rightBtn.transform.localPosition;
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
		
		leftBtn.GetComponent<Collider>().enabled = true;
		rightBtn.GetComponent<Collider>().enabled = true;
		
		StopCoroutine(Showing());
		StartCoroutine(Showing());
	}
	
	
	
	/// <summary>
	/// Pushes each arrow 15 units toward the centre, then over fadeTime fades them in and eases
	/// them back to their start positions; the up and down arrows follow the left arrow's alpha
	/// only for JoinRandom, TeamVsTeam and OpenTeamVsOpenTeam, and are hidden otherwise.
	/// </summary>
	IEnumerator Showing()
	{
        var mode = previewMenuElements.elementMiddle.GetComponentInChildren<MenuMapsScroll>().type;

		Vector3 n = new Vector3(15,0,0);
		
		leftBtn.transform.localPosition += n;
		rightBtn.transform.localPosition -= n;
		
		float delay = 0;
        // The smoothing time fadeTime - delay shrinks each frame, so values close in on their
        // targets near the end; with fadeTime 0.5, after 0.4 s it is 0.1.
        while(delay < fadeTime)
		{
			if(allowPlay == false)
			{
				yield break;
			}
			//Appearance Arrows
			leftSprite.color = new Color(leftSprite.color.r, leftSprite.color.g, leftSprite.color.b, Mathf.SmoothDamp(leftSprite.color.a ,1, ref velo[0], fadeTime - delay));
		    if ((int)mode == (int)BattleMode.JoinRandom ||
		        mode == BattleMode.TeamVsTeam||
				mode == BattleMode.OpenTeamVsOpenTeam)
		    {
		        upSprite.color = downSprite.color = leftSprite.color;
		    }
		    else
		    {
		        downSprite.color = new Color(downSprite.color.r, downSprite.color.g, downSprite.color.b, 0);
		        upSprite.color = downSprite.color;
		    }

		    // The right arrow's alpha is eased from the left arrow's alpha, so both arrows fade in
		    // step.
		    rightSprite.color = new Color(rightSprite.color.r, rightSprite.color.g, rightSprite.color.b, Mathf.SmoothDamp(leftSprite.color.a ,1, ref velo[1], fadeTime - delay));
			
			//Fixing the arrows at the beginning of the animation when the buttons are touched
			leftBtn.transform.localPosition = Vector3.SmoothDamp(leftBtn.transform.localPosition, startPositions[0], ref veloV3[0], fadeTime - delay);
			rightBtn.transform.localPosition = Vector3.SmoothDamp(rightBtn.transform.localPosition, startPositions[1], ref veloV3[1], fadeTime - delay);

			delay += Time.deltaTime;
			
			// Waits one frame between steps.
			yield return 0;
		}
	}


    /// <summary>
    /// Fades only the up and down arrows toward full alpha over fadeTime, for the same three modes
    /// as Showing; it shares velo[0] with the left arrow fade.
    /// </summary>
    IEnumerator Showing2()
    {
        var mode = previewMenuElements.elementMiddle.GetComponentInChildren<MenuMapsScroll>().type;
        float delay = 0;
        while (delay < fadeTime)
        {
            if ((int)mode == (int)BattleMode.JoinRandom ||
                mode == BattleMode.TeamVsTeam ||
                mode == BattleMode.OpenTeamVsOpenTeam)
            {
                upSprite.color = downSprite.color = new Color(leftSprite.color.r, leftSprite.color.g, leftSprite.color.b, Mathf.SmoothDamp(leftSprite.color.a, 1, ref velo[0], fadeTime - delay));
            }

            delay += Time.deltaTime;

            yield return 0;
        }
    }

}
