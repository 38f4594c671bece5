/*
 * Sends a map button click either into matchmaking or to a follow-up menu, depending on the battle
 * mode set on the button. Plain battle modes spend stamina and load the Matchmaking scene. Squad
 * war, platoon and the remaining modes open a qualifying round, platoon qualifying or war node
 * menu instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadGameButton : MonoBehaviour
{
	public string map;
	public SniperArena.BattleMode type;
	public MenuStamina menuStamina;

	private tk2dUIItem btn;
	private bool loadstarted;

	public static string extra = string.Empty;
	public static string a { get { return extra; } set { extra = value; } }

	/// <summary>
	/// Without menuStamina the click handler is never attached, so the button does nothing.
	/// </summary>
	void Start() 
	{
		if (menuStamina == null)
		{
			Debug.LogWarning("Menu stamina not found");
			return;
		}
		
		btn = GetComponent<tk2dUIItem>();
		btn.OnClick += LoadLevel;
	}
	
	void LoadLevel()
	{
		var menuMapElement = transform.parent.GetComponent<MenuMapElement>();

		// loadstarted lets only the first click start the coroutine. load clears it again when
		// stamina falls short.
		if (type == SniperArena.BattleMode.FFA || type == SniperArena.BattleMode.TeamVsTeam || type == SniperArena.BattleMode.OpenTeamVsOpenTeam)
		{
			if (!loadstarted)
			{
				loadstarted = true;
				StartCoroutine ("load");
			}
		}
		else
		{
			if (type == SniperArena.BattleMode.SquadWar)
			{
				WarTerritory territory = War.territories[menuMapElement.territory_id];
				int time = territory.next_prime_time;
				// Qualified when no qualify winner is set (0) and next_prime_time is below
				// WarTerritory.qualification_time. Otherwise the flow falls through to the war
				// nodes menu.
				bool qualified = territory.qualify_winner == 0 && time < WarTerritory.qualification_time;
				
				if (qualified)
				{
					var navigator = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
					var menuElements = GameObject.Find("QualifyingRoundMenu").GetComponent<MenuElements>();
					var qualifyingRoundMenu =  menuElements.elements[0].GetComponent<QualifyingRoundMenu>();
					qualifyingRoundMenu.territory_id = menuMapElement.territory_id;
					navigator.SetNextmenu(menuElements);
					
					return;
				}
			}

			if (type == SniperArena.BattleMode.Platoon)
			{
				var platoonType = PlatoonTournament.types[menuMapElement.platoon_id];
				if (platoonType.qualification_time)
				{
					var navigator = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
					var menuElements = GameObject.Find("PlatoonQualifyingRoundMenu").GetComponent<MenuElements>();
					var platoonQualifyingRoundMenu =  menuElements.elements[0].GetComponent<PlatoonQualifyingRoundMenu>();
					platoonQualifyingRoundMenu.platoon_type = menuMapElement.platoon_id;
					navigator.SetNextmenu(menuElements);
				}
				// Platoon buttons never reach the war nodes menu, whether or not a qualification
				// is open.
				return;
			}
			
			var navigator0 = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
			var menuElements0 = GameObject.Find("WarNodesMenu").GetComponent<MenuElements>();

			var warNodesMenu =  menuElements0.elements[0].GetComponent<WarNodesMenu>();
			// A tournament match, or a missing map element, opens the node menu in tournament mode
			// instead of for a territory.
			if (menuMapElement != null && !menuMapElement.tournamentMatch)
			{
				warNodesMenu.territory_id = menuMapElement.territory_id;
			}
			else
			{
				warNodesMenu.is_tournament = true;
			}
			navigator0.SetNextmenu(menuElements0);
		}
	}
	
	/// <summary>
	/// This method is started by name from LoadLevel, so renaming it breaks that call. After the
	/// sound, UI input stays off for half a second before the battle settings are stored and the
	/// scene loads.
	/// </summary>
	IEnumerator load()
	{
		if (menuStamina.UseStamina(ServerData.GetStaminaCost(map)))
		{
			Sounds.gameMenu.PlaySound("button_battle");
			tk2dUIManager.Instance.InputEnabled = false;
			yield return new WaitForSeconds(0.5f);
			tk2dUIManager.Instance.InputEnabled = true;
			SniperArena.gametoload = map;
			SniperArena.battle_mode = (int)type;
			UnityEngine.SceneManagement.SceneManager.LoadScene("Matchmaking");
		}
		else
		{
			loadstarted = false;
			MenuNotEnoughMoney.Instance.NotEnoughStamina();
		}
	}
}
