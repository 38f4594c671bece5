/*
 * Keeps the static list of helmets: SetDataBase builds it from a JSON catalogue, then SetDataUser
 * overlays the player's purchase state onto the same helmets by position and recalculates their
 * attributes. Most other methods are thin wrappers over Helmet and HelmetPart, while installing a
 * helmet marks every helmet of its type active and all others inactive. Lookups scan the list in
 * order and return the first match. SetDataBase must run before SetDataUser and the lookups, and
 * both JSON sources must list helmets and parts in the same order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public static class Helmets {
	public static List<Helmet> helmets = new List<Helmet>();

	public static void UnloadUnusedHelmets() {
		foreach(Helmet h in helmets) {
			// Only inactive helmets lose their model; DestroyImmediate with true also destroys the
			// asset itself, and the nulled reference marks it as unloaded before the unused-asset
			// sweep.
			if(!h.purchasingOptions.active) {
				UnityEngine.Object.DestroyImmediate(h.bundleOptions.model, true);
				h.bundleOptions.model = null;
			}
		}
		Debug.Log("UnloadUnusedHelmets");
		Resources.UnloadUnusedAssets();
	}
	
	public static void BuyHelmet(Helmet helmet) {
		helmet.Buy();
	}
	
	public static void DeliveryHelmet(Helmet helmet) {
		helmet.Delivery();
	}
	
	public static void InstallHelmet(Helmet helmet) {
		// Matching is by type, not by reference, so every helmet sharing the given type ends up
		// active.
		foreach(Helmet h in helmets) {
			if(h.type!=helmet.type)
				h.purchasingOptions.active = false;
			else
				h.purchasingOptions.active = true;
		}
		RecaculateAttributes(helmet);
	}
	
	public static void BuyStage(int stage, HelmetPart part) {
		part.BuyStage(stage);
	}
	
	public static void DeliveryStage(int stage, HelmetPart part) {
		part.DeliveryStage(stage);
	}
	
	public static void RecaculateAttributes(Helmet h) {
		h.RecaculateAttributes();
	}
	
	public static void InstallStage(Helmet h, int stage, HelmetPart part) {
		part.InstallStage(stage);
		RecaculateAttributes(h);
	}
	
	public static Helmet GetActiveHelmet() {
		if(helmets.Count==0)
			Debug.LogError("Helmets is not set. Please, start the game from first scene");
		// Returns the first helmet in list order that is active or, once the tutorial has reached
		// stage 301, has type 0; in that tutorial phase the type-0 helmet wins whenever it sits
		// before the active one.
		foreach(Helmet h in helmets) {
			// If tutorial then return basic helmet
			if(SAUser.IsTutorial() && SAUser.GetTutorialStage()>=301 && h.type==0)
				return h;
			if(h.purchasingOptions.active)
				return h;
		}
		Debug.LogError("Active helmet not found!");
		return null;
	}

	public static Helmet GetNextHelmetToBuy() {
		if(helmets.Count==0)
			Debug.LogError("Weapons is not set. Please, start the game from first scene");
		// index ends at the last delivered helmet, or 0 when none is delivered, and the helmet
		// after it is returned, clamped to the last one. With four helmets and 0 and 1 delivered
		// it returns helmets[2]; with 3 delivered, helmets[3]; with none, helmets[1]. The list
		// must not be empty, since the clamp then indexes -1.
		int index = 0;
		for(int i=0; i<helmets.Count; i++) {
			if(helmets[i].purchasingOptions.delivered)
				index = i;
		}
		return helmets[(index>=helmets.Count-1)?helmets.Count-1:index+1];
	}
	
	public static Helmet GetHelmetViaType(int type) {
		if(helmets.Count==0)
			Debug.LogError("Helmets is not set. Please, start the game from first scene");
		foreach(Helmet h in helmets) {
			if(h.type==type)
				return h;
		}
		Debug.LogError("Helmet not found!");
		return null;
	}

	public static Helmet GetOwnedHelmetViaType(int type) {
		if(helmets.Count==0)
			Debug.LogError("Helmets is not set. Please, start the game from first scene");
		foreach(Helmet h in helmets) {
			// Unlike the other lookups, a missing owned helmet returns null without logging an
			// error.
			if(h.purchasingOptions.owned && h.type==type)
				return h;
		}
		return null;
	}
	
	public static Helmet GetHelmetViaName(string name) {
		if(helmets.Count==0)
			Debug.LogError("Helmets is not set. Please, start the game from first scene");
		foreach(Helmet h in helmets) {
			if(h.name==name)
				return h;
		}
		Debug.LogError("Helmet not found!");
		return null;
	}
	
	public static HelmetPart GetPart(Helmet h, HelmetPart.HelmetPartType part) {
		return h.GetPart(part);
	}
	
	public static HelmetPartStage GetActiveStageInPart(HelmetPart p) {
		return p.GetActiveStageInPart();
	}
	
	public static HelmetPartStage GetStageInPartForInstall(HelmetPart p) {
		return p.GetStageInPartForInstall();
	}
	
	public static HelmetPartStage GetStageInPartForDelivery(HelmetPart p) {
		return p.GetStageInPartForDelivery();
	}
	
	public static HelmetPartStage GetStageInPartForBuy(HelmetPart p) {
		return p.GetStageInPartForBuy();
	}
	
	public static HelmetPartStage GetLastPurchasedStage(HelmetPart p) {
		return p.GetLastPurchasedStage();
	}
	
	public static HelmetPartStage GetLastStageInPart(HelmetPart p) {
		return p.GetLastStageInPart();
	}
	
	public static HelmetPartStage GetFirstStageInPart(HelmetPart p) {
		return p.GetFirstStageInPart();
	}
	
	public static HelmetPartStage GetStageInPart(HelmetPart p, int stage) {
		return p.GetStageInPart(stage);
	}
	
	public static HelmetPartStage GetNewStageForPurchase(HelmetPart p) {
		return p.GetNewStageForPurchase();
	}
	
	public static HelmetPartStage[] GetStagesForPart(HelmetPart p) {
		return p.GetStagesForPart();
	}
	
	// +1 level every 5 stages
	public static int GetUpgradeLevel(Helmet helmet) {
		int level = 0;
		int sum = 0;
		// Each part contributes its owned and delivered stages up to and including its active
		// stage, where the inner scan stops.
		foreach(HelmetPart part in helmet.parts) {
			foreach(HelmetPartStage stage in part.stages) {
				if(stage.purchasingOptions.owned && stage.purchasingOptions.delivered)
					sum += 1;
				if(stage.purchasingOptions.active)
					break;
			}
		}
		// Counts the multiples of 5 up to sum, which equals sum/5 rounded down: sum 12 hits 5 and
		// 10, giving level 2.
		for(int i=1; i<=sum; i++)
			if(i%5==0)
				level += 1;
		return level;
	}

	public static int GetMask(Helmet helmet) {
		return 0;
	}
	
	public static void SetDataBase(string[] jsondata) {
		// The catalogue arrives in chunks that are joined into one JSON text before parsing; the
		// list is cleared first, so calling this again replaces all helmets.
		string s = string.Empty;
		helmets.Clear();
		foreach(string str in jsondata)
			s += str;
		jsondata = null;
		var N = JSON.Parse(s);
		for(int i=0, j=N["helmets"].Count; i<j; i++) {
			var helmet = new Helmet();
			helmet.name = N["helmets"][i]["nm"];
			helmet.type = N["helmets"][i]["t"].AsInt;
			helmet.rankpoints_required = N["helmets"][i]["rr"].AsInt;
			helmet.cup_required = N["helmets"][i]["cr"].AsInt;
			// Stored one lower than in the data; UpgradeInject only follows values above 0, so an
			// hrq of 0 or 1 links to nothing.
			helmet.helmet_required = N["helmets"][i]["hrq"].AsInt-1;
			helmet.mod_required = N["helmets"][i]["mrq"].AsInt;
			helmet.def_camo = N["helmets"][i]["dfc"].AsInt;
			helmet.def_camo_battles = N["helmets"][i]["dfcb"].AsInt;
			helmet.def_aero = N["helmets"][i]["dfa"].AsInt;
			helmet.def_aero_battles = N["helmets"][i]["dfab"].AsInt;

			helmet.bundleOptions = new BundleOptions();
			helmet.bundleOptions.version = N["helmets"][i]["bO"]["v"].AsInt;
						
			helmet.purchasingOptions = new PurchasingOptions();
			helmet.purchasingOptions.cost = N["helmets"][i]["pO"]["c"].AsInt;
			// Enum.Parse throws on a cost type name that is not in MoneyTypes, unlike the stage
			// parsing, which checks first.
			helmet.purchasingOptions.costType = (Money.MoneyTypes)Enum.Parse(typeof(Money.MoneyTypes), N["helmets"][i]["pO"]["ct"]);
			helmet.purchasingOptions.deliveryCost = N["helmets"][i]["pO"]["dC"].AsInt;
			helmet.purchasingOptions.deliveryTime = N["helmets"][i]["pO"]["dT"].AsInt;
			
			helmet.baseAttributes = new HelmetAttributes();
			helmet.baseAttributes.armor = N["helmets"][i]["bA"]["ar"].AsDouble;
			helmet.baseAttributes.armorTech = N["helmets"][i]["bA"]["art"].AsDouble;
			helmet.baseAttributes.seekpower = N["helmets"][i]["bA"]["se"].AsDouble;
			helmet.baseAttributes.seekpowerTech = N["helmets"][i]["bA"]["set"].AsDouble;
			helmet.baseAttributes.camouflage = N["helmets"][i]["bA"]["ca"].AsDouble;
			helmet.baseAttributes.camouflageTech = N["helmets"][i]["bA"]["cat"].AsDouble;
			helmet.baseAttributes.battery = N["helmets"][i]["bA"]["ba"].AsDouble;
			helmet.baseAttributes.frequency = N["helmets"][i]["bA"]["fr"].AsDouble;
			helmet.baseAttributes.frequencyTech = N["helmets"][i]["bA"]["frt"].AsDouble;
			helmet.attributes = new HelmetAttributes();
			helmet.attributes = helmet.baseAttributes;
			
			helmet.parts = new List<HelmetPart>();
			// Parts from "p" come first and parts from "p1" are appended after them in the same
			// list; SetDataUser relies on this order.
			ParseParts(helmet, N["helmets"][i]["p"]);
			
			ParseParts(helmet, N["helmets"][i]["p1"]);
						
			helmet.parts_stages_sum = N["helmets"][i]["pss"].AsInt;

			helmet.CaculateMaxAttributes();
			helmets.Add(helmet);
		}
		UpgradeInject();
	}
	
	private static void ParseParts(Helmet helmet, JSONNode node) {
		for(int i=0, j=node.Count; i<j; i++) {
			var part = new HelmetPart();
			// Stages are stored in array order, and user data is later matched by this position,
			// not by the stage number.
			part.part = (HelmetPart.HelmetPartType)Enum.Parse(typeof(HelmetPart.HelmetPartType), node[i]["part"]);
			int count = node[i]["stages"].Count;
			part.stages = new HelmetPartStage[count];
			for(int k=0; k<count; k++) {
				part.stages[k] = new HelmetPartStage();
				part.stages[k].stage = node[i]["stages"][k]["stage"].AsInt;
				part.stages[k].cup_required = node[i]["stages"][k]["cpr"].AsInt;
				part.stages[k].attributes = new HelmetAttributes();
				part.stages[k].attributes.armor = node[i]["stages"][k]["a"]["ar"].AsDouble;
				part.stages[k].attributes.armorTech = node[i]["stages"][k]["a"]["art"].AsDouble;
				part.stages[k].attributes.seekpower = node[i]["stages"][k]["a"]["se"].AsDouble;
				part.stages[k].attributes.seekpowerTech = node[i]["stages"][k]["a"]["set"].AsDouble;
				part.stages[k].attributes.camouflage = node[i]["stages"][k]["a"]["ca"].AsDouble;
				part.stages[k].attributes.camouflageTech = node[i]["stages"][k]["a"]["cat"].AsDouble;
				part.stages[k].attributes.battery = node[i]["stages"][k]["a"]["ba"].AsDouble;
				part.stages[k].attributes.frequency = node[i]["stages"][k]["a"]["fr"].AsDouble;
				part.stages[k].attributes.frequencyTech = node[i]["stages"][k]["a"]["frt"].AsDouble;
				part.stages[k].purchasingOptions = new PurchasingOptions();
				part.stages[k].purchasingOptions.cost = node[i]["stages"][k]["pO"]["c"].AsInt;
				// An unknown cost type name is skipped, leaving costType as the new
				// PurchasingOptions holds it.
				if(Enum.IsDefined(typeof(Money.MoneyTypes), node[i]["stages"][k]["pO"]["ct"].Value))
					part.stages[k].purchasingOptions.costType = (Money.MoneyTypes)Enum.Parse(typeof(Money.MoneyTypes), node[i]["stages"][k]["pO"]["ct"]);
				part.stages[k].purchasingOptions.deliveryCost = node[i]["stages"][k]["pO"]["dC"].AsInt;
				part.stages[k].purchasingOptions.deliveryTime = node[i]["stages"][k]["pO"]["dT"].AsInt;
				part.stages[k].description = "Bla bla bla";
			}
			helmet.parts.Add(part);
		}
	}

	/// <summary>
	/// Copies user state onto existing parts by position: JSON part i goes to helmet.parts[i+from]
	/// and stage k to stages[k]. More parts or stages in the user data than in the catalogue make
	/// the indexing throw.
	/// </summary>
	private static void ParsePurchasingOptions(Helmet helmet, JSONNode node, int from) {
		for(int i=0, j=node.Count; i<j; i++) {
			HelmetPart part = helmet.parts[i+from];
			for(int k=0, l=node[i]["stages"].Count; k<l; k++) {
				part.stages[k].purchasingOptions.purchaseTimeUTC = node[i]["stages"][k]["pO"]["pt"].AsInt;
				part.stages[k].purchasingOptions.active = node[i]["stages"][k]["pO"]["a"].AsBool;
				part.stages[k].purchasingOptions.owned = node[i]["stages"][k]["pO"]["o"].AsBool;
				part.stages[k].purchasingOptions.delivered = node[i]["stages"][k]["pO"]["d"].AsBool;
			}
		}
	}
	
	public static void SetDataUser(string[] jsondata) {
		string s = string.Empty;
		foreach(string str in jsondata)
			s += str;
		jsondata = null;
		var N = JSON.Parse(s);
		// Helmets are matched by index, so the user data must follow the catalogue order and may
		// not list more helmets than it.
		for(int i=0, j=N["helmets"].Count; i<j; i++) {
			Helmet h = helmets[i];
			h.purchasingOptions.purchaseTimeUTC = N["helmets"][i]["pO"]["pt"].AsInt;
			h.purchasingOptions.active = N["helmets"][i]["pO"]["a"].AsBool;
			h.purchasingOptions.owned = N["helmets"][i]["pO"]["o"].AsBool;
			h.purchasingOptions.delivered = N["helmets"][i]["pO"]["d"].AsBool;
			ParsePurchasingOptions(h, N["helmets"][i]["p"], 0);
			// The offset 4 assumes the catalogue's "p" list held four parts, so that "p1" parts
			// start at index 4.
			ParsePurchasingOptions(h, N["helmets"][i]["p1"], 4);
			h.camo_type = N["helmets"][i]["ct"].AsInt;
			h.camo_leftuses = N["helmets"][i]["clu"].AsInt;
			h.aero_type = N["helmets"][i]["at"].AsInt;
			h.aero_leftuses = N["helmets"][i]["alu"].AsInt;
			h.sh_settings = N["helmets"][i]["sh"].AsInt;
			h.adrenaline = N["helmets"][i]["adr"].AsInt;
			h.scope_zoom = N["helmets"][i]["s_z"].AsInt;
			RecaculateAttributes(h);
		}
	}
	
	/// <summary>
	/// Links each helmet to the one it upgrades from: a type-5 helmet with helmet_required 2 sets
	/// upgradable to 5 on the type-2 helmet. If several helmets point to the same one, the last in
	/// list order wins; a missing target is logged by GetHelmetViaType and skipped.
	/// </summary>
	private static void UpgradeInject() {
		// Find upgradable helmets
		foreach(Helmet h in helmets) {
			if(h.helmet_required>0) {
				Helmet h2 = GetHelmetViaType(h.helmet_required);
				if(h2!=null)
					h2.upgradable = h.type;
			}
		}
	}
}
