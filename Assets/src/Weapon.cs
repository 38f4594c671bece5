/*
 * Models an upgradable rifle. RecaculateAttributes adds purchased part stages onto baseAttributes,
 * applies the camo and handling tunings that have uses left, keeps copies without each, and floors
 * most stats at zero. UseTunings spends those uses and clears expired slots, and
 * ContainsActiveTuning checks a tuning against the current slots. Other members build localized
 * names, including a per-server, per-user name for type 19. They also build the bonus text, check
 * unlocks against rank points, cups and a required weapon, and swap in a texture that strips
 * camouflage from part meshes.
 */
using UnityEngine;
using System;
using GalreNor.Unity.Utils;

public class Weapon : BattleItem<WeaponPart, WeaponPart.WeaponPartType,WeaponPartStage>
{
	public enum WeaponType
	{
		PSG1 = 7,
		M21 = 5,
        ORSIS2 = 17,
        DSR502 = 18,
        TRAC300 = 13,
        TRAC3002 = 19,
        PGM2 = 16,
        PGM3 = 20
	}
	// type ids under the HUD's names (smart rifles: ORSIS2, DSR502, TRAC300, TRAC3002, PGM3)
	public static class TYPE { public const int PSG1 = 7, TAC50 = 13, ORSIS_2 = 17, SR502 = 18, SR25H = 19, FT92 = 20; }

	public int type;
	public string name;

	public WeaponAttributes attributes;
	public WeaponAttributes baseAttributes;
	public WeaponAttributes attributesWithoutCamo;
	public WeaponAttributes attributesWithoutHandling;
	public WeaponAttributes attributesMax;
	public WeaponBundleOptions bundleOptions;

	/// <summary>
	/// camo_type and handling_type select the active tuning in their group for this weapon's type;
	/// the matching leftuses counts decide whether RecaculateAttributes applies them.
	/// </summary>
	public int camo_type;
	public int camo_leftuses;
	public int handling_type;
	public int handling_leftuses;

	public int parts_stages_sum;

	public int def_camo;
	public int def_camo_battles;
	public int def_handling;
	public int def_handling_battles;

	public int ir_bonus;
	public int stamina_bonus;

	public int weapon_required;
	public int mod_required;

	public int dollars_mod;
	public int smart_settings;

	public Texture noCamoTexture;
	
	public string CamoName {
		get{
			return "cam" + this.camo_type.ToString("D2");
		}
	} 
	public string HandlingName {
		get{
			return "handle" + this.handling_type.ToString("D2");
		}
	}
	

	public string DefCamoName {
		get{
			return "cam" + this.def_camo.ToString("D2");
		}
	} 
	public string DefHandlingName {
		get{
			return "handle" + this.def_handling.ToString("D2");
		}
	}
	
	/// <summary>
	/// Appends one indented entry per positive bonus after a fixed prefix, plus a smart rifle line
	/// when IsSmart; type 16 gets a line break between the rank point and stamina entries.
	/// </summary>
	public string rankpointsBonus()
	{
		string text = "^CFFB400FF";
		if(this.IsSmart){
			text += "   +" + Localization.GetTranslationForWord(Localization.GetWord("SMART_RIFLE")) + "\n";
		}
		if(ir_bonus > 0){
			text += "   +" + ir_bonus + " " + Localization.GetTranslationForWord(Localization.GetWord("TIME_SEC")) + " " +Localization.GetTranslationForWord(Localization.GetWord("HELMET_PARTS_SPECIAL"));
		}
		if(rankpoints_bonus > 0){
			text += "   +" + rankpoints_bonus + "% " + Localization.GetTranslationForWord(Localization.GetWord("RANKPOINTS_LABEL"));
		}
		if(type == 16){
			text += "\n";
		}
		if(stamina_bonus > 0){
			text += "   +" + stamina_bonus + " " + Localization.GetTranslationForWord(Localization.GetWord("MENU_STAMINA_LABEL"));
		}
		if(dollars_mod > 0){
			// dollars_mod is shown relative to 100, so 120 reads as +20%.
			text += "   +" + (dollars_mod-100) + "% " + Localization.GetTranslationForWord(Localization.GetWord("DOLLARS"));
		}
		return text;
	}
	
	#region IBoughtable implementation
	
