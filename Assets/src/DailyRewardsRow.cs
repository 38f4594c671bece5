/*
 * One day's row, holding a day label, highlight and complete markers, and three reward blocks laid
 * out horizontally. setRewards needs at least three items and uses only the first three.
 */
using UnityEngine;

public class DailyRewardsRow : MonoBehaviour {
	public DailyRewardsBlock[] rewards;
	public tk2dTextMesh day;
	
	public GameObject highlight;
	public GameObject complete;

	public Color playerRankColor = Color.yellow;
	
	public void setRewards(DailyReward[] items){
		rewards[0].setHorisontal(items[0]);
		rewards[1].setHorisontal(items[1]);
		rewards[2].setHorisontal(items[2]);
	}

    public void RemoveSeparator()
    {
        var separator = transform.FindChild("Separator");
        if (separator != null)
        {
            GameObject.Destroy(separator.gameObject);
        }
    }
}
