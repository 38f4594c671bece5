/*
 * The options screen: music and sound toggles saved to PlayerPrefs, a support link, a
 * restore-purchases message, the current server name, and a name-and-flag change dialog. Start
 * wires the toggle, report and restore buttons and sets the initial indicator states. The nickname
 * dialog charges the name-and-flag cost.
 */
using UnityEngine;
using Facebook.MiniJSON;

public class OptionsMenu : MonoBehaviour
{
	public tk2dUIItem musicbutton;
	public GameObject onoffmusic;

	public tk2dUIItem soundsbutton;
	public GameObject onoffsounds;
	
	public tk2dUIItem creditsbutton;
	public tk2dUIItem infobutton;
	public tk2dUIItem reportbutton;
	public tk2dUIItem restorebutton;	

	public tk2dUIItem fbbutton;	
	public tk2dUIItem resetbutton;

	[SerializeField]
	private tk2dUIItem m_ChangeNameButton;

	[SerializeField]
	private tk2dSprite flagSprite;
	
	[SerializeField]
	private tk2dTextMesh nickMesh;

	public tk2dTextMesh currentServer;

	public GameObject messageDialogPrefab;
	
	void Awake()
	{
	}
		
	void Start ()
	{		
		musicbutton.OnClick += OnMusicToggle;
		soundsbutton.OnClick += OnSoundToggle;
		// An indicator is hidden when its stored volume is exactly 0.
		if(Sounds.volumeMusic == 0f)
			onoffmusic.SetActive(false);
		if(Sounds.volumeSound == 0f)
			onoffsounds.SetActive(false);
		
		reportbutton.OnClick += OnReportClick;
		restorebutton.OnClick += OnRestoreClick;
		// The server label is left unchanged when no server is returned.
		ServerConnectionData currentServer = ConnectionControl.GetServer();
		if(currentServer != null)
			this.currentServer.GetComponent<LocalizationTextMesh>().setWordIndex(currentServer.name);
	}

	void OnRestoreClick()
	{		
		// Only shows a message; no purchase call is made here.
		var dialog = CreateMessageDialog(Localization.GetTranslationForWord(Localization.GetWord("MESSAGE_DIALOG_HEADER")), Localization.GetTranslationForWord(Localization.GetWord("PURCHASE_RESTORED")));
		dialog.Show();
	}
	
	void OnReportClick()
	{
		Application.OpenURL("http://www.gamestudio.example/support");
	}
	
	/// <summary>
	/// Toggles between 0 and 1, so any non-zero volume counts as on and is switched off. The new
	/// value is applied and then written under "music".
	/// </summary>
	void OnMusicToggle()
	{		
		if(Sounds.volumeMusic == 0f)
		{
			onoffmusic.SetActive(true);
			Sounds.volumeMusic = 1f;
		}
		else
		{
			onoffmusic.SetActive(false);
			Sounds.volumeMusic = 0f;
		}
		Sounds.RefreshMusicVolume();
		PlayerPrefs.SetFloat("music", Sounds.volumeMusic);
	}

	/// <summary>
	/// Same toggle as music, saved under "sound".
	/// </summary>
	void OnSoundToggle()
	{
		if(Sounds.volumeSound == 0f)
		{
			onoffsounds.SetActive(true);
			Sounds.volumeSound = 1f;
		}
		else
		{
			onoffsounds.SetActive(false);
			Sounds.volumeSound = 0f;
		}
		Sounds.RefreshSoundsVolume();
		PlayerPrefs.SetFloat("sound", Sounds.volumeSound);
    }
	
	/// <summary>
	/// Closes open warning dialogs, then creates the dialog at the dialog camera's centre; the
	/// caller must call Show.
	/// </summary>
	private MessageDialog CreateMessageDialog(string header, string message)
	{
		var dialogCameraGo = GameObject.FindGameObjectWithTag("DialogCamera");
		var dialogCamera = dialogCameraGo.GetComponent<DialogCamera>();
		dialogCamera.CloseAllWarningDialogs();
		
		var dialogGo = (GameObject)Instantiate(messageDialogPrefab); 
		dialogGo.transform.parent = dialogCamera.centerPosition;
		dialogGo.transform.localPosition = Vector3.zero;
				
		var dialog = dialogGo.GetComponent<MessageDialog>();
		dialog.SetHeader(header);
		dialog.SetMessage(message);

		return dialog;
	}
	
	private void OpenEnterNickDialog()
	{
		var nicknameDialog = DialogCamera.Instance.CreateDailog<ChangeNicknameDialog>();
		nicknameDialog.SetCrystallsCount(ServerData.CHANGE_NAME_FLAG_COST);
		nicknameDialog.SetDefaultFlag(181);
		nicknameDialog.Show();
		// Crystals are checked first, and a short balance hides the dialog and opens the
		// not-enough-crystals screen. On success the flag is set, the name validated and
		// upper-cased, then the label is refreshed and the change sent to the server.
		nicknameDialog.button.OnClick += () =>
		{
			if(Money.Cry >= ServerData.CHANGE_NAME_FLAG_COST)
			{
				SAUser.flag_id = nicknameDialog.defflag;
				SAUser.flag_region_id = SAUser.flag_id;
				
				if(!nicknameDialog.CheckEnteredName())
				{
					return;
				}
				
				SAUser.PLAYER_NAME = nicknameDialog.nameinput.Text.ToUpper();
				nicknameDialog.Hide();
				SetupNickData();
				SocketServerLink.GetServer().SetupNicknameAndFlag(SAUser.PLAYER_NAME, SAUser.flag_id, false);
			}
			else
			{
				GotoBank();
				nicknameDialog.Hide();
			}
		};
		
		// On opening, the current name and flag replace the defaults set before Show.
		nicknameDialog.OnDialogOpened += () =>
		{
			nicknameDialog.nameinput.Text = SAUser.PLAYER_NAME;
			nicknameDialog.SetDefaultFlag(SAUser.flag_id);
		};          
	}
	
	void GotoBank()
	{
		MenuNotEnoughMoney.Instance.NotEnoughCrystals();
	}
	
	void SetupNickData()
	{
		flagSprite.SetSprite(ServerData.flagInfo[SAUser.flag_id].name);
		nickMesh.text = SAUser.GetFullName();
		
        nickMesh.Commit();
	}
	
	void Update()
	{
        // Called on every frame while the menu is active.
        GA.LogScreen("Options");
	}
}
