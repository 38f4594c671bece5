/*
 * Keeps the scene's spawn points, found among this object's children, and spawns, looks up and
 * removes enemies by spawn id or player name. A spawned enemy is linked both to its point and to
 * the gameEnemies list, and RemoveEnemy clears both. Update watches SAUser.booster_location and
 * adds or clears location arrows on hostile enemies when it changes; SpawnEnemy also gives arrows
 * to enemies that appear while the booster is on. Newly spawned hostile enemies can also get a
 * scope glint based on server settings.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

public class GameSpawnPoints : MonoBehaviour {


    public GameSpawnPoint[] spawnPoints;

    private List<GameEnemy> gameEnemies = new List<GameEnemy>();
	
    public GameObject enemyPrefab;
	
	private UnityEngine.Object arrow;
	private UnityEngine.Object scopeGlint;
	
	private bool booster_on;

    public string lightProbeName = "LightProbes";

    // Use this for initialization
    void Start()
	{
		// Prefabs are loaded once and copied for each arrow or glint.
		arrow = Resources.Load("Prefabs/Location");
		scopeGlint = Resources.Load("Prefabs/ScopeGlint");
		
		booster_on = false;
		
        spawnPoints = new GameSpawnPoint[transform.childCount];
        spawnPoints = transform.GetComponentsInChildren<GameSpawnPoint>();
		
		if (SniperArena.APP_DEBUGMODE) {
			UnityEngine.Debug.Log("Spawn point count: OFF");
		}
		
    }

    public bool SpawnPointExist(int spawnid)
    {
        if (GetPointViaId(spawnid) == null)
            return false;
        else
            return true;
    }

    /// <summary>
    /// Id -1 counts as engaged.
    /// </summary>
    public bool IsSpawnPointEngaged(int spawnid)
    {
        if (spawnid == -1)
            return true;
		
        if (GetPointViaId(spawnid).enemy == null)
            return false;
        else
            return true;
    }

    public GameEnemy GetEnemyViaName(string nameEnemy)
    {
        foreach (GameEnemy enemy in gameEnemies)
        {
            if (enemy.nameEnemy == nameEnemy)
                return enemy;
        }

        return null;
    }
	
	public List<GameEnemy> GetEnemies()
    {
        return gameEnemies;
    }

    /// <summary>
    /// Each RemoveEnemy call takes the first list entry off the list and frees its point, so the
    /// loop runs until the list is empty.
    /// </summary>
    public void ResetAllEnemies()
    {
        while (gameEnemies.Count > 0)
        {
            RemoveEnemy(gameEnemies[0].nameEnemy);
        }
    }

	/// <summary>
	/// Returns false when the point is missing or occupied; otherwise places the enemy on the point
	/// with its pose and returns true. The weapon type is taken from the first battle stats entry
	/// whose username matches, and stays 0 if none does.
	/// </summary>
	public bool SpawnEnemy (string enemyName, int spawnid, ISFSObject adddata)
    {
		GameSpawnPoint spawnPoint = GetPointViaId(spawnid);
		if (spawnPoint == null) {
			if (SniperArena.APP_DEBUGMODE) {
				Debug.LogWarning("Cant get GameSpawnPoint probably is detroied");
			}
			return false;
		}
		
        if (spawnPoint.enemy == null)
        {
            GameObject enemyTmp = Instantiate(enemyPrefab);
			
            enemyTmp.transform.position = spawnPoint.transform.position;
            enemyTmp.transform.rotation = spawnPoint.transform.rotation;
			
			EnemyAnimationControl enemyAnimControll = enemyTmp.GetComponent<EnemyAnimationControl>();
			
            enemyAnimControll.pose = spawnPoint.pose;
			

            GameEnemy gameEnemy = enemyTmp.GetComponent<GameEnemy>();
            gameEnemy.nameEnemy = enemyName;
			
			int wType = 0;
			foreach (PlayerBattleStats pbs in PlayerBattleStats.players)
			{
				if (pbs != null && pbs.username == enemyName)
				{
					wType = pbs.weapon_type;
					break;
				}
			}

			gameEnemy.spawnPoint = spawnid;
            gameEnemy.health = 100;
			gameEnemy.camouflage = adddata.GetDouble("camouflage");
            gameEnemy.team = adddata.GetInt("team");
            spawnPoint.enemy = gameEnemy;

            gameEnemies.Add(gameEnemy);
			
			if (booster_on)
			{
				// Team 0 counts as hostile, as does any team other than the player's.
				if (gameEnemy.team == 0 || gameEnemy.team != SAUser.my_team)
				{
				   GameObject _arrowL = (GameObject)Instantiate(arrow);
				   gameEnemy.SetChild(_arrowL, GetPointViaId(gameEnemy.spawnPoint).pose);
				}
			}
			
			
			if (ServerData.NEWBIE_SCOPE_GLINT_ON != 0)
			 if (gameEnemy.team == 0 || gameEnemy.team != SAUser.my_team)
			  if (wType == 7 || SAUser.battles_counter <= ServerData.NEWBIE_BATTLES_COUNTER_2)
			  {
			    GameObject _scopeGlint = (GameObject)Instantiate(scopeGlint);
			    gameEnemy.SetGlintOffset(_scopeGlint, GetPointViaId(gameEnemy.spawnPoint).pose);
			  }
					
            return true;
        }
        else
        {
            if (spawnPoint.enemy.nameEnemy == enemyName)
            {
                Debug.LogWarning("Spawn point engaged the same user");
            }
            else
            {
                Debug.LogWarning("Spawn point engaged other user");
            }
        }
		
		return false;

    }

    /// <summary>
    /// Takes the enemy off the list before Reset clears the point's enemy reference; a name with no
    /// point ends in the catch and a warning.
    /// </summary>
    public void RemoveEnemy(string nameEnemy)
    {
		try {
			GameSpawnPoint spawnPoint = GetPointViaEnemyName(nameEnemy);
			gameEnemies.Remove(spawnPoint.enemy);
			spawnPoint.Reset();
		} catch {
			Debug.LogWarning("Enemy not found. Cant remove from list");		
		}
    }

    public GameSpawnPoint GetPointViaEnemyName(string nameEnemy)
    {
        foreach (GameSpawnPoint point in spawnPoints)
        {
            if (point.enemy == null)
                continue;

            if (point.enemy.nameEnemy == nameEnemy)
            {
				
                return point;
            }
        }
        return null;
    }
	
	/// <summary>
	/// Counts points with no enemy assigned.
	/// </summary>
	public int GetFreePointsSize()
    {
		int size = 0;
		
        foreach (GameSpawnPoint point in spawnPoints)
        {
            if (point.enemy == null)
            {
                size += 1;
			}
        }
        return size;
    }

    public GameSpawnPoint GetPointViaId(int spawnid)
    {
        foreach (GameSpawnPoint point in spawnPoints)
        {
            if (point.id == spawnid)
            {
                return point;
            }
        }
        return null;
    }

    /// <summary>
    /// Runs the booster handlers only when the state changes, not every frame.
    /// </summary>
    void Update()
	{
		if (!booster_on && SAUser.booster_location != 0)
		{
			OnBoosterOn();
		}
		
		if (booster_on && SAUser.booster_location == 0)
		{
			OnBoosterOff();
		}
	}

    /// <summary>
    /// Only living hostile enemies get an arrow.
    /// </summary>
    public void OnBoosterOn() {
        foreach (GameEnemy gameEnemy in gameEnemies)
        {
			if (gameEnemy.health > 0)
			{
			  if (gameEnemy.team == 0 || gameEnemy.team != SAUser.my_team)
			  {
			    GameObject _arrowL = (GameObject)Instantiate(arrow);
			    gameEnemy.SetChild(_arrowL, GetPointViaId(gameEnemy.spawnPoint).pose);
			  }
			}
		}
		booster_on = true;
    }

    public void OnBoosterOff() {
        foreach (GameEnemy gameEnemy in gameEnemies)
        {
			gameEnemy.ClearChild();
		}
		booster_on = false;
    }
	
	void OnDestroy () {
	}
}
