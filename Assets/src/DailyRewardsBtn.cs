/*
 * Start attaches one click handler, chosen once by SAUser.ret_day, so a later change of that value
 * does not swap it. When ret_day is 0, a click opens a DailyRewardDialog with that day's rewards
 * from ServerData and an empty second list, then shows all rewards; otherwise a click calls
 * Menu.OnDailyRewards. Every frame the label is rebuilt from a localized word and
 * Words.GetEndingTimeHour for the current UTC time and day.
 */
using UnityEngine;

public class DailyRewardsBtn : MonoBehaviour
{
	public tk2dTextMesh dailyRewardsTime2;
	// Use this for initialization
	void Start () {
		if(SAUser.ret_day == 0){
			GetComponent<tk2dUIItem>().OnClick += delegate() {
				var dialog = DialogCamera.Instance.CreateDailog<DailyRewardDialog>();
                dialog.setRewards(ServerData.daily_rewards.FindAll(a => a.day == SAUser.ret_day), new System.Collections.Generic.List<DailyReward>());
                dialog.Show();
                dialog.ShowAllRewards();
			};
		}else{
			GetComponent<tk2dUIItem>().OnClick += delegate() {
				Menu.OnDailyRewards();
			};
		}
	}
	
	// Update is called once per frame
	void Update () {
        var current = Util.GetUTCUnixTimeSecsLikeInt();
        var today = Util.GetUTCUnixTimeSecsLikeIntDay();
        
        this.dailyRewardsTime2.text = Localization.GetTranslationForWord(Localization.GetWord("CAMPAIGN_BUTTON_TIME")) + " " + Words.GetEndingTimeHour(current, today);
        this.dailyRewardsTime2.Commit();
	}
}
