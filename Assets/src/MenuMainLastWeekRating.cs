/*
 * Requests one kind of rating from the server link when enabled while its loading placeholder is
 * still showing. Each request coroutine shows the placeholder, waits half a second and sends the
 * request if logged in. Otherwise it waits 1.5 more seconds and starts a fresh copy of itself, so
 * it retries every two seconds until login.
 */
using System.Collections;
using UnityEngine;

public class MenuMainLastWeekRating : MonoBehaviour
{
	public enum RatingType
	{
		personal=0,
		squad=1,
		region=2,
		merc=3
	}

	public GameObject loadinggo;
	public GameObject contentgo;

	public RatingType ratingType=RatingType.personal;

	void OnEnable () 
	{
		// An inactive placeholder means content is already shown, so no request is made; merc is
		// the fallback for any other type.
		if(loadinggo.activeSelf)
		{
			if(ratingType == RatingType.region) StartCoroutine(GetRegionRating());
			else if(ratingType == RatingType.squad) StartCoroutine(SquadGetRatings());
			else if(ratingType == RatingType.personal) StartCoroutine(GetRating());
			else StartCoroutine(GetMercRating());
		}
	}
	void OnDisable()
	{
		if(ratingType == RatingType.region)	StopCoroutine("GetRegionRating");
		else if(ratingType == RatingType.squad) StopCoroutine("SquadGetRatings");
		else if(ratingType == RatingType.merc) StopCoroutine("GetMercRating");
		else StopCoroutine("GetRating");
	}

	IEnumerator GetRating()
	{
		loadinggo.SetActive(true);
		contentgo.SetActive(false);

		yield return new WaitForSeconds(0.5f);
		
		// The argument passed to GetRatings is the only difference between this and the region and
		// merc coroutines.
		if(SocketServer.Logged) {
			SocketServerLink.Instance.GetRatings(1);		
		}
		else
		{
			yield return new WaitForSeconds(1.5f);
			StartCoroutine(GetRating());
		}
	}

	IEnumerator GetRegionRating()
	{
		loadinggo.SetActive(true);
		contentgo.SetActive(false);
		
		yield return new WaitForSeconds(0.5f);
		
		if(SocketServer.Logged) {
			SocketServerLink.Instance.GetRatings(7);		
		}
		else
		{
			yield return new WaitForSeconds(1.5f);
			StartCoroutine(GetRegionRating());
		}
	}

	IEnumerator GetMercRating()
	{
		loadinggo.SetActive(true);
		contentgo.SetActive(false);
		
		yield return new WaitForSeconds(0.5f);
		
		if(SocketServer.Logged) {
			SocketServerLink.Instance.GetRatings(8);		
		}
		else
		{
			yield return new WaitForSeconds(1.5f);
			StartCoroutine(GetMercRating());
		}
	}
	
	IEnumerator SquadGetRatings()
	{
		loadinggo.SetActive(true);
		contentgo.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		
		if(SocketServer.Logged) {
			SocketServerLink.Instance.SquadGetRatings(1);		
		}
		else
		{
			yield return new WaitForSeconds(1.5f);
			StartCoroutine(SquadGetRatings());
		}
	}
}
