/*
 * Shows a reward value, or a pair of current and next VIP levels, on this object while hiding
 * every object listed in otherRewardPairs.
 */
using UnityEngine;

public class RewardPair : MonoBehaviour {
    public GameObject[] otherRewardPairs;
	public tk2dTextMesh valueLbl;

	public tk2dTextMesh vip_status_1;
	public tk2dTextMesh vip_status_2;
	public tk2dTextMesh valueLbl_1;
	public tk2dTextMesh valueLbl_2;
	public GameObject vip_2;

    public void Show(int value)
    {
        valueLbl.text = value.ToString();

        foreach (GameObject otherRewardPair in otherRewardPairs)
        {
            otherRewardPair.SetActive(false);
        }

        gameObject.SetActive(true);
    }

	public void ShowVIP(int value1, int value2)
	{
		// At VIP level 10 the next-level column is hidden; otherwise level n and n+1 are shown, so
		// level 3 gives "VIP 3" and "VIP 4".
		vip_2.gameObject.SetActive(SAUser.vip_status == 10 ? false : true);

		vip_status_1.text = Localization.GetTranslationForWord (Localization.GetWord ("VIP")) + " " + SAUser.vip_status;
		vip_status_2.text = Localization.GetTranslationForWord (Localization.GetWord ("VIP")) + " " + (SAUser.vip_status + 1);

		valueLbl_1.text = value1.ToString ();
		valueLbl_2.text = value2.ToString ();

		foreach (GameObject otherRewardPair in otherRewardPairs)
		{
			otherRewardPair.SetActive(false);
		}

		gameObject.SetActive(true);
	}
}
