/*
 * Applies lock colours to the icon and text, and each frame sets its position to twice the parent
 * BoxCollider's center. On destroy it restores the normal colours. Without a collider it only
 * warns in debug mode and leaves the colours unchanged.
 */
using UnityEngine;

public class MenuBottomLockBtn : MonoBehaviour
{
	private BoxCollider box;

	public Color textColor;

	public Color iconColor;

	public tk2dSprite icon;

	public tk2dTextMesh text;

	public Color normaltextColor;

	public Color normaliconColor;

	private void Start()
	{
		Setup();
	}

	public void Setup()
	{
		// Setup is public, so it can be run again after the parent's collider changes.
		box = base.transform.parent.GetComponent<BoxCollider>();
		if (box == null)
		{
			if (SniperArena.APP_DEBUGMODE)
			{
				Debug.LogWarning("Box collider not found");
			}
			return;
		}
		if (icon != null)
		{
			icon.color = iconColor;
		}
		if (text != null)
		{
			text.color = textColor;
		}
		Update();
	}

	private void Update()
	{
		if (!(box == null))
		{
			base.transform.localPosition = new Vector3(box.center.x * 2f, box.center.y * 2f, base.transform.localPosition.z);
		}
	}

	private void OnDestroy()
	{
		if (icon != null)
		{
			icon.color = normaliconColor;
		}
		if (text != null)
		{
			text.color = normaltextColor;
		}
	}
}
