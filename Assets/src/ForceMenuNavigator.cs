using UnityEngine;

public class ForceMenuNavigator : MonoBehaviour {
    public MenuElements betweenMenu;

    MenuNavigator navigator;

	void Start () {
        if (navigator == null) {
            navigator = (MenuNavigator)FindObjectOfType(typeof(MenuNavigator));
        }
        if(SAUser.IsTutorial() && SAUser.GetTutorialStage() >= 201 && SAUser.GetTutorialStage() < 402){
            MenuElements temp = navigator.history[0].GetComponent<MenuElements>();
            temp.bottomMenu.gameObject.SetActive(false);
            temp.elements[0].gameObject.SetActive(false);
            Rankpoints.Value += BattleResults.rankpoints;
            Experience.Value += BattleResults.experience;
        }else {
            switch (ForcedNavigator.showscreen) {
                case ForcedNavigator.ForcedScreens.None: break;
                case ForcedNavigator.ForcedScreens.MenuBattleResults:
                    navigator.SetNextmenu(this.GetComponent<MenuElements>());
                    navigator.OnMenuShowed += this.OnMenuShowed;

                    ForcedNavigator.showscreen = ForcedNavigator.ForcedScreens.None;
                    break;
            }
        }
	}

    void OnMenuShowed(MenuElements menu) {
        if (betweenMenu != null) {
            if (!SAUser.IsTutorial() || (SAUser.IsTutorial() && SAUser.GetTutorialStage() >= 201 && SAUser.GetTutorialStage() > 404)) {
                navigator.AddBeforeLastmenu(betweenMenu);

                if (SniperArena.battle_mode == 2 || SniperArena.battle_mode == 3 || SniperArena.battle_mode == 6) {
                    //MapSelectMenu
                    MenuElements mapSelectMenu = GameObject.Find("MapSelectMenu").GetComponent<MenuElements>();
                    navigator.AddBeforeLastmenu(mapSelectMenu);
                    if (SniperArena.battle_mode == 2 && SniperArena.last_squad_war_state == SniperArena.SquadWarState.Qualification) {
                        //QualifyingRoundMenu
                        MenuElements qualificationRound = GameObject.Find("QualifyingRoundMenu").GetComponent<MenuElements>();
                        QualifyingRoundMenu qualificationRoundScript = qualificationRound.elements[0].GetComponent<QualifyingRoundMenu>();
                        qualificationRoundScript.territory_id = SniperArena.current_territory_id;
                        navigator.AddBeforeLastmenu(qualificationRound);
                    } else if (SniperArena.battle_mode == 6) {
                        //PlatoonQualifyingRoundMenu
                        MenuElements pQualificationRound = GameObject.Find("PlatoonQualifyingRoundMenu").GetComponent<MenuElements>();
                        PlatoonQualifyingRoundMenu pQualificationRoundScript = pQualificationRound.elements[0].GetComponent<PlatoonQualifyingRoundMenu>();
                        pQualificationRoundScript.platoon_type = SniperArena.current_platoon_type;
                        navigator.AddBeforeLastmenu(pQualificationRound);
                    } else {
                        //WarNodesMenu
                        MenuElements warNodes = GameObject.Find("WarNodesMenu").GetComponent<MenuElements>();
                        WarNodesMenu warNodesScript = warNodes.elements[0].GetComponent<WarNodesMenu>();
                        warNodesScript.is_tournament = SniperArena.battle_mode == 3 ? true : false;
                        warNodesScript.territory_id = SniperArena.current_territory_id;
                        navigator.AddBeforeLastmenu(warNodes);
                    }
                }
            }
        }
        navigator.OnMenuShowed -= this.OnMenuShowed;
    }
}
