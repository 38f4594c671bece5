/*
 * Runs the pre-match loading screen. Awake drops leftovers of earlier games and menus, then Start
 * chains bundle downloads, each completion handler starting the next step: chosen camo, weapon
 * models, default camo, hands, case, enemy, game sounds, weapon sounds, then the level.
 * DownloadLevelBundle either downloads the level bundle or, when the scene is already loadable,
 * goes straight to FindGame. FindGame loads the scene at once for TeamDeathmatch, CompanyClash and
 * Company; otherwise it asks the socket server for a room, creates one when none is found and
 * loads the scene after a successful join. Every loader's error handler forces an app reload, and
 * all steps share the active weapon held in weapon.
 */
using UnityEngine;
using System.Collections;
using AssetBundles;
using UnityEngine.SceneManagement;
using GalreNor.Unity.Utils;

public class Matchmaking : MonoBehaviour
{
	private SocketServer ss;
	
	private int tipIndex;
	private string tipKey;
	public tk2dTextMesh tipText;
	
	public tk2dTextMesh loadingText;
	public tk2dTextMesh stepText;
	public tk2dUIProgressBar progressBar;
	
	// Инициализация бандлов для загрузки
	public LoadingBundle weaponsLoading;
	public LoadingBundle handsLoading;
	public LoadingBundle caseLoading;
	public LoadingBundle enemyLoading;
	public LoadingBundle environmentLoading;
	public LoadingBundle gameSoundLoading;
	public LoadingBundle weaponSoundLoading;
	public LoadingBundle weaponCamoLoading;
	
	public LoadingLevelBundle levelLoading;
	
	private Weapon weapon;

    [SerializeField]
    private GameObject tipImageDefault;

    [SerializeField]
    private TipImage tipImage;

	void Awake()
	{
		SAUser.user_loaded = false;

		// Очищаем модели от остатка предыдущих игр
		foreach (Weapon w in Weapons.weapons)
		{
			// Only the references are cleared; the model objects themselves are not destroyed
			// here.
			if (w.bundleOptions.model != null)
			{
				w.bundleOptions.model = null;
			}
		}
		
		foreach (Helmet h in Helmets.helmets)
		{
			if (h.bundleOptions.model != null)
			{
				h.bundleOptions.model = null;
			}
		}
		
		// Находим активное оружие
		weapon = Weapons.GetActiveWeapon();
		
		// Чистим остаток тюнинга
		foreach (Tunings.TuningBundle t in Tunings.tuningsbundle)
		{
			// Чистим все кроме оружия из игры
			if (t.itemType != weapon.type)
			{			
				// For other item types every texture is destroyed and the list emptied; passing
				// true to DestroyImmediate also permits destroying assets.
				if (t.bundleOptions.tex2D.Count > 0)
				{
					for (int i = 0; i < t.bundleOptions.tex2D.Count; i++)
					{
						if (t.bundleOptions.tex2D[i] != null)
						{
							DestroyImmediate(t.bundleOptions.tex2D[i], true);
						}
					}
				
					t.bundleOptions.tex2D.Clear();
				}
			}
			else
			{
				// For the active weapon type only textures whose name contains its camo name
				// survive; see ClearWeaponCamo.
				this.ClearWeaponCamo(t.bundleOptions);
			}
		}
		
		// Чистим остаток звуков меню
		for (int i = 0; i < Sounds.menu.sounds.Count; i++)
		{
			if (Sounds.menu.sounds[i] != null)
			{
				DestroyImmediate(Sounds.menu.sounds[i], true);
			}
		}
		
		// Clearing after the loop removes the destroyed entries so the list starts empty.
		Sounds.menu.sounds.Clear();

		// Reset to standard first; the CheckInstall callback switches to custom if any installed
		// part reported to it is of type smart.
		HudSkin.current = HudSkin.Skin.standart;
		
		if (weapon != null)
		{
			weapon.CheckInstall((other, stage) => {
				if (other.part == WeaponPart.WeaponPartType.smart)
				{
					HudSkin.current = HudSkin.Skin.custom;
				}
			});
		}

        // Дожидаемся загрузки изображения в окно загрузки

        MatchmakingTips tips = GetComponent<MatchmakingTips>();

        MatchmakingTips.Bundle bundle = tips.Current();

        // The tip image goes to tipImage only if the bundle for the current tip is already cached
        // under the manifest's hash and that hash is valid; otherwise the default image stays
        // visible.
        Hash128 version = ManifestDownloader.Instance.GetHash2(bundle.assetBundle);

        bool isCached = Caching.IsVersionCached(AssetBundleManager.GetAssetBundleBaseDownloadingURL(bundle.assetBundle), version);

        if (isCached && version.isValid)
        {
            tipImage.assetBundle = bundle.assetBundle;
            tipImage.assetName = bundle.assetName;

            tipImageDefault.SetActive(false);
        }
    }

