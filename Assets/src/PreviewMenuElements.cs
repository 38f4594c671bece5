/*
 * Runs a three-panel preview carousel of helmet, weapon and drone panels laid side by side, where
 * list slot 1 is the focused, centred panel. Move rotates the list and sets a request state.
 * Update turns that request into a moving state, stops bundle downloads and calls MoveElements
 * every frame; MoveElements eases the container and the three headers with SmoothDamp until
 * CheckDestination reports arrival, then refocuses. OnChangeFocus and the OnLoaded handlers take
 * the links component of the focused panel and show the active weapon, helmet or drone, chosen by
 * SniperArena.currentItem. Start must run before anything else, because it builds the list, sizes
 * the panels from the camera extents and then calls OnEnable itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PreviewMenuElements : MonoBehaviour
{
	/// <summary>
	/// Delay in seconds before OnEnable runs the delivery check.
	/// </summary>
	const float DELIVEY_CHECK_DELAY = 1f;

	public BottomScroll bottomNavigator;
	/// <summary>
	/// OnSwitch fires with the focused panel when a move finishes and when the component is
	/// re-enabled. OnSwitchInstant fires as soon as Move rotates the list, before any animation.
	/// </summary>
	public OnSwitchDgt OnSwitch;
	public OnSwitchDgt OnSwitchInstant;

	public delegate void OnSwitchDgt(GameObject obj);

	public float switchSpeed;

	public GameObject helmet;
	public GameObject weapon;
	public GameObject drone;
	public PreviewMenuSwitch switchBtns;

	public PreviewMenuWeaponLinks pmwl;
	public PreviewMenuHelmetLinks pmhl;
	public PreviewMenuDroneLinks pmdl;

	public MenuPreview3dObjects control3Dobjects;

	public LoadingBundle loadingweaponbundle;
	public LoadingBundle loadingweaponcamobundle;
	public LoadingBundle loadinghelmetbundle;
	public LoadingBundle loadingdronebundle;

	/// <summary>
	/// moveLeft and moveRight are one-frame requests set by Move. Update turns them into movingLeft
	/// and movingRight, and MoveElements returns the state to idle when the panels arrive.
	/// </summary>
	enum States
	{
		idle,
		moveLeft,
		movingLeft,
		moveRight,
		movingRight
	}
	States m_State = States.idle;
	/// <summary>
	/// The setter refreshes descriptions only when the value actually changes, so each transition
	/// calls UpdateDescriptions once.
	/// </summary>
	States state
	{
		get { return m_State; }
		set {
			if (m_State != value) {
				m_State = value;
				UpdateDescriptions ();
			}
		}
	}

	/// <summary>
	/// Holds exactly three panels after Start: index 0 on the left, 1 focused in the centre, 2 on
	/// the right. Move rotates them by swapping entries.
	/// </summary>
	List<GameObject> elements;

	float btwoffset = 30;
	/// <summary>
	/// Target x of this transform, equal to stepOffset * pose. pose is the number of moves to the
	/// right minus the number of moves to the left.
	/// </summary>
	float offset;
	int pose;
	/// <summary>
	/// Distance between panel centres: the block width plus the btwoffset gap.
	/// </summary>
	float stepOffset;

	private tk2dCamera guicamera;
	Vector2 blockSize;

	/// <summary>
	/// oldLocalPos is where the container rested after the last move. elementCorrected makes the
	/// wrap-around panel be repositioned only once per move.
	/// </summary>
	float oldoffset;
	Vector3 oldLocalPos;
	bool elementCorrected;

	/// <summary>
	/// Velocity slots for SmoothDamp. Slot 0 is the container; slots 1-4 and 13 are the focused
	/// header; 5-8 and 14 the left header; 9-12 and 15 the right header.
	/// </summary>
	float[] velo = new float[16];
	/// <summary>
	/// Resting position of a side panel's header. The right panel uses the mirrored x.
	/// </summary>
	Vector2 headerDisablePos;

	GameObject container;


	void OnDisable()
	{
		if (elements != null) {
			// Only the focused panel is inspected. These GetComponent calls also overwrite pmwl,
			// pmhl and pmdl, which become null if slot 1 lacks that component.
			pmwl = elements[1].GetComponent<PreviewMenuWeaponLinks> ();
			if ((pmwl != null)) {
				pmwl.weaponLoaded.RemoveBundleDelegates ();
				if (pmwl.weaponsLoading.isLoading ()) {
					pmwl.weaponsLoading.StopDownload ();	
				}
			}

			pmhl = elements[1].GetComponent<PreviewMenuHelmetLinks> ();
			if ((pmhl != null)) {
				if (pmhl.helmetsLoading.isLoading ()) {
					pmhl.helmetsLoading.StopDownload ();	
				}
			}
	
			pmdl = elements[1].GetComponent<PreviewMenuDroneLinks>();
			if ((pmdl != null))
			{
				if (pmdl.helmetsLoading.isLoading()) {
					pmdl.helmetsLoading.StopDownload();	
				}
			}
		}

		if (loadingweaponcamobundle.isLoading())
			loadingweaponcamobundle.StopDownload();

        // Camo handlers are only added when the active weapon has a camo type, so they are removed
        // under the same condition.
        if (Weapons.GetActiveWeapon().camo_type != 0)
        {
            loadingweaponcamobundle.OnDownloadedTex2D -= OnDownloadedCamo;
            loadingweaponcamobundle.OnStartDownload -= OnStartCamoDownload;
        }
	}

	void OnEnable ()
	{
		// Re-enabling while drone is the current item requests a move to the right.
		if (SniperArena.currentItem == SniperArena.Items.drone && elements != null)
			Move (true);
		
		if (Weapons.GetActiveWeapon ().camo_type != 0) {
			// Removing each handler before adding it keeps a single subscription, even though
			// OnEnable runs again from Start and from OnDownloadError.
			loadingweaponcamobundle.OnDownloadedTex2D -= OnDownloadedCamo;
			loadingweaponcamobundle.OnDownloadedTex2D += OnDownloadedCamo;
			loadingweaponcamobundle.OnStartDownload -= OnStartCamoDownload;
			loadingweaponcamobundle.OnStartDownload += OnStartCamoDownload;
		}

		// Unity calls OnEnable before Start, while elements is still null, and that call only
		// clears isFirstInit. The call at the end of Start is therefore the first one that focuses
		// slot 1 and schedules the delivery check.
		if (!isFirstInit) {
			if (elements != null) {
				OnChangeFocus (elements [1]);

				if (OnSwitch != null)
					OnSwitch (elements [1]);
			}

			MonoBehaviourTimer.StartTimer (this, DELIVEY_CHECK_DELAY, 
				delegate {
					DeliveryNotificator.Instance.Check ();
				});
		} else {
			isFirstInit = false;
		}

		// Restores the bundle delegates that OnDisable removed from the weapon links.
		if (pmwl != null)
			pmwl.weaponLoaded.AddBundleDelegates ();

		UpdateDescriptions ();
	}

    bool isFirstInit = true;
	void Start () 
	{
        bottomNavigator.OnPoseChange += OnBottomItemSelect;

		// Relies on pmwl, pmhl and pmdl being assigned before Start, because these subscriptions
		// go through them.
		pmwl.weaponsLoading.OnDownloadError += OnDownloadError;
		pmhl.helmetsLoading.OnDownloadError += OnDownloadError;
		pmdl.helmetsLoading.OnDownloadError += OnDownloadError;

		pmwl.weaponLoaded.OnLoaded += OnLoadedWeapon;
		pmhl.helmetsLoaded.OnLoaded += OnLoadedHelmet;
		pmdl.helmetsLoaded.OnLoaded += OnLoadedDrone;

		guicamera = tk2dCamera.Instance;
		// Block size comes from the camera extents. For example, xMax 672 gives width (672-272)*2
		// = 800, so stepOffset becomes 830.
		blockSize.x = (guicamera.ScreenExtents.xMax - 272) * 2;
		blockSize.y = (guicamera.ScreenExtents.yMax - 268) * 2;
		pose = 0;
		stepOffset = blockSize.x + btwoffset;

		oldLocalPos = transform.localPosition;

		elements = new List<GameObject> ();

		elements.Add (helmet);
		elements.Add (weapon);
		elements.Add (drone);
		headerDisablePos = new Vector2 (blockSize.x/2 - 122, blockSize.y/2 - 22);
		// Skips the focused weapon panel. The helmet header gets +headerDisablePos.x and the drone
		// header gets -x.
		for (int i = 0; i <= 2; i++) 
		{
			if (i != 1) {
				PreviewMenuHeader pmh = elements [i].transform.GetComponentInChildren<PreviewMenuHeader> ();
				pmh.transform.localPosition = new Vector3 (i == 2 ? headerDisablePos.x * -1 : headerDisablePos.x,
					headerDisablePos.y, pmh.transform.localPosition.z);
			}
		}

		//WEAPON - размещаем по центру
		weapon.transform.localPosition = Vector3.zero;
		// Stretches each block's border, fill and fullscreen button to the computed block size.
		foreach (Transform child in weapon.transform)
		{
			SetBlockBordersPosition (child);
			SetBlockFSBtnPosition (child);
			SetBlockFillPosition (child);
		}

		//HELMET - размещаем слева
		helmet.transform.localPosition = new Vector3 ((blockSize.x + btwoffset) * -1, helmet.transform.localPosition.y, helmet.transform.localPosition.z);
		foreach (Transform child in helmet.transform)
		{
			SetBlockBordersPosition (child);
			SetBlockFSBtnPosition (child);
			SetBlockFillPosition (child);
		}

		//DRONE - размещаем справа
		drone.transform.localPosition = new Vector3 (blockSize.x + btwoffset, drone.transform.localPosition.y, drone.transform.localPosition.z);
		foreach (Transform child in drone.transform)
		{
			SetBlockBordersPosition (child);
			SetBlockFSBtnPosition (child);
			SetBlockFillPosition (child);
		}

		// Only the focused panel keeps its fullscreen control enabled.
		elements [0].transform.GetComponentInChildren<PreviewMenuFullscreen>().Off ();
		elements [2].transform.GetComponentInChildren<PreviewMenuFullscreen>().Off ();

		//сборка на правую и левую стороны
		foreach (Transform child in switchBtns.transform) 
		{
			// A child with any other name keeps mult 0 and is placed at x 0.
			float mult = 0;
			if (child.name == "LeftBtn")
				mult = -1;
			if (child.name == "RightBtn")
				mult = 1;

			child.localPosition = new Vector3 ((guicamera.ScreenExtents.xMax-120) * mult, child.localPosition.y, child.localPosition.z);
		}
		// Runs OnEnable again now that elements exists.
		OnEnable ();
	}

	void SetBlockFillPosition(Transform obj)
	{
		if (obj.name == "Fill") {
			tk2dSlicedSprite bs = obj.GetComponent<tk2dSlicedSprite>();
			// Changes only the width; the height stays as set in the scene.
			bs.dimensions = new Vector2 (blockSize.x, bs.dimensions.y);
		}
	}

	void SetBlockFSBtnPosition(Transform obj)
	{
		if (obj.name == "FullScreenBtn") {
			// Inset is the Border child's borderLeft times 24. It stays 0 if there is no Border
			// child, and if there are several, the last one wins.
			float offset = 0;
			foreach (Transform child in obj) 
			{
				if (child.name == "Border")
					offset = child.GetComponent<tk2dSlicedSprite>().borderLeft * 24;
			}

			// Places the button in the bottom-right corner. With an 800x600 block and inset 0: x =
			// 400-50+2 = 352 and y = -(300-50+2) = -252.
			obj.localPosition = new Vector3 (
				blockSize.x / 2 - 50 - (offset - 2),
				(blockSize.y / 2 - 50 - (offset - 2))*-1);
		}
	}

	void SetBlockBordersPosition(Transform obj)
	{
		if (obj.name == "Border") {
			tk2dSlicedSprite bs = obj.GetComponent<tk2dSlicedSprite>();
			bs.dimensions = new Vector2 (blockSize.x, bs.dimensions.y);
			// Resizes a collider only if one exists, and reads it as a BoxCollider.
			if (bs.GetComponent<Collider> ()) {
				BoxCollider boxCol = bs.GetComponent<BoxCollider> ();
				boxCol.size = new Vector3(blockSize.x, boxCol.size.y, boxCol.size.z);
			}
		}
	}

	void Update () 
	{
        // These run every frame, whatever the state.
        PlayerProfile.need_refresh = true;
        GA.LogScreen("Preview");

		// floor(time*100) % 2 passes on about every other hundredth of a second. When it passes,
		// the model block is shown if the active weapon has a model.
		if ((SniperArena.currentItem == SniperArena.Items.weapon) &&
			(Math.Floor(Time.time * 100) % 2 == 0) &&
			(pmwl != null))
		{
			Weapon currWeapon = Weapons.GetActiveWeapon ();

			if (currWeapon.bundleOptions.model != null)
			{
				pmwl.modelblock.SetActive(true);
			}
		}

		// Helmet and weapon bundle downloads are stopped once, on the frame a move begins. Drone
		// and camo downloads are not touched here.
		if (state == States.moveRight) {
			if (loadinghelmetbundle.isLoading ())
				loadinghelmetbundle.StopDownload ();
			if (loadingweaponbundle.isLoading ())
				loadingweaponbundle.StopDownload ();
			state = States.movingRight;
		}
		if (state == States.moveLeft) {
			if (loadinghelmetbundle.isLoading ())
				loadinghelmetbundle.StopDownload ();
			if (loadingweaponbundle.isLoading ())
				loadingweaponbundle.StopDownload ();
			state = States.movingLeft;
		}
		offset = stepOffset * pose;

		if ((state == States.movingLeft) || (state == States.movingRight))
			MoveElements ();

		// Once the container has travelled 272 units from rest, the panel that wrapped around is
		// moved to the far side. Moving left to pose -1 with step 830: slot 2 x = 830*1 + 830 =
		// 1660, which is one step right of the new centre at -830.
		if (!elementCorrected) {
			if (Mathf.Abs (transform.localPosition.x - oldLocalPos.x) >= 272) {
				if (state == States.movingLeft) {
					elements [2].transform.localPosition = new Vector3 (
						(blockSize.x + btwoffset) * pose * -1 + (blockSize.x + btwoffset),
						elements [2].transform.localPosition.y,
						elements [2].transform.localPosition.z);
				}
				if (state == States.movingRight) {
					elements [0].transform.localPosition = new Vector3 (
						(blockSize.x + btwoffset) * pose * -1 - (blockSize.x + btwoffset),
						elements [2].transform.localPosition.y,
						elements [2].transform.localPosition.z);
				}
				elementCorrected = true;
			}
		}
	}

	private void MoveElements()
	{
		//задний фон
		transform.localPosition = new Vector3(Mathf.SmoothDamp(transform.localPosition.x, offset, ref velo[0], switchSpeed * Time.deltaTime),
			transform.localPosition.y, transform.localPosition.z);

		// The focused header eases to (0, 465) with scale 1.65 and alpha 1. The side headers ease
		// to headerDisablePos with scale 1 and alpha 0.5, and each value uses its own velo slot.
		PreviewMenuHeader pmh = elements[1].transform.GetComponentInChildren<PreviewMenuHeader>();
		pmh.transform.localPosition = new Vector3(
			Mathf.SmoothDamp(pmh.transform.localPosition.x, 0, ref velo[1], switchSpeed * Time.deltaTime),
			Mathf.SmoothDamp(pmh.transform.localPosition.y, 465, ref velo[2], switchSpeed * Time.deltaTime),
			pmh.transform.localPosition.z);

        tk2dTextMesh textObj = pmh.GetComponent<tk2dTextMesh>();
        textObj.scale = new Vector3(
            Mathf.SmoothDamp(textObj.scale.x, 1.65f, ref velo[3], switchSpeed * Time.deltaTime),
            Mathf.SmoothDamp(textObj.scale.y, 1.65f, ref velo[4], switchSpeed * Time.deltaTime),
            textObj.scale.z);

        textObj.color = new Color(textObj.color.r, textObj.color.g, textObj.color.b,
            Mathf.SmoothDamp(textObj.color.a, 1f, ref velo[13], switchSpeed * Time.deltaTime));

		pmh = elements[0].transform.GetComponentInChildren<PreviewMenuHeader>();
		pmh.transform.localPosition = new Vector3(
			Mathf.SmoothDamp(pmh.transform.localPosition.x, headerDisablePos.x, ref velo[5], switchSpeed * Time.deltaTime),
			Mathf.SmoothDamp(pmh.transform.localPosition.y, headerDisablePos.y, ref velo[6], switchSpeed * Time.deltaTime),
			pmh.transform.localPosition.z);

        textObj = pmh.GetComponent<tk2dTextMesh>();
        textObj.scale = new Vector3(
            Mathf.SmoothDamp(textObj.scale.x, 1, ref velo[7], switchSpeed * Time.deltaTime),
            Mathf.SmoothDamp(textObj.scale.y, 1, ref velo[8], switchSpeed * Time.deltaTime),
            textObj.scale.z);
            
        textObj.color = new Color(textObj.color.r, textObj.color.g, textObj.color.b,
            Mathf.SmoothDamp(textObj.color.a, 0.5f, ref velo[14], switchSpeed * Time.deltaTime));

		pmh = elements[2].transform.GetComponentInChildren<PreviewMenuHeader>();
		pmh.transform.localPosition = new Vector3(
			Mathf.SmoothDamp(pmh.transform.localPosition.x, headerDisablePos.x * -1, ref velo[9], switchSpeed * Time.deltaTime),
			Mathf.SmoothDamp(pmh.transform.localPosition.y, headerDisablePos.y, ref velo[10], switchSpeed * Time.deltaTime),
			pmh.transform.localPosition.z);

        textObj = pmh.GetComponent<tk2dTextMesh>();
        textObj.scale = new Vector3(
            Mathf.SmoothDamp(textObj.scale.x, 1, ref velo[11], switchSpeed * Time.deltaTime),
            Mathf.SmoothDamp(textObj.scale.y, 1, ref velo[12], switchSpeed * Time.deltaTime),
            textObj.scale.z);

        textObj.color = new Color(textObj.color.r, textObj.color.g, textObj.color.b,
            Mathf.SmoothDamp(textObj.color.a, 0.5f, ref velo[15], switchSpeed * Time.deltaTime));

		// On arrival the container snaps to the exact offset and records its rest position.
		// Correction is re-armed and controls are restored before the panel is refocused and
		// OnSwitch fires.
		if (CheckDestination ()) {
			transform.localPosition = new Vector3 (offset, transform.localPosition.y, transform.localPosition.z);
			oldLocalPos = transform.localPosition;

			elementCorrected = false;
			switchBtns.On ();
			elements [1].transform.GetComponentInChildren<PreviewMenuFullscreen> ().On ();
			state = States.idle;

			OnChangeFocus (elements [1]);

			if (OnSwitch != null)
				OnSwitch (elements [1]);
		}

		// Moves the switch buttons opposite to the container, so they stay fixed on screen.
		switchBtns.transform.localPosition = new Vector3 (
			transform.localPosition.x * -1, switchBtns.transform.localPosition.y, switchBtns.transform.localPosition.z);
	}

	/// <summary>
	/// Reports arrival within 1 unit, in the direction of travel. In idle it returns false.
	/// </summary>
	bool CheckDestination()
	{
		if (state == States.movingLeft) {
			if (transform.localPosition.x <= offset + 1)
				return true;
		}
		if (state == States.movingRight) {
			if (transform.localPosition.x >= offset - 1)
				return true;
		}
		return false;
	}

    bool isFirstChange = true;
	/// <summary>
	/// Ignored unless idle, so only one move runs at a time. With direction true, pose increases
	/// and the left panel rotates into focus; with false, the right panel does.
	/// </summary>
	public void Move(bool direction)
	{
		if (state == States.idle) 
		{
			switchBtns.Off ();
			elements [1].GetComponentInChildren<PreviewMenuFullscreen>().Off ();

			if (direction) {
				(elements[0].GetComponentInChildren<PreviewMenuFill>() as PreviewMenuFill).GetComponent<Renderer>().enabled = false;
				pose++;
				container = elements [2];
				elements [2] = elements [1];
				elements [1] = elements [0];
				elements [0] = container;
				state = States.moveRight;
			} else {
				(elements[2].GetComponentInChildren<PreviewMenuFill>() as PreviewMenuFill).GetComponent<Renderer>().enabled = false;
				pose--;
				container = elements [0];
				elements [0] = elements [1];
				elements [1] = elements [2];
				elements [2] = container;
				state = States.moveLeft;
			}

			if (OnSwitchInstant != null)
				OnSwitchInstant (elements [1]);

			// Cleared velocities make each move start from rest.
			for (int i = 0; i < velo.Length; i++)
				velo [i] = 0;
		}
	}

	/// <summary>
	/// Only the branch for the current item runs. It points the 3D control target at that panel's
	/// loaded model and switches the model to the active item.
	/// </summary>
	void OnChangeFocus (GameObject focusedobj)
	{
		if (SniperArena.currentItem == SniperArena.Items.weapon) {
			pmwl = focusedobj.GetComponent<PreviewMenuWeaponLinks>();

			if (pmwl != null) {
				control3Dobjects.elements [0].obj = pmwl.weaponLoaded.transform;

				Weapon currWeapon = Weapons.GetActiveWeapon ();
				pmwl.weaponLoaded.SwitchWeapon (currWeapon.type, currWeapon.camo_type);
				pmwl.posCorrection.CorrectPose (currWeapon.type);
				pmwl.posScale.CorrectScale (currWeapon.type);
			}
		}
		
		if (SniperArena.currentItem == SniperArena.Items.helmet) {
			pmhl = focusedobj.GetComponent<PreviewMenuHelmetLinks>();
			
			if (pmhl != null) {
				control3Dobjects.elements [0].obj = pmhl.helmetsLoaded.transform;

				Helmet currHelmet = Helmets.GetActiveHelmet ();
				pmhl.helmetsLoaded.helmetcontroller.SwitchHelmet (currHelmet.type, Helmets.GetUpgradeLevel (currHelmet), currHelmet.aero_type, currHelmet.camo_type);
			}
		}
		if (SniperArena.currentItem == SniperArena.Items.drone) {
			pmdl = focusedobj.GetComponent<PreviewMenuDroneLinks>();
			
			if (pmdl != null) {
				control3Dobjects.elements [0].obj = pmdl.helmetsLoaded.transform;

				Drone currDrone = Drone.drones[Drone.active];
				pmdl.helmetsLoaded.controller.Switch(currDrone.type);
				pmdl.helmetsLoaded.transform.localScale = Vector3.one;
			}
		}
		if (isFirstChange)
			isFirstChange = false;
	}

    private void OnBottomItemSelect(Transform t)
    {
		// Does nothing until some drone links have been cached. When they have, it stops the
		// current download, makes the selected button's type the active drone and loads that
		// drone.
		if (pmdl != null) {
			pmdl.helmetsLoaded.controller.StopDownload();
			
			Drone.active = t.GetComponent<MenuDroneButton>().type;
			
			Drone currDrone = Drone.drones[Drone.active];
			pmdl.helmetsLoaded.controller.Switch(currDrone.type);

			UpdateDescriptions ();
		}
    }

    void SetHelmetToScreen (Helmet helmet)
    {
    }

    /// <summary>
    /// Swaps the camo placeholder block for the model block, stores the textures in the camo tuning
    /// bundle and applies them to the child named after the active weapon.
    /// </summary>
    void OnDownloadedCamo(List<Texture2D> objects)
    {
		pmwl.camoblock.SetActive (false);
		pmwl.modelblock.SetActive (true);

        Weapon currWeapon = Weapons.GetActiveWeapon();
		Tunings.BundleOptions tb = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, currWeapon.type);
		
		tb.tex2D = objects;

		foreach (Transform child in pmwl.weaponLoaded.transform) 
		{
			if (child.name == currWeapon.name) {
				SetupWeaponCamo (child.gameObject);
				pmwl.lights.SetLightsOne ();
				break;
			}
		}
    }

	void OnStartCamoDownload()
	{
		pmwl.modelblock.SetActive (false);
		pmwl.camoblock.SetActive (true);
	}

	/// <summary>
	/// Uses the first texture whose name contains the camouflage tuning name. If none matches, an
	/// empty Texture is applied to every child renderer's _MainTex.
	/// </summary>
	void SetupWeaponCamo (GameObject weapon)
	{
		Weapon currWeapon = Weapons.GetActiveWeapon();
		Tunings.BundleOptions tb = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, currWeapon.type);

		//Если есть какая то текстура - пробуем ее вывести.
		Tunings.Tuning ctun = Tunings.GetCamouflage(currWeapon.type, Tunings.GetCamouflage(currWeapon.type, currWeapon.camo_type).tuningType);

		Texture texCam = new Texture();
		foreach (Texture2D item in tb.tex2D) {
			if (item.name.Contains(ctun.name))
			{
				texCam = item;
				break;
			}
		}

		foreach (Transform child2 in weapon.transform) 
		{
			if (child2.GetComponent<Renderer>().material != null)
				child2.GetComponent<Renderer>().material.SetTexture( "_MainTex", texCam );
		}
	}

    /// <summary>
    /// Clears the Unity download cache, then reruns OnEnable to retry loading.
    /// </summary>
    void OnDownloadError()
    {
		Caching.CleanCache ();
		OnEnable ();
    }

    /// <summary>
    /// A weapon with camo gets lighting only if its camo textures are already downloaded. A weapon
    /// without camo gets lighting for its type. In both cases the pose and scale are corrected and
    /// the model is activated.
    /// </summary>
    public void OnLoadedWeapon(int weaponType, GameObject weapon)
    {
		pmwl = elements [1].GetComponent<PreviewMenuWeaponLinks> ();

		Weapon currWeapon = Weapons.GetActiveWeapon();
		if (currWeapon.camo_type != 0) {
			Tunings.BundleOptions tb = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, currWeapon.type);

			// Вывод камуфляжа, если текстура есть
			if (tb.tex2D.Count > 0)	{
				SetupWeaponCamo (weapon);
				pmwl.lights.SetLightsOne ();
			}
		}
		else {
			pmwl.lights.SetLightsForWeapon (weaponType);
		}

		pmwl.posCorrection.CorrectPose (weaponType);
		pmwl.posScale.CorrectScale (weaponType);
		weapon.SetActive (true);
    }


	/// <summary>
	/// Refreshes the cached helmet links from the focused panel and reapplies the active helmet's
	/// type, upgrade level, aero and camo.
	/// </summary>
	public void OnLoadedHelmet(int helmetType, GameObject helmet)
	{
		pmhl = elements [1].GetComponent<PreviewMenuHelmetLinks> ();

		Helmet currHelmet = Helmets.GetActiveHelmet();

		pmhl.helmetsLoaded.helmetcontroller.SwitchHelmet(currHelmet.type, Helmets.GetUpgradeLevel(currHelmet), currHelmet.aero_type, currHelmet.camo_type);
	}
	
	/// <summary>
	/// Refreshes the cached drone links from the focused panel and shows the active drone.
	/// </summary>
	public void OnLoadedDrone(int helmetType, GameObject helmet)
	{
		pmdl = elements [1].GetComponent<PreviewMenuDroneLinks> ();

		Drone currDrone = Drone.drones[Drone.active];

		pmdl.helmetsLoaded.controller.Switch(currDrone.type);
	}

	public List<GameObject> GetElements()
	{
		return elements;
	}


	/// <summary>
	/// Each description is updated only when its links are cached. The drone text uses the
	/// localization key "MENU_DRONE_" plus the active index, and the cup sprite is "Cup_" plus the
	/// drone's cup value.
	/// </summary>
	void UpdateDescriptions ()
	{
		Helmet currHelm = Helmets.GetActiveHelmet ();
		if (currHelm != null && pmhl != null)	pmhl.UpdateDesc (currHelm.GetLocalizedName () );

		Weapon currWeap = Weapons.GetActiveWeapon ();
        if (currWeap != null && pmwl != null) pmwl.UpdateDesc (currWeap.GetLocalizedName (), currWeap.rankpointsBonus() );

		if (pmdl != null) {
			pmdl.UpdateDesc (Localization.GetTranslationForWordIndex ("MENU_DRONE_" + Drone.active));
			pmdl.cup.SetSprite ("Cup_" + Drone.drones [Drone.active].cup);
		}
	}
}
