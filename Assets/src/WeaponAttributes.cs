/*
 * Holds a rifle's numeric stats as a serializable struct, so assignments such as attributes =
 * baseAttributes copy every field. Add and Sub combine sets field by field, and Weapon uses Add to
 * stack stage deltas. ApplyTuning modifies a set in place: per-field flags choose a percentage or
 * a flat change, fireSpeed and reloadSpeed move the opposite way, and a positive maxParamPercent
 * scales a subset of fields last.
 */
using UnityEngine;
using System;

[Serializable]
public struct WeaponAttributes  {
	
	public double damage;
	public double speed;
	public double zoom;
	public double stability;
	public double amount;

	public double zoomFovMin;
	public double zoomFovMax;
	public double zoomNoiseRadiusX;
	public double zoomNoiseRadiusY;
	public double zoomNoiseSpeed;
	public double zoomNoiseRotateSpeed;
	public double shootStun;
	public double shootStunOutSpeed;
	public double shootStunInSpeed;
	public double shootPower;
	public double shootPowerOutSpeed;
	public double shootPowerInSpeed;
	public double bulletSpeed;
	public double fireSpeed;
	public double reloadSpeed;
	public double zoomInSpeed;
	public double armor;
	public double FOVSpeed;
	
	/// <summary>
	/// Adds all twenty-three fields, including armor and FOVSpeed, which ApplyTuning never changes.
	/// </summary>
	public void Add(WeaponAttributes a)
	{
		this.damage += a.damage;
		this.speed += a.speed;
		this.zoom += a.zoom;
		this.stability += a.stability;
		this.amount += a.amount;

		this.zoomFovMin += a.zoomFovMin;
		this.zoomFovMax += a.zoomFovMax;
		this.zoomNoiseRadiusX += a.zoomNoiseRadiusX;
		this.zoomNoiseRadiusY += a.zoomNoiseRadiusY;
		this.zoomNoiseSpeed += a.zoomNoiseSpeed;
		this.zoomNoiseRotateSpeed += a.zoomNoiseRotateSpeed;
		this.shootStun += a.shootStun;
		this.shootStunOutSpeed += a.shootStunOutSpeed;
		this.shootStunInSpeed += a.shootStunInSpeed;
		this.shootPower += a.shootPower;
		this.shootPowerOutSpeed += a.shootPowerOutSpeed;
		this.shootPowerInSpeed += a.shootPowerInSpeed;
		this.bulletSpeed += a.bulletSpeed;
		this.fireSpeed += a.fireSpeed;
		this.reloadSpeed += a.reloadSpeed;
		this.zoomInSpeed += a.zoomInSpeed;
		this.armor += a.armor;
		this.FOVSpeed += a.FOVSpeed;
	}

	/// <summary>
	/// Exact inverse of Add over the same fields.
	/// </summary>
	public void Sub(WeaponAttributes a)
	{
		this.damage -= a.damage;
		this.speed -= a.speed;
		this.zoom -= a.zoom;
		this.stability -= a.stability;
		this.amount -= a.amount;
		
		this.zoomFovMin -= a.zoomFovMin;
		this.zoomFovMax -= a.zoomFovMax;
		this.zoomNoiseRadiusX -= a.zoomNoiseRadiusX;
		this.zoomNoiseRadiusY -= a.zoomNoiseRadiusY;
		this.zoomNoiseSpeed -= a.zoomNoiseSpeed;
		this.zoomNoiseRotateSpeed -= a.zoomNoiseRotateSpeed;
		this.shootStun -= a.shootStun;
		this.shootStunOutSpeed -= a.shootStunOutSpeed;
		this.shootStunInSpeed -= a.shootStunInSpeed;
		this.shootPower -= a.shootPower;
		this.shootPowerOutSpeed -= a.shootPowerOutSpeed;
		this.shootPowerInSpeed -= a.shootPowerInSpeed;
		this.bulletSpeed -= a.bulletSpeed;
		this.fireSpeed -= a.fireSpeed;
		this.reloadSpeed -= a.reloadSpeed;
		this.zoomInSpeed -= a.zoomInSpeed;
		this.armor -= a.armor;
		this.FOVSpeed -= a.FOVSpeed;
	}

