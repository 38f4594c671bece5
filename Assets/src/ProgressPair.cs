/*
 * Shows this object and hides every object listed in otherRewardPairs, so one pair stays visible.
 */
using UnityEngine;

public class ProgressPair : MonoBehaviour
{
	public GameObject[] otherRewardPairs;	

	public void Show()
	{
		foreach(GameObject obj in otherRewardPairs)
		{
			obj.SetActive(false);
		}
		
		gameObject.SetActive(true);
	}
}
