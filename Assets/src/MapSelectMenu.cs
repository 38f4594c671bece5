/*
 * Runs a sliding carousel of map-selection pages inside a container: the page in list slot 1 is
 * centred, slot 0 sits to its left and slot 2 to its right. Move rotates that list by one, changes
 * the pose counter and requests a slide. Update turns the request into motion, and MoveElements
 * eases the container toward stepOffset * pose each frame until CheckDestination reports arrival;
 * it then re-enables the arrow buttons and fires OnSwitch. With fewer than three pages, side slots
 * are filled with clones that are destroyed after each slide. The chosen battle mode is saved in
 * PlayerPrefs, and Update replays moves on the first frames to return to it.
 */
using System.Linq;
using static SniperArena;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This "cylinder carousel" implements the menu pages of the map selection.
/// </summary>
public class MapSelectMenu : MonoBehaviour
{

    /// <summary>
    /// Callback type for switch notifications; the argument is the page that is, or is becoming,
    /// centred.
    /// </summary>
    public delegate void OnSwitchDgt(GameObject obj);
	/// <summary>
	/// Raised when a slide finishes, with the new centre page, and on each re-enable after the
	/// first, with allElements[0].
	/// </summary>
	public OnSwitchDgt OnSwitch;
	/// <summary>
	/// Raised inside Move as soon as the list is rotated, before the slide animation starts.
	/// </summary>
	public OnSwitchDgt OnSwitchInstant;
    
    /// <summary>
    /// moveLeft and moveRight are one-frame requests set by Move; the next Update turns them into
    /// movingLeft or movingRight, which MoveElements animates until arrival sets idle.
    /// </summary>
    private enum States {
		idle,
		moveLeft,	
		movingLeft,
		moveRight,
		movingRight
	}
	private States m_State;
	private States state
	{
		get { return m_State; }
		// Only a real change runs UpdateDescriptions; assigning the current state again does
		// nothing.
		set {
			if (m_State != value)
			{
				m_State = value;
				UpdateDescriptions();
			}
		}
	}

	/// <summary>
	/// Page placed in slot 2 at start: allElements[1], or a clone of the last page when fewer than
	/// three pages exist.
	/// </summary>
	private GameObject tempContainer;
	private GameObject tempContainer2;
    /// <summary>
    /// Page pushed out of the list by a clone during a move with fewer than three pages; it is
    /// destroyed once that slide arrives.
    /// </summary>
    private GameObject destroyContainer;
	
	/// <summary>
	/// Multiplied by Time.deltaTime to give the SmoothDamp smoothing time for the container and
	/// headers, so larger values slide more slowly.
	/// </summary>
	public float switchSpeed;
	
	/// <summary>
	/// Start and Move keep these pointing at the last list slot (elementConners) and at slot 1, the
	/// centred page (elementMiddle); the switch control reads elementMiddle for its up and down
	/// buttons.
	/// </summary>
	public GameObject elementConners;
	public GameObject elementMiddle;
	/// <summary>
	/// Inspector list of pages; its order sets the carousel order, and its first page starts
	/// centred.
	/// </summary>
	public List<GameObject> allElements;
	public MapSelectMenuSwitchControl switchBtns;

	/// <summary>
	/// Live slot order: 0 left, 1 centre, 2 right, then the remaining pages; Move rotates it.
	/// </summary>
	private List<GameObject> elements;
	
	/// <summary>
	/// Target x of the container, recomputed each Update as stepOffset * pose.
	/// </summary>
	private float offset;
	/// <summary>
	/// Net move count: +1 per Move(true), -1 per Move(false); it is not wrapped.
	/// </summary>
	private int pose;
	/// <summary>
	/// Distance between neighbouring page centres: page width plus the btwoffset gap.
	/// </summary>
	private float stepOffset;
	
	private tk2dCamera guicamera;
	/// <summary>
	/// Page size derived from the screen extents; for example, an xMax of 1024 gives a width of
	/// (1024 - 272) * 2 = 1504.
	/// </summary>
	private Vector2 blockSize;
	private float oldoffset;
	/// <summary>
	/// Container position where the last slide ended; Update measures travel from it.
	/// </summary>
	private Vector3 oldLocalPos;
	
