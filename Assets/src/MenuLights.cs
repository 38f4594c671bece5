/*
 * Spawns the shared light prefabs as children of this object. The static list is filled by a
 * download started by an instance that finds it null; once filled, instances spawn the lights at
 * once.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuLights : MonoBehaviour 
{
	public static List<GameObject> lights;

	void Awake()
	{
		if(lights==null)  
		{
			Download();
		}else
		{
			CreateLights();
		}
	}

	void OnDestroy()
	{
		MenuLightsDownloader.Instance.DownloadComplete -= CreateLights;
	}

	void Download()
	{
		MenuLightsDownloader.Instance.DownloadComplete+=CreateLights;
		MenuLightsDownloader.Instance.Download();
	}

	void CreateLights()
	{
		foreach(GameObject light in lights)
		{
			GameObject lightc=Instantiate(light,transform.position,transform.rotation,transform) as GameObject;
			lightc.name=lightc.name.Replace("(Clone)",string.Empty);
		}
	}

}
