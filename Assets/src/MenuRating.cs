/*
 * Runs a sideways carousel of rating panels. Five panel objects sit in a list whose index 1 is the
 * centred panel; Move rotates that list one step and changes pose, and this object's x then slides
 * toward stepOffset times pose. Update turns a move request into a moving state. Each frame after
 * that, MoveElements eases the position and TextUpdate eases the three visible headers until
 * CheckDestination reports arrival, which re-enables the switch buttons, returns to idle and
 * raises OnSwitch. Start builds the list and sizes the panels from the camera extents, so it must
 * run before Move.
 */
using UnityEngine;

public class MenuRating : MonoBehaviour {
	/// <summary>
	/// Seconds to wait before the delivery check that is scheduled on each enable after the first.
	/// </summary>
	private const float DELIVEY_CHECK_DELAY = 1f;

	public delegate void OnSwitchDgt (GameObject obj);

	/// <summary>
	/// Raised with the new centre panel once a slide has reached its destination.
	/// </summary>
	public OnSwitchDgt OnSwitch;
	/// <summary>
	/// Raised with the new centre panel as soon as Move rotates the list, before any sliding.
	/// </summary>
	public OnSwitchDgt OnSwitchInstant;
	/// <summary>
	/// Multiplied by Time.deltaTime to give the SmoothDamp smooth time, so the easing time depends
	/// on frame length.
	/// </summary>
	public float switchSpeed;
	public GameObject elementConners;
	public GameObject elementMiddle;
	/// <summary>
	/// Start reads indices 0 to 4: 0 is the centre panel, 1 the left one, 2 the right one, and 3
	/// and 4 are parked two steps to the right.
	/// </summary>
	public System.Collections.Generic.List<GameObject> allElements;
	public RatingsMenuSwitchControl switchBtns;

	/// <summary>
	/// Items whose press clears canPress and whose release sets it again.
	/// </summary>
	public tk2dUIItem[] tests;


	/// <summary>
	/// Static, so it is shared by every instance and readable by other classes without a reference.
	/// </summary>
	public static bool canPress=false;

	public void StartTest()
	{
		MenuRating.canPress=false;
	}

	public void EnsTest()
	{
		MenuRating.canPress=true;
	}

	/// <summary>
	/// moveLeft and moveRight are one-frame requests set by Move; Update turns them into the moving
	/// states that drive the animation.
	/// </summary>
	private enum States {
		idle,
		moveLeft,
		movingLeft,
		moveRight,
		movingRight,
	}

	States m_State = States.idle;

	States state {
		get {
			return m_State;
		}
		set {
			// UpdateDescriptions runs only when the state actually changes, not on repeated
			// assignment of the same value.
			if (m_State != value) {
				m_State = value;
				UpdateDescriptions();
			}
		}
	}

	/// <summary>
	/// Gap in local units between neighbouring panels; it is added to the panel width to give one
	/// carousel step.
	/// </summary>
	float btwoffset = 30f;

	void OnDisable() {
		// Removing the handlers here keeps repeated enable and disable cycles from subscribing
		// them more than once.
		foreach(tk2dUIItem t in tests)
		{
			t.OnDown-=this.StartTest;
			t.OnUp-=this.EnsTest;
		}
	}

	void OnEnable() {
		foreach(tk2dUIItem t in tests)
		{
			t.OnDown+=this.StartTest;
			t.OnUp+=this.EnsTest;
		}

		MenuRating.canPress=false;
		// Pressing is allowed right away only once the tutorial step is above -1; otherwise it
		// waits for a tests item to be released.
		if(GameData.tutorial_final_step>-1)
		{
			MenuRating.canPress=true;
		}



		// The first enable comes before Start and only activates every panel; later enables
		// re-enable the items, announce the centre panel and re-centre the saved tab.
		if (!isFirstInit) {

			foreach(tk2dUIItem t in tests)
			{
				t.enabled=true;
			}


			OnChangeFocus(allElements[0]);
			if (OnSwitch!=null)
			{
				OnSwitch(allElements[0]);
			}

			MonoBehaviourTimer.StartTimer(this, DELIVEY_CHECK_DELAY, delegate(){ DeliveryNotificator.Instance.Check(); }, 1u);

			SetSquad();
		} else {
			isFirstInit = false;
			foreach (GameObject g in allElements) {
				g.SetActive(true); 
			}
		}
		UpdateDescriptions();
	}

