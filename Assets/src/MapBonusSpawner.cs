/*
 * Creates map bonuses from server messages and reports pickups back to the server. OnBonusSpawn
 * reads bonustype, spawnid and reward, and CreateBonus instantiates the matching prefab under the
 * spawn point with that ID. The new bonus is recorded in m_GeneratedBonuses and wired so that
 * GameShoot.OnTargetHit reaches its Hit method. A hit plays a sound for its type and sends
 * BonusCheckHit with the spawn ID, and the bonus's destroy event unhooks it and drops it from the
 * list. Reset destroys the listed bonuses and every object tagged MapBonus.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Sfs2X.Entities.Data;

public class MapBonusSpawner : MonoBehaviour {

    [SerializeField]
    private MapBonus[] m_BonusPrefabs;

    private MapBonusSpawnPoint[] m_SpawnPoints;
    private List<MapBonus> m_GeneratedBonuses;
    
    void Awake()
    {
        m_GeneratedBonuses = new List<MapBonus>();
    }

    void Start()
    {
        // Spawn points are the descendants found at Start; with none, incoming spawn messages find
        // no point and create nothing.
        m_SpawnPoints = GetComponentsInChildren<MapBonusSpawnPoint>();
        if (m_SpawnPoints.Length == 0)
        {
            Debug.LogWarning("No SpawnPoints Found");
        }
        else
        {
            DetachBonusSpawnPoints();
        }
    }

    // открепляем места из BonusSpawner
    void DetachBonusSpawnPoints()
    {
        foreach (MapBonusSpawnPoint point in m_SpawnPoints)
        {
            // Sets each point's parent to this spawner, so points nested deeper become direct
            // children.
            point.transform.parent = transform;
        }
    }

    // при перезапуске игры
    public void Reset()
    {
        m_GeneratedBonuses.ForEach((child) =>
        {
            Destroy(child);
        });
        m_GeneratedBonuses.Clear();

        // Every object tagged MapBonus is destroyed, whether or not this spawner created it.
        List<GameObject> mapbonuses = GameObject.FindGameObjectsWithTag("MapBonus").ToList();
        mapbonuses.ForEach((child) =>
        {
            Destroy(child);
        });
        mapbonuses.Clear();
    }

    public void RemoveBonus(MapBonus bonus)
    {
        // The OnBonusDestroy handler removes the bonus again when it dies; List.Remove returns
        // false the second time.
        m_GeneratedBonuses.Remove(bonus);
        bonus.PlayDestroyEffect();
        Destroy(bonus.gameObject);
    }

    public void OnBonusSpawn(ISFSObject response)
    {
        // The server integer is cast straight to MapBonusType, so a value that matches no prefab
        // type makes CreateBonus log a warning and return null.
        MapBonus.MapBonusType bonusType = (MapBonus.MapBonusType)response.GetInt("bonustype");
        int spawnid = response.GetInt("spawnid");
        int reward = response.GetInt("reward");

        MapBonus bonus = CreateBonus(bonusType, spawnid, reward);

        if (bonus != null)
        {
            m_GeneratedBonuses.Add(bonus);

            // Each bonus subscribes its own Hit to the shared static event, and the OnBonusDestroy
            // lambda removes that subscription whenever the bonus is destroyed.
            GameShoot.OnTargetHit += bonus.Hit;
            bonus.OnBonusHit += GiveBonusReward;
            bonus.OnBonusDestroy += () =>
            {
                GameShoot.OnTargetHit -= bonus.Hit;
                m_GeneratedBonuses.Remove(bonus);
            };
        }
    }

    MapBonus CreateBonus(MapBonus.MapBonusType type, int spawnid, int reward)
    {   
        MapBonusSpawnPoint point = null;
        // Linear search for the first point whose m_ID equals spawnid; with no match, nothing is
        // created.
        for(int i = 0, cnt = m_SpawnPoints.Length; i < cnt; i++)
        {
            MapBonusSpawnPoint p = m_SpawnPoints[i];
            if (p.m_ID == spawnid)
            {
                point = p;
                break;
            }
        }
            
        if (point != null)
        {
            // Dollars02 is handled as Dollars01, so only a Dollars01 prefab is looked up and the
            // created bonus reports Dollars01.
            if (type == MapBonus.MapBonusType.Dollars02) type = MapBonus.MapBonusType.Dollars01;

            // If several prefabs share the requested type, the first one is used.
            MapBonus prefab = m_BonusPrefabs.Where((p) => 
            {
                return p.BonusType == type;
            }).FirstOrDefault();

            if (prefab != null)
            {
                MapBonus gen = (MapBonus)Instantiate(prefab);
                gen.spawnid = spawnid;
                gen.BonusType = type;

                // SetChild destroys any bonus this point already held.
                point.SetChild(gen.gameObject);
                return gen;
            }
            else
            {
                Debug.LogWarning("Bonus prefab not found. Type: " + type);
            }
        }
        return null;
    }

    /// <summary>
    /// Runs through OnBonusHit just before the bonus is destroyed; types without a case, such as
    /// Pumpkin, play no sound but still report the hit.
    /// </summary>
    void GiveBonusReward(GameObject go)
    {
        if (go != null)
        {
            MapBonus bonus = go.GetComponent<MapBonus>();

            if (bonus != null)
            {
                switch (bonus.BonusType)
                {
                    case MapBonus.MapBonusType.Dollars01: Sounds.game.PlaySound("bonus_money"); break;
                    case MapBonus.MapBonusType.Dollars02: Sounds.game.PlaySound("bonus_money"); break;
                    case MapBonus.MapBonusType.Crystals: Sounds.game.PlaySound("bonus_crystal"); break;
                    case MapBonus.MapBonusType.Stamina: Sounds.game.PlaySound("bonus_energy"); break;
                    case MapBonus.MapBonusType.Health: Sounds.gameMenu.PlaySound("booster_adrenaline"); break;
                    case MapBonus.MapBonusType.Adrenaline: Sounds.gameMenu.PlaySound("booster_adrenaline"); break;
                    case MapBonus.MapBonusType.Bullet: Sounds.gameMenu.PlaySound("booster_explosive_bullet"); break;
                    case MapBonus.MapBonusType.Assistant: Sounds.gameMenu.PlaySound("booster_assistant"); break;
                    case MapBonus.MapBonusType.Battery: Sounds.game.PlaySound("bonus_energy"); break;
                }
                // Only the spawn ID and device ID are sent; no reward is applied here.
                SocketServerLink.Instance.BonusCheckHit(bonus.spawnid, SAUser.DEVICE_ID);
            }
        }
    }
}
