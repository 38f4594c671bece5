/// <summary>
/// Represents an upgradable helmet. Its parts hold ordered stages, and RecaculateAttributes adds
/// their attribute deltas onto baseAttributes up to each part's active stage. It then applies the
/// camo and aero tunings that still have uses left, and keeps copies that lack one or the other.
/// UseTunings spends those uses and clears a tuning slot when they run out, which changes the stats
/// only on the next recalculation. The other members derive names, upgrade progress and unlock
/// checks from the same parts, the requirement fields, rank points and the user's cups.
/// </summary>
public class Helmet : BattleItem<HelmetPart, HelmetPart.HelmetPartType, HelmetPartStage>
{
	public HelmetAttributes attributes;
	public HelmetAttributes baseAttributes;
	public HelmetAttributes attributesWithoutCamo;
	public HelmetAttributes attributesWithoutAero;
	public HelmetAttributes attributesMax;
	public BundleOptions bundleOptions;

	public int type;
	public string name;

	/// <summary>
	/// camo_type and aero_type select the active tuning in their group for this helmet's type;
	/// camo_leftuses and aero_leftuses count the remaining uses, and a tuning affects attributes
	/// only while its count is above zero.
	/// </summary>
	public int camo_type;
	public int camo_leftuses;
	public int aero_type;
	public int aero_leftuses;

	public int parts_stages_sum;

	public int def_camo;
	public int def_camo_battles;
	public int def_aero;
	public int def_aero_battles;
	
	public int helmet_required;
	public int mod_required;
	public int sh_settings;
	public int scope_zoom;
    
	public int adrenaline;

	/// <summary>
	/// Builds the tuning key from the type padded to two digits, so camo_type 7 gives "cam07";
	/// values of 100 or more keep all their digits.
	/// </summary>
	public string CamoName {
		get{
			return "cam" + this.camo_type.ToString("D2");
		}
	} 
	public string AeroName {
		get{
			return "aero" + this.aero_type.ToString("D2");
		}
	}

	public string DefCamoName {
		get{
			return "cam" + this.def_camo.ToString("D2");
		}
	} 
	public string DefAeroName {
		get{
			return "aero" + this.def_aero.ToString("D2");
		}
	}

	/// <summary>
	/// Adds the stage number of every active stage across all parts, skipping null parts, stage
	/// arrays and stages, and reports maxed out only when that total equals parts_stages_sum
	/// exactly.
	/// </summary>
	public bool IsMaxedOut()
	{
		int totalStage = 0;
		foreach (HelmetPart part in this.parts) {
			if(part != null && part.stages != null) {
				foreach (HelmetPartStage stage in part.stages) {
					if(stage != null) {
						if(stage.purchasingOptions.active) {
							totalStage += stage.stage;
						}
					}
				}
			}
		}
		return totalStage == this.parts_stages_sum;
	}

	#region override
	
	public override string DefaultName {
		get {
			return Localization.GetTranslationForWord(Localization.GetWord(NamePrefix + this.name));
		}
	}

 		
	protected override string DeliveryKey {
		get {
			return "UPGRADE_HELMET_DELIVERED_TEXT_1";
		}
	}
	protected override string DeliveryKey1 {
		get {
			return "UPGRADE_HELMET_DELIVERED_TEXT_2";
		}
	}
	protected override string DeliveryKey2 {
		get {
			return "UPGRADE_HELMET_DELIVERED_TEXT_3";
		}
	}
	protected override string PartKey {
		get {
			return "HELMET_PARTS_";
		}
	}
	protected override string NamePrefix {
		get {
			return "ARMORY_";
		}
	}
	
	/// <summary>
	/// Type 0 takes the localized DefaultName built from NamePrefix and name; every other type uses
	/// the base class naming.
	/// </summary>
	public override string GetLocalizedName()
	{
		if(type == 0)
			return DefaultName;
		else
			return base.GetLocalizedName();
	}

	/// <summary>
	/// Splits parts_stages_sum into marks of five mods, where an exact multiple ends on Mod.5 of
	/// the lower mark: 12 gives MOD 2 and MK 2+1, so "Mk.3 Mod.2"; 10 gives "Mk.2 Mod.5"; 0 is
	/// special-cased to "Mk.1 Mod.0".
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

	#endregion
	/// <summary>
	/// Returns the first part whose type matches and falls back to the first element when none
	/// does, so parts must not be empty.
	/// </summary>
	public HelmetPart GetPart(HelmetPart.HelmetPartType part)
	{
		foreach (var p in this.parts)
		{
			if(p.part == part)
				return p;
		}
		return this.parts[0];
	}
	
	/// <summary>
	/// Unlike GetPart, returns null when no part has the given type.
	/// </summary>
	public HelmetPartStage GetActiveStage(HelmetPart.HelmetPartType part)
	{
		foreach (var p in this.parts)
		{
			if(p.part == part)
				return p.GetActiveStageInPart();
		}
		return null;
	}

