/*
 * Models an item built from parts, where each part holds an array of numbered stages whose
 * purchasingOptions move from owned to delivered to active (installed). BattleItemPart answers
 * stage queries by scanning that array, with stage numbers mapped 1-based onto indexes. BattleItem
 * walks every part and stage and passes matching pairs to caller callbacks for scheduling,
 * delivery and install. The sum of installed stage numbers drives the Mk./Mod. display name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public abstract class BattleItem<Part,PartType,PartStage> where Part : BattleItemPart<PartType,PartStage> where PartStage : BattleItemPartStage
{	
	protected BattleItem()
	{
		
	}
	/// <summary>
	/// Number of Mod. steps per Mk. level in GetLocalizedName.
	/// </summary>
	private const int MODULE = 5;
	
	public string name;
	
	public PurchasingOptions purchasingOptions;
	
	public List<Part> parts;
	
	public long rankpoints_required;
	public int cup_required;
	
	public int rankpoints_bonus;
	
	public abstract string DefaultName{ get; }
	
    /// <summary>
    /// -1 means not upgradable; IsUpgradable tests only for that value.
    /// </summary>
    public int upgradable = -1;
	
	public bool IsUpgradable
	{
		get{
			return this.upgradable != -1;
		}
	}

    public bool IsUpgradableAndNotActive
    {
        get
        {
            return this.IsUpgradable && !this.purchasingOptions.active;
        }
    }

    public bool IsUpgradableAndActive
    {
        get
        {
            return this.IsUpgradable && this.purchasingOptions.active;
        }
    }
	
	protected virtual string NamePrefix{ get { return string.Empty; } }
	/// <summary>
	/// Sums the stage numbers of active stages, skipping null parts, arrays and stages, then splits
	/// the sum into a Mk. level and a Mod. of 1 to MODULE. A sum of 7 gives remainder 2 and
	/// quotient 1, raised to 2 because the remainder is nonzero: Mk.2 Mod.2. A sum of 0 yields Mk.1
	/// Mod.0.
	/// </summary>
	public virtual string GetLocalizedName()
	{
		int totalStage = 0;
		if(this.parts != null)
		{
			foreach(Part part in this.parts)
			{
				if(part != null && part.stages != null)
				{
					foreach(PartStage stage in part.stages)
					{
						if(stage != null && stage.purchasingOptions.active)
							totalStage += stage.stage;
					}
				}
			}
		}
		
		int resultStage = 0;
		int resultProduct = 0;
		if(totalStage == 0)
		{
			resultStage = 1;
			resultProduct = 0;
		}
		else
		{
			resultProduct = totalStage % MODULE;
			resultStage = totalStage / MODULE;
			// An exact multiple counts as the last Mod. of its level, so a sum of 5 reads Mk.1
			// Mod.5 rather than Mk.2 Mod.0.
			if(resultProduct == 0){
				resultProduct = MODULE;
			}
			else{
				resultStage++;
			}
		}
		
		return DefaultName + "  Mk." + resultStage + " Mod." + resultProduct;
	}
	
	public virtual int GetTotalStage()
	{
		int totalStage = 0;
		if(this.parts != null)
		{
			foreach(Part part in this.parts)
			{
				if(part != null && part.stages != null)
				{
					foreach(PartStage stage in part.stages)
					{
						if(stage != null && stage.purchasingOptions.active)
							totalStage += stage.stage;
					}
				}
			}
		}
		return totalStage;
	}
	
	/// <summary>
	/// Marks only the item itself; part stages are bought through BattleItemPart.BuyStage.
	/// </summary>
	public void Buy()
	{
		this.purchasingOptions.owned = true;
		this.purchasingOptions.purchaseTimeUTC = Util.GetUTCUnixTimeSecsLikeInt();
	}
	
	public void Delivery()
	{
		this.purchasingOptions.delivered = true;
	}
	
	public virtual void RecaculateAttributes()
	{
		return;
	}
	
	/// <summary>
	/// Reports each stage that is owned, undelivered and still has delivery time left. This method
	/// and the other walkers below dereference parts and stage arrays without null checks, so both
	/// must be set.
	/// </summary>
	public void ScheduleDelivery(Action<Part, PartStage> ScheduleTask)
	{
        foreach (Part part in this.parts)
        {
            foreach (PartStage stage in part.stages)
            {
                if (stage.purchasingOptions.owned &&
                    !stage.purchasingOptions.delivered &&
                    stage.purchasingOptions.DeliveryTimeLeft > 0 && 
					ScheduleTask != null)
                {
					ScheduleTask(part, stage);
                }
            }
        }
	}
    
	/// <summary>
	/// The same owned-and-(expired-or-delivered) test that the one-argument CheckDelivery applies
	/// inline.
	/// </summary>
	public bool DeliveryCheker(PartStage stage)
	{        
		return (stage.purchasingOptions.owned && 
                (stage.purchasingOptions.DeliveryTimeLeft <= 0 || stage.purchasingOptions.delivered));
	}
	
	/// <summary>
	/// Installed stages also pass this test, so the callback can see stages that are already
	/// active.
	/// </summary>
	public void CheckDelivery(Action<Part, PartStage> OnDelivery)
	{
		foreach(Part part in this.parts)
        {
            foreach (PartStage stage in part.stages)
            {
                if (stage.purchasingOptions.owned)
                {
                    if (stage.purchasingOptions.DeliveryTimeLeft <= 0 || stage.purchasingOptions.delivered)
                    {
                        if (OnDelivery != null) OnDelivery(part, stage);
                    }
                }
            }
        }
	}
	
	/// <summary>
	/// Passing DeliveryCheker reproduces the one-argument overload; checker runs first for every
	/// stage, so it must not be null.
	/// </summary>
	public void CheckDelivery(Action<Part, PartStage> OnDelivery, Predicate<PartStage> checker)
	{
		foreach(Part part in this.parts)
        {
            foreach (PartStage stage in part.stages)
            {
                if (checker(stage) && OnDelivery != null) OnDelivery(part, stage);
            }
        }
	}
	
	public void CheckUpgradesDelivery(Action<Part, PartStage> OnDelivery)
	{
		foreach(Part part in this.parts)
        {
			CheckUpgradesDelivery(part, OnDelivery);
        }
	}
	
	public void CheckUpgradesDelivery(Part part, Action<Part, PartStage> OnDelivery)
	{
		PartStage stageForInstall = part.GetStageInPartForInstall();
		// The install candidate is reported only while no stage of this part is owned, undelivered
		// and inactive.
		if(stageForInstall != null && part.GetStageInPartForDelivery() == null)
		{
			if (OnDelivery != null) OnDelivery(part, stageForInstall);
		}
	}
	
	/// <summary>
	/// InstallStage leaves one active stage per part when stage numbers are unique, so this is
	/// usually one call per part.
	/// </summary>
	public void CheckInstall(Action<Part, PartStage> OnInstall)
	{
		foreach(Part part in this.parts)
        {
            foreach (PartStage stage in part.stages)
            {
                if (stage.purchasingOptions.active)
                {
                    if (OnInstall != null) OnInstall(part, stage);
                }
            }
        }
	}
	
	/// <summary>
	/// Offers each part's next delivered or expired stage above the installed one; see
	/// GetNonInstalledStage.
	/// </summary>
	public void CheckMainMenuDelivery(Action<Part, PartStage> OnDelivery)
	{
		foreach(Part part in this.parts)
        {
            PartStage newStageForThisPart = part.GetNonInstalledStage();
			
			if(newStageForThisPart != null && OnDelivery != null)
			{
				OnDelivery(part, newStageForThisPart);
			}
        }
	}
	
	
    protected abstract string DeliveryKey{get;}
    protected abstract string DeliveryKey1{get;}
    protected abstract string DeliveryKey2{get;}
	protected abstract string PartKey{get;}

    private const string KEY_SPLIT = "_";

    /// <summary>
    /// DefaultName A, part B and stage 3 give A_B_3.
    /// </summary>
    public string GetKey(PartType part, int stage)
    {
        return DefaultName + KEY_SPLIT + part.ToString() + KEY_SPLIT + stage.ToString();
    }

    /// <summary>
    /// Joins three translated fragments: DeliveryKey with the part's word (PartKey plus the
    /// upper-cased part name), DeliveryKey1 with the translated DefaultName, then DeliveryKey2.
    /// </summary>
    public string DeliveryMessage(PartType part, int stage)
    {
        string state = Localization.GetTranslationForWord(Localization.GetWord(this.DeliveryKey)) + " " + Localization.GetTranslationForWord(Localization.GetWord(this.PartKey + part.ToString().ToUpper()));
        string item = Localization.GetTranslationForWord(Localization.GetWord(this.DeliveryKey1)) + " " + Localization.GetTranslationForWord(Localization.GetWord(this.DefaultName));
        string after = Localization.GetTranslationForWord(Localization.GetWord(this.DeliveryKey2));
        return state + " " + item + " " + after;
    }
}

/// <summary>
/// Methods taking a stage number read stages[stage - 1], so the array must be in stage order
/// starting at 1; a 0 or out-of-range number throws IndexOutOfRangeException.
/// </summary>
public abstract class BattleItemPart<ItemPartType,PartStage> where PartStage : BattleItemPartStage
{
	protected BattleItemPart(){}
	
	public ItemPartType part;
	
	public PartStage[] stages;
	
	public void BuyStage(int stage)
	{
		this.stages[stage - 1].purchasingOptions.owned = true;
		this.stages[stage - 1].purchasingOptions.purchaseTimeUTC = Util.GetUTCUnixTimeSecsLikeInt();
	}
	
	public void DeliveryStage(int stage)
	{
		this.stages[stage - 1].purchasingOptions.delivered = true;
	}
	
	/// <summary>
	/// Activates every stage whose number matches the one at stages[stage - 1] and deactivates all
	/// others. Ownership and delivery are not checked here.
	/// </summary>
	public void InstallStage(int stage)
	{
		foreach(var st in this.stages)
		{
			if(st.stage != this.stages[stage - 1].stage)
			{
				st.purchasingOptions.active = false;
			}
			else
			{
				st.purchasingOptions.active = true;
			}
		}
	}
	
	/// <summary>
	/// Scans from the end, so if several stages are active the highest index wins.
	/// </summary>
	public PartStage GetActiveStageInPart()
	{
		for(int i = this.stages.Length - 1; i >= 0; i--)
		{
			if(this.stages[i].purchasingOptions.active)
				return this.stages[i];
		}
		
		return null;
	}

	/// <summary>
	/// Takes the highest-index stage that is owned, delivered and inactive, and returns it only if
	/// nothing is installed or it outranks the installed stage. The loop stops at that first
	/// candidate, so with stage 3 installed and only stage 2 delivered and inactive the result is
	/// null.
	/// </summary>
	public PartStage GetStageInPartForInstall()
	{
		for(int i = this.stages.Length - 1; i >= 0; i--)
		{
			if(!this.stages[i].purchasingOptions.active && this.stages[i].purchasingOptions.owned && this.stages[i].purchasingOptions.delivered)
			{
				PartStage activeStage = this.GetActiveStageInPart();
				if(activeStage == null)
					return this.stages[i];
				
				if(activeStage.stage < this.stages[i].stage)
					return this.stages[i];
				
				break;
			}
		}
	
		return null;
	}
    
	/// <summary>
	/// Returns the lowest-index stage above the installed one (or any stage if none is installed)
	/// that is owned, inactive, and either delivered or out of delivery time. A stage therefore
	/// counts before its delivered flag is set.
	/// </summary>
	public PartStage GetNonInstalledStage()
	{
		PartStage activeStage = this.GetActiveStageInPart();
		if(activeStage != null)
			return this.stages.Where(x => 
			                         x.stage > activeStage.stage && 
			                         !x.purchasingOptions.active && 
			                         x.purchasingOptions.owned && 
			                         (x.purchasingOptions.delivered || (!x.purchasingOptions.delivered && x.purchasingOptions.DeliveryTimeLeft <= 0))
			                        ).FirstOrDefault();
		else
			return this.stages.Where(x => 
			                         !x.purchasingOptions.active && 
			                         x.purchasingOptions.owned && 
			                         (x.purchasingOptions.delivered || (!x.purchasingOptions.delivered && x.purchasingOptions.DeliveryTimeLeft <= 0))
			                        ).FirstOrDefault();
	}
	
	/// <summary>
	/// Highest-index stage that is owned but neither delivered nor active, regardless of
	/// DeliveryTimeLeft.
	/// </summary>
	public PartStage GetStageInPartForDelivery()
	{
		for(int i = this.stages.Length - 1; i >= 0; i--)
		{
			if(!this.stages[i].purchasingOptions.active && this.stages[i].purchasingOptions.owned && !this.stages[i].purchasingOptions.delivered)
			{
				return this.stages[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Lowest-index stage with no flags set, so purchases are offered in stage order.
	/// </summary>
	public PartStage GetStageInPartForBuy()
	{
		for(int i = 0; i < this.stages.Length; i++)
		{
			if(!this.stages[i].purchasingOptions.active && !this.stages[i].purchasingOptions.owned && !this.stages[i].purchasingOptions.delivered)
			{
				return this.stages[i];
			}
		}
		
		return null;
	}
	
	public PartStage GetLastPurchasedStage()
	{
		for(int i = this.stages.Length - 1; i >= 0; i--)
		{
			if(this.stages[i].purchasingOptions.owned)
			{
				return this.stages[i];
			}
		}
		
		return null;
	}
	
	public PartStage GetLastStageInPart()
	{
		return this.stages[this.stages.Length - 1];
	}
	
	public PartStage GetFirstStageInPart()
	{
		return this.stages[0];
	}
	
	public PartStage GetStageInPart(int stage)
	{
		return this.stages[stage - 1];
	}
	
	/// <summary>
	/// Unlike GetStageInPartForBuy, only the owned flag is tested.
	/// </summary>
	public PartStage GetNewStageForPurchase()
	{
		foreach(PartStage stage in this.stages)
		{
			if(!stage.purchasingOptions.owned)
			{
				return stage;
			}
		}
		
		return null;
	}

    /// <summary>
    /// Returns the part's own array, so writes through it change the part.
    /// </summary>
    public PartStage[] GetStagesForPart()
    {
        return this.stages;
    }
    
	public int GetStagesCount()
	{
		return this.stages.Length;
	}
}

public class BattleItemPartStage
{
	public BattleItemPartStage(){}
	
	public int stage;
	public string description;
	
	public PurchasingOptions purchasingOptions;
	
	public int cup_required;
}
