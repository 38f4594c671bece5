/*
 * Lays out a horizontally scrolling, wrap-around row of cells inside a tk2dUIScrollableArea and
 * converts between the scroll value and cell indices. Subclasses supply the cell count, the cell
 * objects and, optionally, per-cell widths through OnCount, OnCell and OnHeight. Start calls
 * OnStart before ReloadContent, so a subclass can resize the visible area that ReloadContent
 * reads. Current and CurrentMiddle use the fixed cellHeight, not OnHeight.
 */
using UnityEngine;


public abstract class DynamicTableView : MonoBehaviour
{
	public float offset;
	
	public tk2dUIScrollableArea scroll;

	private GameObject root;

	protected abstract int OnCount();
	
	protected abstract GameObject OnCell(int i);
	
	public float cellHeight = 120f;

	protected virtual void OnStart()
	{

	}
	
	void Start()
	{
		scroll.OnScrollEnd += (obj) => {
			Debug.Log (Current);
		};
		
		OnStart ();

		ReloadContent ();

		scroll.Value = scroll.Value;
	}
	
	public void ReloadContent()
	{
		GameObject.Destroy (root);
		
		root = new GameObject ();
		
		root.transform.parent = scroll.contentContainer.transform;
		
		root.transform.localPosition = new Vector3 (0, 0, 0);
		root.transform.localScale = Vector3.one;
		root.transform.localRotation = Quaternion.identity;
		
		int count = OnCount ();
		
		float length = 0f;
		
		// Example: a VisibleAreaLength of 300 and a cellHeight of 120 give ceil(2.5) + 1 = 4.
		int onScreen = (int)Mathf.Ceil(scroll.VisibleAreaLength / cellHeight) + 1;
		
		if( count > 0 ) {
			// Cells advance along local x. This pass covers the list at least once, and the next
			// pass appends onScreen wrapped copies. For example, count 5 and onScreen 4 give
			// Max(5, 4 + 1) = 5 cells, then 4 more, 9 in all.
			for(int i = 0; i < Mathf.Max(count, onScreen + ( count - onScreen % count ) ); i++) {
				
				int index = (i % count);
				
				float height = OnHeight(index);
				
				var element = OnCell( index );
				
				element.transform.parent = root.transform;
				element.transform.localPosition = new Vector3 (offset + length * 1f, 0f, 0);
				element.transform.localScale = Vector3.one; 
				
				length += height;
			}
			
			for(int i = 0; i < onScreen; i++) {
				
				int index = (i % count);
				
				float height = OnHeight(index);
				
				var element = OnCell( index );
				
				element.transform.parent = root.transform;
				element.transform.localPosition = new Vector3 (offset + length * 1f, 0f, 0);
				element.transform.localScale = Vector3.one; 
				
				length += height;
			}
		}
		
		scroll.ContentLength = length;
	}
	
	protected virtual float OnHeight(int i) {
		return cellHeight;
	}
	
	public int Middle {
		get {
			
			int middle = (int)Mathf.Floor(scroll.VisibleAreaLength / 2f / cellHeight);
			
			return middle;
		}
	}
	
	public int CurrentMiddle {
		get {
			return (Current + Middle) % (OnCount ());
		}
		set {
			Current = value - Middle;
		}
	}
	
	public int Current {
		get {
			
			int count = OnCount();
			
			float scrollPos = (scroll.ContentLength - scroll.VisibleAreaLength) * scroll.Value;
			
			float height = cellHeight;
			
			// Snaps to the nearest multiple of height: with a height of 120, 250 becomes 240 and
			// 170 becomes 120.
			float scrollPosFix = scrollPos + (height / 2f - (scrollPos + (height / 2f)) % height );
			
			return Mathf.Abs(Mathf.RoundToInt ((scrollPosFix / cellHeight) % count));
		}
		
		set {	
			int count = OnCount();
			
			// Negative indices wrap once by adding count. Example: an index of 2 with cellHeight
			// 120 over a scroll range of 780 gives 240 / 780 ≈ 0.31.
			scroll.Value = cellHeight * ( value < 0 ? value + count : value ) / (scroll.ContentLength - scroll.VisibleAreaLength);
		}
	}
}
