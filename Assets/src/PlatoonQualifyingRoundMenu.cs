/*
 * Shows the qualifying battle for one platoon territory type and lets a paired player enter a
 * room. OnEnable resolves platoon_type, subscribes to OnPlatoonBattle and requests the battle
 * data. Each reply fills team names, scores and winner labels, refreshes any PlatoonPairsList
 * children, and rebuilds the room nodes from the prefab loaded in Start. A one-second Tick
 * coroutine then runs UpdateNodes, which updates the countdown, re-requests data about every ten
 * seconds and unlocks nodes only inside the playable window. Clicking a node sends
 * PlatoonEnterBattle; success loads the Matchmaking scene with the returned map, while an error
 * restores input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = System.Random;


public class PlatoonQualifyingRoundMenu : MonoBehaviour
{
    /// <summary>
    /// Territory type. 0 means OnEnable takes it from SniperArena.current_platoon_type.
    /// </summary>
    public int platoon_type;

    public tk2dTextMesh territory_name;
    public tk2dTextMesh qa_text;
    public tk2dTextMesh timer;
    public tk2dTextMesh teamBlue;
    public tk2dTextMesh teamRed;
    public tk2dTextMesh scoreBlue;
    public tk2dTextMesh scoreRed;
    public tk2dUIItem blueButton;
    public tk2dUIItem redButton;
    public tk2dSprite blueIcon;
    public tk2dSprite redIcon;

    /// <summary>
    /// Platoon ids of the user's pair, set in OnPlatoonBattle and passed to PlatoonMenu by the team
    /// buttons. They keep earlier values when the reply has no pair.
    /// </summary>
    int blueID;
    int redID;

    Color color_red = new Color(1, 0, 0, 1);
    Color color_blue = new Color(0, 0.730f, 1, 1);



    //Qualification stuff____________________________________________________________

    //***Объект - WarNode (префаб)***
    private UnityEngine.Object warNode;
    //***Transform - родитель нод***
    public Transform WarNodesTransform;
    public GameObject spiner;
    public GameObject content;
    public Transform pairsView;
    public Transform PlayerModeView;
    public GameObject UserModeView;

    //***Массив с нодами***
    private GameObject[] warNodes;
    //***Массив с линками***
    private GameObject[] warConnections;

    //***Время обновления***
    private long last_update;
    //***Скрипт в игре?***
    private bool is_ticking;
    //**перезод на инициализацию карты с id ноды**
    public bool loadstarted;

    public MenuStamina menuStamina;

    void Start()
    {
        // The prefab has to be loaded before an OnPlatoonBattle reply instantiates it.
        warNode = Resources.Load("Prefabs/WarNode");
    }


    private void BlueSquad()
    {
        // Opens PlatoonMenu for the blue platoon; RedSquad does the same with redID.
        MenuNavigator mn = (MenuNavigator)FindObjectOfType(typeof(MenuNavigator));
        MenuElements me = GameObject.Find("PlatoonMenu").GetComponent<MenuElements>();
        mn.SetNextmenu(me, new Dictionary<string, object>()
        {
             {"platoon_id",blueID},{"type",platoon_type}
        });
    }

    private void RedSquad()
    {
        MenuNavigator mn = (MenuNavigator)FindObjectOfType(typeof(MenuNavigator));
        MenuElements me = GameObject.Find("PlatoonMenu").GetComponent<MenuElements>();
        mn.SetNextmenu(me, new Dictionary<string, object>()
        {
            {"platoon_id",redID},{"type",platoon_type}
        });
    }

    
    private void OnEnable()
    {
        ChatMenuTab.tabWhenChatOpen = ChatMenuElements.Sections.platoons;

        // Clearing the last battle makes UpdateNodes do nothing until a fresh reply arrives.
        aq = null;
        if (platoon_type == 0)
        {
            if (SniperArena.current_platoon_type != 0)
            {
                platoon_type = SniperArena.current_platoon_type;
            }
            else
            {
                // With no type known, the method returns before subscribing or disabling input;
                // the -= calls in OnDisable are then no-ops.
                return;
            }
        }

        territory_name.text = Localization.GetTranslationForWordIndex("PLATOON_WAR_" + platoon_type);
        // Relies on enum order: type 2 maps to platoon2x2, and type 3 maps to the member after it.
        ChatMenuTab.platoonTabWhenChatOpen = (ChatMenuElements.Sections)((int)ChatMenuElements.Sections.platoon2x2 + platoon_type - 2);

        SocketServer.Instance.OnPlatoonBattle += OnPlatoonBattle;
        SocketServer.Instance.PlatoonGetBattle(platoon_type);
        blueButton.OnDown += BlueSquad;
        redButton.OnDown += RedSquad;

        // Global input stays off and the spinner shows until OnPlatoonBattle answers.
        InputEnabled(false);
    }

    void OnDisable()
    {
        InputEnabled(true);
        SocketServer.Instance.OnPlatoonBattle -= OnPlatoonBattle;
        // The string form matches StartCoroutine("Tick") and stops the self-restarting chain.
        // Resetting is_ticking lets the next reply start it again.
        StopCoroutine("Tick");
        is_ticking = false;
        blueButton.OnDown -= BlueSquad;
        redButton.OnDown -= RedSquad; ;
    }

    private void SetNodeColor(LoadGameNodeButton warNodes_lgnb, Color color)
    {
        warNodes_lgnb.iconCircle.color = color;
        warNodes_lgnb.iconPlay.color = color;
        warNodes_lgnb.iconLock.color = color;
        warNodes_lgnb.iconCooldown.color = color;
    } 

    PlatoonBattle aq = null;
    void OnPlatoonBattle(PlatoonBattle _aq)
    {
        // Input is re-enabled before the null check, so a null reply still unblocks the menu.
        InputEnabled(true);

        if (_aq == null) return;
        aq = _aq;


        MenuStamina menuStamina = (MenuStamina)FindObjectOfType(typeof(MenuStamina));

        // Remove old nodes
        foreach (Transform t in WarNodesTransform)
        {
            // Destroy takes effect at frame end; warNodes is replaced with new instances below.
            Destroy(t.gameObject);
        }

        // 0 means no winner yet or no pair; 1 labels blue as winner and 2 labels red.
        int won = 0;

        AllianceQualification.Pair mpair = aq.MyPair();
        teamBlue.text = "TEAM BLUE";
        teamRed.text = "TEAM RED";
        scoreBlue.text = "0";
        scoreRed.text = "0";
        if (mpair != null)
        {
            teamBlue.text = mpair.name_1;
            teamRed.text = mpair.name_2;
            blueID = mpair.id_1;
            redID = mpair.id_2;
            blueIcon.spriteId = blueIcon.GetSpriteIdByName(Shop.emblems[mpair.emblem_1].name);
            redIcon.spriteId = redIcon.GetSpriteIdByName(Shop.emblems[mpair.emblem_2].name);
            won = mpair.winner;
            scoreBlue.text = mpair.score_1.ToString();
            scoreRed.text = mpair.score_2.ToString();
        }
        // Users in a pair see the team view; everyone else sees the user view.
        PlayerModeView.gameObject.SetActive(mpair != null);
        UserModeView.SetActive(mpair == null);

        //Обновление списков пар
        PlatoonPairsList[] lists = content.GetComponentsInChildren<PlatoonPairsList>();
        if (lists != null)
        {
            Array.ForEach(lists, obj => obj.SetPlatoonBattle(aq));
        }


        switch (won)
        {
            case 1:
                teamBlue.text = teamBlue.text + "\n" + Localization.GetTranslationForWord(Localization.GetWord("WAR_WINNER"));
                break;
            case 2:
                teamRed.text = teamRed.text + "\n" + Localization.GetTranslationForWord(Localization.GetWord("WAR_WINNER"));
                break;
        }

        // Once the battle has a winner the end text is shown; otherwise the text shows the current
        // round and max_rounds as arguments.
        if (aq.battle_winner > 0)
        {
            qa_text.GetComponent<LocalizationTextMeshWithArgs>().SetWordIndex("PQRM_END", null);
        } else
        {
            qa_text.GetComponent<LocalizationTextMeshWithArgs>().SetWordIndex("PQRM_TEXT", new object[]{aq.battle_round, aq.max_rounds});
        }

        //Создание нод
        var room_count = 1;
        List<WarNode> nodes = new List<WarNode>();

        // room_count is 1, so a single node sits at x 0. The formula centres nodes 200 apart: with
        // 2 they are at -100 and 100, with 3 at -200, 0 and 200.
        for (int i = 0, k = room_count; i < k; i++)
        {
            WarNode wn = new WarNode();
            wn.id = i;
            wn.territory_id = platoon_type;
            wn.x = i * 200 - 200 * (room_count / 2) + ((room_count % 2 == 0) ? 100 : 0);
            wn.y = 0;
            wn.owner = 0;
            wn.map = string.Empty;
            wn.is_base = false;
            wn.score = 0;
            wn.defenders_count = 0;
            wn.attackers_count = 0;
            nodes.Add(wn);
        }

        // Only the first min(rooms, nodes) rooms are copied, so extra rooms from the server get no
        // node.
        for (int i = 0, k = Mathf.Min(aq.rooms.Length, nodes.Count); i < k; i++)
        {
            WarNode wn = nodes[i];
            AllianceQualification.Room room = aq.rooms[i];
            
            wn.score = room.score;
            wn.defenders_count = room.team_1;
            wn.attackers_count = room.team_2;
        }

        var length = nodes.Count;
        warNodes = new GameObject[length];
        // i and j advance together, so both index the same node.
        for (int i = 0, j = 0; i < length; i++, j++)
        {
            warNodes[i] = Instantiate(warNode) as GameObject;
            warNodes[i].transform.parent = WarNodesTransform;
            warNodes[i].transform.localPosition = new Vector3(nodes[j].x, nodes[j].y, 0);

            LoadGameNodeButton warNodes_lgnb = warNodes[i].GetComponent<LoadGameNodeButton>();
            warNodes_lgnb.node_id = nodes[j].id;
            // Each prefab instance is fresh, so the 45-unit lift of the score lines is applied
            // once per node.
            warNodes_lgnb.lineTeamRed.transform.localPosition += new Vector3(0, 45f, 0);
            warNodes_lgnb.lineTeamBlue.transform.localPosition += new Vector3(0, 45f, 0);
            warNodes_lgnb.PlayersBlue.text = nodes[j].defenders_count.ToString();
            warNodes_lgnb.PlayersRed.text = nodes[j].attackers_count.ToString();
            Color color = Color.grey;
            // owner was set to 0 above, so new nodes start grey; UpdateNodes recolours them each
            // tick.
            if (nodes[j].owner == 1) color = color_blue;
            else if (nodes[j].owner == 2) color = color_red;
            warNodes_lgnb.iconCircle.color = color;
            warNodes_lgnb.iconPlay.color = color;
            warNodes_lgnb.iconLock.color = color;
            warNodes_lgnb.iconCooldown.color = color;
            warNodes_lgnb.OnNodeClick = OnNodeClick;

            warNodes_lgnb.stamina_cost = ServerData.GetStaminaCostForQA();

            warNodes_lgnb.iconFlag.color = color;
            warNodes_lgnb.iconFlag.gameObject.SetActive(nodes[j].is_base);
            if (nodes[j].id == 1)
            {
                warNodes_lgnb.iconFlag.transform.localPosition = new Vector3(
                    -90,
                    warNodes_lgnb.iconFlag.transform.localPosition.y,
                    warNodes_lgnb.iconFlag.transform.localPosition.z
                    );
            }

            int score = nodes[j].score;
            // The sign picks the side and the size sets the bar length: score 25 shows the red
            // line at x-scale 2.5, and -10 shows the blue line at 1.
            if (score == 0)
            {
                warNodes_lgnb.lineTeamRed.gameObject.SetActive(false);
                warNodes_lgnb.lineTeamBlue.gameObject.SetActive(false);
            }
            else if (score > 0)
            {
                warNodes_lgnb.lineTeamRed.gameObject.SetActive(true);
                warNodes_lgnb.lineTeamBlue.gameObject.SetActive(false);
                warNodes_lgnb.lineTeamRed.transform.localScale = new Vector3(Math.Abs(score) / 10f, 1, 1);
            }
            else
            {
                warNodes_lgnb.lineTeamBlue.gameObject.SetActive(true);
                warNodes_lgnb.lineTeamRed.gameObject.SetActive(false);
                warNodes_lgnb.lineTeamBlue.transform.localScale = new Vector3(Math.Abs(score) / 10f, 1, 1);
            }

            warNodes_lgnb.timer.gameObject.SetActive(false);
        }

        // The coroutine is started only once; later replies refresh the nodes immediately instead.
        if (!is_ticking) StartCoroutine("Tick");
        else UpdateNodes();
    }


    IEnumerator Tick()
    {
        is_ticking = true;
        UpdateNodes();
        yield return new WaitForSeconds(1);
        // The coroutine restarts itself every second, so only the StopCoroutine in OnDisable ends
        // it.
        StartCoroutine("Tick");
    }

    //Обновление нод__________________________________________________________
    private void UpdateNodes()
    {
        if (aq != null)
        {
            // All values are seconds of the day. time_left counts down to round start and
            // interval_time_left counts down to round start plus TERRITORY_QUALIFY_ROUND_INTERVAL.
            // The timer shows the first one that is not negative, else nothing.
            int round_start_seconds = Util.ToSeconds(aq.round_start);
            int interval_end_seconds = round_start_seconds + ServerData.TERRITORY_QUALIFY_ROUND_INTERVAL;
            DateTime now = Util.Now();
            int time_left = round_start_seconds - (int)now.TimeOfDay.TotalSeconds;
            int interval_time_left = interval_end_seconds - (int)now.TimeOfDay.TotalSeconds;
            timer.text = time_left >= 0 ? Util.TimeToString(time_left) : (interval_time_left >= 0 ? Util.TimeToString(interval_time_left) : string.Empty);
            long now_ms = Util.GetUTCUnixTimeMSecs();
            // Throttles refresh requests to 10-second steps. At 1,234,567 ms, last_update becomes
            // 1,230,000 + 1000 = 1,231,000, so the next request goes out after 1,241,000.
            if (now_ms - last_update > 10000)
            {
                SocketServer.Instance.PlatoonGetBattle(platoon_type);
                last_update = Util.GetUTCUnixTimeMSecs() / 10000 * 10000 + 1000;
            }

            var length = aq != null ? aq.rooms.Length : 0;
            for (int i = 0; i < length; i++)
            {
                LoadGameNodeButton warNodes_lgnb;
                // Leaves the loop at the first room with no matching node, e.g. 3 rooms and 1 node
                // update only node 0.
                try
                {
                    warNodes_lgnb = warNodes[i].GetComponent<LoadGameNodeButton>();
                }
                catch (Exception)
                {
                    break;
                }
                AllianceQualification.Room room = aq.rooms[i];
                AllianceQualification.Pair mpair = aq.MyPair();

                warNodes_lgnb.timer.gameObject.SetActive(false);
                warNodes_lgnb.lineTeamRed.gameObject.SetActive((room.score > 0));
                warNodes_lgnb.lineTeamBlue.gameObject.SetActive((room.score < 0));

                // interval_time_left must lie between INTERVAL − ROUND_TIME and INTERVAL. That
                // means now falls between round start and round start + ROUND_TIME. The user also
                // needs a pair without a winner and a room with free space.
                bool can_play = (mpair != null && mpair.winner == 0 && room.IsFreeSpace && 
                    !(interval_time_left < ServerData.TERRITORY_QUALIFY_ROUND_INTERVAL - ServerData.TERRITORY_QUALIFY_ROUND_TIME || interval_time_left > ServerData.TERRITORY_QUALIFY_ROUND_INTERVAL));

                SetNodeColor(warNodes_lgnb, can_play ? Color.white : Color.grey);
                warNodes_lgnb.iconPlay.gameObject.SetActive(can_play);
                warNodes_lgnb.iconLock.gameObject.SetActive(!can_play);
            }
        }
    }
    public void OnNodeClick(int node_id)
    {
        // Both handlers are added for this attempt, and each one removes both, so only the first
        // response is handled.
        loadstarted = true;
        InputEnabled(false);
        SocketServer.Instance.OnPlatoonEnterBattleOk += OnAttackOk;
        SocketServer.Instance.OnError += OnError;
        Debug.Log(platoon_type.ToString());
        Debug.Log(territory_name.text.ToString());
        SocketServer.Instance.PlatoonEnterBattle(platoon_type, node_id);
    }

    private void InputEnabled(bool inputEnabled)
    {
        // Input is switched globally through tk2dUIManager, and the content and spinner are
        // swapped so only one of them shows.
        tk2dUIManager.Instance.InputEnabled = inputEnabled;
        content.SetActive(inputEnabled);
        spiner.SetActive(!inputEnabled);
    }

    private void OnAttackOk(string map)
    {
        Sounds.gameMenu.PlaySound("button_battle");
        SocketServer.Instance.OnPlatoonEnterBattleOk -= OnAttackOk;
        SocketServer.Instance.OnError -= OnError;
        // Starts Load by name, passing the map returned by the server.
        StartCoroutine("Load", map);
    }

    private void OnError(string text, int code)
    {
        SocketServer.Instance.OnPlatoonEnterBattleOk -= OnAttackOk;
        SocketServer.Instance.OnError -= OnError;
        loadstarted = false;
        InputEnabled(true);
    }
   
    IEnumerator Load(string map)
    {
        // After 0.5 s, the map and battle_mode 6 are stored in SniperArena globals and the map's
        // stamina cost is spent. Input is then restored and the Matchmaking scene is loaded.
        yield return new WaitForSeconds(.5f);
        SniperArena.gametoload = map;
        SniperArena.battle_mode = 6;
        loadstarted = false;
        Stamina.Use(ServerData.GetStaminaCost(SniperArena.gametoload));
        InputEnabled(true);
        SceneManager.LoadScene("Matchmaking");
    }
}
