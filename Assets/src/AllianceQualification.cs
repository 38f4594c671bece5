/*
 * Holds one alliance qualification snapshot read from a server response: round and timing fields,
 * the alliance pairings and the rooms. Pair and Room fill themselves through ISFSTranform.Setup,
 * which GetArray uses to build the arrays. MyPair looks up the pairing that contains the player's
 * alliance.
 */
using System.Linq;
using UnityEngine;
using Sfs2X.Entities.Data;

public class AllianceQualification
{
    /// <summary>
    /// One pairing of two alliances, with each side's id, score, name and emblem plus the winner
    /// value.
    /// </summary>
    public class Pair : ISFSTranform
    {
        public int id_1;
        public int id_2;

        public int score_1;
        public int score_2;

        public int winner;

        public string name_1;
        public string name_2;

        public int emblem_1;
        public int emblem_2;

        #region ISFSTranform implementation

        public void Setup(ISFSObject response)
        {
            id_1 = response.GetInt("id_1");
            id_2 = response.GetInt("id_2");

            score_1 = response.GetInt("score_1");
            score_2 = response.GetInt("score_2");

            winner = response.GetInt("winner");

            name_1 = response.GetUtfString("name_1");
            name_2 = response.GetUtfString("name_2");

            emblem_1 = response.GetInt("emblem_1");
            emblem_2 = response.GetInt("emblem_2");
        }

        #endregion
    }

    /// <summary>
    /// A room's two team values and its score, as sent by the server.
    /// </summary>
    public class Room : ISFSTranform
    {
        public int team_1;
        public int team_2;

        public int score;

        #region ISFSTranform implementation

        public void Setup(ISFSObject response)
        {
            team_1 = response.GetInt("team_1");
            team_2 = response.GetInt("team_2");
            score = response.GetInt("score");
        }

        public bool IsFreeSpace
        {
            // True while team_1 is below 6.
            get { return team_1 < 6; }
        }

        #endregion
    }

    public int max_rounds;
    public int qualify_winner;
    public long server_time;
    public int qualify_round;
    public bool qualify_active;
    public int qualify_time;
    public int round_start;
    public long round_start_ms;

    /// <summary>
    /// Starts empty; the constructor replaces it with the server's pairs.
    /// </summary>
    Pair[] pairs = new Pair[0];
    public Room[] rooms;

    public AllianceQualification(ISFSObject response)
    {
        // Logs the whole response as JSON at warning level.
        Debug.LogWarning(response.ToJson());

        max_rounds = response.GetInt("max_rounds");
        qualify_winner = response.GetInt("qualify_winner");
        server_time = response.GetLong("server_time");
        qualify_round = response.GetInt("qualify_round");
        qualify_active = response.GetBool("qualify_active");
        qualify_time = response.GetInt("qualify_time");
        round_start = response.GetInt("round_start");
        round_start_ms = response.GetLong("round_start_ms");
        pairs = response.GetSFSArray("pairs").GetArray<Pair>();
        rooms = response.GetSFSArray("rooms").GetArray<Room>();
    }

    public Pair[] Pairs()
    {
        return pairs;
    }

    /// <summary>
    /// Returns the first pair with the player's alliance on either side; returns null when there is
    /// no squad, no pairs or no match.
    /// </summary>
    public Pair MyPair()
    {
        if (SAUser.squad != null && pairs.Length > 0)
        {
            var allianceId = SAUser.squad.GetAllianceID();

            return pairs.FirstOrDefault(p => p.id_1 == allianceId || p.id_2 == allianceId);
        }
        else
        {
            return null;
        }
    }
}
