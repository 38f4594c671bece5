/*
 * Displays a weapon model in a menu and fetches the model and its camo textures on demand.
 * SwitchWeapon leads to SetupWeapon, which either starts a WeaponDownloader download and retries
 * from its completion handler, or instantiates the cached model under this transform and passes on
 * to SetupWeaponCamo. That step waits on WeaponCamoDownloader when the camo textures are empty,
 * then calls ShowWeapon to activate, correct and texture the model. After AddBundleDelegates,
 * LoadingBundle downloads also arrive through OnDownloaded into loadedElement. FixedUpdate polls
 * both downloaders to create and feed progress overlays, which the completion handlers destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuWeaponLoaded : MonoBehaviour
{
	/// <summary>
	/// Invoked with the weapon type and the placed object once a bundle download has been attached
	/// or matched to a child.
	/// </summary>
	public delegate void OnLoadedDeligate(int weaponType, GameObject weapon);

	private const string LOADER_PATH = "Prefabs/GUI/LoaderOffset";
	public OnLoadedDeligate OnLoaded;
    
	public LoadingBundle loadingBundle;
	public GameObject loader;
	public GameObject loadedElement;
    public GameObject modelBlock;
    /// <summary>
    /// Holds modelBlock's active state from before OnDownloaded forced it on, so the coroutine can
    /// hide it again afterwards.
    /// </summary>
    private bool oldmodelblockactivestate = false;
    
	/// <summary>
	/// Camo download overlay; m_LoaderWeapon is the weapon download overlay. Both are created
	/// lazily by ShowLoader and ShowLoaderWeapon.
	/// </summary>
	public MenuLoader m_Loader;
	public MenuLoader m_LoaderWeapon;
    
	/// <summary>
	/// One-shot callback: ShowWeapon invokes it and then clears it, so a listener has to subscribe
	/// again before each switch.
	/// </summary>
	public System.Action OnWeaponSwitched;

	/// <summary>
	/// Read by ShowWeapon; SetupWeapon sets these only once the model is available.
	/// </summary>
	private int currentWeaponType = 0;
	private int currentWeaponCamo;

	/// <summary>
	/// Must run before a bundle download so that download reaches OnDownloaded; OnDestroy removes
	/// the same handlers.
	/// </summary>
	public void AddBundleDelegates()
	{
		loadingBundle.OnDownloadedGO += OnDownloaded;
		loadingBundle.OnStartDownload += OnStartDownload;
	}

	public void RemoveBundleDelegates()
	{
		loadingBundle.OnDownloadedGO -= OnDownloaded;
		loadingBundle.OnStartDownload -= OnStartDownload;
	}

	public void OnStartDownload()
	{
		loader.SetActive(true);
	}

	void OnDestroy()
	{
		loadingBundle.OnDownloadedGO -= OnDownloaded;
		loadingBundle.OnStartDownload -= OnStartDownload;
	}

	/// <summary>
	/// Destroys any overlays already assigned, so overlays exist only while FixedUpdate sees a
	/// download in progress.
	/// </summary>
	void Start()
	{
		if (m_Loader != null)
		{
			Destroy(m_Loader.gameObject);
			m_Loader = null;
		}

		if (m_LoaderWeapon != null)
		{
			Destroy(m_LoaderWeapon.gameObject);
			m_LoaderWeapon = null;
		}
	}

	public void OnDownloaded(List<GameObject> objects)
	{
        if (modelBlock != null)
        {
            oldmodelblockactivestate = modelBlock.activeSelf;
            modelBlock.SetActive(true);
        }
		loader.SetActive(false);
		StartCoroutine(OnDownloadedNumerator(objects));
	}

	/// <summary>
	/// Only the first object in the list is used.
	/// </summary>
	IEnumerator OnDownloadedNumerator(List<GameObject> objects)
	{
		// Strips the suffixes so the name matches both the weapon lookup and an existing child.
		// For example, "Rifle_1(Clone)" becomes "Rifle".
		objects[0].name = objects[0].name.Replace("(Clone)", string.Empty);
		objects[0].name = objects[0].name.Replace("_1", string.Empty);
		Weapon weapon = Weapons.GetWeaponViaName(objects[0].name);

		Transform child = transform.FindChild(objects[0].name);

		// The rotation is fixed at 270 degrees around Y, which is the same rotation SetupWeapon
		// applies.
		weapon.bundleOptions.modelDefaultPos = objects[0].transform.localPosition;
		weapon.bundleOptions.modelDefaultRot = Quaternion.Euler(0f, 270f, 0f);

		// These are read before reparenting. The world position is then written back as the local
		// position.
		Vector3 pos = objects[0].transform.position;
		Vector3 scale = objects[0].transform.localScale;

		if (child == null)
		{
			SniperArena.ResetShader(objects[0]);
			objects[0].transform.parent = transform;
			objects[0].transform.localPosition = pos;
			objects[0].transform.localScale = scale;
			loadedElement = objects[0];
			// Keeps a hidden copy as the weapon's model, so a later SetupWeapon can instantiate it
			// without downloading. The yield resumes on the next frame.
			if(weapon.bundleOptions.model == null)
			{
				var newobject = Instantiate(objects[0]);
				yield return newobject;

				weapon.bundleOptions.model = (GameObject)newobject;
                weapon.bundleOptions.model.SetActive(false);
			}
		}
		else
		{
			child.transform.localPosition = pos;
			child.transform.localScale = scale;
			loadedElement = child.gameObject;
			Destroy(objects[0]);
		}
		if (OnLoaded != null)
		{
			OnLoaded(weapon.type, loadedElement);
		}

        // Hides modelBlock again only if it was inactive before OnDownloaded.
        if (modelBlock != null && oldmodelblockactivestate == false)
        {
            oldmodelblockactivestate = true;
            modelBlock.SetActive(false);
        }
	}

	public bool IsLoading()
	{
		return WeaponDownloader.Instance.IsLoading() || WeaponCamoDownloader.Instance.IsLoading();
	}

	public void StopDownload()
	{
		WeaponDownloader.Instance.StopDownload();
		WeaponCamoDownloader.Instance.StopDownload();
	}

	void SetupWeapon(int newWeapon, int camo_type)
	{
		Weapon w = Weapons.GetWeaponViaType(newWeapon);

		// The completion handler checks this == null because a destroyed Unity object compares
		// equal to null. Once the model exists, Reset clears the children and the second
		// SetupWeapon call takes the else branch.
		if (w.bundleOptions.model == null)
		{
			if (loadedElement != null)
			{
				loadedElement.SetActive(false);            
			}

			WeaponDownloader.Instance.DownloadComplete += delegate ()
			{
				if (this == null) return;
				ShowLoaderWeapon(false);
				if (w.bundleOptions.model != null)
				{
					Reset();
					SetupWeapon(newWeapon, camo_type);
				}
			};

			WeaponDownloader.Instance.DownloadWeapon(newWeapon);
		}
		else
		{
			// Reuses the current instance when the names match. A new instance is renamed for that
			// comparison, placed at the origin with unit scale, and left inactive until ShowWeapon
			// runs.
			if (loadedElement == null || loadedElement.name != w.name)
			{
				if (loadedElement != null)
				{
					Destroy(loadedElement);
				}
				loadedElement = Instantiate(w.bundleOptions.model) as GameObject;
				loadedElement.name = loadedElement.name.Replace("(Clone)", "");
				loadedElement.name = loadedElement.name.Replace("___1", "");
				loadedElement.SetActive(false);
				loadedElement.transform.parent = transform;
				loadedElement.transform.localPosition = Vector3.zero;
				loadedElement.transform.localScale = Vector3.one;
				var rot = Quaternion.Euler(0f, 270f, 0f);
				loadedElement.transform.localRotation = rot;
			}
			currentWeaponCamo = camo_type;
			currentWeaponType = w.type;
			SetupWeaponCamo(newWeapon, camo_type);
		}
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so the children are still present during this
	/// frame.
	/// </summary>
	public void Reset()
	{
		loadedElement = null;
		foreach (Transform t in transform)
		{
			Destroy(t.gameObject);
		}
	}

	/// <summary>
	/// newHelmet is passed straight through as the weapon type.
	/// </summary>
	public void SwitchWeapon(int newHelmet, int camo_type)
	{
		SetupWeapon(newHelmet, camo_type);
	}

	void ShowWeapon()
	{
		if (loadedElement == null) return;
		Weapon weapon = Weapons.GetWeaponViaType(currentWeaponType);
		loadedElement.SetActive(true);

		MenuArmoryPosCorrection armoryPos = GetComponent<MenuArmoryPosCorrection>();
		if (armoryPos != null)
			armoryPos.CorrectPosition(weapon.type, loadedElement);

		MenuArmorySizeCorrection armorySize = GetComponent<MenuArmorySizeCorrection>();
		if (armorySize != null)
			armorySize.CorrectSize(weapon.type, loadedElement);

		// A negative camo means no camo. The texture is applied only when the bundle already holds
		// textures.
		if (currentWeaponCamo >= 0)
		{
			var selectedcamobundle = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, currentWeaponType, currentWeaponCamo);
			if (selectedcamobundle.tex2D.Count > 0)
			{
				SetupTexture(selectedcamobundle, weapon, currentWeaponCamo);
			}
		}

		if (OnWeaponSwitched != null) OnWeaponSwitched();
		OnWeaponSwitched = null;
	}

	void SetupWeaponCamo(int newWeapon, int camo_type)
	{

		// A null bundle returns without showing the weapon. When textures are missing, the handler
		// calls back into this method once they are present.
		if (camo_type >= 0)
		{
			Tunings.BundleOptions selectedcamobundle = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, newWeapon, camo_type);
			if (selectedcamobundle == null)
				return;
			if (selectedcamobundle.tex2D.Count > 0)
			{
				ShowWeapon();
			}
			else
			{
				WeaponCamoDownloader.Instance.DownloadCamo(newWeapon, camo_type);
				WeaponCamoDownloader.Instance.DownloadComplete += () =>
				{
					if (this == null) return;
					ShowLoader(false);
					if (selectedcamobundle.tex2D.Count > 0)
					{
						SetupWeaponCamo(newWeapon, camo_type);
					}
				};
			}
		}
		else
		{
			ShowWeapon();
		}
	}

	/// <summary>
	/// Loads the loader prefab from Resources, tags its name with "_camo" and parents it to the
	/// grandparent transform. Showing it hides loadedElement until ShowWeapon reactivates it.
	/// </summary>
	void ShowLoader(bool show)
	{
		if (show)
		{
			if (m_Loader == null)
			{
				var loader = Resources.Load<GameObject>(LOADER_PATH);
				var loaderInst = (GameObject)Instantiate(loader);
				loaderInst.name = loaderInst.name + "_camo";
				m_Loader = loaderInst.GetComponent<MenuLoader>();
				m_Loader.transform.parent = transform.parent.parent;
				m_Loader.transform.localPosition = Vector3.zero;
				m_Loader.transform.localScale = Vector3.one;

				m_Loader.loader.SetActive(true);
			}
		}
		else
		{
			if (m_Loader != null)
			{
				Destroy(m_Loader.gameObject);
				m_Loader = null;
			}
		}

		if (loadedElement != null && show)
		{
			loadedElement.SetActive(false);
		}
	}

	private void ShowLoaderWeapon(bool show)
	{
		if (show)
		{
			if (m_LoaderWeapon == null)
			{
				var loader = Resources.Load<GameObject>(LOADER_PATH);
				var loaderInst = (GameObject)Instantiate(loader);
				loaderInst.name = loaderInst.name + "_wp";
				m_LoaderWeapon = loaderInst.GetComponent<MenuLoader>();
				m_LoaderWeapon.transform.parent = transform.parent.parent;
				m_LoaderWeapon.transform.localPosition = Vector3.zero;
				m_LoaderWeapon.transform.localScale = Vector3.one;

				m_LoaderWeapon.loader.SetActive(true);
			}
		}
		else
		{
			if (m_LoaderWeapon != null)
			{
				Destroy(m_LoaderWeapon.gameObject);
				m_LoaderWeapon = null;
			}
		}

		if (loadedElement != null && show)
		{
			loadedElement.SetActive(false);
		}
	}

	/// <summary>
	/// An overlay is created when progress falls in [0.01, 1). For example, 0.5 with no overlay
	/// calls ShowLoader(true), and later steps feed the progress bar. Only the completion handlers
	/// remove an overlay.
	/// </summary>
	void FixedUpdate()
	{
		if (m_Loader != null)
		{
			m_Loader.progressbar.Value = WeaponCamoDownloader.Instance.Progress;
		}
		else
		{
			if (WeaponCamoDownloader.Instance.Progress >= 0.01f && WeaponCamoDownloader.Instance.Progress < 1f)
			{
				ShowLoader(true);
			}
		}

		if (m_LoaderWeapon != null)
		{
			m_LoaderWeapon.progressbar.Value = WeaponDownloader.Instance.Progress;
		}
		else
		{
			if (WeaponDownloader.Instance.Progress >= 0.01f && WeaponDownloader.Instance.Progress < 1f)
			{
				ShowLoaderWeapon(true);
			}
		}
	}

	/// <summary>
	/// Picks the first texture whose name contains the tuning name. If none matches, the renderers
	/// are left unchanged. Reading r.material gives each renderer its own material instance.
	/// </summary>
	void SetupTexture(Tunings.BundleOptions selectedcamobundle, Weapon weapon, int camo_type)
	{
		Texture albedo = null;
		Tunings.Tuning tuning = Tunings.GetTuning(Tunings.TuningGroups.WeaponCamo, weapon.type, camo_type);
		foreach (Texture2D tex in selectedcamobundle.tex2D)
		{
			if (tex.name.Contains(tuning.name))
			{
				albedo = tex;
				break;
			}
		}

		if (loadedElement != null)
		{
			Renderer[] rs = loadedElement.GetComponentsInChildren<Renderer>();
			foreach (Renderer r in rs)
			{
				if (r.material != null && albedo != null)
				{
					r.material.SetTexture("_MainTex", albedo);
				}
			}
		}
	}
}
