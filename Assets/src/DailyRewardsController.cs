/*
 * Fills a scroll area with one DailyRewardsRow per reward day. OnEnable clears the old rows and
 * starts GetItems, which shows the loading object, waits 0.25 seconds, then calls OnGetItems to
 * build the rows and show the content. The inprocess flag blocks a second load while one is
 * pending, and it is cleared when the rows are built or the component is disabled.
 */
using System.Collections;
using System.Linq;

using UnityEngine;

public class DailyRewardsController : MonoBehaviour
{
    public GameObject loadinggo;
    public GameObject contentgo;
    public tk2dUIScrollableArea scroll;
	public float angle;
	public Transform spiner;
	public GameObject rowprefab;
	bool inprocess;
    /// <summary>
    /// Rows whose day is at or below activeDay get the highlight; days below it are also marked
    /// complete and tinted with completeColor.
    /// </summary>
    public int activeDay;
	
	public Color completeColor;

	public void Reset(){
		
		var go_childs = new System.Collections.Generic.List<GameObject>();
		foreach(var child in scroll.contentContainer.transform){
			go_childs.Add(((Transform)child).gameObject);
		}
		go_childs.ForEach(delegate(GameObject child) {Destroy(child);});
		loadinggo.SetActive(true);
		contentgo.SetActive(false);
	}
	
	
	void OnGetItems(){
		
        // Groups keep the order in which each day first appears in ServerData.daily_rewards, and
        // the query is enumerated anew by each loop.
        var items = from t in ServerData.daily_rewards group t by t.day into g select g;
        var itemsCount = items.Count();
        var lastd = -1;
        // The first pass counts one extra slot for each jump of more than 2 between neighbouring
        // days, and lastd starts at -1. Example: days 1, 2, 3, 10 add one slot at 10, because |3 -
        // 10| is 7, giving 5 rows.
        foreach (var g in items)
        {
            if (Mathf.Abs(lastd - g.Key) > 2)
            {
                itemsCount++;
            }
            lastd = g.Key;
        }
		// Rows are 100 apart at y = i * 100 - offset_y; for 5 rows the offset is 450, so the rows
		// run from -450 to -50.
		float offset_y = 100f * itemsCount - 50f;
        int i = 0;
        lastd = -1;
        foreach (var g in items)
        {
            var d = g.Key;
            if (Mathf.Abs(lastd - g.Key) > 2)
            {
                var go_empty = (GameObject)GameObject.Instantiate(rowprefab);
                go_empty.transform.parent = scroll.contentContainer.transform;
                go_empty.transform.localPosition = new Vector3(0, i * 100f - offset_y, 0);
                var row_empty = go_empty.GetComponent<DailyRewardsRow>();
                // The filler row is judged as day d - 1, so it is highlighted and completed
                // together with the day before the jump.
                row_empty.highlight.SetActive(activeDay >= d - 1);
                row_empty.complete.SetActive(activeDay > d - 1);
                if (activeDay > d - 1)
                {
                    row_empty.highlight.GetComponent<tk2dBaseSprite>().color = completeColor;
                }

                // setRewards reads three entries, so the filler row gets three placeholder
                // rewards, and every real day likewise needs at least three rewards.
                row_empty.setRewards(new DailyReward[]{
                    new DailyReward(-1, -1), new DailyReward(-1, -1), new DailyReward(-1, -1)});
                row_empty.day.text = "...";
                i++;
            }
			var go = (GameObject)GameObject.Instantiate(rowprefab);
			go.transform.parent = scroll.contentContainer.transform;
            go.transform.localPosition = new Vector3(0, i * 100f - offset_y, 0);
			var row = go.GetComponent<DailyRewardsRow>();
            row.highlight.SetActive(activeDay >= d);
            row.complete.SetActive(activeDay > d);
            if (activeDay > d)
            {
                row.highlight.GetComponent<tk2dBaseSprite>().color = completeColor;
            }
			row.setRewards(g.ToArray());
            row.day.text = d.ToString();
            // Only the row in slot 0 loses its separator; a leading filler row occupies that slot,
            // and then the first day keeps its separator.
            if (i == 0)
            {
                row.RemoveSeparator();
            }
            i++;
            lastd = g.Key;
		}


        scroll.ContentLength = scroll.MeasureContentLength() - 130f;
        // A Value of 1 puts the scroll at the end of its range.
        scroll.Value = 1;
		
		loadinggo.SetActive(false);
		contentgo.SetActive(true);
		
		inprocess = false;
	}
	
	void OnEnable(){
		Reset();
		On();
	}
	
	public void On(){
		StartCoroutine(GetItems());
	}
	
	void OnDisable(){
		StopCoroutine("GetItems");
		inprocess = false;
	}
	
	IEnumerator GetItems(){
		if(!inprocess){
			inprocess = true;
			loadinggo.SetActive(true);
			contentgo.SetActive(false);
			yield return new WaitForSeconds(0.25f);
			OnGetItems();
		}
		yield break; 
	}
	
	void Update () {
		// The spinner turns angle degrees per second around z.
		spiner.Rotate(new Vector3(0, 0, angle * Time.deltaTime));
	}
}
