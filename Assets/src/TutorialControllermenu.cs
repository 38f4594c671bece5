/*
 * Runs the menu part of the tutorial as a stage machine keyed on the tutorial stage number from
 * SAUser. Awake picks a starting step, then dialog button handlers and Update polling move it
 * forward by calling initStage with a local step index. Most steps show a dialog or change UI and
 * report the new stage through SocketServerLink. Dialogs are built from two prefabs under the
 * DialogCamera's center point. The file also holds the two dialog components, a class that fires
 * new-item notifications, and a component that sets an AudioSource volume from the Sounds
 * settings.
 */
using UnityEngine;

public class TutorialControllermenu : MonoBehaviour
{
    /// <summary>
    /// Makes Update run step 2 (reward and stage 302) only once after the player name stops being
    /// "PLAYER".
    /// </summary>
    private bool nickChanged = false;
    public GameObject tutorialDialogPrefab;
    public GameObject tutorialDialog2Prefab;
    /// <summary>
    /// Dialog references are kept so the click handlers can close the same dialog they were shown
    /// with.
    /// </summary>
    private TutorialDialog tutorialDialog1;
    private TutorialDialog tutorialDialog2;
    private TutorialDialog tutorialDialog3;
    private TutorialDialog tutorialDialog4;
    private TutorialDialog2 tutorialDialog5;

    public tk2dUIItem weaponMenu;
    public tk2dUIItem weaponEquip;
    public tk2dUIItem resaultTableButton;


    /// <summary>
    /// In steps 7 and 8 this object, selector and updateCurentButton get local z set to -350, -100
    /// and -98, and tutor4Click sets them back to 0, -2 and 0.
    /// </summary>
    public GameObject tutorial4StageGO;

    public GameObject crystalBtn;
    public GameObject installedBtn;

    public tk2dUIItem upgradeBtn;

    public GameObject arrow;
    public GameObject arrow2;
    public GameObject arrow3;

    public GameObject selector;
    public GameObject updateCurentButton;

    public MenuNavigator nav;

    /// <summary>
    /// Turned on in step 7 and off again in tutor4Click.
    /// </summary>
    public GameObject tutor402Enable;

    void Awake()
    {


        // Stages 305 and 401 wait for the result table button, while stages 202 and 301 both
        // restart at step 0. Any other stage does nothing here.
        if (SAUser.IsTutorial())
        {
            
            if (SAUser.GetTutorialStage() == 305 || SAUser.GetTutorialStage() == 401)
            {
                resaultTableButton.OnUp += ResaultTableButtonClick;
                nickChanged = false;
                // If the first history entry is "MainMenu", the handler is called directly. It
                // unsubscribes itself, so a later button press will not run step 6 a second time.
                if (nav.history[0].name == "MainMenu")
                {
                    ResaultTableButtonClick();
                }

            }
            else if (SAUser.GetTutorialStage() == 202)
            {
                initStage(0);
            
            }
            else if (SAUser.GetTutorialStage() == 301)
            {
                initStage(0);

            }

        }


    }

    /// <summary>
    /// Runs step 6 (stage 401) and removes itself, so the stage-4 intro dialog is created only
    /// once.
    /// </summary>
    void ResaultTableButtonClick()
    {
        initStage(6);
        resaultTableButton.OnUp -= ResaultTableButtonClick;
    }
    public NicknameDialogControl nicknameDialog;
    