	/// <summary>
	/// Destroys and sets to null every entry that is null or whose name lacks weapon.CamoName. The
	/// list keeps its length, so later readers can meet null slots, and weapon must already be set.
	/// </summary>
	private void ClearWeaponCamo(Tunings.BundleOptions bundle)
	{
		
		for (int i = 0; i < bundle.tex2D.Count; i++)
		{
			// Не чистим камуфляж который нужен для игры
			if (bundle.tex2D[i] == null || !bundle.tex2D[i].name.Contains(this.weapon.CamoName))
			{
				if (bundle.tex2D[i] != null)
				{
					DestroyImmediate(bundle.tex2D[i], true);
				}
				
				bundle.tex2D[i] = null;
			}
		}
	}

	/// <summary>
	/// Used for every loader's OnDownloadError, so any failed download ends in an app reload.
	/// </summary>
	private void OnDownloadError()
	{
		SocketServerLink.GetServer().ForceReloadApp();
	}

	void Start ()
	{
		try
		{
			// If no object is named SocketServer, the null dereference is caught and Start returns
			// before any handler is attached or any download begins.
			ss = GameObject.Find("SocketServer").GetComponent<SocketServer>();
		}
		catch
		{
			Debug.LogError("Socket Server not found");
			return;
		}
		
		ss.OnGameFinded += OnGameFinded;
		ss.OnJoinedToGame += OnJoinedToGame;
		
		weaponsLoading.OnDownloadedGO += OnWeaponsDownloaded;
		weaponsLoading.OnDownloadError += OnDownloadError;
        handsLoading.OnDownloadedGO += OnHandsDownloaded;
        handsLoading.OnDownloadError += OnDownloadError;
        caseLoading.OnDownloadedGO += OnCaseDownloaded;
        caseLoading.OnDownloadError += OnDownloadError;
        enemyLoading.OnDownloadedGO += OnEnemyDownloaded;
        enemyLoading.OnDownloadError += OnDownloadError;
        gameSoundLoading.OnDownloadedAC += OnDownloadedGameSound;
        gameSoundLoading.OnDownloadError += OnDownloadError;
        weaponSoundLoading.OnDownloadedAC += OnDownloadedWeaponSound;
        weaponSoundLoading.OnDownloadError += OnDownloadError;
        weaponCamoLoading.OnDownloadedTex2D += OnWeaponCamoDownloaded;
        weaponCamoLoading.OnDownloadError += OnDownloadError;
        environmentLoading.OnDownloadedGO += OnEnvironmentDownloaded;
        environmentLoading.OnDownloadError += OnDownloadError;
        levelLoading.onDownloadComplete += OnLevelDownloaded;
        levelLoading.OnDownloadError += OnDownloadError;
		
		// Starts the download chain; each handler below triggers the next step.
		this.DownloadWeaponCamo();
		
		ShowTipOfTheDay ();
	}

	/// <summary>
	/// Shows the text of the stored tip, then advances the persisted index with Next. It then
	/// starts loading the image of the new current tip, the one Awake checks the cache for on the
	/// next loading screen.
	/// </summary>
	private void ShowTipOfTheDay ()
	{
        MatchmakingTips tips = GetComponent<MatchmakingTips>();

        MatchmakingTips.Bundle bundle;

        bundle = tips.Current();

        tips.Next();

        tipKey = bundle.word;

        tipText.text = Localization.GetTranslationForWord (Localization.GetWord (tipKey));

        bundle = tips.Current();
        
        if ( ServerData.LOAD_TIPS_IMAGE ){
            AssetBundleManager.LoadAssetAsync(bundle.assetBundle, bundle.assetName, typeof(Texture2D));
        }
    }
	
	
	
	
	/// <summary>
	/// These three modes load the scene without a room search; OnJoinedToGame skips them on success
	/// and sends them back to the menu on failure.
	/// </summary>
	private void FindGame(string map)
	{
		ServerData.MapInfo mapInfo = ServerData.GetMap(map);
		
		if (SniperArena.battle_mode == (int)SniperArena.BattleMode.TeamDeathmatch ||
			SniperArena.battle_mode == (int)SniperArena.BattleMode.CompanyClash ||
			SniperArena.battle_mode == (int)SniperArena.BattleMode.Company)
		{
			StartCoroutine("LoadLevel");
		}
		else
		{
			ss.FindGameRoom(mapInfo.id, SniperArena.battle_mode);
		}
	}
	
