/*
 * Drives the player's rifle through a four-state cycle (idle, shooting, reloading, zooming),
 * turning input into shots, reloads and scope changes. Shoot, Reload and Zoom each set a state and
 * start the shared WaitForShootState timer, which later moves the state on according to whichever
 * state it finds when it wakes. Each shot also starts MoveBullet, which raycasts from the screen
 * centre, sorts the hit into enemy, bonus or nothing, and raises OnFire before the flight. It then
 * moves the bullet along its path and raises OnCheckHit and OnTargetHit when the bullet arrives.
 * Update reloads an empty idle rifle once the game has started.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof (GameScopeControl))]
public class GameShoot : MonoBehaviour {

	/// <summary>
	/// Raised once per bullet in MoveBullet before the flight; the name is empty for a miss or a
	/// non-enemy hit, and "Bonus" with the bonus spawn id as the part for a bonus hit.
	/// </summary>
	public delegate void OnFireDgt(string enemyName, string enemyPart);
	public OnFireDgt OnFire;

	/// <summary>
	/// Raised only for enemy hits, after the bullet arrives, with the flight time in milliseconds.
	/// </summary>
	public delegate void OnHitDgt(string enemyName, double movingTime);
	public OnHitDgt OnCheckHit;
	
	/// <summary>
	/// OnReloadStart fires at the end of Reload; OnReloadEnd fires 0.05 s after the magazine is
	/// refilled.
	/// </summary>
	public delegate void OnReloadDgt();
	public OnReloadDgt OnReloadStart;
	public OnReloadDgt OnReloadEnd;
	
	
	/// <summary>
	/// Shoot acts only in idle; Zoom acts in idle or shooting; any other state blocks both.
	/// </summary>
	public enum ShootStates {idle, shooting, reloading, zooming};
	public Game game;
	public GameStatisticBattle battleStatistic;
	public ShootStates shootState = ShootStates.idle;
	public WeaponAnimationControl weaponAnimation;
	public GameScopeControl.ShootEffect shootEffect;
	
	/// <summary>
	/// Pixel offset added to the screen aim point when firing outside the scope.
	/// </summary>
	[Range (0,50)]
	public float spreadOnFree;
	
	public GameObject bulletPrefab;
	public Transform bulletSpawn;
	public float bulletSpeed;
	
	public double damage;
	
	/// <summary>
	/// Magazine size restored by a finished reload and by ResetBulletsCount.
	/// </summary>
	public int bulletCage = 5;
	
	public tk2dTextMesh bulletCountMesh;
	
	/// <summary>
	/// Seconds spent in shooting or reloading state; zoomInSpeed is split 65 % before the scope
	/// switches on and 35 % after.
	/// </summary>
	public float fireSpeed;
	public float reloadSpeed;
	public float zoomInSpeed;
	
	private GameScopeControl scopeControl;
	private int bulletCount;
	/// <summary>
	/// When true, the end of a shot re-enters the scope if bullets remain; cleared by a manual zoom
	/// and after each shot.
	/// </summary>
	private bool autoScope = false;
	/// <summary>
	/// Set in Start when the active weapon has a smart part; together with fromZoom it makes a
	/// reload return to the scope.
	/// </summary>
	private bool smart = false;
	private bool fromZoom = false;
	
	/// <summary>
	/// Bullets in flight: added in Shoot, removed by DestroyBullet.
	/// </summary>
	private List<GameObject> bullets = new List<GameObject>();
	
	private static Dictionary<string, int> ats;
	
	/// <summary>
	/// Static, so subscribers are shared by every GameShoot; raised with the object a bullet
	/// reached.
	/// </summary>
	public static event Action<GameObject> OnTargetHit;
	
	/// <summary>
	/// What the aim ray hit; picks the OnFire arguments and whether OnCheckHit is raised.
	/// </summary>
	public enum ShootSpace
	{
		FreeShoot,
		EnemySniper,
		Bonus
	}
	
	/// <summary>
	/// Refills the magazine and replays the ready animation without touching shootState.
	/// </summary>
	public void ResetBulletsCount()
	{
		bulletCount = bulletCage;
		weaponAnimation.ammoCount = bulletCount;
		StartCoroutine(weaponAnimation.RiflePrepear(0f));
		UpdateBulletsMesh();
	}
	
	private void OnScopeSwitch(bool isOn)
	{
		if (!isOn)
		{
			scopeControl.scope.OffNextShootIndicator();
		}
	}
	
	/// <summary>
	/// Wires the fire input for the current input type; the scope button always gets both Zoom and
	/// ButtonZoom. The smart flag is reset and then set by the CheckInstall callback if a smart
	/// part is reported.
	/// </summary>
	void Start () {
		scopeControl = GetComponent<GameScopeControl>();
		scopeControl.OnScopeSwitch += OnScopeSwitch;
		
		if (SniperArena.inputType == SniperArena.InputType.buttons)
		{
        	scopeControl.actionButtons.shootButton.OnDown += Shoot;
		}

        bulletCount = bulletCage;
        UpdateBulletsMesh();
		
        scopeControl.actionButtons.scopeButton.OnDown += Zoom;
		scopeControl.actionButtons.scopeButton.OnDown += ButtonZoom;
		if (SniperArena.inputType == SniperArena.InputType.mouse)
		{
        	GetComponent<GameLooking>().GameLookingGUIButton.OnDown += OnMouseShoot;
		}
		
		Weapon wp = Weapons.GetActiveWeapon();
		smart = false;
		wp.CheckInstall (delegate(WeaponPart arg1, WeaponPartStage arg2) 
		{
			if (arg1.part == WeaponPart.WeaponPartType.smart)
			{
				smart = true;
			}	
		});
		
	}
	
	private void OnMouseShoot()
	{
		// During the tutorial, shooting stays blocked until stage 110.
		if (!SAUser.IsTutorial() || SAUser.GetTutorialStage() >= 110)
			Shoot();
	}
	
	/// <summary>
	/// In mouse mode, right click or Alt zooms (tutorial stage 108 or later) and Control fires; in
	/// every mode, it also handles auto-reload and auto-fire on a locked target.
	/// </summary>
	void Update () {
		
		if (SniperArena.inputType == SniperArena.InputType.mouse)
		{
			if (tk2dUIManager.Instance.InputEnabled)
			{	
				if (Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.LeftAlt) || Input.GetKeyDown(KeyCode.RightAlt))
				{
					if (!SAUser.IsTutorial() || SAUser.GetTutorialStage() >= 108)	
					{
						Zoom();
						autoScope = false;
					}
				}
			}
			
			if (Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl))
			{
				if (!SAUser.IsTutorial() || SAUser.GetTutorialStage() >= 110)		
					Shoot();
			}
		}
		
		// Waits for idle, so the last shot finishes first: the final bullet keeps the shooting
		// state for fireSpeed, then the next idle frame starts Reload.
		if (shootState == ShootStates.idle && bulletCount <= 0 && game.isStarted)
		{
			Reload();
		}
		
		// Auto-fire depends on Shoot's own ammo check, so it stops on an empty magazine until the
		// reload ends.
		if (shootState == ShootStates.idle && SAUser.tpar_switch && game.enemyFinder.is_target_locked && Weapons.GetActiveWeapon().IsSmart)
		{
			Shoot();
		}
		
	}

    void ButtonZoom()
    { 	
      autoScope = false;
    }

	/// <summary>
	/// Toggles the scope. Out of scope and idle, it starts the zoom-in; already in scope, it
	/// switches the scope off at once; out of scope while shooting, it does nothing.
	/// </summary>
	private void Zoom()
	{
		
		// The cursor is unlocked even when the statistics screen makes the method return early.
		Cursor.lockState = CursorLockMode.None;
		if (battleStatistic.statisticMeshes.activeSelf)
			return;
		
		if (shootState == ShootStates.idle || shootState == ShootStates.shooting)
		{
			if (!scopeControl.InScope())
			{
				if (shootState != ShootStates.shooting)
				{
					shootState = ShootStates.zooming;
					weaponAnimation.ZoomIn(zoomInSpeed);
					
					scopeControl.scope.freeScope.SetActive(false);
					
					// With zoomInSpeed 1, the scope turns on after 0.65 s and WaitForZoom returns
					// to idle 0.35 s later.
					StartCoroutine("WaitForShootState", zoomInSpeed - zoomInSpeed * 0.35f);

										Cursor.lockState = CursorLockMode.Locked;

				}
				
				
			}
			else
			{
				scopeControl.OnScopeButtonDown();
				scopeControl.scope.freeScope.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Fires only with ammo in idle state; the bullet counter on the HUD is refreshed even when no
	/// shot is fired.
	/// </summary>
	private void Shoot()
	{
		
		if (bulletCount > 0 && shootState == ShootStates.idle)
		{
			shootState = ShootStates.shooting;
			weaponAnimation.Shoot(fireSpeed);

			bulletCount -= 1;
			weaponAnimation.ammoCount = bulletCount;
			
			scopeControl.DoShootEffect(shootEffect);
			GameObject tmpBullet = (GameObject) Instantiate(bulletPrefab, bulletSpawn.position, bulletSpawn.rotation);
			bullets.Add (tmpBullet);
			StartCoroutine("MoveBullet", tmpBullet);
			
			StartCoroutine("WaitForShootState", fireSpeed);
			if (scopeControl.InScope())
			{
				scopeControl.scope.nextShootTime = fireSpeed;
				scopeControl.scope.ShowNextShootIndicator();
				// Counts consecutive shots fired outside the scope; a scoped shot resets it.
				ScopeButton.ShootOutZoomCount = 0;
			}
			else
			{
				ScopeButton.ShootOutZoomCount++;
			}
			
			BulletBoosterButton.NoShootTime = Util.GetUTCUnixTimeSecsLikeInt();
			
			Sounds.weapon.PlaySoundRandom(weaponAnimation.shotSounds);
			
			if (weaponAnimation.reloadSound != null)
			{
				StartCoroutine("WaitForReload");
			}
			
		}
		
		UpdateBulletsMesh();
		
	}
	
	/// <summary>
	/// Stops the named clip half a second after waitTime, which callers pass as the clip length.
	/// </summary>
	IEnumerator DestroySound(String clipName, float waitTime)
    {
        yield return new WaitForSeconds(waitTime + 0.5f);
        Sounds.weapon.StopSound(clipName);
    }
 
	IEnumerator DestroySoundShellDrop(String clipName, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        Sounds.game.StopSound(clipName);
    }
	
	/// <summary>
	/// Waits a delay chosen by the reload clip's name, plays the bolt sound, then plays a random
	/// shell drop and stops it 2.5 s later.
	/// </summary>
	IEnumerator WaitForReload()
	{
		if (weaponAnimation.reloadSound.name == "PGM_reload")
		{
		  yield return new WaitForSeconds(1.1f);
		}else if (weaponAnimation.reloadSound.name == "ORSIS_reload")
		{
		  yield return new WaitForSeconds(0.75f);
		}else if (weaponAnimation.reloadSound.name == "DSR50_reload")
		{
          yield return new WaitForSeconds(0.5f);
		}else
		{
		  yield return new WaitForSeconds(0.2f);
		}
		Sounds.weapon.PlaySoundPitch(weaponAnimation.reloadSound, (float)weaponAnimation.reloadSoundSpeed, 0);
		
		StartCoroutine(DestroySound(weaponAnimation.reloadSound.name, weaponAnimation.reloadSound.length));

		string[] shell_drop_sound = {"shell_drop_4","shell_drop_5","shell_drop_7","shell_drop_8"};
		// The returned index is used to find the clip name to stop.
		int num_ = Sounds.game.PlaySoundRandom(shell_drop_sound, 1f, 1.5f);
		
		StartCoroutine(DestroySoundShellDrop(shell_drop_sound[num_], 2.5f));
		
	}
	
	
	/// <summary>
	/// Enters reloading, leaving the scope first if it is on and marking fromZoom. Both branches
	/// start the same animation and timer, so WaitForShootState refills after reloadSpeed.
	/// </summary>
	private void Reload()
	{
		Cursor.lockState = CursorLockMode.None;
		shootState = ShootStates.reloading;
		
		
		if (scopeControl.InScope())
		{
			scopeControl.OnScopeButtonDown();
			
			scopeControl.scope.freeScope.SetActive(true);
			weaponAnimation.Reload(reloadSpeed);
			
			fromZoom = true;
			StartCoroutine("WaitForShootState", reloadSpeed);
		}
		else
		{
			weaponAnimation.Reload(reloadSpeed);
			StartCoroutine("WaitForShootState", reloadSpeed);
		}
		
		scopeControl.scope.reloadTime = reloadSpeed;
        scopeControl.scope.ShowReloadIndicator();
		// Names not listed keep pitch 0.
		float reloadMagazinePitch = 0f;
		  if (weaponAnimation.reloadMagazineSound.name == "SR25_reload_magazine"){
		reloadMagazinePitch = 1f;
		  }
		  if (weaponAnimation.reloadMagazineSound.name == "Cheytac_reload_magazine"){
		reloadMagazinePitch = 1f;
		  }
 	      if (weaponAnimation.reloadMagazineSound.name == "TRAC300_reload_magazine"){
		reloadMagazinePitch = 0.8f;
		  }
 	      if (weaponAnimation.reloadMagazineSound.name == "DSR50_reload_magazine"){
		reloadMagazinePitch = 1.5f;
		  }
		  
		Sounds.weapon.PlaySoundPitch(weaponAnimation.reloadMagazineSound, (float)weaponAnimation.reloadMagazineSoundSpeed, reloadMagazinePitch);
		
		StartCoroutine(DestroySound(weaponAnimation.reloadMagazineSound.name, weaponAnimation.reloadMagazineSound.length));
		
		if (OnReloadStart != null)
		{
			OnReloadStart();
		}
	}
	
	/// <summary>
	/// Ends the last 35 % of the zoom-in by returning to idle.
	/// </summary>
	IEnumerator WaitForZoom( float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		shootState = ShootStates.idle;
	}
	
	
	/// <summary>
	/// Shared timer for shots, reloads and zooms; it acts on the state found after the wait, not
	/// the state when it was started.
	/// </summary>
	IEnumerator WaitForShootState( float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		if (shootState == ShootStates.reloading)
		{
			shootState = ShootStates.idle;
			bulletCount = bulletCage;
			UpdateBulletsMesh();
			
			weaponAnimation.ammoCount = bulletCount;
			
			yield return new WaitForSeconds(0.05f);
			
			
			if (OnReloadEnd != null)
			{
				OnReloadEnd();
			}
			
			// A smart weapon that was reloaded out of the scope zooms back in.
			if (smart && fromZoom)
			{
				Zoom();
				fromZoom = false;
			}
			
			
		} else
		if (shootState == ShootStates.zooming)
		{
			// The zoom-in animation is 65 % done, so the scope is switched on now and idle follows
			// after the remaining share.
			scopeControl.OnScopeButtonDown();
			StartCoroutine("WaitForZoom", zoomInSpeed * 0.35f);
		} else
		if (shootState == ShootStates.shooting)
		{
			shootState = ShootStates.idle;
			if (!scopeControl.InScope() && autoScope && bulletCount>0)
			{
				Zoom();
			}
			autoScope = false;
		}
	}
	
	
	/// <summary>
	/// Skipped when no HudBridge instance exists.
	/// </summary>
	private void UpdateBulletsMesh()
	{
		
		if (HudBridge.instance != null)
		{
			HudBridge.instance.UpdateBulletsMesh(bulletCount);	
		}
		
	}
	
	/// <summary>
	/// True only for the four enemy body-part tags; null gives false.
	/// </summary>
	private bool CheckForEnemyTarget (GameObject t)
	{
		if (t != null)
		{
			if (t.tag == "EnemyHead" ||
				t.tag == "EnemyBody" ||
				t.tag == "EnemyArms" ||
				t.tag == "EnemyLegs")
				return true;
		}
		
		return false;
	}
	
	private bool CheckForBonusTarget (GameObject t)
	{
		if (t != null)
		{
			if (t.tag == "MapBonus")
				return true;
		}
		
		return false;
	}
	
	
	
	/// <summary>
	/// Unrecognised tags count as body; a null object gives null.
	/// </summary>
	private string GetEnemyPart (GameObject t)
	{
		if (t != null)
		{
			switch (t.tag)
			{
				case "EnemyHead":
					return "EnemyHead";
				case "EnemyBody":
					return "EnemyBody";
				case "EnemyArms":
					return "EnemyArms";
				case "EnemyLegs":
					return "EnemyLegs";
			}	
			
			return "EnemyBody";
		}
		
		return null;
	}
	
	/// <summary>
	/// Aims at the screen centre on the near clip plane, with random spread outside the scope, and
	/// raycasts up to 1,000,000 units. A miss aims at the far clip plane instead. Flight time is
	/// the distance divided by bulletSpeed: 500 units at 250 units/s gives 2 s, reported to
	/// OnCheckHit as 2000.
	/// </summary>
	IEnumerator MoveBullet (GameObject bullet)
	{
		GameBullet gameBullet = bullet.GetComponent<GameBullet>();
		gameBullet.parentScript = GetComponent<GameShoot>();
		Vector3 shootPoint = new Vector3(scopeControl.mainCamera.pixelWidth/2, scopeControl.mainCamera.pixelHeight/2, scopeControl.mainCamera.nearClipPlane);
		
		if (!scopeControl.InScope())
		{
			shootPoint.x += Mathf.Cos(UnityEngine.Random.Range(0f, 360f)) * spreadOnFree;
			shootPoint.y += Mathf.Sin(UnityEngine.Random.Range(0f, 360f)) * spreadOnFree;
		}
		
		Ray targetRay =  scopeControl.mainCamera.ScreenPointToRay (shootPoint);
		Vector3 target = Vector3.zero;
		ShootSpace shootSpace = ShootSpace.FreeShoot;
		string enemyPart = "";
		
		RaycastHit hit;
		if (Physics.Raycast (targetRay, out hit, 1000000f))
		{
			target = hit.point;
			gameBullet.target = hit.transform.gameObject;
			
			if (CheckForEnemyTarget(gameBullet.target))
			{
				shootSpace = ShootSpace.EnemySniper;
				enemyPart = GetEnemyPart(gameBullet.target);
			}
			
			if (CheckForBonusTarget(gameBullet.target))
				shootSpace = ShootSpace.Bonus;
			
		}
		
		// Uses a new random spread, so a missed shot's end point is not on the original ray.
		if (gameBullet.target == null)
		{
            shootPoint = new Vector3(scopeControl.mainCamera.pixelWidth/2, scopeControl.mainCamera.pixelHeight/2, scopeControl.mainCamera.farClipPlane);
			
			if (!scopeControl.InScope())
			{
				shootPoint.x += Mathf.Cos(UnityEngine.Random.Range(0f, 360f)) * spreadOnFree;
				shootPoint.y += Mathf.Sin(UnityEngine.Random.Range(0f, 360f)) * spreadOnFree;
			}
			
			target = scopeControl.mainCamera.ScreenToWorldPoint(shootPoint);
		}
		
        float movingTime = Vector3.Distance(bullet.transform.position, target) / bulletSpeed;
		
		if (OnFire != null)
		{
			string enemyName = "";
			
			if (shootSpace == ShootSpace.EnemySniper)
			{
				// The enemy name comes from the GameEnemy on the root of the hit object's
				// hierarchy.
				enemyName = gameBullet.target.transform.root.GetComponent<GameEnemy>().GetName();
			} else 
				if (shootSpace == ShootSpace.FreeShoot)
			{
				enemyName = "";
			} else
				if (shootSpace == ShootSpace.Bonus)
			{
				enemyName = "Bonus";
				enemyPart = gameBullet.target.GetComponent<MapBonus>().spawnid.ToString();
			}
			OnFire(enemyName, enemyPart);
		}
			
        // Interpolates from the current spawn position each frame, so the path follows the weapon
        // as it moves; if the bullet is destroyed mid-flight, the coroutine stops.
        float t = 0;
        while (t < movingTime)
        {
            if (bullet != null)
            {
                bullet.transform.position = Vector3.Lerp(bulletSpawn.position, target, t / movingTime);
            }
            else
            {
				Debug.LogWarning("Bullet not found");
                yield break;
            }
			
			
            yield return new WaitForEndOfFrame();
            t += Time.deltaTime;
        }
		
		// Any exception in the arrival step leads to destroying the bullet; a second failure there
		// is ignored.
		try
		{
		    if (shootSpace == ShootSpace.EnemySniper)
			{
				if(OnCheckHit != null)
				{
					OnCheckHit(gameBullet.target.transform.root.GetComponent<GameEnemy>().GetName(), Convert.ToDouble(movingTime*1000));
				}
				
			}
			
            bullet.transform.position = target;
			
            if (gameBullet.target != null)
            {
                gameBullet.OnTarget();
				if (OnTargetHit!= null)
					OnTargetHit(gameBullet.target);
            }
            else
            {
                DestroyBullet(bullet);
            }
		} catch (Exception) {
			try {
				DestroyBullet(bullet);
			} catch (Exception) {
			}
		}
		
	}
	
	public void DestroyBullet(GameObject bullet)
	{
		bullets.Remove(bullet);
		Destroy(bullet);
	}
	
	/// <summary>
	/// Removes every subscriber of the static event, including those added by other objects.
	/// </summary>
	void OnDestroy () {
		OnTargetHit = null;
	}
}
