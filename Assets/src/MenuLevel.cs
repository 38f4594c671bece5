/*
 * Shows the player's level number and the progress bar toward the next level, recomputed from
 * Experience when its value no longer matches the cached one checked each frame. On the server
 * link's level-up event it opens a reward dialog. If the battle results menu is current, the
 * dialog waits until that menu is idle or inactive. The get button closes the dialog and refreshes
 * money and stamina. The event subscription is removed on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuLevel : MonoBehaviour {

	public tk2dTextMesh levelMesh;
	public tk2dUIProgressBar levelBar;

	/// <summary>
	/// Experience value used by the last level calculation; Update recomputes only when
	/// Experience.Value differs from it.
	/// </summary>
	public int oldexperience = 0;

	public GameObject		bonusDialogPrefab;

	public MenuStamina menuStamina;

	void Start()
	{
		Calculatelevel ();

		SocketServerLink.Instance.OnLevelUp+=OnLevelUp;
	}
	void Update()
	{
		if(Experience.Value!=oldexperience)
		{
			Calculatelevel();
		}
	}

	void OnLevelUp( BattleResults.Reward reward )
	{
		MenuNavigator nav = (MenuNavigator) FindObjectOfType( typeof(MenuNavigator) );

		if (!nav )
		{
			if (SniperArena.APP_DEBUGMODE)
				Debug.LogWarning( "Cant find navigator" );

			return ;
		}

		// The history entry at nav.pose is the menu shown now; only the battle results menu delays
		// the dialog.
		if( nav.history[nav.pose].name=="BattleResultsMenu" )
		{
			//is results messages
			StartCoroutine( WaitForBattleResults(reward) );
		}else
		{
			DoBonusDialog(reward);
		}
	}

	IEnumerator WaitForBattleResults( BattleResults.Reward reward  )
	{
		// Polls at the end of each frame and leaves the loop once the results menu is inactive or
		// its state reaches idle, so the dialog appears only after that.
		MenuBattleResults battleResults =(MenuBattleResults) FindObjectOfType( typeof(MenuBattleResults) );

		bool continueloop = true;

		while(continueloop) 
		{
			if(!battleResults.gameObject.activeSelf) 
			{
				continueloop=false;
			}else
			{
				continueloop= battleResults.state== MenuBattleResults.States.idle ? false : true;
			}
			yield return new WaitForEndOfFrame();
		}

		DoBonusDialog(reward);
	}

	public void DoBonusDialog( BattleResults.Reward reward  )
	{
		BonusDialog rdial=CreateBonusDialog(Localization.GetTranslationForWord(Localization.GetWord("REWARD_HEADER_LEVELUP")),Localization.GetTranslationForWord(Localization.GetWord("REWARD_TEXT_LEVELUP")),Localization.GetTranslationForWord(Localization.GetWord("GET_BTN")),Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_SHARE")));

		rdial.SetReward(reward);
		rdial.Show ();

		rdial.getButton.OnClickUIItem+=BonusClick;

		rdial.facebookButton.gameObject.AddComponent<FacebookLevelUpShare>();
		rdial.facebookButton.OnClickUIItem+=OnFacebookClick;

		if( Facebook.Unity.FB.IsInitialized )
			Facebook.Unity.FB.LogAppEvent("fb_mobile_level_achieved", (float?) Experience.GetLevel(Experience.Value));
	}

	void BonusClick (tk2dUIItem item)
	{
		BonusDialog dialog = item.transform.GetComponentInParent<BonusDialog>();
		dialog.Hide();
		
		SocketServerLink.Instance.CheckMoney();
		menuStamina.OnStaminaUpdate(Stamina.maxValue, Stamina.lastusingtime, Stamina.facebooktime);
		SocketServerLink.Instance.StaminaChecker();

        Sounds.menu.PlaySound("get_money");
	}

	void Calculatelevel()
	{
		int level = Experience.GetLevel (Experience.Value);
		int lvl = level;

		// The threshold index is clamped to the last entry, while the label still shows the
		// unclamped level.
		if(lvl>=Experience.levels.Length)
		{
			lvl=Experience.levels.Length-1;
		}

		// Fraction of the way from the previous threshold to the current one: with
		// levels[lvl-1]=100, levels[lvl]=300 and Value=250, progress = 1 - 50/200 = 0.75.
		float progress = 1 - ((float)(Experience.levels[lvl] - Experience.Value) / (float)(Experience.levels[lvl] - Experience.levels[lvl - 1]));

		UpdateLevel(level);

		levelBar.Value = progress;

		oldexperience=Experience.Value;
	}

	void UpdateLevel(int value)
	{
		levelMesh.text = value.ToString();
		levelMesh.Commit();
	}

	BonusDialog CreateBonusDialog(string header, string subheader, string getbuttonText, string facebookButtonText)
	{
		// Needs an object tagged DialogCamera with a DialogCamera component; the dialog sits at
		// its centerPosition with zero local offset.
		GameObject parent = GameObject.FindGameObjectWithTag ("DialogCamera");

		GameObject dialog = (GameObject)Instantiate (bonusDialogPrefab);

		dialog.transform.parent=parent.GetComponent<DialogCamera>().centerPosition;
		
		dialog.transform.localPosition=Vector3.zero;

		BonusDialog bonusDialog = dialog.GetComponent<BonusDialog>();
		bonusDialog.SetHeader(header);
		bonusDialog.SetSubHeader(subheader);
		bonusDialog.SetGetButtonText(getbuttonText);
		bonusDialog.SetFacebookButtonText(facebookButtonText);
		
		return bonusDialog;
	}

	void OnDestroy()
	{
		// Removes the handler so the server link no longer calls into this destroyed component.
		SocketServerLink.Instance.OnLevelUp-=OnLevelUp;
	}

	void OnFacebookClick(tk2dUIItem item)
	{
	    Sounds.gameMenu.PlaySound("share");
	}

}