	/// <summary>
	/// A failed search creates a room for the same map and mode; success is not handled here.
	/// </summary>
	private void OnGameFinded(bool isSuccess)
	{
		if (!isSuccess)
		{
			if (SniperArena.APP_DEBUGMODE)
			{
				Debug.Log ("Try to create game");
			}
			
			ServerData.MapInfo mapInfo = ServerData.GetMap(SniperArena.gametoload);

			ss.CreateGameRoom(mapInfo.id, SniperArena.battle_mode);
		}
	}
	
	private void OnJoinedToGame(bool isSuccess)
	{
		if (isSuccess)
		{
			if (SniperArena.APP_DEBUGMODE)
			{
				Debug.Log ("Start loading level");
			}
			
			if (SniperArena.battle_mode != (int)SniperArena.BattleMode.TeamDeathmatch &&
				SniperArena.battle_mode != (int)SniperArena.BattleMode.CompanyClash &&
				SniperArena.battle_mode != (int)SniperArena.BattleMode.Company)
			{
				// The three direct-load modes already started LoadLevel in FindGame.
				StartCoroutine("LoadLevel");
			}
		}
		else
		{
			// Failed joins in the three direct-load modes return to the Menu scene; other modes
			// search for a room again.
			if (SniperArena.battle_mode == (int)SniperArena.BattleMode.TeamDeathmatch ||
				SniperArena.battle_mode == (int)SniperArena.BattleMode.CompanyClash ||
				SniperArena.battle_mode == (int)SniperArena.BattleMode.Company)
			{
				SceneManager.LoadScene("Menu");
			}
			else
			{
				ServerData.MapInfo mapInfo = ServerData.GetMap(SniperArena.gametoload);
				ss.FindGameRoom(mapInfo.id, SniperArena.battle_mode);
			}
		}
	}
	
	/// <summary>
	/// Loads the level scene asynchronously and mirrors async.progress on the progress bar each
	/// frame, setting it to 1 once isDone is true.
	/// </summary>
	IEnumerator LoadLevel()
	{
		string level = ServerData.LevelName(SniperArena.gametoload);
		
		AsyncOperation async = SceneManager.LoadSceneAsync(level);
		
		loadingText.text = Localization.GetTranslationForWord (Localization.GetWord ("LOADING_GAME"));
		
		do
		{
			progressBar.Value = async.progress;
			yield return 0;
		}
		while (!async.isDone);
		
		progressBar.Value = 1;
		
		async = null;
	}
	
	/// <summary>
	/// DownloadWeapons runs on DownloadComplete and unsubscribes itself, so this first camo request
	/// triggers the weapon step once.
	/// </summary>
	private void DownloadWeaponCamo()
	{
		this.loadingText.text = Localization.GetTranslationForWord(Localization.GetWord("CAMO_LOADING"));
		this.loadingText.Commit();
		
		WeaponCamoDownloader.Instance.DownloadComplete += DownloadWeapons;
		WeaponCamoDownloader.Instance.DownloadCamo(weapon.type, weapon.camo_type);
	}

    /// <summary>
    /// Swaps the DownloadComplete handler from DownloadWeapons to DownloadHands before requesting
    /// camo 0, so finishing this download moves the chain on to hands rather than weapons again.
    /// </summary>
    private void DownloadDefaultCamo()
    {
        this.loadingText.text = Localization.GetTranslationForWord(Localization.GetWord("CAMO_LOADING"));
        this.loadingText.Commit();

        WeaponCamoDownloader.Instance.DownloadComplete -= DownloadWeapons;
        WeaponCamoDownloader.Instance.DownloadComplete += DownloadHands;

        WeaponCamoDownloader.Instance.DownloadCamo(weapon.type, 0);
    }
	
