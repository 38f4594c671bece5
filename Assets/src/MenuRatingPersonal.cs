/*
 * Each area has its own server request and answer event. OnEnable subscribes the matching handler
 * and OnDisable removes it, so a list listens only while it is shown. Every answer handler clears
 * the content and builds rows the same way: row i sits at -i * rowHeight and the scroll length
 * becomes count * rowHeight. Players, squads, platoons, cups and contracts each fill the fields of
 * their own row type before calling its Setup. A hidden list keeps its rows, so showing it again
 * asks the server only when it is empty, except the squad search, which always asks again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sfs2X.Entities.Data;

// One list of the ratings menu: shown empty, it asks the server for its area, and fills the scroll with a row
// (rowPrefab: RatingPlayerRow, RatingSquadRow, RatingPlatoonRow or RatingCupRow) for each entry of the answer.
public class MenuRatingPersonal : MonoBehaviour
{
      public enum Type { personal, squad }
      public enum Areas { week, royale, alltime, league, region, squad_week, squad_royale, squad_alltime, tournament, alliance, platoon, mercs, contracts, cups, squad_search }

      public static bool setSquad = false;
      public Areas area;
      /// <summary>
      /// Read only by the platoon area, which sends it with the request and matches it against the
      /// answer's type.
      /// </summary>
      public int platoonType;
      public tk2dUIScrollableArea scroll;
      /// <summary>
      /// Must carry the row component that the handler of this area reads.
      /// </summary>
      public GameObject rowPrefab;
      public float rowHeight = 100f;

      void OnEnable()
      {
            // The handler is subscribed before the request is sent, so an answer that comes back
            // at once is not missed.
            Hook(true);
            if (area == Areas.squad_search || scroll.contentContainer.transform.childCount == 0) // find squad: the squads to join now
                  Request();
      }

      void OnDisable()
      {
            Hook(false);
      }

      /// <summary>
      /// Each area maps to one request. The weekly, champion, all-time, league and region player
      /// ratings share GetRatings with a different rating kind, and the squad ratings share
      /// SquadGetRatings.
      /// </summary>
      void Request()
      {
            SocketServer s = SocketServer.Instance;
            switch (area)
            {
                  case Areas.week: s.GetRatings(SARating.Personal); break;
                  case Areas.royale: s.GetRatings(SARating.Royale); break;
                  case Areas.alltime: s.GetRatings(SARating.AllTime); break;
                  case Areas.league: s.GetRatings(SARating.Royale2); break;
                  case Areas.region: s.GetRatings(SARating.Region); break;
                  case Areas.squad_week: s.SquadGetRatings(SARating.Squad); break;
                  case Areas.squad_royale: s.SquadGetRatings(SARating.SquadRoyale); break;
                  case Areas.squad_alltime: s.SquadGetRatings(SARating.SquadAllTime); break;
                  case Areas.tournament: s.SquadGetRatings(SARating.Tournament); break;
                  case Areas.alliance: s.SquadGetRatings(SARating.Alliance); break;
                  case Areas.platoon: s.PlatoonGetRating(platoonType); break;
                  case Areas.mercs: s.MercGetMercs(); break;
                  case Areas.contracts: s.MercGetContracts(); break;
                  case Areas.cups: s.CupGetRatings(); break;
                  case Areas.squad_search: s.SquadSearch("", true); break; // find squad: the squads the player can join
            }
      }

      /// <summary>
      /// The event is chosen by the area at the time of the call, so disabling removes the handler
      /// from the event of the current area.
      /// </summary>
      void Hook(bool on)
      {
            SocketServer s = SocketServer.Instance;
            switch (area)
            {
                  case Areas.week: Hook(ref s.OnGetWeekRatings, on); break;
                  case Areas.royale: Hook(ref s.OnGetChampionRatings, on); break;
                  case Areas.alltime: Hook(ref s.OnGetAllTimeRatings, on); break;
                  case Areas.league: Hook(ref s.OnGetLeagueRatings, on); break;
                  case Areas.region: Hook(ref s.OnGetRegionRatings, on); break;
                  case Areas.squad_week: Hook(ref s.OnSquadRatingsWeek, on); break;
                  case Areas.squad_royale: Hook(ref s.OnSquadRatingsChampion, on); break;
                  case Areas.squad_alltime: Hook(ref s.OnSquadRatingsAllTime, on); break;
                  case Areas.tournament: Hook(ref s.OnSquadRatingsTournament, on); break;
                  case Areas.alliance: Hook(ref s.OnSquadRatingsAlliance, on); break;
                  case Areas.platoon: if (on) s.OnPlatoonRatings += OnPlatoons; else s.OnPlatoonRatings -= OnPlatoons; break;
                  case Areas.mercs: Hook(ref s.OnGetMyMercs, on); break;
                  case Areas.contracts: Hook(ref s.OnGetMercsContracts, on); break;
                  case Areas.cups: if (on) s.OnGetCupRatings += OnCups; else s.OnGetCupRatings -= OnCups; break;
                  case Areas.squad_search: Hook(ref s.OnSquadSearchOk, on); break;
            }
      }

      /// <summary>
      /// The delegate type picks the handler: arrays go to OnPlayers, squad lists to OnSquads and
      /// contract lists to OnContracts. Passed by ref, the subscription changes the SocketServer
      /// field itself.
      /// </summary>
      void Hook(ref SocketServer.OnISFSArrayDgt d, bool on) { if (on) d += OnPlayers; else d -= OnPlayers; }
      void Hook(ref SocketServer.OnSquadSearchDgt d, bool on) { if (on) d += OnSquads; else d -= OnSquads; }
      void Hook(ref System.Action<ReadOnlyCollection<Contract>> d, bool on) { if (on) d += OnContracts; else d -= OnContracts; }

      /// <summary>
      /// Destroy takes effect later in the frame, so DetachChildren empties the container at once.
      /// The childCount check in OnEnable and the new rows then no longer see the old rows.
      /// </summary>
      public void Reset()
      {
            foreach (Transform t in scroll.contentContainer.transform)
                  Destroy(t.gameObject);
            scroll.contentContainer.transform.DetachChildren();
            scroll.ContentLength = 0;
      }

      /// <summary>
      /// The scroll length is set on every row, and the last call leaves count * rowHeight: 12 rows
      /// of 100 give 1200. With wake false the row stays inactive until the caller activates it.
      /// </summary>
      T AddRow<T>(int i, int count, bool wake = true) where T : Component
      {
            GameObject go = (GameObject)Instantiate(rowPrefab);
            go.transform.parent = scroll.contentContainer.transform;
            go.transform.localPosition = new Vector3(0, -i * rowHeight, 0);
            go.SetActive(wake);
            scroll.ContentLength = count * rowHeight;
            return go.GetComponent<T>();
      }

      /// <summary>
      /// Rows follow the order of the answer: the first is marked first place, and the position
      /// text is i + 1. A goose value above 0 shows the Goose avatar instead of the chosen one.
      /// </summary>
      void OnPlayers(ISFSArray ratings)
      {
            Reset();
            for (int i = 0, n = ratings.Size(); i < n; i++)
            {
                  ISFSObject u = ratings.GetSFSObject(i);
                  RatingPlayerRow row = AddRow<RatingPlayerRow>(i, n);
                  // The id arrives as a long and is narrowed to int, then compared with the
                  // player's own id to mark the player's row.
                  row.user_id = (int)u.GetLong("userdbid");
                  row.ismyself = row.user_id == SAUser.USER_DB_ID;
                  row.isFirstPlace = i == 0;
                  row.posemesh.text = (i + 1).ToString();
                  row.nickname.text = row.swap_name = u.GetUtfString("nickname").ToUpper();
                  row.rankpoints.text = u.GetLong("rankpoints").ToString();
                  row.rankicon.SetSprite(Title.GetImageName(u.GetLong("rpi")));
                  // The flag id and the avatar id index ServerData.flagInfo and Shop.avatars
                  // directly.
                  row.flagicon.SetSprite(ServerData.flagInfo[u.GetInt("flag")].name);
                  row.avatar.spriteId = row.avatar.GetSpriteIdByName(u.GetInt("goose") > 0 ? "Goose" : Shop.avatars[u.GetInt("avatar_id")].name);
                  row.Setup();
            }
      }

      /// <summary>
      /// Serves the squad ratings and the squad search alike; the score shown depends on the area.
      /// </summary>
      void OnSquads(List<Squad> squads)
      {
            Reset();
            for (int i = 0, n = squads.Count; i < n; i++)
            {
                  Squad s = squads[i];
                  RatingSquadRow row = AddRow<RatingSquadRow>(i, n);
                  row.area = area;
                  row.squad_id = s.id;
                  row.ismyself = s.id == SAUser.squad_id;
                  row.isFirstPlace = i == 0;
                  row.posemesh.text = (i + 1).ToString();
                  row.squadName.text = s.name.ToUpper();
                  row.squadIcon.SetSprite(Shop.emblems[s.emblem_id].name);
                  row.wins.text = s.wins.ToString();
                  row.members.text = s.members.Count + "/" + s.max_members;
                  row.squadStatus.text = Localization.GetTranslationForWord(Localization.GetWord(s.GetStatusText()));
                  // Tournament shows t_rankpoints, alliance a_rankpoints and all-time rankpoints.
                  // Every other squad area, the search included, shows week_rankpoints.
                  long score = area == Areas.tournament ? s.t_rankpoints : area == Areas.alliance ? s.a_rankpoints : area == Areas.squad_alltime ? s.rankpoints : s.week_rankpoints;
                  row.rank.text = score.ToString();
                  row.Setup();
            }
      }

      void OnPlatoons(ISFSObject data)
      {
            // Platoon ratings of every type come on one event, so an answer for another type is
            // ignored and the list keeps its rows.
            if (data.GetInt("type") != platoonType)
                  return;
            Reset();
            ISFSArray ratings = data.GetSFSArray("ratings");
            for (int i = 0, n = ratings.Size(); i < n; i++)
            {
                  Platoon p = new Platoon(ratings.GetSFSObject(i));
                  RatingPlatoonRow row = AddRow<RatingPlatoonRow>(i, n);
                  row.area = area;
                  row.id = p.id;
                  // The row is marked as the player's own when the player is a member of this
                  // platoon.
                  row.ismyself = SAUser.MemberOfPlatoon(p.id) != null;
                  row.isFirstPlace = i == 0;
                  row.posemesh.text = (i + 1).ToString();
                  row.Name.text = p.name.ToUpper();
                  row.wins.text = p.wins.ToString();
                  row.members.text = p.members.Length.ToString();
                  row.rank.text = p.rankpoints.ToString();
                  row.Setup();
            }
      }

      /// <summary>
      /// Makes one row per flag, with its icon, localized name and rank points. The counts of the
      /// two cups are shown too, each cup only when its count is above 0.
      /// </summary>
      void OnCups(List<CupRating> flags)
      {
            Reset();
            for (int i = 0, n = flags.Count; i < n; i++)
            {
                  CupRating f = flags[i];
                  RatingCupRow row = AddRow<RatingCupRow>(i, n);
                  row.ismyself = f.flag_id == SAUser.flag_id;
                  row.isFirstPlace = i == 0;
                  row.posemesh.text = (i + 1).ToString();
                  row.flagicon.SetSprite(ServerData.flagInfo[f.flag_id].name);
                  row.flagname.text = Localization.GetTranslationForWordIndex(ServerData.flagInfo[f.flag_id].name);
                  row.rankpoints.text = f.rankpoints.ToString();
                  row.cup1.SetActive(f.cup1 > 0);
                  row.cup1Value.text = f.cup1.ToString();
                  row.cup2.SetActive(f.cup2 > 0);
                  row.cup2Value.text = f.cup2.ToString();
                  row.Setup();
            }
      }

      /// <summary>
      /// Serves both the mercs area and the contracts area. The area picks whose id, name, rank and
      /// avatar the row shows, and the score text is progress/goal, for example 3/10.
      /// </summary>
      void OnContracts(ReadOnlyCollection<Contract> contracts)
      {
            Reset();
            for (int i = 0, n = contracts.Count; i < n; i++)
            {
                  Contract c = contracts[i];
                  bool merc = area == Areas.mercs; // the employer's mercs: each row is the hired mercenary; the mercenary's contracts: the employer
                  RatingPlayerRow row = AddRow<RatingPlayerRow>(i, n, false); // woken once it knows its prolongation: its Prolong is decided at waking
                  row.user_id = merc ? c.merc_id : c.employer_id;
                  row.contract_id = c.id;
                  row.contract_merc_id = c.merc_id;
                  row.cup_option = c.squad_cup;
                  row.is_prolong = c.IsProlonged();
                  row.gameObject.SetActive(true);
                  // Progress and goal are also kept on the row as numbers, besides the text set
                  // below.
                  row.points_progress = c.progress;
                  row.points_goal = c.goal;
                  row.posemesh.text = (i + 1).ToString();
                  row.nickname.text = row.swap_name = (merc ? c.merc_name : c.employer_name).ToUpper();
                  row.rankpoints.text = c.progress + "/" + c.goal;
                  row.rankicon.SetSprite(Title.GetImageName(merc ? c.merc_rankpoints : c.employer_rankpoints));
                  row.avatar.spriteId = row.avatar.GetSpriteIdByName((merc ? c.merc_goose : c.employer_goose) > 0 ? "Goose" : Shop.avatars[merc ? c.merc_avatar_id : c.employer_avatar_id].name);
                  row.Setup();
            }
      }
}
