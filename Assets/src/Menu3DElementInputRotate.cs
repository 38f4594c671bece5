/*
 * Turns presses on a tk2d UI item into drag-to-rotate and pinch- or scroll-to-scale control of
 * another transform, and spins it on its own when idle. OnDown and OnUp set fingerId. Update reads
 * mouse axes or the matching touch only while fingerId is not -1, adding yaw into deltaInput.x and
 * pitch (or Z roll when forZAxis is set) into deltaInput.y. Every frame the angles are clamped and
 * wrapped, then turned into toRotation, which element.localRotation eases toward. When allowScale
 * is on, deltaScale is eased into localScale the same way. Start must run first, since it hooks
 * the button events and seeds toRotation and the timers.
 */
using UnityEngine;

public class Menu3DElementInputRotate : MonoBehaviour
{
	public Transform element;
	public GameObject loader;
	/// <summary>
	/// Seconds without a press before the pitch is zeroed and the idle spin starts.
	/// </summary>
	public float resetTime = 3f;
	public float speed = 3f;
	/// <summary>
	/// deltaInput.y is clamped to plus or minus this many degrees every frame.
	/// </summary>
	public float limitY = 45f;
	public bool allowScale = false;
	
	private tk2dUITouch touchTk;
	/// <summary>
	/// -1 means nothing is held. Any other value turns on input reading in Update and, for touch,
	/// picks which touch to follow.
	/// </summary>
	private int fingerId;
	private tk2dUIItem button;
	private tk2dCamera guicamera;
	/// <summary>
	/// Degrees per second added to the yaw while idle.
	/// </summary>
	private float ROTATION_SPEED = 20.0f;
	/// <summary>
	/// Target angles in degrees: x is yaw, and y is pitch or Z roll.
	/// </summary>
	private Vector2 deltaInput;
	
	[HideInInspector]
	public float deltaScale = 1;
	public Quaternion toRotation;
	private float lastTouchTime = 0;
	[HideInInspector]
	public Vector3 scaleVelo = Vector3.zero;
	
	private float oldScaleTouchDistance = 0;
	
	public bool forZAxis = false;
	
	public bool forHelmet = false;
	
	/// <summary>
	/// Set on every frame with recent input, so that the first idle frame zeroes deltaInput.y once
	/// before the spin begins.
	/// </summary>
	private bool m_DeltaReset = false;
	
	private void Start ()
	{
		button = GetComponent<tk2dUIItem>();
		button.OnDownUIItem += OnDown;
		button.OnUpUIItem += OnUp;
		guicamera = tk2dCamera.Instance;
		fingerId = -1;
		
		toRotation = element.rotation;
		deltaInput = Vector2.zero;
		lastTouchTime = Time.time;
		
		deltaScale = 1;
		oldScaleTouchDistance = 0;
	}
	
	private void OnDown (tk2dUIItem item)
	{
		touchTk = item.Touch;
		fingerId = touchTk.fingerId;
	}
	
	private void OnUp (tk2dUIItem item)
	{
		fingerId = -1;
	}
	
	public void ResetDeltaInput ()
	{
		deltaInput = Vector2.zero;
	}
	
