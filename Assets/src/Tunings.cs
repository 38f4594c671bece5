/*
 * Static catalogue of tunings (weapon camo, weapon handling, helmet camo, helmet aero) parsed from
 * JSON, plus bundle records that hold textures loaded for them. SetTuningData and
 * SetTuningBundleData each clear their list and rebuild it from string chunks joined in order. The
 * lookups then scan those lists and return the first match or null. GetTuningBundle appends a
 * record when none matches, so repeated calls share one BundleOptions. UnloadUnusedTunings frees
 * textures the active weapon and helmet no longer use, while price and IsRequirementsMet read the
 * player's squad, territories, cups and equipment.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

public static class Tunings
{
	public static List<Tuning> tunings = new List<Tuning>();
	public static List<TuningBundle> tuningsbundle = new List<TuningBundle>();
	/// <summary>
	/// Indexed by (int)TuningGroups, so the order follows the enum; both camo groups share "cam",
	/// so weapon and helmet camo of type 7 both give "cam07".
	/// </summary>
	private static string[] namePrefix = new string[]{ "cam", "handle", "cam", "aero" };
	public static string cam_square = "cam_square";
	private static string[] namePrefixSquare = new string[]{ cam_square, "handle", cam_square, "aero" };

	public class TuningBundle
	{
		public int itemType;
		public int tuningType;
		public TuningGroups tuningGroup;
		public BundleOptions bundleOptions;

		/// <summary>
		/// Leaves bundleOptions null; SetTuningBundleData assigns one right after.
		/// </summary>
		public TuningBundle()
		{
		}

		public TuningBundle(TuningGroups tuningGroup, int itemtype, int tuningType)
		{
			this.tuningGroup = tuningGroup;
			this.itemType = itemtype;
			this.tuningType = tuningType;
			this.bundleOptions = new BundleOptions();
		}
	}

	public class Tuning
	{
		public int itemType;
		public int tuningType;
		public TuningGroups tuningGroup;
		public Money.MoneyTypes moneytype;
		public int max_uses;
		public long rankpoints_required;
		public int dollars;
		/// <summary>
		/// Each stat is followed by a flag saying whether its value is a percentage; the flags are
		/// parsed from nonzero ints.
		/// </summary>
		public bool dollarsPercent;
		public int crystals;
		public bool crystalsPercent;
		public int rankpoints;
		public bool rankpointsPercent;
		public int experience;
		public bool experiencePercent;
		public double damage;
		public bool damagePercent;
		public double speed;
		public bool speedPercent;
		public double zoom;
		public bool zoomPercent;
		public double stability;
		public bool stabilityPercent;
		public double amount; public bool amountPercent;
		public double zoomFovMin; public bool zoomFovMinPercent;
		public double zoomFovMax; public bool zoomFovMaxPercent;
		public double zoomNoiseRadiusX; public bool zoomNoiseRadiusXPercent;
		public double zoomNoiseRadiusY; public bool zoomNoiseRadiusYPercent;
		public double zoomNoiseSpeed; public bool zoomNoiseSpeedPercent;
		public double zoomNoiseRotateSpeed; public bool zoomNoiseRotateSpeedPercent;
		public double shootStun; public bool shootStunPercent;
		public double shootStunOutSpeed; public bool shootStunOutSpeedPercent;
		public double shootStunInSpeed; public bool shootStunInSpeedPercent;
		public double shootPower; public bool shootPowerPercent;
		public double shootPowerOutSpeed; public bool shootPowerOutSpeedPercent;
		public double shootPowerInSpeed; public bool shootPowerInSpeedPercent;
		public double bulletSpeed; public bool bulletSpeedPercent;
		public double fireSpeed; public bool fireSpeedPercent;
		public double reloadSpeed; public bool reloadSpeedPercent;
		public double zoomInSpeed; public bool zoomInSpeedPercent;
		public int stamina;
		public int headshotDamagePercent;
	    public string special;		
		public int maxParamPercent;
		public double armor;
		public double armorTech;
		public double seekpower;
		public double seekpowerTech;
		public double camouflage;
		public double camouflageTech;
		public double battery;
		public double frequency;
		public double frequencyTech;
		
		public bool maxpart_required;
		public int tuning_required;
		public int cup_required;
		public bool enabled;
		public string name
		{
			get
			{
				// "D2" pads to at least two digits: a WeaponHandling tuning of type 3 is
				// "handle03", while type 123 keeps all three digits.
				return namePrefix[(int)tuningGroup] + tuningType.ToString("D2");
			}
		}

		public string nameSquare
		{
			get
			{
				return namePrefixSquare[(int)tuningGroup] + tuningType.ToString("D2");
			}
		}

		/// <summary>
		/// Base price; territory_prices holds per-territory prices read from "pr1" to "pr12", keyed
		/// by territory id.
		/// </summary>
		private int m_price;
		private Dictionary<int, int> territory_prices = new Dictionary<int, int>();

		public Tuning(JSONNode node)
		{
			this.tuningGroup = (TuningGroups)node["tg"].AsInt;
			this.itemType = node["wt"].AsInt;
			this.tuningType = node["ct"].AsInt;
			m_price = node["pr"].AsInt;
			// The money type is given by name in "mt"; Enum.Parse throws ArgumentException when
			// the text is neither a member name nor a number.
			moneytype = (Money.MoneyTypes)Enum.Parse(typeof(Money.MoneyTypes), node["mt"].Value);
			max_uses = node["mu"].AsInt;
			// Read as a double and then cast, so thresholds beyond int range keep their value,
			// with any fraction truncated.
			rankpoints_required = (long)node["rr"].AsDouble;
			cup_required = node["cr"].AsInt;

			dollars = node["ds"].AsInt;
			dollarsPercent = node["dsp"].AsInt != 0 ? true : false;
			crystals = node["cs"].AsInt;
			crystalsPercent = node["csp"].AsInt != 0 ? true : false;
			rankpoints = node["rp"].AsInt;
			rankpointsPercent = node["rpp"].AsInt != 0 ? true : false;
			experience = node["ee"].AsInt;
			experiencePercent = node["eep"].AsInt != 0 ? true : false;
			damage = node["de"].AsDouble;
			damagePercent = node["dep"].AsInt != 0 ? true : false;
			speed = node["sd"].AsDouble;
			speedPercent = node["sdp"].AsInt != 0 ? true : false;
			zoom = node["zm"].AsDouble;
			zoomPercent = node ["zmp"].AsInt != 0 ? true : false;
			stability = node["sy"].AsDouble;
			stabilityPercent = node["syp"].AsInt != 0 ? true : false;
			amount = node["at"].AsDouble;
			amountPercent = node["atp"].AsInt != 0 ? true : false;
			zoomFovMin = node["zfmi"].AsDouble;
			zoomFovMinPercent = node["zfmip"].AsInt != 0 ? true : false;
			zoomFovMax = node["zfma"].AsDouble;
			zoomFovMaxPercent = node["zfmap"].AsInt != 0 ? true : false;
			zoomNoiseRadiusX = node["znrx"].AsDouble;
			zoomNoiseRadiusXPercent = node["znrxp"].AsInt != 0 ? true : false;
			zoomNoiseRadiusY = node["znry"].AsDouble;
			zoomNoiseRadiusYPercent = node["znryp"].AsInt != 0 ? true : false;
			zoomNoiseSpeed = node["zns"].AsDouble;
			zoomNoiseSpeedPercent = node["znsp"].AsInt != 0 ? true : false;
			zoomNoiseRotateSpeed = node["znrs"].AsDouble;
			zoomNoiseRotateSpeedPercent = node["znrsp"].AsInt != 0 ? true : false;
			shootStun = node["ss"].AsDouble;
			shootStunPercent = node["ssp"].AsInt != 0 ? true : false;
			shootStunOutSpeed = node["ssos"].AsDouble;
			shootStunOutSpeedPercent = node["ssosp"].AsInt != 0 ? true : false;
			shootStunInSpeed = node["ssis"].AsDouble;
			shootStunInSpeedPercent = node["ssisp"].AsInt != 0 ? true : false;
			shootPower = node["sp"].AsDouble;
			shootPowerPercent = node["spp"].AsInt != 0 ? true : false;
			shootPowerOutSpeed = node["spos"].AsDouble;
			shootPowerOutSpeedPercent = node["sposp"].AsInt != 0 ? true : false;
			shootPowerInSpeed = node["spis"].AsDouble;
			shootPowerInSpeedPercent = node["spisp"].AsInt != 0 ? true : false;
			bulletSpeed = node["bs"].AsDouble;
			bulletSpeedPercent = node["bsp"].AsInt != 0 ? true : false;
			fireSpeed = node["fs"].AsDouble;
			fireSpeedPercent = node["fsp"].AsInt != 0 ? true : false;
			reloadSpeed = node["rs"].AsDouble;
			reloadSpeedPercent = node["rsp"].AsInt != 0 ? true : false;
			zoomInSpeed = node ["zis"].AsDouble;
			zoomInSpeedPercent = node ["zisp"].AsInt != 0 ? true : false;
			stamina = node["stm"].AsInt;
			headshotDamagePercent = node["hsdp"].AsInt;		
			special = node["cse"];
			maxParamPercent = node["mpp"].AsInt;
			armor = node["am"].AsDouble;
			armorTech = node["amt"].AsDouble ;
			seekpower = node["spw"].AsDouble;
			seekpowerTech = node["spwt"].AsDouble ;
			camouflage = node["cm"].AsDouble;
			camouflageTech = node["cmt"].AsDouble;
			battery = node["bt"].AsDouble;
			frequency = node["fq"].AsDouble;
			frequencyTech = node["fqt"].AsDouble;

			maxpart_required = node["mpr"].AsInt != 0 ? true : false;
			tuning_required = node["tur"].AsInt;
			enabled = node["en"].AsBool;

			// Territory ids 1 to 12 each get an entry, so the dictionary always has these twelve
			// keys; price ignores a price of 0.
			for (int i = 1; i <= 12; i++)
			{
				territory_prices[i] = node["pr" + i.ToString()].AsInt;
			}
		}
		/// <summary>
		/// Without a squad or owned territories this is the base price. Otherwise it is the lowest
		/// positive price among mode-2 territories whose bit is set in SAUser.t_owned, and never
		/// above the base. Example: base 50 and t_owned 4 (bit 2 set), with territory 2 in mode 2
		/// and "pr2" 30, give 30; with "pr2" 0 it stays 50.
		/// </summary>
		public int price
		{
			get
			{
				if (SAUser.squad != null && SAUser.t_owned > 0)
				{
					int price = m_price;

					foreach (WarTerritory t in War.territories.Values)
					{
						if (t.mode == 2)
						{
							// Ownership is a bitmask in which bit n stands for territory id n.
							if ((SAUser.t_owned & (1 << t.id)) > 0)
							{
								if (TerritoryPrice(t.id) > 0)
								{
									price = Mathf.Min(price, TerritoryPrice(t.id));
								}
							}
						}
					}

					return price;
				}
				else
				{
					return m_price;
				}
			}
		}

		/// <summary>
		/// Checks run in order: rank points, then the cup, and only when a part or tuning
		/// requirement exists are the active weapon and helmet fetched. SAUser.cups is indexed by
		/// cup_required, and a 0 entry fails the check.
		/// </summary>
		public bool IsRequirementsMet()
		{
			if (Rankpoints.Value < rankpoints_required)
			{
				return false;
			}

			if (cup_required > 0)
			{
				if (SAUser.cups[cup_required] == 0)
				{
					return false;
				}
			}

			if (!maxpart_required && tuning_required == 0)
			{
				return true;
			}

			Weapon weapon = Weapons.GetActiveWeapon();
			Helmet helmet = Helmets.GetActiveHelmet();

			// A maxed part is checked on the active weapon for weapon groups and on the active
			// helmet for helmet groups; other group values pass.
			if (maxpart_required)
			{
				switch (this.tuningGroup)
				{
				case TuningGroups.WeaponCamo:
				case TuningGroups.WeaponHandling:
					if (!weapon.IsMaxedOut())
					{
						return false;
					}
					break;
				case TuningGroups.HelmetCamo:
				case TuningGroups.HelmetAero:
					if (!helmet.IsMaxedOut())
					{
						return false;
					}					
					break;	
				}
			}
			
			if (tuning_required != 0)
			{
				// The matching part must carry the required type or the one just below it, with
				// uses left. Example: tuning_required 5 passes with camo_type 4 or 5 and at least
				// one use left, and fails with type 3 or with 0 uses.
				switch (this.tuningGroup)
				{
				case TuningGroups.WeaponCamo:
					if ((weapon.camo_type != tuning_required - 1 && weapon.camo_type != tuning_required) || weapon.camo_leftuses <= 0)
					{
						return false;
					}
					break;
				case TuningGroups.WeaponHandling:
					if ((weapon.handling_type != tuning_required - 1 && weapon.handling_type != tuning_required) || weapon.handling_leftuses <= 0)
					{
						return false;
					}
					break;
				case TuningGroups.HelmetCamo:
					if ((helmet.camo_type != tuning_required - 1 && helmet.camo_type != tuning_required) || helmet.camo_leftuses <= 0)
					{
						return false;
					}
					break;
				case TuningGroups.HelmetAero:
					if ((helmet.aero_type != tuning_required - 1 && helmet.aero_type != tuning_required) || helmet.aero_leftuses <= 0)
					{
						return false;
					}					
					break;	
				}
			}
			
			return true;
		}

		public string Key
		{
			get
			{
				// Enum ToString gives the member name, so a WeaponCamo tuning of type 3 yields
				// "WeaponCamo_3".
				return this.tuningGroup.ToString() + "_" + this.tuningType.ToString();
			}
		}

		public string DefaultName
		{
			get
			{
				// An undefined group leaves the prefix empty, so only the number is looked up.
				string prefix = string.Empty;
				
				switch(this.tuningGroup)
				{
				case TuningGroups.WeaponCamo:
					prefix = "CAMO_";
					break;
				case TuningGroups.WeaponHandling:
					prefix = "WEAPON_TUNING_";
					break;
				case TuningGroups.HelmetCamo:
					prefix = "HELMET_CAMO_";
					break;
				case TuningGroups.HelmetAero:
					prefix = "MASK_PAINT_";
					break;
				}
				
				return Localization.GetTranslationForWord(Localization.GetWord(prefix + this.tuningType.ToString()));
			}
		}

		private int TerritoryPrice(int territory_id)
		{
			// Absent ids give 0, which price treats as no territory price.
			return territory_prices.ContainsKey(territory_id) ? territory_prices[territory_id] : 0;
		}
	}	

	public class BundleOptions
	{
		/// <summary>
		/// Defaults to 1; bundle data overwrites it with its "v" value.
		/// </summary>
		public int version = 1;
		public List<Texture2D> tex2D = new List<Texture2D>();
		public BundleOptions()
		{
		}		
	}

	public static void UnloadUnusedTunings()
	{
		Weapon weapon = Weapons.GetActiveWeapon();
		Helmet helmet = Helmets.GetActiveHelmet();

		foreach (TuningBundle tb in tuningsbundle)
		{
			if (tb.bundleOptions.tex2D.Count == 0)
			{
				continue;
			}

			bool unload = false;
			
			// Helmet bundles are freed when their type is no longer equipped or its uses are
			// spent, and weapon camo bundles only when the type differs; WeaponHandling bundles
			// match no case and are kept.
			switch(tb.tuningGroup)
			{	
			case TuningGroups.HelmetAero:
				unload = helmet.aero_leftuses == 0 || helmet.aero_type != tb.tuningType;
				break;
			case TuningGroups.HelmetCamo:
				unload = helmet.camo_leftuses == 0 || helmet.camo_type != tb.tuningType;
				break;
			case TuningGroups.WeaponCamo:
				unload = weapon.camo_type != tb.tuningType;
				break;	
			}

			if (unload)
			{
				for (int i = 0; i < tb.bundleOptions.tex2D.Count; i++)
				{
					// Passing true allows destroying asset objects such as textures; clearing the
					// list afterwards lets later passes skip the bundle.
					GameObject.DestroyImmediate(tb.bundleOptions.tex2D[i], true);
				}
				tb.bundleOptions.tex2D.Clear();
			}
		}

		Debug.Log ("UnloadUnusedTunings");
		
		// Afterwards asks Unity to release any assets left unreferenced.
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Returns the first WeaponCamo entry matching both camo type and weapon type, in list order;
	/// null when none matches or the list is empty.
	/// </summary>
	public static Tuning GetCamouflage(int weapontype, int camotype)
	{
		if (tunings.Count == 0)
		{
			if (SniperArena.APP_DEBUGMODE)
			{
				Debug.LogError("Weapon Camouflages empty");
			}
			return null;
		}
		
		foreach (Tuning camo in Tunings.tunings)
		{
			if (camo.tuningGroup == TuningGroups.WeaponCamo)
			{
				if (camo.tuningType == camotype)
				{
					if (camo.itemType == weapontype)
					{
						return camo;
					}
				}
			}
		}
		
		return null;
	}

	public static Tuning GetTuning(TuningGroups tuningGroup, int itemType, int tuningType)
	{
		if (tunings.Count == 0)
		{
			if (SniperArena.APP_DEBUGMODE)
			{
				Debug.LogError("Weapon Camouflages empty");
			}
			return null;
		}
		
		foreach (Tuning camo in Tunings.tunings)
		{
			if (camo.tuningGroup == tuningGroup && camo.tuningType == tuningType && camo.itemType == itemType)
			{
				return camo;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Ignores itemType, so it returns the first entry of that group and type for whichever item
	/// comes first in the list.
	/// </summary>
	public static Tuning GetTuning (TuningGroups tuningGroup, int tuningType)
	{
		if (tunings.Count == 0)
		{
			if (SniperArena.APP_DEBUGMODE)
			{
				Debug.LogError("Weapon Camouflages empty");
			}
			return null;
		}
		
		foreach (Tuning camo in Tunings.tunings)
		{
			if (camo.tuningGroup == tuningGroup && camo.tuningType == tuningType)
			{
				return camo;
			}
		}
		
		return null;
	}

	public static List<Tuning> GetTunings(TuningGroups tuningGroup, int itemType)
	{
		// FindAll returns a new list in catalogue order, empty when nothing matches.
		return tunings.FindAll(camo => camo.tuningGroup == tuningGroup && camo.itemType == itemType);
	}

	public static BundleOptions GetTuningBundle(TuningGroups tuningGroup, int itemtype)
	{
		// With no bundle data loaded this returns null without creating anything; otherwise an
		// unmatched group and item gets a new record with tuningType 0. This overload ignores
		// tuningType when matching, so it returns the first record for the group and item.
		if (tuningsbundle.Count == 0)
		{
			if (SniperArena.APP_DEBUGMODE)
			{
				Debug.LogError("Tuning Bundles empty");
			}
			return null;
		}
		
		BundleOptions tb = null;
		
		foreach (TuningBundle tunb in Tunings.tuningsbundle)
		{
			if (tunb.tuningGroup == tuningGroup)
			{
				if (tunb.itemType == itemtype)
				{
					tb = tunb.bundleOptions;
					break;
				}
			}
		}
		
		if (tb == null)
		{
			TuningBundle tbnew = new TuningBundle(tuningGroup, itemtype, 0);
			tuningsbundle.Add(tbnew);
			tb = tbnew.bundleOptions;
		}

		return tb;
	}

	public static BundleOptions GetTuningBundle(TuningGroups tuningGroup, int itemtype, int tuningType)
	{
		if (tuningsbundle.Count == 0)
		{
			if (SniperArena.APP_DEBUGMODE)
			{
				Debug.LogError("Tuning Bundles empty");
			}
			return null;
		}
		
		BundleOptions tb = null;
		
		foreach (TuningBundle tunb in Tunings.tuningsbundle)
		{
			if (tunb.tuningGroup == tuningGroup && tunb.itemType == itemtype && tunb.tuningType == tuningType)
			{
				tb = tunb.bundleOptions;
				break;
			}
		}
		
		// Appended so the next call with the same three keys finds and returns this same
		// BundleOptions.
		if (tb == null)
		{
			TuningBundle tbnew = new TuningBundle(tuningGroup, itemtype, tuningType);
			tuningsbundle.Add(tbnew);
			tb = tbnew.bundleOptions;
		}

		return tb;
	}

	public static void SetTuningData(string[] jsondata)
	{
		string data = string.Empty;
		
		// Cleared before parsing, so the catalogue is empty until the loop below refills it from
		// the "weaponcamouflages" array.
		Tunings.tunings.Clear();		
		
		foreach(string s in jsondata) data += s;
		
		// Only drops this method's reference; the caller's array is unaffected.
		jsondata = null;
		
		JSONNode JsonSourceParam = JSON.Parse(data);
		
		for (int i = 0, c = JsonSourceParam["weaponcamouflages"].Count; i < c; i++ )
		{
			Tuning t = new Tuning(JsonSourceParam["weaponcamouflages"][i]);
			Tunings.tunings.Add(t);			
		}
	}
	
	public static void SetTuningBundleData(string[] jsondata)
	{
		string data = string.Empty;
		
		Tunings.tuningsbundle.Clear();		
		
		foreach(string s in jsondata) data += s;
		
		jsondata = null;
		
		JSONNode JsonSourceParam = JSON.Parse(data);
		
		// Each entry supplies item type "wt", group "tg", tuning type "tt" and version "v";
		// textures start empty.
		for (int i = 0, c = JsonSourceParam["weaponcamouflagesbundle"].Count; i < c; i++ )
		{
			TuningBundle t = new TuningBundle();
			
			t.itemType = JsonSourceParam["weaponcamouflagesbundle"][i]["wt"].AsInt;
			t.tuningGroup = (TuningGroups)JsonSourceParam["weaponcamouflagesbundle"][i]["tg"].AsInt;
			t.tuningType = JsonSourceParam["weaponcamouflagesbundle"][i]["tt"].AsInt;
			
			t.bundleOptions = new BundleOptions();
			t.bundleOptions.version = JsonSourceParam["weaponcamouflagesbundle"][i]["v"].AsInt;
			
			Tunings.tuningsbundle.Add(t);
		}
	}

	/// <summary>
	/// Same naming as Tuning.nameSquare for callers that have only a group and a type; for example,
	/// HelmetCamo type 4 gives "cam_square04".
	/// </summary>
	public static string NameSquare(TuningGroups tuningGroup, int tuningType)
	{
		return namePrefixSquare[(int)tuningGroup] + tuningType.ToString("D2");
	}

	/// <summary>
	/// Values index namePrefix and namePrefixSquare, so any new member needs matching entries
	/// there.
	/// </summary>
	public enum TuningGroups
	{
		WeaponCamo = 0,
		WeaponHandling = 1,
		HelmetCamo = 2,
		HelmetAero = 3
	}

	/// <summary>
	/// Member names match the name property of WeaponCamo tunings; for example, type 7 is "cam07".
	/// </summary>
	public enum WeaponCamoTypes
	{
		cam00 = 0,

		cam01 = 1,

		cam02 = 2,

		cam03 = 3,

		cam04 = 4,

		cam05 = 5,		

		cam06 = 6,		
		cam07 = 7,	
		cam08 = 8,	
		cam09 = 9,	
		cam10 = 10
	}
}
