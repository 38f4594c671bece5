/*
 * Smooths the player's health value and shows it as two HUD bars. Health from 0 to 1 fills the
 * normal bar, and any amount above 1, up to 2, fills the bonus bar. The bar and border colours
 * change by health range, with an override while the health booster is on. A one-shot bonus effect
 * sets health to 2 and shrinks two effect sprites back to normal.
 */
using UnityEngine;

public class GameHealthEnergy : MonoBehaviour 
{
	/// <summary>
	/// 1 is full normal health. Values above 1 are bonus, shown on the separate bar.
	/// </summary>
	[Range(0.0f, 2.0f)]
	public float health;
	public GameObject cornierMask;
	public tk2dSlicedSprite effectbg1;
	public tk2dSlicedSprite effectbg2;

	public tk2dUIProgressBar normalbar;
	public tk2dUIProgressBar bonusbar;
	public tk2dSlicedSprite borderhealth;

	public GameObject glow;

	public Color middlecolor;
	public Color lowcolor;
	public Color diecolor;

	public bool bonuseffect;
	public float animvaluespeed = 10f;
	public float animeffectspeed = 10f;
	public Vector3 hideeffectscale;

	private float health_;
	private float healthnormal_;
	private float healthbonus_;
	private Color normalcolor;
	private float velo;

	private bool bonuseffect_;
	private Vector3 effectbg1scale_;
	private Vector3 effectbg2scale_;
	private Vector3[] velovector = new Vector3[2];

	public float healthnormal
	{ 
		get
		{
			return healthnormal_;
		}
		set
		{
			healthnormal_ = value;
			if(healthnormal_ < 0)
			{
				healthnormal_ = 0;
			}
			if(healthnormal_ > 1)
			{
				healthnormal_ = 1;
			}
		}
	}

	public float healthbonus
	{ 
		get
		{
			return healthbonus_;
		}
		set
		{
			healthbonus_ = value;
			if(healthbonus_ < 0)
			{
				healthbonus_ = 0;
			}
			if(healthbonus_ > 1)
			{
				healthbonus_ = 1;
			}
		}
	}

	void Start () 
	{
		normalcolor = normalbar.slicedSpriteBar.color;

		if (HudSkin.current == HudSkin.Skin.custom)
		{
			lowcolor.a = diecolor.a = middlecolor.a = normalcolor.a = 0.6039216f;
		}

		SetHealths();

		// The original sprite scales must be stored before SetNormalScaleEffect sets them to one,
		// because SetScaledScaleEffect restores them later.
		effectbg1scale_ = effectbg1.scale;
		effectbg2scale_ = effectbg2.scale;

		SetNormalScaleEffect();
	}

	private void SetNormalScaleEffect()
	{
		effectbg1.scale = Vector3.one;
		effectbg2.scale = Vector3.one;

		cornierMask.SetActive(true);
	}

	private void SetScaledScaleEffect()
	{
		velovector[0] = Vector3.zero;
		velovector[1] = Vector3.zero;

		effectbg1.scale = effectbg1scale_;
		effectbg2.scale = effectbg2scale_;

		cornierMask.SetActive(false);
	}

	void Update()
	{
		SetHealths();

		// The glow is shown while any bonus health is displayed and hidden once the bonus reaches
		// exactly zero.
		if(healthbonus > 0)
		{
			if(!glow.activeSelf)
			{
				glow.SetActive(true);
			}
		}
		if(healthbonus == 0)
		{
			if(glow.activeSelf)
			{
				glow.SetActive(false);
			}
		}
		
		// The colour is chosen by quarter of normal health. For example, 0.6 falls in the 0.5–0.75
		// range and gets middlecolor.
		if(healthnormal >= 0.75f)
		{
			borderhealth.color = normalcolor;
			normalbar.slicedSpriteBar.color = normalcolor;
		}
		else if(healthnormal >= 0.5f && healthnormal < 0.75f)
		{
			borderhealth.color = middlecolor;
			normalbar.slicedSpriteBar.color = middlecolor;
		}
		else if(healthnormal >= 0.25f && healthnormal < 0.5f)
		{
			borderhealth.color = lowcolor;
			normalbar.slicedSpriteBar.color = lowcolor;
		}
		else if(healthnormal >= 0f && healthnormal < 0.25f)
		{
			borderhealth.color = diecolor;
			normalbar.slicedSpriteBar.color = diecolor;
		}

		if (SAUser.booster_health)
		{
			if (HudSkin.current == HudSkin.Skin.custom)
			{
				Color boosterColor = new Color32(255, 0, 0, 154);
				borderhealth.color = boosterColor;
				normalbar.slicedSpriteBar.color = boosterColor;
			}
			else
			{
				borderhealth.color = Color.red;
				normalbar.slicedSpriteBar.color = Color.red;
			}
		}

		// bonuseffect works as a trigger. It is cleared at once, health is set to the 2 maximum,
		// and the shrinking animation starts.
		if(bonuseffect)
		{
			bonuseffect = false;
			
			health = 2;
			
			SetScaledScaleEffect();
			
			bonuseffect_ = true;
		}
		
		if(bonuseffect_)
		{
			effectbg1.scale = Vector3.SmoothDamp(effectbg1.scale, hideeffectscale, ref velovector[0], animeffectspeed * Time.deltaTime);
			effectbg2.scale = Vector3.SmoothDamp(effectbg2.scale, hideeffectscale, ref velovector[1], animeffectspeed * Time.deltaTime);

			// The animation is treated as finished once the second sprite's height drops below 1.
			// Both sprites are then reset.
			if(effectbg2.scale.y < 1)
			{
				SetNormalScaleEffect();
				
				bonuseffect_ = false;
			}
		}
	}

	void SetHealths()
	{
		// The displayed value moves toward health over time. The smoothing time scales with
		// deltaTime, so a larger animvaluespeed gives a slower approach.
		health_ = Mathf.SmoothDamp(health_, health,ref velo, animvaluespeed * Time.deltaTime);
		// Both values are clamped by their setters. For example, 1.4 gives bonus 0.4 and normal 1,
		// while 0.6 gives bonus 0 and normal 0.6.
		healthbonus = health_ - 1f;
		healthnormal = health_;
		
		normalbar.Value = healthnormal;
		bonusbar.Value = healthbonus;
	}

}
