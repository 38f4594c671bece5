/*
 * Builds the first-person rifle and hands from the active weapon's bundle objects and drives their
 * two Animators through a small state machine. Awake runs LoadWeapon, which textures the bundle
 * objects and fills a one-entry setup table, then takes the hands prefab. Start uses the
 * rifleSetup index to pick the controller, sounds and Rifle data, then parents the skeleton and
 * parts under this transform. Update switches from loading to ready once both are loaded. Shoot,
 * Reload and ZoomIn set animator triggers or bools, scale animator speed and start coroutines that
 * reset it after the given seconds.
 */
using UnityEngine;
using System.Collections;
using GalreNor.Unity.Utils;

public class WeaponAnimationControl : MonoBehaviour {
	
	/// <summary>
	/// Pairs a setup index with its skeleton object and the part objects that LoadRifle hangs under
	/// containers.
	/// </summary>
	[System.Serializable]
	public class RifflePrefabSetup {
		public int rifleSetup;
		public GameObject skeleton;
		public GameObject[] parts;
	}
	
	public enum HandsEnum {
		Millitary = 0		
	}
	
	[System.Serializable]
	public class HandsSetupPrefab {
		public HandsEnum hands;
		public GameObject prefab;		
	}	
	
	public enum State {
		loading,
		ready,
		shooting,
		reloading
	}
	/// <summary>
	/// Fetched from this GameObject in Start; it supplies the hands controllers, the Rifle list and
	/// the case prefab.
	/// </summary>
	Storage storage;	
	
	public HandsEnum hands = HandsEnum.Millitary; 	
	/// <summary>
	/// Index into both name and controller tables in Start, and the key FindRiffleSkeleton matches.
	/// WeaponsSetupForGame.Reset writes the weapon type here.
	/// </summary>
	public int rifleSetup = 0;
	
	/// <summary>
	/// Update moves this to ready; Shoot and Reload move it to shooting or reloading; RiflePrepear
	/// returns it to ready.
	/// </summary>
	public State state = State.loading;
	
	public RifflePrefabSetup[] rifflePrefabSetupArray; 
	public HandsSetupPrefab handsSetupPrefab;	
	
	GameObject riflePrefab;
	GameObject handsPrefab;	
	RuntimeAnimatorController handsAnimator;
	[HideInInspector]
	public Animator HandsAnimator;
	[HideInInspector]
	public Animator RifleAnimator;		
	public Rifle currentRifle;
		
	/// <summary>
	/// Update marks the weapon ready only once both flags are true.
	/// </summary>
	bool handsLoaded = false;
	bool rifleLoaded = false;
	
	Transform CaseSpawnpoint;
	RifflePrefabSetup currentRps;
	
	/// <summary>
	/// Seeded from the matching Rifle in Start and refilled when a reload's wait ends; Shoot only
	/// checks that it is above zero.
	/// </summary>
	public int ammoCount;	
	Vector3 meshScale = new Vector3(1f, 1f, 1f);
	[HideInInspector]
	public AudioClip[] shotSounds = null;
	[HideInInspector]
	public AudioClip reloadSound = null;
	[HideInInspector]
	public AudioClip reloadMagazineSound = null;
	/// <summary>
	/// Set in LoadWeapon as the ratio of base to current attribute. Example: a base fireSpeed of 2
	/// and a current one of 1 gives 2.
	/// </summary>
	[HideInInspector]
	public double reloadSoundSpeed;
	[HideInInspector]
	public double reloadMagazineSoundSpeed;
	
