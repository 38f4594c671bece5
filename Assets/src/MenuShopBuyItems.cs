/*
 * Builds a vertical, scrollable list of shop items for one Shop.Groups group. OnEnable clears the
 * list and starts GetItems, which after a 0.25 s wait creates one prefab row per matching item. It
 * also schedules a collider resize one second later. Items with a future limited_end are shown,
 * and the earliest of those times goes into updateTime. Refresh then checks the clock every second
 * and rebuilds the list once that time has passed. The inprocess flag stops a second build from
 * starting while one is pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuShopBuyItems : MonoBehaviour
{
	public GameObject loadinggo;
	public GameObject contentgo;
	public GameObject shopprefab;
	public Shop.Groups group;
	public tk2dUIScrollableArea scroll;
	private bool inprocess;
	private long updateTime;

	// fix dragable area
	public BoxCollider boxColliderFix;
	public tk2dSlicedSprite LineTop, LineBottom;

	private void OnEnable()
	{
		Reset();
		On();
		// Delayed so the line sprites have settled into their positions before being measured.
		Invoke("FixCollider", 1f);
	}

	private void FixCollider()
	{
		// Width comes from the top line, and height is the vertical gap between the top and bottom
		// lines.
		boxColliderFix.size = new Vector3(LineTop.dimensions.x,
										  LineTop.transform.localPosition.y - LineBottom.transform.localPosition.y,
											boxColliderFix.size.z);
	}

	public void On()
	{
		StartCoroutine(GetItems());
		// GetItems runs synchronously up to its first yield, so this reset happens before
		// OnGetItems searches for the earliest end time.
		updateTime = long.MaxValue;
	}

	public void Reset()
	{
		List<GameObject> children = new List<GameObject>();
		foreach (Transform child in scroll.contentContainer.transform)
		{
			children.Add(child.gameObject);
		}
		// Children are gathered into a list first so the hierarchy is not changed while it is
		// being enumerated.
		children.ForEach(child => Destroy(child));

		loadinggo.SetActive(true);
		contentgo.SetActive(false);
	}

	private void OnDisable()
	{
		StopCoroutine("GetItems");
		// Clearing the flag lets the next OnEnable start a fresh build.
		inprocess = false;
	}

	private IEnumerator GetItems()
	{
		if (!inprocess)
		{
			inprocess = true;
			loadinggo.SetActive(true);
			contentgo.SetActive(false);

			yield return new WaitForSeconds(0.25f);
			OnGetItems();
		}
	}

	private void OnGetItems()
	{
		int pos = 0;

		foreach (Dictionary<int, ShopItem> shopItems in Shop.items)
		{
			foreach (KeyValuePair<int, ShopItem> si in shopItems)
			{

				// An item is listed if it is in this group and either has no end time (0) or its
				// end time is still ahead of now.
				if ((si.Value.group == group && si.Value.limited_end - Util.GetUTCUnixTimeMSecs() > 0) ||
					(si.Value.limited_end == 0 && si.Value.group == group))
				{
					// Keeps the earliest end time. Ends at 5000 and 3000 leave updateTime at 3000.
					if (si.Value.limited_end < updateTime && si.Value.limited_end != 0)
						updateTime = si.Value.limited_end;

					GameObject shopElement = (GameObject)Instantiate(shopprefab);
					shopElement.transform.parent = scroll.contentContainer.transform;
					// Rows are 185 units apart, going down, so the third row (pos 2) sits at y =
					// -370.
					shopElement.transform.localPosition = new Vector3(0, pos * 185 * -1, 0);

					ShopBuyElement be = shopElement.GetComponent<ShopBuyElement>();
					be.Init(si.Value);
					pos++;
				}
			}
		}

		loadinggo.SetActive(false);
		contentgo.SetActive(true);

		// The scroll is measured and reset to the top only when at least one row was created.
		if (pos > 0)
		{
			scroll.ContentLength = scroll.MeasureContentLength() - 70;
			scroll.Value = 1;
			scroll.contentContainer.transform.localPosition = new Vector3(0, 0, 0);
		}

		// Refresh is scheduled only when some listed item has an end time.
		if (updateTime != long.MaxValue)
			StartCoroutine("Refresh");

		inprocess = false;
	}

	private void Update()
	{
	}

	private IEnumerator Refresh()
	{
		yield return new WaitForSeconds(1f);

		// With updateTime at 3000 and the clock at 3000 or later, the list is rebuilt. Earlier
		// than that, the check repeats one second later.
		if (Util.GetUTCUnixTimeMSecs() >= updateTime)
		{
			Reset();
			On();
		}
		else
			StartCoroutine("Refresh");
	}
}
