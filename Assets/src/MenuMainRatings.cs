/*
 * While enabled, switches the active rating view every five seconds, wrapping from the last view
 * to the first. On the first enable with a squad it asks the server for tournament info and squad
 * data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuMainRatings : MonoBehaviour 
{	
	static bool isDone = false;

	public GameObject[] ratingViews;
	
	void OnEnable()
	{
	    // isDone is static, so these requests go out once for all instances; with squad_id 0
	    // nothing is sent, and a later enable can still try.
	    if (!isDone && SAUser.squad_id != 0)
	    {
	        SocketServerLink.Instance.TournamentGetInfo();
	        SocketServerLink.Instance.SquadGetData(SAUser.squad_id);
	        isDone = true;
	    }
		StartCoroutine(СhangeRating());
	}

	void OnDisable()
	{
		StopCoroutine("СhangeRating");
	}
	
	IEnumerator СhangeRating()
	{
		for(int i = 0; i < 1000; i++)
		{
			yield return new WaitForSeconds(5);
			for(int j = 0; j < ratingViews.Length; j++)
			{
				if(ratingViews[j].activeSelf)
				{
					int next = (j + 1) < ratingViews.Length ? j + 1 : 0;
					for(int x = 0; x < ratingViews.Length; x++)
					{
						ratingViews[x].SetActive(x == next);
					}
					break;
				}
			}
		}
	}
}