	/// <summary>
	/// Whether the wrapped edge page has already been relocated during the current slide; reset on
	/// arrival.
	/// </summary>
	private bool elementCorrected;
	/// <summary>
	/// Local x and y the side headers ease toward (x is mirrored for the right page), 122 and 22
	/// units inside the page's half-size.
	/// </summary>
	private Vector2 headerDisablePos;

	/// <summary>
	/// Holds the element that wraps around during the rotation in Move.
	/// </summary>
	private GameObject container;
	
	/// <summary>
	/// Progress of the saved-tab restore: 0 not started, -1 first of two moves made, 1 done; Update
	/// acts only while it is 0 or below.
	/// </summary>
	private int is_scrolled;

    private void OnDisable()
    {
    }

    /// <summary>
    /// Unity calls OnEnable before Start, so the first call only clears isFirstInit; later enables
    /// refocus on the first page, raise OnSwitch and, after DELIVEY_CHECK_DELAY seconds, run the
    /// delivery check.
    /// </summary>
    private void OnEnable()
    {
        if (!isFirstInit)
        {
            OnChangeFocus(allElements[0]);
            if (OnSwitch != null) {
                OnSwitch.Invoke(allElements[0]);
            }

            MonoBehaviourTimer.StartTimer(this, DELIVEY_CHECK_DELAY, () =>
                {
                    DeliveryNotificator.Instance.Check();
                }, 1);
        }
        else
        {
            isFirstInit = false;
        }
        UpdateDescriptions();
    }


    void OnChangeFocus(GameObject focusedobj)
    {
	}
		
    /// <summary>
    /// Horizontal gap between pages, added to the page width for every slot step.
    /// </summary>
    private float btwoffset = 30;

	/// <summary>
	/// Sizes pages from the camera, builds the slot list, hides every page's content except the
	/// centre's, lays pages out one step apart and places the arrow buttons. Example: pages A,B,C,D
	/// give slots [D,A,B,C]; pages A,B give [B,A,clone of B].
	/// </summary>
	private void Start ()
	{	
		guicamera = tk2dCamera.Instance;
		blockSize.x = (guicamera.ScreenExtents.xMax -272)*2;
		blockSize.y = (guicamera.ScreenExtents.yMax -268)*2;
		foreach (var element in GetComponentsInChildren<MapSelectMenuElement>())
		{
			element.borderX = blockSize.x;
		}
        elementConners = allElements.LastOrDefault();
		elementMiddle = allElements[0];
		
		// With fewer than three pages, no distinct page is left for the right slot, so the last
		// page is cloned under the same parent and the "(Clone)" suffix is removed from its name.
		if (allElements.Count <3)
		{ 
			tempContainer = (GameObject) Instantiate(elementConners, elementConners.transform.position, elementConners.transform.rotation);
			tempContainer.transform.parent = elementConners.transform.parent;
			tempContainer.name = tempContainer.name.Replace("(Clone)", string.Empty);
		}
		else{
			tempContainer= allElements[1];
		}
		
		pose = 0;
		stepOffset = blockSize.x + btwoffset;
		oldLocalPos = Vector3.zero;
		
		elements = new List<GameObject>();
		elements.Add(elementConners);
		elements.Add(elementMiddle);
		elements.Add(tempContainer);
		// Appends the pages not yet placed: i runs from 3, taking allElements[2] up to
		// allElements[Count - 2], because the last page is already in slot 0.
		for (int i = elements.Count; i < allElements.Count; i++)
		{
			elements.Add(allElements[i-1]);
		}
		
		for(int i = 0; i < elements.Count; i++)
		{
			elements[i].GetComponentInChildren<MapSelectMenuElement>().Content.SetActive(false);
		}
		elements[1].GetComponentInChildren<MapSelectMenuElement>().Content.SetActive(true);
		headerDisablePos = new Vector2(blockSize.x/2 - 122, blockSize.y/2 - 22);
		
		for(int i = 0; i < elements.Count; i++)
		{
			GameObject obj = elements[i];
			// Slot i goes (i - 1) steps from the origin: slot 1 at 0, slot 0 one step left, slot 2
			// one step right and later slots further right.
			obj.transform.localPosition = new Vector3((blockSize.x + btwoffset)*(i-1), obj.transform.localPosition.y, obj.transform.localPosition.z);
			foreach (Transform child in obj.transform)
			{
				SetBlockBordersPosition(child);
				SetBlockFillPosition(child);
			}
		}

		// A zero speed gives SmoothDamp a zero smoothing time, so the headers settle at their
		// targets at once instead of animating there.
		TextUpdate(0);
		
		foreach (Transform child in switchBtns.transform)
		{
			float mul = 0;
			if(child.name == "LeftBtn")
			{
				mul = -1;
			}
			if(child.name == "RightBtn")
			{
				mul = 1;
			}
			// LeftBtn goes to -(xMax - 120) and RightBtn to +(xMax - 120); any other child gets x
			// = 0.
			child.localPosition = new Vector3((guicamera.ScreenExtents.xMax-120) * mul, child.localPosition.y, child.localPosition.z);
		}
	}

