/*
 * Turns a spawn point on the horizontal plane to face the player, or, in a non-zero battle mode
 * with a ghost sniper present, to face the ghost for ids of 10000 and up. It also holds the enemy
 * standing on the point, and Reset destroys that enemy and the point's children.
 */
using UnityEngine;

public class GameSpawnPoint : MonoBehaviour {

	public int id;
	
	public enum Weights {VeryEasy, Easy, Medium, Hard, VeryHard};
	public Weights weight;

    public GameEnemy enemy;

    public EnemyAnimationControl.Pose pose;

    void Start()
    {
		
		GameObject targetGhost = GameObject.FindGameObjectWithTag("GhostSniper2");
		
		GameObject targetPlayer = GameObject.FindGameObjectWithTag("Player");
		GameObject target;

		if (SniperArena.battle_mode != 0 && targetGhost != null)
		{
			if(id >= 10000)
				target = targetGhost;
			else
				target = targetPlayer;
		}
		else
		{
			target = targetPlayer;
		}


        // Zeroing y keeps the rotation level even when the target stands higher or lower.
        Vector3 direction = target.transform.position - transform.position;
        direction.y = 0;
        Quaternion rotation = Quaternion.LookRotation(direction);
        transform.rotation = rotation;

    }

    public void Reset()
    {
        // Needs an enemy to be assigned.
        Destroy(enemy.gameObject);
        enemy = null;

        foreach (Transform child in transform)
        { 
            Destroy(child.gameObject);
        }
    }
}
