/*
 * Each frame, casts a ray from the centre of mainCamera and records what it hits as target and
 * targetPoint. While the scope is active, it checks whether the hit carries an enemy body-part
 * tag. If so, it fills the scope HUD with that figure's health, name, squad, flag, rank and
 * revenge marker. OnEnemyLookAt fires only when the figure in view changes, and once with null
 * when the scope is left.
 */
using UnityEngine;

[RequireComponent(typeof(GameScopeControl))]
public class GameEnemyFinder : MonoBehaviour 
{
	public delegate void OnEnemyLookAtDgt(GameEnemy enemy);
	public OnEnemyLookAtDgt OnEnemyLookAt;

	public Camera mainCamera;
	[HideInInspector]
	public GameObject target;
	public Vector3 targetPoint;
	[HideInInspector]
	public GameEnemy lookAtEnemy;
	public GameStatisticBattle battleStatistic;

	public float hideHealthAfterTime = .5f;

	private RaycastHit hit;
	private Ray ray;
	private float time;
	
	private GameScopeControl scopeControl;

	private bool scopeCheckForEvent;

	public bool is_target_locked;

	#region Unity methods
	void Start()
	{
		scopeControl = GetComponent<GameScopeControl>();
		time = Time.time;
		scopeControl.scope.nicknameMesh.inlineStyling = true;
	}

	void Update () 
	{
		// The ray starts at the screen centre on the near clip plane and is tested up to the far
		// clip plane.
		ray = mainCamera.ScreenPointToRay(new Vector3(mainCamera.pixelWidth/2, mainCamera.pixelHeight/2, mainCamera.nearClipPlane));

		if (Physics.Raycast(ray, out hit, mainCamera.farClipPlane))
		{
			
			target = hit.transform.gameObject;
			targetPoint = hit.point;
		}
		else
		{
			target = null;
		}
		
		if(target == null)
		{
			
			// On a miss, targetPoint is set to the screen-centre point at the far clip plane, so
			// it always holds a usable position.
			targetPoint = mainCamera.ScreenToWorldPoint(new Vector3(mainCamera.pixelWidth/2, mainCamera.pixelHeight/2, mainCamera.farClipPlane));
		}

		is_target_locked = false;
		
		if(scopeControl.InScope())
		{
			scopeCheckForEvent = true;
			if(CheckForEnemyTarget())
			{
				is_target_locked = true;

				time = Time.time;
				scopeControl.scope.SetEnemyHealthVisiblity(true);
				// Enemy health is kept on a 0–100 scale, while the scope bar expects 0–1.
				scopeControl.scope.enemyHealth = (float)(lookAtEnemy.health / 100f);

				int pi = PlayerBattleStats.GetPlayerIDByName(lookAtEnemy.nameEnemy);
				// If no battle record matches the name, the update ends here. The nickname, squad,
				// flag and rank keep the values from the previous target.
				if(pi == -1)
				{
					return;
				}
				var player = PlayerBattleStats.players[pi];
				scopeControl.scope.nicknameMesh.text = Util.GetFullName(player.nickname, string.Empty, player.is_merc, player.merc_league, player.t_own);

				if(player.squad_name != string.Empty)
				{
					scopeControl.scope.squadnameMesh.text = "[" + player.squad_name + "]";
				}
				else
				{
					scopeControl.scope.squadnameMesh.text =string.Empty;
				}
				scopeControl.scope.flag.SetSprite(ServerData.flagInfo[PlayerBattleStats.players[pi].flag].name);
				scopeControl.scope.rankIcon.SetSprite(Title.GetImageName(PlayerBattleStats.players[pi].rankpointsall));

				// The revenge marker shows only when this figure's name equals a non-empty
				// killername.
				if(PlayerBattleStats.killername == lookAtEnemy.nameEnemy && PlayerBattleStats.killername != string.Empty)
				{
					scopeControl.scope.revenge.SetActive(true);
				}
				else
				{
					scopeControl.scope.revenge.SetActive(false);
				}
			}
			else
			{
				// The health bar stays visible for hideHealthAfterTime seconds after the last
				// frame with a target, so a short miss does not make it flicker.
				if(Time.time - time >= hideHealthAfterTime)
				{
					scopeControl.scope.SetEnemyHealthVisiblity(false);
				}
			}
		}
		else
		{
			// scopeCheckForEvent limits the null notification to the first frame after the scope
			// closes.
			if (scopeCheckForEvent)
			{
				if(OnEnemyLookAt != null)
				{
					OnEnemyLookAt(null);
				}
				scopeCheckForEvent = false;
			
			}
			scopeControl.scope.SetEnemyHealthVisiblity(false);
		}
	}
	#endregion

	private bool CheckForEnemyTarget()
	{
		if(target != null)
		{
			if(target.tag == "EnemyHead" || 
			   target.tag == "EnemyBody" || 
			   target.tag == "EnemyArms" || 
			   target.tag == "EnemyLegs")
			{
				
				// The GameEnemy is taken from the hit's root object, since the tagged part is a
				// child. The event fires only when this differs from the last enemy.
				if(lookAtEnemy != target.transform.root.GetComponent<GameEnemy>())
				{
					lookAtEnemy = target.transform.root.GetComponent<GameEnemy>();
					
					if(OnEnemyLookAt != null)
					{
						OnEnemyLookAt(lookAtEnemy);
					}
				}
				return true;
			}
		}

		if(lookAtEnemy != null)
		{
			lookAtEnemy = null;
			
			if(OnEnemyLookAt != null)
			{
				OnEnemyLookAt(null);
			}
		}
		return false;
	}
}
