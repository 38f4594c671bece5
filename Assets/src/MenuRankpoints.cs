/*
 * Shows the player's rank points, rank title and badge, and opens a reward dialog when the socket
 * server reports a rank-up. The display is refreshed at Start and whenever Update sees
 * Rankpoints.Value differ from the last value it stored. On a rank-up, if the navigator's current
 * history entry is the battle results menu, a coroutine holds the dialog back until that screen is
 * hidden or idle. Otherwise the dialog appears at once. The event subscription made in Start is
 * removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class MenuRankpoints : MonoBehaviour {

	public tk2dTextMesh numbersMesh;
	public tk2dTextMesh titleMesh;
	public tk2dSprite badje;
	
	/// <summary>
	/// Start does not set this value, so the first Update redraws again whenever rank points are
	/// nonzero.
	/// </summary>
	private long oldrankpoints;
	
	public GameObject bonusDialogPrefab;

	void Start () {
		CalculateRankproints();	
		SocketServerLink.Instance.OnRankpointsUp += OnRankpointsUp;
	}

	void Update(){
		if( Rankpoints.Value != oldrankpoints ){
			CalculateRankproints();
			oldrankpoints = Rankpoints.Value;
		}
	}
		
	private void OnRankpointsUp(BattleResults.Reward reward) {
		MenuNavigator navigator = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
		if( navigator == null ) {
			if( SniperArena.APP_DEBUGMODE ) Debug.LogWarning("Cant find navigator");
			return;
		}
		// history[pose] is treated as the menu currently shown.
		if( navigator.history[navigator.pose].name == "BattleResultsMenu" ) {			
			StartCoroutine( WaitForBattleResults(reward) );
			return;
		}		
		DoBonusDialog( reward );
	}
	
	private IEnumerator WaitForBattleResults( BattleResults.Reward reward ) {
		MenuBattleResults battleResults = FindObjectOfType(typeof(MenuBattleResults)) as MenuBattleResults;
		bool continueloop = true;

		// Polls once per frame, until the results object is inactive or its state reaches idle.
		while( continueloop ){
			if( !battleResults.gameObject.activeSelf ) {
				continueloop = false;	
			} else {
				continueloop = battleResults.state == MenuBattleResults.States.idle ? false : true;	
			}
			yield return new WaitForEndOfFrame();
		}
		DoBonusDialog( reward );
	}

	public void DoBonusDialog( BattleResults.Reward reward ){
		BonusDialog dialog = CreateBonusDialog(
			Localization.GetTranslationForWord( Localization.GetWord("REWARD_HEADER_RANKPOINTSUP") ),
			Localization.GetTranslationForWord( Localization.GetWord("REWARD_TEXT_RANKPOINTSUP") ),
			Localization.GetTranslationForWord( Localization.GetWord("GET_BTN") )
			, Localization.GetTranslationForWord( Localization.GetWord("FACEBOOK_SHARE") )
		);
		
		dialog.SetReward( reward );
		dialog.Show();
		
		dialog.getButton.OnClickUIItem += BonusClick;
		// The share behaviour is attached at runtime; OnFacebookClick itself only plays a sound.
		dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
		dialog.facebookButton.OnClickUIItem += OnFacebookClick;
	}
	
	private void BonusClick( tk2dUIItem item ){
		// Finds the dialog from the clicked button's parents, so one handler serves every dialog
		// created here.
		BonusDialog dialog = item.transform.GetComponentInParent<BonusDialog>();
		dialog.Hide();
		SocketServerLink.Instance.CheckMoney();
		Sounds.menu.PlaySound("get_gems");
	}
	
	public void CalculateRankproints(){		
								
		UpdateNumbers( Rankpoints.Value );
		UpdateTitle( Localization.GetTranslationForWord(Localization.GetWord(Title.GetName(Rankpoints.Value))).ToUpper() );
		badje.SetSprite( Title.GetImageName(Rankpoints.Value) );
	}

	private void UpdateNumbers( long value ){
		numbersMesh.text = value.ToString("n", Util.GetNumberFormat());		
		numbersMesh.Commit();
	}

	private void UpdateTitle( string title ){
		titleMesh.text = title;		
		titleMesh.Commit();
	}
	private BonusDialog CreateBonusDialog( string header, string subheader, string getbuttonText, string facebookButtonText ) {
		GameObject go = Instantiate( bonusDialogPrefab ) as GameObject;
		
		// Centres the dialog under the dialog camera's center point by zeroing its local position.
		go.transform.parent         = GameObject.FindGameObjectWithTag("DialogCamera").GetComponent<DialogCamera>().centerPosition;
		go.transform.localPosition  = Vector3.zero;
		
		BonusDialog dialog = go.GetComponent<BonusDialog>();
		dialog.SetHeader( header );
		dialog.SetSubHeader( subheader );
		dialog.SetGetButtonText( getbuttonText );
		dialog.SetFacebookButtonText( facebookButtonText );

		return dialog; 
	}
	
	void OnDestroy() {
		SocketServerLink.Instance.OnRankpointsUp -= OnRankpointsUp;
	}

	private void OnFacebookClick( tk2dUIItem item ){
		Sounds.gameMenu.PlaySound("share");
	}		
}