	void OnChangeFocus(GameObject focusedobj) {
	}

	public static bool setSquad=false;
	int current_rating_tab = 0;
	public static int rating_tab =0;

	/// <summary>
	/// Steps the carousel right until the centred panel's type equals rating_tab, then clears the
	/// setSquad request so it runs once per request.
	/// </summary>
	public void SetSquad()
	{
		if(MenuRating.setSquad)
		{
			if(this.elementMiddle!=null)
			{
				// The loop ends only when the type of the centred panel matches rating_tab.
				while((int)this.elementMiddle.GetComponent<MenuRatingPersonalControl>().type != MenuRating.rating_tab)
				{
					// Forcing idle lets Move act again without waiting for the slide; Update then
					// turns moveRight into movingRight and runs one MoveElements frame.
					this.state=States.idle;
					this.Move (true);
					this.Update();
				}
				MenuRating.setSquad=false;
			}
		}
	}

	void Start() {
		guicamera = tk2dCamera.Instance;
		// Panel width is twice the distance from xMax to 272; for example, xMax 512 gives a width
		// of 480.
		blockSize.x = (((guicamera.ScreenExtents.xMax - 272)) * 2);
		blockSize.y = (((guicamera.ScreenExtents.yMax - 268)) * 2);

		foreach(MenuRatingPersonalControl pc in GetComponentsInChildren<MenuRatingPersonalControl>())
		{
			// Every child panel control gets the same width, so its own layout matches the
			// carousel step.
			pc.borderX=blockSize.x;
		}

		elementConners = allElements[1];
		elementMiddle = allElements[0];

		GameObject rightBorderContainer=null;

		// With fewer than three panels the left one is cloned to serve as the right one; otherwise
		// indices 2 and 3 are used as they are.
		if(allElements.Count < 3)
		{
			tempContainer = (GameObject)Instantiate(elementConners, elementConners.transform.position, elementConners.transform.rotation);
		}
		else if(allElements.Count < 4)
		{
			tempContainer = this.allElements[2];
		}
		else
		{
			tempContainer = this.allElements[2];
			rightBorderContainer=this.allElements[3];
		}

		tempContainer.transform.parent = elementConners.transform.parent;
		// Instantiate appends "(Clone)" to names, so it is stripped to keep names the same as the
		// originals.
		tempContainer.name = tempContainer.name.Replace ("(Clone)", string.Empty);

		rightBorderContainer.transform.parent = elementConners.transform.parent;
		rightBorderContainer.name = rightBorderContainer.name.Replace ("(Clone)", string.Empty);
		
		pose = 0;

		// Distance for one carousel step; with a width of 480 it is 510.
		stepOffset = blockSize.x + btwoffset;

		// The order is left, centre, right, then the two parked panels; Move rotates this list, so
		// the order is the layout.
		elements = new System.Collections.Generic.List<GameObject>();
		elements.Add(elementConners);
		elements.Add(elementMiddle);
		elements.Add(tempContainer);
		elements.Add(rightBorderContainer);
        elements.Add(allElements[4]);

		// Only the centre panel shows its content.
		this.elements[0].GetComponentInChildren<MenuRatingPersonalControl>().Content.SetActive(false);
		this.elements[1].GetComponentInChildren<MenuRatingPersonalControl>().Content.SetActive(true);
		this.elements[2].GetComponentInChildren<MenuRatingPersonalControl>().Content.SetActive(false);
		this.elements[3].GetComponentInChildren<MenuRatingPersonalControl>().Content.SetActive(false);
		this.elements[4].GetComponentInChildren<MenuRatingPersonalControl>().Content.SetActive(false);

		// Inner-edge position for side-panel headers, derived from half the panel size.
		headerDisablePos = new Vector3(blockSize.x / 2 - 122f, blockSize.y / 2 - 22f);

		for (int i = 0; i <= 2; i++)
		{
		  if (i != 1)
		  {
			GameObject go = elements[i].transform.GetComponentInChildren<MenuRatingPersonalControl>().HeaderName;
			// The left header goes to +x and the right header to -x, so both sit on the edges
			// nearest the centre panel.
			go.transform.localPosition = new Vector3(i == 2 ? headerDisablePos.x*(-1) : headerDisablePos.x, 562f, go.transform.localPosition.z);
		  }
		}

		elementMiddle.transform.localPosition = new Vector3(0f, elementMiddle.transform.localPosition.y, 0f);
		foreach (Transform go in elementMiddle.transform)
		{
			this.SetBlockBordersPosition(go);
			this.SetBlockFillPosition(go);
		}
		
		// The left panel is one step left of centre, at minus stepOffset.
		elementConners.transform.localPosition = new Vector3((blockSize.x + btwoffset) * (-1), elementConners.transform.localPosition.y, elementConners.transform.localPosition.z);
		foreach (Transform go in elementConners.transform)
		{
			this.SetBlockBordersPosition(go);
			this.SetBlockFillPosition(go);
		}

		tempContainer.transform.localPosition = new Vector3((blockSize.x + btwoffset), tempContainer.transform.localPosition.y, tempContainer.transform.localPosition.z);
		foreach (Transform go in tempContainer.transform)
		{
			this.SetBlockBordersPosition(go);
			this.SetBlockFillPosition(go);
		}

		// Indices 3 and 4 share the same parked spot two steps to the right.
		rightBorderContainer.transform.localPosition = new Vector3((blockSize.x + btwoffset) * 2f, rightBorderContainer.transform.localPosition.y, rightBorderContainer.transform.localPosition.z);
		foreach (Transform go in rightBorderContainer.transform)
		{
			this.SetBlockBordersPosition(go);
			this.SetBlockFillPosition(go);
		}

		
		allElements[4].transform.localPosition = new Vector3((blockSize.x + btwoffset) * 2, allElements[4].transform.localPosition.y, allElements[4].transform.localPosition.z);
		foreach (Transform go in allElements[4].transform)
		{
			this.SetBlockBordersPosition(go);
			this.SetBlockFillPosition(go);
		}
		
		foreach(Transform go in switchBtns.transform)
		{
			float param = 0f;
			if (go.name == "LeftBtn")
			{
				param = -1f;
			}
			if (go.name == "RightBtn")
			{
				param = 1f;
			}
			// LeftBtn and RightBtn go 120 units inside the left and right screen edges; any other
			// child is put at x 0.
			go.localPosition = new Vector3((guicamera.ScreenExtents.xMax - 120f) * param, go.localPosition.y, go.localPosition.z);
		}


		SetSquad();
	}

