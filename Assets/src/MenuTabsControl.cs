using System;
using UnityEngine;

// A row of tab buttons: a click raises OnSelect; the screen then calls ShowMask, and OnMaskCover tells it to switch.
public class MenuTabsControl : MonoBehaviour
{
	public tk2dUIItem[] buttons;

	public event Action<int> OnSelect;
	public event Action<int> OnMaskCover;

	private tk2dUIItem[] hooked = new tk2dUIItem[0];
	private int current;
	private bool covering;
	private bool raising; // OnMaskCover is being raised: a screen marking its tab from there is not covered again

	void Start()
	{
		Init();
	}

	public void Init()
	{
		// Unhooks the previous array so that calling Init again never double-hooks a click.
		foreach (tk2dUIItem button in hooked)
			button.OnClickUIItem -= OnTabClick;
		hooked = buttons;
		// Tabs spread evenly around x = 0: 4 buttons give a width of 512 and centres at -768,
		// -256, 256 and 768.
		float width = tabsWeight() / buttons.Length;
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].OnClickUIItem += OnTabClick;
			Vector3 p = buttons[i].transform.localPosition;
			buttons[i].transform.localPosition = new Vector3(width * (i + 0.5f) - tabsWeight() / 2f, p.y, p.z);
		}
	}

	protected virtual float tabsWeight()
	{
		return 2048f;
	}

	void OnTabClick(tk2dUIItem item)
	{
		current = Array.IndexOf(buttons, item);
		if (OnSelect != null)
			OnSelect(current);
	}

	// The tab is marked at once; the screen hears of it when the mask has covered it (next frame).
	public void SetTabPermament(int index)
	{
		current = index;
		covering = !raising;
	}

	public void ShowMask()
	{
		covering = true;
	}

	void Update()
	{
		if (covering)
		{
			// Cleared before raising, so a handler that calls ShowMask gets one more cover on the
			// next frame.
			covering = false;
			raising = true;
			if (OnMaskCover != null)
				OnMaskCover(current);
			raising = false;
		}
	}
}