	/// <summary>
	/// Adds the stage numbers of active stages over all parts, skipping nulls; IsMaxedOut compares
	/// the result to parts_stages_sum.
	/// </summary>
	private int totalStage()
	{
		int totalStage = 0;
		foreach (WeaponPart part in this.parts) {
			if(part != null && part.stages != null) {
				foreach (WeaponPartStage stage in part.stages) {
					if(stage != null) {
						if(stage.purchasingOptions.active) {
							totalStage += stage.stage;
						}
					}
				}
			}
		}
		return totalStage;
	}

	public bool IsMaxedOut()
	{
		return totalStage() == parts_stages_sum;
	}

	/// <summary>
	/// Uses the same five-mod split as the helmet: parts_stages_sum 7 gives MOD 2 and MK 1+1, so
	/// "Mk.2 Mod.2", while 15 gives "Mk.3 Mod.5".
	/// </summary>
	public string GetLocalizedNameMaxParam()
	{
		int step = 5;
		int value = parts_stages_sum;
		int MK = 0;
		int MOD = 0;
		if(value == 0)
		{
			MK = 1;
			MOD = 0;
		}
		else
		{
			MOD = value % step;
			MK = value / step;
			if(MOD == 0)
				MOD = step;
			else
				MK++;
		}
			
		return "Mk." + MK + " Mod." + MOD;
	}

	protected override string NamePrefix {
		get {
			return "ARMORY_";
		}
	}
	
	/// <summary>
	/// For type 19 it first looks for a name key suffixed with the last server id and the given
	/// user id, for example NamePrefix + name + "_3_42". GetWordUnsafe returning null means there
	/// is no such entry, so the plain key is used.
	/// </summary>
	public string DisplayName(int user_id)
	{
		if (this.type == 19) {
			string key = this.NamePrefix + this.name + "_" + ConnectionControl.get_last_server_id() + "_" + user_id.ToString();
			if (Localization.GetWordUnsafe(key) == null) {
				return Localization.GetTranslationForWordIndex(this.NamePrefix + this.name);
			} else {
				return Localization.GetTranslationForWordIndex(key);
			}
		} else {
			return Localization.GetTranslationForWordIndex(this.NamePrefix + this.name);
		}
	}
	
	/// <summary>
	/// Same lookup as DisplayName, but for SAUser.USER_DB_ID.
	/// </summary>
	public override string DefaultName {
		get {
			if (this.type == 19) {
				string key = this.NamePrefix + this.name + "_" + ConnectionControl.get_last_server_id() + "_" + SAUser.USER_DB_ID;
				if (Localization.GetWordUnsafe(key) == null) {
					return Localization.GetTranslationForWordIndex(this.NamePrefix + this.name);
				} else {
					return Localization.GetTranslationForWordIndex(key);
				}
			} else {
				return Localization.GetTranslationForWordIndex(this.NamePrefix + this.name);
			}
		}
	}

	
	protected override string DeliveryKey {
		get {
			return "UPGRADE_WEAPON_DELIVERED_TEXT_1";
		}
	}
	protected override string DeliveryKey1 {
		get {
			return "UPGRADE_WEAPON_DELIVERED_TEXT_2";
		}
	}
	protected override string DeliveryKey2 {
		get {
			return "UPGRADE_WEAPON_DELIVERED_TEXT_3";
		}
	}
	protected override string PartKey {
		get {
			return "WEAPON_PARTS_";
		}
	}

	/// <summary>
	/// Returns the first part with the requested type, or parts[0] when none matches, so parts must
	/// not be empty.
	/// </summary>
	public WeaponPart GetPart(WeaponPart.WeaponPartType part)
	{
		foreach (var p in this.parts)
		{
			if(p.part == part)
				return p;
		}
		return this.parts[0];
	}

	public WeaponPartStage GetActiveStage(WeaponPart.WeaponPartType part)
	{
		foreach (var p in this.parts)
		{
			if(p.part == part)
				return p.GetActiveStageInPart();
		}
		return null;
	}

	/// <summary>
	/// Iterates by position over as many parts as WeaponPartType has names, nine, so parts must
	/// hold at least nine entries; every stage is added whether bought or not.
	/// </summary>
	public void CaculateMaxAttributes()
	{
		this.attributesMax = this.baseAttributes;

		int partsCount = System.Enum.GetNames(typeof(WeaponPart.WeaponPartType)).Length;
		for(int i=0;i<partsCount;i++)
		{
			int stagesCount = this.parts[i].stages.Length;
			for(int j=0;j<stagesCount;j++)
			{
				this.attributesMax.Add(this.parts[i].stages[j].attributes);
			}
		}
	}