	/// <summary>
	/// Stretches a child named "Fill" to the panel width.
	/// </summary>
	void SetBlockFillPosition(Transform obj) {
		if (obj.name == "Fill")
		{
			tk2dSlicedSprite block = obj.GetComponent<tk2dSlicedSprite>();
			block.dimensions = new Vector2(blockSize.x, block.dimensions.y);
		}
	}

	/// <summary>
	/// Stretches border and background sprites to the panel width, and also their box collider if
	/// one exists, so the hit area matches the sprite.
	/// </summary>
	void SetBlockBordersPosition(Transform obj) {
		if (obj.name == "BorderX" || obj.name == "BgX")
		{
			tk2dSlicedSprite block = obj.GetComponent<tk2dSlicedSprite>();
			block.dimensions = new Vector2(blockSize.x, block.dimensions.y);

			if (block.GetComponent<Collider>())
			{
				BoxCollider collider = block.GetComponent<BoxCollider>();
				collider.size = new Vector3(blockSize.x, collider.size.y, collider.size.z);
			}
		}
	}

	tk2dCamera guicamera;

	Vector2 blockSize = new Vector2();
	float offset = 0f;
	/// <summary>
	/// Signed count of steps taken; the target offset is stepOffset times pose.
	/// </summary>
	int pose;
	float stepOffset;
	