	/// <summary>
	/// LoadWeapon must run here, before Start, because Start looks up the skeleton in the table it
	/// fills. The hands prefab is taken from Hands.hands.model and activated.
	/// </summary>
	void Awake() {		
		LoadWeapon();

		handsSetupPrefab = new HandsSetupPrefab();
		handsSetupPrefab.hands = HandsEnum.Millitary;
		handsSetupPrefab.prefab = Hands.hands.model;
        handsSetupPrefab.prefab.SetActive(true);
	}
    //Расставление текстур
    private void SetupTexture()
    {
        // Picks the first camo texture whose name contains the selected camo's name; tex stays
        // null when none matches.
        Weapon weapon = Weapons.GetActiveWeapon();
        //устанавливем текстуры пушке(весь набор)
        if (weapon.bundleOptions.gameModel == null)
            LogCallback.Instance.Trace("weapon.bundleOptions.gameModel == null");
        Tunings.BundleOptions selectedcamobundle = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, weapon.type, weapon.camo_type);
        Tunings.Tuning selectedcamo = Tunings.GetTuning(Tunings.TuningGroups.WeaponCamo, weapon.type, weapon.camo_type);
        if (selectedcamobundle == null)
            LogCallback.Instance.Trace("selectedcamobundle == null");
        if (selectedcamo == null)
            LogCallback.Instance.Trace("selectedcamo == null");
        Texture tex = null;
        foreach (Texture2D t in selectedcamobundle.tex2D)
        {
            if (t.name.Contains(selectedcamo.name))
            {
                tex = t;
                break;
            }
        }
        // Each bundle object gets its shader reset, is kept across scene loads and is deactivated;
        // LoadWeapon reactivates most of them afterwards.
        foreach (GameObject g in weapon.bundleOptions.gameModel)
        {
            SniperArena.ResetShader(g);
            DontDestroyOnLoad(g);
            g.SetActive(false);
            if (g.tag == "WeaponPart")
            {
                if (g.GetComponent<Renderer>() != null)
                {
                    if(g.GetComponent<Renderer>().material != null)
                    if (!g.name.Contains("Charger"))
                    {
                        g.GetComponent<Renderer>().material.SetTexture("_MainTex", tex);
                    }
                }
                GameObjectUtil.IterateChildren(g, child =>
                {
                    if (child.GetComponent<Renderer>() != null)
                    {
                        if (child.GetComponent<Renderer>().material != null)
                        {
                            child.GetComponent<Renderer>().material.SetTexture("_MainTex", tex);
                        }
                    }
                }, true);
            }
        }
    }
	/// <summary>
	/// Rebuilds the table with one entry keyed by the active weapon type, so FindRiffleSkeleton
	/// matches only when rifleSetup equals that type.
	/// </summary>
	public void LoadWeapon(){
		Weapon weapon = Weapons.GetActiveWeapon();
        SetupTexture();
		rifflePrefabSetupArray = new RifflePrefabSetup[1];
        Debug.Log(Weapons.GetActiveWeapon().type);
		rifflePrefabSetupArray[0] = new RifflePrefabSetup();
		rifflePrefabSetupArray[0].rifleSetup = Weapons.GetActiveWeapon().type;
	    int i = 0;
	    foreach (GameObject g in weapon.bundleOptions.gameModel)
	    {
            // Objects named with Bipod stay inactive after SetupTexture hid them.
            if (!g.name.Contains("Bipod"))
	        {
	            g.SetActive(true);
	        }
	        // The last WeaponSkeleton-tagged object found becomes the skeleton.
	        if (g.tag == "WeaponSkeleton")
            {                
                rifflePrefabSetupArray[0].skeleton = g;
            }
            i++;
	    }
	    // Sized by the count of all bundle objects; the second pass stores the WeaponPart objects
	    // from index 0 on.
	    rifflePrefabSetupArray[0].parts = new GameObject[i];
		i = 0;
        foreach (GameObject g in weapon.bundleOptions.gameModel)
	    {   
            if (g.tag == "WeaponPart")
            {
                rifflePrefabSetupArray[0].parts[i] = g;
                i++;
            }
	    }
        reloadSoundSpeed = weapon.baseAttributes.fireSpeed / weapon.attributes.fireSpeed;
        reloadMagazineSoundSpeed = weapon.baseAttributes.reloadSpeed / weapon.attributes.reloadSpeed;       
        // When a game setup exists, reapplies the new weapon's attributes to it.
        if (WeaponsSetupForGame.Instance != null)
        {
            WeaponsSetupForGame.Instance.Reset();
        }
	}
	
	void Start () {
		storage = GetComponent<Storage>();
		
		// Indexed by rifleSetup in step with the controller array below, so the two must keep the
		// same order and length of 21.
		string[] WeaponAnimNames = {
			"AS50",
			"AWM",
			"Barret",
			"Cheytac",
			"L42Enfield",
			"M21",
			"PGM",
			"PSG1",
			"SR25",
			"SVD",
			"Vyhlop",
			"ORSIS",
			"DSR50",
			"TRAC300",
			"Vyhlop2",
			"Barret2",
			"PGM2",
			"ORSIS2",
			"DSR502",
			"TRAC3002",
            "PGM3"
		};		
		
		RuntimeAnimatorController[] WeaponAnimControllers = {
			storage.AS50HandsController,
			storage.AWMHandsController,
			storage.BarretHandsController,
			storage.CheytacHandsController,
			storage.L42EnfieldHandsController,
			storage.M21HandsController,
			storage.PGMHandsController,
			storage.PSG1HandsController,
			storage.SR25HandsController,
			storage.SVDHandsController,
			storage.VyhlopHandsController,
			storage.OrsisHandsController,
			storage.DSR50HandsController,
			storage.TRAC300HandsController,
			
			storage.Vyhlop2HandsController,
			storage.Barret2HandsController,
			storage.PGM2HandsController,
			storage.OrsisHandsController,
			storage.DSR50HandsController,
			storage.TRAC300HandsController,
			 storage.PGM2HandsController
		};
		// A rifleSetup outside 0 to 20 throws IndexOutOfRangeException here.
		string lowName = WeaponAnimNames[rifleSetup];				
		handsAnimator = WeaponAnimControllers[rifleSetup];
		// Variants fall back to their base name for sounds. Example: PGM3 loads PGM_shot,
		// PGM_shot_2 and PGM_shot_3.
		string weaponNameForSounds = lowName;
		if(lowName=="ORSIS2") weaponNameForSounds = "ORSIS";
		if(lowName=="DSR502") weaponNameForSounds = "DSR50";
		if(lowName=="Vyhlop2") weaponNameForSounds = "Vyhlop";
		if(lowName=="Barret2") weaponNameForSounds = "Barret";
		if(lowName=="PGM2") weaponNameForSounds = "PGM";
		if(lowName=="PGM3") weaponNameForSounds = "PGM";
		if(lowName=="TRAC3002") weaponNameForSounds = "TRAC300";
		
		shotSounds = new AudioClip[3];
		shotSounds[0]=Sounds.weapon.GetSound(weaponNameForSounds+"_shot");
		shotSounds[1]=Sounds.weapon.GetSound(weaponNameForSounds+"_shot_2");
		shotSounds[2]=Sounds.weapon.GetSound(weaponNameForSounds+"_shot_3");
		// Only these six base names load a separate reload sound; for the others, reloadSound
		// keeps its previous value.
		if (weaponNameForSounds=="AWM" || weaponNameForSounds=="Cheytac" || weaponNameForSounds=="L42Enfield" || 
			weaponNameForSounds=="PGM" ||  weaponNameForSounds=="ORSIS" ||  weaponNameForSounds=="DSR50"){
			reloadSound = Sounds.weapon.GetSound(weaponNameForSounds+"_reload");
		}
		reloadMagazineSound = Sounds.weapon.GetSound(weaponNameForSounds+"_reload_magazine");
		       		
		// Takes the Rifle whose name equals the table name; setting i to Count ends the loop at
		// the first match. With no match, currentRifle and ammoCount keep their previous values.
		for(int i=0; i<storage.RiflesArray.Count ;i++) {
			Rifle rifle = (Rifle) storage.RiflesArray[i];
			if(rifle.name==lowName) {
				currentRifle = rifle;
				ammoCount = rifle.ammoCount;
				i= storage.RiflesArray.Count;
			}
		}
									
		riflePrefab = FindRiffleSkeleton(rifleSetup);
		handsPrefab = FindHandsPrefab(hands);

		LoadRifle();
		LoadHands();
	}
	
	GameObject FindHandsPrefab(HandsEnum h){
        if (handsSetupPrefab.hands == h)		       
			return handsSetupPrefab.prefab;			
		return null;
	}
	
	GameObject FindRiffleSkeleton(int rS){
		foreach (RifflePrefabSetup rps in rifflePrefabSetupArray)
			if(rps.rifleSetup == rS) {
				currentRps = rps;
				return rps.skeleton;
			}
		return null;
	}
	
	GameObject FindRifflePart(string p){
		foreach(GameObject go in currentRps.parts)
			if(go.name.Replace("(Clone)", string.Empty).Contains(p)) return go;
		
		return null;
	}
	
	void LoadRifle(){
		riflePrefab.transform.position = transform.position;
		riflePrefab.transform.rotation = transform.rotation;
		riflePrefab.transform.parent = transform;
		riflePrefab.transform.localScale = meshScale;
		riflePrefab.name = "Player_Rifle";
		
		RifleAnimator = riflePrefab.GetComponent<Animator>();
		RifleAnimator.applyRootMotion = false;		
		
		// Ejected cases spawn at the first WeaponCaseSpawnpoint under the skeleton.
		CaseSpawnpoint = riflePrefab.GetComponentInChildren<WeaponCaseSpawnpoint>().gameObject.transform;
		
		WeaponContainer[] containers = riflePrefab.GetComponentsInChildren<WeaponContainer>();
		
		GameObject[] parts = new GameObject[containers.Length];
		
		for(int i=0;i<containers.Length;i++){
			
			// X_Container looks for a part whose name contains X_01, while Core_Container and
			// Bolt_Container look for _Core and _Bolt.
			string part = containers[i].name.Replace("_Container", string.Empty);
			if(part!="Core" && part!="Bolt")
				parts[i] = FindRifflePart(part+"_01");
			else 
				parts[i] = FindRifflePart("_"+part);
			
			// The local pose is saved before reparenting and restored after it, so each part keeps
			// its offset relative to its new container.
			Vector3 pos = parts[i].transform.localPosition;
			Quaternion rot = parts[i].transform.localRotation;
			
			parts[i].transform.parent = containers[i].transform;
			
			parts[i].transform.localScale = meshScale;
			parts[i].transform.localPosition = pos;
			parts[i].transform.localRotation = rot;
		}		
		
		rifleLoaded = true;
	}			
	
	void LoadHands(){
		handsPrefab.transform.position = transform.position;
		handsPrefab.transform.rotation = transform.rotation;
		handsPrefab.transform.parent = transform;
		handsPrefab.transform.localScale = meshScale;
		handsPrefab.name = "Player_Hands";
		
		HandsAnimator = handsPrefab.GetComponent<Animator>();
		// Assigns the controller chosen in Start, so LoadHands must run after that lookup.
		HandsAnimator.runtimeAnimatorController = handsAnimator;
		HandsAnimator.applyRootMotion = false;

		handsLoaded = true;
	}
	
	/// <summary>
	/// speed is a duration in seconds. It is the coroutine's wait and reduces the animator speed to
	/// shootDelay / speed. Example: a shootDelay of 2 with speed 1 plays at double speed.
	/// </summary>
	public void Shoot(float speed) {
		if(state == State.ready){		
			if(ammoCount>0){
				// While zoomed, the Idle reset and triggers are skipped, but speed and state still
				// change.
				if(!HandsAnimator.GetBool("ZoomBool") && !RifleAnimator.GetBool("ZoomBool"))
				{
					HandsAnimator.Play("Idle");
					RifleAnimator.Play("Idle");
					
					HandsAnimator.SetTrigger ("ShootTrigger");
					RifleAnimator.SetTrigger ("ShootTrigger");
				}
					
					
					HandsAnimator.speed = (0.001f * currentRifle.shootDelay) / speed * 1000f;
					RifleAnimator.speed = (0.001f * currentRifle.shootDelay) / speed * 1000f;
				
				state = State.shooting;
				StartCoroutine("RiflePrepear", speed);
				
				if(currentRifle.type == Rifle.Type.auto) DropCase();				
			} else Debug.Log ("Out of ammo, reload needed!");			
		} else if(state == State.reloading && ammoCount>0){
			// Shooting mid-reload cancels the pending coroutine, so ammo is not refilled before
			// the shot plays.
			StopCoroutine("RiflePrepear");
			HandsAnimator.speed = (0.001f * currentRifle.shootDelay) / speed * 1000f;
			RifleAnimator.speed = (0.001f * currentRifle.shootDelay) / speed * 1000f;
			HandsAnimator.SetTrigger ("ShootTrigger");
			RifleAnimator.SetTrigger ("ShootTrigger");
			
			state = State.shooting;
			StartCoroutine("RiflePrepear", speed);
			if(currentRifle.type == Rifle.Type.auto) DropCase();		
			
			Debug.Log ("Instant switch!");
		}
	}
	
	/// <summary>
	/// Ignored while either animator is zoomed; otherwise ammo is refilled in RiflePrepear after
	/// speed seconds.
	/// </summary>
	public void Reload(float speed) {
		if(!HandsAnimator.GetBool("ZoomBool") && !RifleAnimator.GetBool("ZoomBool"))
		{
			HandsAnimator.SetTrigger ("ReloadTrigger");
			RifleAnimator.SetTrigger ("ReloadTrigger");
			
			HandsAnimator.speed = (0.001f * currentRifle.reloadDelay) / speed * 1000f;
			RifleAnimator.speed = (0.001f * currentRifle.reloadDelay) / speed * 1000f;
        
	        state = State.reloading;		
	        StartCoroutine("RiflePrepear", speed);        
    	}
	}
	
	/// <summary>
	/// Works only from ready, and the state is left unchanged, so Shoot still accepts input during
	/// the zoom.
	/// </summary>
	public void ZoomIn(float speed){
		if(state == State.ready)
		{
			HandsAnimator.SetBool ("ZoomBool", true);
			RifleAnimator.SetBool ("ZoomBool", true);
		
			HandsAnimator.speed = (0.001f * currentRifle.zoomDelay) / speed * 1000f;
			RifleAnimator.speed = (0.001f * currentRifle.zoomDelay) / speed * 1000f;
			
			StartCoroutine("OnZoomEndCoroutine", speed);
		}
	}
	/// <summary>
	/// After speed seconds, clears the zoom and returns both animators to normal speed.
	/// </summary>
	IEnumerator OnZoomEndCoroutine(float speed)
	{
		yield return new WaitForSeconds(speed);
		
		HandsAnimator.speed = 1f;
		RifleAnimator.speed = 1f;
		
		HandsAnimator.SetBool ("ZoomBool", false);
		RifleAnimator.SetBool ("ZoomBool", false);
	}
	
	void Update () {
		if(state==State.loading && handsLoaded && rifleLoaded){
			HandsAnimator.SetBool ("PlayerLoaded", true);
			RifleAnimator.SetBool ("PlayerLoaded", true);
			state=State.ready;
		}
	}
	
	/// <summary>
	/// Waits delay seconds, refills ammo if still reloading, restores animator speed and returns to
	/// ready.
	/// </summary>
	public IEnumerator RiflePrepear(float delay){	    
		yield return new WaitForSeconds(delay);
		if(state == State.reloading){
			ammoCount = currentRifle.ammoCount;	
		}
		if (HandsAnimator != null)
		{
			HandsAnimator.speed = 1.0f;
		}
		if (RifleAnimator != null)
		{
			RifleAnimator.speed = 1.0f;
		}
		state = State.ready;
	}
	
	/// <summary>
	/// Shoot calls this only for auto rifles.
	/// </summary>
	public void DropCase(){
		GameObject go = Instantiate(storage.CasePrefab, CaseSpawnpoint.position, CaseSpawnpoint.rotation) as GameObject;		
	}	
}
