/*
 * Makes a button's glow pulse: after a random delay, alpha rises toward maxglow, then falls to
 * minglow, and a new delay is drawn. Pressing sets full alpha and releasing sets minglow; both
 * restart the timer and return to idle.
 */
using UnityEngine;

public class MenuButtonGlowAnimate : MonoBehaviour
{
	private enum States
	{
		idle,
		animateIn,
		animateOut
	}

	public tk2dSlicedSprite glow;

	public tk2dBaseSprite spriteglow;

	public tk2dBaseSprite[] sprites = new tk2dBaseSprite[0];

	public float intervalMin = 4f;

	public float intervalMax = 10f;

	public float speed;

	public float timeOffset;

	public bool animate;

	public float minglow;

	public float maxglow = 1f;

	private tk2dUIItem button;

	private States state;

	private Color glowColor;

	private float oldTime;

	private float eventInterval;

	private float[] velo = new float[2];

	/// <summary>
	/// glow takes priority over spriteglow, and a single glow sprite replaces the sprites array.
	/// </summary>
	private void Start()
	{
		if (glow != null)
		{
			spriteglow = glow;
		}
		if (spriteglow != null)
		{
			sprites = new tk2dBaseSprite[1]
			{
				spriteglow
			};
		}
		if (sprites.Length > 0)
		{
			spriteglow = sprites[0];
		}
		button = GetComponent<tk2dUIItem>();
		if (button != null)
		{
			button.OnDown += OnDown;
			button.OnUp += OnUp;
		}
		glowColor = spriteglow.color;
		oldTime = Time.time + timeOffset;
		SetEventInterval();
	}

	private void SetEventInterval()
	{
		eventInterval = Random.Range(intervalMin, intervalMax);
	}

	private void Reset()
	{
		state = States.idle;
		oldTime = Time.time;
		SetEventInterval();
	}

	private void OnDown()
	{
		glowColor.a = 1f;
		spriteColor = glowColor;
		Reset();
	}

	private void OnUp()
	{
		glowColor.a = minglow;
		spriteColor = glowColor;
		Reset();
	}

	private Color spriteColor
	{
		set
		{
			for (int i = 0; i < sprites.Length; i++)
			{
				sprites[i].color = value;
			}
		}
	}

	private void Update()
	{
		if (Time.time - oldTime > eventInterval)
		{
			// The huge interval stops the timer from firing again until Reset draws a new one.
			eventInterval = 999999f;
			animate = true;
		}
		if (animate && state == States.idle)
		{
			state = States.animateIn;
			animate = false;
		}
		if (state == States.animateIn)
		{
			// Alpha is damped toward 1 but snaps to maxglow once within 0.05, so a maxglow at or
			// below 1 ends the rise.
			glowColor.a = Mathf.SmoothDamp(glowColor.a, 1f, ref velo[0], speed * Time.deltaTime);
			if (glowColor.a >= maxglow - 0.05f)
			{
				glowColor.a = maxglow;
				state = States.animateOut;
			}
			spriteColor = glowColor;
		}
		if (state == States.animateOut)
		{
			// Each direction uses its own velocity slot, so the rise's momentum does not carry
			// into the fall.
			glowColor.a = Mathf.SmoothDamp(glowColor.a, minglow, ref velo[1], speed * Time.deltaTime);
			if (glowColor.a <= minglow + 0.05f)
			{
				glowColor.a = minglow;
				Reset();
			}
			spriteColor = glowColor;
		}
	}
}
