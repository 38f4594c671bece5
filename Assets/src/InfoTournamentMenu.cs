/*
 * Builds a self-scrolling info list from INFO_TOURNAMENT_ keys, followed by a schedule heading and
 * tournament start times converted to the device's local time. ServerData.tournament_schedule
 * holds times as UTC HHMM integers. DisplayLocalSchedule shifts them by the current UTC offset,
 * sorts them and appends the formatted strings to workers before Start clones one row per entry.
 * Pressing the scroll background pauses auto-scroll, and releasing it resumes from the last manual
 * position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InfoTournamentMenu : MonoBehaviour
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
			// The first missing key ends the list; at most 99 keys are read.
			if(Localization.GetWordUnsafe("INFO_TOURNAMENT_" + i.ToString()) == null)
				break;
			else
				workers.Add(new Worker(string.Empty, "INFO_TOURNAMENT_" + i.ToString()));
		}

        workers.Add(new Worker(string.Empty, "TOURNAMENT_SCHEDULE"));
        // This must run before the row loop, which reads workers.Count once when it starts.
        this.DisplayLocalSchedule();

		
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
			// Row i sits 80 * i units below the template.
			el.transform.localPosition = new Vector3(el.transform.localPosition.x, sample.transform.localPosition.y + step * i * -1, el.transform.localPosition.z);
			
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
			
			// Schedule times contain ':' and are not localization keys, so they are written
			// directly.
			if (workers[i].name.Contains(":"))
			{
				el.peoplename.text = workers[i].name;
			}
			else
			{
				LocalizationTextMesh peoplename = (LocalizationTextMesh) el.peoplename.gameObject.AddComponent<LocalizationTextMesh>();
				peoplename.wordIndex = workers[i].name;
			}
		}
		
		scrollablearea.ContentLength = scrollablearea.MeasureContentLength() + 1024;
		
		UnityEngine.Object.Destroy(sample.gameObject);
		
		scrollablearea.backgroundUIItem.OnDown += OnDownScroll;
        scrollablearea.backgroundUIItem.OnUp += OnUpScroll;
		
		scrollablearea.OnScroll += OnScroll;
	}

    /// <summary>
    /// Adds the offset's hours and minutes, carries minutes into hours and wraps hours into 0..23.
    /// With offset +3:30, 2330 becomes 26 h 60 min, carried to 27:00, then wrapped to 300. With
    /// offset -4:30, 0015 becomes -4 h -15 min, then -5:45, then 1945.
    /// </summary>
    void DisplayLocalSchedule()
    {
        int hours=0;
        int minutes=0;

        TimeZone localZone = TimeZone.CurrentTimeZone;

        TimeSpan currentOffset = localZone.GetUtcOffset(System.DateTime.Now);

        int hCurrentOffset = currentOffset.Hours;

        List<int> scheduled = new List<int>();

        foreach (int schedTime in ServerData.tournament_schedule)
        {
            int hSched = schedTime / 100;
            int mSched = schedTime % 100;

            int hLocal = hSched + hCurrentOffset;
            int mLocal = mSched + currentOffset.Minutes;

            if (mLocal < 0)
            {
                mLocal = mLocal + 60;
                hLocal = hLocal - 1;
            }
            if (mLocal >= 60)
            {
                mLocal = mLocal - 60;
                hLocal = hLocal + 1;
            }

            if (hLocal < 0)
            {
                hLocal = 24 + hLocal;
            }
            if (hLocal >= 24)
            {
                hLocal = hLocal - 24;
            }

            int newTime = hLocal*100 + mLocal;

            scheduled.Add(newTime);
        }

        // Sorting after conversion orders rows by local clock time, so a wrapped 300 moves ahead
        // of 2100.
        scheduled.Sort();

        foreach (int time in scheduled)
        {
            hours = time / 100;
            minutes = time % 100;

            // 12-hour format is used only for an English or Spanish system language combined with
            // a UTC offset hour in -11..-3 or 8..10. Every other case prints 24-hour time with
            // unpadded hours, so 905 becomes 9:05.
            if (Application.systemLanguage == SystemLanguage.English || Application.systemLanguage == SystemLanguage.Spanish)
            {
                if ((hCurrentOffset >= -11 && hCurrentOffset <= -3) || (hCurrentOffset >= 8 && hCurrentOffset <= 10))
                {
                    // 0 maps to 12 AM, 12 to 12 PM and 13..23 to 1..11 PM, so 1305 becomes 1:05
                    // PM.
                    if (hours == 12)
                    {
                        String time1 = String.Empty + hours + ":" + String.Format("{0:00}", minutes) + " PM";
                        this.workers.Add(new Worker(String.Empty, time1));
                    }
                    else if (hours > 12)
                    {
                        hours = hours - 12;
                        String time1 = String.Empty + hours + ":" + String.Format("{0:00}", minutes) + " PM";
                        this.workers.Add(new Worker(String.Empty, time1));
                    }
                    else if (hours == 0)
                    {
                        hours = 12;
                        String time1 = String.Empty + hours + ":" + String.Format("{0:00}", minutes) + " AM";
                        this.workers.Add(new Worker(String.Empty, time1));
                    }
                    else
                    {
                        String time1 = String.Empty + hours + ":" + String.Format("{0:00}", minutes) + " AM";
                        this.workers.Add(new Worker(String.Empty, time1));
                    }
                }
                else
                {
                    String time2 = String.Empty + hours + ":" + String.Format("{0:00}", minutes);
                    this.workers.Add(new Worker(String.Empty, time2));
                }
            }
            else
            {
                String time2 = String.Empty + hours + ":" + String.Format("{0:00}", minutes);
                this.workers.Add(new Worker(String.Empty, time2));
            }

        }
        
    }
	
	private void OnScroll(tk2dUIScrollableArea area)
	{
		scrollpose = scrollablearea.Value;
	}
	
	void Update()
	{
		if(allowautoscroll)
		{
			// At 0.02 of the range per second, a full pass takes 50 seconds before wrapping to 0.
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