	private void DownloadWeapons()
	{
		WeaponCamoDownloader.Instance.DownloadComplete -= DownloadWeapons;
		
		loadingText.text = Localization.GetTranslationForWord (Localization.GetWord ("LOADING_GAMEWEAPONS"));
		loadingText.Commit();
		
		LoadingBundle.FormData formData = new LoadingBundle.FormData()
		{
			label = "weaponName",
			value = weapon.name,
		};
		
		LoadingBundle.FormData[] formDatas = new LoadingBundle.FormData[] { formData };
		
		// The bundle path is gameweapons/ plus the weapon name in lower case, and the version is
		// the manifest hash for that same path.
		weaponsLoading.formData = "gameweapons/" + weapon.name.ToLower();
		weaponsLoading.version = ManifestDownloader.Instance.GetHash("gameweapons/" + weapon.name.ToLower());
		weaponsLoading.Download();
	}

    /// <summary>
    /// Picks the first camo texture whose name contains the current camo tuning's name and puts it
    /// into _MainTex of every renderer under WeaponPart-tagged models, skipping objects whose name
    /// contains Charger. With no match nothing is changed, and each model is still kept across
    /// scene loads.
    /// </summary>
    private void SetupTexture()
    {
        Texture texture = null;

        Tunings.BundleOptions camoBundle = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, weapon.type, weapon.camo_type);
        Tunings.Tuning tuning = Tunings.GetTuning(Tunings.TuningGroups.WeaponCamo, weapon.type, weapon.camo_type);

        foreach (Texture2D tex in camoBundle.tex2D)
        {
            if (tex.name.Contains(tuning.name))
            {
                texture = tex;
                break;
            }
        }

