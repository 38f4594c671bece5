/*
 * Builds a self-scrolling list from the consecutive localization keys INFO_DOMINATION_1,
 * INFO_DOMINATION_2 and onward. Start clones the content's first row per key, stacking the clones
 * downward, and destroys the template afterwards. Update auto-advances the scroll unless the
 * background is pressed, and OnScroll keeps the stored position in step with manual scrolling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InfoWarMenu : MonoBehaviour
{
	[System.Serializable]
	public class Worker
	{
		public string role;
		
		public string name;
		
		public Worker(string _role, string _name)
		{
			role = _role;
			name = _name;
		}
	}
	
	public List<Worker> workers;
	
	public tk2dUIScrollableArea scrollablearea;
	
	float scrollpose;

    float step = 80f;
	
    float speed = 0.02f;
	
    private bool allowautoscroll = true;
	
	void Start()
	{
		for(int i = 1; i < 100; i++)
		{
			// The first missing key stops collection, so keys must be numbered without gaps; at
			// most 99 are read.
			if(Localization.GetWordUnsafe("INFO_DOMINATION_" + i.ToString()) == null)
				break;
			else
				workers.Add(new Worker(string.Empty, "INFO_DOMINATION_" + i.ToString()));
		}
		
		CreditsElement sample = scrollablearea.contentContainer.transform.GetChild(0).GetComponent<CreditsElement>();
		
		if(sample == null && SniperArena.APP_DEBUGMODE)
		{
			Debug.LogWarning("Credits element not found");
			
			return;
		}
		
		for(int i = 0, l = workers.Count; i < l; i++)
		{
			CreditsElement el = (CreditsElement)UnityEngine.Object.Instantiate(sample);
			el.transform.parent = scrollablearea.contentContainer.transform;
			el.transform.position = sample.transform.position;
			// Each clone is placed 80 * i units below the template.
			el.transform.localPosition = new Vector3(el.transform.localPosition.x, sample.transform.localPosition.y + step * i * -1, el.transform.localPosition.z);
			
			// A repeated role is left blank so it shows only once per run of equal roles.
			if(i > 0)
			{
				if(workers[i].role != workers[i-1].role)
				{
					LocalizationTextMesh role = (LocalizationTextMesh)el.role.gameObject.AddComponent<LocalizationTextMesh>();
					role.wordIndex = workers[i].role;
				}
				else
				{
					el.role.text = string.Empty;
				}
			}
			else
			{
				LocalizationTextMesh role = (LocalizationTextMesh)el.role.gameObject.AddComponent<LocalizationTextMesh>();
				role.wordIndex = workers[i].role;
			}
			
			LocalizationTextMesh peoplename = (LocalizationTextMesh)el.peoplename.gameObject.AddComponent<LocalizationTextMesh>();
			peoplename.wordIndex = workers[i].name;
		}
		
		// The measured content length gets 1024 units of padding.
		scrollablearea.ContentLength = scrollablearea.MeasureContentLength() + 1024;
		
		UnityEngine.Object.Destroy(sample.gameObject);
		
		scrollablearea.backgroundUIItem.OnDown += OnDownScroll;
        scrollablearea.backgroundUIItem.OnUp += OnUpScroll;
		
		scrollablearea.OnScroll += OnScroll;
	}
	
	private void OnScroll(tk2dUIScrollableArea area)
	{
		scrollpose = scrollablearea.Value;
	}
	
	void Update()
	{
		if(allowautoscroll)
		{
			// At 0.02 per second, a full pass takes 50 seconds before wrapping to 0.
			scrollpose += speed * Time.deltaTime;
			scrollpose = scrollpose > 1 ? 0 : scrollpose;
			scrollablearea.SetScrollPercentWithoutEvent(scrollpose);
		}
	}

    private void OnDownScroll()
    {
        allowautoscroll = false;
    }

    private void OnUpScroll()
    {
        allowautoscroll = true;
    }
}
