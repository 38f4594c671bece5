/*
 * Keeps the loader hidden for half a second after enabling. After that it shows the loader when
 * the bar value changes and hides it at 0 or 1, and the hide wins when both happen in the same
 * frame.
 */
using UnityEngine;

public class MenuLoaderActivateOffset : MonoBehaviour 
{
	public GameObject loader;
	public tk2dUIProgressBar progressbar;

	private float		onenabletime=0;
	private float		oldprogressvalue=0;
	private float		waitsecs=0.5f;

	public void OnEnable()
	{
		onenabletime=Time.time;
	}

	void Update () 
	{
		if(Mathf.Abs(onenabletime-Time.time)<=waitsecs) 
		{
			loader.SetActive(false);
		}else
		{
			if(oldprogressvalue!=progressbar.Value)
			{
				loader.SetActive(true);
			}

			if(progressbar.Value==1 || progressbar.Value==0) 
			{
				loader.SetActive(false);
			}
		}
		oldprogressvalue=progressbar.Value;
	}
}