	/// <summary>
	/// Stretches a child named "Fill" to the page width and keeps its height.
	/// </summary>
	private void SetBlockFillPosition(Transform obj)
	{
		if (obj.name == "Fill")
		{
			var fillsprite = obj.GetComponent<tk2dSlicedSprite>();
			fillsprite.dimensions = new Vector2(blockSize.x, fillsprite.dimensions.y);
		}
	}

	/// <summary>
	/// Stretches children named "BorderX" or "BgX" to the page width, and their box collider too
	/// when one is present.
	/// </summary>
	private void SetBlockBordersPosition(Transform obj)
	{
		if (obj.name == "BorderX" || obj.name == "BgX")
		{
			var borderXsprite = obj.GetComponent<tk2dSlicedSprite>();
			borderXsprite.dimensions = new Vector2(blockSize.x, borderXsprite.dimensions.y);
			if (borderXsprite.GetComponent<Collider>())
			{
				var borderXcollider = borderXsprite.GetComponent<BoxCollider>();
				borderXcollider.size = new Vector3(blockSize.x, borderXcollider.size.y, borderXcollider.size.z);
			}
		}
	}
    

    /// <summary>
    /// current_battle_mode_tab is the mode of the centred page, updated by Move and saved to
    /// PlayerPrefs; battle_mode_tab is the saved mode read in Awake, which Update scrolls back to.
    /// </summary>
    private int current_battle_mode_tab = (int)SniperArena.BattleMode.DailyQuest;
	private int battle_mode_tab =(int)SniperArena.BattleMode.DailyQuest;
    private void Update ()
	{

        // Restores the saved tab with a fixed number of moves per mode: JoinTop one Move(true),
        // JoinRandom one Move(false), TeamVsTeam two Move(false), OpenTeamVsOpenTeam two
        // Move(true), PvP24 as many Move(false) as needed; other modes stay on the first page.
        if (is_scrolled <= 0)
        {

            if (battle_mode_tab == (int)SniperArena.BattleMode.JoinTop)
            {
                Move(true);
                is_scrolled = 1;
            }
            else if (battle_mode_tab == (int)SniperArena.BattleMode.JoinRandom)
            {
                Move(false);
                is_scrolled = 1;
            }
            else if (battle_mode_tab == (int)SniperArena.BattleMode.TeamVsTeam)
            {
                // Waits for idle so the second Move is not dropped; the first call sets -1, and
                // the call after the first slide ends sets 1.
                if (state == States.idle)
                {
                    Move(false);
                    if (is_scrolled == 0)
                    {
                        is_scrolled = -1;
                    }
                    else
                    {
                        is_scrolled = 1;
                    }
                }
            }
            else if (battle_mode_tab == (int)SniperArena.BattleMode.PvP24)
            {
                // Forces idle and calls Move(false) every frame, cutting any running slide short,
                // until the centred page's mode equals the saved one.
                if (state == States.idle || state == States.movingLeft || state == States.movingRight)
                {
                    state = States.idle;
                    Move(false);
                    if (current_battle_mode_tab == battle_mode_tab)
                    {
                        is_scrolled = 1;
                    }
                }
            }
            else if (battle_mode_tab == (int)SniperArena.BattleMode.OpenTeamVsOpenTeam)
            {
                if (state == States.idle)
                {
                    Move(true);
                    if (is_scrolled == 0)
                    {
                        is_scrolled = -1;
                    }
                    else
                    {
                        is_scrolled = 1;
                    }
                }
            }
            else
            {
                is_scrolled = 1;
            }
        }
        
        // Promotes a move request to the moving state one frame after Move set it.
        if (state == States.moveRight)
		{
			state = States.movingRight;
		}
        if (state == States.moveLeft)
		{
			state = States.movingLeft;
		}
		// Example: with stepOffset 1534 and pose -1, the container heads for x = -1534.
		offset = stepOffset * pose;
		
		if (state == States.movingLeft || state == States.movingRight)
		{
			MoveElements();
		}
		
		// Relocates the page that wrapped around in Move: it keeps its old spot until the
		// container has travelled 272 units, then jumps to one step from the centre on the side
		// the slide brings into view.
		if (!elementCorrected)
		{
            if (Mathf.Abs(transform.localPosition.x - oldLocalPos.x) >= 272) 
			{
                if (state == States.movingLeft)
                {
                    // A local x of -step * pose keeps a page at the screen centre, so adding one
                    // step puts elements[2] just right of centre; for pose -1 and step 1534 that
                    // is 3068.
                    elements[2].transform.localPosition = new Vector3(
                        (blockSize.x + btwoffset)*pose*-1 + (blockSize.x + btwoffset),
                        elements[2].transform.localPosition.y, elements[2].transform.localPosition.z);
                }
                if (state == States.movingRight)
                {
                    // Mirror case: one step left of the centred position puts elements[0] just
                    // left of centre.
                    elements[0].transform.localPosition = new Vector3(
                        (blockSize.x + btwoffset)*pose*-1 - (blockSize.x + btwoffset),
                        elements[2].transform.localPosition.y, elements[2].transform.localPosition.z);
                }
				elementCorrected = true;
			}

        }
	}
	
