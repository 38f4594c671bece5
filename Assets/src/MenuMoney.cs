/*
 * Copies crystal and dollar updates from the server link into the static Money values, subscribing
 * on Start and unsubscribing on destroy only if a server object still exists.
 */
using UnityEngine;

public class MenuMoney : MonoBehaviour {
	
	void Start ()
	{
		SocketServerLink.GetServer().OnCrystalsUpdate += OnCrystalsUpdate;
		SocketServerLink.GetServer().OnDollarsUpdate += OnDollarsUpdate;
	}

	void OnDestroy()
	{
		if(SocketServerLink.GetServer() != null)
		{
			SocketServerLink.GetServer().OnCrystalsUpdate -= OnCrystalsUpdate;
			SocketServerLink.GetServer().OnDollarsUpdate -= OnDollarsUpdate;	
		}
	}
	
	void OnDollarsUpdate (int value)
	{
		Money.Dollars = value;
	}
	
	void OnCrystalsUpdate (int value)
	{
		Money.Cry = value;
	}
}