    /// <summary>
    /// Maps a local step index to its actions. Steps 1 to 9 report stages 301, 302, 303, 304, 305,
    /// 401, 402, 403 and 404 in that order. Step 0 reports nothing, and an unknown index does
    /// nothing.
    /// </summary>
    void initStage(int currentStage)
    {
        switch (currentStage)
        {

            case 0:
                // Update compares the name against this exact string to notice that a nickname was
                // entered.
                SAUser.PLAYER_NAME = "PLAYER";

                tutorialDialog1 = CreateTutorialDialog(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_HEADER_MSG3_1_TEXT")),Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG3_1_TEXT")));
                tutorialDialog1.arrowButton.OnClick += tutor0Click;
                tutorialDialog1.Show();
                break;
            case 1:
                SocketServerLink.Instance.SwitchTutorialStage(301);
                break;
            case 2:
                // Grants 15000 dollars and 3 Cry. After 2 seconds, Wate runs step 3; Invoke finds
                // it by its string name, so renaming Wate would stop the chain.
                Money.Dollars += 15000;
                Money.Cry +=3;
                SocketServerLink.Instance.SwitchTutorialStage(302);
                Invoke("Wate",2);
                break;
            case 3:
                tutorialDialog1 = CreateTutorialDialog(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_HEADER_MSG3_3_TEXT")), Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG3_3_TEXT")));
                tutorialDialog1.arrowButton.OnClick += tutor1Click;
                tutorialDialog1.Show();
                SocketServerLink.Instance.SwitchTutorialStage(303);
                break;
            case 4:
                // Opens the weapon menu, then waits for the equip button to trigger step 5.
                weaponMenu.SimulateClick();
                weaponEquip.OnUp += WeaponEquipClick;
                SocketServerLink.Instance.SwitchTutorialStage(304);
                break;
            case 5:
                tutorialDialog2 = CreateTutorialDialog(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_HEADER_MSG3_5_TEXT")), Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG3_5_TEXT")));
                tutorialDialog2.arrowButton.OnClick += tutor2Click;
                tutorialDialog2.Show();
                SocketServerLink.Instance.SwitchTutorialStage(305);
                break;
            case 6:
                tutorialDialog3 = CreateTutorialDialog(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_HEADER_MSG4_1_TEXT")), Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG4_1_TEXT")));
                tutorialDialog3.arrowButton.OnClick += tutor3Click;
                tutorialDialog3.Show();
                SocketServerLink.Instance.SwitchTutorialStage(401);
                break;
            case 7:
                
                // Opens the upgrade menu and shows the first arrow along with a text-only dialog.
                upgradeBtn.SimulateClick();
                tutorialDialog5 = CreateTutorialDialog2(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG4_2_TEXT")));
                tutorialDialog5.Show();

                arrow.SetActive(true);

                tutor402Enable.SetActive(true);

                tutorial4StageGO.transform.localPosition = new Vector3(tutorial4StageGO.transform.localPosition.x, tutorial4StageGO.transform.localPosition.y, -350);
                selector.transform.localPosition = new Vector3(selector.transform.localPosition.x, selector.transform.localPosition.y, -100);
                updateCurentButton.transform.localPosition = new Vector3(updateCurentButton.transform.localPosition.x, updateCurentButton.transform.localPosition.y, -98);
                SocketServerLink.Instance.SwitchTutorialStage(402);
                break;
            case 8:
                arrow.SetActive(false);
                arrow2.SetActive(true);
                arrow3.SetActive(true);
                // The earlier text-only dialog is closed before the field is overwritten, so only
                // one stays on screen.
                if (tutorialDialog5 != null) DialogCamera.Instance.CloseDialog(tutorialDialog5.gameObject);
                tutorialDialog5 = CreateTutorialDialog2(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG4_3_TEXT")));
                tutorialDialog5.Show();
                tutorial4StageGO.transform.localPosition = new Vector3(tutorial4StageGO.transform.localPosition.x, tutorial4StageGO.transform.localPosition.y, -350);
                selector.transform.localPosition = new Vector3(selector.transform.localPosition.x, selector.transform.localPosition.y, -100);
                updateCurentButton.transform.localPosition = new Vector3(updateCurentButton.transform.localPosition.x, updateCurentButton.transform.localPosition.y, -98);
                SocketServerLink.Instance.SwitchTutorialStage(403);
                break;

            case 9:
                arrow2.SetActive(false);
                arrow3.SetActive(false);
                if (tutorialDialog5 != null) DialogCamera.Instance.CloseDialog(tutorialDialog5.gameObject);
                tutorialDialog4 = CreateTutorialDialog(Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_HEADER_MSG4_4_TEXT")), Localization.GetTranslationForWord(Localization.GetWord("TUTORIAL_MSG4_4_TEXT")));
                tutorialDialog4.arrowButton.OnClick += tutor4Click;
                tutorialDialog4.Show();
                SocketServerLink.Instance.SwitchTutorialStage(404);
                break;
        }
    }




    void Update()
    {
        

        // Catches a nickname entered during stages 301 to 304. For example, at stage 301 after
        // step 1, entering any name runs step 2, which reports 302, and nickChanged blocks a
        // repeat.
        if (SAUser.PLAYER_NAME != "PLAYER" && !nickChanged && SAUser.GetTutorialStage()<305 && SAUser.GetTutorialStage() > 300)
        {
            nickChanged = true;
            initStage(2);
        }
        // Once the crystal button is visible at stage 402, step 8 reports 403, so this check is
        // false on the next frame.
        if(SAUser.GetTutorialStage() == 402 && crystalBtn.activeInHierarchy)
        {
            initStage(8);
        }
        if (SAUser.GetTutorialStage() == 403 && installedBtn.activeInHierarchy)
        {
            initStage(9);
        }
        
        // The back button is hidden on "ArmoryWeaponMenuTuror" below stage 305 and on
        // "UpgradeMenu" at stages 402 and 403. It is shown everywhere else, every frame.
        if (nav.history[nav.pose].name == "ArmoryWeaponMenuTuror" && SAUser.GetTutorialStage() < 305)
        {
            nav.backBtn.gameObject.SetActive(false);
        }
        else if (nav.history[nav.pose].name == "UpgradeMenu" && SAUser.GetTutorialStage() < 404 && nav.history[nav.pose].name == "UpgradeMenu" && SAUser.GetTutorialStage() >401)
        {
            nav.backBtn.gameObject.SetActive(false);
        }
        else nav.backBtn.gameObject.SetActive(true);
        
        
    }

    /// <summary>
    /// Runs step 5 (stage 305) and removes itself so another equip press does not create a second
    /// dialog.
    /// </summary>
    void WeaponEquipClick()
    {
        initStage(5);
        weaponEquip.OnUp -= WeaponEquipClick;
    }
    
    /// <summary>
    /// Reached only through Invoke in step 2. It shows the stage-303 dialog.
    /// </summary>
    void Wate()
    {
        initStage(3);
    }
    /// <summary>
    /// Closes the intro dialog, opens the nickname dialog and reports stage 301. Update then waits
    /// for the name change.
    /// </summary>
    void tutor0Click()
    {
        DialogCamera.Instance.CloseDialog(tutorialDialog1.gameObject);
        nicknameDialog.OnClick();
        initStage(1);
    }
    void tutor1Click()
    {
        initStage(4);
        DialogCamera.Instance.CloseDialog(tutorialDialog1.gameObject);
    }

    /// <summary>
    /// Sets Map04 as the map to load and switches to the Matchmaking scene, which leaves the menu
    /// tutorial at stage 305.
    /// </summary>
    void tutor2Click()
    {
        Sounds.gameMenu.PlaySound("button_battle");
        tk2dUIManager.Instance.InputEnabled = false;
        tk2dUIManager.Instance.InputEnabled = true;
        SniperArena.gametoload = "Map04";
        Application.LoadLevel("Matchmaking");
        DialogCamera.Instance.CloseDialog(tutorialDialog2.gameObject);
    }
    void tutor3Click()
    {
        initStage(7);
        DialogCamera.Instance.CloseDialog(tutorialDialog3.gameObject);       
    }

    /// <summary>
    /// Undoes the z offsets and the overlay from steps 7 and 8, then starts a Map04 match like
    /// tutor2Click.
    /// </summary>
    void tutor4Click()
    {
        tutor402Enable.SetActive(false);
        tutorial4StageGO.transform.localPosition = new Vector3(tutorial4StageGO.transform.localPosition.x, tutorial4StageGO.transform.localPosition.y, 0);
        selector.transform.localPosition = new Vector3(selector.transform.localPosition.x, selector.transform.localPosition.y, -2);
        updateCurentButton.transform.localPosition = new Vector3(updateCurentButton.transform.localPosition.x, updateCurentButton.transform.localPosition.y, 0);
        Sounds.gameMenu.PlaySound("button_battle");
        tk2dUIManager.Instance.InputEnabled = false;
        tk2dUIManager.Instance.InputEnabled = true;
        SniperArena.gametoload = "Map04";
        Application.LoadLevel("Matchmaking");
        DialogCamera.Instance.CloseDialog(tutorialDialog4.gameObject);
    }

    /// <summary>
    /// Instantiates the prefab, parents it to centerPosition of the DialogCamera found by tag,
    /// zeroes its local position and fills both texts. It needs an object tagged "DialogCamera" in
    /// the scene.
    /// </summary>
    private TutorialDialog CreateTutorialDialog(string header, string subheader)
    {
        //Create dialog
        GameObject tutorialDialog = (GameObject)GameObject.Instantiate(tutorialDialogPrefab);
        tutorialDialog.transform.parent = GameObject.FindGameObjectWithTag("DialogCamera").GetComponent<DialogCamera>().centerPosition;
        tutorialDialog.transform.localPosition = Vector3.zero;

        //Set dialog settings
        TutorialDialog dialogControll = tutorialDialog.GetComponent<TutorialDialog>();
        dialogControll.SetHeader(header);
        dialogControll.SetSubHeader(subheader);

        return dialogControll;
    }
    /// <summary>
    /// Same as CreateTutorialDialog, but for the single-text dialog; its SetText also places the
    /// dialog horizontally.
    /// </summary>
    private TutorialDialog2 CreateTutorialDialog2(string header)
    {
        //Create dialog
        GameObject tutorialDialog = (GameObject)GameObject.Instantiate(tutorialDialog2Prefab);
        tutorialDialog.transform.parent = GameObject.FindGameObjectWithTag("DialogCamera").GetComponent<DialogCamera>().centerPosition;
        tutorialDialog.transform.localPosition = Vector3.zero;

        //Set dialog settings
        TutorialDialog2 dialogControll = tutorialDialog.GetComponent<TutorialDialog2>();
        dialogControll.SetText(header);
       
        return dialogControll;
    }
}

