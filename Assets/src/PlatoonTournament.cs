/*
 * Setup rebuilds the type table from a server response, stores each of the player's platoons into
 * SAUser.platoons by type, replaces the invitations and attaches registrations. The other members
 * read or filter this shared state.
 */
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

// The platoon wars: their types (conditions, rewards, prime times, registrations) and the player's invitations
public static class PlatoonTournament
{
    public static Dictionary<int, PlatoonType> types = new Dictionary<int, PlatoonType>();
    public static IList<PlatoonsInvites> invites = new List<PlatoonsInvites>();

    public static void Setup(ISFSObject response)
    {
        types = new Dictionary<int, PlatoonType>();
        foreach (ISFSObject o in response.GetSFSArray("platoon_types"))
        {
            var t = new PlatoonType();
            t.type = o.GetInt("type");
            t.days_owned = o.GetInt("days_owned");
            t.conditions = new PlatoonsConditions(o.GetSFSObject("conditions"));
            t.rewards = o.GetSFSArray("rewards").GetList<PlatoonsRewards>();
            t.times = o.GetSFSArray("times").GetList<PlatoonsTimes>();
            // A repeated type in the response overwrites the earlier entry.
            types[t.type] = t;
        }
        foreach (ISFSObject o in response.GetSFSArray("platoons"))
        {
            var p = new Platoon(o);
            // This loop only adds or overwrites by type.
            SAUser.platoons[p.type] = p;
        }
        invites = response.GetSFSArray("platoon_invites").GetList<PlatoonsInvites>();
        // This must run after the types are rebuilt, because registrations whose type is not in
        // the table are dropped.
        UpdateRegistrations(response.GetSFSArray("platoon_registrations").GetArray<PlatoonTournamentRegInfo>());
    }

    public static List<PlatoonType> GetTypes()
    {
        // Returns a new list ordered by type number, so callers can change it without touching the
        // dictionary.
        return types.Values.OrderBy(t => t.type).ToList();
    }

    public static PlatoonType GetType(int type)
    {
        // Indexes the dictionary directly, so an unknown type throws KeyNotFoundException; the
        // same holds for GetPlatoonsConditions.
        return types[type];
    }

    public static PlatoonsConditions GetPlatoonsConditions(int type)
    {
        return types[type].conditions;
    }

    public static bool HasInvite(int platoon_id)
    {
        return invites.Any(i => i.platoon_id == platoon_id);
    }

    public static void RemoveInvitesByType(int type)
    {
        // Builds a new list without that type's invitations instead of removing them in place.
        invites = invites.Where(i => i.type != type).ToList();
    }

    public static void UpdateRegistrations(PlatoonTournamentRegInfo[] registrations)
    {
        foreach (var r in registrations)
            if (types.ContainsKey(r.type))
                types[r.type].regInfo = r;
    }
}