	/// <summary>
	/// Eases the centre header to (0, 600), scale 1.45, full alpha and a 3000-unit wrap, and both
	/// side headers to height 440, scale 1, half alpha and a 214-unit wrap. Each animated value has
	/// its own velo slot, so SmoothDamp keeps separate velocities.
	/// </summary>
	private void TextUpdate(float switchSpeed)
	{
		GameObject headerName = elements[1].transform.GetComponentInChildren<MapSelectMenuElement>().HeaderName;
		
		headerName.transform.localPosition = new Vector3(Mathf.SmoothDamp(headerName.transform.localPosition.x, 0f, ref velo[1], switchSpeed*Time.deltaTime),
		                                                 Mathf.SmoothDamp(headerName.transform.localPosition.y, 600, ref velo[2], switchSpeed*Time.deltaTime),
		                                                 headerName.transform.localPosition.z);
		tk2dTextMesh textmesh = headerName.GetComponent<tk2dTextMesh>();
		textmesh.wordWrapWidth = 3000;
		textmesh.formatting = false;
		textmesh.scale = new Vector3(Mathf.SmoothDamp(textmesh.scale.x,1.45f, ref velo[3], switchSpeed*Time.deltaTime), 
		                             Mathf.SmoothDamp(textmesh.scale.y,1.45f, ref velo[4], switchSpeed*Time.deltaTime),
		                             textmesh.scale.z);
		
		textmesh.color = new Color(textmesh.color.r, textmesh.color.g, textmesh.color.b, Mathf.SmoothDamp(textmesh.color.a,1, ref velo[13], switchSpeed*Time.deltaTime));
		
		
		headerName = elements[0].transform.GetComponentInChildren<MapSelectMenuElement>().HeaderName;
		headerName.transform.localPosition = new Vector3(Mathf.SmoothDamp(headerName.transform.localPosition.x, headerDisablePos.x, ref velo[5], switchSpeed*Time.deltaTime),
																Mathf.SmoothDamp(headerName.transform.localPosition.y,440f, ref velo[6], switchSpeed*Time.deltaTime),
																headerName.transform.localPosition.z);
		textmesh = headerName.GetComponent<tk2dTextMesh>();
		textmesh.wordWrapWidth = 214;
		textmesh.formatting = true;

		textmesh.scale = new Vector3(Mathf.SmoothDamp(textmesh.scale.x,1, ref velo[7], switchSpeed*Time.deltaTime), 
		                             Mathf.SmoothDamp(textmesh.scale.y,1, ref velo[8], switchSpeed*Time.deltaTime),
		                             textmesh.scale.z);

		textmesh.color = new Color(textmesh.color.r, textmesh.color.g, textmesh.color.b, Mathf.SmoothDamp(textmesh.color.a,0.5f, ref velo[14], switchSpeed*Time.deltaTime));
		
		
		headerName = elements[2].transform.GetComponentInChildren<MapSelectMenuElement>().HeaderName;
		headerName.transform.localPosition = new Vector3(Mathf.SmoothDamp(headerName.transform.localPosition.x, headerDisablePos.x*-1, ref velo[9], switchSpeed*Time.deltaTime),
		                                                   		 Mathf.SmoothDamp(headerName.transform.localPosition.y,440f, ref velo[10], switchSpeed*Time.deltaTime),
		                                                   		 headerName.transform.localPosition.z);
		textmesh = headerName.GetComponent<tk2dTextMesh>();
		textmesh.wordWrapWidth = 214;
		textmesh.formatting = true;

		textmesh.scale = new Vector3(Mathf.SmoothDamp(textmesh.scale.x,1, ref velo[11], switchSpeed*Time.deltaTime), 
		                             Mathf.SmoothDamp(textmesh.scale.y,1, ref velo[12], switchSpeed*Time.deltaTime),
		                             textmesh.scale.z);

		textmesh.color = new Color(textmesh.color.r, textmesh.color.g, textmesh.color.b, Mathf.SmoothDamp(textmesh.color.a,0.5f, ref velo[15], switchSpeed*Time.deltaTime));

		
	}
	
