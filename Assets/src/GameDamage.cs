/*
 * Handles the local player's health, death and respawn. TakeDamage and TakeDamageNoSplatter write
 * the incoming value into the shared GameHealthEnergy component. Die runs once per life: it
 * disables input and the HUD, lets the eye and gun cameras fall under physics, and starts
 * FreezeEyes and the respawn timer. FreezeEyes stops the fall after one second, shows the battle
 * statistic and turns input back on. Respawn undoes all of this using the transforms captured in
 * Start.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(GameShoot), typeof(GameScopeControl), typeof(GameLooking))]
public class GameDamage : MonoBehaviour
{

	public GameHealthEnergy heenComp;
	public GameObject playerEyes;
	public GameObject gunCamera;
	public GameObject[] guiToHide;
	public GameStatisticBattle battleStatistic;
	public GameSpecialDevice specialDevice;
	public BloodSplatter bloodSplatter;

	public float armor;

	public GameObject scopeGO;

	private TransformData startEyeTransform;
	private TransformData startGunCameraTransform;
	private TransformData startMyTransform;

	private GameScopeControl scopeControl;
	private Blur eyeBlur;
	private GameLooking looking;
	private GameShoot gameShoot;

	private bool isDying;

	void Start()
	{
		looking = GetComponent<GameLooking>();
		gameShoot = GetComponent<GameShoot>();
		// Die later makes both of these rigidbodies dynamic at the same time, so their colliders
		// are set to ignore each other while they fall.
		Physics.IgnoreCollision(gunCamera.GetComponent<Collider>(), playerEyes.GetComponent<Collider>());

		eyeBlur = playerEyes.GetComponent<Blur>();
		scopeControl = GetComponent<GameScopeControl>();
		scopeGO = HudBridge.instance.scope.content;

		// These snapshots are what Respawn copies back. Die moves the eyes and gun camera by
		// physics, so without them there would be no start pose to return to.
		startEyeTransform = TransformUtils.Clone (playerEyes.transform);
		startGunCameraTransform =  TransformUtils.Clone (gunCamera.transform);
		startMyTransform = TransformUtils.Clone (gameObject.transform);

		isDying = false;
	}

	/// <summary>
	/// h is the new remaining health on a 0–100 scale, not an amount to subtract. The splatter
	/// level comes from the stored result. For example, h = 45 gives health 0.45, which is at least
	/// 0.35 but below 0.7, so the medium impact is used.
	/// </summary>
	public void TakeDamage(double h)
	{
		TakeDamageNoSplatter(h);

		if(heenComp.health >= 0.7f)
		{
			bloodSplatter.ImpactLow = true;
		}
		else if (heenComp.health >= 0.35f)
		{
			bloodSplatter.ImpactMedium = true;
		}
		else
		{
			bloodSplatter.ImpactHigh = true;
		}
	}

	public void TakeDamageNoSplatter(double h)
	{
		if (h < 0)
		{
			h = 0;
		}
		// GameHealthEnergy treats 1 as full normal health, so the 0–100 input is divided by 100.
		heenComp.health =(float) (h / 100f);
		Sounds.game.PlaySound("bullet_headshot");
	}

	public void Die()
	{
		// isDying makes repeated calls do nothing until Respawn or Heal clears the flag.
		if(!isDying)
		{
			Sounds.game.PlaySound("bullet_headshot_helmet");
			isDying = true;
			// Input stays off until FreezeEyes turns it back on after the fall.
			tk2dUIManager.Instance.InputEnabled = false;
			if(scopeControl.InScope())
			{
				scopeControl.OnScopeButtonDown();
			}
			if(scopeGO != null)
			{
				scopeGO.gameObject.SetActive(false);
			}

			foreach(var go in guiToHide)
			{
				if(go != null)
					go.SetActive(false);
			}

			if(GameEvents.instance.OnPlayerDie != null)
			{
				GameEvents.instance.OnPlayerDie();
			}

			looking.allowLooking = false;

			eyeBlur.blurSize = 0;
			eyeBlur.enabled = true;

			playerEyes.GetComponent<Rigidbody>().isKinematic = false;
			playerEyes.GetComponent<Rigidbody>().useGravity = true;
			gunCamera.GetComponent<Rigidbody>().isKinematic = false;
			gunCamera.GetComponent<Rigidbody>().useGravity = true;

			// The eyes are pushed back and up and spun, and the gun camera is spun too, so the
			// view tumbles as it falls. FreezeEyes makes both bodies kinematic again.
			playerEyes.GetComponent<Rigidbody>().AddRelativeForce(Vector3.back * 7.5f, ForceMode.Impulse);
			playerEyes.GetComponent<Rigidbody>().AddRelativeForce(Vector3.up * 7.5f, ForceMode.Impulse);
			playerEyes.GetComponent<Rigidbody>().AddRelativeTorque(Vector3.left * 7.5f, ForceMode.Impulse);
			gunCamera.GetComponent<Rigidbody>().AddRelativeTorque(Vector3.left * 7.5f, ForceMode.Impulse);

			bloodSplatter.ImpactHigh = true;

			specialDevice.Off();

			StartCoroutine("FreezeEyes");

			battleStatistic.StartRespawnTimer();
		}
	}

	public void Respawn() 
	{
		battleStatistic.StopRespawnTimer();

		looking.allowLooking = true;

		battleStatistic.HideStatistic();

		looking.ResetLook();
		playerEyes.transform.localPosition = startEyeTransform.localPosition;
		playerEyes.transform.localRotation = startEyeTransform.localRotation;
		playerEyes.transform.localScale = startEyeTransform.localScale;

		gunCamera.transform.localPosition = startGunCameraTransform.localPosition;
		gunCamera.transform.localRotation = startGunCameraTransform.localRotation;
		gunCamera.transform.localScale = startGunCameraTransform.localScale;

		transform.localPosition = startMyTransform.localPosition;
		transform.localRotation = startMyTransform.localRotation;
		transform.localScale = startMyTransform.localScale;

		eyeBlur.blurSize = 0;
		eyeBlur.enabled = false;

		gameShoot.ResetBulletsCount();

		// A value of 1 is full normal health. Values above 1 count as bonus in GameHealthEnergy.
		heenComp.health = 1;

		if(scopeControl.InScope())
		{
			scopeControl.OffScope();
		}

		scopeControl.scope.OffReloadIndicator();
		scopeControl.scope.OffNextShootIndicator();
		scopeControl.scope.ResetHitMarker();

		foreach(var go in guiToHide)
		{
			if(go != null)
				go.SetActive(true);
		}

		if(GameEvents.instance.OnPlayerRespawn != null)
		{
			GameEvents.instance.OnPlayerRespawn();
		}
		isDying = false;
	}

	/// <summary>
	/// Only health and the death flag are reset here. Physics, HUD, blur and input changes made by
	/// Die are left as they are.
	/// </summary>
	public void Heal()
	{
		heenComp.health = 1;
		isDying = false;
	}

	IEnumerator FreezeEyes()
	{
		float seconds = 1;
		// The blur is raised here, after Die enabled it at zero.
		eyeBlur.blurSize = 10;

		yield return new WaitForSeconds(seconds);

		playerEyes.GetComponent<Rigidbody>().isKinematic = true;
		playerEyes.GetComponent<Rigidbody>().useGravity = false;
		gunCamera.GetComponent<Rigidbody>().isKinematic = true;
		gunCamera.GetComponent<Rigidbody>().useGravity = false;

		// If the statistic is already visible, it is hidden and one frame passes before it is
		// shown again.
		if(battleStatistic.statisticMeshes.activeSelf)
		{
			battleStatistic.HideStatistic();
			yield return 0;
		}
		battleStatistic.ShowStatistic();
		tk2dUIManager.Instance.InputEnabled = true;
	}

	public void HitMarker()
	{
		scopeControl.scope.ShowHitMarker();
	}
}
