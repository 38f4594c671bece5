/*
 * Shows or removes the in-battle relocation button based on battle mode, a server toggle and the
 * player's state. It hides its content while statistics are open or while the player is dead. In
 * squad war or tournament, a click opens the war-nodes menu under the GUI camera and hides the
 * game UI; the back button restores both. In any other case a click shows an explanatory dialog
 * instead.
 */
using UnityEngine;

public class InGameWarNodeButton : MonoBehaviour
{

    public GameObject menu;
    public GameObject top_menu;

    private GameObject top_menu_inst;
    private GameObject menu_inst;

    public GameObject on;
    public GameObject off;

    public GameObject content;

    // Use this for initialization
    void Start()
    {
        // on and off always have opposite states. off is shown in standard, friend and infection
        // modes, and on is shown in every other mode.
        bool isRelocationAllowed = (SniperArena.battle_mode == SniperArena.SNIPER_STANDARD ||
                       SniperArena.battle_mode == SniperArena.SNIPER_FRIEND ||
                       SniperArena.battle_mode == SniperArena.SNIPER_INFECTION);

        on.SetActive(!isRelocationAllowed);
        off.SetActive(isRelocationAllowed);

        bool isInQualificationState = (SniperArena.battle_mode == SniperArena.SNIPER_SQUAD_WAR
                                && SniperArena.last_squad_war_state == SniperArena.SquadWarState.Qualification);

        // Because && binds tighter than ||, !SAUser.relocation alone is enough to remove the
        // button in any mode. It is also removed when the server toggle is 0, during squad-war
        // qualification, or in playground, standard, friend or infection modes once battles exceed
        // the newbie threshold.
        if (ServerData.RELOCATION_BUTTON_TOGGLE == 0 || isInQualificationState || ((SniperArena.battle_mode == SniperArena.SNIPER_PLAYGROUND ||
             SniperArena.battle_mode == SniperArena.SNIPER_STANDARD ||
             SniperArena.battle_mode == SniperArena.SNIPER_FRIEND ||
             SniperArena.battle_mode == SniperArena.SNIPER_INFECTION) &&
             SAUser.battles_counter > ServerData.NEWBIE_RELOCATION_BATTLES_SHOW
                || !SAUser.relocation))
        {
            Destroy(gameObject);
        }
        else
        {
            content.SetActive(true);
        }

        // These subscriptions happen even after Destroy, because Unity destroys the object at the
        // end of the frame. OnDestroy removes them.
        GameEvents.instance.OnShowStatistic += SetHide;
        GameEvents.instance.OnHideStatistic += SetShow;

        GameEvents.instance.OnPlayerDie += SetHide;
        GameEvents.instance.OnPlayerRespawn += SetShow;
    }

    void OnDestroy()
    {
        // The Unity bool check skips unsubscribing when GameEvents is null or already destroyed.
        if (GameEvents.instance)
        {
            GameEvents.instance.OnShowStatistic -= SetHide;
            GameEvents.instance.OnHideStatistic -= SetShow;

            GameEvents.instance.OnPlayerDie -= SetHide;
            GameEvents.instance.OnPlayerRespawn -= SetShow;
        }
    }

    void SetShow()
    {
        content.SetActive(true);
    }

    void SetHide()
    {
        content.SetActive(false);
    }

    void OnClick()
    {
        bool isAvailable = false;

        if (SniperArena.battle_mode == SniperArena.SNIPER_SQUAD_WAR)
        {
            // Squad war requires the user to be in a squad and the current territory to have an
            // attacker. War.territory_id must be a valid key in territories.
            WarTerritory territory = War.territories[War.territory_id];

            isAvailable = (SAUser.squad_id != 0) && (territory.attacker_squad_id != 0);
        }
        else if (SniperArena.battle_mode == SniperArena.SNIPER_TOURNAMENT)
        {
            // A tournament requires both a nonzero instance id and a nonzero season end.
            isAvailable = (Tournament.instance_id != 0) && (Tournament.season_end != 0);
        }
        else
        {
            isAvailable = false;
        }

        if (isAvailable)
        {
            var camera = GameObject.FindGameObjectWithTag("GuiCamera");

            // The top menu sits at the GUI camera's origin. Its back button shows the game UI
            // again and destroys both instantiated menus.
            top_menu_inst = (GameObject)Instantiate(top_menu);
            top_menu_inst.transform.parent = camera.transform;
            top_menu_inst.transform.localPosition = Vector3.zero;
            top_menu_inst.GetComponentInChildren<MenuBackButton>().GetComponent<tk2dUIItem>().OnClick += () =>
            {
                HudBridge.instance.ShowGameUI();
                Destroy(top_menu_inst);
                Destroy(menu_inst);
            };

            menu_inst = (GameObject)Instantiate(menu);
            menu_inst.transform.parent = camera.transform;
            menu_inst.transform.localPosition = new Vector3(0, -50000, 0);

            var menuComponent = menu_inst.GetComponentInChildren<MenuElements>();

            var warNodesMenu = menuComponent.GetComponentInChildren<WarNodesMenu>(true);
            // A tournament flags the nodes menu as a tournament, while a squad war passes in the
            // current territory id.
            if (SniperArena.battle_mode == SniperArena.SNIPER_TOURNAMENT)
            {
                warNodesMenu.is_tournament = true;
            }
            else if (SniperArena.battle_mode == SniperArena.SNIPER_SQUAD_WAR)
            {
                warNodesMenu.territory_id = War.territory_id;
            }

            menuComponent.GetComponent<MenuElementsDisable>().Enable(true);
            menuComponent.GetComponent<MenuElementsDisable>().enabled = false;

            HudBridge.instance.HideGameUI();
        }
        else
        {
            // The dialog is created from the MessageGirl04Dialog prefab but typed as
            // MessageGirl01Dialog. Pressing OK closes it.
            var dialog = DialogCamera.Instance.CreateDailog<MessageGirl01Dialog>("MessageGirl04Dialog");

            dialog.SetHeader(Localization.GetTranslationForWordIndex("INGAME_RELOCATION_HEADER"));
            dialog.SetMessage(Localization.GetTranslationForWordIndex("INGAME_RELOCATION_TEXT"));

            dialog.okbutton.OnClick += () =>
            {
                dialog.Close();
            };

            dialog.Show();
        }
    }
}