	/// <summary>
	/// One animation step per frame: slides the container toward offset, updates the headers and,
	/// on arrival, finishes the move.
	/// </summary>
	private void MoveElements()
	{
        transform.localPosition = new Vector3(Mathf.SmoothDamp(transform.localPosition.x, offset, ref velo[0], switchSpeed * Time.deltaTime), transform.localPosition.y, transform.localPosition.z);


		TextUpdate(switchSpeed);
		
		// On arrival the container snaps exactly to offset, the replaced page is destroyed, the
		// arrows return and OnSwitch reports the new centre page; idle is set before OnSwitch, so
		// a Move called from a handler is accepted.
		if (CheckDestination())
		{
			Destroy(destroyContainer);
			transform.localPosition = new Vector3(offset, transform.localPosition.y, transform.localPosition.z);
			oldLocalPos = transform.localPosition;
			elementCorrected = false;
			switchBtns.On();
			state = States.idle;
            OnChangeFocus(elements[1]);
            if (OnSwitch != null)
            {
                OnSwitch.Invoke(elements[1]);
            }
        }
		// Cancels the container's shift for the arrow buttons, whose parent holds this menu, so
		// they stay in place on screen.
		switchBtns.transform.localPosition = new Vector3(transform.localPosition.x*-1, switchBtns.transform.localPosition.y, switchBtns.transform.localPosition.z);
	}
	
	/// <summary>
	/// SmoothDamp velocities: 0 container; 1-4 and 13 centre header; 5-8 and 14 left header; 9-12
	/// and 15 right header; Move zeroes them all.
	/// </summary>
	private float[] velo = new float[16];
	
