using UnityEngine;
using System;

// The player's scope: switches the zoomed view on and off, sets the camera's FOV from the zoom (dragging the
// scope's zoom button, the mouse wheel, a pinch), shows the zoom on the HUD and plays a shot's kick.
[RequireComponent(typeof(GameLooking))]
public class GameScopeControl : MonoBehaviour
{
	// A shot's kick: the FOV opens by power and the view rises by stun, each at its out speed, then both
	// come back at their in speeds (units a second; 0 is at once).
	[Serializable]
	public class ShootEffect
	{
		public float stun;
		public float power;
		public float fovInSpeed;
		public float fovOutSpeed;
		public float stunInSpeed;
		public float stunOutSpeed;
	}

	// Two-finger pinch zoom in the scope (an option of the player's).
	public class ZoomTouchControl : MonoBehaviour
	{
		public static bool ZoomGestureActive;

		private float lastDistance;

		void Update()
		{
			UITouch[] touches = TouchManager.Instance.touches;
			GameScopeControl control = GetComponent<GameScopeControl>();
			if (touches.Length < 2 || !control.InScope())
			{
				ZoomGestureActive = false;
				return;
			}
			float distance = Vector2.Distance(touches[0].position, touches[1].position);
			// The first frame of a two-finger touch only records the distance, so the zoom does
			// not jump.
			if (ZoomGestureActive)
			{
				// The pinch change is a fraction of the screen height: spreading 200 px on a 1000
				// px screen adds 0.2 zoom.
				control.AddZoom((distance - lastDistance) / Screen.height);
			}
			lastDistance = distance;
			ZoomGestureActive = true;
		}

		void OnDisable()
		{
			ZoomGestureActive = false;
		}
	}

	public Camera mainCamera;
	public Camera gunCamera;
	public GameActionButtons actionButtons;
	public GameScope.ZoomLimits zoomFOVLimits = new GameScope.ZoomLimits();
	public GameScope.ZoomLimits zoomTextLimits = new GameScope.ZoomLimits();
	public GameLooking.NoiseParams noiseParams = new GameLooking.NoiseParams();
	public float defalutZoomValue = 1;
	public double FOVSpeed;

	public event Action<bool> OnScopeSwitch;

	// HudBridge loads the weapon's own scope at start
	public GameScope scope { get { return HudBridge.instance.scope; } }

	private GameLooking looking;
	private bool inScope;
	/// <summary>
	/// zoom is 0..1 along the limits. -1 means not set yet, and the first switch into the scope
	/// then applies defalutZoomValue.
	/// </summary>
	private float zoom = -1;
	private float freeFOV;
	private float fov;
	private ShootEffect effect;
	private bool kickOut;
	private float kickFOV;
	private float kickStun;
	private bool dragging;
	private float dragY;

	void Awake()
	{
		looking = GetComponent<GameLooking>();
	}

	void Start()
	{
		freeFOV = fov = mainCamera.fieldOfView;
		tk2dUIManager.Instance.OnScrollWheelChange += OnScrollWheelChange;
	}

	void OnDestroy()
	{
		tk2dUIManager.Instance.OnScrollWheelChange -= OnScrollWheelChange;
	}

	public bool InScope()
	{
		return inScope;
	}

	public void OnScopeButtonDown()
	{
		Switch(!inScope);
	}

	public void OffScope()
	{
		Switch(false);
	}

	// value: the magnification shown (zoomTextLimits)
	public void SetZoom(float value)
	{
		// InverseLerp clamps to 0..1. With limits 2..8, a value of 4 gives 0.333.
		zoom = Mathf.InverseLerp(zoomTextLimits.min, zoomTextLimits.max, value);
		UpdateZoom();
	}

	public void DoShootEffect(ShootEffect shootEffect)
	{
		effect = shootEffect;
		kickOut = true;
	}

	private void Switch(bool on)
	{
		if (on && zoom < 0)
		{
			SetZoom(defalutZoomValue);
		}
		inScope = on;
		scope.zoomScope.SetActive(on);
		gunCamera.enabled = !on;
		looking.SetNoise(on, on ? noiseParams : new GameLooking.NoiseParams()); // out of the scope, no sway: the aim is where it was
		UpdateZoom();
		HudBridge.instance.OnScopeSwitch(on);
		if (OnScopeSwitch != null)
		{
			OnScopeSwitch(on);
		}
	}

	private void AddZoom(float delta)
	{
		zoom = Mathf.Clamp01(zoom + delta);
		UpdateZoom();
	}

	private void UpdateZoom()
	{
		// The look sensitivity factor runs from 1 at zoom 0 to addToAddSensitivityViaZoom at full
		// zoom. It is always 1 out of the scope.
		looking.addSensitivityViaZoom = inScope ? Mathf.Lerp(1f, looking.addToAddSensitivityViaZoom, zoom) : 1f;
		HudBridge.instance.UpdateZoom(zoom, Mathf.Lerp(zoomTextLimits.min, zoomTextLimits.max, zoom));
	}

	private void OnScrollWheelChange(float change)
	{
		if (inScope)
		{
			AddZoom(change);
		}
	}

	void Update()
	{
		tk2dUIItem zoomButton = scope.zoomButton;
		if (inScope && tk2dUIManager.Instance.PressedUIItem == zoomButton)
		{
			float y = zoomButton.Touch.position.y;
			// The first pressed frame only stores y, so the drag adds nothing until the finger
			// moves.
			if (dragging)
			{
				AddZoom((y - dragY) / Screen.height);
			}
			dragY = y;
			dragging = true;
		}
		else
		{
			dragging = false;
		}

		// Zoom 0 maps to the widest FOV (max) and 1 to the narrowest (min).
		float target = inScope ? Mathf.Lerp(zoomFOVLimits.max, zoomFOVLimits.min, zoom) : freeFOV;
		// A FOVSpeed of 0 or less sets the FOV at once instead of easing toward it.
		fov = FOVSpeed > 0 ? Mathf.Lerp(fov, target, (float)FOVSpeed * Time.deltaTime) : target;

		if (effect != null)
		{
			if (kickOut)
			{
				kickFOV = Step(kickFOV, effect.power, effect.fovOutSpeed);
				kickStun = Step(kickStun, effect.stun, effect.stunOutSpeed);
				// The kick turns back once both FOV and stun have reached their peaks.
				kickOut = kickFOV != effect.power || kickStun != effect.stun;
			}
			else
			{
				kickFOV = Step(kickFOV, 0, effect.fovInSpeed);
				kickStun = Step(kickStun, 0, effect.stunInSpeed);
			}
		}
		// The kick is added on top of the eased zoom FOV, so it never changes the zoom itself.
		mainCamera.fieldOfView = fov + kickFOV;
		looking.SetStun(kickStun);
	}

	private static float Step(float from, float to, float speed)
	{
		return speed > 0 ? Mathf.MoveTowards(from, to, speed * Time.deltaTime) : to;
	}
}