	public bool PartExist(HelmetPart.HelmetPartType part)
	{
		foreach (var p in this.parts)
		{
			if(p.part == part)
				return true;
		}
		return false;
	}
	/// <summary>
	/// Starts from a copy of baseAttributes, since HelmetAttributes is a struct, and adds every
	/// stage of every part whether bought or not, giving the fully upgraded stats.
	/// </summary>
	public void CaculateMaxAttributes()
	{
		this.attributesMax = this.baseAttributes;

		int partsCount = this.parts.Count;
		for(int i=0;i<partsCount;i++)
		{
			int stagesCount = this.parts[i].stages.Length;
			for(int j=0;j<stagesCount;j++)
			{
				this.attributesMax.Add(this.parts[i].stages[j].attributes);
			}
		}
	}

	/// <summary>
	/// Stages are treated as an ordered sequence: for each part it adds stages from index 0 up to
	/// and including the first active one, and a part whose GetActiveStageInPart is null adds
	/// nothing. Example: stages A, B, C with B active add A and B.
	/// </summary>
	public override void RecaculateAttributes()
	{
		this.attributes = this.baseAttributes;
		int partsCount = this.parts.Count;
		for(int i=0;i<partsCount;i++)
		{
			int stagesCount = this.parts[i].stages.Length;
			for(int j=0;j<stagesCount;j++)
			{
				HelmetPartStage activeStageInPart = this.parts[i].GetActiveStageInPart();
				if(activeStageInPart == null)
					break;
				
				this.attributes.Add(this.parts[i].stages[j].attributes);
				if(this.parts[i].stages[j].purchasingOptions.active == true)
					break;
			}
		}
		// Both partial sets start from the upgraded stats before any tuning; each then receives
		// only the other tuning, so they show the stats with camo or with aero removed.
		this.attributesWithoutCamo = this.attributes;
		this.attributesWithoutAero = this.attributes;
		Tunings.Tuning camo = Tunings.GetTuning(Tunings.TuningGroups.HelmetCamo, this.type, this.camo_type);
		Tunings.Tuning aero = Tunings.GetTuning(Tunings.TuningGroups.HelmetAero, this.type, this.aero_type);

		// Camo is applied before aero on attributes; a slot with no uses left contributes nothing
		// even though its tuning was looked up.
		if(this.camo_leftuses > 0)
		{
			this.attributes.ApplyTuning(camo);
			this.attributesWithoutAero.ApplyTuning(camo);
		}
		if(this.aero_leftuses > 0)
		{
			this.attributes.ApplyTuning(aero);
			this.attributesWithoutCamo.ApplyTuning(aero);
		}
	}

	/// <summary>
	/// Fails unless the required helmet is owned, its total stage reaches mod_required when that is
	/// positive, Rankpoints.Value reaches rankpoints_required, and, for a positive cup_required,
	/// the user's cups entry at that index is nonzero.
	/// </summary>
	public bool IsRequirementsMet()
	{
		int modTotal = 0;
		Helmet mainHelmet = null;
		
		mainHelmet = Helmets.GetHelmetViaType(this.helmet_required);
		
		if(!mainHelmet.IsOwned()){
			return false;
		}
		
		if(this.mod_required > 0){
			modTotal = Helmets.GetHelmetViaType(this.helmet_required).GetTotalStage();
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

	/// <summary>
	/// Subtracts amount from each slot whose type is above zero; at zero or below, the count and
	/// the type are both reset, so 3 uses minus 5 leaves 0 uses and type 0. Attributes keep the
	/// tuned values until RecaculateAttributes runs.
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
		if(this.aero_type > 0)
		{
			this.aero_leftuses -= amount;
			if(this.aero_leftuses <= 0)
			{
				this.aero_leftuses = 0;
				this.aero_type = 0;
			}
		}
	}

	/// <summary>
	/// True only for a tuning in the camo or aero group that matches this helmet's type and its
	/// current slot type, and only while uses remain.
	/// </summary>
	public bool ContainsActiveTuning(Tunings.Tuning tuning)
	{
		Helmet helmet = this;
		
		if(tuning.tuningGroup == Tunings.TuningGroups.HelmetCamo)
		{
			if(tuning.itemType == helmet.type && tuning.tuningType == helmet.camo_type)
			{
				if(helmet.camo_leftuses > 0)
				{
					return true;
				}
			}
		}
		else if(tuning.tuningGroup == Tunings.TuningGroups.HelmetAero)
		{
			if(tuning.itemType == helmet.type && tuning.tuningType == helmet.aero_type)
			{
				if(helmet.aero_leftuses > 0)
				{
					return true;
				}
			}
		}
		
		return false;
	}
}