	float oldoffset = 0f;
	/// <summary>
	/// SmoothDamp velocities: slot 0 is the carousel x, slots 1 to 12 are header positions and
	/// scales, and slots 13 to 15 are header alphas.
	/// </summary>
	float[] velo = new float[16];

	Vector2 headerDisablePos;


	bool isFirstInit = true;
	
	void Update() {
		if (this.state == States.moveRight)
		{
			this.state = States.movingRight;
		}
		if (this.state == States.moveLeft)
		{
			this.state = States.movingLeft;
		}
		// The target is recomputed every frame from pose, so it always matches the last Move.
		offset = stepOffset * pose;

		if (this.state == States.movingLeft || this.state == States.movingRight)
		{
			MoveElements();
		}
	}

	/// <summary>
	/// Eases the centre header to (0, 570), scale 1.45 and full alpha with no wrapping, and eases
	/// the side headers to their inner edges at y 562, scale 1 and half alpha with a 200 wrap
	/// width.
	/// </summary>
	void TextUpdate()
	{
		GameObject go = elements[1].transform.GetComponentInChildren<MenuRatingPersonalControl>().HeaderName;
		go.transform.localPosition = new Vector3(Mathf.SmoothDamp(go.transform.localPosition.x, 0f, ref velo[1], switchSpeed * Time.deltaTime), Mathf.SmoothDamp(go.transform.localPosition.y, 570f, ref velo[2], switchSpeed * Time.deltaTime), go.transform.localPosition.z);
		tk2dTextMesh text = go.GetComponent<tk2dTextMesh>();
		text.wordWrapWidth = 3000;
		text.formatting = false;
		text.scale = new Vector3(Mathf.SmoothDamp(text.scale.x, 1.45f, ref velo[3], switchSpeed * Time.deltaTime), Mathf.SmoothDamp(text.scale.y, 1.45f, ref velo[4], switchSpeed * Time.deltaTime), text.scale.z);
		text.color = new Color(text.color.r, text.color.g, text.color.b, Mathf.SmoothDamp(text.color.a, 1f, ref velo[13], switchSpeed * Time.deltaTime));

		go = elements[0].transform.GetComponentInChildren<MenuRatingPersonalControl>().HeaderName;
		go.transform.localPosition = new Vector3(Mathf.SmoothDamp(go.transform.localPosition.x, headerDisablePos.x, ref velo[5], switchSpeed * Time.deltaTime), Mathf.SmoothDamp(go.transform.localPosition.y, 562f, ref velo[6], switchSpeed * Time.deltaTime), go.transform.localPosition.z);
		text = go.GetComponent<tk2dTextMesh>();
		text.wordWrapWidth = 200;
		text.formatting = true;
		text.scale = new Vector3(Mathf.SmoothDamp(text.scale.x, 1f, ref velo[7], switchSpeed * Time.deltaTime), Mathf.SmoothDamp(text.scale.y, 1f, ref velo[8], switchSpeed * Time.deltaTime), text.scale.z);
		text.color = new Color(text.color.r, text.color.g, text.color.b, Mathf.SmoothDamp(text.color.a, 0.5f, ref velo[14], switchSpeed * Time.deltaTime));

		go = elements[2].transform.GetComponentInChildren<MenuRatingPersonalControl>().HeaderName;
		go.transform.localPosition = new Vector3(Mathf.SmoothDamp(go.transform.localPosition.x, headerDisablePos.x * -1, ref velo[9], switchSpeed * Time.deltaTime), Mathf.SmoothDamp(go.transform.localPosition.y, 562f, ref velo[10], switchSpeed * Time.deltaTime), go.transform.localPosition.z);
		text = go.GetComponent<tk2dTextMesh>();
		text.wordWrapWidth = 200;
		text.formatting = true;
		text.scale = new Vector3(Mathf.SmoothDamp(text.scale.x, 1f, ref velo[11], switchSpeed * Time.deltaTime), Mathf.SmoothDamp(text.scale.y, 1f, ref velo[12], switchSpeed * Time.deltaTime), text.scale.z);
		text.color = new Color(text.color.r, text.color.g, text.color.b, Mathf.SmoothDamp(text.color.a, 0.5f, ref velo[15], switchSpeed * Time.deltaTime));
	}

