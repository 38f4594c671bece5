/*
 * Runs a timed vision mode that is toggled by the hide button or by holding Space. Powering up
 * swaps the scene to a flat special ambient colour with no fog, skybox, lightmaps, clouds, flares
 * or sun shafts, then keeps repainting enemy meshes as detected or hidden from a random roll
 * against each enemy's hideChance. On, Off and the SwitchPower coroutine drive the states off,
 * poweron, on, poweroff and back to off, fading a black screen across each change. worktime is the
 * budget in seconds and workedtime is the time used; Update advances and reports usage while the
 * coroutine's scan loop runs until the budget is gone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Awake reads mainCamera from GameScopeControl on this object, so the component must exist before
/// Awake runs.
/// </summary>
[RequireComponent (typeof (GameScopeControl))]

public class GameSpecialDevice : MonoBehaviour {

	/// <summary>
	/// Awake overwrites the def* materials from the enemy stand prefab; power-off restores enemies
	/// to them.
	/// </summary>
	[Serializable]
	public class SpecialMaterials {
		public Material defBodyMaterial;
		public Material defHeadMaterial;
		public Material detectedBodyMaterial;
		public Material detectedBodyMaterialXPower;
		public Material detectedHeadMaterial;
		public Material detectedHeadMaterialXPower;
		public Material defWeaponMaterial;
		public Material hidedMaterial;
	}
	
	/// <summary>
	/// Static, so it is shared by every instance; it follows the last value sent through
	/// OnSwitchPower, which fires only after the first black-screen fade.
	/// </summary>
	public static bool power = false;
	
	/// <summary>
	/// Remaining time is worktime - workedtime; for example a battery of 20 and an ir_bonus of 5
	/// give 25 seconds.
	/// </summary>
	public float worktime = 25f;
	public float workedtime = 0;
	/// <summary>
	/// Seconds between scan passes; Update clamps it to at least 0.1 while on.
	/// </summary>
	public float proctime = 3f;
	public float switchTime = 1f;
	
	public States state = States.off;
	public enum States {off, poweron, on, poweroff};
	
	public GameActionButtons actionButtons;
	public tk2dCamera guicamera;
	public BlackScreen blackScreen;
	public GameObject gunLights;
	public GameSpawnPoints spawnPoints;
	public SpecialMaterials specialMaterials;
	public tk2dTextMesh counterMesh;
	public GameSpecialDeviceEffect noiseEffect;
	
	public Color normalColor;
	public Color normalEquatorColor;
	public Color normalGroundColor;
	public Color specialColor;
	
	public Renderer clouds, cloudsAlpha, mountains;

	public Renderer[] hideObjectList;
	
	/// <summary>
	/// Invoked by SwitchPower once the screen is black; Awake subscribes a handler that keeps the
	/// static power flag in step.
	/// </summary>
	public Action<bool> OnSwitchPower;
	
	/// <summary>
	/// Scene fog and skybox are captured in Start and restored on power-off.
	/// </summary>
	bool fog = false;
	Material skybox;
	/// <summary>
	/// Makes the low-battery loop start only once, the first time under 5 seconds remain while on.
	/// </summary>
	bool vision_finish = false;
	
	Behaviour flareLayer;
	SunShafts[] sunShafts;
	
	SpecialButton specialButton;
	
	public GameObject freeScope = null;
	
	/// <summary>
	/// Recomputes the budget from the active helmet and weapon, clears the usage, then refreshes
	/// the HUD counter and button mask; specialButton must already be set by Start.
	/// </summary>
	public void Reset() {
		worktime = (float)(Helmets.GetActiveHelmet().attributes.battery + Weapons.GetActiveWeapon().ir_bonus);
		proctime = (float)Helmets.GetActiveHelmet().attributes.frequencyTech;
		
		workedtime = 0;
		HudBridge.instance.UpdateVisionMesh((int)(Mathf.Ceil(worktime - workedtime)));
		specialButton.SetMask (worktime, workedtime);
	}
	
	void Awake() {
		power = false;
		OnSwitchPower += (obj)=>{power = obj;};

		gameObject.AddComponent<LightmapsBehaviour>();

		// FlareLayer is looked up by name and held as a Behaviour so it can be toggled with the
		// sun shafts.
		flareLayer = GetComponent<GameScopeControl>().mainCamera.GetComponent("FlareLayer") as Behaviour;
		sunShafts = GetComponent<GameScopeControl>().mainCamera.GetComponents<SunShafts>();
		
		// Live scene ambient colours replace any inspector values, so power-off returns the scene
		// to its loaded lighting.
		normalColor = RenderSettings.ambientLight;
		normalEquatorColor = RenderSettings.ambientEquatorColor;
		normalGroundColor = RenderSettings.ambientGroundColor;
		if (clouds != null) {
			clouds.material.SetFloat("_AMultiplier", 1f);
		}
		if (cloudsAlpha != null) {
			cloudsAlpha.material.SetFloat("_AMultiplier", 1f);
		}
		if (mountains != null) {
			mountains.material.SetFloat("_AMultiplier", 1f);
			mountains.material.renderQueue = 2970;
		}

		// For each child of the stand prefab, the shared material is taken by tag; if several
		// children share a tag, the last one visited wins.
		GalreNor.Unity.Utils.GameObjectUtil.IterateChildren(EnemyCharacter.enemy.standPrefab, (go) => {
			if (go.GetComponent<SkinnedMeshRenderer>() != null) {
				var sm = go.GetComponent<SkinnedMeshRenderer>();
				if (go.tag == "EnemyMeshBody")
				{
					specialMaterials.defBodyMaterial = sm.sharedMaterial;
				}
				if (go.gameObject.tag == "EnemyMeshHead")
				{
					specialMaterials.defHeadMaterial = sm.sharedMaterial;
				}
			}
			if (go.GetComponent<MeshRenderer>() != null) {
				var sm = go.GetComponent<MeshRenderer>();
				if (go.gameObject.tag == "EnemyMeshWeapon")
				{
					specialMaterials.defWeaponMaterial = sm.sharedMaterial;
				}
			}
		}, true);

	}
	
	// Use this for initialization
	void Start () {
		// Same budget as Reset, but workedtime is left as it is.
		worktime = (float)(Helmets.GetActiveHelmet().attributes.battery + Weapons.GetActiveWeapon().ir_bonus);
		proctime = (float)Helmets.GetActiveHelmet().attributes.frequencyTech;
	
		actionButtons.hideButton.OnDown += OnSpecialButtonDown;
		
		fog = RenderSettings.fog;
		skybox = RenderSettings.skybox;
		
		UpdateCounter();
		
		specialButton = actionButtons.hideButton.GetComponent<SpecialButton>();
		specialButton.SetMask (worktime, workedtime);

		Helmet helmet = Helmets.GetActiveHelmet();
		// xpowerMask is set only when the helmet's aero tuning is marked XPOWER; only then do bots
		// get the XPower detected materials.
		if (helmet.aero_type != 0)
		{
			if (Tunings.GetTuning (Tunings.TuningGroups.HelmetAero, helmet.type, helmet.aero_type).special == "XPOWER")
			{
				xpowerMask = true;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The mask is redrawn only after some time is used and the budget is positive.
		if (worktime > 0 && workedtime > 0)
		if (specialButton.gameObject.activeSelf) {
			specialButton.SetMask (worktime, workedtime);
		}
		// Holding Space calls this every frame; presses are ignored during poweron and poweroff,
		// so a held key toggles again as soon as a transition ends.
		if (SniperArena.inputType == SniperArena.InputType.mouse && tk2dUIManager.Instance.InputEnabled && Input.GetKey(KeyCode.Space))
		{
			OnSpecialButtonDown();
		}
		
		if (state == States.on) {
			if (proctime < 0.1) 
				proctime = 0.1f;
			// Keeps the noise speedtime no longer than the scan interval while on.
			if (proctime < noiseEffect.speedtime)
				noiseEffect.speedtime = proctime;
			// Usage accrues only in the on state, so the switchTime fades cost no battery.
			workedtime += Time.deltaTime;
			if (!IsAllowWorking()) {
				Off();
			}
			UpdateCounter();
			
			if (!vision_finish && (worktime - workedtime) < 5f) {
				Sounds.game.PlaySoundLoop("vision_finish", 1f);
				vision_finish = true;
			}
			
			// Sends the rounded-up usage at most once every 3 whole seconds; last_sent_time is
			// static, so the throttle is shared across instances.
			long time_now = Util.GetUTCUnixTimeSecs();
			if (time_now - last_sent_time >= 3)
			{
				SocketServerLink.Instance.SendIRWorkTime((int)Math.Ceiling(workedtime));
				last_sent_time = time_now;
			}
		}
	}
	
	bool IsAllowWorking() {
		if ((worktime - workedtime) <= 0)
			return false;
		return true;
	}
	
	/// <summary>
	/// Presses during poweron or poweroff do nothing.
	/// </summary>
	void OnSpecialButtonDown() {
		if (state == States.off) {
			On();
		} else if (state == States.on) {
			Off();
		}
	}
	
	public void UpdateCounter() {
		HudBridge.instance.UpdateVisionMesh((int)(Mathf.Ceil(worktime - workedtime)));
	}

	static long last_sent_time = 0;
	
	/// <summary>
	/// Starts powering up only from off with budget left. The dialog shows only when worktime is
	/// exactly 0; with worktime 25 and workedtime 25, neither branch runs.
	/// </summary>
	public void On() {
		if (state == GameSpecialDevice.States.off) {
		    if (IsAllowWorking()) {
				state = States.poweron;

				StartCoroutine ("SwitchPower", true);
			}
			
			if (worktime == 0) {
				var dialog = DialogCamera.Instance.CreateDailog<MessageGirl01Dialog>("MessageGirl04Dialog");
				dialog.SetHeader (Localization.GetTranslationForWordIndex("NO_SPECIAL_DEVICE_HEADER"));
				dialog.SetMessage(Localization.GetTranslationForWordIndex("NO_SPECIAL_DEVICE_TEXT"));
				dialog.okbutton.OnClick += () => {
					dialog.Close();
				};
				dialog.Show ();
			}
		}
	}
	
	/// <summary>
	/// Works from poweron or on. Stopping by name halts a power-up or scan loop in progress before
	/// the restore sequence starts.
	/// </summary>
	public void Off() {
		if (state == GameSpecialDevice.States.on || state == GameSpecialDevice.States.poweron) {
			StopCoroutine ("SwitchPower");
			state = States.poweroff;

			StartCoroutine ("SwitchPower", false);
			
			Sounds.game.StopSound("vision_scan");
			Sounds.game.StopSound("vision_finish");
		}
	}

	/// <summary>
	/// Each switch shows the black screen, waits switchTime, notifies listeners, applies or
	/// restores the scene, hides the black screen, and waits switchTime again before setting the
	/// final state.
	/// </summary>
	IEnumerator SwitchPower(bool isOn) {
		blackScreen.showhideSpeed = switchTime;
		// Places the black screen one unit in front of the noise effect on z, so it covers the
		// overlay.
		blackScreen.transform.localPosition = new Vector3(blackScreen.transform.localPosition.x, blackScreen.transform.localPosition.y, noiseEffect.transform.localPosition.z - 1f);
		blackScreen.showFlag = true;
		yield return new WaitForSeconds(switchTime);

		if (OnSwitchPower != null) {
			OnSwitchPower(isOn);
		}


		if (isOn == true) {
			flareLayer.enabled = false;
			var _sunShafts = sunShafts;
			foreach(var sunShaft in _sunShafts) {
				sunShaft.enabled = false;
			}

			if (hideObjectList != null) {
				var _objects = hideObjectList;
				foreach(var o in _objects) {
					o.enabled = false;
				}
			}

			// An exception here is only logged; the sequence still reaches the on state and the
			// scan loop.
			try {
				Sounds.game.PlaySound("vision_activate");
				Sounds.game.PlaySoundLoop("vision_scan", 1f);
				
				RenderSettings.fog = false;
				RenderSettings.skybox = null;
				RenderSettings.ambientLight = specialColor;
				RenderSettings.ambientEquatorColor = specialColor;
				RenderSettings.ambientGroundColor = specialColor;

				this.gameObject.GetComponent<LightmapsBehaviour>().DisableLightmaps(specialColor);

				if (clouds != null)
					clouds.enabled = false;
				if (cloudsAlpha != null)
					cloudsAlpha.enabled = false;
				if (mountains != null)
					mountains.enabled = false;
				if (gunLights != null)
					gunLights.SetActive(false);
				
				noiseEffect.On();
				blackScreen.hideFlag = true;
			}
			catch (Exception err)
			{
				LogCallback.Instance.Trace("SwitchPower on", err.ToString() + " end ");
			}

			yield return new WaitForSeconds(switchTime);
			state = States.on;
			
			// Each pass waits proctime, animates, waits half of speedtime, then re-rolls every
			// enemy, until the budget is used.
			while (IsAllowWorking()) {
				yield return new WaitForSeconds(proctime);
				noiseEffect.AnimateLines();
				yield return new WaitForSeconds(noiseEffect.speedtime/2f);
				
				foreach (GameEnemy enemy in spawnPoints.GetEnemies()) {
					// Team 0 and any team other than the player's are treated as enemies.
					if (enemy.team == 0 || enemy.team != SAUser.my_team)
					{
						// The roll is an integer from 0 to 99. With hideChance 30, rolls 31 to 99
						// mark the enemy detected and 0 to 30 hide it; the location booster forces
						// detection.
						var chance = UnityEngine.Random.Range(0, 100);
						bool chanceOverride = SAUser.GetBoosterState(SniperArena.BoosterTypes.location);
						SkinnedMeshRenderer[] meshParts = enemy.GetComponentsInChildren<SkinnedMeshRenderer>();

						foreach (SkinnedMeshRenderer mesh in meshParts) {
							if (mesh.tag == "EnemyMeshHead") {
								if (chance > enemy.hideChance || chanceOverride) {
									if (enemy.IsBot && xpowerMask) {
										mesh.material = specialMaterials.detectedHeadMaterialXPower;
									} else {
										mesh.material = specialMaterials.detectedHeadMaterial;
									}
								}
							}
							if (mesh.tag == "EnemyMeshBody") {
								if (chance > enemy.hideChance || chanceOverride) {
									if (enemy.IsBot && xpowerMask) {
										mesh.material = specialMaterials.detectedBodyMaterialXPower;
									} else {
										mesh.material = specialMaterials.detectedBodyMaterial;
									}
								}
							}
							// A part already showing the plain detected head or body material
							// keeps it on a later hidden roll; any other material is replaced by
							// the hidden one.
							if (chance <= enemy.hideChance && !chanceOverride && mesh.sharedMaterial != specialMaterials.detectedHeadMaterial && mesh.sharedMaterial != specialMaterials.detectedBodyMaterial)
							{
								mesh.material = specialMaterials.hidedMaterial;
							}
						}

						// Weapons reuse the detected body materials, and their hidden guard checks
						// only the detected head material.
						MeshRenderer[] meshWeaponParts = enemy.GetComponentsInChildren<MeshRenderer>();
						foreach (MeshRenderer mesh in meshWeaponParts) {
							if (mesh.tag == "EnemyMeshWeapon") {
								if (chance > enemy.hideChance || chanceOverride) {
									if (enemy.IsBot && xpowerMask) {
										mesh.material = specialMaterials.detectedBodyMaterialXPower;
									} else {
										mesh.material = specialMaterials.detectedBodyMaterial;
									}
								}
								if (chance <= enemy.hideChance && !chanceOverride && mesh.sharedMaterial != specialMaterials.detectedHeadMaterial)
								{
									mesh.material = specialMaterials.hidedMaterial;
								}
							}
						}
					}
				}
			}
			// The budget is used up, so the scan loop ends in the power-off sequence.
			Off();
		} else {
			// The restore steps are split over two try blocks, so a failure in sound, noise or
			// lightmaps does not skip restoring ambient light, renderers and enemy materials.
			try {
				Sounds.game.PlaySound("vision_deactivate");
				noiseEffect.Off();

				this.gameObject.GetComponent<LightmapsBehaviour>().EnableLightmaps();

				RenderSettings.fog = fog;
				RenderSettings.skybox = skybox;
			}
			catch (Exception) {
				LogCallback.Instance.Trace("SwitchPower 1", string.Empty);
			}

			try {
				RenderSettings.ambientLight = normalColor;
				RenderSettings.ambientEquatorColor = normalEquatorColor;
				RenderSettings.ambientGroundColor = normalGroundColor;
				
				if (clouds != null)
					clouds.enabled = true;
				if (cloudsAlpha != null)
					cloudsAlpha.enabled = true;
				if (mountains != null)
					mountains.enabled = true;
				if (gunLights != null)
					gunLights.SetActive(true);
					
				flareLayer.enabled = true;
				var _sunShafts = sunShafts;
				foreach(var sunShaft in _sunShafts) {
					sunShaft.enabled = true;
				}
				 
				
				if (hideObjectList != null) {
					var _objects = hideObjectList;
					foreach(var o in _objects) {
						o.enabled = true;
					}
				}
			
				// Enemy head, body and weapon parts go back to the default materials captured in
				// Awake.
				foreach (GameEnemy enemy in spawnPoints.GetEnemies()) {
					if (enemy.team == 0 || enemy.team != SAUser.my_team) {
						SkinnedMeshRenderer[] meshParts = enemy.GetComponentsInChildren<SkinnedMeshRenderer>();
	
						foreach (SkinnedMeshRenderer mesh in meshParts) {
							if (mesh.tag == "EnemyMeshHead") {
								mesh.material = specialMaterials.defHeadMaterial;
							}
							if (mesh.tag == "EnemyMeshBody") {
								mesh.material = specialMaterials.defBodyMaterial;
							}
						}
						
						MeshRenderer[] meshWeaponParts = enemy.GetComponentsInChildren<MeshRenderer>();
						foreach (MeshRenderer mesh in meshWeaponParts) {
							if (mesh.tag == "EnemyMeshWeapon") {
								mesh.material = specialMaterials.defWeaponMaterial;
							}
						}
					}
				}
				
				blackScreen.hideFlag = true;
			}
			catch (Exception) {
				LogCallback.Instance.Trace("SwitchPower 2", string.Empty);
			}
			yield return new WaitForSeconds(switchTime);
			state = States.off;
		}
	}

	/// <summary>
	/// Chooses the XPower detected materials for bots; set in Start.
	/// </summary>
	bool xpowerMask;
}