	public override void RecaculateAttributes()
	{
		// Copies baseAttributes, a struct, then for each part adds stages from index 0 up to and
		// including the first active one. A part with no active stage from GetActiveStageInPart
		// adds nothing. The part count comes from the enum, as in CaculateMaxAttributes.
		this.attributes = this.baseAttributes;
		
		int partsCount = System.Enum.GetNames(typeof(WeaponPart.WeaponPartType)).Length;
		for(int i=0;i<partsCount;i++)
		{
			int stagesCount = this.parts[i].stages.Length;
			for(int j=0;j<stagesCount;j++)
			{
				WeaponPartStage activeStageInPart = this.parts[i].GetActiveStageInPart();
				if(activeStageInPart == null)
					break;
				
				this.attributes.Add(this.parts[i].stages[j].attributes);
				if(this.parts[i].stages[j].purchasingOptions.active == true)
					break;
			}
		}
		// The partial sets start from the untuned upgraded stats; each later gets only the other
		// tuning, so one lacks camo and the other lacks handling.
		this.attributesWithoutCamo = this.attributes;
		this.attributesWithoutHandling = this.attributes;
		Tunings.Tuning camo = Tunings.GetTuning(Tunings.TuningGroups.WeaponCamo, this.type, this.camo_type);
		Tunings.Tuning handling = Tunings.GetTuning(Tunings.TuningGroups.WeaponHandling, this.type, this.handling_type);

		// Camo goes first; WeaponAttributes.ApplyTuning compounds percentages, so the order
		// affects the combined result.
		if(this.camo_leftuses > 0)
		{
			this.attributes.ApplyTuning(camo);
			this.attributesWithoutHandling.ApplyTuning(camo);
		}
		if(this.handling_leftuses > 0)
		{
			this.attributes.ApplyTuning(handling);
			this.attributesWithoutCamo.ApplyTuning(handling);
		}

		// Only attributes is floored at zero, and amount, armor and FOVSpeed are left as they are;
		// the two partial sets keep any negative values.
		if(this.attributes.damage < 0)
			this.attributes.damage = 0;
		if(this.attributes.speed < 0)
			this.attributes.speed = 0;
		if(this.attributes.stability < 0)
			this.attributes.stability = 0;
		if(this.attributes.zoom < 0)
			this.attributes.zoom = 0;
		
		if(this.attributes.zoomFovMin < 0)
			this.attributes.zoomFovMin = 0;
		if(this.attributes.zoomFovMax < 0)
			this.attributes.zoomFovMax = 0;
		if(this.attributes.zoomNoiseRadiusX < 0)
			this.attributes.zoomNoiseRadiusX = 0;
		if(this.attributes.zoomNoiseRadiusY < 0)
			this.attributes.zoomNoiseRadiusY = 0;
		if(this.attributes.zoomNoiseSpeed < 0)
			this.attributes.zoomNoiseSpeed = 0;
		if(this.attributes.zoomNoiseRotateSpeed < 0)
			this.attributes.zoomNoiseRotateSpeed = 0;
		
		if(this.attributes.shootStun < 0)
			this.attributes.shootStun = 0;
		if(this.attributes.shootStunOutSpeed < 0)
			this.attributes.shootStunOutSpeed = 0;
		if(this.attributes.shootStunInSpeed < 0)
			this.attributes.shootStunInSpeed = 0;
		if(this.attributes.shootPower < 0)
			this.attributes.shootPower = 0;
		if(this.attributes.shootPowerOutSpeed < 0)
			this.attributes.shootPowerOutSpeed = 0;
		if(this.attributes.shootPowerInSpeed < 0)
			this.attributes.shootPowerInSpeed = 0;
		if(this.attributes.bulletSpeed < 0)
			this.attributes.bulletSpeed = 0;
		if(this.attributes.fireSpeed < 0)
			this.attributes.fireSpeed = 0;
		if(this.attributes.reloadSpeed < 0)
			this.attributes.reloadSpeed = 0;
		if(this.attributes.zoomInSpeed < 0)
			this.attributes.zoomInSpeed = 0;
	}