	void MoveElements() {
		transform.localPosition = new Vector3(Mathf.SmoothDamp(transform.localPosition.x, offset, ref velo[0], switchSpeed * Time.deltaTime), transform.localPosition.y, transform.localPosition.z);
		this.TextUpdate();

		// On arrival the slide is snapped to the exact target, the buttons are switched back on
		// and the state returns to idle.
		if (CheckDestination())
		{
			// Destroys the panel that Move swapped out for a clone.
			Destroy(this.destroyContainer);
			transform.localPosition = new Vector3(offset, transform.localPosition.y, transform.localPosition.z);
			switchBtns.On();
			state = States.idle;
			OnChangeFocus(elements[1]);
			if (this.OnSwitch!=null)
			{
				this.OnSwitch(elements[1]);
			}
		}
		// Moving the buttons opposite to this object keeps them fixed on screen while the carousel
		// slides.
		switchBtns.transform.localPosition = new Vector3(transform.localPosition.x * -1, switchBtns.transform.localPosition.y, switchBtns.transform.localPosition.z);
	}

	/// <summary>
	/// Arrival allows 1 unit of tolerance in the direction of travel; for example, moving left to
	/// -510, any x of -509 or less counts.
	/// </summary>
	bool CheckDestination() {
		if (this.state == States.movingLeft && this.transform.localPosition.x <= offset + 1f)
		{
			return true;
		}
		if (this.state == States.movingRight && this.transform.localPosition.x >= offset - 1f)
		{
			return true;
		}
		return false;
	}

	GameObject tempContainer;
	GameObject destroyContainer;
	System.Collections.Generic.List<GameObject> elements;

