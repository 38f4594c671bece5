/*
 * Fills one achievement row from an AchievementStages. A click on the reward button hides the
 * button and asks the server for the reward of the current stage's id.
 */
using UnityEngine;

// A row of the achievements list: name, icon, progress, and the reward button while the reward waits.
public class AchivementItemRow : MonoBehaviour
{
	public tk2dTextMesh achivName;
	public tk2dSprite icon;
	public tk2dTextMesh progressText;
	public tk2dUIProgressBar progressBar;
	public tk2dUIItem rewardButton;
	public GameObject separator;

	private AchievementStages achievement;

	public void Init(AchievementStages stages)
	{
		achievement = stages;
		icon.SetSprite(stages.IconName);
		// The progress text is capped at the goal, so a progress of 12 on a goal of 10 reads "10 /
		// 10"; the bar is given the uncapped ratio.
		progressText.text = Mathf.Min(stages.progress, stages.Current.amount) + " / " + stages.Current.amount;
		progressBar.Value = (float)stages.progress / stages.Current.amount;
		// The button is shown only for the player's own list, and only while the stage waits for
		// its reward.
		rewardButton.gameObject.SetActive(stages.stage == AchievementStages.Stage.GetReward && MenuAchivements.id == SAUser.USER_DB_ID);
		rewardButton.OnClick += OnReward;
	}

	public void RemoveSeparator()
	{
		separator.SetActive(false);
	}

	void OnReward()
	{
		rewardButton.gameObject.SetActive(false);
		SocketServerLink.Instance.GetAchievementReward(achievement.Current.id);
	}
}