	private void Update ()
	{
		if (fingerId != -1) {
			Vector2 deltaMove = Vector2.zero;
			if (SniperArena.inputType == SniperArena.InputType.mouse) {
				// The mouse uses a fixed gain of 25. Horizontal input moves 25/8 = 3.125 degrees
				// per axis unit, and vertical input moves 25/16 = 1.5625.
				deltaMove.x = 25;
				deltaMove.y = 25;
				
				deltaInput.x -= Input.GetAxis ("Mouse X") * (deltaMove.x / 8);
				
				if (forZAxis == false) {
					// A quaternion y of magnitude 0.71 or more (about sin 45 degrees, a half-angle
					// near 45) means the element is turned about 90 degrees or more, and the
					// vertical sign is then flipped.
					if (Mathf.Abs (toRotation.y) >= 0.71f && Mathf.Abs (toRotation.y) <= 1) {
						deltaInput.y -= Input.GetAxis ("Mouse Y") * (deltaMove.y / 16);
					} else {
						deltaInput.y += Input.GetAxis ("Mouse Y") * (deltaMove.y / 16);
					}
				} else {
					if (forHelmet == true) {
						deltaInput.y += Input.GetAxis ("Mouse Y") * (deltaMove.y / 16);
					} else {
						// For Z roll without forHelmet, the sign also depends on which half of the
						// screen the pointer is on, combined with the same yaw test.
						if (Input.mousePosition.x <= Screen.width / 2f) {
							if (Mathf.Abs (toRotation.y) >= 0.71f && Mathf.Abs (toRotation.y) <= 1) {
								deltaInput.y += Input.GetAxis ("Mouse Y") * (deltaMove.y / 16);
							} else {
								deltaInput.y -= Input.GetAxis ("Mouse Y") * (deltaMove.y / 16);
							}
						} else {
							if (Mathf.Abs (toRotation.y) >= 0.71f && Mathf.Abs (toRotation.y) <= 1) {
								deltaInput.y -= Input.GetAxis ("Mouse Y") * (deltaMove.y / 16);
							} else {
								deltaInput.y += Input.GetAxis ("Mouse Y") * (deltaMove.y / 16);
							}
						}
					}
				}
			}
			
			if (SniperArena.inputType == SniperArena.InputType.touch) {
				//if moving (one touch on the screen)
				if (Input.touchCount == 1) {
					foreach (Touch t in Input.touches) {
						if (t.fingerId == fingerId) {
							Vector2 deltaPosition = Vector2.zero;
							// Scales the touch delta by frame time over touch sample time, so a
							// move reported over a different interval becomes a per-frame amount.
							// A zero touch deltaTime uses the raw delta.
							if (t.deltaTime != 0) {
								deltaPosition = new Vector2 (t.deltaPosition.x * (Time.deltaTime / t.deltaTime), t.deltaPosition.y * (Time.deltaTime / t.deltaTime));
							} else {
								deltaPosition = t.deltaPosition;
							}
							// The gain grows as the target resolution shrinks. At width 2048,
							// deltaMove.x is 1. At 1024 it is 1.5, and the same 0.5 is added to
							// the delta, so deltaInput.x drops by (dx + 0.5) * 1.5 / 8.
							deltaMove.x = 1 + (1 - (guicamera.TargetResolution.x * 100) / 2048 / 100);
							deltaMove.y = 1 + (1 - (guicamera.TargetResolution.y * 100) / 1536 / 100);
							deltaInput.x -= (deltaPosition.x + (1 - (guicamera.TargetResolution.x * 100) / 2048 / 100)) * (deltaMove.x / 8);
							
							if (forZAxis == false) {
								if (Mathf.Abs (toRotation.y) >= 0.71f && Mathf.Abs (toRotation.y) <= 1) {
									deltaInput.y -= (deltaPosition.y + (1 - (guicamera.TargetResolution.y * 100) / 1536 / 100)) * (deltaMove.y / 16);
								} else {
									deltaInput.y += (deltaPosition.y + (1 - (guicamera.TargetResolution.y * 100) / 1536 / 100)) * (deltaMove.y / 16);
								}
							} else {
								if (forHelmet == true) {
									deltaInput.y += (deltaPosition.y + (1 - (guicamera.TargetResolution.y * 100) / 1536 / 100)) * (deltaMove.y / 16);
								} else {
									if (t.position.x <= Screen.width / 2f) {
										if (Mathf.Abs (toRotation.y) >= 0.71f && Mathf.Abs (toRotation.y) <= 1) {
											deltaInput.y += (deltaPosition.y + (1 - (guicamera.TargetResolution.y * 100) / 1536 / 100)) * (deltaMove.y / 16);
										} else {
											deltaInput.y -= (deltaPosition.y + (1 - (guicamera.TargetResolution.y * 100) / 1536 / 100)) * (deltaMove.y / 16);
										}
									} else {
										if (Mathf.Abs (toRotation.y) >= 0.71f && Mathf.Abs (toRotation.y) <= 1) {
											deltaInput.y -= (deltaPosition.y + (1 - (guicamera.TargetResolution.y * 100) / 1536 / 100)) * (deltaMove.y / 16);
										} else {
											deltaInput.y += (deltaPosition.y + (1 - (guicamera.TargetResolution.y * 100) / 1536 / 100)) * (deltaMove.y / 16);
										}
									}
								}
							}
						}
					}
				} else if (Input.touchCount == 2) {
					if (allowScale == true) {
						Touch touch1 = Input.GetTouch (0);
						Touch touch2 = Input.GetTouch (1);
						float curTouchDistance = Vector2.Distance (touch1.position, touch2.position);
						
						// The first pinch frame only records the distance, so it changes nothing.
						if (oldScaleTouchDistance == 0) {
							oldScaleTouchDistance = curTouchDistance;
						}
						
						// Each pinch frame moves the scale by a fixed 0.1, however far the fingers
						// moved, and only if the result stays within 1 to 3.
						if (oldScaleTouchDistance - curTouchDistance > 0) {
							if (deltaScale - 0.1f >= 1) {
								deltaScale -= 0.1f;
							}
						}
						
						if (oldScaleTouchDistance - curTouchDistance < 0) {
							if (deltaScale + 0.1f <= 3) {
								deltaScale += 0.1f;
							}
						}
						
						oldScaleTouchDistance = curTouchDistance;
					}
				}
			}
			
			// Refreshed on every held frame, even without movement, so holding still delays the
			// idle spin.
			lastTouchTime = Time.time;
			
			// While the loader object is active, held input is thrown away every frame.
			if (loader.activeSelf == true) {
				deltaInput = Vector2.zero;
			}
		}
		
		// The scroll wheel adds twice its axis value, applied only while deltaScale plus the raw
		// axis value stays between 1 and 3.
		if (allowScale == true && SniperArena.inputType == SniperArena.InputType.mouse && deltaScale + Input.GetAxis ("Mouse ScrollWheel") >= 1 && deltaScale + Input.GetAxis ("Mouse ScrollWheel") <= 3) {
			deltaScale += Input.GetAxis ("Mouse ScrollWheel") * 2;
		}
		
		// After resetTime idle seconds, the first frame zeroes the pitch and later frames spin the
		// yaw at ROTATION_SPEED. Any frame with recent input re-arms that one-time zeroing.
		if ((Time.time - lastTouchTime) >= resetTime) {
			if (m_DeltaReset == true) {
				deltaInput.y = 0;
				m_DeltaReset = false;
			} else {
				deltaInput.x += Time.deltaTime * ROTATION_SPEED;
			}
		} else {
			m_DeltaReset = true;
		}
		
		deltaInput.y = Mathf.Clamp (deltaInput.y, -limitY, limitY);
		
		// Past 360 the yaw jumps to the opposite bound. As an Euler angle, -360 gives the same
		// orientation as 360.
		if (deltaInput.x > 360) {
			deltaInput.x = -360;
		}
		
		if (deltaInput.x < -360) {
			deltaInput.x = 360;
		}
		
		if (forZAxis == true) {
			toRotation = Quaternion.Euler (0, deltaInput.x, deltaInput.y);
		} else {
			toRotation = Quaternion.Euler (deltaInput.y, deltaInput.x, 0);
		}
		
		// Moves a fraction speed*deltaTime of the way each frame. With speed 3 at 60 fps, that is
		// 5 percent per frame.
		element.localRotation = Quaternion.Lerp (element.localRotation, toRotation, Time.deltaTime * speed);
		
		if (allowScale == true) {
			// The smooth time here is speed*deltaTime, for example 0.05 s at speed 3 and 60 fps.
			element.localScale = Vector3.SmoothDamp (element.localScale,
                                      new Vector3 (deltaScale, deltaScale, deltaScale),
                                      ref scaleVelo,
                                      speed * Time.deltaTime);
		}
	}
}
