/*
 * Turns a press and release on this object's collider into a tap, raising OnPressed, and keeps the
 * Highlight object lit while the press is held. Each frame Update casts a ray through the camera
 * named by cameraName at each touch, or at the mouse when there are no touches. A press counts
 * only if that ray hits this transform. Moving more than MAX_DELTA_MOVEMENT from the press point,
 * or releasing after MAX_TIME, cancels the tap.
 */
using System;
using UnityEngine;

public class Button : MonoBehaviour
{
	public string cameraName;

	public Action OnPressed;

	public GameObject Highlight;

	/// <summary>
	/// Backing flag for the pressed property; write through that property so Highlight stays in
	/// sync.
	/// </summary>
	private bool _pressed;

	/// <summary>
	/// -1 sets every bit, so the default mask hits all layers.
	/// </summary>
	public LayerMask raycastLayerMask = -1;

	/// <summary>
	/// Left at -1, the blocking check in Update is skipped entirely.
	/// </summary>
	public LayerMask raycastBlockLayerMask = -1;

	private const float MAX_DELTA_MOVEMENT = 20f;

	private const float MAX_TIME = 1.5f;

	private int fingerID;

	/// <summary>
	/// Screen point of the press; it is not updated while dragging, so drag distance is measured
	/// from the start.
	/// </summary>
	private Vector2 previousPosition;

	private float previousTime;

	/// <summary>
	/// Setting this also shows or hides Highlight, when one is assigned.
	/// </summary>
	private bool pressed
	{
		get
		{
			return this._pressed;
		}
		set
		{
			this._pressed = value;
			if (this.Highlight)
			{
				this.Highlight.SetActive(this._pressed);
			}
		}
	}

	private void Start()
	{
		// An empty name falls back to the default GUI camera name.
		if (string.IsNullOrEmpty(this.cameraName))
		{
			this.cameraName = "GuiCamera (dont rename elements!!!)";
		}
	}

	private void Update()
	{
		if (Input.touchCount > 0)
		{
			Touch[] touches = Input.touches;
			foreach (Touch touch in touches)
			{
				// Drag cancel: press at (100,100), move to (115,112), distance about 19.2, so the
				// press is kept; at (120,100) it is 20, still kept; beyond 20 it is dropped.
				if (this.pressed && touch.fingerId == this.fingerID && (this.previousPosition - touch.position).magnitude > MAX_DELTA_MOVEMENT)
				{
					this.pressed = false;
				}
				// Only a new touch, or the end of a touch while pressed, needs a raycast.
				if (touch.phase != TouchPhase.Began && (touch.phase != TouchPhase.Ended || !this.pressed))
				{
					continue;
				}
				int count = tk2dUIManager.allCameras.Count;
				bool flag = false;
				for (int j = 0; j < count; j++)
				{
					if (!(tk2dUIManager.allCameras[j].name == this.cameraName))
					{
						continue;
					}
					tk2dUICamera tk2dUICamera = tk2dUIManager.allCameras[j];
					Ray ray = tk2dUICamera.HostCamera.ScreenPointToRay(touch.position);
					RaycastHit hitInfo;
					if (!Physics.Raycast(ray, out hitInfo, tk2dUICamera.HostCamera.farClipPlane, (int)this.raycastLayerMask))
					{
						continue;
					}
					// With a block mask, the block ray must hit something. If what it hits is not
					// named "ScrollBox", the whole Update stops, including the remaining touches.
					if ((int)this.raycastBlockLayerMask != -1)
					{
						RaycastHit hitInfo2;
						if (!Physics.Raycast(ray, out hitInfo2, tk2dUICamera.HostCamera.farClipPlane, (int)this.raycastBlockLayerMask))
						{
							continue;
						}
						if (hitInfo2.collider != null && hitInfo2.collider.name != "ScrollBox")
						{
							return;
						}
					}
					if (hitInfo.transform == base.transform)
					{
						flag = true;
						break;
					}
				}
				// A touch that missed this button ends processing of all later touches for this
				// frame.
				if (!flag)
				{
					return;
				}
				if (touch.phase == TouchPhase.Began)
				{
					this.previousPosition = touch.position;
					this.previousTime = Time.time;
					this.fingerID = touch.fingerId;
					this.pressed = true;
				}
				else if (touch.phase == TouchPhase.Ended && this.pressed && touch.fingerId == this.fingerID)
				{
					this.pressed = false;
					if (Time.time - this.previousTime < MAX_TIME && this.OnPressed != null)
					{
						this.OnPressed();
					}
				}
			}
			// When touches exist, the mouse path below is not run.
			return;
		}
		if (this.pressed && (this.previousPosition - (Vector2)Input.mousePosition).magnitude > MAX_DELTA_MOVEMENT)
		{
			this.pressed = false;
		}
		// Continues only on a mouse-down, or on a mouse-up while pressed.
		if (!Input.GetMouseButtonDown(0) && (!Input.GetMouseButtonUp(0) || !this.pressed))
		{
			return;
		}
		int count2 = tk2dUIManager.allCameras.Count;
		bool flag2 = false;
		for (int k = 0; k < count2; k++)
		{
			if (!(tk2dUIManager.allCameras[k].name == this.cameraName))
			{
				continue;
			}
			tk2dUICamera tk2dUICamera2 = tk2dUIManager.allCameras[k];
			Ray ray2 = tk2dUICamera2.HostCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hitInfo3;
			if (!Physics.Raycast(ray2, out hitInfo3, tk2dUICamera2.HostCamera.farClipPlane, (int)this.raycastLayerMask))
			{
				continue;
			}
			if ((int)this.raycastBlockLayerMask != -1)
			{
				RaycastHit hitInfo4;
				if (!Physics.Raycast(ray2, out hitInfo4, tk2dUICamera2.HostCamera.farClipPlane, (int)this.raycastBlockLayerMask))
				{
					continue;
				}
				if (hitInfo4.collider != null && hitInfo4.collider.name != "ScrollBox")
				{
					return;
				}
			}
			if (hitInfo3.transform == base.transform)
			{
				flag2 = true;
				break;
			}
		}
		if (!flag2)
		{
			return;
		}
		// Mouse presses keep no finger id; any later button-up over the button completes the tap.
		if (Input.GetMouseButtonDown(0))
		{
			this.previousPosition = Input.mousePosition;
			this.previousTime = Time.time;
			this.pressed = true;
		}
		else if (this.pressed)
		{
			this.pressed = false;
			if (Time.time - this.previousTime < MAX_TIME && this.OnPressed != null)
			{
				this.OnPressed();
			}
		}
	}
}
