/*
 * Runs one stack of menus and the animated transition between them. SetNextmenu records a target,
 * locks UI input and starts a state machine that Update advances each frame. Change may redirect
 * the target, and Hiding widens a mask until the old menu's elements are swapped for the new
 * one's. Showing slides the mask across, and Reset pushes the new menu or pops on a back step,
 * then unlocks input. history and historyArgs are parallel lists indexed by pose, and listeners
 * follow each phase through the OnMenu delegates. Back presses pass through OnGoBack handlers, and
 * any of them can cancel the step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuNavigator : MonoBehaviour
{
	#region Constants

	/// <summary>
	/// Transition phases in the order Update walks them: Idle, Change, Hiding, Showing, Reset, then
	/// Idle again.
	/// </summary>
	public enum States
	{
		Idle,
		Change,
		Hiding,
		Showing,
		Reset
	}

	#endregion

	#region Delegates

	public delegate void OnMenuDgt(MenuElements element);
	/// <summary>
	/// A back handler returns false to cancel the back step; see OnBackBtn.
	/// </summary>
	public delegate bool OnMenuBack (MenuElements element);

	#endregion

	#region Variables

	public OnMenuDgt OnMenuShowed;
	public OnMenuDgt OnMenuHide;
	public OnMenuDgt OnMenuHided;
	public OnMenuDgt OnMenuShow;

	public OnMenuBack OnGoBack;

	/// <summary>
	/// Target of the transition in progress. SetNextmenu sets it, Change may replace it, and Reset
	/// clears it to null.
	/// </summary>
	[HideInInspector]
	public MenuElements nextMenu;

	public Transform topMenu;
	/// <summary>
	/// Index of the current menu in history and historyArgs; GetCurrentMenu returns history[pose].
	/// </summary>
	public int pose = 0;
	public List<MenuElements> history;
	public List<Dictionary<string, object>> historyArgs =  new List<Dictionary<string, object>>();
	public GameObject cartButton;
	public float speed;
	public tk2dUIMask mask;
	
	/// <summary>
	/// SmoothDamp velocity slots: 0 mask width, 1 mask x, 2 and 3 bottom bar out and in, 4 to 6
	/// hide scale, 7 to 9 show scale, 10 topMenu y. SetNextmenu zeroes them so each transition
	/// starts from rest.
	/// </summary>
	private float[] velo = new float[11];
	
	public Transform backgroundClassic;
	public tk2dUIItem backBtn;
	
	public GameObject confirmDialogPrefab;
	
	private States _state;
	/// <summary>
	/// Callbacks fire only when the value actually changes. Entering Showing reports nextMenu
	/// through OnMenuShow, and entering Hiding reports the outgoing menu through OnMenuHide.
	/// </summary>
	public States state
	{
		set
		{
			if(_state != value)
			{
				_state = value;

				if(_state == States.Showing)
				{
					if(OnMenuShow != null)
					{
						OnMenuShow(nextMenu);
					}
				}
				else if(_state == States.Hiding)
				{
					//History[Pose] is OLD menu
					if(OnMenuHide != null)
					{
						OnMenuHide(history[pose]);
					}
				}
			}
		}
		get
		{
			return _state;
		}
	}

	/// <summary>
	/// Set by OnBackBtn so that Reset pops history instead of pushing, and so that Change sends a
	/// CreateSquadMenu redirect to MainMenu.
	/// </summary>
	private bool isBack = false;

	/// <summary>
	/// Last MenuNavigator to run Awake; Instance() returns it.
	/// </summary>
	private static MenuNavigator instance;

	#endregion
	
	#region Common

	void Start ()
	{
		// Gives the menu at pose 0 an args entry in historyArgs.
		historyArgs.Add(new Dictionary<string, object>());
		backBtn.OnClick += OnBackBtn;
		CheckCartButtonVisibility();
	}

	/// <summary>
	/// This method only switches the cart button on. The button must be inactive, and the current
	/// menu must not be a shop or battle results menu. In the editor and on other platforms it
	/// shows at once. On iOS or Android it waits until SAAndroidBilling exists and reports
	/// isInited. Update calls this on every idle frame, so the button appears once billing is
	/// ready.
	/// </summary>
	private void CheckCartButtonVisibility()
	{
		if(cartButton != null && history[pose].name != "ShopMenu" && history[pose].name != "ShopBaseMenu" && history[pose].name != "ShopBoxMenu" && history[pose].name != "BattleResultsMenu" && !cartButton.activeSelf)
		{
			if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
			{
				cartButton.SetActive(true);
			}
			else if(NativePlugin.IsIOS() || NativePlugin.IsAndroid())
			{
				if(SAAndroidBilling.Instance == null)
				{
					return;
				}

				if(SAAndroidBilling.Instance.isInited)
				{
					cartButton.SetActive(true);
				}
			}
			else
			{
				cartButton.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Acts only while Idle. If there is a previous entry, the OnGoBack handlers are asked in order
	/// with the current menu, and the first false return aborts. Otherwise the previous menu is
	/// requested with its stored args and isBack is set so Reset pops. With nothing behind, it
	/// opens the exit dialog except on iOS and web.
	/// </summary>
	public void OnBackBtn()
	{
		if(state == States.Idle)
		{
			if(pose - 1 >= 0)
			{
				//BACK Available
				MenuElements menu = history[pose - 1];
				var args = historyArgs[pose - 1];
				if (OnGoBack != null) {
					// Each handler is invoked separately so every return value is checked;
					// invoking the delegate directly would yield only the last one.
					foreach(OnMenuBack d in OnGoBack.GetInvocationList()){
						var breaker = d(history[pose]);
						if(!breaker) return;
					}
				}

				SetNextmenu(menu, args);

				isBack = true;

				Sounds.menu.PlaySound("click_back");
				// Needs GameObjects named SquadMenu and WarNodesMenu in the scene.
				MenuElements squadMenu = GameObject.Find("SquadMenu").GetComponent<MenuElements>();
				
				// Going back from a squad view to a squad view restores the earlier squad, then
				// clears prev_squadID so this happens once.
				if(menu == squadMenu && history[pose] == squadMenu && MenuSquad.prev_squadID != 0)
				{
					MenuSquad.squadID = MenuSquad.prev_squadID;
					MenuSquad.prev_squadID = 0;
				}

				MenuElements warNodesMenu = GameObject.Find("WarNodesMenu").GetComponent<MenuElements>();
				WarNodesMenu wnm = warNodesMenu.elements[0].GetComponent<WarNodesMenu>();
				string word_tournament = Localization.GetTranslationForWord(Localization.GetWord("TOURNAMENT_SLIDER"));
				// Returning to WarNodesMenu while its territory label shows the translated
				// tournament word sets its tournament flag again.
				if(menu == warNodesMenu && wnm.territory_name.text == word_tournament)
				{
					wnm.is_tournament = true;
				}
			}
			else
			{
				//In normal situation , this must never appear
				if(SniperArena.APP_DEBUGMODE)
				{
					Debug.LogWarning("Pose equal -1 Oops");
				}

				if (NativePlugin.IsIOS() || NativePlugin.IsWeb())
					return;

				StartCoroutine(DoExitDialog());
			}
		}
	}

	/// <summary>
	/// Display confirm Exit dialog.
	/// </summary>
	private IEnumerator DoExitDialog()
	{
		yield return new WaitForEndOfFrame();

		ConfirmDialog confirmDialog = CreateConfirmDialog(Localization.GetTranslationForWord(Localization.GetWord("CONFIRM_DIALOG_HEADER")), 
		                                                                  Localization.GetTranslationForWord(Localization.GetWord("EXIT_GAME_MESSAGE")));
		// Confirming disconnects the game session and the server link before quitting.
		confirmDialog.yesbutton.OnClick += delegate {
			SocketServerLink.Instance.DisconnectGame();
			SocketServerLink.Instance.Disconnect();
			Application.Quit();
		};

		// Escape while the dialog is open confirms it, so a second back press quits.
		confirmDialog.OnUpdate += delegate()
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				confirmDialog.yesbutton.SimulateClick();
			}
		};

		confirmDialog.Show();
	}

	public MenuElements GetCurrentMenu()
	{
		return history[pose];
	}

	/// <summary>
	/// Runs once per frame during a transition. With toOff, the bar eases toward y -275; at or
	/// below -250 it snaps there and is deactivated. Otherwise the bar is activated and eases
	/// toward 0, snapping to 0 from -25 upward.
	/// </summary>
	private void SwitchBottomMenu(Transform trs, bool toOff)
	{
		if(toOff)
		{
			trs.localPosition = new Vector3(trs.localPosition.x , Mathf.SmoothDamp(trs.localPosition.y , -275f , ref velo[2] , speed * Time.deltaTime) , trs.localPosition.z);
			
			if(-250f >= trs.localPosition.y)
			{
				trs.localPosition = new Vector3(trs.localPosition.x , -275f , trs.localPosition.z);
				trs.gameObject.SetActive(false);
			}
		}
		else
		{
			if(!trs.gameObject.activeSelf)
			{
				trs.gameObject.SetActive(true);
			}
			
			trs.localPosition = new Vector3(trs.localPosition.x , Mathf.SmoothDamp(trs.localPosition.y , 0 , ref velo[3] , speed * Time.deltaTime) , trs.localPosition.z);
			
			if(trs.localPosition.y >= -25f)
			{
				trs.localPosition = new Vector3(trs.localPosition.x , 0f , trs.localPosition.z);
			}
		}
	}

	void Update ()
	{
		// Change and Hiding run in the same frame, as can the last Showing frame and Reset,
		// because these are separate checks rather than one else-if chain.
		if(state != States.Idle)
		{
			if(state == States.Change)
			{
				// If the player already has a squad, a CreateSquadMenu request is redirected to
				// MainMenu on a back step and to SquadMenu otherwise, provided that sibling
				// exists.
				if(nextMenu.name == "CreateSquadMenu" && SAUser.squad != null)
				{
					string sName;
					if(isBack)
					{
						sName = "MainMenu";
					}
					else
					{
						sName = "SquadMenu";
					}
					Transform tmp = transform.parent.FindChild(sName);
					if(tmp != null && tmp.GetComponent<MenuElements>() != null)
					{
						nextMenu = tmp.GetComponent<MenuElements>();
					}
				}
				state = States.Hiding;
			}
			
			if(state == States.Hiding)
			{
				// The mask widens toward 3100 and counts as covering once it passes 3050. Only
				// then are the old menu's elements and background hidden and the new one's shown.
				mask.size.x = Mathf.SmoothDamp(mask.size.x , 3100f , ref velo[0] , speed * Time.deltaTime);
				
				if(mask.size.x >= 3050f)
				{
					mask.size.x = 3100f;
					
					if(OnMenuHided != null)
					{
						OnMenuHided(history[pose]);
					}

					foreach(Transform trans in history[pose].elements)
					{
						trans.gameObject.SetActive(false);
					}
					history[pose].background.gameObject.SetActive(false);
					
					foreach(Transform trans in nextMenu.elements)
					{
						trans.gameObject.SetActive(true);
					}
					nextMenu.background.gameObject.SetActive(true);

					// Menus with 3D previews, chosen by name, get their objects snapped to
					// hideScale at the swap; these menus must carry MenuPreview3dObjects.
					if(history[pose].name == "PreviewMenu" || history[pose].name == "ArmoryWeaponMenu" || 
					   history[pose].name == "ArmoryHelmetsMenu" || history[pose].name == "ProfileMenu" ||
					   history[pose].name == "UpgradeMenu" || history[pose].name == "UpgradeHelmetsMenu" ||
					   history[pose].name == "CamouflagesWeaponMenu")
					{
						MenuPreview3dObjects preview = history[pose].GetComponent<MenuPreview3dObjects>();
						foreach(MenuPreview3dObjects.PreviewElement3D preElement in preview.elements)
						{
							preElement.obj.localScale = new Vector3(preElement.hideScale.x, 
							                                        preElement.hideScale.y,
							                                        preElement.hideScale.z);
						}
					}

					state = States.Showing;
				}
				
				mask.Build();

				// Until the swap, the outgoing preview objects shrink toward hideScale with half
				// the smooth time the mask uses.
				if(history[pose].name == "PreviewMenu" || history[pose].name == "ArmoryWeaponMenu" || 
				   history[pose].name == "ArmoryHelmetsMenu" || history[pose].name == "ProfileMenu" ||
				   history[pose].name == "UpgradeMenu" || history[pose].name == "UpgradeHelmetsMenu" ||
				   history[pose].name == "CamouflagesWeaponMenu")
				{
					MenuPreview3dObjects preview = history[pose].GetComponent<MenuPreview3dObjects>();
					foreach(MenuPreview3dObjects.PreviewElement3D preElement in preview.elements)
					{
						preElement.obj.localScale = new Vector3(Mathf.SmoothDamp(preElement.obj.localScale.x, preElement.hideScale.x, ref velo[4], speed * Time.deltaTime * 0.5f ), 
						                                        Mathf.SmoothDamp(preElement.obj.localScale.y, preElement.hideScale.y, ref velo[5], speed * Time.deltaTime * 0.5f),
						                                        Mathf.SmoothDamp(preElement.obj.localScale.z, preElement.hideScale.z, ref velo[6], speed * Time.deltaTime * 0.5f));
					}
				}

				// A menu with an empty name moves topMenu up toward y 190, and leaving such a menu
				// brings it back toward 0.
				if(nextMenu.name == string.Empty)
				{
					topMenu.localPosition = new Vector3(topMenu.localPosition.x , Mathf.SmoothDamp(topMenu.localPosition.y , 190f , ref velo[10] , speed * Time.deltaTime) , topMenu.localPosition.z);
				}
				
				if(history[pose].name == string.Empty)
				{
					topMenu.localPosition = new Vector3(topMenu.localPosition.x , Mathf.SmoothDamp(topMenu.localPosition.y , 0 , ref velo[10] , speed * Time.deltaTime) , topMenu.localPosition.z);
				}
				
				// During hiding the outgoing bottom bar slides out whatever the next menu has; the
				// next menu's bar slides in during Showing.
				if(nextMenu.bottomMenu != null)
				{
					if(history[pose].bottomMenu != null)
					{
						SwitchBottomMenu(history[pose].bottomMenu , true);
					}
				}
				else
				{
					if(history[pose].bottomMenu != null)
					{
						SwitchBottomMenu(history[pose].bottomMenu , true);
					}
				}
			}
			else if(state == States.Showing)
			{
				// The mask slides right toward x 1550. Once it passes 1500, it jumps back to -1550
				// and Reset begins.
				mask.transform.localPosition = new Vector3(Mathf.SmoothDamp(mask.transform.localPosition.x , 1550f , ref velo[1] , speed * Time.deltaTime) , mask.transform.localPosition.y , mask.transform.localPosition.z);
				
				if(mask.transform.localPosition.x >= 1500f)
				{
					mask.transform.localPosition = new Vector3(-1550f , mask.transform.localPosition.y , mask.transform.localPosition.z);
					state = States.Reset;
				}

				mask.Build();

				if(nextMenu.name == "PreviewMenu" || nextMenu.name == "ArmoryWeaponMenu" || 
				   nextMenu.name == "ArmoryHelmetsMenu" || nextMenu.name == "ProfileMenu" ||
				   nextMenu.name == "UpgradeMenu" || nextMenu.name == "UpgradeHelmetsMenu" ||
				   nextMenu.name == "CamouflagesWeaponMenu")
				{
					MenuPreview3dObjects preview = nextMenu.GetComponent<MenuPreview3dObjects>();
					foreach(MenuPreview3dObjects.PreviewElement3D preElement in preview.elements)
					{
						preElement.obj.localScale = new Vector3(Mathf.SmoothDamp(preElement.obj.localScale.x, preElement.showScale.x, ref velo[7], speed * Time.deltaTime * 0.5f), 
						                                        Mathf.SmoothDamp(preElement.obj.localScale.y, preElement.showScale.y, ref velo[8], speed * Time.deltaTime * 0.5f),
						                                        Mathf.SmoothDamp(preElement.obj.localScale.z, preElement.showScale.z, ref velo[9], speed * Time.deltaTime * 0.5f));
					}
				}
				
				if(nextMenu.name == string.Empty)
				{
					topMenu.localPosition = new Vector3(topMenu.localPosition.x , Mathf.SmoothDamp(topMenu.localPosition.y , 190f , ref velo[10] , speed * Time.deltaTime) , topMenu.localPosition.z);
				}
				
				if(history[pose].name == string.Empty)
				{
					topMenu.localPosition = new Vector3(topMenu.localPosition.x , Mathf.SmoothDamp(topMenu.localPosition.y , 0 , ref velo[10] , speed * Time.deltaTime) , topMenu.localPosition.z);
				}
				
				if(nextMenu.bottomMenu != null)
				{
					SwitchBottomMenu(nextMenu.bottomMenu , false);
				}
			}
			
			if(state == States.Reset)
			{
				// Reset snaps every eased value to its final target, so no partial SmoothDamp
				// result is left.
				if(nextMenu.name == "PreviewMenu" || nextMenu.name == "ArmoryWeaponMenu" || 
				   nextMenu.name == "ArmoryHelmetsMenu" || nextMenu.name == "ProfileMenu" ||
				   nextMenu.name == "UpgradeMenu" || nextMenu.name == "UpgradeHelmetsMenu" ||
				   nextMenu.name == "CamouflagesWeaponMenu")
				{
					MenuPreview3dObjects preview = nextMenu.GetComponent<MenuPreview3dObjects>();
					foreach(MenuPreview3dObjects.PreviewElement3D preElement in preview.elements)
					{
						preElement.obj.localScale = new Vector3(preElement.showScale.x, 
						                                        preElement.showScale.y,
						                                        preElement.showScale.z);
					}
				}

				if(nextMenu.name == string.Empty)
				{
					topMenu.localPosition = new Vector3(topMenu.localPosition.x , 190f , topMenu.localPosition.z);
				}
				
				if(history[pose].name == string.Empty)
				{
					topMenu.localPosition = new Vector3(topMenu.localPosition.x , 0f , topMenu.localPosition.z);
				}
				
				// The mask goes back to zero width at x -1550, ready for the next transition.
				mask.size.x = 0;
				mask.transform.localPosition = new Vector3(-1550f , mask.transform.localPosition.y , mask.transform.localPosition.z);
				mask.Build();
				
				// A back step removes the current entry and lowers pose. A forward step stores the
				// new index in historyIndex for UpdateHistoryArgs, then pushes the menu. For
				// example, with pose 2 and 3 entries, the new menu gets index 3 and pose becomes
				// 3.
				if(isBack)
				{
					history.RemoveAt(pose); 
					historyArgs.RemoveAt(pose);
					pose--;
				}
				else
				{
					nextMenu.historyIndex = history.Count;
					history.Add(nextMenu);
					historyArgs.Add(nextMenu.args);
					pose++;

					OnMenuAdd(nextMenu);
				}

				nextMenu = null;
				
				isBack = false;
				
				// Input locked by SetNextmenu is unlocked only here.
				tk2dUIManager.Instance.InputEnabled = true;
				
				// Idle is set before OnMenuShowed, so a listener can request another menu from
				// inside that callback.
				state = States.Idle;

				if(OnMenuShowed != null)
				{
					OnMenuShowed(history[pose]);
				}
				CheckCartButtonVisibility();
			}
		}
		else
		{
			CheckCartButtonVisibility();
		}
	}

	public void SetNextmenu(MenuElements menu)
	{
		SetNextmenu(menu, new Dictionary<string, object>());
	}

	/// <summary>
	/// The args are stored on the menu before the Idle check, so they are kept even when the
	/// request is ignored. On iOS and Android, a menu with an empty name is refused until billing
	/// is initialised. Otherwise input is locked and the classic background takes the next menu's
	/// sprites and scale. Then Change starts.
	/// </summary>
	public void SetNextmenu(MenuElements menu, Dictionary<string, object> args)
	{
		//Set new args
		menu.args = args;

		if(state != States.Idle)
			return;
		
		if(menu.name == "")
		{
			if(NativePlugin.IsIOS() || NativePlugin.IsAndroid())
			{
				if(!SAAndroidBilling.Instance.isInited)
				{
					return;
				}
			}
		}
		
		tk2dUIManager.Instance.InputEnabled = false;
		
		nextMenu = menu;

		// Children are matched by name; a classic background child with no same-named child keeps
		// its sprite.
		foreach(Transform trs in backgroundClassic)
		{
			tk2dSprite tmpSprite = trs.GetComponent<tk2dSprite>();
			foreach(Transform nebg in nextMenu.background)
			{
				if(trs.name == nebg.name)
				{
					tmpSprite.SetSprite(nebg.GetComponent<tk2dSprite>().Collection , nebg.GetComponent<tk2dSprite>().spriteId);
					break;
				}
			}
		}
		
		backgroundClassic.localScale = nextMenu.background.localScale;
		
		state = States.Change;

		for(int i=0 ; i < velo.Length ; i++)
		{
			velo[i] = 0;
		}
	}
	
	/// <summary>
	/// Overwrites stored args at the menu's historyIndex, which is set when the menu is pushed. An
	/// index past the end of the list is ignored.
	/// </summary>
	public void UpdateHistoryArgs(MenuElements c_menu, Dictionary<string, object> args)
	{
		if(c_menu.historyIndex < historyArgs.Count)
		{
			historyArgs[c_menu.historyIndex] = args;
		}
	}

	/// <summary>
	/// Inserts a menu just below the current one without animating. The current entry is taken out,
	/// the new menu and then the old current are appended, and pose rises by one. Example: history
	/// A, B with pose 1 becomes A, menu, B with pose 2. This expects pose to be the last index.
	/// </summary>
	public void AddBeforeLastmenu(MenuElements menu)
	{
		MenuElements lastMenu = history[pose];
		history.Remove(lastMenu);

		Dictionary<string, object> lastArg = historyArgs[pose];
		historyArgs.Remove(lastArg);

		menu.historyIndex = history.Count;
		history.Add(menu);
		historyArgs.Add(menu.args);
		OnMenuAdd(menu);

		lastMenu.historyIndex = history.Count;
		history.Add(lastMenu);
		historyArgs.Add(lastArg);
		OnMenuAdd(lastMenu);

		pose++;

		CheckCartButtonVisibility();
	}

	private void OnMenuAdd(MenuElements menu)
	{
		// Pushing PreviewMenu while SAUser.squad_id is non-zero asks the server for owned
		// territories.
		if(menu.name == "PreviewMenu" && SAUser.squad_id != 0)
		{
			SocketServer.Instance.GetOwnedTerritories();
		}
	}

	/// <summary>
	/// Closes open warning dialogs, then instantiates the prefab at the dialog camera's centre. It
	/// needs an object tagged DialogCamera.
	/// </summary>
	private ConfirmDialog CreateConfirmDialog(string header, string message)
	{		
		GameObject dialogCameraGo = GameObject.FindGameObjectWithTag("DialogCamera");
		DialogCamera dialogCamera = dialogCameraGo.GetComponent<DialogCamera>();
		dialogCamera.CloseAllWarningDialogs();

		GameObject buttonGameObject = (GameObject) Instantiate(confirmDialogPrefab);
		buttonGameObject.transform.parent = dialogCamera.centerPosition;
		buttonGameObject.transform.localPosition = Vector3.zero;
		
		ConfirmDialog confirmDialog = buttonGameObject.GetComponent<ConfirmDialog>();
		confirmDialog.SetHeader(header);
		confirmDialog.SetMessage(message);
		
		return confirmDialog;
	}
	
	/// <summary>
	/// Static back press for callers without a reference; it does nothing if no MenuNavigator is
	/// found.
	/// </summary>
	public static void pop()
	{
		MenuNavigator navigator = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
		if(navigator)
		{
			navigator.OnBackBtn();
		}
	}

	#endregion

	void Awake()
	{
		// Also resets the MenuRating squad flag and loads the saved rating tab, which is 0 if none
		// was saved.
		instance = this;
		MenuRating.setSquad = true;
		MenuRating.rating_tab = PlayerPrefs.GetInt("rating_tab", 0);
	}

	public static MenuNavigator Instance()
	{
		return instance;
	}
}