public class TutorialDialog : DialogBasic
{
    //HEADER
    public tk2dTextMesh header;
    /// <summary>
    /// maxChars is set to the text length so the whole string is shown. Commit applies the change
    /// to the mesh.
    /// </summary>
    public void SetHeader(string text)
    {
        header.maxChars = text.Length;
        header.text = text;
        header.Commit();
    }

    //SubHEADER
    public tk2dTextMesh subheader;
    public void SetSubHeader(string text)
    {
        subheader.maxChars = text.Length;
        subheader.text = text;
        subheader.Commit();
    }

    public tk2dUIItem arrowButton;
}
/// <summary>
/// Text-only dialog. It uses the dialog and dialogCamera members that come from DialogBasic.
/// </summary>
public class TutorialDialog2 : DialogBasic
{
    //Text
    public tk2dTextMesh setText;
    public bool invert = false;
    public float VarX;
    public tk2dSlicedSprite bgX;
    /// <summary>
    /// The horizontal offset (xMax * 2 + 20) / 2 equals xMax + 10. With xMax = 480 and VarX = 100,
    /// x is 100 - 490 = -390, or 390 when invert is set. The camera is found here by object name,
    /// not by tag.
    /// </summary>
    public void SetText(string text)
    {
        dialogCamera = GameObject.Find("DialogCamera").GetComponent<DialogCamera>();
        if (!invert)
        {
            dialog.localPosition = new Vector3(VarX - (dialogCamera.guicamera.ScreenExtents.xMax * 2 + 20) / 2, dialog.localPosition.y, dialog.localPosition.z);
        }
        else dialog.localPosition = new Vector3( (dialogCamera.guicamera.ScreenExtents.xMax * 2 + 20) / 2- VarX, dialog.localPosition.y, dialog.localPosition.z);
        setText.maxChars = text.Length;
        setText.text = text;
        setText.Commit();
    }
}

