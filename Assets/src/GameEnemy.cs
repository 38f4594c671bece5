/*
 * Drives one enemy or ally figure in the scene. Start picks the ghost sniper object this figure
 * aims at: the "GhostSniper" tag for team 0 or any team other than the local one, otherwise
 * "GhostSniper2" when it exists. Update turns the figure around its vertical axis toward a target
 * chosen from lookAt and team. Shoot picks a target by shot type and starts BulletMove, which
 * moves a spawned bullet along a straight line to that target. Die plays the death animation and,
 * after three seconds, removes the figure through GameSpawnPoints by its name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameEnemy : MonoBehaviour
{
	public Transform lookAtDummy;
	public Transform forwardTarget;
	public Transform bulletSpawn;
	public Transform hitTransform;
	public GameObject bulletPrefab;

	public int team;
	
	public string nameEnemy;
	public int spawnPoint;
	public double health;

	/// <summary>
	/// This is the camouflage minus the seek power of the currently active helmet. It can be
	/// negative when the helmet's value is higher.
	/// </summary>
	public float hideChance
	{
		get
		{
			return (float)(camouflage - Helmets.GetActiveHelmet().attributes.seekpowerTech);
		}
	}
	
	public string lookAt;
	
	public int kills;
	
	public int deaths;
	
	public double camouflage;
	
	public float rotateSpeed = 10f;

	public GameObject targetSniper;
	/// <summary>
	/// The check is case-sensitive and only looks at the name prefix.
	/// </summary>
	public bool IsBot
	{
		get
		{
			return nameEnemy.StartsWith("robot");
		}
	}
	private GameObject gamePlayer;
	private GameObject ghostSniper;
	private EnemyAnimationControl animationControl;
	private GameObject m_Child = null;
	/// <summary>
	/// Bullets still in flight are tracked here so OnDestroy can destroy them along with the
	/// figure.
	/// </summary>
	private List<GameObject> bullets = new List<GameObject> ();
	
	public void ClearChild()
	{
		if(m_Child != null)
			Destroy (m_Child);
		
	}
	
	/// <summary>
	/// Any previous child is destroyed before the new one is attached. It is placed above the
	/// figure at a height set by the pose: 0.8 lying, 1.3 sitting, 2 standing. Any other pose keeps
	/// the child's current local position.
	/// </summary>
	public void SetChild(GameObject child, EnemyAnimationControl.Pose pose)
	{
		if(m_Child != null)
			Destroy (m_Child);
		
		m_Child = child;

		m_Child.transform.parent = transform;

		switch (pose)
		{
		case EnemyAnimationControl.Pose.LYING:
			m_Child.transform.localPosition = new Vector3 (0,0.8f,0);
			break;
			
		case EnemyAnimationControl.Pose.SIT:
			m_Child.transform.localPosition = new Vector3 (0,1.3f,0);
			break;
			
		case EnemyAnimationControl.Pose.STAND:
			m_Child.transform.localPosition = new Vector3 (0,2,0);
			break;
		}
	}

	/// <summary>
	/// Unlike SetChild, this does not replace or track the object, so ClearChild will not remove
	/// it.
	/// </summary>
	public void SetGlintOffset(GameObject child, EnemyAnimationControl.Pose pose)
	{
		child.transform.parent = transform;
		
		switch (pose)
		{
		case EnemyAnimationControl.Pose.LYING:
			child.transform.localPosition = new Vector3 (0.2f, 0.28f, 1.12f);
			break;
			
		case EnemyAnimationControl.Pose.SIT:
			child.transform.localPosition = new Vector3(0.17f, 0.83f, 0.81f);
			break;
			
		case EnemyAnimationControl.Pose.STAND:
			child.transform.localPosition = new Vector3(-0.012f, 1.59f, 0.7f);
			break;
		}
	}

	void Start ()
	{
		animationControl = GetComponent<EnemyAnimationControl>();
		gamePlayer = GameObject.FindGameObjectWithTag("Player");
		GameObject ghostSniper2 = GameObject.FindGameObjectWithTag ("GhostSniper2");
		if(ghostSniper2 != null)
			ghostSniper =(team == 0 || team != SAUser.my_team)? GameObject.FindGameObjectWithTag("GhostSniper"):ghostSniper2;
		else
			ghostSniper = GameObject.FindGameObjectWithTag("GhostSniper");

		animationControl.PlayAnimation(EnemyAnimationControl.Anim.IDLE,1);
		targetSniper = ghostSniper;
	}
	public string GetName()
	{
		return nameEnemy;
	}
	
	/// <summary>
	/// As on the player, h is the new health value rather than damage taken. The damage animation
	/// plays only while the figure is still above zero.
	/// </summary>
	public void TakeDamage(double h)
	{
		if (h < 0)
		{
			h = 0;
		}
		health = h;
		if(health>0 && animationControl != null)
		{
			animationControl.PlayAnimation(EnemyAnimationControl.Anim.DAMAGE,1);
		}
	}

	public void Heal()
	{
		health = 100;
	}
	
	
	
	/// <summary>
	/// Removal is postponed so the death animation can play. The attached child is cleared at once.
	/// </summary>
	public void Die(GameSpawnPoints spawnPoints)
	{
		health = 0;
		if(animationControl != null)
		{
			animationControl.PlayAnimation(EnemyAnimationControl.Anim.DIE,1);
		}
		else
			Debug.LogWarning("anim control is null");
		
		StartCoroutine ("DeleteAfterTime", spawnPoints);
		ClearChild();
		
	}
	
	IEnumerator DeleteAfterTime(GameSpawnPoints spawnPoints)
	{
		yield return new WaitForSeconds(3);

		// The figure is removed only if the spawn points still know this name, so a figure already
		// removed is skipped.
		GameEnemy enemy = spawnPoints.GetEnemyViaName(nameEnemy);

		if(enemy != null)
		{
			spawnPoints.RemoveEnemy(nameEnemy);
		}
	}

	public void Shoot(ShootTypes shootType, float bulletSpeed)
	{
		if (animationControl != null)
		{
			animationControl.PlayAnimation (EnemyAnimationControl.Anim.SHOOT, 1);

			// The Unity null check also treats a destroyed ghost as missing, so it is looked up
			// again using the same team rule as Start.
			if(!ghostSniper)
			{
				Debug.LogWarning("ghost is null");
				GameObject ghostSniper1 = GameObject.FindGameObjectWithTag ("GhostSniper");
				GameObject ghostSniper2 = GameObject.FindGameObjectWithTag ("GhostSniper2");
				if(ghostSniper2 != null)
					ghostSniper = (team == 0 || team != SAUser.my_team)?ghostSniper1:ghostSniper2;
				else
					ghostSniper = ghostSniper1;
			}

			// An unrecognised shot type falls through with targetSniper as the target.
			GameObject target = targetSniper;

			switch(shootType)
			{
			case ShootTypes.ToFree:
				target = forwardTarget.gameObject;
				break;
				
			case ShootTypes.ToGhost:
				if(targetSniper == null)
				{
					Debug.LogWarning("Shoot targetSniper is null for: " + nameEnemy + "   shootType : " + shootType.ToString());	
					targetSniper = ghostSniper;
				}
				target = targetSniper;
				break;
				
			case ShootTypes.ToPlayer:
				target = gamePlayer.GetComponent<GameScopeControl>().gunCamera.gameObject;
				break;
				
			default:
				Debug.LogWarning("Shoot type not recognized");
				break;
			}

			StartCoroutine (BulletMove (bulletSpeed, target));
		}
	}

	/// <summary>
	/// The target position is captured once, so the bullet flies to where the target was when the
	/// shot began. Flight time is distance divided by speed. For example, 50 units at speed 100
	/// gives 0.5 s, and t / movingTime rises from 0 toward 1 each frame.
	/// </summary>
	IEnumerator BulletMove (float bulletSpeed, GameObject target)
	{
		Vector3 target_pos = target.transform.position;
		GameObject bullet= (GameObject)Instantiate (bulletPrefab, bulletSpawn.transform.position, bulletSpawn.transform.rotation);
		bullets.Add (bullet);
		bullet.transform.LookAt (target_pos);
		float movingTime = Vector3.Distance (bullet.transform.position, target_pos) / bulletSpeed;
		GameObject bulletSpawnTemp = new GameObject("bulletspawntemp");
		bulletSpawnTemp.transform.position = bulletSpawn.transform.position;
		for (float t = 0; t < movingTime; t += Time.deltaTime) 
		{
			if(bullet != null)
				bullet.transform.position = Vector3.Lerp(bulletSpawnTemp.transform.position, target_pos, t / movingTime);
			else
			{
				Debug.LogWarning("Bullet not found");
				yield break;
			}
			yield return new WaitForEndOfFrame();
		}
		// Only bullets from a nonzero team report a hit through GameBullet. Team 0 bullets just
		// fly and are destroyed.
		if(team != 0)
		{
			bullet.GetComponent<GameBullet>().target = target;
			bullet.GetComponent<GameBullet>().OnTarget(target);
		}
		bullets.Remove (bullet);
		Destroy (bullet);
		Destroy (bulletSpawnTemp);
	}
	void Update()
	{
		// The branches pick what to face. With no lookAt, neutral or opposing figures face
		// lookAtDummy and allies face the ghost sniper. A lookAt equal to this device's id faces
		// the player. Any other value faces targetSniper.
		if ((lookAt == string.Empty && (team == 0 || team != SAUser.my_team)))
		{
			Vector3 relativePos = lookAtDummy.position - transform.position;
			relativePos.y = 0;
			Quaternion rotation = Quaternion.LookRotation(relativePos);
			// Zeroing y keeps the turn horizontal. The Slerp factor of deltaTime × rotateSpeed
			// covers a share of the remaining angle each frame. At 60 fps with speed 10, that is
			// about a sixth of the angle.
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotateSpeed);
		}
		else if (lookAt == string.Empty && team != 0 && team == SAUser.my_team)
		{
			targetSniper = ghostSniper;
			Vector3 relativePos = targetSniper.transform.position - transform.position;
			relativePos.y = 0;
			Quaternion rotation = Quaternion.LookRotation(relativePos);
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotateSpeed);
		}
		else if (lookAt == SAUser.DEVICE_ID)
		{
			Vector3 relativePos = gamePlayer.transform.position - transform.position;
			relativePos.y = 0;
			Quaternion rotation = Quaternion.LookRotation(relativePos);
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotateSpeed);
		}
		else 
		{
			if(targetSniper == null)
			{
				string bla = (team != 0 && team == SAUser.my_team)?"ally":"enemy";

				Debug.LogWarning("targetSniper is null for: " + nameEnemy + "  -  " + bla);

				targetSniper = ghostSniper;
			}
			Vector3 relativePos = targetSniper.transform.position - transform.position;
			relativePos.y = 0;
			Quaternion rotation = Quaternion.LookRotation(relativePos);
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotateSpeed);
		}
	}

	void OnDestroy()
	{
		bullets.ForEach (child => Destroy (child));
	}

	public enum ShootTypes
	{
		ToFree,ToPlayer,ToGhost
	}
	
}
