/*
 * Client-side model of one squad built from a server ISFSObject, with query helpers over its
 * members, emblems and alliance links. The constructor handles several optional keys by filling
 * defaults when they are absent. When the server sends only a count, the member list holds null
 * placeholders instead of members. An alliance_id of 0 marks a squad that is not inside another
 * squad's alliance, and such a squad leads an alliance when alliance_members is non-empty. The
 * member and online helpers skip null entries, so they work with either form of member list.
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

public class Squad
{
    public const int STATUS_DISMISSED = 3;
    public const int STATUS_CLOSED = 2;
    public const int STATUS_OPEN = 1;
    public const int STATUS_MODERATED = 0;

    public int id;
    public string name;
    public string description;
    public long rankpoints;
    public long week_rankpoints;
    public int emblem_id;
    public int wins;

    public int status;
    public int max_members;
    public int position;

    public int cup_2;
    public int cup_4;
    public int cup_6;
    public int cup_8;
    public int cup_9;
    public int sel_cup;
    public int sel_cup_value;
    public int[] cups;

    public int alliance_id;
    public string alliance_name;
    public int alliance_emblem_id;
    public List<int> alliance_members;
    public int pending_alliance_id;

    public int t_min_status;
    public int t_mmr;
    public int t_battles;
    public int t_wins;
    public int t_rankpoints;
    public int a_rankpoints;
    public int am_rankpoints;
    public int t_total_rankpoints;
    public int t_best_place;
    public bool t_banned;

    public long min_score_cup;
    public long min_score_t;
    public long min_score_a;

    public List<SquadMember> members;
    public List<int> emblems;

    public Squad(ISFSObject o)
    {
        this.id = o.GetInt("id");
        this.name = o.GetUtfString("name");
        // The description is optional; when it is absent, the field becomes empty.
        this.description = o.ContainsKey("description") ? o.GetUtfString("description") : string.Empty;
        this.rankpoints = o.GetLong("rankpoints");
        // The long w_r key takes precedence over the int week_rankpoints key; with neither
        // present, the field stays 0.
        if (o.ContainsKey("w_r"))
            this.week_rankpoints = o.GetLong("w_r");
        else if (o.ContainsKey("week_rankpoints"))
            this.week_rankpoints = o.GetInt("week_rankpoints");

        this.emblem_id = o.GetInt("emblem_id");
        this.wins = o.GetInt("wins");
        this.cup_2 = o.GetInt("cup_2");
        this.cup_4 = o.GetInt("cup_4");
        this.cup_6 = o.GetInt("cup_6");
        this.cup_8 = o.GetInt("cup_8");
        this.cup_9 = o.GetInt("cup_9");
        this.sel_cup = o.GetInt("sel_cup");
        this.sel_cup_value = o.GetInt("sel_cup_value");
        // cups is stored as given; Cup(i) indexes it directly.
        this.cups = o.GetIntArray("cups");

        this.status = o.GetInt("status");
        this.t_min_status = o.GetInt("t_min_status");
        this.max_members = o.GetInt("max_members");
        this.position = o.ContainsKey("position") ? o.GetInt("position") : 0;

        this.members = new List<SquadMember>();
        if (o.ContainsKey("members"))
        {
            var members = o.GetSFSArray("members");
            foreach (ISFSObject obj in members)
                this.members.Add(new SquadMember(obj));
        }
        else
        {
            // When only a count is sent, the list gets that many nulls: member_count 3 gives
            // [null, null, null]. members.Count then still reports the size, while FindMember
            // finds nobody.
            int member_count = o.GetInt("member_count");
            for (int i = 0; i < member_count; i++)
                this.members.Add(null);
        }

        if (o.ContainsKey("emblems"))
        {
            this.emblems = new List<int>(o.GetIntArray("emblems"));
        }
        else
        {
            this.emblems = new List<int>();
        }
        // Emblem 0 is always appended here, so after construction IsEmblemOwned(0) is true.
        this.emblems.Add(0);

        if (o.ContainsKey("alliance_id"))
        {
            this.alliance_id = o.GetInt("alliance_id");
            this.alliance_name = o.GetUtfString("alliance_name");
            this.alliance_emblem_id = o.GetInt("alliance_emblem_id");
            // Only a squad with alliance_id 0 reads alliance_members; a squad inside another
            // squad's alliance keeps an empty list.
            if (alliance_id == 0)
                this.alliance_members = new List<int>(o.GetIntArray("alliance_members"));
            else
                this.alliance_members = new List<int>();
            this.pending_alliance_id = o.GetInt("pending_alliance_id");
        }
        else
        {
            this.alliance_id = 0;
            this.alliance_emblem_id = 0;
            // With no alliance data the squad stands alone and uses its own name as alliance_name.
            this.alliance_name = this.name;
            this.alliance_members = new List<int>();
            this.pending_alliance_id = 0;
        }

        this.t_mmr = o.GetInt("t_mmr");
        this.t_battles = o.GetInt("t_battles");
        this.t_wins = o.GetInt("t_wins");
        this.t_rankpoints = o.GetInt("t_rankpoints");
        this.a_rankpoints = o.GetInt("a_rankpoints");
        this.am_rankpoints = o.GetInt("am_rankpoints");
        this.t_total_rankpoints = o.GetInt("t_total_rankpoints");
        this.t_best_place = o.GetInt("t_best_place");
        this.t_banned = o.GetBool("t_banned");

        // The three minimum scores are read together; without min_score_cup all three stay 0.
        if (o.ContainsKey("min_score_cup"))
        {
            this.min_score_cup = o.GetLong("min_score_cup");
            this.min_score_t = o.GetLong("min_score_t");
            this.min_score_a = o.GetLong("min_score_a");
        }
    }

    public int Cup(int cup)
    {
        // Throws if cup is outside the cups array.
        return cups[cup];
    }

    public bool IsEmblemOwned(int id)
    {
        return emblems.Contains(id);
    }

    public void OnChangeMemberStatus(int user_id, int status)
    {
        // Null placeholders are skipped, and an unknown user_id changes nothing.
        var member = members.Find(m1 => m1 != null && m1.user_id == user_id);
        if (member != null)
            member.status = status;
    }
    public SquadMember FindMember(int id)
    {
        foreach (var member in members)
        {
            if (member != null && member.user_id == id) return member;
        }
        return null;
    }
    public string GetStatusText()
    {
        // Any status other than 0, 1 or 2 reads as STATUS_DISMISSED.
        return status == STATUS_MODERATED ? "STATUS_MODERATED" : (status == STATUS_OPEN ? "STATUS_OPEN" : (status == STATUS_CLOSED ? "STATUS_CLOSED" : "STATUS_DISMISSED"));
    }

    public bool IsAllianceLeader()
    {
        // An alliance_id of 0 with at least one alliance member marks the leading squad.
        return (alliance_id == 0) && (alliance_members.Count > 0);
    }
    public int GetAllianceID()
    {
        // A squad with alliance_id 0 uses its own id: id 42 with alliance_id 0 gives 42. Otherwise
        // the stored alliance_id is returned.
        return (alliance_id > 0) ? alliance_id : id;
    }
    public bool IsAllianceMember()
    {
        return alliance_id != 0;
    }
    public bool IsFreeFromAlliance()
    {
        return (alliance_id == 0) && (alliance_members.Count == 0);
    }
    public bool CanBeLeaderOfAlliance()
    {
        // Only cup_2 decides this; any non-zero value allows it.
        return cup_2 != 0;
    }
    public int GetOnlineMembersCount()
    {
        int count = 0;
        for (int i = 0; i < members.Count; i++)
            if (members[i] != null && members[i].is_online) count++;
        return count;
    }
}
