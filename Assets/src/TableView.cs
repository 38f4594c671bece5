/*
 * Start calls OnStart and then ReloadContent, which rebuilds all rows under a fresh root;
 * subclasses supply the count, the cells and optional per-row heights.
 */
using UnityEngine;

// A scrolling list of OnCount() rows made by OnCell, each OnHeight tall, laid top down.
public abstract class TableView : MonoBehaviour
{
	public float cellHeight = 120f;
	public tk2dUIScrollableArea scroll;
	private GameObject root;

	protected abstract int OnCount();
	protected abstract GameObject OnCell(int i);

	protected virtual void OnStart() {}

	protected virtual float OnHeight(int i)
	{
		return cellHeight;
	}

	void Start()
	{
		OnStart();
		ReloadContent();
	}

	protected void ReloadContent()
	{
		float offsety = 0;
		// Removes the previous root together with all its rows before new ones are built.
		Destroy(root);
		root = new GameObject();
		root.transform.parent = scroll.contentContainer.transform;
		root.transform.localPosition = Vector3.zero;
		for (int i = 0, count = OnCount(); i < count; i++)
		{
			float height = OnHeight(i);
			GameObject go = OnCell(i);
			go.transform.parent = root.transform;
			// Centers each row in its own slot; e.g. heights 120 then 0 place rows at -60 and
			// -120, and a zero-height row takes no space.
			go.transform.localPosition = new Vector3(0, -offsety - height / 2f, 0);
			offsety += height;
		}
		scroll.ContentLength = offsety;
	}
}
