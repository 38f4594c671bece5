/*
 * Applies per-resolution overrides to this object's sliced sprite at Awake. For each option whose
 * resolution MobileScreens accepts, only the parts its allows flags enable (dimensions, borders,
 * local position) are written. Options are applied in array order, so when several match, later
 * ones overwrite earlier ones part by part, and optionForUse keeps the last match. notallowapply
 * turns all of this off.
 */
using UnityEngine;

public class GUISsScreenOverride : MonoBehaviour {

	public bool notallowapply = false;

	private tk2dSlicedSprite sprite;

	public GUISsScreenOverride.SsOption optionForUse;

	public bool ignoreBorderLeft;
	public bool ignoreBorderRight;
	public bool ignoreBorderTop;
	public bool ignoreBorderBottom;
	public GUISsScreenOverride.SsOption[] overrides;

	private void Awake () {

		if(notallowapply)
			return;

		sprite = GetComponent<tk2dSlicedSprite>();

		foreach(var option in overrides)
		{

			if(MobileScreens.GetConsent(option.resolution))
			{
				SetCorrections(option);
				optionForUse = option;
			}

		}
	}

	[System.Serializable]
	public class Allows
	{
		public bool dimensions;
		public bool borders;
		public bool localposition;
	}

	[System.Serializable]
	public class SsOption
	{
		public MobileScreens.ScreenResolutionEnum resolution;
		public Allows allows;
		public Vector2 dimensions;
		public float borderLeft;
		public float borderRight;
		public float borderTop;
		public float borderBottom;
		public Vector3 localposition;

	}


	private void SetCorrections(GUISsScreenOverride.SsOption option)
	{

		if(notallowapply)
			return;

		if(option.allows.dimensions)
		{
			sprite.dimensions = option.dimensions;
		}
		if(option.allows.borders)
		{
			// Border values are divided by 24, so 12 becomes 0.5. An ignore flag keeps the
			// sprite's current border on that side. The arguments go left, bottom, right, top.
			sprite.SetBorder((ignoreBorderLeft)? sprite.borderLeft: option.borderLeft *100f/24f / 100f, (ignoreBorderBottom)? sprite.borderBottom: option.borderBottom *100f/24f / 100f, (ignoreBorderRight)? sprite.borderRight: option.borderRight *100f/24f / 100f, (ignoreBorderTop)? sprite.borderTop: option.borderTop *100f/24f / 100f);
		}
		if(option.allows.localposition)
		{

			this.transform.localPosition = new Vector3(option.localposition.x, option.localposition.y, option.localposition.z);

		}

	}
}
