/*
 * A drop-down list built from a fixed set of element objects, where only the selected element is
 * visible while closed. Init runs once, from Start or from the first OnDrop, and wires the drop
 * button and each element's click. The drop button opens the list. Clicking an element swaps its
 * position with the current selection, closes the list and raises OnSelect with that element's
 * stored values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GUISelector : MonoBehaviour {

	public delegate void OnSelectDgt(int intV, float floatV, string stringV, GameObject gameobjV, UnityEngine.Object objV);
	public OnSelectDgt OnSelect;

	public enum States {closed, opened}
	
	public States state;
	public tk2dSlicedSprite background;
	public List<GUISelectorElement> elements;
	public tk2dUIItem dropButton;
	
	public float contentheight = 120f;
	
	private GUISelectorElement firstelement;
	
	private bool inited;
	
	// Use this for initialization
	void Start () {
		Init();
		
	}
	
	private void Init()
	{
		if(inited) return;

		// With fewer than two elements nothing is wired and inited stays false, so every later
		// OnDrop repeats this check.
		if(elements.Count<2)
		{
			if (SniperArena.APP_DEBUGMODE)
			Debug.LogWarning("Elements less than 2");
			return;
		}

		firstelement = elements[0];
		dropButton.OnClick += OnDrop;
		
		foreach(var element in elements)
		{
			
			var item = element.GetComponent<tk2dUIItem>();
			
			// Elements without a tk2dUIItem are still shown but cannot be chosen.
			if(item==null)
			{
				continue;
			}else{
				item.OnClickUIItem += OnElementClick;
			}
			
		}
		inited = true;

		foreach(var element in elements) {
			element.gameObject.SetActive(firstelement==element );
		}

	}
	
	public void OnDrop()
	{

		Init();

		if(state == States.closed)
		{
			
			dropButton.transform.Rotate(0 ,0 ,180);

			// The drop button's collider is off while the list is open, so the list closes only
			// through an element click.
			dropButton.GetComponent<Collider>().enabled = false;

			foreach(var element in elements)
			{
				element.gameObject.SetActive(true );
			}
			
			// The background grows to one contentheight per element; for example, 4 elements at
			// 120 give 480.
			background.dimensions = new Vector2(background.dimensions.x, contentheight*elements.Count);
			background.transform.GetChild(0).GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(background.dimensions.x, contentheight*elements.Count);
			
			state = States.opened;
		}
	}
	
	private void Close()
	{
		if(state == States.opened)
		{
			dropButton.transform.Rotate(0 ,0 ,180);
			dropButton.GetComponent<Collider>().enabled = true;

			foreach(var element in elements)
			{
				element.gameObject.SetActive(firstelement==element );
			}
			
			background.dimensions = new Vector2(background.dimensions.x, contentheight);
			background.transform.GetChild(0).GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(background.dimensions.x, contentheight);
			state = States.closed;
		}
	}

	public void OnElementClick(tk2dUIItem item)
	{

		if(state == States.opened)
		{
			var elem = item.GetComponent<GUISelectorElement>();
			
			// The old selection's position is saved before it is overwritten, so the chosen
			// element takes the visible slot; clicking the current selection swaps it with itself
			// and changes nothing.
			TransformData tData = TransformUtils.Clone(firstelement.transform);
			
			firstelement.transform.localPosition = elem.transform.localPosition;
			elem.transform.localPosition = tData.localPosition;
			
			firstelement = elem;
			
			Close();

			if(OnSelect!=null)
			{
				OnSelect(elem.intValue, elem.floatValue, elem.stringValue, elem.gameObjectValue, elem.objectValue);
			}
		}
	}

}
