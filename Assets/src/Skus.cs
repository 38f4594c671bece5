using System;
using System.Collections.Generic;
using System.Linq;

using Sfs2X.Entities.Data;
using UnityEngine;

public class SASku2
{
    public int id;
    public string sku;
    public long start;
    public long end;
    public int sort_pos;
    public int discount_percent;
    public int price_without_discount;

    public enum DiscountTypes
    {
        first, //(discount for dollars)
        second, //(discount for crystals)
        third//(discount for crystals when buyng with dollars and crystals)
    }
    public DiscountTypes discount_type;
    public enum Type
    {
        NONE, //(regular) 
        NEW, //(new)
        BEST, //(best)
        NOW, //(get_now)
        STARTER_PACK,//(pack)(new styler pack for new players)
        BOX //(lootboxes shop)
    }
    public Type type;
    public int platform_mask;
    public List<SASkuData> items;

    public SASku2(ISFSObject o)
    {
        id = o.GetInt("id");
        sku = o.GetUtfString("sku");
        // 3600000 ms is one hour.
        start = o.GetLong("start") + 3600000; //always UTC so show always +1
        end = o.GetLong("end") + 3600000; //always UTC so show always +1
        sort_pos = o.GetInt("sort_pos");
        discount_percent = o.GetInt("discount_percent");
        price_without_discount = o.GetInt("price_without_discount");
        discount_type = (DiscountTypes)o.GetInt("discount_type");
        type = (Type)o.GetInt("type");
        platform_mask = o.GetInt("platform_mask");
    }

    /// <summary>
    /// Needs items to be set and non-empty, because First() throws on an empty sequence.
    /// </summary>
    public SASkuData.Type GetMainType()
    {
        return items.First().type;
    }
}

public class SASkuData
{
    public int id;
    public int sku_id;
    public enum Type
    {
        UNKNOWN,
        DOLLARS, //(in-app currency)
        CRYSTALS, //(in-app currency)
        WCAMO,
        HCAMO,
        HANDLING, 
        AERO,
        BOOSTER,
        RIFLE, //(blueprint)
        HELMET, //(blueprint)
        AVATAR, //(no longer used) ( new versions only)
        BOOSTERS, //(amney booster. packets 1,3,10 )
        AVATARPACK, //(packets of avatars) ( new versions only)
        CUP, //(league cup)
        FLAG, //(no longer used) 
        FLAGPACK, //(packets of flags) 
        SMARTRIFLE,
        SMARTHELMET,
    }
    public Type type;
    public int item_type;
    public int amount;

    public SASkuData(ISFSObject o)
    {
        id = o.GetInt("id");
        sku_id = o.GetInt("sku_id");

        // A type string that does not exactly match an enum name becomes UNKNOWN. The match is
        // case-sensitive.
        type = (Type)(Enum.IsDefined(typeof(Type), o.GetUtfString("type")) ?
           Enum.Parse(typeof(Type), o.GetUtfString("type")) : Type.UNKNOWN);

        item_type = o.GetInt("item_type");
        
        // For these types the received item_type is shifted down by one, so 3 becomes 2.
        if (type == Type.RIFLE || type == Type.HELMET || type == Type.AERO || type == Type.HANDLING || 
            type == Type.HCAMO || type == Type.WCAMO ||  type == Type.BOOSTER ||
            type == Type.SMARTRIFLE || type == Type.SMARTHELMET)
        {
            item_type--;
        }
        amount = o.GetInt("amount");
    }
}

public static class Skus
{
    static List<SASku2> items = new List<SASku2>(); //list with skus
    static List<SASkuData> sku_data = new List<SASkuData>();//unsorted list

    public static List<SASku2> GetSkus()
    {
        return items;
    }

    public static List<SASkuData> GetSkuData()
    {
        return sku_data;
    }

    public static int SetupSkus(ISFSArray skus, ISFSArray a_sku_data)
    {
        // With no sku data, the previous lists are kept and 0 is returned.
        if (a_sku_data == null)
            return 0;
        Debug.Log("SetupSkus sku_data size " + a_sku_data.Size());
        // The sku data is rebuilt before the skus so that each sku links to the new entries.
        sku_data = new List<SASkuData>();
        for (int i = 0; i < a_sku_data.Size(); i++)
        {
            SASkuData skd = new SASkuData(a_sku_data.GetSFSObject(i));
            sku_data.Add(skd);
        }
        Debug.Log("SetupSkus skus size " + skus.Size());
        List<SASku2> oldItems = items;
        items = new List<SASku2>();
        for (int i = 0; i < skus.Size(); i++)
        {
            SASku2 sku = new SASku2(skus.GetSFSObject(i));
            sku.items = sku_data.FindAll(item => item.sku_id == sku.id);
            items.Add(sku);
        }

        //check changes in skus for update timer
        //return number of added and removed skus
        var newList = items.Select(sku => sku.sku);
        var oldList = oldItems.Select(sku => sku.sku);
        // Counts sku names that were added plus names that were removed. Old {a,b} and new {b,c}
        // give 1 + 1 = 2.
        int result = newList.Except(oldList).Count() + oldList.Except(newList).Count();
        return result;
    }

    /// <summary>
    /// Returns the first sku with that name, or null.
    /// </summary>
    public static SASku2 GetSkuViaName(string sku)
    {
        foreach (SASku2 a in items)
        {
            if(a.sku == sku)
            {
                return a;
            }
        }
        return null;
    }

}
