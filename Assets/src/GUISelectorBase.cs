/*
 * Base class for a drop-down whose cells come from a subclass and sit inside a tk2d scrollable
 * area. Start hooks the drop button, hides the scroll area, calls the subclass's OnStart and then
 * builds the cells. Opening shows the scroll area, enlarges the background and rebuilds the cells.
 * Close reverses the visual changes.
 */
using UnityEngine;

public abstract class GUISelectorBase<T> : MonoBehaviour {

	public enum States {closed, opened}
	
	public States state;
	public tk2dSlicedSprite background;
	
	public tk2dUIItem dropButton;
	
	public float contentheight = 120f;
	public float cellHeight = 120f;

	public Transform Arrow;
	public tk2dUIMask mask;
	public tk2dUIScrollableArea scroll;
	public GameObject current;
	private GameObject root;
	
	/// <summary>
	/// Subclasses supply the cell count and create each cell; OnCell is called once per index on
	/// every rebuild.
	/// </summary>
	protected abstract int OnCount();
	protected abstract GameObject OnCell(int i);
	
	void Start () {
		dropButton.OnClick += this.OnDrop;
		scroll.gameObject.SetActive(false);
		OnStart();
		ReloadContent();
	}
	
	protected virtual void OnStart(){}

	/// <summary>
	/// In the base class this only closes the list.
	/// </summary>
	public virtual void SetCurrent(int index)
	{
		Close();
	}
	
	private void ReloadContent()
	{
		int i = 0;
		int count = OnCount();
		float offsety = 0;
		// Each rebuild destroys the previous container along with all its cells, then creates a
		// fresh container under the scroll content.
		Destroy(root);
		root = new GameObject();
		root.transform.parent = scroll.contentContainer.transform;
		root.transform.localPosition = new Vector3(0, 0, 0);
		root.transform.localScale = Vector3.one;
		root.transform.localRotation = Quaternion.identity;
        for(i=0; i<count; i++)
        {
            float height = OnHeight(i);
            GameObject go = OnCell(i);
            go.transform.parent = root.transform;
            // Cells stack downward from the top, each centred in its own slot; with 120-high
            // cells, cell 0 sits at y -60 and cell 1 at -180.
            go.transform.localPosition = new Vector3(0, offsety*-1 - height/2f, 0);
            offsety += height;
        }
		// The content length is the sum of all heights, and the scroll position is set to 1
		// without raising its event.
		scroll.ContentLength = offsety;
		scroll.SetScrollPercentWithoutEvent(1);
	}
	
	protected virtual float OnHeight(int i)
	{
		return cellHeight;
	}
	
	public virtual void OnDrop()
	{
		if(state == States.closed)
		{
			Arrow.transform.Rotate(0 ,0 ,180);
			scroll.gameObject.SetActive(true);
			// The scroll object must carry a ScrollAnimation component.
			scroll.GetComponent<ScrollAnimation>().scrolling = true;
			state = States.opened;
			
			// The background height is the header height plus the visible scroll length.
			background.dimensions = new Vector2(background.dimensions.x, contentheight+scroll.VisibleAreaLength);
			background.transform.GetChild(0).GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(background.dimensions.x, contentheight+scroll.VisibleAreaLength);
			
			ReloadContent();
			
		}else{
			Close();
		}
	}
	
	public void Close()
	{
		if(state == States.opened)
		{
			Arrow.transform.Rotate(0 ,0 ,180);
			
			scroll.gameObject.SetActive(false);
			
			state = States.closed;
			
			background.dimensions = new Vector2(background.dimensions.x, contentheight);
			background.transform.GetChild(0).GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(background.dimensions.x, contentheight);
			
		}
	}
}