	/// <summary>
	/// Arrival test with a 1-unit tolerance in the direction of travel; for example, when moving
	/// left to offset -1534, x = -1533.2 counts as arrived. It is false while idle.
	/// </summary>
	private bool CheckDestination()
	{
		if (state == States.movingLeft)
		{
			if (transform.localPosition.x <= offset + 1)
			{
				return true;
			}
		}
		if (state == States.movingRight)
		{
			if (transform.localPosition.x >= offset - 1)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Ignored unless idle, so input during a slide is dropped. true rotates the list right (last
	/// page to slot 0) and raises pose; false rotates it left (slot 0 to the end) and lowers pose.
	/// Example: [D,A,B,C] becomes [C,D,A,B] for true and [A,B,C,D] for false.
	/// </summary>
	public void Move(bool direction)
	{
		if (state == States.idle)
		{
            
			// The arrows stay hidden and unclickable until MoveElements calls On at arrival.
			switchBtns.Off();
			if (direction)
			{
				pose++;
				container = elements.Last();
				for (int i = elements.Count -1, j = 0; i>=j; i--)
				{
					elements[i] = (i == j) ? container : elements[i - 1];
				}
				
				// Captures the wrapped page's transform before any swap, so a clone can take its
				// position and parent.
				TransformData elementCornersTransform = TransformUtils.Clone(elements[0].transform); ;
                // With fewer than three pages, slot 0 is swapped for a clone of the last slot, and
                // the old object is destroyed at arrival. Example with two pages: [B,A,B'] rotates
                // to [B',B,A], then B' is replaced by a clone of A.
                if (allElements.Count < 3)
				{
					destroyContainer = elements[0];
					elements[0] = (GameObject) Instantiate(elements[elements.Count - 1], elementCornersTransform.position , elementCornersTransform.rotation);
				}
				elementMiddle = elements[1];
				elementConners = elements.Last();
				
				// Only the centred page shows its content.
				for(int i = 0; i < elements.Count; i++)
				{
					if (i == 1)
					{
						elements[i].GetComponentInChildren<MapSelectMenuElement>().Content.SetActive(true);
					}
					else
					{
						elements[i].GetComponentInChildren<MapSelectMenuElement>().Content.SetActive(false);
					}
				}

                
				// Instantiate adds "(Clone)" and was given no parent, so the suffix is removed and
				// the captured parent is restored.
				elements[0].name = elements[0].name.Replace("(Clone)", string.Empty);
				elements[0].transform.parent = elementCornersTransform.parent; // set a "parent" of the object that we took earlier
				
				state = States.moveRight;
				
			}else{
				pose--;
				container = elements[0];
                for (int i = 0, j = elements.Count - 1; i <= j; i++)
				{
					elements[i] = (i == j) ? container : elements[i + 1];
				}
				
				GameObject elementConners1 = elements.Last();
				TransformData elementConnersTransform = TransformUtils.Clone(elementConners1.transform); ;
				// Mirror of the right move: the last slot is swapped for a clone of slot 0.
				if (allElements.Count < 3)
				{
					destroyContainer = elements[elements.Count - 1];
					elements[elements.Count - 1] = (GameObject) Instantiate(elements[0], elementConnersTransform.position , elementConnersTransform.rotation);
				}
				elementMiddle = elements[1];
				
				elementConners = elementConners1;
				
				for(int i = 0; i < elements.Count; i++)
				{
					if (i == 1)
					{
						elements[i].GetComponentInChildren<MapSelectMenuElement>().Content.SetActive(true);
					}else{
						elements[i].GetComponentInChildren<MapSelectMenuElement>().Content.SetActive(false);
					}
				}
				
				elementConners1.name = elementConners1.name.Replace("(Clone)", string.Empty);
				elementConners1.transform.parent = elementConnersTransform.parent; // set a "parent" of the object that we took earlier
				
				state = States.moveLeft;
			}
			// Listeners hear of the new centre page at once; OnSwitch follows only when the slide
			// ends.
			if(OnSwitchInstant != null)
			{
				OnSwitchInstant.Invoke(elements[1]);
			}

			// Passing true also searches inactive children, so the mode is found even if the
			// scroll object is inactive.
			current_battle_mode_tab = (int)elements[1].GetComponentInChildren<MenuMapsScroll>(true).type;

			// Starts every SmoothDamp of the new slide from zero velocity.
			for (int i = 0; i < velo.Length; i++)
			{
				velo[i] = 0;
			}
		}
	}
	
	/// <summary>
	/// Returns the live list itself, so callers see later rotations.
	/// </summary>
	public List<GameObject> GetElements()
	{
		return elements;
	}
	
	private void UpdateDescriptions()
	{
	}

	public int GetCurrentBattleMode()
	{
		return current_battle_mode_tab;
	}


	/// <summary>
	/// Adds a navigator behaviour bound to the parent MenuElements, whose hide event saves the
	/// centred mode, then loads the saved mode (default DailyQuest) that Update scrolls back to.
	/// </summary>
	private void Awake()
	{	
		
		var behaviour = gameObject.AddComponent<MenuNavigatorEventsWithBehaviour>();
		behaviour.SetElement(GetComponentInParent<MenuElements>());
		((MenuNavigatorEventsWithBehaviour)behaviour).events.OnMenuHide = (element) =>
		{
			PlayerPrefs.SetInt("battle_mode_tab", current_battle_mode_tab);
			PlayerPrefs.Save();
		};

		battle_mode_tab = PlayerPrefs.GetInt("battle_mode_tab", (int)SniperArena.BattleMode.DailyQuest);
	}

	/// <summary>
	/// Also saves on destroy, so the mode is kept even without a hide event.
	/// </summary>
	private void OnDestroy()
	{
		PlayerPrefs.SetInt("battle_mode_tab", current_battle_mode_tab);
		PlayerPrefs.Save();
	}
		
    private bool isFirstInit = true;
    /// <summary>
    /// Seconds before the delivery check started by OnEnable.
    /// </summary>
    private const float DELIVEY_CHECK_DELAY = 1.0f;
}