	/// <summary>
	/// Acts only on objects tagged WeaponPart. The object's own renderer gets noCamoTexture as its
	/// main texture unless its name contains Charger. Each child found by IterateChildren that has
	/// a renderer gets the texture without that name check.
	/// </summary>
	public void SetMaterialNoCamo(GameObject obj)
	{
		if(obj.tag == "WeaponPart")
		{
			Tunings.BundleOptions bundle = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, this.type);

			if(obj.GetComponent<Renderer>() != null && obj.GetComponent<Renderer>().material != null && !obj.name.Contains("Charger"))
				obj.GetComponent<Renderer>().material.SetTexture("_MainTex", noCamoTexture);

			GameObjectUtil.IterateChildren(obj, (GameObject go) => {
					if(go.GetComponent<Renderer>() != null && go.GetComponent<Renderer>().material != null)
						go.GetComponent<Renderer>().material.SetTexture("_MainTex", noCamoTexture);
				}, true
			);
		}
	}

	/// <summary>
	/// Type ids 13, 17, 18, 19 and 20 count as smart; 5, 7 and 16 do not.
	/// </summary>
	public bool IsSmart {
		get{
			return type == (int)WeaponType.TRAC300||type == (int)WeaponType.ORSIS2||type == (int)WeaponType.DSR502||type == (int)WeaponType.PGM3||type == (int)WeaponType.TRAC3002;
		}
	}
	#endregion

	#region Weapon
	
	/// <summary>
	/// Fails unless the required weapon is owned, its total stage reaches a positive mod_required,
	/// rank points reach rankpoints_required, and, when cup_required is positive, SAUser.cups at
	/// that index is nonzero.
	/// </summary>
	public bool IsRequirementsMet()
	{
		int modTotal = 0;
		Weapon mainWeapon = null;
		
		mainWeapon = Weapons.GetWeaponViaType(this.weapon_required);
		if(!mainWeapon.IsOwned()){
			return false;
		}
		
		if(this.mod_required > 0){
			modTotal = Weapons.GetWeaponViaType(this.weapon_required).GetTotalStage();
		}
		
		if(this.mod_required > 0 && this.mod_required > modTotal){
			return false;
		}
		
		if(Rankpoints.Value < this.rankpoints_required && this.cup_required > 0 && SAUser.cups[this.cup_required] == 0) {
			return false;
		}
		if (Rankpoints.Value < this.rankpoints_required) {
			return false;
		}
		if(this.cup_required > 0 && SAUser.cups[this.cup_required] == 0) {
			return false;
		}
		
		return true;
	}
	
	public bool IsRequirementsMetAndNotOwned()
	{
		return IsRequirementsMet() && !purchasingOptions.owned;
	}
	
	public bool IsOwned()
	{
		return purchasingOptions.owned;
	}

	#endregion
	
	#region Tuning
	
	/// <summary>
	/// Each active slot loses amount uses; when a count reaches zero or less it is reset together
	/// with its type, so 2 uses minus 1 leaves 1 and the tuning stays. Stats change only on the
	/// next RecaculateAttributes.
	/// </summary>
	public void UseTunings(int amount)
	{
		if(this.camo_type > 0)
		{
			this.camo_leftuses -= amount;
			if(this.camo_leftuses <= 0)
			{
				this.camo_leftuses = 0;
				this.camo_type = 0;
			}
		}
		if(this.handling_type > 0)
		{
			this.handling_leftuses -= amount;
			if(this.handling_leftuses <= 0)
			{
				this.handling_leftuses = 0;
				this.handling_type = 0;
			}
		}
	}

	/// <summary>
	/// Matches only camo or handling tunings whose item type is this weapon's type and whose tuning
	/// type is the current slot type, and only while uses remain.
	/// </summary>
	public bool ContainsActiveTuning(Tunings.Tuning tuning)
	{
		Weapon weapon = this;
		
		if(tuning.tuningGroup == Tunings.TuningGroups.WeaponCamo)
		{
			if(tuning.itemType == weapon.type && tuning.tuningType == weapon.camo_type)
			{
				if(weapon.camo_leftuses > 0)
				{
					return true;
				}
			}
		}
		else if(tuning.tuningGroup == Tunings.TuningGroups.WeaponHandling)
		{
			if(tuning.itemType == weapon.type && tuning.tuningType == weapon.handling_type)
			{
				if(weapon.handling_leftuses > 0)
				{
					return true;
				}
			}
		}
		
		return false;
	}

	#endregion
}
