using UnityEngine;

public class DailyRewardItem : MonoBehaviour {
	private const string DIALOG_PREFABS_PATH = "Prefabs/GUI/";
	public Transform container;
	public tk2dUIItem getButton;
	public tk2dTextMesh title;
	public GameObject recieved;
	private DailyReward reward;
	public DailyReward.EventType eventType;
	void onGet(tk2dUIItem item) {
		reward.Get ();
		setEnabled(false);
		DailyRewardDialog parent = this.GetComponentInParent<DailyRewardDialog>();
		parent.onGet();
	}

	public void prepare(DailyReward reward) {
		this.reward = reward;
		getButton.OnClickUIItem += onGet;
		setEnabled (false);
		getButton.gameObject.SetActive(!reward.received);
		recieved.SetActive(reward.received);
		if (reward.event_type == (int)DailyReward.EventType.Win) {
			title.GetComponent<LocalizationTextMeshWithArgs>().args = new object[]{SAUser.ret_wins};
		}
		if (reward.event_type == (int)DailyReward.EventType.Play) {
			title.GetComponent<LocalizationTextMeshWithArgs>().args = new object[]{SAUser.ret_battles};
		}
	}

	public bool getEnabled(){
		return getButton.GetComponent<Collider>().enabled;
	}

	public void setEnabled(bool enabled){
		getButton.GetComponent<Collider>().enabled = enabled;
		getButton.GetComponent<GrayButton>().grayed = enabled;
		getButton.GetComponent<MenuButtonGlowAnimate>().enabled = enabled ;
	}

	void Start () {
		if(reward != null) {
			DailyRewardsBlock block = this.LoadPrefab<DailyRewardsBlock>("Rewards/RewardBlock");
			block.setVertical(reward);
		}
	}

	public T LoadPrefab<T>(string name) where T : Component
	{
		string path = DIALOG_PREFABS_PATH+name;
		T go = Resources.Load<T>(path);
		if (go != null) {
			T dialog = Instantiate(go) as T;
			dialog.transform.parent = container;
			dialog.transform.localPosition = Vector3.zero;
			return dialog;
		}
		Debug.LogWarning("Cant find prefab: "+ path);
		return null;
	}
}
