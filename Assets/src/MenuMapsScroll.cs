/*
 * Runs a vertically scrolling, wrap-around carousel of map cards for one battle mode, and the card
 * nearest the center marker counts as selected. InitMaps fills template cards from server data for
 * the mode, lists them twice in elements, clones that list under mapsParent one card height apart,
 * and destroys the templates. Each Update applies offset to mapsParent, scales and darkens cards
 * by their distance from center, and, outside SquadTournament, runs MoveMaps to follow a drag,
 * snap to a card or ease toward lastplayedid. When offset passes a whole card height, PoseChange
 * moves cards from one end of the chain to the other and refreshes the mode's side panel (daily
 * quests, squad war bids, platoon or tournament registration) for the middle card. The selected
 * card index is saved per mode in PlayerPrefs on disable and read back in Awake.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AssetBundles;
using BattleMode = SniperArena.BattleMode;

public class MenuMapsScroll : MonoBehaviour
{
    /// <summary>
    /// idle means at rest, moving means a finger or mouse is dragging, gotoelement means released
    /// and snapping to the nearest card, and pose means easing offset to lastplayedid times the
    /// card height.
    /// </summary>
    public enum States
    {
        idle,
        moving,
        gotoelement,
        pose
    }

    [HideInInspector]
    public BattleMode type;
    /// <summary>
    /// Vertical distance between cards in local units; it is also the threshold that triggers
    /// PoseChange and the divisor that turns a card's distance from center into a 0..1 fraction.
    /// </summary>
    private float mapsoffest_y = 618;
    /// <summary>
    /// Target y of mapsParent, written to its local position on every Update.
    /// </summary>
    public float offset;
    /// <summary>
    /// Offset at the last whole-card boundary; MoveMaps measures drift and snapping against it.
    /// </summary>
    private float oldoffset;
    public MenuMapsScroll.States state;
    public Transform mapsParent;
    public Transform center;
    public List<Transform> maps;
    /// <summary>
    /// Live card clones kept in on-screen order (index 0 highest); PoseChange rotates this list so
    /// the element at Count / 2 - 1 is the selected card.
    /// </summary>
    private List<Transform> elements;
    /// <summary>
    /// Index in elements of the clone named firstmapname; gotoelement compares the nearest card's
    /// index against it to choose the snap direction.
    /// </summary>
    private int centerPose;
    private int elementscount;
    public string firstmapname = "MapFirst";
    /// <summary>
    /// Scale of a card one full card height or more from center; SetupScales blends from 1 down to
    /// this.
    /// </summary>
    private Vector3 notselectedscale = new Vector3(0.95f, 0.95f, 1);
    /// <summary>
    /// Only the alpha of this color is used, as the maximum darkening of off-center cards.
    /// </summary>
    public Color notselectedcolor = new Color32(255, 255, 255, 175);
    private Color selectedcolor = new Color32(255, 255, 255, 0);
    private Vector2 deltaPosition;
    public Vector2 sensitivity = Vector2.one;
    public Vector2 input = Vector2.zero;
    private tk2dUITouch scrollTouch;
    private UITouch scrollTouchUnity;
    /// <summary>
    /// Finger id of the active drag, or -1 when nothing is dragging.
    /// </summary>
    private int scrollFingerId = -1;
    /// <summary>
    /// Pointer position from the previous frame; Vector2.zero marks that there is no previous
    /// sample, so the first frame of a drag yields no delta.
    /// </summary>
    private Vector2 positionTouchOnScreen;
    /// <summary>
    /// Together with maxScreenSize, the resolution range over which drag sensitivity is scaled
    /// down.
    /// </summary>
    private Vector2 minScreenSize = new Vector2(800, 400);
    private Vector2 maxScreenSize = new Vector2(2560, 1600);
    private Vector2 screenSize;
    private Vector2 addSensitivityViaScreen;
    private Vector2 addSensitivity;
    private Vector2 addToAddSensitivityViaScreen;
    /// <summary>
    /// Smooth-time factor for the snap in gotoelement; it is multiplied by Time.deltaTime before
    /// use.
    /// </summary>
    public float speedtothesameelement = 3;
    private float velo = 0;
    public float switchSpeed = 3;
    private float velo2 = 0;
    /// <summary>
    /// Card step that pose eases toward; the pose target is mapsoffest_y * lastplayedid.
    /// </summary>
    private int lastplayedid = -1;
    public DailyQuests dailyQuests;
    public tk2dTextMesh attack_hold;
    public tk2dTextMesh bid_squad;
    public GameObject betButton;
    public GameObject betMaxButton;
    public tk2dTextMesh warBet;
    public tk2dTextMesh warMaxBet;
    public tk2dTextMesh bidPlayerText;
    public tk2dTextMesh bidPlayerValue;
    TerritoryBidDialog dialog;
    private int territory_id;

    /// <summary>
    /// Chosen schedule slot in HHMM form, set by SetRegistration and sent by OnCheckIn.
    /// </summary>
    public static int match_time;
    public GameObject checkInButton;
    public tk2dTextMesh checkInMessage;
    public tk2dTextMesh checkInMatchTime;
    public tk2dTextMesh signUpText;
    public tk2dTextMesh signUpPlayer;
    public GameObject payFineButton;

    public System.Action OnBeginScroll;
    public System.Action OnIdle;

    /// <summary>
    /// MenuMapElement.index of the middle card, updated in PoseChange and persisted per mode.
    /// </summary>
    private int lastSelectedMapIndex = -1;

    /// <summary>
    /// Shifts the pose target by a number of card steps and switches to pose so MoveMaps eases
    /// there; for example lastplayedid 2 and ChangePos(-1) give a target of 1 * 618 = 618.
    /// </summary>
    public void ChangePos(int offset)
    {
        lastplayedid += offset;
        state = States.pose;
        if (OnBeginScroll != null)
        {
            OnBeginScroll();
        }
    }

    /// <summary>
    /// OnBeginScroll fires only when no drag was already active; the finger id is then stored so
    /// MoveMaps follows that touch.
    /// </summary>
    private void OnScrollAreaDown(tk2dUIItem item)
    {
        scrollTouch = item.Touch;
        if (scrollFingerId == -1 && OnBeginScroll != null)
        {
            OnBeginScroll();
        }
        scrollFingerId = scrollTouch.fingerId;
    }

    /// <summary>
    /// Clearing the finger id lets MoveMaps see the end of a drag and switch from moving to
    /// gotoelement.
    /// </summary>
    private void OnScrollAreaUp()
    {
        scrollFingerId = -1;
    }

    /// <summary>
    /// Bid and registration events matter only to the squad war panel, so other modes ignore them.
    /// </summary>
    private void OnBidsUpdate()
    {
        if (type == BattleMode.SquadWar)
        {
            UpdateSquadWar();
        }
    }

    private void Awake()
    {
        // The key includes the mode, so each BattleMode keeps its own last selected card; -1 means
        // none was saved.
        lastSelectedMapIndex = PlayerPrefs.GetInt("lastSelectedMapIndex" + type, -1);
    }

    /// <summary>
    /// Sets drag sensitivity, subscribes the handlers each mode needs, builds the cards and then
    /// asks the server for the current registration state.
    /// </summary>
    private void Start()
    {
        offset = 0;
        GetComponent<tk2dUIItem>().OnDownUIItem += OnScrollAreaDown;
        GetComponent<tk2dUIItem>().OnUp += OnScrollAreaUp;

        // Fixed multiplier on every drag delta, applied on top of sensitivity and the screen-size
        // factor.
        addSensitivity = new Vector2(2.2f, 2.2f);
        addToAddSensitivityViaScreen = new Vector2(0.39f, 0.39f);
        addSensitivityViaScreen = Vector2.one;

        // Target resolution that SetAddSensetivityViaScreen uses to reduce drag speed on larger
        // screens.
        screenSize = tk2dCamera.Instance.TargetResolution;

        if (type == BattleMode.SquadWar)
        {
            // The timer calls TerritoryBlockTick to show the block countdown; UpdateSquadWar stops
            // it and resets it only while a global block is active.
            gameObject.AddComponent<OpenTimer>().OnUpdate += TerritoryBlockTick;
            SocketServerLink.Instance.OnBidsUpdate += OnBidsUpdate;
            SocketServer.Instance.OnAllianceRegisterOk += OnAllianceRegisterOk;
            SocketServer.Instance.OnAllianceRegisterFailed += OnAllianceRegisterFailed;
            SocketServer.Instance.OnAllianceRegistration += OnAllianceRegistration;
            // Registers the player's alliance for the territory on the middle card; the answer
            // comes back through OnAllianceRegisterOk or OnAllianceRegisterFailed, which refresh
            // the panel.
            betMaxButton.GetComponent<tk2dUIItem>().OnClick += () =>
            {
                var item = CurrentMenuMapElement();
                if (item == null)
                {
                    return;
                }
                SocketServer.Instance.AllianceRegister(item.territory_id);
            };
        }
        if (type == BattleMode.Platoon)
        {
            SocketServer.Instance.OnPlatoonRegistration += OnPlatoonRegistration;
            SocketServer.Instance.OnPlatoonRegisterOk += OnPlatoonRegisterOk;
			// Registers for the middle card's platoon type with that type's prime time, but only
			// when the player can pay its crystal cost; otherwise the not-enough-crystals prompt
			// opens.
			betButton.GetComponent<tk2dUIItem>().OnClick += () =>
			{
				var item = CurrentMenuMapElement();
				if (item == null)
				{
					return;
				}
                if (Money.CanPay(item.min_bid, Money.MoneyTypes.Crystals))
                {
				    SocketServer.Instance.PlatoonRegister(item.platoon_id, PlatoonTournament.GetType(item.platoon_id).prime_time);
                }
                else
                {
                    MenuNotEnoughMoney.Instance.NotEnoughCrystals();
                }
			};
        }
        if (type == BattleMode.SquadTournament)
        {
            SocketServerLink.Instance.OnTournamentInfoOk += OnTournamentInfoOk;
            checkInButton.GetComponent<tk2dUIItem>().OnClick += OnCheckIn;
            payFineButton.GetComponent<tk2dUIItem>().OnClick += OnTournamentBlock;
        }

        // The card refresh inside InitMaps runs with local data first; the requests below only
        // fetch server state when the player belongs to a squad.
        InitMaps();
        if (type == BattleMode.SquadWar && SAUser.squad_id != 0)
        {
            SocketServerLink.Instance.AllianceGetRegistration();
        }
        if (type == BattleMode.SquadTournament && SAUser.squad_id != 0)
        {
            SocketServerLink.Instance.TournamentGetInfo();
        }
    }

    private void OnAllianceRegisterOk(IList<WarTerritoryRegInfo> terr)
    {
        OnBidsUpdate();
    }

    private void OnAllianceRegisterFailed(IList<WarTerritoryRegInfo> terr)
    {
        OnBidsUpdate();
        // Besides refreshing the panel, a failed alliance registration shows a header and message
        // dialog.
        MessageGirl02Dialog dialog = (MessageGirl02Dialog)DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
        dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("ALLIANCE_REGISTER_FAILED_HEADER")));
        dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("ALLIANCE_REGISTER_FAILED_TEXT")));
        dialog.Show();
    }

    private void OnAllianceRegistration(IList<WarTerritoryRegInfo> terr)
    {
        OnBidsUpdate();
    }

    private void OnPlatoonRegisterOk()
    {
        // Refreshes the platoon panel after a successful registration so the registered text and
        // button state update.
        var item = CurrentMenuMapElement();
		if (item != null)
            Money.CanPay(item.min_bid, Money.MoneyTypes.Crystals);

        UpdatePlatoon();
    }

    private void OnPlatoonRegistration()
    {
        UpdatePlatoon();
    }

    /// <summary>
    /// For every mode except SquadTournament, pushes offset down by one card minus 20 and switches
    /// to pose, so the cards slide to the saved index or to 0. For example, offset 0 becomes 598
    /// and then eases toward lastplayedid * 618.
    /// </summary>
    private void OnEnable()
    {
        if (type == BattleMode.OpenFourteenNoGraphics)
        {
            // Icon downloads start only from the OpenFourteenNoGraphics menu; they fill the shared
            // ServerData.map_icons that the other modes also read.
            StartCoroutine("DownloadMapIcons");
        }
        if (type != BattleMode.SquadTournament)
        {
            offset = offset + (mapsoffest_y - 20);
            state = States.pose;
            if (lastSelectedMapIndex == -1)
            {
                lastplayedid = 0;
            }
            else
            {
                lastplayedid = lastSelectedMapIndex;
            }
        }
    }

    /// <summary>
    /// These flags stop a second DownloadMapIcons or DownloadTerritoryIcons run from starting while
    /// one is already running.
    /// </summary>
    private bool isMapIconsLoading = false;
    private bool isTerritoryIconsLoading = false;
    private void OnDisable()
    {
        isMapIconsLoading = false;
        isTerritoryIconsLoading = false;

        // Saves the selection under the same per-mode key that Awake reads.
        PlayerPrefs.SetInt("lastSelectedMapIndex" + type, lastSelectedMapIndex);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Removes the event handlers subscribed for this mode.
    /// </summary>
    private void OnDestroy()
    {
        if (type == BattleMode.SquadWar)
        {
            SocketServerLink.Instance.OnAllianceRegisterOk -= OnAllianceRegisterOk;
            SocketServerLink.Instance.OnAllianceRegisterFailed -= OnAllianceRegisterFailed;
            SocketServerLink.Instance.OnAllianceRegistration -= OnAllianceRegistration;
            SocketServerLink.Instance.OnBidsUpdate -= OnBidsUpdate;
        }
        if (type == BattleMode.SquadTournament)
        {
            SocketServerLink.Instance.OnTournamentInfoOk -= OnTournamentInfoOk;
        }
        if (type == BattleMode.Platoon)
        {
            SocketServerLink.Instance.OnPlatoonRegisterOk -= OnPlatoonRegisterOk;
            SocketServerLink.Instance.OnPlatoonRegistration -= OnPlatoonRegistration;
        }
    }

    /// <summary>
    /// Finds a texture and adds it as a sprite beside the card's image placeholder. A non-empty
    /// mapName looks in ServerData.map_icons, and an empty one uses the territory icon for
    /// territory_id. If the key is missing or the texture is null, image_ok stays false, so
    /// CheckMapImages retries each frame until the icon arrives. map_name is stored first so that
    /// retry can reuse it.
    /// </summary>
    private void CreateMapImage(MenuMapElement e, string mapName = "", int territory_id = 0)
    {
        e.map_name = mapName;
        Texture2D tex;
        if (mapName != string.Empty)
        {
            if (!ServerData.map_icons.ContainsKey(mapName))
            {
                return;
            }
            tex = ServerData.map_icons[mapName];
        }
        else
        {
            if (!War.territories.ContainsKey(territory_id))
            {
                return;
            }
            tex = War.territories[territory_id].territory_icon;
        }
        if (tex != null)
        {
            GameObject obj = tk2dSprite.CreateFromTexture
                (
                tex,
                tk2dSpriteCollectionSize.ForTk2dCamera(),
                new Rect(0, 0, tex.width, tex.height),
                new Vector2(tex.width / 2, tex.height / 2)
                );
            obj.transform.parent = e.image.transform.parent;
            obj.transform.localPosition = e.image.transform.localPosition;
            // Fixed scale applied to the created sprite, after it is placed at the placeholder's
            // local position.
            obj.transform.localScale = new Vector3(2.14f, 2.14f);
            obj.layer = LayerMask.NameToLayer("GUI");
            e.image_ok = true;
        }
    }

    private void InitMaps()
    {
        if (type == BattleMode.SquadTournament)
        {
            // Every tournament card shows the same "Maptournament" icon.
            for (int k = 0; k < maps.Count; k++)
            {
                MenuMapElement e = maps[k].GetComponent<MenuMapElement>();
                CreateMapImage(e, "Maptournament");
            }

            // Lists the templates as maps[1..n-1] then maps[0], twice; with templates A, B, C this
            // gives B, C, A, B, C, A. Every branch builds elements the same way.
            elements = new List<Transform>();
            for (int q = 1; q <= 2; q++)
            {
                for (int k = 1, maxk = maps.Count; k < maxk; k++)
                {
                    elements.Add(maps[k]);
                }
                elements.Add(maps[0]);
            }
        }
        else if (type == BattleMode.SquadWar)
        {
            var territories = War.GetTerritories(type);

            // Clones the last template until there is one per territory. The loop runs
            // max(territories, maps) times but only adds while territories outnumber maps; with 5
            // territories and 2 templates it adds 3 clones and then stops adding.
            var count = Math.Max(territories.Count, maps.Count);
            for (int k = 0; k < count; k++)
            {
                if (territories.Count > maps.Count)
                {
                    var newMap = (Transform)Instantiate(maps.Last());
                    newMap.name = "Map";
                    maps.Add(newMap);
                }
            }
            for (int k = 0; k < territories.Count; k++)
            {
                var terr = territories[k];
                Transform mapTransform = maps[k];
                MenuMapElement e = mapTransform.GetComponent<MenuMapElement>();
                e.nameMesh.text = Localization.GetTranslationForWordIndex("SQUAD_WAR_" + terr.name) + "-" + Localization.GetTranslationForWordIndex("T" + terr.id);
                e.territory_id = terr.id;
                // The image id is the territory name without its first character, parsed as an
                // int; a name whose remainder is not numeric throws a FormatException.
                e.t_image_id = int.Parse(terr.name.Substring(1));

                CreateMapImage(e, string.Empty, e.t_image_id);
                // Day count followed by the word form that Words.GetNumEnding picks from three
                // localized forms for that number.
                e.squadControlTime.text = terr.days_owned + " " + Words.GetNumEnding(terr.days_owned, new string[] 
					{
						Localization.GetTranslationForWord(Localization.GetWord("TIME_DAY")), 
						Localization.GetTranslationForWord(Localization.GetWord("TIME_DAYS2")), 
						Localization.GetTranslationForWord(Localization.GetWord("TIME_DAYS5"))
					}) + " ";
                e.income.text = terr.income.ToString();
                // The income row is hidden when income is zero or less.
                e.income.transform.parent.gameObject.SetActive(terr.income > 0);
                e.prime_time = terr.prime_time_seconds;
                e.min_bid = terr.min_bid;
                e.lockButton.gameObject.SetActive(true);
            }
            elements = new List<Transform>();
            for (int q = 1; q <= 2; q++)
            {
                for (int k = 1, maxk = maps.Count; k < maxk; k++)
                {
                    elements.Add(maps[k]);
                }
                elements.Add(maps[0]);
            }
        }
        else if (type == BattleMode.Platoon)
        {
            var modes = PlatoonTournament.GetTypes();
            // Same growth rule as the territory branch, driven by the number of platoon types.
            var count = Math.Max(modes.Count, maps.Count);
            for (int k = 0; k < count; k++)
            {
                if (modes.Count > maps.Count)
                {
                    var newMap = (Transform)Instantiate(maps.Last());
                    newMap.name = "Map";
                    maps.Add(newMap);
                }
            }
            for (int k = 0; k < modes.Count; k++)
            {
                var mode = modes[k];
                Transform mapTransform = maps[k];
                MenuMapElement e = mapTransform.GetComponent<MenuMapElement>();
                e.nameMesh.text = Localization.GetTranslationForWordIndex("PLATOON_WAR_" + mode.type);
                e.platoon_id = mode.type;
                e.t_image_id = mode.type;

                // The "D2" format pads the type to two digits, so type 3 gives "platoon_icon_03",
                // the same key DownloadMapIcons stores icons under.
                var name = "platoon_icon_" + mode.type.ToString("D2");
                CreateMapImage(e, name);
                e.squadControlTime.text = mode.days_owned + " " + Words.GetNumEnding(mode.days_owned, new string[] 
					{
						Localization.GetTranslationForWord(Localization.GetWord("TIME_DAY")), 
						Localization.GetTranslationForWord(Localization.GetWord("TIME_DAYS2")), 
						Localization.GetTranslationForWord(Localization.GetWord("TIME_DAYS5"))
					}) + " ";
                e.income.text = mode.income.ToString();
                e.income.transform.parent.gameObject.SetActive(mode.income > 0);
                e.prime_time = mode.prime_time_seconds;
                // The platoon card's bid is its battle cost, which the bet button checks against
                // crystals.
                e.min_bid = mode.conditions.cost_battle;
                e.lockButton.gameObject.SetActive(true);
            }
            elements = new List<Transform>();
            for (int q = 1; q <= 2; q++)
            {
                for (int k = 1, maxk = maps.Count; k < maxk; k++)
                {
                    elements.Add(maps[k]);
                }
                elements.Add(maps[0]);
            }
        }    
		else
		{
			//ordering maps by its order
			var orderedMaps = ServerData.MapInfoByOrder(type);
			
			// orderedMaps is enumerated with Count() and ElementAt here, so each call walks the
			// sequence again.
			var count = Math.Max(orderedMaps.Count(), maps.Count);
			for (int k = 0; k < count; k++)
			{
				if (orderedMaps.Count() > maps.Count)
				{
					var newMap = (Transform)Instantiate(maps.Last());
					newMap.name = "Map";
					maps.Add(newMap);
				}
			}
			for (int k = 0; k < orderedMaps.Count(); k++)
			{
				Transform mapTransform = maps[k];
				MenuMapElement e = mapTransform.GetComponent<MenuMapElement>();
				var mapPair = orderedMaps.ElementAt(k);
				// The true argument includes inactive children, so the card's LoadGameButton is
				// found even while hidden.
				var loadButton = e.GetComponentInChildren<LoadGameButton>( true );
				loadButton.map = mapPair.Key;
				CreateMapImage(e, mapPair.Key);
				e.requiredStamina = mapPair.Value.GetStaminaCost();
				e.requiredLevel = mapPair.Value.GetMinLevel();
				e.max_players = mapPair.Value.GetMaxPlayers((int)type);
				
				// Every mode other than these two raises the level requirement to at least
				// ServerData.TEAM_MIN_USER_LEVEL.
				if(type != BattleMode.OpenFourteenNoGraphics && type != BattleMode.OpenTeamVsOpenTeam )
				{
					e.requiredLevel = Math.Max(e.requiredLevel, ServerData.TEAM_MIN_USER_LEVEL);
				}

				e.nameMesh.GetComponent<LocalizationTextMesh>().setWordIndex(ServerData.MapDisplayNameIndex(mapPair.Key));
			}

			elements = new List<Transform>();
			for (int q = 1; q <= 2; q++)
			{
				for (int k = 1, maxk = maps.Count; k < maxk; k++)
				{
					elements.Add(maps[k]);
				}
				elements.Add(maps[0]);
			}
		}
		
		
        // Index is set on the templates before cloning, so both clones of a template share the
        // same index, which PoseChange saves as the selection.
        for (int k = 0, maxk = maps.Count; k < maxk; k++)
        {
            MenuMapElement e = maps[k].GetComponent<MenuMapElement>();
            e.index = k;
        }

        // Clones each entry and stacks the clones downward from the top. y = mapsoffest_y *
        // (maps.Count - 1 - k), so with 3 templates they sit at 1236, 618, 0, -618, -1236 and
        // -1854.
        for (int k = 0, maxk = elements.Count; k < maxk; k++)
        {
            elements[k] = (Transform)Instantiate(elements[k]);
            elements[k].name = elements[k].name.Replace("(Clone)", string.Empty);
            elements[k].parent = mapsParent;
            elements[k].localPosition = new Vector3(maps[0].localPosition.x, k * mapsoffest_y * -1 + mapsoffest_y * (maps.Count - 1), maps[0].localPosition.z);//put maps in chain

            // Because 0 also means unset, a match at index 0 can later be replaced by the second
            // clone of that same template.
            if (elements[k].name == firstmapname && centerPose == 0)
            {
                centerPose = k;
            }

            MenuMapElement e = elements[k].GetComponent<MenuMapElement>();
            e.UpdateUI();
        }
        // Count cached for PoseChange and SetupScales; it stays fixed because no card is added
        // after this point.
        elementscount = elements.Count;
        for (int k = 0, maxk = maps.Count; k < maxk; k++)
        {
            // The templates and any extra clones of them are destroyed, leaving maps empty; later
            // code works only on elements.
            Destroy(maps[k].gameObject);
        }

        maps.Clear();
        state = States.idle;

        // Fills the mode's side panel for the starting middle card.
        if (type == BattleMode.OpenFourteenNoGraphics || type == BattleMode.OpenTeamVsOpenTeam)
        {
            SetDailyQuests();
        }
        else if (type == BattleMode.SquadWar)
        {
            UpdateSquadWar();
        }
        else if (type == BattleMode.SquadTournament)
        {
            SetRegistration();
        }
        else if (type == BattleMode.Platoon)
        {
            UpdatePlatoon();
        }
    }

    /// <summary>
    /// Walks all cards each frame and retries the icon for those still without one; a positive
    /// territory_id takes the territory path with t_image_id, and other cards use their stored
    /// map_name.
    /// </summary>
    private void CheckMapImages()
    {
        for (int k = 0; k < elements.Count; k++)
        {
            MenuMapElement e = elements[k].GetComponent<MenuMapElement>();
            if (e.image_ok)
                continue;
            else
            {
                if (e.territory_id > 0)
                {
                    CreateMapImage(e, string.Empty, e.t_image_id);
                }
                else
                {
                    CreateMapImage(e, e.map_name);
                }
            }
        }
    }


    private void Update()
    {
        // Icons are retried before the layout step, so an icon that finished downloading shows up
        // in the same frame.
        CheckMapImages();

        GA.LogScreen("Map Select");
        // Offset set by the previous MoveMaps is applied here, before this frame's MoveMaps
        // changes it again.
        mapsParent.localPosition = new Vector3(mapsParent.localPosition.x, offset, mapsParent.localPosition.z);
        SetupScales();
        if (type != BattleMode.SquadTournament)
        {
            MoveMaps();
        }
    }

    private void MoveMaps()
    {
        // After a drift of one whole card or more, PoseChange moves cards across the chain and
        // offset snaps to the nearest multiple. For example, oldoffset 0 and offset 640 rotate one
        // card and set both values to round(640 / 618) * 618 = 618.
        if (Mathf.Abs(offset - oldoffset) >= mapsoffest_y)//next || previous poses
        {
            PoseChange();
            offset = oldoffset = Mathf.Round(offset / mapsoffest_y) * mapsoffest_y;
        }

        // Finds the card nearest the center marker; with <= a later card wins a tie. It then eases
        // toward oldoffset, or toward one card plus 10 past it when the nearest card lies before
        // or after centerPose.
        if (state == States.gotoelement)//goto right pose after moving to detect the center one
        {
            int id = -1;
            // Start value for the distance search; if no card comes closer, the snap is abandoned
            // and offset returns to oldoffset.
            float min = 999999;
            foreach (Transform e in elements)
            {
                float dist = Vector2.Distance(new Vector2(e.position.x, e.position.y), new Vector2(center.position.x, center.position.y));
                if (dist <= min)
                {
                    min = dist;
                    id = elements.IndexOf(e);
                }
            }
            if (id == -1)
            {
                state = States.idle;
                if (SniperArena.APP_DEBUGMODE)
                    Debug.LogWarning("Map not found in elements");
            }
            if (min == 999999)
            {
                offset = oldoffset;
                state = States.idle;
            }

            if (id < centerPose)
            {
                // The target overshoots a full card by 10, so offset crosses the PoseChange
                // threshold and the card move happens before the snap settles.
                offset = Mathf.SmoothDamp(offset, oldoffset - mapsoffest_y - 10, ref velo, speedtothesameelement * Time.deltaTime);
            }
            else if (id > centerPose)
            {
                offset = Mathf.SmoothDamp(offset, oldoffset + mapsoffest_y + 10, ref velo, speedtothesameelement * Time.deltaTime);
            }
            else
            {
                offset = Mathf.SmoothDamp(offset, oldoffset, ref velo, speedtothesameelement * Time.deltaTime);
            }
            // Magnitudes are compared, so the snap ends once offset is within 10 units of
            // oldoffset, then offset is rounded to a whole card.
            if (Mathf.Abs(Mathf.Abs(offset) - Mathf.Abs(oldoffset)) <= 10)
            {
                offset = oldoffset = Mathf.Round(offset / mapsoffest_y) * mapsoffest_y;
                state = States.idle;
                
            }
        }

        if (scrollFingerId != -1) //for moving screen
        {
            // While dragging, lastplayedid follows offset, truncated toward zero, so a later pose
            // starts from the card being dragged.
            lastplayedid = (int)(offset / mapsoffest_y);
            state = States.moving;
            if (SniperArena.inputType == SniperArena.InputType.mouse)
            {
                Vector2 temp = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                SetAddSensetivityViaScreen();
                if (positionTouchOnScreen != Vector2.zero)
                {
                    // After the two sign flips the delta is current minus previous; a mouse moving
                    // from y 300 to 320 gives +20, multiplied by sensitivity, 2.2 and the screen
                    // factor.
                    deltaPosition = positionTouchOnScreen - temp;
                    deltaPosition.x *= -1;
                    deltaPosition.y *= -1;
                    input.x = deltaPosition.x * sensitivity.x * addSensitivity.x * addSensitivityViaScreen.x;
                    input.y = deltaPosition.y * sensitivity.y * addSensitivity.y * addSensitivityViaScreen.y;
                }
                positionTouchOnScreen = temp;
            }
            else if (SniperArena.inputType == SniperArena.InputType.touch)
            {
                // Picks the TouchManager touch with the stored finger id; if none matches this
                // frame, the previous touch value is used.
                foreach (UITouch itouch in TouchManager.Instance.touches)
                {
                    if (scrollFingerId == itouch.fingerId)
                    {
                        scrollTouchUnity = itouch;
                        break;
                    }

                }
                SetAddSensetivityViaScreen();
                if (positionTouchOnScreen != Vector2.zero)
                {
                    deltaPosition = positionTouchOnScreen - scrollTouchUnity.position;
                    deltaPosition.x *= -1;
                    deltaPosition.y *= -1;
                    input.x = deltaPosition.x * sensitivity.x * addSensitivity.x * addSensitivityViaScreen.x;
                    input.y = deltaPosition.y * sensitivity.y * addSensitivity.y * addSensitivityViaScreen.y;
                }
                positionTouchOnScreen = scrollTouchUnity.position;

            }
        }
        else if (state != States.idle && state != States.pose)
        {
            positionTouchOnScreen = Vector2.zero;
            input.x = 0;
            input.y = 0;
            state = States.gotoelement;
        }

        // A frame delta above 618 / 1.25 = 494.4 units is dropped, which filters out jumps such as
        // a finger landing far from its last sample.
        if (Mathf.Abs(input.y) > mapsoffest_y / 1.25f)
        {
            input.y = 0;
        }
        // Eases toward the card step lastplayedid; on arrival offset is set exactly, the state
        // becomes idle and OnIdle fires.
        if (state == States.pose)
        {
            float pose = mapsoffest_y * lastplayedid;
            offset = Mathf.SmoothDamp(offset, pose, ref velo2, switchSpeed * Time.deltaTime);
            if (Mathf.Approximately(pose, offset))
            {
                offset = pose;
                state = States.idle;

                if (OnIdle != null)
                {
                    OnIdle();
                }
            }
        }
        else
        {
            // Outside pose, offset moves by this frame's drag input, which is zero whenever no
            // drag is active.
            offset += input.y;
        }
    }

    /// <summary>
    /// angle is the number of whole cards crossed. When offset grew, the top card drops by the
    /// chain's full height and the list rotates left; otherwise the bottom card rises and the list
    /// rotates right. With 6 cards 618 apart, the card at 1236 moves to 1236 - 3708 = -2472.
    /// </summary>
    void PoseChange()
    {
        int angle = (int)Mathf.Round(Mathf.Abs(offset - oldoffset) / mapsoffest_y);
        if (offset - oldoffset > 0)//next pose
        {
            for (int k = 0; k < angle; k++)
            {
                elements[0].localPosition = new Vector3(elements[0].localPosition.x, elements[0].localPosition.y - mapsoffest_y * elementscount, elements[0].localPosition.z);
                Transform t = elements[0];
                for (int i = 0; i < elementscount - 1; i++)
                {
                    elements[i] = elements[i + 1];
                }
                elements[elementscount - 1] = t;
            }
        }
        else//previous pose
        {
            for (int k = 0; k < angle; k++)
            {
                elements[elementscount - 1].localPosition = new Vector3(elements[elementscount - 1].localPosition.x, elements[elementscount - 1].localPosition.y + mapsoffest_y * elementscount, elements[elementscount - 1].localPosition.z);
                Transform t = elements[elementscount - 1];
                for (int i = elementscount - 1; i > 0; i--)
                {
                    elements[i] = elements[i - 1];
                }
                elements[0] = t;
            }
        }
        // Records the index of the new middle card, the same slot CurrentMenuMapElement returns,
        // so it can be saved for next time.
        if (elements.Count > 0)
        {
            var central_element = elements[(elements.Count / 2) - 1];
            var map_element = central_element.GetComponentInChildren<MenuMapElement>();
            lastSelectedMapIndex = map_element.index;
        }
        // Refreshes the side panel for the new middle card, using the same mode dispatch as
        // InitMaps.
        if (type == BattleMode.OpenFourteenNoGraphics || type == BattleMode.OpenTeamVsOpenTeam)
        {
            SetDailyQuests();
        }
        else if (type == BattleMode.SquadWar)
        {
            UpdateSquadWar();
        }
        else if (type == BattleMode.SquadTournament)
        {
            SetRegistration();
        }
        else if (type == BattleMode.Platoon)
        {
            UpdatePlatoon();
        }
    }
    /// <summary>
    /// Opens a yes/no dialog with the fine in crystals. The cancel label's LocalizationTextMesh is
    /// disabled so it does not replace the custom wait text, and confirming goes to OnPayFine.
    /// </summary>
    private void OnTournamentBlock()
    {
		YesNoDialog dialog = (YesNoDialog)DialogCamera.Instance.CreateDailog<YesNoDialog>();
        dialog.resources = true;
		LocalizationTextMesh lt = dialog.cancelbutton.GetComponentInChildren<LocalizationTextMesh>();
		lt.enabled = false;
		tk2dTextMesh cancelButtonMsg = dialog.cancelbutton.GetComponentInChildren<tk2dTextMesh>();
		cancelButtonMsg.text = Localization.GetTranslationForWord(Localization.GetWord("UNBAN_WAIT_BUTTON"));
        dialog.crystalsValue.text = ServerData.TOURNAMENT_BLOCK_REMOVE.ToString();
        dialog.Init(string.Empty, Localization.GetTranslationForWord(Localization.GetWord("TOURNAMENT_ABSENCE_DIALOG")),
            () => { OnPayFine(); }, null
        );
        dialog.Show();
    }

    private void OnPayFine()
    {
        // Check-in is sent only when the crystal payment succeeds; otherwise the
        // not-enough-crystals prompt opens.
        if (Money.Pay(ServerData.TOURNAMENT_BLOCK_REMOVE, Money.MoneyTypes.Crystals))
        {
            OnCheckIn();
        }
        else
        {
            MenuNotEnoughMoney.Instance.NotEnoughCrystals();
        }
    }

    private void OnCheckIn()
    {
        if (type == BattleMode.SquadTournament)
        {
            // Sends the slot chosen by SetRegistration; match_time is 0 when the schedule is
            // empty.
            SocketServerLink.Instance.TournamentRegister(match_time);
        }
    }

    private void OnTournamentInfoOk()
    {
        if (type == BattleMode.SquadTournament)
        {
            SetRegistration();
        }
    }

    /// <summary>
    /// Picks the next tournament slot from ServerData.tournament_schedule, where each entry is HHMM
    /// in UTC, and shows the squad's check-in state.
    /// </summary>
    private void SetRegistration()
    {
        var time = Util.GetUTCUnixTimeMSecs();
        DateTime usrDate = new DateTime(time * TimeSpan.TicksPerMillisecond, DateTimeKind.Utc);  
        var h = usrDate.Hour;
        var m = usrDate.Minute;
        var s = usrDate.Second;

        match_time = 0;
        foreach (var schedule in ServerData.tournament_schedule)
        {
            // With the float comparisons, an entry matches if it is in the current hour with a
            // later minute, or in a later hour. At 14:20 UTC with [1400, 1430, 2000], 1400 fails
            // (0 / 20 is not above 1) and 1430 is taken (30 / 20 = 1.5). At hour 0, sh / h is
            // infinite for any sh above 0.
            var sh = schedule / 100;
            var sm = schedule % 100;
            if (((float)sh / (float)h) == 1 && ((float)sm / (float)m) > 1)
            {
                match_time = schedule;
                break;
            }
            else if (((float)sh / (float)h) > 1)
            {
                match_time = schedule;
                break;
            }
        }
        // When no entry lies later today, the first entry is used.
        if (match_time == 0 && ServerData.tournament_schedule.Count > 0)
        {
            match_time = ServerData.tournament_schedule[0];
        }
        SquadMember squadMember = SAUser.squad_id != 0 ? SAUser.squad.FindMember(SAUser.USER_DB_ID) : null;

        // Check-in is offered only to a squad member with enough status, while the season runs,
        // with no registration or open instance, and when the last enemy result is nonzero or no
        // battles have been played. The fine button covers the case of a zero result after
        // battles.
        checkInButton.SetActive(
            squadMember != null
            && squadMember.status >= ServerData.TERRITORY_BID_MIN_STATUS
            && (Tournament.last_enemy_result != 0 || Tournament.t_battles == 0)
            && SAUser.squad_id != 0
            && Tournament.instance_id == 0
            && Tournament.registration == 0
            && Tournament.season_end != 0
        );
        payFineButton.SetActive(
            squadMember != null
            && squadMember.status >= ServerData.TERRITORY_BID_MIN_STATUS
            && Tournament.last_enemy_result == 0 && Tournament.t_battles != 0
            && SAUser.squad_id != 0
            && Tournament.instance_id == 0
            && Tournament.registration == 0
            && Tournament.season_end != 0);

        if (SAUser.squad_id == 0)
        {
            checkInMessage.text = Localization.GetTranslationForWord(Localization.GetWord("NO_TOURNAMENT"));
            checkInMatchTime.text = string.Empty;
            signUpText.text = string.Empty;
            signUpPlayer.text = string.Empty;
        }
        else if(Tournament.season_end == 0)
        {
            checkInMessage.text = string.Empty;
            checkInMatchTime.text = string.Empty;
            signUpText.text = string.Empty;
            signUpPlayer.text = string.Empty;
        }
        else if (Tournament.registration == 0)
        {
            checkInMessage.text = Localization.GetTranslationForWord(Localization.GetWord("NOT_JOINED_TOURNAMENT"));
            checkInMatchTime.text = string.Empty;
            signUpText.text = string.Empty;
            signUpPlayer.text = string.Empty;
        }
        else if (Tournament.registration > 0 && Tournament.instance_id == 0)
        {
            signUpText.text = Localization.GetTranslationForWord(Localization.GetWord("JOINED_BY_WHO"));
            signUpPlayer.text = Tournament.reg_user_name;
            checkInMessage.text = Localization.GetTranslationForWord(Localization.GetWord("JOINED_TOURNAMENT"));
            // Converts the UTC registration slot to local time using the current UTC offset's
            // hours and minutes, with wrap-around. For example, 2245 at +3:30 gives hour 25 and
            // minute 75, then 26:15, then 2:15.
            int tRegHour = 0;
            int tRegMinute = 0;
            TimeZone localZone = TimeZone.CurrentTimeZone;
            int currentOffset = localZone.GetUtcOffset(DateTime.Now).Hours;
            
            int rH = Tournament.registration / 100;
            int rM = Tournament.registration % 100;
            tRegHour = rH + currentOffset;
            tRegMinute = rM + localZone.GetUtcOffset(DateTime.Now).Minutes;
            if (tRegMinute < 0)
            {
                tRegMinute += 60;
                tRegHour--;
            }
            if (tRegMinute >= 60)
            {
                tRegMinute -= 60;
                tRegHour++;
            }
            if (tRegHour < 0)
            {
                tRegHour = 24 + tRegHour;
            }
            if (tRegHour >= 24)
            {
                tRegHour -= 24;
            }
            // The 12-hour clock is used only for English or Spanish system language with a
            // whole-hour offset from -11 to -3 or 8 to 10. Hour 13 shows "1:05 PM", and hour 0
            // shows "12:05 AM".
            if ((Application.systemLanguage == SystemLanguage.English || Application.systemLanguage == SystemLanguage.Spanish) 
                && (currentOffset >= -11 && currentOffset <= -3 || currentOffset >= 8 && currentOffset <= 10))
            {
                if (tRegHour == 12)
                {
                    checkInMatchTime.text = " " + tRegHour + ":" + string.Format("{0:00}", tRegMinute) + " PM";
                }
                else if (tRegHour > 12)
                {
                    tRegHour = tRegHour - 12;
                    checkInMatchTime.text = " " + tRegHour + ":" + string.Format("{0:00}", tRegMinute) + " PM";
                }
                else if (tRegHour == 0)
                {
                    tRegHour = 12;
                    checkInMatchTime.text = " " + tRegHour + ":" + string.Format("{0:00}", tRegMinute) + " AM";
                }
                else
                {
                    checkInMatchTime.text = " " + tRegHour + ":" + string.Format("{0:00}", tRegMinute) + " AM";
                }
            }
            else
            {
                checkInMatchTime.text = " " + tRegHour + ":" + string.Format("{0:00}", tRegMinute);
            }
        }
        else if (Tournament.registration > 0 && Tournament.instance_id != 0)
        {
            if (Tournament.winner > 0)
            {
                checkInMessage.text = Localization.GetTranslationForWord(Localization.GetWord("BATTLE_ENDED"));
                checkInMatchTime.text = string.Empty;
                signUpText.text = string.Empty;
                signUpPlayer.text = string.Empty;
            }
            else
            {
                checkInMessage.text = Localization.GetTranslationForWord(Localization.GetWord("BATTLE_BEGUN"));
                checkInMatchTime.text = string.Empty;
                signUpText.text = string.Empty;
                signUpPlayer.text = string.Empty;
            }
            
        }
    }

    /// <summary>
    /// The selected card is at Count / 2 - 1, for example index 2 of 6; null is returned before
    /// InitMaps has run or with fewer than 2 cards.
    /// </summary>
    public MenuMapElement CurrentMenuMapElement()
    {
        if (elements == null || elements.Count < 2)
        {
            return null;
        }
        var central_element = elements[(elements.Count / 2) - 1];
        var map_element = central_element.GetComponentInChildren<MenuMapElement>();
        return map_element;
    }

    /// <summary>
    /// While the global block timestamp in milliseconds lies in the future, shows the remaining
    /// whole seconds; integer division drops the fraction.
    /// </summary>
    private void TerritoryBlockTick()
    {
        bool globalBlock = War.ter_block > Util.GetUTCUnixTimeMSecs();
        if (globalBlock)
        {
            var secondsBanRemains = (War.ter_block - Util.GetUTCUnixTimeMSecs()) / 1000L;
            attack_hold.text = Localization.GetTranslationForWordIndex("TERRITORY_BLOCK") + " " + Util.TimeToString((int)secondsBanRemains);
        }
    }

    /// <summary>
    /// Fills the squad war panel for the middle card. Earlier cases take priority: no squad, an
    /// attacking squad, a qualifying winner, qualification in progress, already registered, global
    /// block, and otherwise empty text.
    /// </summary>
    public void UpdateSquadWar()
    {
        var element = CurrentMenuMapElement();
        if (element == null)
        {
            return;
        }
        warBet.text = element.min_bid.ToString();
        // War.territories is indexed directly with the card's territory_id, so the id must exist
        // in that dictionary.
        warMaxBet.text = War.territories[element.territory_id].bid_up.ToString();
        if (element.territory_id > 0)
        {
            WarTerritory territory = War.territories[element.territory_id];
            bool isRegistred = territory.registred;
            int primeTime = territory.next_prime_time;
            int attackerSquadId = territory.attacker_squad_id;
            bool globalBlock = War.ter_block > Util.GetUTCUnixTimeMSecs();
            // The countdown is stopped first, and only the global block case restarts it, so
            // TerritoryBlockTick writes attack_hold only in that state.
            GetComponent<OpenTimer>().Stop();

            if (SAUser.squad_id == 0)
            {
                attack_hold.text = Localization.GetTranslationForWord(Localization.GetWord("NO_SQUAD_WAR"));
                bid_squad.text = string.Empty;
                bidPlayerText.text = string.Empty;
                bidPlayerValue.text = string.Empty;
            }
            else
            if (attackerSquadId != 0)
            {
                attack_hold.text = Localization.GetTranslationForWord(Localization.GetWord("HOLDS_ATTACK"));
                bid_squad.text = territory.attacker_squad_name;
                bidPlayerText.text = string.Empty;
                bidPlayerValue.text = string.Empty;
            }
            else
            if (territory.qualify_winner > 0)
            {
                attack_hold.text = Localization.GetTranslationForWordIndex("PRE_PRIME_TIME");
                bid_squad.text = territory.qualify_winner_name;
                bidPlayerText.text = string.Empty;
                bidPlayerValue.text = string.Empty;
            }
            else
            if (primeTime < WarTerritory.qualification_time && territory.registered_count > 0)
            {
                attack_hold.text = Localization.GetTranslationForWordIndex("QUALIFICATION_TIME");
                bid_squad.text = string.Empty;
                bidPlayerText.text = string.Empty;
                bidPlayerValue.text = string.Empty;
            }
            else
            if (isRegistred)
            {
                attack_hold.text = Localization.GetTranslationForWordIndex("QUALIFICATION_REGISTRED") + " [" + territory.regInfo.squad_name + "] " + territory.regInfo.name;
                bid_squad.text = string.Empty;
                bidPlayerText.text = string.Empty;
                bidPlayerValue.text = string.Empty;
            }
            else
            if (globalBlock)
            {
                GetComponent<OpenTimer>().Reset();
                bid_squad.text = string.Empty;
                bidPlayerText.text = string.Empty;
                bidPlayerValue.text = string.Empty;
            }
            else
            {
                attack_hold.text = string.Empty;
                bid_squad.text = string.Empty;
                bidPlayerText.text = string.Empty;
                bidPlayerValue.text = string.Empty;
            }

            SquadMember squadMember = SAUser.squad_id != 0 ? SAUser.squad.FindMember(SAUser.USER_DB_ID) : null;

            // Squads of the alliance that owns the territory cannot place the max bid.
            bool specialPriviledges = SAUser.squad_id != 0 && territory.owner_squad_id == SAUser.squad.GetAllianceID();
            // The required member status is the higher of the squad's own minimum and the
            // server-wide minimum.
            bool memberStatusLessThenMinSquadBid = squadMember == null 
                || squadMember.status < Math.Max(SAUser.squad.t_min_status, ServerData.TERRITORY_WAR_MIN_STATUS);

            // The max bid is shown only when there is no global block, the member is eligible,
            // nobody is attacking and no qualifier has won, registration is open, and
            // next_prime_time lies between qualification_time and register_start_time.
            betMaxButton.SetActive(
                (!globalBlock)
                && squadMember != null 
                && (!memberStatusLessThenMinSquadBid)
                && specialPriviledges == false
                && attackerSquadId == 0
                && territory.next_prime_time < WarTerritory.register_start_time
                && territory.next_prime_time > WarTerritory.qualification_time
                && territory.can_register
                && territory.qualify_winner == 0
                );
        }
    }

    public void UpdatePlatoon()
    {
        // Inside this method the local type is the PlatoonType of the middle card and hides the
        // BattleMode field of the same name.
        var item = CurrentMenuMapElement();
        if (item == null)
        {
            return;
        }
        warBet.text = item.min_bid.ToString();

        PlatoonType type = PlatoonTournament.types[item.platoon_id];
        bool reg = type.registred;

        // A platoon_id of 0 means the player has no platoon for this type, so the no-platoon
        // message shows and the bet button stays hidden.
        if (type.platoon_id == 0)
        {
            attack_hold.text = Localization.GetTranslationForWord(Localization.GetWord("NO_PLATOON_WAR"));
            bid_squad.text = string.Empty;
            bidPlayerText.text = string.Empty;
            bidPlayerValue.text = string.Empty;
        }
        else
        if (type.qualification_time)
        {
            attack_hold.text = Localization.GetTranslationForWordIndex("PLATOON_TIME");
            bid_squad.text = string.Empty;
            bidPlayerText.text = string.Empty;
            bidPlayerValue.text = string.Empty;
        }
        else
        if (reg)
        {
            attack_hold.text = Localization.GetTranslationForWordIndex("PLATOON_REGISTRED") + " [" + type.platoon.name + "] " + type.platoon.p_reg_user_name;
            bid_squad.text = string.Empty;
            bidPlayerText.text = string.Empty;
            bidPlayerValue.text = string.Empty;
        }
        else
        {
            attack_hold.text = string.Empty;
            bid_squad.text = string.Empty;
            bidPlayerText.text = string.Empty;
            bidPlayerValue.text = string.Empty;
        }

        // Registration is offered only with a platoon, outside qualification time, and when the
        // server allows it.
        betButton.SetActive(
            type.platoon_id != 0
            && !type.qualification_time
            && type.can_register
            );

        // The card refreshes its own platoon details after the panel is updated.
        item.UpdatePlatoon();
    }

    public void SetDailyQuests()
    {
        // Needs more than 4 cards, which means at least 3 templates, before choosing the middle
        // card.
        if (elements == null || elements.Count <= 4)
        {
            return;
        }
        var cur_elements = elements[(elements.Count / 2) - 1];
        LoadGameButton[] loadButtons = cur_elements.GetComponentsInChildren<LoadGameButton>();
        string mapName = null;
        if (loadButtons.Length > 0)
        {
            // Uses the first LoadGameButton's map on the middle card; mapName stays null when the
            // card has none.
            mapName = loadButtons[0].map.ToString();
        }

        dailyQuests.SetDailyQuests(mapName, type);
    }

    private void SetupScales()
    {
        // The reduction factor is 1 - 0.95 = 0.05; only the x component is used for both axes.
        Vector2 clamp = new Vector2(1 - notselectedscale.x, 1 - notselectedscale.y);
        for (int k = 0, maxk = elementscount; k < maxk; k++)
        {
            float p = GetPercentOffsetFromCenter(elements[k]);
            // Scale is 1 - 0.05 * p, so a card half a card from center (p 0.5) gets 0.975.
            elements[k].localScale = new Vector3(1 - (clamp.x) * p, 1 - (clamp.x) * p, elements[k].localScale.z);
            // The darkening overlay's alpha grows with distance, reaching about 175 / 255 ≈ 0.69
            // one card away, and is 0 at center.
            elements[k].GetComponent<MenuMapElement>().darkerFull.color = new Color(selectedcolor.r, selectedcolor.g, selectedcolor.b, notselectedcolor.a * p);
        }
    }

    private float GetPercentOffsetFromCenter(Transform element)
    {
        // Distance from the center marker divided by the card spacing and capped at 1, so one card
        // away or more counts as fully off-center.
        float invNormalize = Vector2.Distance(new Vector2(element.position.x, element.position.y), new Vector2(center.position.x, center.position.y)) / mapsoffest_y;
        if (invNormalize > 1f)
            invNormalize = 1f;
        if (invNormalize < 0f)
            invNormalize = 0f;
        return invNormalize;
    }

    private float GetPercentOffsetFromCenterForEasyGoto(Transform element)
    {
        float invNormalize = Vector2.Distance(new Vector2(element.position.x, element.position.y), new Vector2(center.position.x, center.position.y)) / mapsoffest_y;
        if (invNormalize < 0.75f)
            invNormalize = 0.75f;

        return invNormalize;
    }

    public void SetAddSensetivityViaScreen()
    {
        // Maps the resolution linearly from 1 at 800x400 to 0 at 2560x1600, then clamps to [0.39,
        // 1]. Width 1680 gives -880 / -1760 = 0.5; width 2400 gives about 0.09, which is raised to
        // 0.39; widths below 800 exceed 1 and are capped.
        addSensitivityViaScreen.x = (screenSize.x - maxScreenSize.x) / (minScreenSize.x - maxScreenSize.x);
        addSensitivityViaScreen.y = (screenSize.y - maxScreenSize.y) / (minScreenSize.y - maxScreenSize.y);

        if (addSensitivityViaScreen.x > 1)
        {
            addSensitivityViaScreen.x = 1;
        }
        if (addSensitivityViaScreen.y > 1)
        {
            addSensitivityViaScreen.y = 1;
        }

        if (addSensitivityViaScreen.x < addToAddSensitivityViaScreen.x)
        {
            addSensitivityViaScreen.x = addToAddSensitivityViaScreen.x;
        }
        if (addSensitivityViaScreen.y < addToAddSensitivityViaScreen.y)
        {
            addSensitivityViaScreen.y = addToAddSensitivityViaScreen.y;
        }
    }

    /// <summary>
    /// Loads missing map icons one at a time from asset bundles into ServerData.map_icons, then
    /// platoon icons, then territory and tournament icons. CheckMapImages turns each stored texture
    /// into a card image as it arrives.
    /// </summary>
    private IEnumerator DownloadMapIcons()
    {
        if (isMapIconsLoading)
        {
            yield break;
        }
        isMapIconsLoading = true;

        var mapInfo = ServerData.MapInfoByOrder();
        foreach (var pair in mapInfo)
        {
            var map_name = pair.Key;

            if (ServerData.map_icons.ContainsKey(map_name) == false)
            {
                // Bundle and asset names drop the first three characters of the map name, so every
                // map name must be at least three characters long; a null request skips that icon.
                var request = AssetBundleManager.LoadAssetAsync("environment/map_icon_" + map_name.Substring(3), "map_" + map_name.Substring(3), typeof(Texture2D));
                if (request != null)
                {
                    yield return StartCoroutine(request);
                    Texture2D texture = request.GetAsset<Texture2D>();
                    ServerData.map_icons.Add(map_name, texture);
                    // The texture is already stored in map_icons, so the bundle is unloaded right
                    // after loading its asset.
                    AssetBundleManager.UnloadAssetBundle("environment/map_icon_" + map_name.Substring(3));
                }
            }
        }

        List<PlatoonType> platoon_modes = PlatoonTournament.GetTypes();
        foreach (var mode in platoon_modes)
        {
            var map_name = "platoon_icon_" + mode.type.ToString("D2");
            if (ServerData.map_icons.ContainsKey(map_name) == false)
            {
                // Platoon icons use the same "platoon_icon_NN" key that InitMaps passes to
                // CreateMapImage.
                var request = AssetBundleManager.LoadAssetAsync("platoon/" + map_name, map_name, typeof(Texture2D));
                if (request != null)
                {
                    yield return StartCoroutine(request);
                    Texture2D texture = request.GetAsset<Texture2D>();
                    ServerData.map_icons.Add(map_name, texture);
                    AssetBundleManager.UnloadAssetBundle("platoon/" + map_name);
                }
            }
        }
        yield return DownloadTerritoryIcons();
        isMapIconsLoading = true;
    }

    /// <summary>
    /// Downloads missing territory icons one after another, waiting each frame until the downloader
    /// is idle before starting the next.
    /// </summary>
    private IEnumerator DownloadTerritoryIcons()
    {
        if (isTerritoryIconsLoading)
        {
            yield break;
        }
        isTerritoryIconsLoading = true;
        var territories = War.GetTerritories(BattleMode.SquadWar);
        for (int i = 0; i < territories.Count; i++)
        {
            var item = territories[i];
            if (item.territory_icon == null)
            {
                TerritoryIconDownloader.Instance.Download(item);

                while (TerritoryIconDownloader.Instance.IsLoading())
                {
                    yield return null;
                }
            }
        }

        yield return DownloadTournamentIcon();
        isTerritoryIconsLoading = false;
    }

    /// <summary>
    /// Starts the shared tournament icon download if it is not cached and polls every 0.03 seconds
    /// until the downloader is idle.
    /// </summary>
    private IEnumerator DownloadTournamentIcon()
    {
        if (ServerData.map_icons.ContainsKey("Maptournament") == false)
        {
            MapIconDownloader.Instance.Download("Maptournament");

            while (MapIconDownloader.Instance.IsLoading())
            {
                yield return new WaitForSeconds(0.03f);
            }
        }
    }
}
