/*
 * Builds the client's static shop catalogue from one server response object. Setup first replaces
 * every dictionary with a new one. It then fills items from shop_items, with one dictionary per
 * Groups value keyed by item id, and fills the flag, emblem, avatar and booster lookups from their
 * own arrays, each keyed by id. ShopItem reads one entry and shifts the server's one-based group
 * and money type down to the zero-based enums. Other code reads these static fields, so Setup must
 * run before any lookup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

public class ShopItem
{
    public int id;
    public int item_id;
    public Shop.Groups group;
    public Money.MoneyTypes money_type;
    public int price;
    public long limited_start;
    public long limited_end;
    public int limited_percent;
    public int in_packet;
    
    public ShopItem(ISFSObject o)
    {
        id = o.GetInt("id");
        item_id = o.GetInt("item_id");
        // The server numbers groups from one, so 1 becomes Groups.Avatars (0) and 4 becomes
        // Boosters (3). A value of 0 or above 4 gives an index outside items, and the Add in Setup
        // then throws.
        group = (Shop.Groups)o.GetInt("group") - 1;
        money_type = (Money.MoneyTypes)o.GetInt("money_type") - 1;
        price = o.GetInt("price");
        limited_percent = o.GetInt("limited_percent");
        // in_packet is filled from the "event" key.
        in_packet = o.GetInt("event");
    }
}

public class Shop
{
    public enum Groups
    {
        Avatars,
        Emblems,
        Flags,
        Boosters
    }

    public static Dictionary<int, string> flags;
    public static Dictionary<int, Emblem> emblems;
    public static Dictionary<int, Avatar> avatars;
    public static Dictionary<int, Booster> boosters;
    public static Dictionary<int, ShopItem>[] items;

    public static void Setup(ISFSObject responseData)
    {
        flags = new Dictionary<int, string>();
        emblems = new Dictionary<int, Emblem>();
        avatars = new Dictionary<int, Avatar>();
        boosters = new Dictionary<int, Booster>();
        // There is one dictionary per group, so a ShopItem's zero-based group value is its index
        // into items.
        int length = Enum.GetValues(typeof(Groups)).Length;
        items = new Dictionary<int, ShopItem>[length];
        for (int i = 0; i < length; i++)
            items[i] = new Dictionary<int, ShopItem>();

        ISFSArray _shop_items = responseData.GetSFSArray("shop_items");
        foreach (ISFSObject o in _shop_items)
        {
            ShopItem item = new ShopItem(o);
            // Dictionary.Add throws on an id that repeats within the same group, which ends Setup
            // early. The same rule holds for the four arrays read below.
            items[(int)item.group].Add(item.id, item);
        }

        _shop_items = responseData.GetSFSArray("shop_flags");
        foreach (ISFSObject o in _shop_items)
            flags.Add(o.GetInt("id"), o.GetUtfString("flag_name"));

        _shop_items = responseData.GetSFSArray("shop_emblems");
        foreach (ISFSObject o in _shop_items)
        {
            Emblem e = new Emblem(o);
            emblems.Add(e.id, e);
        }

        _shop_items = responseData.GetSFSArray("shop_avatars");
        foreach (ISFSObject o in _shop_items)
        {
            Avatar e = new Avatar(o);
            avatars.Add(e.id, e);
        }

        _shop_items = responseData.GetSFSArray("shop_boosters");
        foreach (ISFSObject o in _shop_items)
        {
            Booster e = new Booster(o);
            boosters.Add(e.id, e);
        }

        Debug.Log("Shop: boosters: " + boosters.Count + " avatars: " + avatars.Count + " flags: " + flags.Count + " emblems: " + emblems.Count + " items: " + items[0].Count + "/" + items[1].Count + "/" + items[2].Count + "/" + items[3].Count);
    }
}
