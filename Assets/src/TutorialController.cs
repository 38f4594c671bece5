/*
 * Runs a scripted in-game tutorial as numbered stages entered through initStage. Each stage may
 * close leftover dialogs, toggle scene objects, show localized dialogs and report a progress code
 * to the server. Stages advance from dialog arrow clicks and delayed Invoke calls, from one-shot
 * handlers on the zoom button, scroll wheel and special button, and from per-frame checks in
 * Update on flags such as scopeEnable or firstKill. Update also raycasts from the screen center to
 * find what the camera aims at. saveStage lets stages run only in increasing order.
 */
using UnityEngine;
using System;
using Facebook.Unity;

public class TutorialController : MonoBehaviour {

	public static bool tutorEnable = false;
	
	// Tutorial Dialog prefab
	public GameObject tutorialDialogPrefab;
	public GameObject tutorialDialog2Prefab;
    public GameObject tutorialDialog3Prefab;
	
	// Tutorial Dialog scripts
	private TutorialDialog tutorialDialog1;
	private TutorialDialog tutorialDialog2;
	private TutorialDialog tutorialDialog4;
	private TutorialDialog tutorialDialog5;
	private TutorialDialog tutorialDialog6;
	private TutorialDialog tutorialDialog7;
	/// <summary>
	/// Holds the current one-line hint. It is reassigned in stages 5 to 10 and 14, and each later
	/// stage closes the hint shown before.
	/// </summary>
	private TutorialDialog2 tutorialDialog3;
    
    // Стадии обучения
    [Serializable]
    public class Stage {
        /// <summary>
        /// ShowHide activates show before deactivating go, so an object listed in both ends up
        /// inactive.
        /// </summary>
        public GameObject[] go;
        public GameObject[] show;
    }

    /// <summary>
    /// CheckForEnemyTarget raises OnEnemyLookAt with the enemy when the aim first lands on one, and
    /// with null when the aim leaves it.
    /// </summary>
    public delegate void OnEnemyLookAtDgt(GameEnemy enemy);
    public GameObject target;
    public GameEnemy lookAtEnemy;
    public OnEnemyLookAtDgt OnEnemyLookAt;

    // Стадии обучения
    public bool scopeEnable;
    /// <summary>
    /// These flags arm the per-frame checks in Update. Each is set by the stage that waits for the
    /// matching action and is cleared when its check fires.
    /// </summary>
    public bool zoomX4;
    public GameScopeControl gameScopeControl;
    public bool firstShot;
    public GameShoot gameShoot;
    public bool firstKill;
    public EnemyAnimationControl enemyState;
    public bool secondKill;
    /// <summary>
    /// enemyState and enemyId keep the last enemy looked at even after the aim moves away, so the
    /// kill checks still see that enemy die.
    /// </summary>
    public string enemyId;
    public tk2dUIItem specialButton;
    public bool thirdKill;

    // Ниже обучение
    public Stage[] stage;
    public Stage[] stageActive;
	public bool canfind;
	/// <summary>
	/// UTC milliseconds when the stage 5 search started. Ten seconds later without a find, Update
	/// triggers the spawn-point booster.
	/// </summary>
	public long find_timer;
	/// <summary>
	/// Static. It holds the index last passed to ShowHide, and is -1 until the first call.
	/// </summary>
	public static int CurrentStage = -1;
	
	/// <summary>
	/// Highest stage entered so far. initStage ignores any number that is not above it.
	/// </summary>
	private int saveStage;
	/// <summary>
	/// Makes NextStage's forced leave run only once.
	/// </summary>
	private bool leaveNextStage;
	public Vector3 targetPoint;
    public Camera mainCamera;
    private RaycastHit hit;
    private Ray ray;
    private float time;

    public GameObject ReplayMeshes;
    public GameObject RespawnMeshes;
	
	/// <summary>
	/// The tutorial starts only when SAUser reports tutorial mode with a stage below 201. saveStage
	/// is reset to 0 afterwards.
	/// </summary>
	void Awake() {
		if(SAUser.IsTutorial() && SAUser.GetTutorialStage() < 201) {
			initStage(1);
		}
        saveStage = 0;
	}
	