        foreach (GameObject go in weapon.bundleOptions.gameModel)
        {
            DontDestroyOnLoad(go);

            if (go.tag == "WeaponPart")
            {
                Renderer[] renderers = go.GetComponentsInChildren<Renderer>();

                foreach (Renderer renderer in renderers)
                {
                    if (renderer.material != null && texture != null && !renderer.gameObject.name.Contains("Charger"))
                    {
                        renderer.material.SetTexture("_MainTex", texture);
                    }
                }
            }
        }
    }

	private void DownloadHands()
	{
		loadingText.text = Localization.GetTranslationForWord (Localization.GetWord ("LOADING_GAMEHANDS"));
		loadingText.Commit();
		
		LoadingBundle.FormData formData = new LoadingBundle.FormData()
		{
			label = "handsName",
			value = "Military",
		};
		
		LoadingBundle.FormData[] formDatas = new LoadingBundle.FormData[] { formData };
		
		handsLoading.formData = "hands/military";
		handsLoading.version = ManifestDownloader.Instance.GetHash("hands/military");
		handsLoading.Download();
	}
	
	private void DownloadCase()
	{
		loadingText.text = Localization.GetTranslationForWord (Localization.GetWord ("LOADING_GAMECASE"));
		loadingText.Commit();
		
		LoadingBundle.FormData formData = new LoadingBundle.FormData()
		{
			label = "caseName",
			value = "Case",
		};
		
		LoadingBundle.FormData[] formDatas = new LoadingBundle.FormData[] { formData };
		
		caseLoading.formData = "case/case";
		caseLoading.version = ManifestDownloader.Instance.GetHash("case/case");
		caseLoading.Download();
	}
	
	private void DownloadEnemy()
	{
		this.loadingText.text = Localization.GetTranslationForWord(Localization.GetWord("LOADING_GAMEENEMY"));
		
		LoadingBundle.FormData formData = new LoadingBundle.FormData()
		{
			label = "enemyName",
			value = "Enemy",
		};
		
		LoadingBundle.FormData[] formDatas = new LoadingBundle.FormData[] { formData };
		
		enemyLoading.formData = "enemy/enemy";
		enemyLoading.version = ManifestDownloader.Instance.GetHash("enemy/enemy");
		enemyLoading.Download();
	}
	
	private void DownloadGameSound()
	{
		this.loadingText.text = Localization.GetTranslationForWord(Localization.GetWord("LOADING_GAMESOUNDS"));
		loadingText.Commit();
		
		LoadingBundle.FormData formData = new LoadingBundle.FormData()
		{
			label = "soundName",
			value = "GameSounds",
		};
		
		LoadingBundle.FormData[] formDatas = new LoadingBundle.FormData[] { formData };
		
		gameSoundLoading.formData = "sounds/game_sounds";
		gameSoundLoading.version = ManifestDownloader.Instance.GetHash("sounds/game_sounds");
		gameSoundLoading.Download();
	}
	
	private void DownloadWeaponSound()
	{
		this.loadingText.text = Localization.GetTranslationForWord(Localization.GetWord("LOADING_WEAPONSOUNDS"));
		loadingText.Commit();
		
		LoadingBundle.FormData formData = new LoadingBundle.FormData()
		{
			label = "soundName",
			value = "WeaponSounds",
		};
		
		LoadingBundle.FormData[] formDatas = new LoadingBundle.FormData[] { formData };
		
		weaponSoundLoading.formData = "sounds/weapon_sounds";
		weaponSoundLoading.version = ManifestDownloader.Instance.GetHash("sounds/weapon_sounds");
		weaponSoundLoading.Download();
	}
	
	private void OnEnvironmentDownloaded(System.Collections.Generic.List<GameObject> gameobjects)
	{
		// Only Map04 stores the downloaded object as the map prefab; for every map the first
		// object is still kept across scene loads and deactivated.
		switch (SniperArena.gametoload)
		{
			case "Map04":
				GameEnvironment.environmentGame.mapPrefab = gameobjects[0];
				break;
			default:
				Debug.Log("Skip");
				break;
		}
		
		DontDestroyOnLoad(gameobjects[0]);
		
		gameobjects[0].SetActive(false);
		
		DownloadLevelBundle();
	}
	
	private void DownloadLevelBundle()
	{
		this.loadingText.text = Localization.GetTranslationForWord(Localization.GetWord("LOADING_GAMEMAP"));
		
		this.levelLoading.zendActionName = "/index/getgameenvironment";
		// gametoload minus its first three characters forms the bundle name, so Map04 becomes
		// environment/level_04.
		this.levelLoading.formData = "environment/level_" + SniperArena.gametoload.Substring(3, SniperArena.gametoload.Length - 3);
		this.levelLoading.version = ServerData.GetMap(SniperArena.gametoload).GetBundleVersion();
		
        int build_ver = 109;
        // A map whose extracted build version exceeds 109 is downloaded even when its scene is in
        // the build, unless the user has fewer battles than NEWBIE_MAP_COUNTER. For example, build
        // version 110 with enough battles forces the download.
        bool map_to_small = ServerData.GetMap(SniperArena.gametoload).ExtractBuildVersion() > build_ver;

        if (map_to_small && SAUser.battles_counter < ServerData.NEWBIE_MAP_COUNTER)
        {
            map_to_small = false;
        }

        // Scenes already loadable locally skip the bundle download and go straight to matchmaking.
        if (Application.CanStreamedLevelBeLoaded(ServerData.LevelName(SniperArena.gametoload)) && !map_to_small)
        {
            FindGame(SniperArena.gametoload);
        }
        else
        {
            this.levelLoading.DownloadLevel();
        }
	}
	
	private void OnLevelDownloaded()
	{
		FindGame(SniperArena.gametoload);
	}
	
	/// <summary>
	/// Last sound step; the level bundle is resolved next.
	/// </summary>
	private void OnDownloadedWeaponSound(System.Collections.Generic.List<AudioClip> audioClips)
	{
		Sounds.weapon.sounds = audioClips;
		
		DownloadLevelBundle();
	}
	
	private void OnDownloadedGameSound(System.Collections.Generic.List<AudioClip> audioClips)
	{
		Sounds.game.sounds = audioClips;
		
		DownloadWeaponSound();
	}
	
	/// <summary>
	/// Assigns prefabs by name, testing lying, then sit, then stand, so a name matching several
	/// gets only the first. Every object, matched or not, is kept across scene loads.
	/// </summary>
	private void OnEnemyDownloaded(System.Collections.Generic.List<GameObject> gameobjects)
	{
		foreach (GameObject go in gameobjects)
		{
			if (go.name.Contains("Enemy_Lying"))
			{
				SniperArena.ResetShaderPrefab(go);
				EnemyCharacter.enemy.lyingPrefab = go;
			}
			else if (go.name.Contains("Enemy_Sit"))
			{
				SniperArena.ResetShaderPrefab(go);
				EnemyCharacter.enemy.sitPrefab = go;
			}
			else if (go.name.Contains("Enemy_Stand"))
			{
				SniperArena.ResetShaderPrefab(go);
				EnemyCharacter.enemy.standPrefab = go;
			}
			
			DontDestroyOnLoad(go);
		}
		
		DownloadGameSound();
	}
	
	/// <summary>
	/// Only the first downloaded object is used, as the weapon's case model; it is hidden and kept
	/// across scene loads.
	/// </summary>
	private void OnCaseDownloaded(System.Collections.Generic.List<GameObject> gameobjects)
	{
		SniperArena.ResetShader(gameobjects[0]);
		
		weapon.bundleOptions.caseModel = gameobjects[0];

		DontDestroyOnLoad(gameobjects[0]);
		
		gameobjects[0].SetActive(false);
		
		DownloadEnemy();
	}
	
	/// <summary>
	/// Handled like the case: the first object becomes the hands model, hidden and kept across
	/// loads, then the case download starts.
	/// </summary>
	private void OnHandsDownloaded(System.Collections.Generic.List<GameObject> gameobjects)
	{
		SniperArena.ResetShader(gameobjects[0]);
		
		Hands.hands.model = gameobjects[0];
		
		DontDestroyOnLoad(gameobjects[0]);
		
		gameobjects[0].SetActive(false);
		
		DownloadCase();
	}
	
	/// <summary>
	/// Stores the weapon models and applies the camo via SetupTexture, then hides each model and
	/// keeps it across scene loads.
	/// </summary>
	private void OnWeaponsDownloaded(System.Collections.Generic.List<GameObject> gameobjects)
	{
		weapon.bundleOptions.gameModel = gameobjects;
        
        this.SetupTexture();

		foreach (GameObject go in weapon.bundleOptions.gameModel)
		{
			SniperArena.ResetShader(go);
			
			DontDestroyOnLoad(go);

			go.SetActive(false);
			
			if (go.tag == "WeaponPart")
			{
				Tunings.BundleOptions camobundle = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, weapon.type);
				
				if (go.GetComponent<Renderer>() != null && go.GetComponent<Renderer>().material != null)
				{
					Texture weaponTexture = new Texture();
					
					foreach (Texture2D tex in camobundle.tex2D)
					{
						if (tex == null) continue;
						
						if (tex.name.Contains(this.weapon.CamoName))
						{
							weaponTexture = tex;
						
							break;
						}
					}
					
					// Each renderer visited here and in the child handler below overwrites
					// weapon.noCamoTexture with its current _MainTex, so the last one visited
					// wins.
					this.weapon.noCamoTexture = go.GetComponent<Renderer>().material.GetTexture("_MainTex");
				}

                GameObjectUtil.ChildHandler ch = (GameObject gobj) =>
                {
                    if (gobj.GetComponent<Renderer>() != null && gobj.GetComponent<Renderer>().material != null)
                    {
                        Texture weaponTexture = new Texture();

                        foreach (Texture2D tex in camobundle.tex2D)
                        {
                            if (tex == null) continue;

                            if (tex.name.Contains(this.weapon.CamoName))
                            {
                                weaponTexture = tex;

                                break;
                            }
                        }

                        this.weapon.noCamoTexture = gobj.GetComponent<Renderer>().material.GetTexture("_MainTex");
                    }
                };
				
				GameObjectUtil.IterateChildren(go, ch, true);
			}
		}
		
		// Camo 0 is downloaded next; its completion leads to DownloadHands.
		this.DownloadDefaultCamo();
	}
	
	/// <summary>
	/// Replaces the camo texture list for the weapon type with the download, then prunes every
	/// texture not matching the chosen camo before moving on to the weapon models.
	/// </summary>
	private void OnWeaponCamoDownloaded(System.Collections.Generic.List<Texture2D> objects)
	{
		Tunings.BundleOptions camoBundle = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, weapon.type);
		
		camoBundle.tex2D = objects;
		
		this.ClearWeaponCamo(camoBundle);
		
		DownloadWeapons();
	}

	/// <summary>
	/// Only the socket server handlers are removed; ss is null if the lookup in Start failed.
	/// </summary>
	void OnDestroy()
	{
		if (ss != null)
		{
			ss.OnGameFinded -= OnGameFinded;
			ss.OnJoinedToGame -= OnJoinedToGame;
		}
	}
}