	/// <summary>
	/// Ignored unless idle. true rotates the list right, increases pose and slides right to show
	/// the left panel; false does the reverse.
	/// </summary>
	public void Move(bool direction) {
		if (this.state == States.idle)
		{
			switchBtns.Off();

			if (direction)
			{
				// Hides the preview fill of the panel that is about to enter the centre.
				this.elements[0].GetComponentInChildren<PreviewMenuFill>().GetComponent<Renderer>().enabled = false;

				pose ++;
				
				// Rotating the list right: the last entry wraps to index 0, so the old left panel
				// becomes the centre.
				container = this.elements[4];
				this.elements[4] = elements[3];
				this.elements[3] = elements[2];
				this.elements[2] = elements[1];
				this.elements[1] = elements[0];
				this.elements[0] = container;
				
				TransformData data = TransformUtils.Clone(this.elements[0].transform);
				
				// With fewer than four panels the panel that wrapped around is replaced by a
				// clone, and the original is kept for destruction on arrival.
				if(allElements.Count < 4)
				{
					destroyContainer = this.elements[0];
					this.elements[0] = (GameObject)Instantiate(this.elements[3], data.position, data.rotation);
				}

				this.elementMiddle = this.elements[1];
				this.elementConners = this.elements[4];

				this.elements[0].GetComponentInChildren<MenuRatingPersonalControl>().Content.SetActive(false);
				this.elements[1].GetComponentInChildren<MenuRatingPersonalControl>().Content.SetActive(true);
				this.elements[2].GetComponentInChildren<MenuRatingPersonalControl>().Content.SetActive(false);
				this.elements[3].GetComponentInChildren<MenuRatingPersonalControl>().Content.SetActive(false);
				this.elements[4].GetComponentInChildren<MenuRatingPersonalControl>().Content.SetActive(false);
	
				this.elements[0].name = this.elements[0].name.Replace("(Clone)", string.Empty);
				this.elements[0].transform.parent = data.parent;
				
				state = States.moveRight;
			}
			else
			{
				// Hides the preview fill of the right panel, which is about to become the centre.
				this.elements[2].GetComponentInChildren<PreviewMenuFill>().GetComponent<Renderer>().enabled = false;
				
				pose --;
				
				container = this.elements[0];
				this.elements[0] = this.elements[1];
				this.elements[1] = this.elements[2];
				this.elements[2] = this.elements[3];
				this.elements[3] = this.elements[4];
				this.elements[4] = container;
				
				TransformData data = TransformUtils.Clone(elements[3].transform);
				
				if(allElements.Count < 4)
				{
					destroyContainer = this.elements[2];
					this.elements[2] = (GameObject)Instantiate(this.elements[3], data.position, data.rotation);
				}

				this.elementMiddle = this.elements[1];
				this.elementConners = this.elements[4];

				this.elements[0].GetComponentInChildren<MenuRatingPersonalControl>().Content.SetActive(false);
				this.elements[1].GetComponentInChildren<MenuRatingPersonalControl>().Content.SetActive(true);
				this.elements[2].GetComponentInChildren<MenuRatingPersonalControl>().Content.SetActive(false);
				this.elements[3].GetComponentInChildren<MenuRatingPersonalControl>().Content.SetActive(false);
				this.elements[4].GetComponentInChildren<MenuRatingPersonalControl>().Content.SetActive(false);
	
				this.elements[4].name = this.elements[4].name.Replace("(Clone)", string.Empty);
				this.elements[4].transform.parent = data.parent;
				
				state = States.moveLeft;
			}

			if (this.OnSwitchInstant!=null)
			{
				this.OnSwitchInstant(this.elements[1]);
			}
	
			// Saves the new centre panel's type under "rating_tab" as soon as the move starts.
			current_rating_tab = (int)this.elements[1].GetComponent<MenuRatingPersonalControl>().type;
			PlayerPrefs.SetInt("rating_tab",current_rating_tab);
			PlayerPrefs.Save();

			// Resetting the velocities makes every slide start from rest.
			for (int i = 0; i < velo.Length; i ++) {
				velo[i] = 0f;
			}
			if (state == States.moveLeft) {
				// Places the new right panel one step right of the target; with a stepOffset of
				// 510 and pose -1 its x is 1020, which shows at 510 once the parent reaches -510.
				this.elements[2].transform.localPosition = new Vector3((blockSize.x + btwoffset) * pose * (-1) + (blockSize.x + btwoffset), this.elements[2].transform.localPosition.y, this.elements[2].transform.localPosition.z);
			}
			if (state == States.moveRight) {
				// Places the new left panel one step left of the target; with pose 1 its x is
				// -1020, which shows at -510 once the parent reaches 510.
				this.elements[0].transform.localPosition = new Vector3((blockSize.x + btwoffset) * pose * (-1) - (blockSize.x + btwoffset), this.elements[2].transform.localPosition.y, this.elements[2].transform.localPosition.z);
			}
		}
	}
	
	/// <summary>
	/// Returns the live list itself, so callers see each later rotation.
	/// </summary>
	public System.Collections.Generic.List<GameObject> GetElements() {
		return elements;
	}

	void UpdateDescriptions() {
	}
	
/// <summary>
/// Scratch slot that holds the wrapped entry while the list is rotated.
/// </summary>
private GameObject container;

}
