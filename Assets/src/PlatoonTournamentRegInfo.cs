/*
 * Holds a territory's tournament registration state, read from a SmartFoxServer object.
 * PlatoonType combines that with the user's platoon for the type, its conditions and the
 * prime-time list. Its properties return zero, empty or false when regInfo or the platoon is
 * missing.
 */
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Invitation;
using UnityEngine;
using System.Collections;

public class PlatoonTournamentRegInfo: ISFSTranform
{
	public int type;
	public int registered_count;
	public bool started;
	public int winner;
	public string winner_name;
	public int battle_winner;

	public void Setup(Sfs2X.Entities.Data.ISFSObject o)
	{
		// Each field is read from the key of the same name.
		type = o.GetInt("type");
		registered_count = o.GetInt("registered_count");
		started = o.GetBool("started");
		winner = o.GetInt("winner");
		winner_name = o.GetUtfString("winner_name");
		battle_winner = o.GetInt("battle_winner");
	}
}

public class PlatoonType
{
    public PlatoonsConditions conditions;
    public IList<PlatoonsInvites> invites;
    public IList<PlatoonsRewards> rewards;
    public IList<PlatoonsTimes> times;

	public int type;
	public int platoon_id { get { return (platoon != null) ? platoon.id : 0; } }
	public int days_owned;
	public PlatoonTournamentRegInfo regInfo;

	public Platoon platoon { get { return SAUser.platoons[type]; } }
	public string owner_platoon_name { get { return (regInfo != null) ? regInfo.winner_name : string.Empty; } }
	/// <summary>
	/// Registrations times the battle cost, e.g. 8 × 50 = 400.
	/// </summary>
	public int income { get { return (regInfo != null) ? regInfo.registered_count * conditions.cost_battle : 0; } }
	public int prime_time { get { return nearest_prime_time(); } }
    public int registered_count { get { return (regInfo != null) ? regInfo.registered_count : 0; } }
    public bool qualification_time { get { return regInfo != null && regInfo.started && regInfo.battle_winner == 0; } }

    public int prime_time_seconds { get { return Util.ToSeconds(prime_time); } }
    public int next_prime_time {
        get
        {
            DateTime now = Util.Now();
            int time = prime_time_seconds - (int)now.TimeOfDay.TotalSeconds;
            // Example: prime time 72000 s and now 79200 s give −7200, so the result is 79200 s
            // until tomorrow's prime time.
            if (time <= 0) time += 24 * 60 * 60;   //Если событие раньше текущего моммента, то добавляем сутки
            return time;
        }
    }

    //Регистрация___________________________________________________
    public bool registred { get { return (platoon == null) ? false : platoon.p_registration > 0; } }
    public bool can_register { get { return !registred && registered_count < ServerData.TERRITORY_QUALIFY_MAX_ALLIANCES; } }

    private int nearest_prime_time()
    {
        PlatoonsTimes pt = null;
        // Keeps the entry with the smallest DeltaTimeOfDay, and the first one on ties. times needs
        // at least one entry.
        int delta = int.MaxValue;
        foreach (var item in times)
        {
            int time = Util.DeltaTimeOfDay(Util.ToSeconds(item.time));
            if (delta > time)
            {
                delta = time;
                pt = item;
            }
        }

        return pt.time;
    }
}