	/// <summary>
	/// Each percentage is taken of the value at that moment, so two tunings compound: damage 100
	/// with +10% twice gives 110 and then 121, not 120.
	/// </summary>
	public void ApplyTuning(Tunings.Tuning camo)
	{
		// When the field's percent flag is set, the tuning value is a percentage of the current
		// stat; otherwise it is added as is, so damage 80 with 5 flat gives 85 and with 5 percent
		// gives 84.
		this.damage += (camo.damagePercent) ? (this.damage * camo.damage / 100) : camo.damage;
		this.speed += (camo.speedPercent) ? (this.speed * camo.speed / 100) : camo.speed;
		this.stability += (camo.stabilityPercent) ? (this.stability * camo.stability / 100) : camo.stability;
		this.zoom += (camo.zoomPercent) ? (this.zoom * camo.zoom / 100) : camo.zoom;
		this.amount += (camo.amountPercent) ? (this.amount * camo.amount / 100) : camo.amount;
		this.zoomFovMin += (camo.zoomFovMinPercent) ? (this.zoomFovMin * camo.zoomFovMin / 100) : camo.zoomFovMin;
		this.zoomFovMax += (camo.zoomFovMaxPercent) ? (this.zoomFovMax * camo.zoomFovMax / 100) : camo.zoomFovMax;
		this.zoomNoiseRadiusX += (camo.zoomNoiseRadiusXPercent) ? (this.zoomNoiseRadiusX * camo.zoomNoiseRadiusX / 100) : camo.zoomNoiseRadiusX;
		this.zoomNoiseRadiusY += (camo.zoomNoiseRadiusYPercent) ? (this.zoomNoiseRadiusY * camo.zoomNoiseRadiusY / 100) : camo.zoomNoiseRadiusY;
		this.zoomNoiseSpeed += (camo.zoomNoiseSpeedPercent) ? (this.zoomNoiseSpeed * camo.zoomNoiseSpeed / 100) : camo.zoomNoiseSpeed;
		this.zoomNoiseRotateSpeed += (camo.zoomNoiseRotateSpeedPercent) ? (this.zoomNoiseRotateSpeed * camo.zoomNoiseRotateSpeed / 100) : camo.zoomNoiseRotateSpeed;
		this.shootStun += (camo.shootStunPercent) ? (this.shootStun * camo.shootStun / 100) : camo.shootStun;
		this.shootStunOutSpeed += (camo.shootStunOutSpeedPercent) ? (this.shootStunOutSpeed * camo.shootStunOutSpeed / 100) : camo.shootStunOutSpeed;
		this.shootStunInSpeed += (camo.shootStunInSpeedPercent) ? (this.shootStunInSpeed * camo.shootStunInSpeed / 100) : camo.shootStunInSpeed;
		this.shootPower += (camo.shootPowerPercent) ? (this.shootPower * camo.shootPower / 100) : camo.shootPower;
		this.shootPowerOutSpeed += (camo.shootPowerOutSpeedPercent) ? (this.shootPowerOutSpeed * camo.shootPowerOutSpeed / 100) : camo.shootPowerOutSpeed;
		this.shootPowerInSpeed += (camo.shootPowerInSpeedPercent) ? (this.shootPowerInSpeed * camo.shootPowerInSpeed / 100) : camo.shootPowerInSpeed;
		this.bulletSpeed += (camo.bulletSpeedPercent) ? (this.bulletSpeed * camo.bulletSpeed / 100) : camo.bulletSpeed;
		// Unlike the other fields, these are assigned, not added to: a percentage divides by
		// (100+v)/100 and a flat value is subtracted, so fireSpeed 2 with 25 percent becomes 1.6
		// and with 0.5 flat becomes 1.5.
		this.fireSpeed = (camo.fireSpeedPercent) ? (this.fireSpeed * 100 / (camo.fireSpeed + 100)) : (this.fireSpeed - camo.fireSpeed);
		this.reloadSpeed = (camo.reloadSpeedPercent) ? (this.reloadSpeed * 100 / (camo.reloadSpeed + 100)) : (this.reloadSpeed - camo.reloadSpeed);
		this.zoomInSpeed += (camo.zoomInSpeedPercent) ? (this.zoomInSpeed * camo.zoomInSpeed / 100) : camo.zoomInSpeed;
		
		//считается последним
		if(camo.maxParamPercent > 0)
		{
			// Runs after all per-field changes; damage 100 with maxParamPercent 25 becomes 125.
			// zoom, zoomFovMin, zoomFovMax, bulletSpeed, zoomInSpeed, armor and FOVSpeed are not
			// scaled here.
			this.damage *= 1 + camo.maxParamPercent/100d;
			this.speed *= 1 + camo.maxParamPercent/100d;
			this.stability *= 1 + camo.maxParamPercent/100d;
			this.amount *= 1 + camo.maxParamPercent/100d;
			
			// The radius fields shrink by 100/(100+p) instead, as do shootStun, shootStunOutSpeed,
			// shootPower, shootPowerInSpeed, fireSpeed and reloadSpeed below: 10 with 25 becomes
			// 8.
			this.zoomNoiseRadiusX *= 100d / (100d + camo.maxParamPercent);
			this.zoomNoiseRadiusY *= 100d / (100d + camo.maxParamPercent);
			this.zoomNoiseSpeed *= 1 + camo.maxParamPercent/100d;
			this.zoomNoiseRotateSpeed *= 1 + camo.maxParamPercent/100d;
			this.shootStun *= 100d / (100d + camo.maxParamPercent);
			this.shootStunOutSpeed *= 100d / (100d + camo.maxParamPercent);
			this.shootStunInSpeed *= 1 + camo.maxParamPercent/100d;
			this.shootPower *= 100d / (100d + camo.maxParamPercent);
			this.shootPowerOutSpeed *= 1 + camo.maxParamPercent/100d;
			this.shootPowerInSpeed *= 100d / (100d + camo.maxParamPercent);
			this.fireSpeed *= 100d / (100d + camo.maxParamPercent);
			this.reloadSpeed *= 100d / (100d + camo.maxParamPercent);
		}
	}
}