	/// <summary>
	/// tutorWait1 and tutorWait2 are called by name through Invoke in stages 1 and 4, so renaming
	/// them breaks those calls.
	/// </summary>
	private void tutorWait1() {
		initStage(2);
	}
	private void tutorWait2() {
		initStage(5);
	}

    /// <summary>
    /// Отображает/скрывает элементы
    /// </summary>
    private void ShowHide(int i) {

        CurrentStage = i;

        // Example: stage 6 calls ShowHide(2), turning on stage[2].show and then off stage[2].go.
        // Indices up to 8 are used, so stage needs at least nine entries.
        foreach (GameObject o in stage[i].show) {
            o.SetActive(true);
        }
        foreach (GameObject o in stage[i].go) {
            o.SetActive(false);
        }
    }

	/// <summary>
	/// Advances the tutorial to currentStage, doing that stage's work only if the number is higher
	/// than any stage entered so far.
	/// </summary>
	private void initStage(int currentStage) {

        // Закрытие прошлых диалогов
        if (GameObject.FindGameObjectWithTag("DialogCamera").GetComponent<DialogCamera>().dialogs.Count >1) {
            // Only when more than one dialog is open, every listed dialog is closed, including any
            // tutorial dialog still referenced.
            foreach (GameObject hostDialog in GameObject.FindGameObjectWithTag("DialogCamera").GetComponent<DialogCamera>().dialogs) {
                DialogCamera.Instance.CloseDialog(hostDialog);
            }
        }


        // Stages only move forward. For example, initStage(8), reached from both the zoom button
        // and the scroll wheel, does nothing the second time.
        if (saveStage < currentStage) {
			saveStage = currentStage;
			switch(currentStage) {
			case 1:
                ShowHide(0);
				// Stage 1 schedules stage 2 two seconds later.
				Invoke("tutorWait1", 2f);
				// The codes sent by SwitchTutorialStage differ from the stage numbers: stages 7
				// and 8 both send 109, and completion sends 201.
				SocketServerLink.Instance.SwitchTutorialStage(102);
			break;
			case 2:
				// сообщение
				tutorialDialog1 = CreateTutorialDialog(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_HEADER_MSG1_3_TEXT")), Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG1_3_TEXT")));
				// This dialog's arrow goes to tutor1Click, which enters stage 3.
				tutorialDialog1.arrowButton.OnClick += tutor1Click;
				tutorialDialog1.Show();
				SocketServerLink.Instance.SwitchTutorialStage(103);
			break;
			case 3:
				// сообщение
				tutorialDialog2 = CreateTutorialDialog(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_HEADER_MSG1_4_TEXT")), Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG1_4_TEXT")));
				tutorialDialog2.arrowButton.OnClick += tutor2Click;
				tutorialDialog2.Show();
				SocketServerLink.Instance.SwitchTutorialStage(104);
			break;
			case 4:
				Invoke("tutorWait2", 1.5f);
				SocketServerLink.Instance.SwitchTutorialStage(105);
			break;
			case 5:
                ShowHide(1);

                // сообщение
                if (SniperArena.inputType == SniperArena.InputType.mouse)
                {
                    // Mouse input gets its own text key, and other input types use the touch text.
                    tutorialDialog3 = CreateTutorialDialog2(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG1_6_TEXT_MOUSE")));
                }
                else {
                    tutorialDialog3 = CreateTutorialDialog2(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG1_6_TEXT")));
                }
				tutorialDialog3.Show();
				// Arms the search: Update enters stage 6 when the center ray hits an enemy part,
				// or fires the booster after 10 seconds.
				canfind = true;
				find_timer = Util.GetUTCUnixTimeMSecs();
				SocketServerLink.Instance.SwitchTutorialStage(106);
			break;
			case 6:
				DialogCamera.Instance.CloseDialog(tutorialDialog3.gameObject);
				ShowHide(2);

                // сообщение
                if (SniperArena.inputType == SniperArena.InputType.mouse)
                {
                    tutorialDialog3 = CreateTutorialDialog2(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG1_8_TEXT_MOUSE")));
                }
                else {
				    tutorialDialog3 = CreateTutorialDialog2(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG1_8_TEXT")));
                }
				tutorialDialog3.Show();
				SocketServerLink.Instance.SwitchTutorialStage(108);
				// Update waits for the zoom scope to become active, then enters stage 7.
				scopeEnable = true;
                gameScopeControl.SetZoom(2f);
			break;
			case 7:
				DialogCamera.Instance.CloseDialog(tutorialDialog3.gameObject);
				ShowHide(3);

                // сообщение
                if (SniperArena.inputType == SniperArena.InputType.mouse)
                {
                    tutorialDialog3 = CreateTutorialDialog2(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG1_9_1_TEXT_MOUSE")));
                }
                else {
				    tutorialDialog3 = CreateTutorialDialog2(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG1_9_1_TEXT")));
                }
				tutorialDialog3.Show();
				SocketServerLink.Instance.SwitchTutorialStage(109);

                // Either the zoom button or a scroll wheel change enters stage 8. Each handler
                // unsubscribes itself, and saveStage turns the second source into a no-op.
                HudBridge.instance.scope.zoomButton.OnDown += zoomButtonDown;
                tk2dUIManager.Instance.OnScrollWheelChange += OnScrollWheelChange;
            break;
			case 8:
				DialogCamera.Instance.CloseDialog(tutorialDialog3.gameObject);
				ShowHide(4);

                // сообщение
                if (SniperArena.inputType == SniperArena.InputType.mouse)
                {
                    tutorialDialog3 = CreateTutorialDialog2(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG1_9_2_TEXT_MOUSE")));
                }
                else {
				    tutorialDialog3 = CreateTutorialDialog2(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG1_9_2_TEXT")));
                }
				tutorialDialog3.Show();
				SocketServerLink.Instance.SwitchTutorialStage(109);
				zoomX4 = true;
                // Touch zoom is enabled according to SAUser.tf_zoom_active. Update then waits for
                // the zoom label to read X04 before entering stage 9.
                gameScopeControl.GetComponent<GameScopeControl.ZoomTouchControl>().enabled = SAUser.tf_zoom_active;
			break;
			case 9:
				DialogCamera.Instance.CloseDialog(tutorialDialog3.gameObject);
				ShowHide(5);

                // сообщение
                if (SniperArena.inputType == SniperArena.InputType.mouse)
                {
                    tutorialDialog3 = CreateTutorialDialog2(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG1_10_TEXT_MOUSE")));
                }
                else {
				    tutorialDialog3 = CreateTutorialDialog2(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG1_10_TEXT")));
                }
				tutorialDialog3.Show();
				SocketServerLink.Instance.SwitchTutorialStage(110);
				// Update enters stage 10 once gameShoot reports shooting.
				firstShot = true;
			break;
			case 10:
				DialogCamera.Instance.CloseDialog(tutorialDialog3.gameObject);
				ShowHide(6);

                // сообщение
                tutorialDialog3 = CreateTutorialDialog2(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG1_11_TEXT")));
				tutorialDialog3.Show();
				SocketServerLink.Instance.SwitchTutorialStage(111);
				// Stage 11 follows when the looked-at enemy's animation is DIE and its id is
				// robot_1.
				firstKill = true;
			break;
			case 11:
				// конец
				DialogCamera.Instance.CloseDialog(tutorialDialog3.gameObject);

				tutorialDialog4 = CreateTutorialDialog(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_HEADER_MSG1_12_TEXT")), Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG1_12_TEXT")));
				// tutor4Click closes this dialog, sends 201 and logs the completion event, which
				// is the end of this branch.
				tutorialDialog4.arrowButton.OnClick += tutor4Click;
				tutorialDialog4.Show();
				
				// The scope is turned off and the cursor unlocked while the end dialog is shown.
				gameScopeControl.OffScope();
				Cursor.lockState = CursorLockMode.None;
			break;
			// Stage 12 only arms the robot_2 kill check that leads to stage 13.
			case 12:
				secondKill = true;
			break;
			case 13:
				tutorialDialog5 = CreateTutorialDialog(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_HEADER_MSG1_13_TEXT")), Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG1_13_TEXT")));
				// tutor5Click waits three seconds through Invoke and then enters stage 14.
				tutorialDialog5.arrowButton.OnClick += tutor5Click;
				tutorialDialog5.Show();
				SocketServerLink.Instance.SwitchTutorialStage(113);
			break;
			case 14:
				// сообщение
				ShowHide(7);
                tutorialDialog3 = CreateTutorialDialog3(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG1_14_TEXT")));
                // The special button's OnDown enters stage 15, and the handler then unsubscribes.
                specialButton.OnDown += specialButtonClick;
                tutorialDialog3.Show();
				thirdKill = true;
				SocketServerLink.Instance.SwitchTutorialStage(114);
			break;
			case 15:
				ShowHide(8);
				DialogCamera.Instance.CloseDialog(tutorialDialog3.gameObject);
				// Keeps the robot_3 check armed after stage 15. That kill enters stage 16.
				thirdKill = true;
			break;
			case 16:
                if (tutorialDialog3 != null) {
                    DialogCamera.Instance.CloseDialog(tutorialDialog3.gameObject);
                }
				
				tutorialDialog6 = CreateTutorialDialog(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_HEADER_MSG1_15_TEXT")), Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG1_15_TEXT")));
				tutorialDialog6.arrowButton.OnClick += tutor6Click;
				tutorialDialog6.Show();
				SocketServerLink.Instance.SwitchTutorialStage(115);
			break;
			case 17:
                tutorialDialog7 = CreateTutorialDialog(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_HEADER_MSG1_16_TEXT")), Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG1_16_TEXT")));
                tutorialDialog7.arrowButton.OnClick += tutor7Click;
				tutorialDialog7.Show();
				SocketServerLink.Instance.SwitchTutorialStage(116);
			break;
			// Stage 18 does nothing except raise saveStage.
			case 18:
			break;
			}
		}
    }

    /// <summary>
    /// Called by name through Invoke from tutor5Click.
    /// </summary>
    void tutorWait3() {
		initStage(14);
	}

    void specialButtonClick() {
        initStage(15);
        specialButton.OnDown -= specialButtonClick;
    }

    void OnScrollWheelChange(float mouseWheelChange) {
        initStage(8);
        tk2dUIManager.Instance.OnScrollWheelChange -= OnScrollWheelChange;
    }

    void zoomButtonDown() {
        initStage(8);
        HudBridge.instance.scope.zoomButton.OnDown -= zoomButtonDown;
    }

	/// <summary>
	/// All three factories instantiate a prefab under the dialog camera's center position at zero
	/// local offset and set its text. Callers must call Show themselves.
	/// </summary>
	private TutorialDialog CreateTutorialDialog(string header, string subheader) {
		GameObject tutorialDialogObject = Instantiate(tutorialDialogPrefab) as GameObject;
		tutorialDialogObject.transform.parent = GameObject.FindGameObjectWithTag("DialogCamera").GetComponent<DialogCamera>().centerPosition;
		tutorialDialogObject.transform.localPosition = Vector3.zero;
		TutorialDialog dialog = tutorialDialogObject.GetComponent<TutorialDialog>();
		dialog.SetHeader(header);
		dialog.SetSubHeader(subheader);
		return dialog;
	}

	private TutorialDialog2 CreateTutorialDialog2(string header) {
		GameObject tutorialDialogObject = Instantiate(tutorialDialog2Prefab) as GameObject;
		tutorialDialogObject.transform.parent = GameObject.FindGameObjectWithTag("DialogCamera").GetComponent<DialogCamera>().centerPosition;
		tutorialDialogObject.transform.localPosition = Vector3.zero;
		TutorialDialog2 dialog = tutorialDialogObject.GetComponent<TutorialDialog2>();
		dialog.SetText(header);
		return dialog;
	}

    /// <summary>
    /// Same as CreateTutorialDialog2 but built from tutorialDialog3Prefab, which must carry a
    /// TutorialDialog2 component.
    /// </summary>
    private TutorialDialog2 CreateTutorialDialog3(string header) {
        GameObject tutorialDialogObject = Instantiate(tutorialDialog3Prefab) as GameObject;
        tutorialDialogObject.transform.parent = GameObject.FindGameObjectWithTag("DialogCamera").GetComponent<DialogCamera>().centerPosition;
        tutorialDialogObject.transform.localPosition = Vector3.zero;
        TutorialDialog2 dialog = tutorialDialogObject.GetComponent<TutorialDialog2>();
        dialog.SetText(header);
        return dialog;
    }
	
	/// <summary>
	/// The next stage is entered before this dialog is closed.
	/// </summary>
	private void tutor1Click() {
        initStage(3);
		DialogCamera.Instance.CloseDialog(tutorialDialog1.gameObject);
	}
	
	private void tutor2Click() {
        initStage(4);
		DialogCamera.Instance.CloseDialog(tutorialDialog2.gameObject);
	}
	
	/// <summary>
	/// tutor4Click and tutor7Click both finish by sending 201. The FB app event is logged only when
	/// the SDK is initialized.
	/// </summary>
	private void tutor4Click() {
		DialogCamera.Instance.CloseDialog(tutorialDialog4.gameObject);
		SocketServerLink.Instance.SwitchTutorialStage(201);
		if(FB.IsInitialized) FB.LogAppEvent("fb_mobile_tutorial_completion");
	}
	
	private void tutor5Click() {
		Invoke("tutorWait3", 3f);
		DialogCamera.Instance.CloseDialog(tutorialDialog5.gameObject);
	}
	
	private void tutor6Click() {
        initStage(17);
		DialogCamera.Instance.CloseDialog(tutorialDialog6.gameObject);
	}	
	
	private void tutor7Click() {
		SocketServerLink.Instance.SwitchTutorialStage(201);
		if(FB.IsInitialized) FB.LogAppEvent("fb_mobile_tutorial_completion");
		DialogCamera.Instance.CloseDialog(tutorialDialog7.gameObject);
	}
	
	/// <summary>
	/// Update calls this every frame while SAUser's stage reads 201. It marks the game as a
	/// tutorial, forces a leave and resets tutorial_stage.
	/// </summary>
	private void NextStage() {
		
		if(leaveNextStage == false) {
			Game gameMain = FindObjectOfType(typeof(Game)) as Game;
			gameMain.tutorial = true;
			gameMain.OnForceLeaveRequest();
			leaveNextStage = true;
			SAUser.tutorial_stage = 0;
		}
	}
	
	void Update () {
        // Закрытие всех диалогов кроме обучения
        DialogCamera dialogCamera = GameObject.FindGameObjectWithTag("DialogCamera").GetComponent<DialogCamera>();
        // When the newest dialog is a WarningDialog clone and the oldest is not, the oldest one is
        // closed, at most one per frame.
        if (dialogCamera.dialogs.Count != 0 && dialogCamera.dialogs[dialogCamera.dialogs.Count - 1].name == "WarningDialog(Clone)" && dialogCamera.dialogs[0].name != "WarningDialog(Clone)") {
            DialogCamera.Instance.CloseDialog(dialogCamera.dialogs[0]);
        }

        // The ray starts from the screen center at the near plane. Without a hit, targetPoint
        // becomes the center point at the far clip distance.
        ray = mainCamera.ScreenPointToRay(new Vector3(mainCamera.pixelWidth / 2, mainCamera.pixelHeight / 2, mainCamera.nearClipPlane));

        if (Physics.Raycast(ray, out hit, mainCamera.farClipPlane)) {
            target = hit.transform.gameObject;
            targetPoint = hit.point;
        } else {
            target = null;
        }

        if (target == null) {
            targetPoint = mainCamera.ScreenToWorldPoint(new Vector3(mainCamera.pixelWidth / 2, mainCamera.pixelHeight / 2, mainCamera.farClipPlane));
        }

        // CheckForEnemyTarget is evaluated first, so it runs every frame even when canfind is
        // false. It keeps lookAtEnemy, enemyState and enemyId current for the kill checks.
        if (CheckForEnemyTarget() && canfind) {
            initStage(6);
			canfind = false;
		}
        
        if (canfind && (Util.GetUTCUnixTimeMSecs() - find_timer) > 10000) {
            // Moving find_timer far ahead stops the 10-second check from firing again. For
            // example, if the search started at t, the booster fires once at about t+10001 ms.
            find_timer = Util.GetUTCUnixTimeMSecs() + 100000000;
            SAUser.booster_location = Util.GetUTCUnixTimeMSecs() + 100000000;
            GameSpawnPoints pointsTargetScript = FindObjectOfType(typeof(GameSpawnPoints)) as GameSpawnPoints;
            pointsTargetScript.OnBoosterOn();
        }
		
		if (scopeEnable) {
			if (HudBridge.instance.scope.zoomScope.activeInHierarchy) {
				scopeEnable = false;
				initStage(7);
			}
		}
		
		if (zoomX4) {
			// Compares against the HUD label text, which must read exactly X04.
			if (HudBridge.instance.scope.zoomValueMesh.text == "X04") {
				initStage(9);
				zoomX4 = false;
			}
		}
		
		if(firstShot) {
			if (gameShoot.shootState == GameShoot.ShootStates.shooting) {
				initStage(10);
				firstShot = false;
			}
		}
		
		if(firstKill) {
			// Uses the enemy recorded by CheckForEnemyTarget, so the kill only counts if robot_1
			// was the enemy last looked at.
			if (enemyState.anim == EnemyAnimationControl.Anim.DIE && enemyId == "robot_1") {
				initStage(11);
				firstKill = false;
			}
		}
		
		if(secondKill) {
			if (enemyState != null && enemyState.anim == EnemyAnimationControl.Anim.DIE && enemyId == "robot_2") {
				initStage(13);
				secondKill = false;
			}
		}
		
		if(thirdKill) {
			if (enemyState != null && enemyState.anim == EnemyAnimationControl.Anim.DIE && enemyId == "robot_3") {
				initStage(16);
				thirdKill = false;
			}
		}
		
		if(SAUser.GetTutorialStage () == 201) {
			NextStage();
		}

        // если обучение то предметы (реплэй, возращение) отключаем
        if (SAUser.GetTutorialStage() > 100 && SAUser.GetTutorialStage() < 404) {
            // Tutorial codes from 101 to 403 hide the replay and respawn objects on every frame.
            ReplayMeshes.SetActive(false);
            RespawnMeshes.SetActive(false);
        }
	}

    /// <summary>
    /// Returns true while target carries one of the four enemy body-part tags. The enemy, its
    /// animation control and its name are looked up from the root object only on the first frame of
    /// a hit, which is also when OnEnemyLookAt fires. When the aim leaves, lookAtEnemy is cleared
    /// and the event fires with null.
    /// </summary>
    private bool CheckForEnemyTarget() {
        if (target != null && (target.tag == "EnemyHead" || target.tag == "EnemyBody" || target.tag == "EnemyArms" || target.tag == "EnemyLegs")) {
            if (lookAtEnemy == null) {
                lookAtEnemy = target.transform.root.GetComponent<GameEnemy>();
                enemyState = lookAtEnemy.GetComponent<EnemyAnimationControl>();
                enemyId = lookAtEnemy.nameEnemy;
                if (OnEnemyLookAt != null) {
                    OnEnemyLookAt(lookAtEnemy);
                }
            }
            return true;
        } else if (lookAtEnemy != null) {
            lookAtEnemy = null;
            if (OnEnemyLookAt != null) {
                OnEnemyLookAt(null);
            }
            return false;
        } else {
            return false;
        }
    }
}