/// <summary>
/// Its constructor raises new-item notifications for helmets 2 and 3, weapons 1 and 2, and levels 3
/// and 4 of four tuning groups.
/// </summary>
public class NewItemsTest
{
    public NewItemsTest()
    { 
		ItemOpenedNotificator.NewHelmetOpen(Helmets.helmets[2]);
		ItemOpenedNotificator.NewHelmetOpen(Helmets.helmets[3]);
		ItemOpenedNotificator.NewWeaponOpen(Weapons.weapons[1]);
		ItemOpenedNotificator.NewWeaponOpen(Weapons.weapons[2]);

		ItemOpenedNotificator.NewTuningOpen(Tunings.GetTuning(Tunings.TuningGroups.HelmetCamo, 3));
		ItemOpenedNotificator.NewTuningOpen(Tunings.GetTuning(Tunings.TuningGroups.HelmetCamo, 4));
		ItemOpenedNotificator.NewTuningOpen(Tunings.GetTuning(Tunings.TuningGroups.HelmetAero, 3));
		ItemOpenedNotificator.NewTuningOpen(Tunings.GetTuning(Tunings.TuningGroups.HelmetAero, 4));
		ItemOpenedNotificator.NewTuningOpen(Tunings.GetTuning(Tunings.TuningGroups.WeaponCamo, 3));
		ItemOpenedNotificator.NewTuningOpen(Tunings.GetTuning(Tunings.TuningGroups.WeaponCamo, 4));
		ItemOpenedNotificator.NewTuningOpen(Tunings.GetTuning(Tunings.TuningGroups.WeaponHandling, 3));
		ItemOpenedNotificator.NewTuningOpen(Tunings.GetTuning(Tunings.TuningGroups.WeaponHandling, 4));
    }
}
/// <summary>
/// Sets the volume only once, in Start, so later changes to the Sounds volumes do not reach this
/// AudioSource.
/// </summary>
public class VolumeControl : MonoBehaviour
{
    public Sounds.SoundTypes soundtype;

	void Start()
	{
		AudioSource audioSource = GetComponent<AudioSource>();
		// A missing AudioSource only logs a warning in debug mode, then Start returns without
		// changing anything.
		if (audioSource == null && SniperArena.APP_DEBUGMODE) Debug.LogWarning("Component AudioSource not found");
		if (audioSource == null) return;
		if (soundtype == Sounds.SoundTypes.music) audioSource.volume = Sounds.volumeMusic;
		if (soundtype == Sounds.SoundTypes.sound) audioSource.volume = Sounds.volumeSound;
	}
}
