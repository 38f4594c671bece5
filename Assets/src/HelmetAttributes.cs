/*
 * Holds the nine helmet stats as a serializable struct, so an assignment copies them and Helmet
 * can derive several stat sets from one base. Add and Sub combine two sets field by field, and
 * ApplyTuning scales a set by a tuning's percentages.
 */
using UnityEngine;
using System;

[Serializable]
public struct HelmetAttributes {

	public double armor;
	public double armorTech;		
	public double seekpower;
	public double seekpowerTech;
	public double camouflage;
	public double camouflageTech;
	public double battery;
	public double frequency;
	public double frequencyTech;

	public void Add(HelmetAttributes a)
	{
		armor += a.armor;
		armorTech += a.armorTech;
		seekpower += a.seekpower;
		seekpowerTech += a.seekpowerTech;
		camouflage += a.camouflage;
		camouflageTech += a.camouflageTech;
		battery += a.battery;
		frequency += a.frequency;
		frequencyTech += a.frequencyTech;
	}

	public void Sub(HelmetAttributes a)
	{
		this.armor -= a.armor;
		this.armorTech -= a.armorTech;
		this.seekpower -= a.seekpower;
		this.seekpowerTech -= a.seekpowerTech;
		this.camouflage -= a.camouflage;
		this.camouflageTech -= a.camouflageTech;
		this.battery -= a.battery;
		this.frequency -= a.frequency;
		this.frequencyTech -= a.frequencyTech;
	}

	/// <summary>
	/// Most stats grow by the tuning's percent, so armor 50 with 20 becomes 60, while armorTech
	/// shrinks by 100/(100+p), so 60 with 20 becomes 50; frequency and frequencyTech take flat
	/// additions. A positive maxParamPercent then scales every stat the same way, dividing
	/// armorTech and frequencyTech.
	/// </summary>
	public void ApplyTuning(Tunings.Tuning camo)
	{
		this.armor *= 1 + camo.armor / 100d;
		this.armorTech *= 100d / (100d + camo.armorTech);
		this.seekpower *= 1 + camo.seekpower / 100d;
		this.seekpowerTech *= 1 + camo.seekpowerTech / 100d;
		this.camouflage *= 1 + camo.camouflage / 100d;
		this.camouflageTech *= 1 + camo.camouflageTech / 100d;
		this.battery *= 1 + camo.battery / 100d;
		this.frequency += camo.frequency;
		this.frequencyTech += camo.frequencyTech;
		if(camo.maxParamPercent > 0)
		{
			this.armor *= 1 + camo.maxParamPercent / 100d;
			this.armorTech *= 100d / (100d + camo.maxParamPercent);
			this.seekpower *= 1 + camo.maxParamPercent / 100d;
			this.seekpowerTech *= 1 + camo.maxParamPercent / 100d;
			this.camouflage *= 1 + camo.maxParamPercent / 100d;
			this.camouflageTech *= 1 + camo.maxParamPercent / 100d;
			this.battery *= 1 + camo.maxParamPercent / 100d;
			this.frequency *= 1 + camo.maxParamPercent / 100d;
			this.frequencyTech *= 100d / (100d + camo.maxParamPercent);
		}
	}
}
