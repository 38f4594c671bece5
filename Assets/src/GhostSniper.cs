/*
 * Moves the object back and forth and fires bullets at named targets. Shoot starts a coroutine
 * that spawns a bullet and resolves its target, either as a map bonus found by spawn id or as an
 * enemy found by name. The bullet then moves in a straight line to the target's position at the
 * given speed, triggers its hit and is destroyed. Update separately eases a 0 to 1 phase up and
 * down and places the object between startPos minus moveAdd and startPos plus moveAdd.
 */
using System;
using System.Collections;
using UnityEngine;


public class GhostSniper : MonoBehaviour
{
  public Vector3 moveAdd;
  public GameObject bulletPrefab;
  public float movingSpeed = 10f;
  
  float velo;
  Vector3 startPos;
  float time;
  bool substract;
  
  void Start()
  {
    startPos = transform.localPosition;
    time = 0.5f;
  }

  public void Shoot (string enemystr, float bulletSpeed) {
    StartCoroutine(MoveBullet(enemystr, bulletSpeed));
  }

  IEnumerator MoveBullet (string targetstr, float bulletSpeed) {
    GameObject bullet = (GameObject)Instantiate(bulletPrefab);
    bullet.transform.position = transform.position;

    GameObject target = null;
    // Bonus targets are split on '#', and the second field is parsed as an int and matched against
    // each MapBonus.spawnid.
    if (targetstr.Contains("Bonus")) {
      string[] bonusdata = targetstr.Split("#"[0]);
      MapBonus[] bonuses = FindObjectsOfType(typeof(MapBonus)) as MapBonus[];
      foreach (var bonus in bonuses) {
        if (bonus.spawnid == Convert.ToInt32(bonusdata[1])) {
          target = bonus.shootpoint.gameObject;
          break;
        }
      }
    } else {
      // find enemy object
      GameSpawnPoints spawnPoints = FindObjectOfType(typeof(GameSpawnPoints)) as GameSpawnPoints;
      GameEnemy enemy = spawnPoints.GetEnemyViaName(targetstr);
      if (enemy == null) {
        if (SniperArena.APP_DEBUGMODE)
          Debug.LogWarning("Enemy not found");
        Destroy(bullet);
        yield break;
      }
      if (enemy.hitTransform == null) {
        if (SniperArena.APP_DEBUGMODE)
          Debug.LogWarning("Enemy hit transform not found");
        Destroy(bullet);
        yield break;
      }
      target = enemy.hitTransform.gameObject;
    }

    // This is also reached when no bonus has the requested spawn id.
    if (target == null) {
      Destroy(bullet);
      yield break;
    }

    // set bullet target
    bullet.GetComponent<GameBullet>().target = target;

    Vector3 bulletSpawnPos = bullet.transform.position;
    bullet.transform.LookAt(target.transform.position);
    // Flight time is distance divided by speed, so 50 units at speed 100 takes 0.5 s.
    float movingTime = Vector3.Distance(bullet.transform.position, target.transform.position) / bulletSpeed;

    // The target position is captured once, so the bullet does not follow a target that moves.
    Vector3 targetpos = target.transform.position;
    float t = 0;
    while (t < movingTime) {
      // If the bullet is destroyed mid-flight, the coroutine ends here without calling OnTarget.
      if (bullet != null) {
        bullet.transform.position = Vector3.Lerp(bulletSpawnPos, targetpos, (t / movingTime));
      } else {
        Debug.LogWarning("Bullet not found");
        yield break; 
      }
      
      yield return new  WaitForEndOfFrame();
      t += Time.deltaTime;
    }

    // Hit handling runs once the flight time has elapsed, with null passed to OnTarget.
    bullet.GetComponent<GameBullet>().OnTarget(null);
    if (bullet != null) {
      Destroy(bullet);
    }
  }
  void Update()
  {
    if(substract)
    {
      // SmoothDamp only approaches its goal, so each leg ends at 0.025 or 0.975 instead of 0 or 1.
      // Velocity is zeroed at each turn so the next leg starts from rest.
      time = Mathf.SmoothDamp(time,0,ref velo,movingSpeed*Time.deltaTime);
      if(time <= 0.025)
      {
        velo = 0;
        substract = false;
      }
    }
    else 
    {
      time = Mathf.SmoothDamp(time,1,ref velo,movingSpeed*Time.deltaTime);
      if(time >= 0.975)
      {
        velo = 0;        
        substract=true;        
      }
    }
    // A phase of 0 puts the object at startPos - moveAdd and 1 puts it at startPos + moveAdd.
    // Start sets 0.5, so it begins at startPos.
    transform.localPosition= Vector3.Lerp(startPos-moveAdd,startPos+moveAdd,time);
  }
}
