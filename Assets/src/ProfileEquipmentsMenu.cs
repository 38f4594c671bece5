/*
 * Drives a profile panel that previews one kind of equipment, a weapon or a helmet as chosen by
 * activeEquipment, and switches between that preview and a scrollable list of every owned item of
 * that kind. Enabling the component calls Init, which either uses the local player's data at once
 * or asks the socket server for another player's profile and waits for OnPlayerProfileReceived.
 * That handler hooks the download callbacks, picks the active item and calls WeaponLoader or
 * HelmetLoader to fill the texts and switch the 3D model. One button alternates between the
 * ButtonOwned and MainEquip handlers, and OnDisable unhooks everything and stops or discards
 * bundle downloads.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ProfileEquipmentsMenu : MonoBehaviour
{
	/// <summary>
	/// Number of mod points per Mk level in the display names: points fill Mod.1 through Mod.5
	/// before the next Mk begins.
	/// </summary>
	private const int MODULE = 5;
	private PlayerProfile.Weapon weapon;
	private PlayerProfile.Helmet helmet;

	public MenuPreview3dObjects control3Dobjects;
	public Equipment activeEquipment;

	public tk2dTextMesh elementName;
	public tk2dTextMesh elementStats;
	public GameObject elementEquiped;
	public LoadingBundle loadingbundle;
	public LoadingBundle loadingweaponcamobundle;
	public MenuWeaponLoaded menuWeaponLoaded;
	public MenuHelmetsLoaded menuHelmetLoaded;

	public GameObject camoblock;
	public GameObject modelblock;
	public GameObject loader;
	public Transform model;

	public Camera cam;

	public GameObject equipGO;
	public GameObject ownedGO;
	public tk2dUIItem button;
	public GameObject loadinggo;
	public GameObject contentgo;

	public GameObject textprefab;
	public tk2dUIScrollableArea scroll;

	/// <summary>
	/// Guards GetItems so a second list build does not start while one is waiting or running; it is
	/// cleared when a build finishes or when ButtonEquip runs.
	/// </summary>
	bool inprocess = false;

	/// <summary>
	/// Unix time in seconds at which Refresh rebuilds the owned list; On sets it to long.MaxValue,
	/// and at that value OnGetItems does not start Refresh.
	/// </summary>
	long updateTime = 0;

	public tk2dTextMesh ownedText;
	public tk2dTextMesh buttonText;
	NumberFormatInfo numberFormatInfo;

	/// <summary>
	/// Chooses which branch every method below takes; each instance handles only one kind.
	/// </summary>
	public enum Equipment : int
	{
		Weapon,
		Helmet
	}

	#region PROFILE TUNING

	private void OnEnable()
	{
		SocketServerLink.Instance.OnPlayerProfileReceived += OnPlayerProfileReceived;

		// A player id of zero means no profile target is set, so nothing is loaded; the button
		// handler is still attached below.
		if (ProfileMenuElement.player != 0) Init();

		// The button starts in its 'show owned' mode; ButtonOwned and ButtonEquip later swap this
		// handler with MainEquip.
		button.OnDown += ButtonOwned;
	}

	void OnStartCamoDownload()
	{
		modelblock.SetActive(false);
		camoblock.SetActive(true);
	}

	/// <summary>
	/// Stores the downloaded camo textures in the tuning bundle for this weapon type, then applies
	/// them to the first object of loadingbundle. Types are 1-based and bundles 0-based, so type 3
	/// uses bundle 2.
	/// </summary>
	void OnDownloadedCamo(List<Texture2D> objects)
	{
		camoblock.SetActive(false);
		modelblock.SetActive(true);
		var bundle = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, weapon.type - 1);
		bundle.tex2D = objects;
		SetupWeaponCamo(loadingbundle.gameobjects[0]);
		menuWeaponLoaded.RemoveBundleDelegates();
	}

	/// <summary>
	/// Parents the downloaded weapon model under loader and places it 4 units below the loader's
	/// origin; only the first object of the list is used.
	/// </summary>
	void OnDownloadedWeapon(List<GameObject> gameobjects)
	{
		gameobjects[0].transform.parent = loader.transform;
		gameobjects[0].transform.localPosition = new Vector3(0, -4, 0);
	}

	/// <summary>
	/// Shared path for the local profile, which Init calls directly, and for a remote one, which
	/// SocketServerLink raises. It subscribes the download callbacks before calling the loader, so
	/// any download the loader triggers already has its handlers. It ends by unsubscribing itself,
	/// so later profile events do not reload this panel.
	/// </summary>
	void OnPlayerProfileReceived()
	{
		if (activeEquipment == Equipment.Weapon)
		{
			menuWeaponLoaded.AddBundleDelegates();
			loadingweaponcamobundle.OnDownloadedTex2D += OnDownloadedCamo;
			loadingweaponcamobundle.OnStartDownload += OnStartCamoDownload;

			loadingbundle.OnDownloadedGO += OnDownloadedWeapon;
			weapon = GetActiveWeapon();
			WeaponLoader();

			// The ^C prefixes followed by eight hex digits are tk2d inline colour tags; the first
			// colours the label and the second colours the owned count.
			buttonText.text = "^Cffb400FF" + Localization.GetTranslationForWord(Localization.GetWord("RIFLES_OWNED")) + " ^CffffffFF" + PlayerProfile.Instance.weapons.Count.ToString();
		}

		if (activeEquipment == Equipment.Helmet)
		{
			helmet = GetActiveHelmet();
			loadingbundle.OnDownloadedGO += OnDownloadedHelmet;
			HelmetLoader();

			buttonText.text = "^Cffb400FF" + Localization.GetTranslationForWord(Localization.GetWord("HELMETS_OWNED")) + " ^CffffffFF" + PlayerProfile.Instance.helmets.Count.ToString();
		}

		SocketServerLink.Instance.OnPlayerProfileReceived -= OnPlayerProfileReceived;
	}

	#endregion

	/// <summary>
	/// Doesn't send a profile request to SocketServer get user data. 
	/// Init current player's data and update the model.
	/// </summary>
	/// <param name="customWeapon">Current weapon's data (Via PlayerProfile.Instance.weapons) </param>
	/// <param name="customHelmet">Curretn helmet's data (Via PlayerProfile.Instance.helmets) </param>
	public void CustomInit(PlayerProfile.Weapon customWeapon, PlayerProfile.Helmet customHelmet)
	{
		// Puts the button back into its 'show owned' mode and hides the owned list before the
		// given item is previewed. Only the argument matching activeEquipment is used, so callers
		// pass a default object for the other kind.
		ButtonEquip();

		//Update preview model's data
		if (activeEquipment == Equipment.Weapon)
		{
			weapon = customWeapon;
			WeaponLoader();
		}

		if (activeEquipment == Equipment.Helmet)
		{
			helmet = customHelmet;
			HelmetLoader();
		}
	}

	/// <summary>
	/// Send showing profile request, then apply recieved data to update preview model.
	/// </summary>
	public void Init()
	{
		modelblock.transform.localScale = Vector3.one;

		if (activeEquipment == Equipment.Weapon)
		{
			// Fresh lists, so objects from an earlier opening are not found at index 0 by the
			// download handlers or by OnDisable.
			loadingbundle.gameobjects = new List<GameObject>();
			loadingbundle.audioclips = new List<AudioClip>();
			loadingbundle.textures2d = new List<Texture2D>();

			loadingweaponcamobundle.gameobjects = new List<GameObject>();
			loadingweaponcamobundle.audioclips = new List<AudioClip>();
			loadingweaponcamobundle.textures2d = new List<Texture2D>();
		}

		// The player's own profile uses the PlayerProfile already in memory. Any other id sends a
		// server request, and the work continues in OnPlayerProfileReceived.
		if ((int)ProfileMenuElement.player == PlayerProfile.Instance.user_id)
		{
			OnPlayerProfileReceived();
		}
		else
		{
			SocketServerLink.Instance.GetPlayerProfile((int)ProfileMenuElement.player);
		}
	}

	void OnDisable()
	{
		SocketServerLink.Instance.OnPlayerProfileReceived -= OnPlayerProfileReceived;

		if (activeEquipment == Equipment.Weapon)
		{
			menuWeaponLoaded.RemoveBundleDelegates();
			loadingweaponcamobundle.OnDownloadedTex2D -= OnDownloadedCamo;
			loadingweaponcamobundle.OnStartDownload -= OnStartCamoDownload;

			loadingbundle.OnDownloadedGO -= OnDownloadedWeapon;

			// An unfinished download is stopped; a finished weapon model is destroyed, so the next
			// opening starts without it.
			if (loadingweaponcamobundle.isLoading()) loadingweaponcamobundle.StopDownload();
			if (loadingbundle.isLoading()) loadingbundle.StopDownload();
			else if (loadingbundle.gameobjects.Count != 0) Destroy(loadingbundle.gameobjects[0]);
		}
		
		if (activeEquipment == Equipment.Helmet)
		{
			loadingbundle.OnDownloadedGO -= OnDownloadedHelmet;
			
			//If loading bundle is interrupted and unfinished, don't destroy object
			if (!menuHelmetLoaded.loadingBundle.isLoading())
			{
				//Return to default helmet through destroy model object
				if (loadingbundle.gameobjects.Count != 0) Destroy(loadingbundle.gameobjects[0]);
			}
		}

		// Both handlers are removed because the button may be in either mode when the panel
		// closes; OnEnable adds ButtonOwned again.
		button.OnDown -= ButtonOwned;
		button.OnDown -= MainEquip;

		try
		{
			equipGO.SetActive(true);
			ownedGO.SetActive(false);
		}
		catch (System.Exception)
		{
		}
	}

	//Get weapon with active flag.
	public PlayerProfile.Weapon GetActiveWeapon()
	{
		// Returns the last weapon flagged active. With none flagged, it returns a new default
		// Weapon rather than null.
		PlayerProfile.Weapon w = new PlayerProfile.Weapon();
		foreach (PlayerProfile.Weapon wp in PlayerProfile.Instance.weapons)
		{
			if (wp.active)
				w = wp;
		}

		return w;
	}

	public PlayerProfile.Helmet GetActiveHelmet()
	{
		// Same rule as GetActiveWeapon: last active helmet wins, otherwise a new default Helmet.
		PlayerProfile.Helmet h = new PlayerProfile.Helmet();
		foreach (PlayerProfile.Helmet hp in PlayerProfile.Instance.helmets)
		{
			if (hp.active)
				h = hp;
		}
		return h;
	}

	/// <summary>
	/// Builds 'name Mk.level Mod.mod' from the summed non-zero part values. A sum of 0 gives Mk.1
	/// Mod.0. A sum of 7 gives 7 % 5 = 2 and 7 / 5 = 1, raised to Mk.2 Mod.2. A sum of 10 gives
	/// remainder 0, so Mod.5 with Mk.2 unchanged. Type 0 shows the localized 'no helmet' word with
	/// no suffix.
	/// </summary>
	public string GetLocalizedNameHelmet(PlayerProfile.Helmet w)
	{
		int modsCount = 0;

			foreach (int part in w.parts)
			{
				if (part != 0)
				modsCount += part;
			}

		int level = 0;
		int mod = 0;

			if (modsCount == 0)
			{
				level = 1;
				mod = 0;
			}
			else
			{
				mod = modsCount % MODULE;
				level = modsCount / MODULE;

				if (mod == 0)
				{
					mod = MODULE;
				}
				else
				{
					level++;
				}
			}
		
		var name = Helmets.GetHelmetViaType(w.type).DefaultName;
		if (w.type == 0)
			name = Localization.GetTranslationForWord(Localization.GetWord("HELMET_NONE"));	
        
		return name + ( w.type > 0 ? (" Mk."+ level + " Mod."+ mod) : string.Empty);
	}

	//Get localized name of given weapon.
	public string GetLocalizedNameWeapon(PlayerProfile.Weapon w)
	{
		// Same Mk/Mod rule as GetLocalizedNameHelmet, but the suffix is always added, and the name
		// comes from the weapon type's display name for the local user id.
		int modsCount = 0;

		foreach (int part in w.parts)
		{
			if (part != 0)
				modsCount += part;
		}

		int level = 0;
		int mod = 0;

		if (modsCount == 0)
		{
			level = 1;
			mod = 0;
		}
		else
		{
			mod = modsCount % MODULE;
			level = modsCount / MODULE;

			if (mod == 0)
			{
				mod = MODULE;
			}
			else
			{
				level++;
			}
		}
		
		return Weapons.GetWeaponViaType(w.type).DisplayName(PlayerProfile.Instance.user_id) +
			" Mk."+ level + " Mod."+ mod;
	}

	//Load the given weapon data into the preveiw model.
	public void WeaponLoader()
	{
		// Fills the name and the stat line from the weapon chosen earlier, either by
		// OnPlayerProfileReceived or by CustomInit.
		elementName.text = GetLocalizedNameWeapon(weapon);
		elementStats.text =
			Localization.GetTranslationForWord(Localization.GetWord("BATTLES_WEAPON")) + " " + weapon.battles + "   " +
			Localization.GetTranslationForWord(Localization.GetWord("SHOTS_WEAPON_TOTAL")) + " " + weapon.shots + "   " +
			Localization.GetTranslationForWord(Localization.GetWord("HEADSHOTS_WEAPON")) + " " + weapon.headshots + "   " +
			Localization.GetTranslationForWord(Localization.GetWord("ACCURACY_WEAPON")) + " " + (int)weapon.Accuracy + "%   " +
			Localization.GetTranslationForWord(Localization.GetWord("KILLS_WEAPON")) + " " + weapon.kills + "   " +
			Localization.GetTranslationForWord(Localization.GetWord("WIN_WEAPON")) + " " + weapon.wins + "   ";
		if (weapon.active) elementName.text += "^C67696cFF " + Localization.GetTranslationForWord(Localization.GetWord("EQUIPPED"));

		// Slot 0 of control3Dobjects holds the weapon model and slot 1 the helmet model;
		// menuWeaponLoaded then switches type and camo.
		control3Dobjects.elements[0].obj = menuWeaponLoaded.transform;
		menuWeaponLoaded.SwitchWeapon(weapon.type, weapon.camo_type);
	}

	//Load the given helmet data into the preveiw model.
	public void HelmetLoader()
	{
		elementName.text = GetLocalizedNameHelmet(helmet);
		elementStats.text =
			Localization.GetTranslationForWord(Localization.GetWord("BATTLES_HELMET")) + " " + helmet.battles + "   " +
			Localization.GetTranslationForWord(Localization.GetWord("REFLECT_DAMAGE_HELMET")) + " " + helmet.helmet_hits + "   " +
			Localization.GetTranslationForWord(Localization.GetWord("SPECIAL_TIME_HELMET")) + " " + helmet.ir_time + "   ";
		if (helmet.active) elementName.text += "^C67696cFF " + Localization.GetTranslationForWord(Localization.GetWord("EQUIPPED"));

		// Slot 1 of control3Dobjects is the helmet model; the helmet controller then switches
		// type, camo and aero variant.
		control3Dobjects.elements[1].obj = menuHelmetLoaded.transform;
		menuHelmetLoaded.helmetcontroller.SwitchHelmet(helmet.type, helmet.camo_type, helmet.aero_type, helmet.camo_type);
	}

	/// <summary>
	/// Runs when loadingbundle delivers a helmet. It uses only the first downloaded object and the
	/// helmet chosen in OnPlayerProfileReceived, and indexes storage with the 1-based type minus
	/// one.
	/// </summary>
	void OnDownloadedHelmet(List<GameObject> objects)
	{
		foreach (var helmetGO in menuHelmetLoaded.helmetcontroller.HelmetStorage)
		{
			if (helmetGO == null) continue;
			if (menuHelmetLoaded.helmetcontroller.currentHelmet == null) break;
		}
			
		//Reset helmet
		menuHelmetLoaded.helmetcontroller.Reset();
		//Place downloaded object to storage
		menuHelmetLoaded.helmetcontroller.HelmetStorage[helmet.type - 1] = loadingbundle.gameobjects[0];
		//Switch to downloaded helmet
		menuHelmetLoaded.helmetcontroller.SwitchHelmet(helmet.type - 1, helmet.camo_type, helmet.aero_type, helmet.camo_type);
		//Destroy downloaded helmet model object
		//Because only "helmet model prefab" applied to storage - all other data include with-componets like AudioSource set to prefab_sample.
		Destroy(loadingbundle.gameobjects[0]);
	}
	
	/// <summary>
	/// Applies the profile weapon's camo to the direct children of weap. The camo entry at
	/// camo_type - 1 gives a tuning type, that type gives a tuning, and the first bundle texture
	/// whose name contains the tuning's name becomes _MainTex. With no match, the empty Texture
	/// created first is applied.
	/// </summary>
	void SetupWeaponCamo(GameObject weap)
	{
		Texture texture = new Texture();
		Tunings.BundleOptions bundle = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, weapon.type-1);
		Tunings.Tuning weaponTune = Tunings.GetCamouflage(weapon.type - 1, Tunings.GetCamouflage(weapon.type - 1, weapon.camo_type - 1).tuningType);
		foreach (var tex in bundle.tex2D)
		{
			if (tex.name.Contains(weaponTune.name))
			{
				texture = tex;
				break;
			}
		}
		foreach (Transform child in weap.transform)
		{
			if (child.GetComponent<Renderer>().material != null)
				child.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
		}
	}

	#region EQUIP / OWNED BUTTONS

	/// <summary>
	/// Second mode of the button: returns to the preview of the currently active item, with a
	/// default object for the unused kind. CustomInit then switches the button back through
	/// ButtonEquip.
	/// </summary>
	void MainEquip()
	{
		if (activeEquipment == Equipment.Weapon)
		{
			CustomInit(GetActiveWeapon(), new PlayerProfile.Helmet());
		}

		if (activeEquipment == Equipment.Helmet)
		{
			CustomInit(new PlayerProfile.Weapon(), GetActiveHelmet());
		}
	}

	void ButtonEquip()
	{
		button.OnDown += ButtonOwned;
		button.OnDown -= MainEquip;

		// Cancels a pending list build and clears the guard, so the next ButtonOwned can start a
		// new one.
		StopCoroutine("GetItems");
		inprocess = false;

		equipGO.SetActive(true);
		ownedGO.SetActive(false);

		if (activeEquipment == Equipment.Weapon)
		{
			buttonText.text = "^Cffb400FF" + Localization.GetTranslationForWord(Localization.GetWord("RIFLES_OWNED")) + " ^CffffffFF" + PlayerProfile.Instance.weapons.Count.ToString();
		}

		if (activeEquipment == Equipment.Helmet)
		{
			buttonText.text = "^Cffb400FF" + Localization.GetTranslationForWord(Localization.GetWord("HELMETS_OWNED")) + " ^CffffffFF" + PlayerProfile.Instance.helmets.Count.ToString();
		}
	}

	/// <summary>
	/// Switches the button to MainEquip, shows the owned panel, clears the old rows and starts a
	/// rebuild; the label then reads the localized 'equipped' word.
	/// </summary>
	void ButtonOwned()
	{
		button.OnDown -= ButtonOwned;
		button.OnDown += MainEquip;

		equipGO.SetActive(false);
		ownedGO.SetActive(true);
		Reset();
		On();
		buttonText.text = "^Cffb400FF" + Localization.GetTranslationForWord(Localization.GetWord("EQUIPPED"));
	}

	#endregion
	
	#region OWNED ITEMS

	/// <summary>
	/// StartCoroutine runs GetItems up to its first wait before returning, so updateTime is already
	/// long.MaxValue when OnGetItems checks it 0.25 seconds later.
	/// </summary>
	public void On()
	{
		StartCoroutine(GetItems());
		updateTime = long.MaxValue;
	}

	/// <summary>
	/// Destroys every row under the scroll container and shows the loading indicator; the children
	/// are copied to a list first and then destroyed.
	/// </summary>
	public void Reset()
	{
		var children = new List<GameObject>();
		
		foreach (Transform child in scroll.contentContainer.transform)
		{
			children.Add(child.gameObject);
		}
        
		children.ForEach(child => Destroy(child));
		
		loadinggo.SetActive(true);
		contentgo.SetActive(false);
	}

	IEnumerator GetItems()
	{
		// A call made while a build is pending or running ends at once without building.
		if (!inprocess)
		{
			inprocess = true;
			
			loadinggo.SetActive(true);
			contentgo.SetActive(false);
			
			yield return new WaitForSeconds(0.25f);

			OnGetItems();
		}
	}

	void OnGetItems()
	{
		var n = 0;

		// Invariant culture with a space as the group separator and no decimals, so 12345 kills
		// prints as '12 345'.
		numberFormatInfo = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
		numberFormatInfo.NumberGroupSeparator = " ";
		numberFormatInfo.NumberDecimalDigits = 0;

		if (activeEquipment == Equipment.Weapon)
		{

			foreach (PlayerProfile.Weapon w in PlayerProfile.Instance.weapons)
			{
				GameObject items = (GameObject) Instantiate(textprefab);
				items.transform.parent = scroll.contentContainer.transform;
				// Rows are stacked downward 113.4 units apart: row 0 sits at y 0 and row 2 at y
				// -226.8.
				items.transform.localPosition = new Vector3(0, n * 113.4f * -1, 0);
				ProfileEquipmentElement pee = items.GetComponent<ProfileEquipmentElement>();

				pee.textMesh1.text = GetLocalizedNameWeapon(w);
				pee.textMesh2.text = " ^C67696cFF" + w.kills.ToString("n", numberFormatInfo) + " " + Localization.GetTranslationForWord(Localization.GetWord("KILLS_WEAPON"));

				if (w.active)
				{
					pee.textMesh2.text += "^C67696cFF " + Localization.GetTranslationForWord(Localization.GetWord("EQUIPPED"));
				}

				// Each row receives this menu and its own item, with a default object for the
				// other kind.
				pee.Init(w, new PlayerProfile.Helmet(), gameObject.GetComponent<ProfileEquipmentsMenu>());
				n++;
			}
			ownedText.text = Localization.GetTranslationForWord(Localization.GetWord("RIFLES_OWNED")) + " " +
			                 PlayerProfile.Instance.weapons.Count.ToString();
		}

		if (activeEquipment == Equipment.Helmet)
		{
			foreach (PlayerProfile.Helmet h in PlayerProfile.Instance.helmets)
			{
				GameObject items = (GameObject) Instantiate(textprefab);
				items.transform.parent = scroll.contentContainer.transform;
				items.transform.localPosition = new Vector3(0, n * 113.4f * -1, 0);
				ProfileEquipmentElement pee = items.GetComponent<ProfileEquipmentElement>();

				pee.textMesh1.text = GetLocalizedNameHelmet(h);
				if (h.active)
				{
					// Helmet rows keep the prefab's second text and only get the equipped marker
					// appended, since helmets show no kill count.
					pee.textMesh2.text += "^C67696cFF " + Localization.GetTranslationForWord(Localization.GetWord("EQUIPPED"));
				}

				pee.Init(new PlayerProfile.Weapon(), h, gameObject.GetComponent<ProfileEquipmentsMenu>());
				n++;
			}
			ownedText.text = " " + Localization.GetTranslationForWord(Localization.GetWord("HELMETS_OWNED")) + " " +
			                 PlayerProfile.Instance.helmets.Count.ToString();
		}
		loadinggo.SetActive(false);
		contentgo.SetActive(true);

		if (n > 0)
		{
			// The measured length is padded by 283.5 units, which is two and a half rows of 113.4.
			// The scroll value is set to 1 and the container is placed at (0, 0, 30).
			scroll.ContentLength = scroll.MeasureContentLength() + 283.5f;
			scroll.Value = 1;
			scroll.contentContainer.transform.localPosition = new Vector3(0, 0, 30);
		}


		// Refresh starts only when updateTime holds a real time rather than long.MaxValue.
		if (updateTime != long.MaxValue)
		{
			StartCoroutine("Refresh");
		}

		inprocess = false;
	}

	/// <summary>
	/// Checks once per second and restarts itself by name until the current Unix time reaches
	/// updateTime. It then clears and rebuilds the list through Reset and On, and On sets
	/// updateTime back to long.MaxValue, which ends the cycle.
	/// </summary>
	IEnumerator Refresh()
	{
		yield return new WaitForSeconds(1f);

		if (Util.GetUTCUnixTimeSecsLikeInt() < updateTime)
		{
			StartCoroutine("Refresh");
		}
		else
		{
			Reset();
			On();
		}
	}

	#endregion

}
