/*
 * On start, shows the agreement dialog at its own priority, but only when nothing is stored under
 * PlayerPrefsKeys.AGREEMENT and SAUser.IsDefaultName is true.
 */
using UnityEngine;

public class GameAgreement : MonoBehaviour {

	void Start () {

		string agreementAccepted =  PlayerPrefs.GetString (PlayerPrefsKeys.AGREEMENT);
		
		if (agreementAccepted.Length == 0 && SAUser.IsDefaultName){
				MessageGirl02Dialog dlgAgreement = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>("AgreementDialog");
				dlgAgreement.priority = DialogBasic.priorityAgreementDialog;
				dlgAgreement.okbutton.OnClick += () => PlayerPrefs.SetString (PlayerPrefsKeys.AGREEMENT, "1"); // accepted: not asked again
				dlgAgreement.Show();
		} 
	}

	void Update()
	{

	}


}
