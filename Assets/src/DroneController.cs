/*
 * Caches downloaded drone prefabs by type. Switch either shows a cached prefab, replacing the
 * previous instance, or starts one bundle download. When that download finishes, it caches the
 * result and calls Switch again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Shows the chosen drone's model in the menu, downloading it when missing
public class DroneController : MonoBehaviour
{
	private Dictionary<int, GameObject> models = new Dictionary<int, GameObject>();
	private LoadingBundle loading;
	private GameObject current;

	public void Switch(int type)
	{
		GameObject model;
		if (!models.TryGetValue(type, out model))
		{
			StopDownload();
			loading = gameObject.AddComponent<LoadingBundle>();
			loading.dontUseMessages = true;
			loading.autoInstantiate = false;
			// Type 3 gives the bundle name "menudrones/drone_03"; the version is the manifest hash
			// for that name.
			loading.formData = "menudrones/" + String.Format("drone_{0:D2}", type);
			loading.version = ManifestDownloader.Instance.GetHash(loading.formData);
			loading.OnDownloadedGO += delegate(List<GameObject> objs)
			{
				models[type] = objs[0];
				// The cached prefab stays inactive; only the copies made from it below are
				// activated.
				objs[0].SetActive(false);
				StopDownload();
				Switch(type);
			};
			loading.OnDownloadError += StopDownload;
			loading.Download();
			return;
		}
		if (current != null)
			Destroy(current);
		current = (GameObject)Instantiate(model);
		current.transform.parent = transform;
		current.transform.localPosition = Vector3.zero;
		current.transform.localScale = Vector3.one;
		current.SetActive(true);
	}

	public void StopDownload()
	{
		if (loading == null)
			return;
		if (loading.isLoading())
			loading.StopDownload();
		Destroy(loading);
		loading = null;
	}
}
