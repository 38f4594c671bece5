/*
 * Runs the daily reward dialog. setRewards builds new reward objects from the input list, marks
 * some as received, prepares the matching item for each, and enables the items of the active
 * rewards. getCounter starts at the number of active rewards; onGet lowers it and hides the dialog
 * at zero. Update also hides the dialog once it is idle, the back button is hidden and all three
 * items are disabled. The all-rewards button swaps the dialog for a view instantiated from the
 * prefab and rewires the back button; OnBackFromList reverses this. Start reads activeRewards, so
 * setRewards needs to be called before it.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyRewardDialog : DialogBasic {
	public DailyRewardItem loginReward;
	public DailyRewardItem playReward;
	public DailyRewardItem winReward;
	public tk2dUIItem allButton;
	public GameObject prefab;
	public tk2dUIItem backButton;
	public tk2dCameraAnchor anchor;
	public tk2dTextMesh bottomText;
	private GameObject allRewardsView;
	private int activeDay;
	private int getCounter;
	private List<DailyReward> activeRewards;

	/// <summary>
	/// Maps an event type to its item; any other type returns null.
	/// </summary>
	DailyRewardItem ItemByType(int type) {
		switch(type) {
			case  (int)DailyReward.EventType.Login: return loginReward;
			case  (int)DailyReward.EventType.Play: return playReward;
			case  (int)DailyReward.EventType.Win: return winReward;
		}
		return null;
	}

	public void setRewards(List<DailyReward> _rewards, List<DailyReward> activeRewards) {
		this.activeRewards = activeRewards;

		List<DailyReward> rewards = new List<DailyReward>();
		// Received flags below are set on these new instances, not on the entries of _rewards.
		_rewards.ForEach((reward) => rewards.Add(new DailyReward(reward)));

		// если уже получали награду за вход
		if(!activeRewards.Exists(reward => reward.event_type == (int)DailyReward.EventType.Login)) {
			DailyReward login = rewards.Find(reward => reward.event_type == (int)DailyReward.EventType.Login);
			if(login != null) login.received = true;
		}

		// если набрали 3 боя и награда уже получена
		if(!activeRewards.Exists(reward => reward.event_type == (int)DailyReward.EventType.Play) && SAUser.ret_battles >= 3) {
			DailyReward play = rewards.Find(reward => reward.event_type == (int)DailyReward.EventType.Play);
			if(play != null) play.received = true;
		}

		// если набрали 5 побед и награда уже получена
		if(!activeRewards.Exists(reward => reward.event_type == (int)DailyReward.EventType.Win) && SAUser.ret_wins >= 5) {
			DailyReward win = rewards.Find(reward => reward.event_type == (int)DailyReward.EventType.Win);
			if(win != null) win.received = true;
		}

		// activeDay ends as the day of the last reward in the list.
		rewards.ForEach((reward) => {
			ItemByType(reward.event_type).prepare(reward);
			activeDay = reward.day;
		});
		activeRewards.ForEach((reward) => ItemByType(reward.event_type).setEnabled(true));
		// With two active rewards, the second onGet call hides the dialog.
		getCounter = activeRewards.Count;

		// The bottom text shows only when every reward is received; an empty list counts as all
		// received.
		bottomText.gameObject.SetActive(allRewardsReceived(rewards));
	}

	private bool allRewardsReceived(List<DailyReward> rewards) {
		return !rewards.Exists(reward => !reward.received);
	}

	public void onGet() {
		getCounter--;
		if(getCounter <= 0){
			Hide();
		}
	}

	void Awake(){
	}

	protected override void Update(){
		base.Update();
		if(!backButton.gameObject.activeSelf && state == States.idle 
		   && !loginReward.getEnabled() && !playReward.getEnabled() && !winReward.getEnabled()){
			Hide();
		}
	}
	
	void OnBack(){
		Hide();
	}
	
	void OnBackFromList(){
		dialog.gameObject.SetActive(true);
		allRewardsView.SetActive(false);
		Destroy(allRewardsView);
		backButton.OnClick -=OnBackFromList;
		backButton.OnClick +=OnBack;
		// The back button stays hidden while any active reward is waiting to be collected.
		this.backButton.gameObject.SetActive(activeRewards.Count <= 0);
	}
	public override void Start () {
		base.Start();
		
		// Passes activeDay to the view's controller if it has one.
		allButton.OnClickUIItem += delegate(tk2dUIItem item) {
			dialog.gameObject.SetActive(false);

			allRewardsView =  Instantiate(prefab) as GameObject;
			allRewardsView.transform.parent = this.gameObject.transform;
			allRewardsView.transform.localPosition = Vector3.zero;
			DailyRewardsController controller = allRewardsView.GetComponentInChildren<DailyRewardsController>();
			if(controller) {
				controller.activeDay = activeDay;
			}

			// The back button now closes the list instead of the whole dialog.
			backButton.OnClick -= OnBack;
			backButton.OnClick +=OnBackFromList;
			this.backButton.gameObject.SetActive(true);
		};
		
		anchor.AnchorCamera = dialogCamera.GetComponent<Camera>();
		this.backButton.gameObject.SetActive(activeRewards.Count <= 0);
		backButton.OnClick +=OnBack;
	}

	/// <summary>
	/// Unlike the all-rewards button, this neither passes activeDay nor rewires the back button.
	/// </summary>
	public void ShowAllRewards() {
		dialog.gameObject.SetActive(false);
		
		allRewardsView =  Instantiate(prefab) as GameObject;
		allRewardsView.transform.parent = this.gameObject.transform;
		allRewardsView.transform.localPosition = Vector3.zero;
	}
}
